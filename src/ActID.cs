/// <summary>
/// Celebration activity ids (CelebrationActiveSys keeps one as a ushort).
/// </summary>
public enum ActID
{
    LEVEL = 1,
    SIGNIN,
    GROWPLAN,
    SEVENSTAR,
    VIP,
    MONTHCARD,
    LIMITDAY,
    RANDOMGACHA,
    NEWTRACK,
    MONTHCARD2,
    STARTHUNDER,
    GACHAORDINARY,
    PASS,
    ACTRED,
    ACTLINGGOT,
    SIMPLEAPT,
    BOOMCARD,
    EXCHANGE,
}
