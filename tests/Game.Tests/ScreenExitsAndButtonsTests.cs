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
    static void Use(ushort itemID)
    {
        TPacket.PushWord(itemID); TPacket.PushWord(1);
        GSocket.SendMsg(NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_USE_ITEM, true);
        Pump(() => !GSocket.ProtocalFlag);
    }

    /// <summary>
    /// UI127's level-up page: its right arrow moves the card carousel to the next owned card and the card it settles
    /// on is the one shown (the carousel's move reported by its ScrollRect), its left arrow back.
    /// </summary>
    [Fact]
    public void CardLevelUpArrowsShowTheNextOwnedCard()
    {
        GameServer server = StartAndEnter("ExitsCards", items: true);
        try
        {
            Use(5006);
            Use(5008);
            UI127_Card page = PvpTests.LoadPage<UI127_Card>(127);
            MonoSingleton<UGUIManager>.Inst.NextPage(127);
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
