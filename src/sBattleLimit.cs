using System;

/// <summary>
/// What a battle allows and how it is shown, as an event's battle effect sets it: the teach kind
/// (ID), whether the win and lose results are shown, whether it may be fought again, skipped,
/// sped up or played automatically (AutoKind), whether level difference weakens the attack,
/// whether capture is off (NoCatch), and the loading screen kind. 0 is the plain choice for each.
/// </summary>
public struct sBattleLimit
{
	public byte ID;
	public byte ShowWin;
	public byte ShowLose;
	public byte ReBattle;
	public byte Skip;
	public byte SpeedUp;
	public byte AutoKind;
	public byte LvEffect;
	public byte LoadKind;
	public byte NoCatch;

	public sBattleLimit(bool flag)
	{
		ID = 0;
		ShowWin = 0;
		ShowLose = 0;
		ReBattle = 0;
		Skip = 0;
		SpeedUp = 0;
		AutoKind = 0;
		LvEffect = 0;
		LoadKind = 0;
		NoCatch = 0;
	}

	public void Clear()
	{
		this = new sBattleLimit(false);
	}
}
