using System;
using System.Linq;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// Screens left by their own close and back buttons, and the buttons their prefabs wire to the pages' handlers.
/// </summary>
public class ScreenExitsAndButtonsTests
{
    /// <summary>
    /// The main screen (the loading page it asks when it hides, as the start loads it) shown as the first page; not
    /// pushed, it is shown as the page the entry put on the page stack, the one page there (as after a new login).
    /// </summary>
    internal static UI002_Main ShowMain(bool push = true)
    {
        UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
        ((System.Collections.Generic.Dictionary<int, BaseUGUI>)typeof(UGUIManager).GetField("mComAy",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui)).Add(4, new GameObject("UI004").AddComponent<UI004_Loading>());
        UI002_Main main = PvpTests.LoadPage<UI002_Main>(2);
        if (push)
            ui.NextPage(2);
        else
            ui.OpenUI(2);
        return main;
    }

    /// <summary>
    /// Screens the main screen's buttons open are left by their own buttons: back to the page under them, close to
    /// the main screen. UI014's role button leads to UI015, whose back returns to UI014; a skill icon of UI015 shows
    /// its slot's skill; the diary's country tab is marked; the VIP page's arrow moves its list a level on.
    /// </summary>
    [Fact]
    public void MainScreensPagesAreLeftByTheirCloseAndBackButtons()
    {
        GameServer server = WarriorsTests.LogIn("ExitsMain");
        try
        {
            UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
            UI002_Main main = ShowMain();
            UI014_PlayerInfo info = PvpTests.LoadPage<UI014_PlayerInfo>(14);
            UI015_RoleInfo role = PvpTests.LoadPage<UI015_RoleInfo>(15);
            UI039_SkillShow skill = PvpTests.LoadPage<UI039_SkillShow>(39);
            UI036_Arch arch = PvpTests.LoadPage<UI036_Arch>(36);
            UI044_MissionDiary diary = PvpTests.LoadPage<UI044_MissionDiary>(44);
            PvpTests.LoadPage<UI051_MissionNavigation>(51);
            UI083_VIPMessage vip = PvpTests.LoadPage<UI083_VIPMessage>(83);

            Press(main.mTopValueAy[2]);
            Assert.True(info.Visible);
            Press(info.transform.Find("mInfoPage/BtnRole").gameObject);
            Assert.True(role.Visible);
            Click(role, "mTagGroup/B02");
            Click(role, "mSkillPageObj/mSkillIconInfo1/IconBtn");
            sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(GConst.MainRole);
            Assert.True(skill.Visible);
            Assert.Equal(GText.Get(Singleton<GData>.Inst.GetSkillData(man.SkillAy[1].Id).Name), skill.transform.Find("Name").GetComponent<Text>().text);
            Click(role, "BtnBack");
            Assert.True(info.Visible);
            Assert.False(role.Visible);
            Click(info, "BtnClose");
            Assert.False(info.Visible);
            Assert.True(main.Visible);

            Press(main.mMainBtnAy[1]);
            Assert.True(role.Visible);
            Click(role, "BtnClose");
            Assert.False(role.Visible);
            Assert.True(main.Visible);

            Press(main.mMainBtnAy[14]);
            Assert.True(arch.Visible);
            Click(arch, "BtnClose");
            Assert.False(arch.Visible);

            Press(main.mMainBtnAy[21]);
            Assert.True(diary.Visible);
            Click(diary, "TopButtonAy1/ButtonBg");
            Assert.True(diary.TopButtonAy[1].SelectMark.activeSelf);
            Assert.False(diary.TopButtonAy[0].SelectMark.activeSelf);
            Click(diary, "Button_Close");
            Assert.False(diary.Visible);

            Press(main.mTopValueAy[1]);
            Assert.True(vip.Visible);
            InfiniteScrollSys levels = vip.transform.Find("Scroll/mScrollSys").GetComponent<InfiniteScrollSys>();
            int shown = levels.NowItemNo();
            Click(vip, "BtnNextLv");
            Assert.Equal(shown + 1, levels.NowItemNo());
            Click(vip, "BtnBack");
            Assert.False(vip.Visible);
            Assert.True(main.Visible);
            Press(main.mTopValueAy[1]);
            Click(vip, "BtnClose");
            Assert.False(vip.Visible);
            Assert.True(main.Visible);
        }
        finally { Stop(server); }
    }

    /// <summary>
    /// The VIP page's close goes back to the main screen also when the main screen is shown but not on the page stack
    /// (emptied as the return to the login screen empties it); the pages opened after it still go back a page.
    /// </summary>
    [Fact]
    public void PagesGoBackAfterACloseToAMainScreenNotOnThePageStack()
    {
        GameServer server = WarriorsTests.LogIn("ExitsNoMain");
        try
        {
            UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
            UI002_Main main = ShowMain(false);
            UI014_PlayerInfo info = PvpTests.LoadPage<UI014_PlayerInfo>(14);
            UI015_RoleInfo role = PvpTests.LoadPage<UI015_RoleInfo>(15);
            UI083_VIPMessage vip = PvpTests.LoadPage<UI083_VIPMessage>(83);
            ui.ReturnToUI(0);
            Press(main.mTopValueAy[1]);
            Click(vip, "BtnClose");
            Assert.False(vip.Visible);

            Press(main.mTopValueAy[2]);
            Press(info.transform.Find("mInfoPage/BtnRole").gameObject);
            Click(role, "BtnBack");
            Assert.True(info.Visible);
        }
        finally { Stop(server); }
    }

    /// <summary>
    /// The melting page (the main screen's melting button) closes back to the main screen, the one page under it (as
    /// after a new login): the close goes back a page once.
    /// </summary>
    [Fact]
    public void MeltingPageClosesBackToTheMainScreen()
    {
        GameServer server = WarriorsTests.LogIn("ExitsMelting");
        try
        {
            UI002_Main main = ShowMain(false);
            UI018_WarriorMulti melting = PvpTests.LoadPage<UI018_WarriorMulti>(18);
            Press(main.mMainBtnAy[8]);
            Assert.True(melting.Visible);
            Click(melting, "BtnClose");
            Assert.False(melting.Visible);
            Assert.True(main.Visible);
        }
        finally { Stop(server); }
    }

    /// <summary>
    /// The achievements page's title tab lists the titles, its toggle only the held ones (none); the page's close, with
    /// the toggle left on and the achievements tab shown, turns it off and shows the main screen again.
    /// </summary>
    [Fact]
    public void AchievementsTitleTabsToggleListsTheHeldTitlesAndTheCloseResetsIt()
    {
        GameServer server = WarriorsTests.LogIn("ExitsTitles");
        try
        {
            UI002_Main main = ShowMain();
            UI036_Arch arch = PvpTests.LoadPage<UI036_Arch>(36);
            Press(main.mMainBtnAy[14]);
            Click(arch, "B02");
            Assert.True(arch.mTitlePageObj.activeSelf);
            Assert.Single(arch.gTitleList);
            arch.HaveTog.isOn = true;
            Assert.Empty(arch.gTitleList);

            Click(arch, "B01");
            Click(arch, "BtnClose");
            Assert.False(arch.Visible);
            Assert.True(main.Visible);
            Assert.False(arch.HaveTog.isOn);
        }
        finally { Stop(server); }
    }

    /// <summary>
    /// The talent page (UI042's talent button, NextPage) opens on its first page, the one page the data names (its list
    /// and page buttons are the prefab's: before, its show threw); its back button returns to the page under it.
    /// </summary>
    [Fact]
    public void TalentPageOpensOnItsNamedPageAndGoesBack()
    {
        GameServer server = WarriorsTests.LogIn("ExitsTalent");
        try
        {
            UI002_Main main = ShowMain();
            UI033_OfficeTalent talent = PvpTests.LoadPage<UI033_OfficeTalent>(33);
            MonoSingleton<UGUIManager>.Inst.NextPage(33, new int[1]);
            Pump(() => true);
            Assert.True(talent.Visible);
            Assert.Equal("武勇", talent.BtnName[0].text);
            Assert.False(talent.PgaeButton[1].gameObject.activeSelf);

            Click(talent, "BtnBack");
            Assert.False(talent.Visible);
            Assert.True(main.Visible);
        }
        finally { Stop(server); }
    }

    /// <summary>
    /// At level 45 with the first stage's three stars, 2000 money and the GIFT2026 gold, the talent page shows its first
    /// talent at 0 of its top level 1, learns it (the learn box leaves at the top) and the gold-priced reset clears it on the
    /// server too: the page opened again still shows 0.
    /// </summary>
    [Fact]
    public void TalentPageLearnsItsFirstTalentToItsTopAndTheResetClearsIt()
    {
        GameServer server = WarriorsTests.LogIn("ExitsTalentLearn");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            foreach (string code in new[] { "LV45", "GIFT2026" })
            {
                Singleton<SerialNumberInputSys>.Inst.SerialNumber = code;
                Singleton<SerialNumberInputSys>.Inst.ChangePrize();
                Pump(() => !GSocket.ProtocalFlag);
            }
            WinStage(Singleton<GData>.Inst.GetsChapterStage(101011));
            Assert.True(server.GiveItem("ExitsTalentLearn", (ushort)ItemSys.eItemValueKind.Money_3, 1000));
            Reenter(() => player.Money == 2000);
            ShowMain();
            UI033_OfficeTalent talent = PvpTests.LoadPage<UI033_OfficeTalent>(33);
            MonoSingleton<UGUIManager>.Inst.NextPage(33, new int[1]);
            Pump(() => talent.JobPoint.text == "3");
            Text first = talent.transform.Find("Scroll/mScrollSys/0/mItem0/obj/Num").GetComponent<Text>();
            Assert.Equal("0/1", first.text);

            Click(talent, "UpdateGroup/Learn");
            Pump(() => first.text == "1/1");
            Assert.Equal("1/1", talent.SkillLv.text);
            Assert.False(talent.UpdateGroup.activeSelf);

            Click(talent, "Rest");
            talent.SendClearMsg(null, 0);
            Pump(() => first.text == "0/1");
            Assert.Equal(20u, player.GoldMoney);
            Click(talent, "BtnBack");
            MonoSingleton<UGUIManager>.Inst.NextPage(33, new int[1]);
            Pump(() => false, 300);
            Assert.Equal(0, player.GetJobSkill(0).lv[0]);
            Assert.Equal("0/1", first.text);
        }
        finally { Stop(server); }
    }

    /// <summary>
    /// The recruit page's town warrior (UI073: the first town, its warriors, Zhao Yun's button) opens UI017, whose
    /// skill icons S09-S11 show his three skill lines (WarriorType SkillAy_1..3, third place) in UI039, which stays.
    /// </summary>
    [Fact]
    public void TownWarriorsSkillIconsShowHisSkillLines()
    {
        GameServer server = WarriorsTests.LogIn("ExitsLines");
        try
        {
            UI002_Main main = ShowMain();
            UI073_SeekWarrior seek = PvpTests.LoadPage<UI073_SeekWarrior>(73);
            seek.name = "UI073";    // its own name, as UGUIManager names a page it loads (UI073 finds its parts by it)
            UI017_SimpleRoleInfo info = PvpTests.LoadPage<UI017_SimpleRoleInfo>(17);
            UI039_SkillShow skill = PvpTests.LoadPage<UI039_SkillShow>(39);
            Press(main.mMainBtnAy[7]);
            Press(seek, "ToggleArea/Drag/Mask/Scroll/DragObjTown(Clone)");
            Press(seek, "btnTownWarrior");
            Press(seek, "pnlTownWarrior/SeekScroll/SeekSCRsys/0/seekWarriorInfoItem0/BtnWarrior");
            Assert.Equal("趙雲", info.mName.text);
            string[] lines = { "連斬", "鐵壁", "鼓舞" };
            for (int k = 0; k < 3; k++)
            {
                Press(info, "mInfoPageObj/mSkillIcon" + k + "/S" + (9 + k).ToString("00"));
                Assert.True(skill.Visible);
                Assert.Equal(lines[k], skill.Name.text);
            }
        }
        finally { Stop(server); }
    }

    /// <summary>
    /// The bag (the main screen's bag button) shows the iron helmet, whose detail button opens UI072 with its set;
    /// UI072's close goes back to the bag, the bag's close to the main screen.
    /// </summary>
    [Fact]
    public void DetailPageAndBagAreLeftByTheirCloseButtons()
    {
        GameServer server = StartAndEnter("ExitsBag", items: true);
        try
        {
            Assert.True(server.GiveItem("ExitsBag", 5001, 1));
            Reenter(() => GFunction.GetBagItemTotalNum(5001) == 1);
            UI002_Main main = ShowMain();
            UI071_Bag bag = PvpTests.LoadPage<UI071_Bag>(71);
            UI072_DetailInfo detail = PvpTests.LoadPage<UI072_DetailInfo>(72);
            Press(main.mMainBtnAy[3]);
            Assert.True(bag.Visible);
            Text name = bag.transform.Find("mMainInfo/Name").GetComponent<Text>();
            for (int i = 0; i < Singleton<BagSys>.Inst.ItemDataCount && name.text != "鐵盔"; i++)
                bag.ItemInfoDisplay(i);
            Click(bag, "mMainInfo/DetailedBtn");
            Assert.True(detail.Visible);
            Assert.Equal("鐵盔", detail.transform.Find("mOneSet/Self/Unit/Name1").GetComponent<Text>().text);
            Click(detail, "BtnClose");
            Assert.False(detail.Visible);
            Assert.True(bag.Visible);
            Click(bag, "BtnClose");
            Assert.False(bag.Visible);
            Assert.True(main.Visible);
        }
        finally { Stop(server); }
    }

    /// <summary>
    /// UI014's key-in page: the battle quotes button opens it, Yes sends the quotes typed (004-132) and the answer
    /// keeps them and shows the info page again; the rename page (opened once its price is asked) fills in a random
    /// name, and its Cancel shuts it.
    /// </summary>
    [Fact]
    public void PlayerInfosKeyInPageSendsTheQuotesAndFillsARandomName()
    {
        GameServer server = StartAndEnter("ExitsQuotes");
        try
        {
            UI002_Main main = ShowMain();
            UI014_PlayerInfo info = PvpTests.LoadPage<UI014_PlayerInfo>(14);
            Press(main.mTopValueAy[2]);
            GameObject keyIn = info.transform.Find("mKeyInPage").gameObject;
            Assert.False(keyIn.activeSelf);

            Click(info, "mInfoPage/BtnBattleTalk");
            Assert.True(keyIn.activeSelf);
            info.transform.Find("mKeyInPage/mInput1").GetComponent<InputField>().text = "Win!";
            info.transform.Find("mKeyInPage/mInput2").GetComponent<InputField>().text = "Lost.";
            Press(keyIn.transform.Find("mBtnYes").gameObject);
            Assert.Equal("Win!", Singleton<GPlayerData>.Inst.BattleWinTalk);
            Assert.Equal("Lost.", Singleton<GPlayerData>.Inst.BattleLossTalk);
            Assert.False(keyIn.activeSelf);

            Click(info, "mInfoPage/BtnChangeName");
            Pump(() => keyIn.activeSelf);
            Assert.True(keyIn.activeSelf);
            InputField name = info.transform.Find("mKeyInPage/mInput1").GetComponent<InputField>();
            Assert.Equal(string.Empty, name.text);
            Click(info, "mKeyInPage/mBtnRandom");
            Assert.NotEqual(string.Empty, name.text);
            Click(info, "mKeyInPage/mBtnCancel");
            Assert.False(keyIn.activeSelf);
            Assert.True(info.Visible);
        }
        finally { Stop(server); }
    }

    /// <summary>
    /// UI127: the card list's tabs list the cards of their country (tab 1 country 0, tab 2 country 1: none), tab 0
    /// all; the level-up page's right arrow moves the card carousel to the next owned card and the card it settles
    /// on is the one shown (the carousel's move reported by its ScrollRect), its left arrow back. Both cards were
    /// gained before the page first showed: each is held once.
    /// </summary>
    [Fact]
    public void CardTabsListTheirCountryAndLevelUpArrowsShowTheNextOwnedCard()
    {
        GameServer server = StartAndEnter("ExitsCards", items: true);
        try
        {
            GrowCardsPubFormationTests.Use(5006);
            GrowCardsPubFormationTests.Use(5008);
            UI127_Card page = PvpTests.LoadPage<UI127_Card>(127);
            MonoSingleton<UGUIManager>.Inst.NextPage(127);
            CardSys cards = Singleton<CardSys>.Inst;
            Click(page, "WarriorTabs/Tab2");
            Assert.Equal(0, cards.Get_ShowCardCount());
            Click(page, "WarriorTabs/Tab1");
            Assert.Equal(2, cards.Get_ShowCardCount());
            Click(page, "WarriorTabs/Tab0");
            Assert.Equal(Singleton<GData>.Inst.GetCardData().Count, cards.Get_ShowCardCount());
            Assert.Equal(2, cards.HaveListCount());

            page.OpenLvUpUI(1);
            Text name = page.transform.Find("mModeName").GetComponent<Text>();
            Assert.Equal(GFunction.GetWarName(1), name.text);
            Click(page, "BtnLvUpRight");
            EngineLoop.Tick();
            Assert.Equal(GFunction.GetWarName(21), name.text);
            Click(page, "BtnLvUpLeft");
            EngineLoop.Tick();
            Assert.Equal(GFunction.GetWarName(1), name.text);
        }
        finally { Stop(server); }
    }
}
