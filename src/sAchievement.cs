using System;
using MyIails;

/// <summary>
/// One record of the Achievement table, fields in the order StructReader.ReadsAchievement reads them.
/// </summary>
public struct sAchievement
{
	public ushort ID;
	public byte archClass;
	public ushort Order;
	public byte ImgID;
	public ushort archFlag;
	public ushort ItemID;
	public ushort addFlag;
	public byte condition;
	public uint r1;
	public uint r2;
	public uint r3;
	public uint r4;
	public uint r5;
	public byte fBSend;
	public byte OsVerion;
}
