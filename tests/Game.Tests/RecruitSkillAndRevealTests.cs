using System;
using System.Linq;
using System.Reflection;
using MyIails;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The new warrior's show (UI086) over the recruit's reward, a recruit's
/// skill raised once UI022's level page has raised its level; a role logs in to the game server
/// stand-in over loopback and the screens are the shipped prefabs.
/// </summary>
public class RecruitSkillAndRevealTests
{
    static void Frames(Func<bool> done, double seconds = 3)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            EngineLoop.Tick();
            System.Threading.Thread.Sleep(10);
        }
    }

    /// <summary>
    /// A recruit's reward that reveals 趙雲 (rarity 2) stops on his show; once it is closed by its
    /// button the reveal is over, so the reward page's click closes the reward page (it showed
    /// UI086 again, each close of the reward page bringing it back).
    /// </summary>
    [Fact]
    public void TheNewWarriorsShowClosesAndTheRewardPageAfterIt()
    {
        GameServer server = TestGame.StartAndEnter("Show");
        try
        {
            UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
            UI006_Reward reward = PvpTests.LoadPage<UI006_Reward>(6);
            UI086_GetWarrior show = PvpTests.LoadPage<UI086_GetWarrior>(86);
            Singleton<RewardSys>.Inst.SetRewardData(new[] { new sPrizeReward { ItemID = SeekWarriorSys.ITEM_ID_WARRIOR, Num = 21 } }, RewardSys.eSortKind.Sort, true);
            Singleton<RewardSys>.Inst.OpenRewardUI("");
            Frames(() => ui.IsUIVisible(86));
            Assert.True(ui.IsUIVisible(86));
            // the body's load ends (no resource server here serves the model)
            typeof(UI086_GetWarrior).GetMethod("EndLoadModel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(show, new object[] { 10, null });

            Press(show, "BtnClose");
            Assert.False(ui.IsUIVisible(86));
            Press(reward, "mTopClose");
            Frames(() => false, 1);
            Assert.False(ui.IsUIVisible(86));
            Assert.False(ui.IsUIVisible(6));
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// The role at level 45 (gift code LV45), recruit 21 (趙雲; ids 1-10 are the roles' own) at
    /// level 1 and exp in the pool, after a new entry; then the game guide's second row opens
    /// UI022's level page.
    /// </summary>
    static UI022_WarriorUpgrade RecruitOnUI022(GameServer server, string account, uint exp, out byte idx)
    {
        GPlayerData player = Singleton<GPlayerData>.Inst;
        Singleton<SerialNumberInputSys>.Inst.SerialNumber = "LV45";
        Singleton<SerialNumberInputSys>.Inst.ChangePrize();
        TestGame.Pump(() => !GSocket.ProtocalFlag);
        byte recruit = (byte)server.GiveWarrior(account, 21, 1);
        Assert.True(server.GiveItem(account, (ushort)ItemSys.eItemValueKind.Exp_6, (int)exp));
        TestGame.Reenter(() => player.GetWarrior(recruit).ID == 21 && player.Lv > 3 && player.ExpPoolValue == exp);
        idx = recruit;

        UI134_GameGuide guide = PvpTests.LoadPage<UI134_GameGuide>(134);
        UI022_WarriorUpgrade upgrade = PvpTests.LoadPage<UI022_WarriorUpgrade>(22);
        MonoSingleton<SceneSys>.Inst.IsLoadingComplete = true;
        Singleton<TrainOverviewSys>.Inst.GetPageInfor();    // as the main screen's training dot builds it
        MonoSingleton<UGUIManager>.Inst.NextPage(134, new int[0]);
        Singleton<ReddotSys>.Inst.OnSubPageClick(1);
        Press(guide, "BtnAction");
        return upgrade;
    }

    /// <summary>
    /// UI015 on the recruit: the role's page moved on to the next warrior.
    /// </summary>
    static UI015_RoleInfo RecruitOnUI015()
    {
        UI015_RoleInfo info = PvpTests.LoadPage<UI015_RoleInfo>(15);
        Singleton<WarriorSys>.Inst.NowRoleListIdx = 0;
        MonoSingleton<UGUIManager>.Inst.NextPage((ushort)EUINum.WarriorInfoUI, 1, 0);
        EngineLoop.Tick();
        info.DoClickMoveToNext();
        EngineLoop.Tick();
        return info;
    }

    /// <summary>
    /// A recruit at level 1 (its skills at 1) and a role above it with an exp pool: the game
    /// guide's second row leads to UI022's level page, whose one-level button (a tap through its
    /// EventTrigger) raises the recruit's level alone; on UI015 the recruit's first skill then
    /// goes up by its level-up button (004-022), paid in money.
    /// </summary>
    [Fact]
    public void ARecruitsLevelRaisedOnUI022LetsUI015RaiseItsSkill()
    {
        const string ACCOUNT = "Level";
        GameServer server = TestGame.StartAndEnter(ACCOUNT, items: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            byte idx;
            UI022_WarriorUpgrade upgrade = RecruitOnUI022(server, ACCOUNT, 100, out idx);
            Assert.True(upgrade.Visible);
            Assert.Equal(UI022_WarriorUpgrade.eUIType.Updategrade, upgrade.UIState);
            Assert.Equal(idx, upgrade.mNowManIdx);
            Assert.Equal(GText.Get(12021), upgrade.mNameText.text);  // 趙雲, not the role's name

            uint money = player.Money;
            EventTrigger tap = upgrade.transform.Find("UpdateBtn0").GetComponent<EventTrigger>();
            tap.OnPointerDown(new PointerEventData(null));
            tap.OnPointerUp(new PointerEventData(null));
            TestGame.Pump(() => player.GetWarrior(idx).Level.Lv == 2 && player.Money == money - 50);
            Assert.Equal(2, player.GetWarrior(idx).Level.Lv);
            Assert.Equal(1, player.GetWarrior(idx).SkillAy[0].Lv);
            Assert.Equal(money - 50, player.Money);

            Press(upgrade, "BtnClose");
            Assert.False(upgrade.Visible);
            UI015_RoleInfo info = RecruitOnUI015();
            info.DoClickSkillLvUpBtn(info.transform.Find("mSkillPageObj/mSkillIconInfo0/S01").gameObject);
            Assert.Equal(UI015_RoleInfo.CountState.Doing, info.mState);
            info.SendSkillLvUp();
            TestGame.Pump(() => player.GetWarrior(idx).SkillAy[0].Lv == 2);
            Assert.Equal(2, player.GetWarrior(idx).SkillAy[0].Lv);
            Assert.Equal(money - 50 - 100, player.Money);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// UI022's one-level button held past its press delay queues a level a step while the exp
    /// lasts: with exp for two levels the hold sends both at once and the recruit rises to 3.
    /// </summary>
    [Fact]
    public void HoldingUI022sLevelButtonRaisesTheRecruitByTheLevelsItsExpPays()
    {
        const string ACCOUNT = "Hold";
        GameServer server = TestGame.StartAndEnter(ACCOUNT, items: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            byte idx;
            uint exp = Singleton<GData>.Inst.GetPrestigeExpData(1).Exp + Singleton<GData>.Inst.GetPrestigeExpData(2).Exp;
            UI022_WarriorUpgrade upgrade = RecruitOnUI022(server, ACCOUNT, exp, out idx);
            EventTrigger tap = upgrade.transform.Find("UpdateBtn0").GetComponent<EventTrigger>();
            tap.OnPointerDown(new PointerEventData(null));
            Frames(() =>
            {
                GSocket.OnSocketRead();
                TPacket.Handle_Commands(ref GSocket.Cmds);
                return player.GetWarrior(idx).Level.Lv == 3;
            }, 5);
            tap.OnPointerUp(new PointerEventData(null));
            TestGame.Pump(() => player.GetWarrior(idx).Level.Lv > 1);
            Assert.Equal(3, player.GetWarrior(idx).Level.Lv);
            Assert.Equal(0u, player.ExpPoolValue);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// A recruit raised to level 3 on UI022 (its skills at 1) with no exp left: UI015's quick
    /// level-up raises each skill twice, and once its box is taken the money left is level 1's and
    /// level 2's price of each skill (100 + 200) below what it was, as the server charges.
    /// </summary>
    [Fact]
    public void UI015sQuickLevelUpTakesEachSkillLevelsOwnPrice()
    {
        const string ACCOUNT = "Quick";
        GameServer server = TestGame.StartAndEnter(ACCOUNT, items: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            byte idx;
            uint exp = Singleton<GData>.Inst.GetPrestigeExpData(1).Exp + Singleton<GData>.Inst.GetPrestigeExpData(2).Exp;
            UI022_WarriorUpgrade upgrade = RecruitOnUI022(server, ACCOUNT, exp, out idx);
            Assert.Equal(idx, upgrade.mNowManIdx);
            EventTrigger tap = upgrade.transform.Find("UpdateBtn0").GetComponent<EventTrigger>();
            for (int lv = 2; lv <= 3; lv++)
            {
                tap.OnPointerDown(new PointerEventData(null));
                tap.OnPointerUp(new PointerEventData(null));
                TestGame.Pump(() => player.GetWarrior(idx).Level.Lv == lv);
            }
            Assert.Equal(3, player.GetWarrior(idx).Level.Lv);
            Assert.Equal(0u, player.ExpPoolValue);
            Press(upgrade, "BtnClose");

            sSaveMan man = player.GetWarrior(idx);
            int skills = Enumerable.Range(0, man.SkillAy.Length).TakeWhile(i => Singleton<WarriorSys>.Inst.CheckOffOpenSkill((byte)i, man.Rank)).Count();
            Assert.True(skills > 0 && man.SkillAy.Take(skills).All(x => x.Lv == 1));
            UI001_PublicInquiry box = PvpTests.LoadPage<UI001_PublicInquiry>(1);
            UI015_RoleInfo info = RecruitOnUI015();
            uint money = player.Money;
            info.ClickQuickLvUpBtn();
            box.InquiryBtnAy[2].onClick.Invoke();
            Assert.Equal(money - 300u * (uint)skills, player.Money);
            TestGame.Pump(() => player.GetWarrior(idx).SkillAy[0].Lv == 3);
            Assert.Equal(3, player.GetWarrior(idx).SkillAy[0].Lv);
            Assert.Equal(money - 300u * (uint)skills, player.Money);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// A formation book trains for an hour (UI028, paid in money) and, the hour over, is taken
    /// back by the slot's button (004-051) and rises a level: the only way without gold, which
    /// the quick finish (FormationQuickL) asks and the role never has. The hour's end is moved to
    /// now on the server (the test does not wait it out).
    /// </summary>
    [Fact]
    public void AFormationBookRisesWhenItsTrainingHourIsOverWithoutGold()
    {
        const string ACCOUNT = "Book";
        GameServer server = TestGame.StartAndEnter(ACCOUNT, items: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            FormationSys formation = Singleton<FormationSys>.Inst;
            byte w = (byte)server.GiveWarrior(ACCOUNT, 21, 1);
            TestGame.Reenter(() => player.GetWarrior(w).ID == 21 && player.GetBagItemAy.Any(x => x.ID == 5401));
            UI028_FormationLvUp page = PvpTests.LoadPage<UI028_FormationLvUp>(28);
            UI029_FormationList list = PvpTests.LoadPage<UI029_FormationList>(29);
            // the portable formation item opens the page (003-035, BagSys.ProcessPortable)
            TPacket.PushWord(6567);
            TPacket.PushWord(1);
            GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM, true);
            TestGame.Pump(() => false, 3000);
            Press(page, "mFormaSlotAy0/FormaIcon/IconBtn");
            Assert.True(list.Visible);
            list.DoClickEnter();
            formation.mFormaLvUpAy[0].WIdx = w;     // UI016's pick (SelectWarrior)
            Press(page, "mFormaSlotAy0/DoBtn");
            TestGame.Pump(() => page.CostInfo[0].text != "");
            Assert.True(page.mSubUI.activeSelf, page.CostInfo[0].text);
            Press(page, "mSubUI/B02");
            TestGame.Pump(() => player.GetWarrior(w).State == 2 && !page.mSubUI.activeSelf);   // the purchase's answer
            Assert.Equal(2, player.GetWarrior(w).State);

            // the hour is over: the end moved to the past on the server, and the page's countdown
            // at 00:00:00 (StartTime) asks the slot's time again
            var accounts = (System.Collections.IDictionary)typeof(GameServer).GetField("mAccounts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            object role = accounts[ACCOUNT].GetType().GetField("Role").GetValue(accounts[ACCOUNT]);
            var times = (System.Collections.Generic.Dictionary<byte, double>)role.GetType().GetField("TimeCounts").GetValue(role);
            times[5] = DateTime.Now.AddMinutes(-1).ToOADate();
            Singleton<RoleCountSys>.Inst.ClearRoleTimeCount(5);
            typeof(UI028_FormationLvUp).GetMethod("GetReciprocal", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { (byte)0 });
            TestGame.Pump(() => page.mFormaSlotAy[0].eBtnState == UI028_FormationLvUp.PracticeState.Finish);
            Assert.Equal(UI028_FormationLvUp.PracticeState.Finish, page.mFormaSlotAy[0].eBtnState);
            Press(page, "mFormaSlotAy0/DoBtn");
            TestGame.Pump(() => player.GetBagItemAy.First(x => x.ID == 5401).GrowLv > 0);
            Assert.True(player.GetBagItemAy.First(x => x.ID == 5401).GrowLv > 0);
            Assert.Equal(0, player.GetWarrior(w).State);
            Assert.Equal(0u, player.GoldMoney);
        }
        finally { TestGame.Stop(server); }
    }
}
