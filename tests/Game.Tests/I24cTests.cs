using System;
using System.Linq;
using System.Reflection;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue 24's loose ends: the new warrior's show (UI086) over the recruit's reward, a recruit's
/// skill raised once UI022's level page has raised its level; a role logs in to the game server
/// stand-in over loopback and the screens are the shipped prefabs.
/// </summary>
public class I24cTests
{
    static void Press(BaseUGUI page, string path)
    {
        page.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        TestGame.Pump(() => !GSocket.ProtocalFlag);
    }

    static void Frames(Func<bool> done, double seconds = 3)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            EngineLoop.Tick();
            System.Threading.Thread.Sleep(10);
        }
    }

    /// <summary>
    /// A recruit's reward that reveals 趙雲 (rarity 2) stops on his show; once it is closed by its
    /// button the reveal is over, so the reward page's click closes the reward page (it showed
    /// UI086 again, each close of the reward page bringing it back).
    /// </summary>
    [Fact]
    public void TheNewWarriorsShowClosesAndTheRewardPageAfterIt()
    {
        GameServer server = TestGame.StartAndEnter("I24cShow");
        try
        {
            UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
            UI006_Reward reward = PvpTests.LoadPage<UI006_Reward>(6);
            UI086_GetWarrior show = PvpTests.LoadPage<UI086_GetWarrior>(86);
            Singleton<RewardSys>.Inst.SetRewardData(new[] { new sPrizeReward { ItemID = SeekWarriorSys.ITEM_ID_WARRIOR, Num = 21 } }, RewardSys.eSortKind.Sort, true);
            Singleton<RewardSys>.Inst.OpenRewardUI("");
            Frames(() => ui.IsUIVisible(86));
            Assert.True(ui.IsUIVisible(86));
            // the body's load ends (no resource server here serves the model)
            typeof(UI086_GetWarrior).GetMethod("EndLoadModel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(show, new object[] { 10, null });

            Press(show, "BtnClose");
            Assert.False(ui.IsUIVisible(86));
            Press(reward, "mTopClose");
            Frames(() => false, 1);
            Assert.False(ui.IsUIVisible(86));
            Assert.False(ui.IsUIVisible(6));
        }
        finally { TestGame.Stop(server); }
    }
}
