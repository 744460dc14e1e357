using System;
using MyIails;

/// <summary>
/// One record of the EventValue table, fields in the order StructReader.ReadsEventValue reads them.
/// </summary>
public struct sEventValue
{
	public int[] ValueAy;
}
