using System;
using System.Linq;
using MyIails;
using UnityEngine;
using Xunit;

/// <summary>
/// Missions and dungeons: from the systems' requests (the scene events' reports, DungeonSys,
/// UI048's sweep) through the game server stand-in to the registered handlers and the role's
/// state on the client.
/// </summary>
public class PvpTests
{
    const ushort FIRST_MISSION = 9001;      // Assets/Data/MissionStorage: both steps Liu Bei's event 9601; flag 901
    const ushort NEXT_MISSION = 9002;       // preset flag 901; the bandit's event 9603
    const uint DUNGEON = 1;                 // Assets/Data/Dungeon: 3 tries a day (StageAttack 2)
    const ushort RUN_MISSION = 9101;        // dungeon 1's run: one step, the bandit's event (a battle)
    const ushort PRIZE_WARRIOR = 22;        // dungeon 1's appraisal prize (PrizeType 1903): 馬超

    /// <summary>
    /// A scene event of the table, run as the event manager runs it once the scene is loaded (a
    /// talk it plays is clicked through on the loaded talk page); returns once the server's part
    /// of it is answered.
    /// </summary>
    static void DoEvent(int eventID, UI046_Talk talk = null)
    {
        MonoSingleton<SceneSys>.Inst.IsLoadingComplete = true;
        TSM_EventManager events = Singleton<TSM_EventManager>.Inst;
        events.EventIDTrigEvent(new GameObject("npc"), eventID);
        for (int i = 0; talk != null && talk.Visible && i < sTalk.MAX_SPEAK; i++)
            talk.BtnNext.onClick.Invoke();
        TestGame.Pump(() => !GSocket.ProtocalFlag && !events.InEvent);
    }

    [Fact]
    public void NewRoleGetsTheFirstMainMissionAtItsFirstStep()
    {
        GameServer server = TestGame.StartAndEnter("PvpMission", shop: true);
        try
        {
            sDynamicFlag dyn = Singleton<GPlayerData>.Inst.GetDynamicFlag(FIRST_MISSION);
            Assert.Equal(FIRST_MISSION, dyn.ID);
            Assert.Equal(1, dyn.Status);
            Assert.False(Singleton<GPlayerData>.Inst.CheckDynamicFlag(NEXT_MISSION));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void MissionStepsMoveOnByTheirEventsAndTheLastGivesThePrizeAndTheNextMission()
    {
        GameServer server = TestGame.StartAndEnter("PvpSteps", shop: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            uint money = player.Money, gold = player.GoldMoney;
            UI046_Talk talk = LoadPage<UI046_Talk>(46);

            // the bandit's event first: its operation waits for mission 9002, so nothing moves
            DoEvent(9603);
            Assert.Equal(1, player.GetDynamicFlag(FIRST_MISSION).Status);

            // Liu Bei's event: at step 1 its first operation plays the talk and reports
            DoEvent(9601, talk);
            Assert.Equal(2, player.GetDynamicFlag(FIRST_MISSION).Status);

            // at step 2 it goes on to its second operation: a report without the talk (a talk
            // would keep the event waiting)
            DoEvent(9601);
            Pump(() => Singleton<RewardBoxSys>.Inst.Rewards.Count > 0);
            Assert.False(player.CheckDynamicFlag(FIRST_MISSION));
            Assert.True(player.CheckFlagAy(901));
            Assert.Equal(1, player.GetDynamicFlag(NEXT_MISSION).Status);
            Assert.Equal(money + 200, player.Money);
            Assert.Contains(Singleton<RewardBoxSys>.Inst.Rewards, r => r.ItemID == 6501 && r.Num == 3);
            // the potions the box shows are in the bag; no gold is given
            Pump(() => GFunction.GetBagItemTotalNum(6501) == 3);
            Assert.Equal(3, GFunction.GetBagItemTotalNum(6501));
            Assert.Equal(gold, player.GoldMoney);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    /// <summary>
    /// Talking to Liu Bei runs event 9601: it opens the talk page (UI046) on talk 9601's first
    /// line and waits; each click shows the next line with its speaker's name, and the click after
    /// the last closes the page, so the event goes on to its report, which moves the mission on.
    /// </summary>
    [Fact]
    public void MissionNpcsTalkPlaysOnTheTalkPageAndTheMissionMovesOnWhenItCloses()
    {
        GameServer server = TestGame.StartAndEnter("PvpTalk", shop: true);
        try
        {
            UI046_Talk talk = LoadPage<UI046_Talk>(46);
            MonoSingleton<SceneSys>.Inst.IsLoadingComplete = true;
            Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(new GameObject("npc"), 9601);
            Assert.True(talk.Visible);
            Assert.Equal("你來了，洛陽近來不太平。", talk.TalkText.text);
            Assert.Equal("劉備", talk.RightName.text);
            Assert.True(Singleton<TSM_EventManager>.Inst.InEvent);

            talk.BtnNext.onClick.Invoke();
            Assert.Equal("願為主公效力。", talk.TalkText.text);
            Assert.Equal("PvpTalk", talk.LeftName.text);
            talk.BtnNext.onClick.Invoke();
            Assert.Equal("好！先去城外看看山賊的動靜。", talk.TalkText.text);
            Assert.Equal(1, Singleton<GPlayerData>.Inst.GetDynamicFlag(FIRST_MISSION).Status);

            talk.BtnNext.onClick.Invoke();
            Assert.False(talk.Visible);
            Pump(() => !Singleton<TSM_EventManager>.Inst.InEvent);
            Assert.Equal(2, Singleton<GPlayerData>.Inst.GetDynamicFlag(FIRST_MISSION).Status);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Enters the dungeon as UI048 does and waits for the move into its scene (002-010).
    /// </summary>
    static void EnterDungeon()
    {
        sDungeon row = Singleton<GData>.Inst.GetDungeon(DUNGEON);
        DungeonSys dungeon = MonoSingleton<DungeonSys>.Inst;
        dungeon.SetDungeonID(DUNGEON);
        dungeon.SendDungeonSocket();
        Pump(() => dungeon.InDungeon && Singleton<GPlayerData>.Inst.Position.x == row.PosX / 1000f);
    }

    /// <summary>
    /// Leaves the dungeon and waits for the move back to where the role stood (002-010).
    /// </summary>
    static void LeaveDungeon()
    {
        DungeonSys dungeon = MonoSingleton<DungeonSys>.Inst;
        dungeon.ExitDungeon();
        Pump(() => !dungeon.InDungeon && Singleton<GPlayerData>.Inst.Position.x == 0f);
    }

    /// <summary>
    /// Enters and leaves the dungeon as often as a day allows.
    /// </summary>
    static void UseTheDaysTries(sDungeon row)
    {
        for (int i = 0; i < row.LimitTimes; i++)
        {
            EnterDungeon();
            LeaveDungeon();
        }
    }

    [Fact]
    public void DungeonEntryTakesATryAndLeavingEndsTheRun()
    {
        GameServer server = TestGame.StartAndEnter("PvpDungeon", shop: true);
        try
        {
            DungeonSys dungeon = MonoSingleton<DungeonSys>.Inst;
            sDungeon row = Singleton<GData>.Inst.GetDungeon(DUNGEON);
            EnterDungeon();

            Assert.Equal(DUNGEON, dungeon.DungeonID);
            Assert.Equal(1, Singleton<GPlayerData>.Inst.GetStageAttack(row.LimitTimesIndex, 1));
            Assert.Equal(30, (int)Math.Round((dungeon.DungeonEndTime - dungeon.DungeonBeginTime).TotalMinutes));
            Assert.False(dungeon.DungeonTimeUP);

            LeaveDungeon();
            Assert.False(dungeon.InDungeon);
            Assert.Equal(0f, Singleton<GPlayerData>.Inst.Position.z);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void DungeonEntryStopsWhenTheDaysTriesAreUsed()
    {
        GameServer server = TestGame.StartAndEnter("PvpTries", shop: true);
        try
        {
            DungeonSys dungeon = MonoSingleton<DungeonSys>.Inst;
            sDungeon row = Singleton<GData>.Inst.GetDungeon(DUNGEON);
            UseTheDaysTries(row);
            Assert.Equal(row.LimitTimes, Singleton<GPlayerData>.Inst.GetStageAttack(row.LimitTimesIndex, 1));

            dungeon.SetDungeonID(DUNGEON);
            dungeon.SendDungeonSocket();
            Pump(() => !GSocket.ProtocalFlag);
            Assert.False(dungeon.InDungeon);
            Assert.Equal(row.LimitTimes, Singleton<GPlayerData>.Inst.GetStageAttack(row.LimitTimesIndex, 1));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// With the day's tries used, UI048 asks the price of one more (BuyTimeSys, 019-008) and its
    /// OK buys it (019-009): refused without gold, then paid in gold at the price shown, and the
    /// dungeon can be entered again.
    /// </summary>
    [Fact]
    public void DungeonTriesAreBoughtWithGoldAtThePriceShown()
    {
        GameServer server = TestGame.StartAndEnter("PvpBuyTries", shop: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            sDungeon row = Singleton<GData>.Inst.GetDungeon(DUNGEON);
            UseTheDaysTries(row);
            BuyTimeSys buy = Singleton<BuyTimeSys>.Inst;
            buy.SetLevelID(1, DUNGEON);
            buy.DungeonInquireCostSocket();
            Pump(() => !GSocket.ProtocalFlag);
            Assert.False(buy.CheckMoneyEnough());
            buy.BuyTime(null, 0);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(row.LimitTimes, player.GetStageAttack(row.LimitTimesIndex, 1));

            Assert.True(server.SetGold("PvpBuyTries", 100));
            player.GoldMoney = 19;
            Assert.False(buy.CheckMoneyEnough());
            player.GoldMoney = 100;
            buy.BuyTime(null, 0);
            Pump(() => player.GoldMoney != 100);
            Assert.Equal(80u, player.GoldMoney);
            Assert.Equal(row.LimitTimes - 1, player.GetStageAttack(row.LimitTimesIndex, 1));
            Assert.Equal(1, player.GetStageAttack(row.LimitTimesIndex, 2));
            EnterDungeon();
            Assert.Equal(DUNGEON, MonoSingleton<DungeonSys>.Inst.DungeonID);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// A second role on the same server, which the role entering next meets as a rival.
    /// </summary>
    internal static GameServer StartWithRival(string rival, string name)
    {
        GameServer server = TestGame.StartAndEnter(rival, shop: true);
        GSocket.Disconnect(true);
        TestGame.Enter(server.Port, name);
        return server;
    }

    /// <summary>
    /// The arena fight as the page sends it (TourneySys.SendStart): the chosen rival, then 015-022.
    /// </summary>
    static void TourneyFight(byte rival)
    {
        TourneySys tourney = Singleton<TourneySys>.Inst;
        tourney.NowChoose = rival;
        tourney.SendData();
        GSocket.SendMsg(15, 0x16, true, null);
        Pump(() => !GSocket.ProtocalFlag);
    }

    [Fact]
    public void ArenaFightWithARivalIsReportedAndScored()
    {
        GameServer server = StartWithRival("PvpRivalA", "PvpArena");
        try
        {
            TourneySys tourney = Singleton<TourneySys>.Inst;
            tourney.SendGetRivals();
            Pump(() => !GSocket.ProtocalFlag);

            TourneyFight(0);
            Assert.Equal(1, tourney.GetReportNum());
            sPkResult result = tourney.GetReportData(0).Result;
            Assert.Equal("PvpArena", result.CampAy[0].Name);
            Assert.Equal("PvpRivalA", result.CampAy[1].Name);
            Assert.Equal(0, result.WinCamp);
            Assert.Equal(15, result.CampAy[0].Score);

            // the reports asked for again: the list is made anew from the server's
            tourney.SendReportData();
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(1, tourney.GetReportNum());
            Assert.Equal("PvpRivalA", tourney.GetReportData(0).Result.CampAy[1].Name);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void ArenaFightsStopWhenTheDaysAttemptsAreUsed()
    {
        GameServer server = TestGame.StartAndEnter("PvpArenaMax", shop: true);
        try
        {
            TourneySys tourney = Singleton<TourneySys>.Inst;
            tourney.SendGetRivals();
            Pump(() => !GSocket.ProtocalFlag);
            for (int i = 0; i < 6; i++)
                TourneyFight(1);
            // no other role: the rival is the role's own mirror; five attempts a day
            Assert.Equal(5, tourney.GetReportNum());
            Assert.Equal("PvpArenaMax", tourney.GetReportData(4).Result.CampAy[1].Name);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void ContestWinsAddThePointsShownToTheScore()
    {
        GameServer server = StartWithRival("PvpRivalB", "PvpContest");
        try
        {
            ContestSys contest = Singleton<ContestSys>.Inst;
            contest.NowChoose = 0;
            contest.SendContestData();
            contest.SendGetRivals();
            Pump(() => !GSocket.ProtocalFlag);
            ushort shown = contest.PointsAy[0];
            for (int i = 0; i < 2; i++)
            {
                // as ContestSys.SendContestStart sends it
                contest.SendContestData();
                GSocket.SendMsg((byte)Command.Contest, (byte)ContestCmd.Request);
                GSocket.ProtocalFlag = true;
                Pump(() => !GSocket.ProtocalFlag);
            }

            ushort score = 0;
            bool got = false;
            Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo((byte)ERoleWordCount.ContestScore, (ok, counts) =>
            {
                got = ok;
                score = counts[(byte)ERoleWordCount.ContestScore].Now;
            });
            Pump(() => got);
            // twice the rival's points by the client's rule (GetPoints) with the streak it knows (0:
            // no page asked the counts again), not the server's own base and streak
            Assert.Equal(2 * shown, score);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void AttackCityJoinNeedsAGuildAndListsTheCitysCamps()
    {
        GameServer server = TestGame.StartAndEnter("PvpSiege", shop: true);
        try
        {
            AttackCitySys city = Singleton<AttackCitySys>.Inst;
            city.SetSelectCity(0);

            // no guild yet: refused, no camp
            city.AttackCity();
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(0, city.CityAttackCount);

            Singleton<FactionSys>.Inst.SendCreateFaction("Siege", 1);
            Pump(() => Singleton<GPlayerData>.Inst.FactionID != 0);
            city.AttackCity();
            Pump(() => city.CityAttackCount > 0);
            Assert.Equal(1, city.CityAttackCount);

            city.SendGetAttackNo();
            Pump(() => city.AttackCityNo != 0);
            Assert.Equal(city.CityActID, city.AttackCityNo);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// (A step of StartTests' run, from the chapter select.) A role that made a guild joins Luoyang's siege on UI118
    /// (the activity door's adventure tab) and is taken onto the siege ground, an activity scene: UI051 shows the
    /// city's board (UI106, the level board) and the boss's item, whose price is asked and refused without gold; with
    /// GIFT2026's gold it is used, and its box then tells one use (UIQuery's count of the feature's uses today);
    /// UI002's exit takes the role back to Luoyang.
    /// </summary>
    internal static void TheSiegeGroundsBoardAndItemAreAnswered(Player.Host host)
    {
        Action<string> Do = c =>
        {
            Assert.True(StartTests.Until(host, c.Split(' ')[1], 10), "no " + c.Split(' ')[1] + StartTests.Tail(host));
            host.Execute(c);
        };
        Do("click UI042/Button_Close");
        Do("click UI002/btn_Ctrl_G_right");
        Do("click UI002/pnl_G_Right/mMainBtnParentAy2/mMainBtnAy17");
        Do("type UI137/NoFactionObj/m_ifFactionName Siege");
        Do("click UI137/NoFactionObj/BtnCreate");
        for (int i = 0; i < 50 && Singleton<GPlayerData>.Inst.FactionID == 0; i++)
            host.Wait(0.2);
        for (int i = 0; i < 3 && StartTests.Until(host, "UI137/BtnClose", 2); i++)
            host.Execute("click UI137/BtnClose");
        Do("click UI002/pnl_G_Down/mMainBtnParentAy3/mMainBtnAy12");
        Do("click UI140/Tabs/mTabBtn1");
        Do("click UI140/DoorScroll/mScrollSys/0/mItem0/Self/Click");
        Assert.True(StartTests.Until(host, "UI118/CityName \"洛陽城\"", 10), "no city on the siege page" + StartTests.Tail(host));
        host.Execute("click UI118/BtnAttack");
        Assert.True(StartTests.Until(host, "UI061/PeaceScenetxt \"洛陽攻城戰\"", 20), "the role is not on the siege ground" + StartTests.Tail(host));
        Assert.True(StartTests.Until(host, "UI051/Button_UseActiveItem/Text_UseActiveItemName \"城主補血\"", 10), "no item button" + StartTests.Tail(host));
        host.Execute("click UI051/Button_OpenLeaderboard");
        Assert.True(StartTests.Until(host, "UI106/SelfRow/Self/Name \"Second\"", 5), "no city board" + StartTests.Tail(host));
        Assert.Contains("Self/Name \"等級榜\"", host.Execute("ui"));
        host.Execute("click UI106/BtnClose");
        host.Execute("click UI051/Button_UseActiveItem");
        Assert.True(StartTests.Until(host, "UI001/InquiryObj/InquiryMessage \"為城主補血（已補0次），花費10金元寶？\"", 5), "no price asked" + StartTests.Tail(host));
        host.Execute("click UI001/InquiryObj/InquiryBtnAy2");
        Assert.True(StartTests.Until(host, "m_txtCenterMessageAy0 \"金元寶不足\"", 5), "no refusal" + StartTests.Tail(host));
        ItemsTests.TheGiftCodeShowsWhatItGave(host);
        host.Execute("click UI051/Button_UseActiveItem");
        Assert.True(StartTests.Until(host, "已補0次", 5), "no price asked" + StartTests.Tail(host));
        host.Execute("click UI001/InquiryObj/InquiryBtnAy2");
        Assert.True(StartTests.Until(host, "UI002/mGoldMoneyText \"20\"", 5), "the item was not used" + StartTests.Tail(host));
        host.Execute("click UI051/Button_UseActiveItem");
        Assert.True(StartTests.Until(host, "UI001/InquiryObj/InquiryMessage \"為城主補血（已補1次），花費10金元寶？\"", 5), "no use counted" + StartTests.Tail(host));
        host.Execute("click UI001/InquiryObj/InquiryBtnAy0");
        host.Execute("click UI002/btnExitDungeon");
        host.Execute("click UI001/InquiryObj/InquiryBtnAy2");
        Assert.True(StartTests.InTown(host, 20), "the exit did not take the role back to Luoyang" + StartTests.Tail(host));
    }

    /// <summary>
    /// (A step of StartTests' run, in Luoyang.) The warrior dungeon (UI109's link to UI048) is won and its appraisal
    /// prize 馬超 claimed; chosen on UI016 for the team's second slot he stands on a place of his own (UI013's
    /// place 1): a press there picks him up (his panel shows) and a drop moves him to place 4, leaving place 1 empty.
    /// </summary>
    internal static void ThePrizeWarriorIsPlacedPickedUpAndMoved(Player.Host host)
    {
        Action<string, string> Do = (c, shown) =>
        {
            Assert.True(StartTests.Until(host, shown, 60), "no " + shown + StartTests.Tail(host));
            host.Execute(c);
        };
        Do("click UI056/ArrowGroup/Arrow_NextButton", "UI056/ArrowGroup/Arrow_NextButton");   // the battle teaching's page
        foreach (string press in new[] { "UI048/Image_ButtonBegin", "UI048/Button_ReceivePrize" })
        {
            host.Execute("call UI002 OpenDailyEventUI");
            Do("click UI109/EventScroll/mEventScrollSys/3/mButton0", "mEventScrollSys/3/mTitle \"武將副本\"");
            Do("click " + press, "UI048/Text_Title \"山賊巢穴\"");
            if (press.EndsWith("Begin"))
            {
                Do("click UI051/Btn_Go", "UI061/PeaceScenetxt \"山賊巢穴\"");
                Do("click UI089/BtnClose", "mItemIcon0/Self/Name \"小還丹\"");
                Do("click UI034/BtnExit", "UI034/BtnExit");
                Assert.True(StartTests.InTown(host, 30), "the run did not end in Luoyang" + StartTests.Tail(host));
            }
        }
        Do("click UI089/BtnClose", "mItemIcon0/Self/Name \"馬超\"");
        Do("click UI048/Image_ButtonClose", "UI048/Image_ButtonClose");
        Do("click UI002/pnl_G_Down/mMainBtnParentAy3/mMainBtnAy4", "mMainBtnParentAy3/mMainBtnAy4");
        Do("click UI013/WarIcons/G02", "UI013/WarIcons/G02");
        Do("click UI016/Scroll/mScrollSys/0/mItem1/WarriorObj", "mItem1/WarriorObj/Name \"馬超\"");
        Do("click UI013 700 180", "screen UI013");
        Assert.DoesNotContain("Pos has no man", host.Execute("key Mouse0"));
        Assert.Contains("UI013/MemberObj/MemberPower", host.Execute("ui"));
        host.Execute("click UI013 640 306.667");
        host.RunFrames(1);
        host.Execute("click UI013 700 180");
        Assert.Contains("Pos has no man", host.Execute("key Mouse0"));
        host.RunFrames(1);
        host.Execute("click UI013 640 306.667");
        Assert.DoesNotContain("Pos has no man", host.Execute("key Mouse0"));
        host.Execute("click UI013/CloseBtn");
    }

    /// <summary>
    /// The siege page (UI118, a daily mission's link) lists the cities of activity 58's prize rows
    /// and asks which city the role's guild attacks (015-029); the answer (none yet) selects the
    /// first, whose name, prize text and holder (none) the page shows.
    /// </summary>
    [Fact]
    public void AttackCityPageListsTheCitiesAndShowsTheSelectedOnesData()
    {
        GameServer server = TestGame.StartAndEnter("PvpCities", shop: true);
        try
        {
            AttackCitySys city = Singleton<AttackCitySys>.Inst;
            Assert.Equal(1, city.MaxCity);
            Assert.Equal("洛陽城", city.GetCityName(1));
            city.SendGetAttackNo();
            Pump(() => true);
            Assert.Equal(0, city.AttackCityNo);
            city.SetSelectCity(0);
            Assert.Equal("攻下洛陽城可得獎勵", city.CityPrizeMsg);
            Assert.Equal("無", city.CityGetGuild);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// A rival page as UGUIManager.LoadUI makes it (the shipped prefab of the ui bundle,
    /// instantiated, set up, kept under its number), opened by a daily mission's link as
    /// DailyEventUnit.OnClick follows it (ClickUINavigate UI with the row's page 0).
    /// </summary>
    static T OpenRivalPage<T>(int num) where T : PKRivalPage
    {
        T page = LoadPage<T>(num);
        GFunction.ClickUINavigate(InstructionType.UI, (uint)num, 0);
        return page;
    }

    /// <summary>
    /// A page as UGUIManager.LoadUI makes it: the shipped prefab of the ui bundle, instantiated,
    /// set up and kept under its number (hidden until opened).
    /// </summary>
    internal static T LoadPage<T>(int num) where T : BaseUGUI
    {
        string name = "UI" + num.ToString("000");
        string file = System.IO.Path.Combine(TestGame.Assets, "Bundles", "ui", name + ".prefab");
        if (!System.IO.File.Exists(file))   // the first pages (UI001, UI003, UI004) are the Resources' FirstUI
            file = System.IO.Path.Combine(TestGame.Assets, "Resources", "FirstUI", name + ".prefab");
        var zip = new System.IO.MemoryStream();
        using (var a = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
            System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(a, file, name + ".prefab");
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(AssetBundle.LoadFromMemory(zip.ToArray()).LoadAsset(name));
        T page = go.GetComponent<T>();
        page.ReSetTransform();
        var loaded = (System.Collections.Generic.Dictionary<int, BaseUGUI>)typeof(UGUIManager)
            .GetField("mComAy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MonoSingleton<UGUIManager>.Inst);
        loaded.Add(page.UINum, page);
        return page;
    }

    /// <summary>
    /// The contest page opened from its link asks for its rivals and the role's own row of the
    /// contest's board: the other role is the first rival (an empty slot the role's mirror), and
    /// the role, with no more points, ranks after it; a won fight puts it first on the open page.
    /// </summary>
    [Fact]
    public void ContestPageShowsTheOtherRoleAsARivalAndTheRolesRank()
    {
        GameServer server = StartWithRival("PvpPageRivalA", "PvpPageContest");
        try
        {
            UI125_Contest page = OpenRivalPage<UI125_Contest>(125);
            Pump(() => { EngineLoop.Tick(); return page.RivalAy[0].Name.text == "PvpPageRivalA" && page.SelfRank.text != ""; });
            Assert.Equal("PvpPageRivalA", page.RivalAy[0].Name.text);
            Assert.Equal(Singleton<GPlayerData>.Inst.GetTotalBattlePoint().ToString(), page.RivalAy[1].Fight.text);
            Assert.Equal("2", page.SelfRank.text);
            TestGame.Click(page, "RivalAy0/Btn");
            page.BtnFight.onClick.Invoke();
            Pump(() => { EngineLoop.Tick(); return page.SelfRank.text == "1"; });
            Assert.Equal("1", page.SelfRank.text);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The arena page opened from its link asks for the role's own row of the arena's board; its
    /// notice (TourneySys.OnStateChange) shows the rank and brings the rivals: the other role first.
    /// A won fight asks the row again: the role is first on the open page.
    /// </summary>
    [Fact]
    public void TourneyPageShowsTheRolesRankThenTheOtherRoleAsARival()
    {
        GameServer server = StartWithRival("PvpPageRivalB", "PvpPageTourney");
        try
        {
            UI130_Tourney page = OpenRivalPage<UI130_Tourney>(130);
            Pump(() => { EngineLoop.Tick(); return page.RivalAy[0].Name.text == "PvpPageRivalB"; });
            Assert.Equal("PvpPageRivalB", page.RivalAy[0].Name.text);
            Assert.Equal("2", page.SelfRank.text);
            TestGame.Click(page, "RivalAy0/Btn");
            page.BtnFight.onClick.Invoke();
            Pump(() => { EngineLoop.Tick(); return page.SelfRank.text == "1"; });
            Assert.Equal("1", page.SelfRank.text);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// A dungeon run as the player goes through it (UI048's entry, the run's mission leading to the
    /// monster, its event, its battle won): the dungeon battle comes from the server, and winning
    /// it finishes the run with the three stars set and shown, its pass prize (2 potions) given and
    /// the run kept as the dungeon's war report; the dungeon can then be swept from its page (another 2 potions).
    /// </summary>
    [Fact]
    public void DungeonRunFightsItsMonsterFinishesWithItsStarsAndIsThenSwept()
    {
        GameServer server = TestGame.StartAndEnter("PvpDungeonRun", shop: true, items: true);
        try
        {
            DungeonSys dungeon = MonoSingleton<DungeonSys>.Inst;
            BattleSys battle = MonoSingleton<BattleSys>.Inst;
            sDungeon row = Singleton<GData>.Inst.GetDungeon(DUNGEON);
            EnterDungeon();
            Assert.Equal(RUN_MISSION, Singleton<GPlayerData>.Inst.GetDynamicFlag(RUN_MISSION).ID);
            int monster = Singleton<GData>.Inst.GetMissionData(RUN_MISSION).StepAy[1].BaseData.EventID;

            battle.BattleLimit = new sBattleLimit(false);
            DoEvent(monster);
            Pump(() => battle.BattleLimit.ShowWin != 0);
            Assert.True(battle.IsInBattle);
            Assert.Equal(EBattleKind.Dungeon, battle.BattleKind);
            battle.SendBattleEnd();
            Pump(() => dungeon.DungeonAchieveTemp[2] != 0);

            Assert.Equal(new byte[] { 1, 1, 1 }, dungeon.DungeonAchieveTemp);
            Assert.True(Singleton<GPlayerData>.Inst.CheckStageAchieve(row.PassStarFlag));
            Assert.True(Singleton<GPlayerData>.Inst.CheckStageAchieve(row.TwoStarFlag));
            Assert.True(Singleton<GPlayerData>.Inst.CheckStageAchieve(row.ThreeStarFlag));
            Assert.Equal(0, Singleton<GPlayerData>.Inst.GetDynamicFlag(RUN_MISSION).ID);
            Assert.Equal(2, GFunction.GetBagItemTotalNum(6501));
            LeaveDungeon();
            // the finished run is the dungeon's war report (042-002)
            WarReportSys reports = Singleton<WarReportSys>.Inst;
            reports.DungeonSendSocket(DUNGEON);
            Pump(() => reports.DungeonData[0].DungeonReprot[0].PlayerName != string.Empty);
            Assert.Equal("PvpDungeonRun", reports.DungeonData[0].DungeonReprot[0].PlayerName);

            UI048_Dungeon page = LoadPage<UI048_Dungeon>(48);
            GFunction.ClickUINavigate(InstructionType.UI, 48, 1);
            Assert.True(page.CheckCleanQualified());
            page.Button_Clean();
            Pump(() => GFunction.GetBagItemTotalNum(6501) == 4);
            Assert.Equal(4, GFunction.GetBagItemTotalNum(6501));
            // its appraisal prize is its warrior, who joins the role
            page.Button_ReceivePrize();
            Pump(() => Singleton<GPlayerData>.Inst.GetWarrior(1).ID == PRIZE_WARRIOR);
            Assert.Equal(PRIZE_WARRIOR, Singleton<GPlayerData>.Inst.GetWarrior(1).ID);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The warrior dungeons' page (UI048 page 1, as the daily link opens it) shows its warrior view:
    /// UI017 on the prize warrior (with an item prize it opened warrior 65535 and threw).
    /// </summary>
    [Fact]
    public void WarriorDungeonsViewShowsItsPrizeWarrior()
    {
        GameServer server = TestGame.StartAndEnter("PvpPrizeWarrior", shop: true);
        try
        {
            UI048_Dungeon page = LoadPage<UI048_Dungeon>(48);
            UI017_SimpleRoleInfo info = LoadPage<UI017_SimpleRoleInfo>(17);
            GFunction.ClickUINavigate(InstructionType.UI, 48, 1);
            page.Button_WarriorInfo.onClick.Invoke();
            Assert.True(info.Visible);
            Assert.Equal(GText.Get(Singleton<GData>.Inst.GetWarriorData(PRIZE_WARRIOR).Name), info.mName.text);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The main missions go on after the second (9003, for level 10, opened by its flag 902), so
    /// once 9002 is done the navigation tracks 9003 and the diary opens on it (with nothing
    /// tracked, it read mission 0 and threw).
    /// </summary>
    [Fact]
    public void DiaryOpensOnTheTrackedMissionAfterTheSecondIsDone()
    {
        GameServer server = TestGame.StartAndEnter("PvpDiary", shop: true);
        try
        {
            DoEvent(9601, LoadPage<UI046_Talk>(46));
            DoEvent(9601);
            DoEvent(9603);
            // the bandit's death in the mission's battle reports it (event 1601)
            Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(new GameObject("bandit"), 1601,
                (byte)EventTriggerKind.NPC, (byte)TSMTriggerType.tr_Dead);
            Pump(() => Singleton<GPlayerData>.Inst.CheckFlagAy(902));
            Assert.True(Singleton<GPlayerData>.Inst.CheckFlagAy(902));

            // the main screen's navigation (UI051) tracks the main mission the role holds
            LoadPage<UI002_Main>(2);
            LoadPage<UI051_MissionNavigation>(51);
            MonoSingleton<UGUIManager>.Inst.OpenUI(51);
            Assert.Equal(9003, Singleton<MissionNavInfoSys>.Inst.MainMission.GetFlagID());
            UI044_MissionDiary diary = LoadPage<UI044_MissionDiary>(44);
            MonoSingleton<UGUIManager>.Inst.OpenUI(44);
            Assert.Equal("劉備命你前往許昌。", diary.Text_Description.text);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The treasure page (UI060) as the debug page opens it: the first treasure's easy challenge
    /// is fought (005-007, a try taken), its win passes it (its flag, the prize: 2 potions), and
    /// it is then swept from the page (005-008: another try, another 2 potions).
    /// </summary>
    [Fact]
    public void TreasureChallengeWonPassesItAndItIsThenSwept()
    {
        GameServer server = TestGame.StartAndEnter("PvpTreasure", shop: true);
        try
        {
            BattleSys battle = MonoSingleton<BattleSys>.Inst;
            UI060_Treasure page = LoadPage<UI060_Treasure>(60);
            MonoSingleton<UGUIManager>.Inst.NextPage(60);
            Treasure treasure = page.NowDate;
            sDungeon easy = treasure.Group[ETreasureDifficult.Easy];
            battle.BattleLimit = new sBattleLimit(false);
            page.Button_Challenge((int)ETreasureDifficult.Easy);
            Pump(() => battle.BattleLimit.ShowWin != 0);
            Assert.Equal(EBattleKind.TreasureStage1, battle.BattleKind);
            battle.SendBattleEnd();
            Pump(() => GFunction.GetBagItemTotalNum(6501) == 2);

            Assert.True(treasure.CheckPassFlag((int)ETreasureDifficult.Easy));
            Assert.Equal(easy.LimitTimes - 1, treasure.GetSurplusTime());
            page.Button_Clean((int)ETreasureDifficult.Easy);
            Pump(() => GFunction.GetBagItemTotalNum(6501) == 4);
            Assert.Equal(easy.LimitTimes - 2, treasure.GetSurplusTime());
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The bandit's event (9603) starts the client's battle with mission 9002 held; the bandit's
    /// death in it runs event 1601, whose report ends the mission.
    /// </summary>
    [Fact]
    public void BanditMissionIsFoughtAndEndsWhenTheBanditDies()
    {
        GameServer server = TestGame.StartAndEnter("PvpBandit", shop: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            UI046_Talk talk = LoadPage<UI046_Talk>(46);
            DoEvent(9601, talk);
            DoEvent(9601);
            Pump(() => player.CheckDynamicFlag(NEXT_MISSION));

            DoEvent(9603);
            Assert.True(MonoSingleton<BattleSys>.Inst.IsInBattle);
            Assert.Equal(1, player.GetDynamicFlag(NEXT_MISSION).Status);

            Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(new GameObject("bandit"), 1601,
                (byte)EventTriggerKind.NPC, (byte)TSMTriggerType.tr_Dead);
            Pump(() => player.CheckFlagAy(902));
            Assert.True(player.CheckFlagAy(902));
            Assert.False(player.CheckDynamicFlag(NEXT_MISSION));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// A continuous group (036-001): its second stage is refused before the first is passed;
    /// winning the first passes it (its role flag) and the page moves on to the second; once the
    /// group is finished and reset it is swept (036-002).
    /// </summary>
    [Fact]
    public void ContinuousStageOpensTheNextOnceWon()
    {
        GameServer server = TestGame.StartAndEnter("PvpContinuous", shop: true);
        try
        {
            BattleSys battle = MonoSingleton<BattleSys>.Inst;
            ContinuousGroup group = Singleton<ContinuousSys>.Inst.ContinuousDic[1];
            group.ListSort();
            Continuous first = group.ContinuousList[0], second = group.ContinuousList[1];
            battle.BattleLimit = new sBattleLimit(false);
            Singleton<ContinuousSys>.Inst.SendChallengeContiuous(second);
            Pump(() => !GSocket.ProtocalFlag);
            Assert.False(battle.IsInBattle);

            Singleton<ContinuousSys>.Inst.SendChallengeContiuous(first);
            Pump(() => battle.BattleLimit.ShowWin != 0);
            Assert.Equal(EBattleKind.ContinuStage, battle.BattleKind);
            battle.SendBattleEnd();
            Pump(() => first.CheckPassFlag());
            Assert.True(first.CheckPassFlag());
            Assert.Same(second, group.GetNowContinuous());

            // the last stage won finishes the group; its paid reset (as ContinuousSys.SendResetTimeSocket
            // asks its price and BuyTime sends it) clears the pass flags, and the group is then
            // swept: both stages' prizes
            battle.BattleLimit = new sBattleLimit(false);
            Singleton<ContinuousSys>.Inst.SendChallengeContiuous(second);
            Pump(() => battle.BattleLimit.ShowWin != 0);
            battle.SendBattleEnd();
            Pump(() => group.CheckFinishFlag());
            Assert.True(group.CheckFinishFlag());
            Assert.True(server.SetGold("PvpContinuous", 10));
            Singleton<GPlayerData>.Inst.GoldMoney = 10;
            bool priced = false;
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(new[] { second.UISellNum }, (ok, ids) => priced = ok, false, new ushort[0]);
            Pump(() => priced);
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(second.UISellNum, null, group.GroupID);
            Pump(() => !first.CheckPassFlag());
            Assert.False(second.CheckPassFlag());
            Singleton<ContinuousSys>.Inst.SendCleanContiuous(first.DungeonID);
            Pump(() => GFunction.GetBagItemTotalNum(6501) == 8);
            Assert.Equal(8, GFunction.GetBagItemTotalNum(6501));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
