using System;

/// <summary>
/// One place of the party formation: the warrior standing there, its evolution level and its
/// position (0-based, 255 for none).
/// </summary>
public struct sPartyPosMan
{
	public ushort WarID;
	public byte EvoLv;
	public byte Pos;

	public void Clean()
	{
		WarID = 0;
		EvoLv = 0;
		Pos = 255;
	}
}
