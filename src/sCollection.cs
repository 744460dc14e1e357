using System;
using MyIails;

/// <summary>
/// One record of the Collection table, fields in the order StructReader.ReadsCollection reads them.
/// </summary>
public struct sCollection
{
	public ushort Idx;
	public ushort SceneNo;
	public byte ShowNo;
	public uint Name;
	public ushort ItemNo;
	public ushort ItemNum;
	public uint Msg;
	public ushort Prize;
	public ushort GetFlag;
	public byte ShowKind;
	public byte LocalKind;
	public byte MobileKind;
	public ushort MoveIdx;
	public byte VIPLimet;
	public byte ResetIdx;
	public ushort DayFlag;
	public ushort DayDynamic;
}
