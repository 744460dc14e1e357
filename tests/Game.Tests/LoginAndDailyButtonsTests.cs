using Player;
using Xunit;

/// <summary>
/// Steps of StartTests' run (the one player process): the login screen's, the notice's, the reward
/// page's and the daily chests' buttons, pressed with `click` as a player presses them.
/// </summary>
public static class LoginAndDailyButtonsTests
{
    /// The notice opens over the login screen and its OK closes it; the new player's view picks the
    /// server from the server list (UI116) and opens the account page, whose cancel goes back.
    internal static void ClosesTheNoticeAndOpensTheAccountPage(Host host)
    {
        Assert.True(StartTests.Until(host, "UI058/BtnNoticeOK", 20), "no notice" + StartTests.Tail(host));
        host.Execute("click UI058/BtnNoticeOK");
        host.Frame();
        Assert.DoesNotContain("screen UI058", host.Execute("ui"));
        host.Execute("click UI101/LogoutGroup/BtnServerList");
        Assert.True(StartTests.Until(host, "UI116/ItemScroll/ItemScrollSys/0/Unit", 10), "no server list" + StartTests.Tail(host));
        host.Execute("click UI116/ItemScroll/ItemScrollSys/0/Unit");
        Assert.True(StartTests.Until(host, "UI101/LogoutGroup/BtnKeyIn", 5), "the list did not go back" + StartTests.Tail(host));
        host.Execute("click UI101/LogoutGroup/BtnKeyIn");
        host.Execute("click UI101/CreateGroup/KeyInCancel");
        Assert.DoesNotContain("UI101/CreateGroup/KeyInOK", host.Execute("ui"));
        host.Execute("click UI101/LogoutGroup/BtnKeyIn");
        Assert.Contains("UI101/CreateGroup/KeyInOK [click]", host.Execute("ui"));
    }

    /// The day's login mission gives the 20 activity points of the first chest: a click on it gets
    /// its prize, shown on UI006, whose close button closes it; the daily page then goes back.
    internal static void OpensTheFirstDailyChestAndClosesItsReward(Host host)
    {
        host.Execute("call UI002 OpenDailyEventUI");
        Assert.True(StartTests.Until(host, "UI109/mActiveAmount \"活躍度：20\"", 10), "no points" + StartTests.Tail(host));
        host.Execute("click UI109/mBox0");
        Assert.True(StartTests.Until(host, "UI006/mTitle \"活躍寶箱一\"", 5), "the chest did not open" + StartTests.Tail(host));
        host.Execute("click UI006/mTopClose");
        host.Frame();
        Assert.DoesNotContain("screen UI006", host.Execute("ui"));
        host.Execute("call UI109 CloseUI");
    }

    /// Back on the login screen (its notice again), the saved account logs in with the login view's
    /// button; logged out once more, the logout button leads to the account page for another account.
    internal static void LogsInAgainThenOpensTheAccountPage(Host host, string name)
    {
        Assert.True(StartTests.Until(host, "UI058/BtnNoticeOK", 20), "no notice" + StartTests.Tail(host));
        host.Execute("click UI058/BtnNoticeOK");
        host.Execute("click UI101/LoginGroup/BtnLogin");
        Assert.True(StartTests.Until(host, "UI002/mNameText \"" + name + "\"", 20), "the role did not come back" + StartTests.Tail(host));
        Assert.True(StartTests.InTown(host, 20), "the town did not load" + StartTests.Tail(host));
        StartTests.LogsOut(host);
        Assert.True(StartTests.Until(host, "UI101/LogoutBtn", 15), "the login screen did not come back" + StartTests.Tail(host));
        host.Execute("click UI101/LogoutBtn");
        host.Execute("click UI101/LogoutGroup/BtnKeyIn");
        Assert.Contains("UI101/CreateGroup/KeyInOK [click]", host.Execute("ui"));
    }
}
