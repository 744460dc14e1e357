using MyIails;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// Purchases: the first purchase's payment choice (UI077 -> UI092) and its unpaid end, the limited
/// product (UI079) offered to a role past the new-hand part.
/// </summary>
public class PurchasesTests
{
    /// <summary>
    /// (Run by StartTests' player.) The first purchase's buy opens the payment choice with its
    /// product's prices; MyCard (the order page's auth code, then the SDK's cancelled answer) and a
    /// NineCard code (UI093, 027-001) each end in the purchase's failure message; gold and VIP stay 0.
    /// </summary>
    internal static void FirstPurchasesPaymentChoiceEndsUnpaid(Host host)
    {
        string failed = "UI001/InquiryObj/InquiryMessage \"" + GText.Get(21247) + "\"";
        host.Execute("click UI002/FirstPurchase");
        Assert.True(StartTests.Until(host, "UI077/PrizeUnitAy0/Btn", 5), "no first purchase" + StartTests.Tail(host));
        host.Execute("click UI077/PrizeUnitAy0/Btn");
        Assert.True(StartTests.Until(host, "UI092/mUnitAy0/Self/Price \"150點\"", 5), "no payment choice" + StartTests.Tail(host));
        Assert.Contains("UI092/mUnitAy1/Self/Price \"30元\"", host.Execute("ui"));
        host.Execute("click UI092/mUnitAy0/Self/MyCardBtn");
        Assert.True(StartTests.Until(host, failed, 10), "MyCard did not end" + StartTests.Tail(host));
        host.Execute("click UI001/InquiryObj/InquiryBtnAy0");
        Assert.DoesNotContain(failed, host.Execute("ui"));

        host.Execute("click UI077/PrizeUnitAy0/Btn");
        host.Execute("click UI092/mUnitAy2/Self/NineCardBtn");
        Assert.True(StartTests.Until(host, "UI093/mBtn", 5), "no card page" + StartTests.Tail(host));
        host.Execute("type UI093/mSerialNumber 1234567890");
        host.Execute("type UI093/mPWObj/mPassWord 1234567890");
        host.Execute("click UI093/mBtn");
        Assert.True(StartTests.Until(host, failed, 5), "the card did not end" + StartTests.Tail(host));
        host.Execute("click UI001/InquiryObj/InquiryBtnAy0");
        host.Execute("click UI077/BtnClose");
        Assert.True(StartTests.Until(host, "UI002/mGoldMoneyText \"0\"", 5), "gold changed" + StartTests.Tail(host));
        Assert.Contains("UI002/lblVIP \"0\"", host.Execute("ui"));
    }

    /// <summary>
    /// Whether the main screen's limited product button shows (UI002.Update's ProcessShowState), and its text.
    /// </summary>
    static (bool, string) MainScreenButton()
    {
        GameObject button = new GameObject("LimitedProductSelf");
        Text text = button.AddComponent<Text>();
        Singleton<LimitedProductSys>.Inst.ProcessShowState(ref button, ref text);
        return (button.activeSelf, text.text);
    }

    /// <summary>
    /// The role's tutorial (flag 806) and new-hand part end as the game sends them (034, 001-068), then
    /// the first entry of a login: till then nothing is asked or shown.
    /// </summary>
    static void EndNewHandAndEnter()
    {
        MonoSingleton<SceneSys>.Inst.EnterScene();
        Pump(() => !GSocket.ProtocalFlag);
        Assert.Equal(0, Singleton<LimitedProductSys>.Inst.DataCount);
        TPacket.PushWord(TeachSys.TEACH_ENDLOCK_FLAGE);
        GSocket.SendMsg((byte)CGOpenScene.MAINID, (byte)CGOpenScene.GET_TEACH_FLAG, true);
        Pump(() => !GSocket.ProtocalFlag);
        GSocket.SendMsg(1, 68);
        Pump(() => Singleton<GPlayerData>.Inst.CheckFlagAy(GameServer.NEWHAND_MISSION_END) && Singleton<TeachSys>.Inst.HaveTeachFlag);
        MonoSingleton<SceneSys>.Inst.ResetFirstTimeEnterScene();
        MonoSingleton<SceneSys>.Inst.EnterScene();
        Pump(() => MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.LimitedProudct));
    }

    /// <summary>
    /// Past the new-hand part, a login's first entry opens the limited product: its two products of
    /// the activity's rows with their goods, the main screen's button with its end date; a product's
    /// buy opens the payment choice with its prices.
    /// </summary>
    [Fact]
    public void LimitedProductIsOfferedToARolePastTheNewHandPart()
    {
        GameServer server = StartAndEnter("PurchaseLimited", shop: true);
        try
        {
            UI079_LimitedProduct page = PvpTests.LoadPage<UI079_LimitedProduct>(79);
            UI092_CashFlowSelect choice = PvpTests.LoadPage<UI092_CashFlowSelect>(92);
            EndNewHandAndEnter();
            Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.LimitedProudct));
            Assert.Equal(2, Singleton<LimitedProductSys>.Inst.DataCount);
            Assert.Equal("招募令", page.transform.Find("mScrollRect/mScrollSys/0/mUnit/Self/ItemIcon/Self/Name").GetComponent<Text>().text);
            Assert.Equal("月簽寶箱", page.transform.Find("mScrollRect/mScrollSys/1/mUnit/Self/ItemIcon/Self/Name").GetComponent<Text>().text);

            (bool shown, string until) = MainScreenButton();
            Assert.True(shown);
            Assert.StartsWith("限時至", until);

            Click(page, "mScrollRect/mScrollSys/0/mUnit/Self/Btn");
            Assert.True(MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.CashFlowSelect));
            Assert.Equal("300點", choice.transform.Find("mUnitAy0/Self/Price").GetComponent<Text>().text);
            Assert.Equal("60元", choice.transform.Find("mUnitAy1/Self/Price").GetComponent<Text>().text);
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// The page's "don't show again" (032-001) sets the day's show flag: the next login's first entry
    /// asks the activity (the main screen's button stays) but opens no page.
    /// </summary>
    [Fact]
    public void DontShowAgainKeepsTheNextLoginFromOpeningTheLimitedProduct()
    {
        GameServer server = StartAndEnter("PurchaseShowFlag", shop: true);
        try
        {
            UI079_LimitedProduct page = PvpTests.LoadPage<UI079_LimitedProduct>(79);
            EndNewHandAndEnter();
            Press(page, "BtnShowControl");
            Assert.True(Singleton<GPlayerData>.Inst.CheckFlagAy(Singleton<LimitedProductSys>.Inst.SHOW_FLAG));
            Assert.True(page.transform.Find("BtnShowControl/mShowControlCheck").gameObject.activeSelf);
            Click(page, "BtnClose");
            Assert.False(MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.LimitedProudct));

            MonoSingleton<SceneSys>.Inst.ResetFirstTimeEnterScene();
            MonoSingleton<SceneSys>.Inst.EnterScene();
            Pump(() => !GSocket.ProtocalFlag);
            Assert.False(MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.LimitedProudct));
            Assert.True(MainScreenButton().Item1);
        }
        finally
        {
            Stop(server);
        }
    }
}
