using System;
using MyIails;

/// <summary>
/// One record of the ShowEffect table, fields in the order StructReader.ReadsShowEffect reads them.
/// </summary>
public struct sShowEffect
{
	public ushort ID;
	public ushort EffectID;
	public sEffectSound[] SoundAy;
}
