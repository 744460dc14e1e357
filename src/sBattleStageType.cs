using System;
using MyIails;

/// <summary>
/// One record of the BattleStageType table, fields in the order StructReader.ReadsBattleStageType reads them.
/// </summary>
public struct sBattleStageType
{
	public ushort ID;
	public byte Kind;
	public byte Prompt;
	public uint NameNo;
	public byte MeshKind;
	public byte GroundKind;
	public byte TextureKind;
	public byte BtlTerrain;
	public ushort AI;
	public uint WinNo;
	public uint LoseNo;
	public byte Team;
	public ushort LinkID;
	public uint EventID;
	public sStageNpc[] NpcAy;
}
