using MyIails;

/// <summary>
/// The battle's repeatable random numbers. The state (page, index, last draw) lives in the
/// player's sPlayerRD and goes with each attack, so the same state always gives the same draws.
/// </summary>
public static class BattleRD
{
    /// <summary>
    /// Draws made from one page before the next page begins.
    /// </summary>
    private const byte PAGE_SIZE = 100;

    /// <summary>
    /// A number from 0 to R - 1 (0 when R is not above 0); advances the state by one draw.
    /// </summary>
    public static int RD(int R, ref sPlayerRD rd)
    {
        uint x = ((uint)rd.rdPage << 16) | ((uint)rd.rdIndex << 8) | rd.rdRange;
        x = (x + 0x9E3779B9u) * 0x85EBCA6Bu;
        x ^= x >> 13;
        x *= 0xC2B2AE35u;
        x ^= x >> 16;

        rd.rdRange = (byte)(x >> 24);
        if (++rd.rdIndex >= PAGE_SIZE)
        {
            rd.rdIndex = 0;
            ++rd.rdPage;
        }

        if (R <= 0)
            return 0;
        return (int)(x % (uint)R);
    }
}
