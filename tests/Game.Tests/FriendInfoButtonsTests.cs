using System;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The info page UI108 through its shipped prefab: the buttons InitUI clones from its template.
/// </summary>
public class FriendInfoButtonsTests : IDisposable
{
    readonly GameServer mServer;

    public FriendInfoButtonsTests()
    {
        mServer = TestGame.StartServer();
    }

    public void Dispose()
    {
        TestGame.Stop(mServer);
    }

    /// <summary>
    /// Another role's info (asked as UI113's and UI103's icons ask: 001-005) opens UI108; its first
    /// button asks that role to be friends (008-012 kind 1): the role shows as asked (status 1).
    /// </summary>
    [Fact]
    public void InfoPagesFirstButtonAsksTheRoleToBeFriends()
    {
        TestGame.Enter(mServer.Port, "Liu");
        FriendsSys fs = Singleton<FriendsSys>.Inst;
        PvpTests.LoadPage<UI103_ChatRoom>(103);   // the chat page, always there, redraws on an info
        UI108_Info page = PvpTests.LoadPage<UI108_Info>(108);
        using (SocialTests.OtherPlayer other = new SocialTests.OtherPlayer(mServer.Port, "Guan"))
        {
            fs.GetFriendInfo(other.ID);
            TestGame.Pump(() => page.lblPersonName.text == "Guan");
            Assert.Equal("Guan", page.lblPersonName.text);

            Transform add = page.transform.Find("pnlPersonInfo/BtnGrid/ObjBtnInfo(Clone)");
            add.GetComponent<Button>().onClick.Invoke();
            TestGame.Pump(() => fs.GetMenuData(other.ID).TFriendStatus == 1);
            Assert.Equal(1, fs.GetMenuData(other.ID).TFriendStatus);
            Assert.False(add.GetComponent<Button>().enabled);
        }
    }
}
