using System;
using System.Linq;
using MyIails;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// Screens left by their own close button, and the buttons of the store, compound, mail, team, chat and login pages
/// whose handlers do real work, through the shipped prefabs' wiring.
/// </summary>
public class ScreenClosesAndButtonsTests
{
    static UGUIManager UI { get { return MonoSingleton<UGUIManager>.Inst; } }

    static bool Active(Component page, string path)
    {
        return page.transform.Find(path).gameObject.activeInHierarchy;
    }

    /// <summary>
    /// The store, the compound page, the serial page, the daily page and the item hint each open as their openers open
    /// them and close by their own close button.
    /// </summary>
    [Fact]
    public void ScreensCloseByTheirOwnButton()
    {
        GameServer server = StartAndEnter("CloseMany", shop: true);
        try
        {
            var pages = new (BaseUGUI page, Action open)[]
            {
                (PvpTests.LoadPage<UI080_Store>(80), () => Singleton<StoreSys>.Inst.OpenStoreUI(StoreSys.eStoreUI.Merit, StoreSys.eMeritNum.Product, 0)),
                (PvpTests.LoadPage<UI091_CompoundItem>(91), () => Singleton<CompoundItemSys>.Inst.OpenUI(CompoundItemSys.eUIKind.Compound)),
                (PvpTests.LoadPage<UI093_SerialNumberInput>(93), () => Singleton<SerialNumberInputSys>.Inst.OpenUI(SerialNumberInputSys.eSNKind.ChangePrize)),
                (PvpTests.LoadPage<UI084_ItemHint>(84), () => GFunction.ItemHint(5001)),
            };
            foreach (var p in pages)
            {
                p.open();
                Pump(() => true);
                Assert.True(UI.IsUIVisible(p.page.UINum), p.page.name + " did not open");
                Press(p.page, "BtnClose");
                Assert.False(UI.IsUIVisible(p.page.UINum), p.page.name + " did not close");
            }
            UI109_DailyEvent daily = PvpTests.LoadPage<UI109_DailyEvent>(109);
            UI.NextPage(109);
            Pump(() => true);
            Singleton<HintSys>.Inst.MainUI = PvpTests.LoadPage<UI002_Main>(2);   // whose dot the daily page's close redraws
            Press(daily, "BtnClose");
            Assert.False(UI.IsUIVisible(109));
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// On the compound page the item's recipe button shows the recipe, a material's icon its sources and their back
    /// button the recipe again; the compound button makes the helmet of three iron ore and 20 money.
    /// </summary>
    [Fact]
    public void CompoundPageMakesTheRecipeByItsButtons()
    {
        GameServer server = StartAndEnter("CloseCompound", items: true);
        try
        {
            UI091_CompoundItem page = PvpTests.LoadPage<UI091_CompoundItem>(91);
            Singleton<CompoundItemSys>.Inst.OpenUI(CompoundItemSys.eUIKind.Compound);
            uint money = Singleton<GPlayerData>.Inst.Money;
            Click(page, "LeftPanel0/BtnCompoundProcess");
            Click(page, "LeftPanel1/mItemIcon1/IconSelf/IconBtn");
            Assert.True(Active(page, "LeftPanel2"));
            Click(page, "LeftPanel2/BtnReturnCompound");
            Assert.True(Active(page, "LeftPanel1"));

            Press(page, "LeftPanel1/ComoundBtu");
            Pump(() => GFunction.GetBagItemTotalNum(5001) == 1);
            Assert.Equal(1, GFunction.GetBagItemTotalNum(5001));
            Assert.Equal(2, GFunction.GetBagItemTotalNum(5004));
            Assert.Equal(money - 20, Singleton<GPlayerData>.Inst.Money);
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// The mail page's friend button fills its picker with the role's friends once their infos come; the picked
    /// friend is the mail's addressee.
    /// </summary>
    [Fact]
    public void MailFriendPickerListsTheFriendsAndNamesThePickedOne()
    {
        GameServer server = StartServer();
        try
        {
            using (MailFriendsTeamGuildTests.Friend(server.Port, "ClosePen", "CloseFriend"))
            {
                UI104_Mail page = PvpTests.LoadPage<UI104_Mail>(104);
                UI.NextPage(104);
                Pump(() => true);
                Click(page, "SendMailBtn");
                Click(page, "SendMailObj/Button_Friend");
                Func<RectTransform> row = () => page.FriendSCRsys.mItemList.FirstOrDefault(
                    x => x.gameObject.activeSelf && x.GetComponentsInChildren<Text>().Any(t => t.text == "CloseFriend"));
                Pump(() => row() != null);
                Assert.NotNull(row());

                row().Find("toggle").GetComponent<Toggle>().isOn = true;
                Click(page, "FriendGObj/Button_OK");
                Assert.Equal("CloseFriend", page.SendName.text);
            }
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// The team list's invite tab lists the roles to invite and a row invites one; as the leader the role posts its
    /// recruiting line on the team channel (the member hears it) and hands the lead to the member, whose team update
    /// answers the request.
    /// </summary>
    [Fact]
    public void TeamLeaderInvitesRecruitsOnTheTeamChannelAndHandsOver()
    {
        GameServer server = StartAndEnter("CloseLeader");
        try
        {
            uint me = Singleton<GPlayerData>.Inst.ManID;
            UI035_TeamMember page = PvpTests.LoadPage<UI035_TeamMember>(35);
            TeamMemberSys team = Singleton<TeamMemberSys>.Inst;
            using (SocialTests.OtherPlayer other = new SocialTests.OtherPlayer(server.Port, "CloseMember"))
            {
                new GameObject("UI002").AddComponent<UI002_Main>().OnTeamInformationClickEvent();
                Pump(() => team.GetSimpleTeamMenuData(0).CaptainID != 0);
                Press(page, "m_rtSimpleTeamInfo/m_STTabGroupManager/BtnColorManagerAy1/BtnColorControl");
                Assert.Equal((int)eSimpleTeamMenu.Recruit, team.SimpleTeamType);
                Press(page, "m_rtSimpleTeamInfo/Scroll/m_isSTMenuScrollSys/0/m_MultiGroupManager/btnWant");
                other.Wait(7, 4);
                other.Send(7, 7, new byte[] { 1 }, BitConverter.GetBytes(me));
                Pump(() => team.HaveTeam);
                Assert.True(team.isLeader);

                Press(page, "m_rtSimpleTeamInfo/Button_InviteToChat");
                byte[] line = other.Wait(8, 1);
                Assert.Equal(5, line[1]);   // the team channel

                Press(page, "m_rtTeamMemberInfo/m_tmuInfo1/BtnColorManagerAy1/BtnColorControl");
                Assert.Equal(other.ID, team.GetLeaderID());
                Assert.False(GSocket.ProtocalFlag);
            }
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// The chat's post box opens on its phrase page by its tab; a phrase's click sends it, and the chat gets the line.
    /// </summary>
    [Fact]
    public void PostBoxPhraseIsSentToTheChat()
    {
        GameServer server = StartAndEnter("ClosePhrase");
        try
        {
            UI103_ChatRoom page = PvpTests.LoadPage<UI103_ChatRoom>(103);
            UI.OpenUI(103, 3);
            Click(page, "pnlChatUI/btnPostBox");
            page.transform.Find("pnlPostBox/togglePostBoxAy1").GetComponent<Toggle>().isOn = true;
            Assert.True(Active(page, "pnlPostBox/pnlTextBox"));
            string phrase = Singleton<ChatRoomSys>.Inst.TextBoxAy[2];
            Press(page, "pnlPostBox/pnlTextBox/showTextBoxAy2");
            Pump(() => Singleton<ChatRoomSys>.Inst.mAllChannelList.Any(x => x.chatMSG == phrase));
            Assert.Contains(Singleton<ChatRoomSys>.Inst.mAllChannelList, x => x.chatMSG == phrase);
            Assert.False(Active(page, "pnlPostBox"));
        }
        finally
        {
            ChatRoomSys.curPostBox = ChatRoomSys.EChatroom_PostBox.PicBox;   // a static: the next chat page loads on it
            Stop(server);
        }
    }

    /// <summary>
    /// The chat's post box pages and settings pages are groups of their own, its block toggles in none: a post box page
    /// leaves the team channel chosen, so a phrase there with no team is refused (none comes back); two blocked channels
    /// stay on together through a settings tab, and the settings' close keeps them.
    /// </summary>
    [Fact]
    public void ChatPagesLeaveTheChannelAndBlockTogglesHoldTogether()
    {
        GameServer server = StartAndEnter("CloseToggles");
        try
        {
            UI103_ChatRoom page = PvpTests.LoadPage<UI103_ChatRoom>(103);
            UI.OpenUI(103, 3);
            Tap(page, "PnlChatUI/PnlChannel/GridChannel/ToggleChannel4");
            Click(page, "pnlChatUI/btnPostBox");
            Tap(page, "pnlPostBox/togglePostBoxAy1");
            Assert.Equal(4, page.curChannael);
            string phrase = Singleton<ChatRoomSys>.Inst.TextBoxAy[1];
            Press(page, "pnlPostBox/pnlTextBox/showTextBoxAy1");
            Pump(() => Singleton<ChatRoomSys>.Inst.mAllChannelList.Any(x => x.chatMSG == phrase), 1500);
            Assert.DoesNotContain(Singleton<ChatRoomSys>.Inst.mAllChannelList, x => x.chatMSG == phrase);

            Click(page, "pnlChatUI/btnSetting");
            Tap(page, "pnlSetting/toggleSettingPageAy1");
            Tap(page, "pnlSetting/pnlBlockChannelAndPlayTalking/pnlBlockChannel/toggleBlockChamnnelAy1");
            Tap(page, "pnlSetting/pnlBlockChannelAndPlayTalking/pnlBlockChannel/toggleBlockChamnnelAy2");
            Tap(page, "pnlSetting/toggleSettingPageAy2");
            Click(page, "pnlSetting/btnCloseSetting");
            Assert.Equal(new[] { false, true, true, false, false }, Singleton<ChatRoomSys>.Inst.blockChannelAy.Take(5));
            Assert.Equal(4, page.curChannael);
        }
        finally
        {
            ChatRoomSys.curPostBox = ChatRoomSys.EChatroom_PostBox.PicBox;   // statics: the next chat page loads on them
            ChatRoomSys.curSettingPage = ChatRoomSys.EChatroom_SettingPage.BlockPlayer;
            Stop(server);
        }
    }

    static void Tap(Component page, string path)
    {
        page.transform.Find(path).GetComponent<Toggle>().OnPointerClick(new PointerEventData(null));
    }

    /// <summary>
    /// The serial code's form shows its one field, the card code's form the password field too (in mPWObj).
    /// </summary>
    [Fact]
    public void SerialFormShowsThePasswordFieldForCardCodesOnly()
    {
        Reset();
        UI093_SerialNumberInput page = PvpTests.LoadPage<UI093_SerialNumberInput>(93);
        Singleton<SerialNumberInputSys>.Inst.OpenUI(SerialNumberInputSys.eSNKind.ChangePrize);
        Assert.Single(page.GetComponentsInChildren<InputField>());
        Click(page, "BtnClose");
        Singleton<SerialNumberInputSys>.Inst.OpenUI(SerialNumberInputSys.eSNKind.NineCard);
        Assert.Equal(2, page.GetComponentsInChildren<InputField>().Length);
    }

    /// <summary>
    /// The login view's list shows the saved accounts in their order (after the hidden blank); one picked there becomes
    /// the one shown and logged in with (accounts saved by earlier logins of the process may come before).
    /// </summary>
    [Fact]
    public void AccountPickedInTheLoginListIsTheOneToLogInWith()
    {
        Reset();
        Singleton<SettingSys>.Inst.SaveAccount("closeacc1", "123456");
        Singleton<SettingSys>.Inst.SaveAccount("closeacc2", "123456");
        UI101_Login page = PvpTests.LoadPage<UI101_Login>(101);
        page.ShowComboBoxAccData();
        ComboBox.ComboBoxItem first = page.CBSelAccount.items.Find(x => x.textComponent.text == "closeacc1");
        Assert.Equal(page.CBSelAccount.items.IndexOf(first), Singleton<SettingSys>.Inst.AccountsList().FindIndex(x => x.account == "closeacc1") + 1);

        first.buttonComponent.onClick.Invoke();
        Assert.Equal("closeacc1", Singleton<GPlayerData>.Inst.LastAccount);
        Assert.Equal("closeacc1", page.LoginAccText.text);
    }
}
