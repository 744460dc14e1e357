using System;
using MyIails;

/// <summary>
/// One record of the BattleNpcAI table, fields in the order StructReader.ReadsBattleNpcAI reads them.
/// </summary>
public struct sBattleNpcAI
{
	public ushort Index;
	public ushort AIGroup;
	public sAIRequest[] Requests;
	public uint Order;
}
