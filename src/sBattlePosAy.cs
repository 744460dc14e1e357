using System;

/// <summary>
/// A team's formation: the formation in use (-1 for none) and its places.
/// </summary>
public struct sBattlePosAy
{
	public int Use;
	public sBattlePosMan[] batMan;

	/// <summary>
	/// No formation in use, every place empty (Invalid_U8) at its own team position, as
	/// FormationSys.GetFormation fills a team that has none.
	/// </summary>
	public sBattlePosAy(bool flag)
	{
		Use = -1;
		batMan = new sBattlePosMan[GConst.Num_BattleFormation];
		for (byte i = 0; i < batMan.Length; i++)
		{
			batMan[i].TeamPos = i;
			batMan[i].WIdx = GConst.Invalid_U8;
		}
	}
}
