using System;
using System.Linq;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The main screen's buttons as UI002.prefab wires them and the MainBtnType rows place them,
/// and the buff icon's page UI007.
/// </summary>
public class MainScreenButtonsTests
{
    static void Press(GameObject button)
    {
        button.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// ResetMainUIBtn puts each function button with a row in its place's parent (settings in the right panel) and
    /// leaves a button without a row hidden; the auction's button shows once level 2 opens its function, and each
    /// button opens its screen.
    /// </summary>
    [Fact]
    public void FunctionButtonsTakeTheirRowsPlacesAndOpenTheirScreens()
    {
        GameServer server = StartAndEnter("Buttons");
        try
        {
            UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
            // the loading page (the start loads it from Resources), which the main screen asks when it hides
            BaseUGUI loading = new GameObject("UI004").AddComponent<UI004_Loading>();
            ((System.Collections.Generic.Dictionary<int, BaseUGUI>)typeof(UGUIManager).GetField("mComAy",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui)).Add(4, loading);
            UI002_Main main = PvpTests.LoadPage<UI002_Main>(2);
            main.ResetMainUIBtn();
            Assert.Same(main.mMainBtnParentAy[2], main.mMainBtnAy[22].transform.parent);
            Assert.True(main.mMainBtnAy[22].activeSelf);
            Assert.False(main.mMainBtnAy[27].activeSelf);
            Assert.False(main.mMainBtnAy[16].activeSelf);

            PvpTests.LoadPage<UI053_SysSetting>(53);
            Press(main.mMainBtnAy[22]);
            Assert.True(ui.IsUIVisible(53));

            // level 2 (a level notice): its guide row opens the auction (function 17)
            sLv2nExp4 level = Singleton<GPlayerData>.Inst.Level;
            level.Lv = 2;
            Singleton<GPlayerData>.Inst.Level = level;
            Singleton<LvUpGuideSys>.Inst.OnStateChange(level);
            main.ResetMainUIBtn();
            Assert.True(main.mMainBtnAy[16].activeSelf);
            PvpTests.LoadPage<UI074_Auction>(74);
            Press(main.mMainBtnAy[16]);
            Assert.True(ui.IsUIVisible(74));
        }
        finally
        {
            Stop(server);
        }
    }

    /// <summary>
    /// A buff item used from the bag gives the role a buff: the main screen shows its buff icon, whose click opens
    /// the buff page UI007 listing it; the page's close button shuts it.
    /// </summary>
    [Fact]
    public void BuffIconOpensTheBuffPageWhoseCloseShutsIt()
    {
        GameServer server = StartAndEnter("Buff", items: true);
        try
        {
            UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
            UI002_Main main = PvpTests.LoadPage<UI002_Main>(2);
            UI007_Buf page = PvpTests.LoadPage<UI007_Buf>(7);
            ui.OpenUI(2);
            Assert.False(main.btnBuf.gameObject.activeSelf);

            server.GiveItem("Buff", 5902, 1);
            TestGame.Reenter(() => GFunction.GetBagItemTotalNum(5902) == 1);
            sSaveItem[] bag = Singleton<GPlayerData>.Inst.GetBagItemAy;
            Singleton<BagSys>.Inst.UseItemPretreatment(GFunction.GetBagItemInfoData((ushort)Array.FindIndex(bag, x => x.ID == 5902)));
            Pump(() => main.btnBuf.gameObject.activeSelf);
            Assert.True(main.btnBuf.gameObject.activeSelf);

            Press(main.btnBuf.gameObject);
            Assert.True(ui.IsUIVisible(7));
            Pump(() => { EngineLoop.Tick(); return Singleton<BufSys>.Inst.buffInfoList.Count == 1; });
            Assert.Equal(1, Singleton<BufSys>.Inst.buffInfoList[0].Buff.ID);
            Press(page.transform.Find("BtnClose").gameObject);
            Assert.False(ui.IsUIVisible(7));
        }
        finally
        {
            Stop(server);
        }
    }
}
