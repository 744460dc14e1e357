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

    /// <summary>
    /// 新秀 (Appellation 1, "初次取得成就的稱號") is held once the first achievement is reached (the main screen's
    /// battle point): UI036's title tab wears it by its button and shows its name; the title worn is the server's, so
    /// at the next login (004-118) the tab still shows it; the button again takes it off.
    /// </summary>
    [Fact]
    public void TheFirstAchievementsTitleIsHeldWornKeptAcrossALoginAndTakenOff()
    {
        GameServer server = WarriorsTests.LogIn("TitleWorn");
        try
        {
            UI002_Main main = ScreenExitsAndButtonsTests.ShowMain();
            UI036_Arch arch = PvpTests.LoadPage<UI036_Arch>(36);
            Pump(() => Singleton<GPlayerData>.Inst.CheckFlagAy(5104));
            Press(main.mMainBtnAy[14]);
            Click(arch, "B02");
            Press(arch, "mTitlePageObj/Down/Button");
            Assert.Equal(1, Singleton<ArchSys>.Inst.manTitleID);
            Assert.Equal("新秀", arch.mTitleNameText.text);
            WarriorsTests.LogInAgain(server, "TitleWorn");
            main = ScreenExitsAndButtonsTests.ShowMain();
            arch = PvpTests.LoadPage<UI036_Arch>(36);
            Press(main.mMainBtnAy[14]);
            Click(arch, "B02");
            Assert.Equal("新秀", arch.mTitleNameText.text);
            Press(arch, "mTitlePageObj/Down/Button");
            Assert.Equal(0, Singleton<ArchSys>.Inst.manTitleID);
        }
        finally { Stop(server); }
    }
}
