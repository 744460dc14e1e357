using System;
using MyIails;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The stage pages' and the mission navigation's buttons, mission 9003's
/// end, the game guide's action, the camera's follow and the debug page's requests.
/// </summary>
public class StagePagesAndDebugTests
{
    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    static void Event(int eventID)
    {
        MonoSingleton<SceneSys>.Inst.IsLoadingComplete = true;
        TSM_EventManager events = Singleton<TSM_EventManager>.Inst;
        events.EventIDTrigEvent(new GameObject("npc"), eventID);
        Pump(() => { EngineLoop.Tick(); return !events.InEvent; });
    }

    /// <summary>
    /// The chapter page's difficulty tabs switch the difficulty (its mark follows); the stage page's
    /// arrows move to the stage 10 ids away and back; return goes back to the chapter page and its
    /// close to the main screen.
    /// </summary>
    [Fact]
    public void StagePagesMoveBetweenDifficultiesAndStagesAndClose()
    {
        GameServer server = TestGame.StartAndEnter("Stages");
        try
        {
            UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
            UI042_ChapterSelect chapters = PvpTests.LoadPage<UI042_ChapterSelect>(42);
            UI045_ChapterLevel stage = PvpTests.LoadPage<UI045_ChapterLevel>(45);
            ui.NextPage(42);
            Click(chapters, "TopButtonAy1/ButtonBg");
            Assert.True(chapters.TopButtonAy[1].SelectMark.activeSelf);
            Assert.False(chapters.TopButtonAy[0].SelectMark.activeSelf);
            Click(chapters, "TopButtonAy0/ButtonBg");
            Assert.True(chapters.TopButtonAy[0].SelectMark.activeSelf);

            ui.NextPage(45, 101011, int.MaxValue, 0, 0, 0, 0, 0, 1);
            Click(stage, "Button_StageClickR");
            Assert.Equal(GText.Get(Singleton<GData>.Inst.GetsChapterStage(101021).StageName), stage.Text_Title.text);
            Click(stage, "Button_StageClickL");
            Assert.Equal(GText.Get(Singleton<GData>.Inst.GetsChapterStage(101011).StageName), stage.Text_Title.text);
            Click(stage, "Button_Return");
            Assert.False(stage.Visible);
            Assert.True(chapters.Visible);
            Click(chapters, "Button_Close");
            Assert.False(chapters.Visible);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The award stage (1-1-3, two arrows on from 1-1-1, open once it is passed): won, its bonus rows show; the paid
    /// row is refused and the bonus still waits, the plain row gives the stage's prize again and the rows are gone.
    /// </summary>
    [Fact]
    public void AwardStagesBonusRowIsTakenOnceAWin()
    {
        GameServer server = TestGame.StartAndEnter("Award");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            UI045_ChapterLevel stage = PvpTests.LoadPage<UI045_ChapterLevel>(45);
            sChapterStage award = Singleton<GData>.Inst.GetsChapterStage(101031);
            WinStage(Singleton<GData>.Inst.GetsChapterStage(101011));
            MonoSingleton<UGUIManager>.Inst.NextPage(45, 101011, int.MaxValue, 0, 0, 0, 0, 0, 1);
            Click(stage, "Button_StageClickR");
            Click(stage, "Button_StageClickR");
            Assert.Equal(GText.Get(award.StageName), stage.Text_Title.text);
            Assert.False(stage.Obj_RewardRoot.activeSelf);
            Press(stage, "Button_Challenge");
            MonoSingleton<BattleSys>.Inst.SendBattleEnd();
            Pump(() => player.CheckStageAchieve(award.TwoStarFlag));
            Click(stage, "Button_StageClickL");
            Click(stage, "Button_StageClickR");
            Assert.True(stage.Obj_RewardRoot.activeSelf);

            Press(stage, "Obj_RewardRoot/DoubleRewardAy1/Button_Receive");
            Assert.True(player.CheckStageAchieve(award.TwoStarFlag));
            Assert.Empty(Singleton<RewardBoxSys>.Inst.Rewards);
            Click(stage, "Button_StageClickL");
            Click(stage, "Button_StageClickR");
            Press(stage, "Obj_RewardRoot/DoubleRewardAy0/Button_Receive");
            Assert.Contains(Singleton<RewardBoxSys>.Inst.Rewards, r => r.ItemID == 6501 && r.Num == 5);
            Assert.False(player.CheckStageAchieve(award.TwoStarFlag));
            Click(stage, "Button_StageClickL");
            Click(stage, "Button_StageClickR");
            Assert.False(stage.Obj_RewardRoot.activeSelf);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The award stage's paid 2x row, won with 15 gold: its price of 10 is taken and the stage's prize comes twice.
    /// </summary>
    [Fact]
    public void AwardStagesPaidRowPaysTwiceForGold()
    {
        GameServer server = TestGame.StartAndEnter("AwardPaid");
        try
        {
            UI045_ChapterLevel stage = PvpTests.LoadPage<UI045_ChapterLevel>(45);
            WinStage(Singleton<GData>.Inst.GetsChapterStage(101011));
            MonoSingleton<UGUIManager>.Inst.NextPage(45, 101011, int.MaxValue, 0, 0, 0, 0, 0, 1);
            Click(stage, "Button_StageClickR");
            Click(stage, "Button_StageClickR");
            Press(stage, "Button_Challenge");
            MonoSingleton<BattleSys>.Inst.SendBattleEnd();
            Pump(() => Singleton<GPlayerData>.Inst.CheckStageAchieve(Singleton<GData>.Inst.GetsChapterStage(101031).TwoStarFlag));
            Assert.True(server.SetGold("AwardPaid", 15));
            Press(stage, "Obj_RewardRoot/DoubleRewardAy1/Button_Receive");
            Assert.Equal(5u, Singleton<GPlayerData>.Inst.GoldMoney);
            Assert.Contains(Singleton<RewardBoxSys>.Inst.Rewards, r => r.ItemID == 6501 && r.Num == 10);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The navigation's help button opens the mission diary; in a dungeon its auto button turns the
    /// auto run on.
    /// </summary>
    [Fact]
    public void NavigationOpensTheDiaryAndStartsTheAutoRunInADungeon()
    {
        GameServer server = TestGame.StartAndEnter("Navigation", shop: true);
        try
        {
            PvpTests.LoadPage<UI002_Main>(2);
            UI051_MissionNavigation nav = PvpTests.LoadPage<UI051_MissionNavigation>(51);
            UI044_MissionDiary diary = PvpTests.LoadPage<UI044_MissionDiary>(44);
            MonoSingleton<UGUIManager>.Inst.OpenUI(51);
            // the main screen (under the pages) is left out: hiding it reads the loading screen, not loaded here
            ((System.Collections.Generic.Dictionary<int, BaseUGUI>)typeof(UGUIManager).GetField("mComAy",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MonoSingleton<UGUIManager>.Inst)).Remove(2);
            Click(nav, "Button_OpenHelp");
            Assert.True(diary.Visible);

            DungeonSys dungeon = MonoSingleton<DungeonSys>.Inst;
            dungeon.SetDungeonID(1);
            dungeon.SendDungeonSocket();
            Pump(() => dungeon.InDungeon);
            Click(nav, "Button_AutoAtk");
            Assert.True(MonoSingleton<AutoDungeonSys>.Inst.AutoSwitch);
        }
        finally
        {
            MonoSingleton<AutoDungeonSys>.Inst.AutoSwitch = false;
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Mission 9003 (after 9001 and 9002, for level 10) ends at Xuchang's guard: his event (the
    /// reading bar, then the report) finishes it and sets its flag 903.
    /// </summary>
    [Fact]
    public void XuchangMissionEndsAtTheGuardsReport()
    {
        GameServer server = TestGame.StartAndEnter("Xuchang", shop: true);
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            PvpTests.LoadPage<UI054_ProgressInScene>(54);
            UI046_Talk talk = PvpTests.LoadPage<UI046_Talk>(46);
            MonoSingleton<SceneSys>.Inst.IsLoadingComplete = true;
            Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(new GameObject("npc"), 9601);
            for (int i = 0; talk.Visible && i < sTalk.MAX_SPEAK; i++)
                talk.BtnNext.onClick.Invoke();
            Pump(() => player.GetDynamicFlag(9001).Status == 2);
            Event(9601);
            Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(new GameObject("bandit"), 1601,
                (byte)EventTriggerKind.NPC, (byte)TSMTriggerType.tr_Dead);
            Pump(() => player.CheckDynamicFlag(9003));
            Singleton<SerialNumberInputSys>.Inst.SerialNumber = "LV45";
            Singleton<SerialNumberInputSys>.Inst.ChangePrize();
            Pump(() => !GSocket.ProtocalFlag);

            Event(9604);
            Pump(() => player.CheckFlagAy(903));
            Assert.True(player.CheckFlagAy(903));
            Assert.False(player.CheckDynamicFlag(9003));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The game guide's action button runs its row's event, which opens the warriors' page.
    /// </summary>
    [Fact]
    public void GuideActionOpensTheWarriorsPage()
    {
        GameServer server = TestGame.StartAndEnter("Guide");
        try
        {
            UI134_GameGuide guide = PvpTests.LoadPage<UI134_GameGuide>(134);
            UI015_RoleInfo warriors = PvpTests.LoadPage<UI015_RoleInfo>(15);
            MonoSingleton<SceneSys>.Inst.IsLoadingComplete = true;
            MonoSingleton<UGUIManager>.Inst.NextPage(134, new int[0]);
            Click(guide, "BtnAction");
            Assert.True(warriors.Visible);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The camera follows its target only while the joystick screen (the field's touch screen) is
    /// open, as the town opens it with the main screen.
    /// </summary>
    [Fact]
    public void CameraFollowsTheRoleWhileTheJoystickScreenIsOpen()
    {
        TestGame.Reset();
        Singleton<GPlayerData>.Inst.AddFlag((ushort)ENEWHAND.HUIHEB);
        CameraControl camera = new GameObject("MainCamera").AddComponent<CameraControl>();
        Transform role = new GameObject("role").transform;
        role.position = new Vector3(10f, 0f, 10f);
        camera.Target = role;
        EngineLoop.RunFrames(5);
        Assert.Equal(Vector3.zero, camera.transform.position);

        Singleton<NotifyManager>.Inst.Notify(new sUIEvent { Action = EUIAct.OpenUI, UID = (int)EUINum.UI049_Joystick });
        EngineLoop.RunFrames(10);
        Vector3 at = camera.transform.position;
        Assert.True(at.x > 0f && Mathf.Abs(at.x - at.z) < 0.01f, "the camera is at " + at);
    }

    /// <summary>
    /// The camera stops following its target once the joystick screen closes (a page over the main
    /// screen closes it): the role moved after that is not followed.
    /// </summary>
    [Fact]
    public void CameraStopsFollowingWhenTheJoystickScreenCloses()
    {
        TestGame.Reset();
        Singleton<GPlayerData>.Inst.AddFlag((ushort)ENEWHAND.HUIHEB);
        CameraControl camera = new GameObject("MainCamera").AddComponent<CameraControl>();
        Transform role = new GameObject("role").transform;
        camera.Target = role;
        Singleton<NotifyManager>.Inst.Notify(new sUIEvent { Action = EUIAct.OpenUI, UID = (int)EUINum.UI049_Joystick });
        EngineLoop.RunFrames(2);
        System.Threading.Thread.Sleep(20);
        EngineLoop.RunFrames(1);
        Singleton<NotifyManager>.Inst.Notify(new sUIEvent { Action = EUIAct.CloseUI, UID = (int)EUINum.UI049_Joystick });
        role.position = new Vector3(10f, 0f, 10f);
        EngineLoop.RunFrames(10);
        Assert.Equal(Vector3.zero, camera.transform.position);
    }

    /// <summary>
    /// The debug page's requests are answered as the client reads them: one-kill and no-monster set
    /// the role's switches, stamina is added and taken, and a party battle starts.
    /// </summary>
    [Fact]
    public void DebugPageRequestsAreAnswered()
    {
        GameServer server = TestGame.StartAndEnter("Debug");
        try
        {
            GPlayerData player = Singleton<GPlayerData>.Inst;
            UI999_DebugUI debug = PvpTests.LoadPage<UI999_DebugUI>(999);
            debug.SendOneKill();
            debug.SendNoMonster();
            Pump(() => player.IsOneKill && player.isNoMonster);
            Assert.True(player.IsOneKill);
            Assert.True(player.isNoMonster);

            PowerSys power = Singleton<PowerSys>.Inst;
            power.ReSetPowerInfo();
            Pump(() => !GSocket.ProtocalFlag);
            int stamina = power.NowPower;
            debug.InputText01.text = "3";
            debug.SendAddPower();
            Pump(() => power.NowPower == stamina + 3);
            Assert.Equal(stamina + 3, power.NowPower);
            debug.SendDelPower();
            Pump(() => power.NowPower == stamina);
            Assert.Equal(stamina, power.NowPower);
            Assert.False(GSocket.ProtocalFlag);

            debug.InputText03.text = "1601";
            debug.OpenContest();
            Pump(() => MonoSingleton<BattleSys>.Inst.BattleKind == EBattleKind.Contest);
            Assert.Equal(EBattleKind.Contest, MonoSingleton<BattleSys>.Inst.BattleKind);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
