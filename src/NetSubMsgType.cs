/// <summary>
/// Sub numbers under main 3 (warriors) that carry a command byte first.
/// </summary>
public enum NetSubMsgType
{
    CSMSG_WARRIORCARD = 52,    // warrior cards: eCmd byte, then its fields
}
