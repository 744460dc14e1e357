using MyIails;
using Xunit;
using static TestGame;

/// <summary>
/// Level achievements (EArchType.LvCheck) are the server's to reach, where the role's level rises.
/// </summary>
public class LevelAchievementTests
{
    /// <summary>
    /// 百戰之身 (Achievement 2, level 10) is reached when the code LV45 raises the role's level: the
    /// server tells it as 004-016's yes, and taking it pays PrizeType 1 (60 experience).
    /// </summary>
    [Fact]
    public void ALevelAchievementIsReachedAtItsLevelAndTaken()
    {
        GameServer server = StartAndEnter("LevelArch", items: true);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        try
        {
            Singleton<SerialNumberInputSys>.Inst.SerialNumber = "LV45";
            Singleton<SerialNumberInputSys>.Inst.ChangePrize();
            Pump(() => player.CheckFlagAy(5102));
            Assert.True(player.CheckFlagAy(5102));
            uint exp = player.Exp;
            Singleton<ArchSys>.Inst.Send004_015(2);
            Pump(() => player.CheckFlagAy(5112));
            Assert.Equal(exp + 60, player.Exp);
        }
        finally { Stop(server); }
    }
}
