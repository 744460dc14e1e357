using MyIails;
using UnityEngine;
using Xunit;

/// <summary>
/// A new role's choices in a stage battle: the new-hand teaching that Liu Bei's talk
/// runs gives the flags that unlock the common page's skills and the right-hand settings, and
/// UI011's pause page resumes and gives the battle up.
/// </summary>
public class BattlePickTests
{
    const uint STAGE = 101011;

    /// <summary>
    /// Talking to Liu Bei (event 9601, mission 9001 step 1) runs the new-hand teaching when the
    /// event is left: its page tells how a round is chosen, and after Next it asks the server for
    /// flags 844 (the common attack) and 806 (the teaching's end: idle, speed and auto).
    /// </summary>
    [Fact]
    public void LiuBeisTalkRunsTheTeachingThatUnlocksTheBattleChoices()
    {
        GameServer server = TestGame.StartAndEnter("PickTeach", shop: true);
        try
        {
            UI046_Talk talk = PvpTests.LoadPage<UI046_Talk>(46);
            UI056_Teach page = PvpTests.LoadPage<UI056_Teach>(56);
            TeachSys teach = Singleton<TeachSys>.Inst;
            teach.OpenTeach = true;
            Singleton<GPlayerData>.Inst.AddFlag((ushort)ENEWHAND.HUIHEB);
            MonoSingleton<SceneSys>.Inst.IsLoadingComplete = true;
            TSM_EventManager events = Singleton<TSM_EventManager>.Inst;
            events.EventIDTrigEvent(new GameObject("npc"), 9601);
            for (int i = 0; talk.Visible && i < sTalk.MAX_SPEAK; i++)
                talk.BtnNext.onClick.Invoke();
            TestGame.Pump(() => !events.InEvent && page.Visible);
            Assert.True(page.Visible);
            Assert.Equal("戰鬥中輪到你的武將時，點選技能，再點選敵人作為目標。", page.Model_Talk.text);
            Assert.False(teach.HaveTeachFlag);

            page.Arrow_NextButton.onClick.Invoke();
            TestGame.Pump(() => !teach.IsTeach);
            Assert.True(Singleton<GPlayerData>.Inst.CheckFlagAy(844));
            Assert.True(teach.HaveTeachFlag);
            Assert.Equal(2, Singleton<GPlayerData>.Inst.GetDynamicFlag(9001).Status);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// In a stage battle UI011's pause button stops the battle and shows the pause page with the
    /// stage's wave, its resume button goes on, and its give-up button ends the battle lost: the
    /// server pays nothing.
    /// </summary>
    [Fact]
    public void PausePageResumesAndGivesTheBattleUp()
    {
        GameServer server = TestGame.StartAndEnter("PickPause");
        try
        {
            UI011_Battle ui = PvpTests.LoadPage<UI011_Battle>(11);
            BattleSys battle = MonoSingleton<BattleSys>.Inst;
            battle.BattleUI = ui;
            battle.SendBattleStart(STAGE);
            TestGame.Pump(() => battle.IsInBattle);
            BattleActShow show = MonoSingleton<BattleActShow>.Inst;

            ui.transform.Find("BtnPause").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(show.IsPause);
            Assert.True(ui.PauseUI.RootObj.activeSelf);
            Assert.Equal("初陣 第1/1波", ui.PauseUI.Title.text);
            ui.transform.Find("PauseUI/RootObj/BtnResume").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.False(show.IsPause);
            Assert.False(ui.PauseUI.RootObj.activeSelf);

            ui.transform.Find("BtnPause").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            ui.transform.Find("PauseUI/RootObj/BtnGiveUp").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal(EBattleEndKind.GiveUp, battle.EndKind);
            TestGame.Pump(() => battle.Result != EBattleResult.None);
            Assert.NotEqual(EBattleResult.Win, battle.Result);
            Assert.Equal(0u, Singleton<GPlayerData>.Inst.Exp);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
