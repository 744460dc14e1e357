using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using MyIails;
using Xunit;

/// <summary>
/// Activities: a role enters the game server stand-in over loopback; the day's reset it gets
/// (001-074) makes the sign-in and the online prize load their activities (015-002), and playing
/// them goes through ActiveSys and the registered decoders into the systems' state.
/// </summary>
public class ActiveTests
{
    static void Pump(Func<bool> done, int ms = 10000)
    {
        TestGame.Pump(done, ms);
    }

    /// <summary>
    /// The shipped tables in GData, a server with them, and a new role in the game.
    /// </summary>
    static GameServer Enter(string name)
    {
        return TestGame.StartAndEnter(name, items: true);
    }

    static void Leave(GameServer server)
    {
        TestGame.Stop(server);
    }

    static int Count(ushort itemID)
    {
        return Singleton<GPlayerData>.Inst.GetBagItemAy.Where(x => x.ID == itemID).Sum(x => (int)x.NumStack);
    }

    [Fact]
    public void SigningInTodayTakesTheFirstDaysPrizeOnceAndAMakeUpTheNextDaysForGold()
    {
        GameServer server = Enter("ActSign");
        DailySignInSys sign = Singleton<DailySignInSys>.Inst;
        try
        {
            // the month's days of Assets/Data ActPrize 1101, none signed yet
            Pump(() => sign.DailySignInTitle != null && sign.Day > 0);
            DateTime now = Singleton<GData>.Inst.ServerDateTime.AddHours(-6);
            Assert.Equal(DateTime.DaysInMonth(now.Year, now.Month), sign.GetSignInDataCount());
            Assert.False(sign.IsTodayAlreadyGet);
            Assert.Equal(0, sign.MonthAlreadySignCount);
            Assert.True(sign.NewestItemData.IsCurrentSignInDay);
            Assert.Equal(5101, sign.NewestItemData.ItemID);

            sign.SendTodaySignIn();
            Pump(() => sign.MonthAlreadySignCount == 1);
            Assert.True(sign.IsTodayAlreadyGet);
            Assert.True(sign.GetSignInData(0).IsAlreadyGet);
            Assert.Equal("已領取", sign.GetSignInData(0).GetRewardInfo);   // 38131: the day has no double prize
            Assert.Equal(1, Count(5101));

            // a second sign-in today is refused (10, taken before) and gives nothing
            sign.SendTodaySignIn();
            Pump(() => !GSocket.ProtocalFlag, 1000);
            Pump(() => false, 300);
            Assert.Equal(1, sign.MonthAlreadySignCount);
            Assert.Equal(1, Count(5101));

            // a make-up (10 gold) takes the next day's prize (500 money) while fewer days are signed
            // than the date; on the 1st none is due: refused, nothing paid
            bool due = sign.Day > 1;
            Assert.Equal(due, sign.HasRetroactiveSignIn);
            sign.SendRetroactiveSignIn();
            Pump(() => sign.MonthRetroactiveCount == 4, due ? 10000 : 1000);
            Assert.Equal(due ? 2 : 1, sign.MonthAlreadySignCount);
            Assert.Equal(due ? 4 : 5, sign.MonthRetroactiveCount);
            Assert.Equal(due ? 20u : 30u, Singleton<GPlayerData>.Inst.GoldMoney);
            Assert.Equal(due ? 1500u : 1000u, Singleton<GPlayerData>.Inst.Money);

            // the make-up's box (UI001) shows its cost; the refusal's plain box after it shows none
            UI001_PublicInquiry box = PvpTests.LoadPage<UI001_PublicInquiry>(1);
            Singleton<GMessage>.Inst.ShowPromptMessageBox(GText.Get(21048), GText.Get(21027), GText.Get(21167), null, sign.RetroactiveCost.ToString(), null, 0);
            Assert.Equal("10", box.NeedValueAy[0].text);
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(21048), GText.Get(21028));
            Assert.False(box.NeedTitleAy[0].gameObject.activeSelf || box.NeedValueAy[0].gameObject.activeSelf);
            // the store's quantity picker then shows none of the question box's parts
            Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20501), GText.Get(20173), 1, 9, 1, GText.Get(20328), string.Empty, null, null, "10", string.Empty);
            Assert.True(box.CheckValueText.gameObject.activeInHierarchy);
            Assert.False(box.InquiryTitle.gameObject.activeInHierarchy || box.InquiryMessage.gameObject.activeInHierarchy);
            Assert.DoesNotContain(box.InquiryBtnAy, b => b.gameObject.activeInHierarchy);
        }
        finally { Leave(server); }
    }

    [Fact]
    public void TheOnlineCardOfComingOnLineTurnsAndTheNextWaitsForItsTime()
    {
        GameServer server = Enter("ActOnline");
        OnLinePrizzeSys online = Singleton<OnLinePrizzeSys>.Inst;
        try
        {
            Pump(() => online.RewardBoardData[0] != null && online.SpecialActionData.IsSpecialOpen);
            Assert.Equal(OnLineRewardData.RewardBoardState.Can, online.RewardBoardData[0].BoardState);
            Assert.Equal(OnLineRewardData.RewardBoardState.Cant, online.RewardBoardData[1].BoardState);
            Assert.True(online.HasCanDrawCard);

            // the second card's three minutes have not passed: refused, still waiting
            online.SendDrawCard(1);
            Pump(() => !GSocket.ProtocalFlag, 1000);
            Assert.False(Singleton<GPlayerData>.Inst.CheckFlagAy(7012));

            online.SendDrawCard(0);
            Pump(() => online.RewardBoardData[0].BoardState > OnLineRewardData.RewardBoardState.Can);
            Assert.True(Singleton<GPlayerData>.Inst.CheckFlagAy(7011));
            bool paid = online.RewardBoardData[0].BoardState == OnLineRewardData.RewardBoardState.Get;
            Assert.Equal(paid ? 1 : 0, Count(5101));
            Assert.Equal(paid ? 1 : 0, online.DrawGetCount);
            Assert.False(online.HasCanDrawCard);
            Assert.Equal(OnLineRewardData.RewardBoardState.Cant, online.RewardBoardData[1].BoardState);
        }
        finally { Leave(server); }
    }

    [Fact]
    public void AnOnlineCardWhoseTimeIsPastCanBeTurned()
    {
        GameServer server = Enter("ActOnlinePast");
        OnLinePrizzeSys online = Singleton<OnLinePrizzeSys>.Inst;
        try
        {
            Pump(() => online.RewardBoardData[1] != null && online.SpecialActionData.IsSpecialOpen);
            // a time on line (015-024) a minute past the second card's three minutes, none drawn
            online.ReceiveOnlineDayTimeData((uint)online.RewardBoardData[1].TargetTime + 60, 0);
            Assert.Equal(OnLineRewardData.RewardBoardState.Can, online.RewardBoardData[0].BoardState);
            Assert.Equal(OnLineRewardData.RewardBoardState.Can, online.RewardBoardData[1].BoardState);
            Assert.True(online.HasCanDrawCard);
        }
        finally { Leave(server); }
    }

    [Fact]
    public void TheLimitedTimePrizeIsTakenOnceForTheLoginDays()
    {
        GameServer server = Enter("ActSpecial");
        OnLinePrizzeSys online = Singleton<OnLinePrizzeSys>.Inst;
        try
        {
            Pump(() => online.SpecialActionData.IsSpecialOpen && online.SpecialActionData.maxCumulativeDay > 0);
            // three login days or thirty minutes are asked for: one day is not enough
            Assert.Equal(OnLinePrizzeSys.SpecialState.NotReceive, online.SpecialReceiveState);
            online.SendSpecialReceive();
            Pump(() => !GSocket.ProtocalFlag, 1000);
            Pump(() => false, 200);
            Assert.Equal(0, Count(5102));
            Assert.False(Singleton<GPlayerData>.Inst.CheckFlagAy(7901));
        }
        finally { Leave(server); }
    }

    [Fact]
    public void TheArenaPlaceAskedByTheEventPagesReachesTheActivitySystems()
    {
        GameServer server = Enter("ActPlace");
        CelebrationActiveSys active = Singleton<CelebrationActiveSys>.Inst;
        try
        {
            // 015-101 (kind 2, type 18): the only role is first; both systems keep the place
            Singleton<CelebrationEventSys>.Inst.SendArenaPlacesCheck((ushort)ERankingType.Arena, (byte)ERankListKind.Arena);
            Pump(() => active.ArenaPlacesCount == 1);
            Assert.Equal(1, active.ArenaPlacesCount);
            Assert.Equal(1u, active.CheckArchProgress(ArchSys.EArchType.ArenaPlacesCheck).Count);
            Assert.False(GSocket.ProtocalFlag);
        }
        finally { Leave(server); }
    }

    [Fact]
    public void AnEventPagesReachedTaskIsTakenOnceAndOthersWait()
    {
        GameServer server = Enter("ActEvent");
        CelebrationEventSys events = Singleton<CelebrationEventSys>.Inst;
        GPlayerData player = Singleton<GPlayerData>.Inst;
        try
        {
            // act 23 (day 1 of the event page 22), tab 0, slot 0: reach level 1
            events.SendActiveEventReceive(2300);
            Pump(() => player.CheckFlagAy(6200));
            Assert.True(player.CheckFlagAy(6200));
            Assert.Equal(1, Count(5101));

            // taken before; level 10 not reached; day 3 (act 25) has not come: nothing more
            foreach (ushort task in new ushort[] { 2300, 2301, 2500 })
            {
                events.UpdateWaitStateClear();
                events.SendActiveEventReceive(task);
                Pump(() => !GSocket.ProtocalFlag, 1000);
            }
            Pump(() => false, 200);
            Assert.Equal(1, Count(5101));
            Assert.False(player.CheckFlagAy(6201));
            Assert.False(player.CheckFlagAy(6220));
        }
        finally { Leave(server); }
    }

    /// <summary>
    /// The first seven days' page (UI090) shows each task's prizes; a prize icon's click shows that prize's hint (UI084).
    /// </summary>
    [Fact]
    public void AnEventRowsPrizeIconsShowThePrizesAndTheirHints()
    {
        GameServer server = Enter("ActEventIcons");
        try
        {
            UI090_CelebrationEvent page = PvpTests.LoadPage<UI090_CelebrationEvent>(90);
            UI084_ItemHint hint = PvpTests.LoadPage<UI084_ItemHint>(84);
            Singleton<CelebrationEventSys>.Inst.OpenUIReday(CelebrationEventSys.EReDayRankType.sevenAct);
            InfiniteScrollSys rows = page.transform.Find("EventScroll/m_ActiveEventScrollSys").GetComponent<InfiniteScrollSys>();
            Func<UnityEngine.Transform> icon = () => rows.mItemList.Count > 0 ? rows.mItemList[0].Find("m_ItemReward0/Self") : null;
            Pump(() => page.Visible && icon() != null && icon().Find("Name").GetComponent<UnityEngine.UI.Text>().text != "", 3000);
            Assert.Equal("簽到錦囊", icon().Find("Name").GetComponent<UnityEngine.UI.Text>().text);

            icon().Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(hint.Visible);
            Assert.Equal("簽到錦囊", hint.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text);
        }
        finally { Leave(server); }
    }

    [Fact]
    public void TheFirstPurchaseOfferShowsItsUnpaidStageAndGivesNothing()
    {
        GameServer server = Enter("ActFirstBuy");
        PurchaseSys purchase = Singleton<PurchaseSys>.Inst;
        try
        {
            // the offer is made once the newcomer's battle is behind the role
            Singleton<GPlayerData>.Inst.AddFlag((ushort)ENEWHAND.HUIHEB);
            purchase.InitData();
            Pump(() => purchase.PurchaseActFlag && purchase.ActPurchaseTitle == "首儲大禮");
            Assert.True(purchase.IsFirstPurchase);
            Assert.True(purchase.CheckBtnActivte());
            Assert.Equal("首次儲值30元即送", purchase.FirstpurchaseData.FirstPurchaseAy[0].Info);

            // the stage's prize is not given for a stage not paid
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(purchase.ActID);
            Pump(() => !GSocket.ProtocalFlag, 1000);
            Pump(() => false, 200);
            Assert.Equal(0, Count(5102));
            Assert.True(purchase.IsFirstPurchase);
        }
        finally { Leave(server); }
    }

    /// <summary>
    /// The first daily activity box (UI109_DailyEvent.ClickBox, 004-019), once mission 1 (004-018)
    /// gave its 20 points: its prize (PrizeType 1601) pays the money to the role, the potions to
    /// the bag, and neither the money nor the experience becomes a bag item.
    /// </summary>
    [Fact]
    public void TheDailyActivityBoxPaysItsValuesToTheRoleAndItsItemsToTheBag()
    {
        GameServer server = Enter("ActDailyBox");
        GPlayerData player = Singleton<GPlayerData>.Inst;
        try
        {
            uint money = player.Money;
            TPacket.PushWord(1);
            GSocket.SendMsg(4, 18, true);
            Pump(() => player.CheckFlagAy(3001));
            TPacket.PushByte(0);
            GSocket.SendMsg(4, 19, true, null);
            Pump(() => player.CheckFlagAy(3101));
            Assert.True(player.CheckFlagAy(3101));
            Assert.Equal(money + 50, player.Money);
            Assert.Equal(2, Count(6502));
            Assert.Equal(0, Count(3) + Count(7));
        }
        finally { Leave(server); }
    }

    [Fact]
    public void TheStepPrizeListsTheStepsAndTheRolesOwnByItsPlace()
    {
        GameServer server = Enter("ActStep");
        StepPrizeSys steps = Singleton<StepPrizeSys>.Inst;
        try
        {
            // act 38's steps (within place 1, 3, 10); the role's place comes from 031-001
            CoroutineMgr.StartCoroutineEx(Singleton<ActiveSys>.Inst.ShowPrize(38));
            Pump(() => { UnityEngine.EngineLoop.Tick(); return steps.GetStepNum() > 0; });
            Assert.Equal(3, steps.GetStepNum());
            Assert.Equal(10u, steps.GetStepPrize(2).Step);
            Assert.Equal(0, steps.GetSelfPrizeCount());
            Assert.Equal("我的名次：1", steps.GetSelfInfo());
        }
        finally { Leave(server); }
    }
    /// <summary>
    /// The activity door (UI140, opened by UI002.OpenActiveDoor): entering fills ActiveDoorSys
    /// (015-002) with the ActData rows of UIID 2; the sports tab draws the contest and the arena,
    /// and the arena's tile follows its link (DayMission 12) to the arena page (UI130).
    /// </summary>
    [Fact]
    public void TheActiveDoorsSportsTabShowsItsTilesAndATileOpensItsLinksPage()
    {
        GameServer server = Enter("ActDoor");
        ActiveDoorSys door = Singleton<ActiveDoorSys>.Inst;
        try
        {
            Pump(() => door.GetCount(EActiveDoorKind.Sports) > 0);
            Assert.Equal(new[] { 1, 1, 2 }, new[] { door.GetCount(0), door.GetCount(1), door.GetCount(2) });
            UI140_ActiveDoor page = PvpTests.LoadPage<UI140_ActiveDoor>(140);
            UI130_Tourney arena = PvpTests.LoadPage<UI130_Tourney>(130);
            new UnityEngine.GameObject("UI002").AddComponent<UI002_Main>().OpenActiveDoor();
            Assert.True(page.Visible);

            page.mTabBtn[2].onClick.Invoke();
            Assert.Equal(EActiveDoorKind.Sports, door.ActiveDoorKind);
            UnityEngine.Transform contest = page.mScrollSys.mItemList[0].Find("mItem0/Self"), tourney = page.mScrollSys.mItemList[1].Find("mItem0/Self");
            Assert.Equal("比武挑戰", contest.Find("Title").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("擂台爭霸", tourney.Find("Title").GetComponent<UnityEngine.UI.Text>().text);

            tourney.Find("Click").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(arena.Visible);
            Assert.False(page.Visible);
            Pump(() => true);
        }
        finally { Leave(server); }
    }

    /// <summary>
    /// A second entry in the session (logout and login, 001-086) brings the activities again: the door lists each tile once.
    /// </summary>
    [Fact]
    public void TheActiveDoorListsEachTileOnceAfterASecondEntry()
    {
        GameServer server = Enter("ActDoorTwice");
        ActiveDoorSys door = Singleton<ActiveDoorSys>.Inst;
        try
        {
            Pump(() => door.GetCount(EActiveDoorKind.Sports) > 0);
            int sorted = 0;
            TNetMessageProc rows = GSocket.Cmds.NetMsgProcs[15, 2];
            GSocket.Cmds.NetMsgProcs[15, 2] = (ref TNetMsg m) => { rows(ref m); sorted++; };
            TestGame.Reenter(() => sorted == 1);
            Assert.Equal(new[] { 1, 1, 2 }, new[] { door.GetCount(0), door.GetCount(1), door.GetCount(2) });
        }
        finally { Leave(server); }
    }

    /// <summary>
    /// The battle-point achievement (Achievement 1) is reached in the new-hand part (UI002 checks
    /// it); the part's end drops the client's flags and the client reports it once a session, so
    /// the server's entry (015-040) brings its flag back; taking it pays PrizeType 1 into the bag.
    /// </summary>
    [Fact]
    public void AnAchievementReachedInTheNewHandPartIsTakenAfterItWithItsPrize()
    {
        GameServer server = Enter("ActArch");
        GPlayerData player = Singleton<GPlayerData>.Inst;
        try
        {
            Singleton<ArchSys>.Inst.ConditionCheck(ArchSys.EArchType.FightTotal, 1);
            Pump(() => player.CheckFlagAy(5101));
            MonoSingleton<SceneSys>.Inst.SkipNewHandBattleScene();
            Assert.False(player.CheckFlagAy(5101));
            Pump(() => player.LocalSceneID == 1 && player.CheckFlagAy(5101));
            int potions = Count(6501), swords = Count(2);

            Singleton<ArchSys>.Inst.Send004_015(1);
            Pump(() => player.CheckFlagAy(5111));
            Assert.Equal(potions + 5, Count(6501));
            Assert.Equal(swords + 1, Count(2));
        }
        finally { Leave(server); }
    }

    /// <summary>
    /// Bingo (UI777, opened as UI999.OpenBingoUI opens it): the page asks for its board (003-017)
    /// and draws it from BingoItemType; a draw (its start button, 003-019) costs 100 money and
    /// stops on a cell of the board, whose item the role gets.
    /// </summary>
    [Fact]
    public void BingoDrawsAndStopsOnACellWhosePrizeTheRoleGets()
    {
        GameServer server = Enter("ActBingo");
        BingoSys bingo = Singleton<BingoSys>.Inst;
        GPlayerData player = Singleton<GPlayerData>.Inst;
        try
        {
            UI777_Bingo page = PvpTests.LoadPage<UI777_Bingo>(777);
            MonoSingleton<UGUIManager>.Inst.OpenUI(777);
            Pump(() => bingo.bingoInfoAy[BingoSys.MAX_BINGO_COUNT - 1].ItemID != 0);
            Assert.Equal(BingoSys.MAX_BINGO_COUNT, bingo.bingoIdxAy.Distinct().Count());
            Assert.Equal(bingo.bingoIdxAy, bingo.bingoInfoAy.Select(x => x.Idx).ToArray());
            uint money = player.Money;
            int[] had = bingo.bingoInfoAy.Select(x => Count(x.ItemID)).ToArray();

            page.transform.Find("pnl_Bingo/BtnStart").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Pump(() => BingoSys.curStatus == BingoSys.EBingo_Status.Stop);
            sBingoItemType won = bingo.bingoInfoAy[bingo.stopIdx];
            if (won.ItemID == (ushort)ItemSys.eItemValueKind.Money_3)
                Assert.Equal(money - 100 + won.ItemNum, player.Money);
            else
            {
                Assert.Equal(money - 100, player.Money);
                Assert.Equal(had[bingo.stopIdx] + (int)won.ItemNum, Count(won.ItemID));
            }
        }
        finally { Leave(server); }
    }

    /// <summary>
    /// A buff item used from the bag (an AgingItem naming BuffType 1) gives the role its buff for
    /// the item's hour: 004-116 fills BufSys, whose list UI007 shows.
    /// </summary>
    [Fact]
    public void ABuffItemUsedGivesTheRoleItsBuffForItsTime()
    {
        GameServer server = Enter("ActBuff");
        BufSys bufs = Singleton<BufSys>.Inst;
        try
        {
            server.GiveItem("ActBuff", 5902, 1);
            TestGame.Reenter(() => Count(5902) == 1);
            sSaveItem[] bag = Singleton<GPlayerData>.Inst.GetBagItemAy;
            Singleton<BagSys>.Inst.UseItemPretreatment(GFunction.GetBagItemInfoData((ushort)Array.FindIndex(bag, x => x.ID == 5902)));
            Pump(() => Count(5902) == 0 && bufs.buffInfoList.Count == 1);
            Assert.Equal(1, bufs.buffInfoList[0].Buff.ID);
            double minutes = (DateTime.FromOADate(bufs.buffInfoList[0].EndingTime) - DateTime.Now).TotalMinutes;
            Assert.InRange(minutes, 59, 60);
        }
        finally { Leave(server); }
    }

    /// <summary>
    /// A buff renewed only while less than 23 hours of it remain (BuffType 2, SameHandle 3): with
    /// a day and an hour of it left, a second item of it is refused and stays in the bag.
    /// </summary>
    [Fact]
    public void ABuffWithMoreThanADayLeftIsNotRenewed()
    {
        GameServer server = Enter("ActBuffDay");
        BufSys bufs = Singleton<BufSys>.Inst;
        try
        {
            server.GiveItem("ActBuffDay", 5903, 2);
            TestGame.Reenter(() => Count(5903) == 2);
            sSaveItem[] bag = Singleton<GPlayerData>.Inst.GetBagItemAy;
            ItemInfo item = GFunction.GetBagItemInfoData((ushort)Array.FindIndex(bag, x => x.ID == 5903));
            Singleton<BagSys>.Inst.UseItemPretreatment(item);
            Pump(() => Count(5903) == 1 && bufs.buffInfoList.Count == 1);
            Singleton<BagSys>.Inst.UseItemPretreatment(GFunction.GetBagItemInfoData(item.RealIdx));
            Pump(() => !GSocket.ProtocalFlag);
            Assert.Equal(1, Count(5903));
            double hours = (DateTime.FromOADate(bufs.buffInfoList[0].EndingTime) - DateTime.Now).TotalHours;
            Assert.InRange(hours, 24.9, 25);
        }
        finally { Leave(server); }
    }

    /// <summary>
    /// Feed BoBo (act 19): the page UI110 (its effects and hint hand built at load) asks for the
    /// activity as it opens, so entering (ClickEnter) is let in while its ActTime period runs; the
    /// round's score (FeedGame.SendScore) pays score * 20 / 100 buns and marks the day's round.
    /// </summary>
    [Fact]
    public void FeedBoBoPlaysARoundADayAndPaysItsBuns()
    {
        GameServer server = Enter("ActFeed");
        FeedBoBoSys feed = Singleton<FeedBoBoSys>.Inst;
        try
        {
            UI110_FeedBoBo page = PvpTests.LoadPage<UI110_FeedBoBo>(110);
            MonoSingleton<UGUIManager>.Inst.OpenUI(110);
            Pump(() => feed.isOpen);
            Assert.Equal(20u, feed.MaxReward);
            Assert.Equal(4, feed.OpenTime.Count);
            bool ready = false;
            GSocket.Cmds.NetMsgProcs[15, 3] += (ref TNetMsg m) => ready = true;
            page.ClickEnter();
            Pump(() => ready);

            TPacket.PushWord(60);
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(FeedBoBoSys.ACT_ID, TPacket.TempBuf);
            Pump(() => feed.GameReward > 0);
            Assert.Equal(12, feed.GameReward);
            Assert.Equal(12, Count(5901));
            Assert.True(Singleton<GPlayerData>.Inst.CheckFlagAy(7110));
        }
        finally { Leave(server); }
    }

    /// <summary>
    /// The celebration's day page (CelebrationType 11, act 15 ACTLINGGOT): its row of level 1 is
    /// taken with 015-004 [1][slot] and pays PrizeType 5911 (200 money, 3 potions, a buff item),
    /// its day flag set; the row of level 2 is refused (5) and pays nothing.
    /// </summary>
    [Fact]
    public void TheCelebrationsDayPagePaysARowTheRolesLevelReachesOnce()
    {
        GameServer server = Enter("ActCelebration");
        GPlayerData player = Singleton<GPlayerData>.Inst;
        ActivePackage page = null;
        try
        {
            Singleton<ActiveSys>.Inst.Send_UpdateActive((ushort)ActID.ACTLINGGOT, (ok, p) => page = p);
            Pump(() => page != null);
            Assert.Equal(2, page.GetPrize().InfoAy.Count(x => x.PrizeID != 0));
            uint money = player.Money;

            foreach (byte slot in new byte[] { 1, 0, 0 })
            {
                TPacket.PushByte(1);
                TPacket.PushByte(slot);
                TPacket.SendBufToTemp();
                Singleton<ActiveSys>.Inst.Send_TackActivePrize((ushort)ActID.ACTLINGGOT, TPacket.TempBuf);
                Pump(() => !GSocket.ProtocalFlag, 2000);
            }
            Assert.True(player.CheckFlagAy(7101));
            Assert.False(player.CheckFlagAy(7102));
            Assert.Equal(money + 200, player.Money);
            Assert.Equal(1, Count(5902));
        }
        finally { Leave(server); }
    }
}
