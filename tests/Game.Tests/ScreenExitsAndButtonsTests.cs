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
    /// The main screen (the loading page it asks when it hides, as the start loads it) shown as the first page.
    /// </summary>
    internal static UI002_Main ShowMain()
    {
        UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
        ((System.Collections.Generic.Dictionary<int, BaseUGUI>)typeof(UGUIManager).GetField("mComAy",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui)).Add(4, new GameObject("UI004").AddComponent<UI004_Loading>());
        UI002_Main main = PvpTests.LoadPage<UI002_Main>(2);
        ui.NextPage(2);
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
