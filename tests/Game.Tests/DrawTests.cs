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
    /// draw gives, its draw takes 10 gold and pays them; after two draws the rest of the day's at
    /// once take the price the server pushed (a price each, below the first asked) and pay that
    /// much money; then a draw is refused and gives nothing.
    /// </summary>
    [Fact]
    public void CoinDrawShowsAndPaysItsMoney()
    {
        GameServer server = TestGame.StartAndEnter("CoinDraw", shop: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            Assert.True(server.SetGold("CoinDraw", 30));
            Serial("GIFT2026");
            TestGame.Pump(() => player.GoldMoney == 60);
            UI085_MidasTouch page = PvpTests.LoadPage<UI085_MidasTouch>(85);
            new GameObject("UI002").AddComponent<UI002_Main>().OpenAddMoney();
            TestGame.Pump(() => page.Visible);
            Assert.Equal("1000", page.transform.Find("Money").GetComponent<Text>().text);
            TestGame.Press(page, "BtnOneTime");
            TestGame.Press(page, "BtnOneTime");
            TestGame.Pump(() => player.Money == 3000 && player.GoldMoney == 40);
            Assert.Equal(3000u, player.Money);
            Assert.Equal(40u, player.GoldMoney);
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.MidasTouchPluralTimes);
            TestGame.Pump(() => player.Money == 6000 && player.GoldMoney == 10);
            Assert.Equal(6000u, player.Money);
            Assert.Equal(10u, player.GoldMoney);
            TestGame.Press(page, "BtnOneTime");
            bool asked = false;
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.MidasTouchOneTime, (ok, ids) => asked = true, true);
            TestGame.Pump(() => asked);
            Assert.Equal(0u, Singleton<UIConsumeSys>.Inst.GetUIConsumerShaed(EUISell.MidasTouchOneTime));
            Assert.Equal(6000u, player.Money);
            Assert.Equal(10u, player.GoldMoney);
        }
        finally { TestGame.Stop(server); }
    }

    /// <summary>
    /// From level 2 a token draw may give an item; one that does may meet the sudden event, whose
    /// prize button shows the item, which is in the bag.
    /// </summary>
    [Fact]
    public void RecruitDrawOfAnItemMeetsTheSuddenEventAndItsPrizeIsTaken()
    {
        GameServer server = WarriorsTests.LogIn("SuddenDraw");
        try
        {
            Serial("LV45");
            Assert.True(server.GiveItem("SuddenDraw", SeekWarriorSys.ITEM_ID_SEEKWARRIOR, 99));
            TestGame.Reenter(() => Singleton<SeekWarriorSys>.Inst.GetSeekWarriorItemNum() == 99);
            UI073_SeekWarrior page = PvpTests.LoadPage<UI073_SeekWarrior>(73);
            page.name = "UI073";    // as the game names a loaded screen (the page finds its parts by it)
            UI006_Reward reward = PvpTests.LoadPage<UI006_Reward>(6);
            MonoSingleton<UGUIManager>.Inst.NextPage((ushort)EUINum.SeekWarriorUI);   // UI002's recruiting button
            EngineLoop.Tick();
            Assert.False(page.pnlSudden.activeSelf);
            for (int i = 0; i < 99 && !page.pnlSudden.activeSelf; i++)
            {
                TestGame.Press(page, "pnlSeekByItem/btnSeek_One");
                TestGame.Pump(() => !Singleton<SeekWarriorSys>.Inst.isSeeking);
            }
            Assert.True(page.pnlSudden.activeSelf);
            TestGame.Press(page, "pnlSudden/btnSuddenReward");
            EngineLoop.Tick();
            Assert.True(reward.Visible);
            string item = reward.transform.Find("Scroll/mScroll/0/mReward0/Self/Name").GetComponent<Text>().text;
            ushort got = Array.Find(new ushort[] { 6501, 6502, 5202 }, id => GText.Get(Singleton<GData>.Inst.GetItemType(id).Name) == item);
            Assert.True(GFunction.GetBagItemTotalNum(got) > 0);
        }
        finally { TestGame.Stop(server); }
    }
}
