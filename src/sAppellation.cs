using System;
using MyIails;

/// <summary>
/// One record of the Appellation table, fields in the order StructReader.ReadsAppellation reads them.
/// </summary>
public struct sAppellation
{
	public ushort ID;
	public ushort appFlag;
	public byte appImgID;
	public byte appAddKind1;
	public ushort appAddNumer1;
	public byte appAddKind2;
	public ushort appAddNumer2;
	public byte textColor;
	public byte textEff;
}
