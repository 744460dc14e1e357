using System;
using MyIails;

/// <summary>
/// One record of the MapBlockType table, fields in the order StructReader.ReadsMapBlockType reads them.
/// </summary>
public struct sMapBlockType
{
	public ushort BlockNo;
	public byte Type;
	public byte PrefabKind;
	public byte RotateY;
	public byte MapNo;
	public ushort MapRotateY;
}
