using MyIails;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// Purchases: the first purchase's payment choice (UI077 -> UI092) and its unpaid end.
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
        string failed = "UI001/InquiryMessage \"" + GText.Get(21247) + "\"";
        host.Execute("click UI002/FirstPurchase");
        Assert.True(StartTests.Until(host, "UI077/PrizeUnitAy0/Btn", 5), "no first purchase" + StartTests.Tail(host));
        host.Execute("click UI077/PrizeUnitAy0/Btn");
        Assert.True(StartTests.Until(host, "UI092/mUnitAy0/Self/Price \"150點\"", 5), "no payment choice" + StartTests.Tail(host));
        Assert.Contains("UI092/mUnitAy1/Self/Price \"30元\"", host.Execute("ui"));
        host.Execute("click UI092/mUnitAy0/Self/MyCardBtn");
        Assert.True(StartTests.Until(host, failed, 10), "MyCard did not end" + StartTests.Tail(host));
        host.Execute("click UI001/InquiryBtnAy0");
        Assert.DoesNotContain(failed, host.Execute("ui"));

        host.Execute("click UI077/PrizeUnitAy0/Btn");
        host.Execute("click UI092/mUnitAy2/Self/NineCardBtn");
        Assert.True(StartTests.Until(host, "UI093/mBtn", 5), "no card page" + StartTests.Tail(host));
        host.Execute("type UI093/mSerialNumber 1234567890");
        host.Execute("type UI093/mPassWord 1234567890");
        host.Execute("click UI093/mBtn");
        Assert.True(StartTests.Until(host, failed, 5), "the card did not end" + StartTests.Tail(host));
        host.Execute("click UI001/InquiryBtnAy0");
        host.Execute("click UI077/BtnClose");
        Assert.True(StartTests.Until(host, "UI002/mGoldMoneyText \"0\"", 5), "gold changed" + StartTests.Tail(host));
        Assert.Contains("UI002/lblVIP \"0\"", host.Execute("ui"));
    }
}
