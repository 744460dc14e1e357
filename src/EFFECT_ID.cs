/// <summary>
/// Effect ids played by name. Constants, not an enum: MeltingSys passes MELTING straight to
/// EffectSys.Play as the ushort particle id.
/// </summary>
public static class EFFECT_ID
{
    public const ushort MELTING = 57;
}
