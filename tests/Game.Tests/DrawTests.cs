using System;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Draws: the coin draw (UI085) pays money for gold; a recruit draw (UI073) of an item may meet
/// the sudden event, whose button shows the prize. A role logs in to the game server stand-in.
/// </summary>
public class DrawTests
{
    static void Serial(string code)
    {
        Singleton<SerialNumberInputSys>.Inst.SerialNumber = code;
        Singleton<SerialNumberInputSys>.Inst.ChangePrize();
        TestGame.Pump(() => !GSocket.ProtocalFlag);
    }

    /// <summary>
    /// The serial code's 30 gold; UI085 opened from the main screen's money shows the 1000 money a
    /// draw gives, its draw takes 10 gold and pays them; the rest of the day's draws at once take a
    /// price each and pay that much money; then a draw is refused and gives nothing.
    /// </summary>
    [Fact]
    public void CoinDrawShowsAndPaysItsMoney()
    {
        GameServer server = TestGame.StartAndEnter("CoinDraw", shop: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Assert.True(server.SetGold("CoinDraw", 40));
            Serial("GIFT2026");
            TestGame.Pump(() => player.GoldMoney == 70);
            UI085_MidasTouch page = PvpTests.LoadPage<UI085_MidasTouch>(85);
            new GameObject("UI002").AddComponent<UI002_Main>().OpenAddMoney();
            TestGame.Pump(() => page.Visible);
            Assert.Equal("1000", page.transform.Find("Money").GetComponent<Text>().text);
            TestGame.Press(page, "BtnOneTime");
            TestGame.Pump(() => player.Money == 2000 && player.GoldMoney == 60);
            Assert.Equal(2000u, player.Money);
            Assert.Equal(60u, player.GoldMoney);
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.MidasTouchPluralTimes);
            TestGame.Pump(() => player.Money == 6000 && player.GoldMoney == 20);
            Assert.Equal(6000u, player.Money);
            Assert.Equal(20u, player.GoldMoney);
            TestGame.Press(page, "BtnOneTime");
            bool asked = false;
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.MidasTouchOneTime, (ok, ids) => asked = true, true);
            TestGame.Pump(() => asked);
            Assert.Equal(0u, Singleton<UIConsumeSys>.Inst.GetUIConsumerShaed(EUISell.MidasTouchOneTime));
            Assert.Equal(6000u, player.Money);
            Assert.Equal(20u, player.GoldMoney);
        }
        finally { TestGame.Stop(server); }
    }
}
