using System;
using MyIails;

/// <summary>
/// One record of the EffectSound table, fields in the order StructReader.ReadsEffectSound reads them.
/// </summary>
public struct sEffectSound
{
	public ushort SoundID;
	public ushort DelayTime;
}
