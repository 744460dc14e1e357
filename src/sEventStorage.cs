using System;
using MyIails;

/// <summary>
/// One record of the EventStorage table, fields in the order StructReader.ReadsEventStorage reads them.
/// </summary>
public struct sEventStorage
{
	public int EventID;
	public byte TriggerType;
	public byte OperationNum;
	public byte CondNum;
	public byte ProcessNum;
	public sEventOperation[] OperationAy;
	public sEventValue[] ConditionAy;
	public sEventValue[] MixProcessAy;
}
