using System;
using System.Linq;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// Screens as the player reaches them: the leaderboard's rows, the rivals' own buttons,
/// the celebration's recycled rows, feed BoBo's exit after the info page, an achievement's
/// experience and the daily page's links to treasure, continuous battles and bingo.
/// </summary>
public class BoardsRivalsEventsTests
{
    static void Pump(Func<bool> done, int ms = 10000)
    {
        TestGame.Pump(() => { EngineLoop.Tick(); return done(); }, ms);
    }

    static string TextAt(Component page, string path)
    {
        Transform t = page.transform.Find(path);
        return t == null ? null : t.GetComponent<Text>().text;
    }

    /// <summary>
    /// UI106 opened as UI002 opens it lists the role in the level board's player cell, under the
    /// board's titles; a title's click leaves the role's own row alone.
    /// </summary>
    [Fact]
    public void LeaderboardListsTheRoleUnderTheBoardsTitles()
    {
        GameServer server = TestGame.StartAndEnter("Lead");
        try
        {
            var page = PvpTests.LoadPage<_HotfixScripts.UI106_Leaderboard>(106);
            Singleton<LeaderboardSys>.Inst.OpenLeaderBoardUI(LeaderboardSys.EBoardKind.All);
            Pump(() => TextAt(page, "PlayerScrollRect/PlayerScroll/0/mItem/Self/Name") == "Lead");
            Assert.Equal("Lead", TextAt(page, "PlayerScrollRect/PlayerScroll/0/mItem/Self/Name"));
            Assert.Equal(GText.Get(16101), TextAt(page, "TitleScrollRect/TitleScroll/0/mLeaderTitleUnit/Self/Name"));
            Click(page, "TitleScrollRect/TitleScroll/0/mLeaderTitleUnit/Self/Btn");
            Pump(() => true, 500);
            Assert.Equal("Lead", page.SelfRow.Name.text);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// The contest page with three other roles: the third rival is chosen by its own button and
    /// fought; the win gives the points shown for it.
    /// </summary>
    [Fact]
    public void ContestsThirdRivalIsChosenByItsOwnButtonAndFought()
    {
        GameServer server = TestGame.StartAndEnter("RivalA");
        try
        {
            foreach (string name in new[] { "RivalB", "RivalC", "Contest" })
            {
                GSocket.Disconnect(true);
                TestGame.Enter(server.Port, name);
            }
            var page = PvpTests.LoadPage<UI125_Contest>(125);
            GFunction.ClickUINavigate(InstructionType.UI, 125, 0);
            Pump(() => page.RivalAy[2].Name.text != "");
            string points = page.RivalAy[2].Points.text;
            Click(page, "RivalAy2/Btn");
            Assert.Equal(2, Singleton<ContestSys>.Inst.NowChoose);
            Assert.True(page.transform.Find("RivalAy2/Btn/Select").gameObject.activeSelf);
            Assert.False(page.transform.Find("RivalAy0/Btn/Select").gameObject.activeSelf);
            page.BtnFight.onClick.Invoke();
            Pump(() => TextAt(page, "SelfPoint") == points);
            Assert.Equal(points, TextAt(page, "SelfPoint"));
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// The celebration's day page: after the level-1 row (three prizes) is claimed the rows are
    /// drawn again, and the cell that held it shows only the level-2 row's one prize.
    /// </summary>
    [Fact]
    public void CelebrationRowsShowOnlyTheirOwnPrizesAfterAClaim()
    {
        GameServer server = TestGame.StartAndEnter("Cele", items: true);
        try
        {
            var page = PvpTests.LoadPage<UI088_Celebration>(88);
            Singleton<CelebrationActiveSys>.Inst.OpenUI(CelID.ArchType3);
            const string ROWS = "BaseDrag01/DragScroll/SrcollContent/";
            Pump(() => TextAt(page, ROWS + "1/titleText") == "等級達到1級");
            Click(page, ROWS + "1/mButton");
            Pump(() => TextAt(page, ROWS + "1/titleText") == "等級達到2級");
            string[] shown = page.transform.Find(ROWS + "1").GetComponentsInChildren<Text>().Select(x => x.text).ToArray();
            Assert.Contains("月簽寶箱", shown);
            Assert.DoesNotContain("小還丹", shown);
            Assert.DoesNotContain("銀兩", shown);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// Closing the info page (UI108's back) opens feed BoBo; its exit then closes it.
    /// </summary>
    [Fact]
    public void FeedBoBoOpenedByClosingTheInfoPageClosesOnItsExit()
    {
        GameServer server = TestGame.StartAndEnter("BoBo");
        try
        {
            var info = PvpTests.LoadPage<UI108_Info>(108);
            var bobo = PvpTests.LoadPage<UI110_FeedBoBo>(110);
            info.OnCloseUI(0);
            Pump(() => MonoSingleton<UGUIManager>.Inst.IsUIVisible(110), 2000);
            Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(110));
            bobo.ClickExit();
            Assert.False(MonoSingleton<UGUIManager>.Inst.IsUIVisible(110));
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// An achievement's prize (PrizeType 1: 60 experience) is the role's experience at once.
    /// </summary>
    [Fact]
    public void AnAchievementsExperienceReachesTheRoleWithItsPrize()
    {
        GameServer server = TestGame.StartAndEnter("Arch", items: true);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        try
        {
            Singleton<ArchSys>.Inst.ConditionCheck(ArchSys.EArchType.FightTotal, 1);
            Pump(() => player.CheckFlagAy(5101));
            uint exp = player.Exp;
            Singleton<ArchSys>.Inst.Send004_015(1);
            Pump(() => player.CheckFlagAy(5111));
            Assert.Equal(exp + 60, player.Exp);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// The daily page's rows link the treasure page, the continuous battles (UI060 page 1) and bingo
    /// (UI777, which then asks for its board), as DailyEventUnit.OnClick follows a row's link.
    /// </summary>
    [Fact]
    public void DailyRowsOpenTreasureContinuousAndBingo()
    {
        GameServer server = TestGame.StartAndEnter("Daily", items: true);
        try
        {
            var treasure = PvpTests.LoadPage<UI060_Treasure>(60);
            PvpTests.LoadPage<UI777_Bingo>(777);
            GFunction.ClickUINavigateForActive(61, null);
            Assert.Equal(GText.Get(230245), treasure.Text_UITitle.text);
            MonoSingleton<UGUIManager>.Inst.LastPage();
            GFunction.ClickUINavigateForActive(62, null);
            Assert.Equal(GText.Get(161608), treasure.Text_UITitle.text);
            MonoSingleton<UGUIManager>.Inst.LastPage();
            GFunction.ClickUINavigateForActive(63, null);
            Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(777));
            Pump(() => Singleton<BingoSys>.Inst.bingoInfoAy[BingoSys.MAX_BINGO_COUNT - 1].ItemID != 0);
            Assert.NotEqual(0, Singleton<BingoSys>.Inst.bingoInfoAy[BingoSys.MAX_BINGO_COUNT - 1].ItemID);
        }
        finally { TestGame.Stop(server); }
    }
}
