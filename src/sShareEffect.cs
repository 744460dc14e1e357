using System;
using MyIails;

/// <summary>
/// One record of the ShareEffect table, fields in the order StructReader.ReadsShareEffect reads them.
/// </summary>
public struct sShareEffect
{
	public ushort ID;
	public sEffectColumn[] Column;

	/// <summary>
	/// An empty record with its fixed-size arrays allocated, as the table rows have them.
	/// </summary>
	public sShareEffect(bool flag)
	{
		this = default(sShareEffect);
		Column = new sEffectColumn[4];
	}
}
