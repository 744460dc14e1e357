using System;

/// <summary>
/// One task of a celebration event page: its ID (act ID * 100 + tab * 10 + slot), what it counts
/// (kind, type and ID of the role count), the progress (ProgressRate[0] the count now, [1] the
/// count to reach), the prize and the flag set once the prize is taken, and GetFlag (-2 no task,
/// -1 hidden, 0 under way, 1 to take, 2 taken).
/// </summary>
public struct sActiveEventData
{
	public ushort ID;
	public byte EventKind;
	public byte EventType;
	public byte EventID;
	public uint[] ProgressRate;
	public ushort RewardID;
	public ushort GetFlagID;
	public sbyte GetFlag;

	public sActiveEventData(bool flag)
	{
		ID = 0;
		EventKind = 0;
		EventType = 0;
		EventID = 0;
		ProgressRate = new uint[2];
		RewardID = 0;
		GetFlagID = 0;
		GetFlag = 0;
	}

	/// <summary>
	/// Takes the task's prize, its taken-flag and the count to reach from its prize row.
	/// </summary>
	public void UpdateEventData(sActPrizeInfo info)
	{
		RewardID = info.PrizeID;
		GetFlagID = info.PrizeFlag;
		ProgressRate[1] = info.Value;
	}
}
