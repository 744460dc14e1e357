using System;
using MyIails;

/// <summary>
/// One record of the EventOperation table, fields in the order StructReader.ReadsEventOperation reads them.
/// </summary>
public struct sEventOperation
{
	public byte ConditionStart;
	public byte ConditionEnd;
	public byte ProcessStart;
	public byte ProcessEnd;
	public byte AntiProcessStart;
	public byte AntiProcessEnd;
}
