using System;
using MyIails;

/// <summary>
/// One record of the RandomPageType table, fields in the order StructReader.ReadsRandomPageType reads them.
/// </summary>
public struct sRandomPageType
{
	public byte ID;
	public byte[] Data;
}
