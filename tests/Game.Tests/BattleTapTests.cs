using MyIails;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// A target picked by a tap: on the touch screen the host's click is a tap, UI011 reads the
/// lifted finger (Input.GetTouch) and casts a ray from the battle camera; the role hit is the target.
/// </summary>
public static class BattleTapTests
{
    /// <summary>
    /// (Run by StartTests' player.) In stage 101011, started by the main screen's stage button, the role
    /// picks the common attack (拳擊), and a click at the rival's screen point makes the rival the
    /// target of the round's choice.
    /// </summary>
    internal static void ATapOnTheRivalIsThePickedSkillsTarget(Host host)
    {
        BattleSys battle = MonoSingleton<BattleSys>.Inst;
        BattleActShow show = MonoSingleton<BattleActShow>.Inst;
        Singleton<GPlayerData>.Inst.AddFlag(844);
        host.Execute("click UI002/Button_EnterBattle");
        for (int i = 0; i < 900 && show.BattleStatus != EBattleStatus.SelectSkill; i++)
            host.Frame();
        host.Wait(1);   // the skill page slides in
        UI011_Battle ui = battle.BattleUI;
        host.Execute("click UI011/SkillBtns" + System.Array.FindIndex(ui.SkillBtns, b => b.Name.text == "其他") + "/RootObj/Click");   // the common page
        host.Wait(1);
        host.Execute("click UI011/SkillBtns" + System.Array.FindIndex(ui.SkillBtns, b => b.Name.text == "拳擊") + "/RootObj/Click");
        host.Wait(3);   // the camera turns to the targets

        BattleManData rival = System.Linq.Enumerable.First(System.Linq.Enumerable.Range(0, 9), w => battle.GetBattleManData(1, w)?.IsAvailable == true) is int wid ? battle.GetBattleManData(1, wid) : null;
        Vector3 p = MonoSingleton<SceneSys>.Inst.MainCamera.WorldToViewportPoint(rival.Body.Role.transform.position + Vector3.up * 0.25f);
        host.Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click UI011 {0} {1}", p.x * Screen.width, p.y * Screen.height));
        host.RunFrames(2);
        BattleSys.sSkillUse use = battle.RoundSkillDic[show.Round].SkillUseList[0];
        Assert.Equal(6, use.SkillID);
        Assert.Equal((rival.CID, rival.WID), (use.DCID, use.DWID));
    }
}
