/// <summary>
/// Celebration page ids (compared with CelebrationActiveSys.NowCelID as a byte).
/// </summary>
public enum CelID
{
    None = 0,
    SignInPrize,
    Exchange,
    MonthCard,
    CountType1,
    CountType2,
    CountType3,
    CountType4,
    CountType5,
    ArchType1,
    ArchType2,
    ArchType3,
    ArchType4,
    ArchType5,
    LevelPrize,
    GrowUpPlan,
    SevenStar,
    VipPrize,
    LevelLimited,
}
