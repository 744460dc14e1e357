/*
 * Drives automatic progress through a dungeon. Each frame, Update calls CheckStage, which picks an
 * EAutoStage from the battle, event and navigation status, sets it as mFSM's Event, then steps the
 * FSM with UpdateState. While the FSM is in a battle, event or scene-load wait state, no new stage
 * is picked and the FSM is only stepped. AutoSwitch holds the auto mode and is shown on the
 * mission-navigation panel. Death, leaving the dungeon, or manual role actions reported through
 * NotifyManager turn it off.
 */
using UnityEngine;
using DG.Tweening;
using MyIails;

public class AutoDungeonSys : MonoSingleton<AutoDungeonSys>, IWatcher<EMainRoleAction>, IWatcher<ESceneStatus>
{
    private AutoDungeonFSM mFSM = new AutoDungeonFSM();

    public bool AutoSwitch = false;

    private UI051_MissionNavigation ui051;

    /// <summary>
    /// Outside a dungeon, any request, even true, forces auto off and resets the FSM event to None
    /// without touching the panel.
    /// </summary>
    public void AutoSysSwitchOn(bool bol)
    {
        if (MonoSingleton<DungeonSys>.Inst.InDungeon)
        {
            AutoSwitch = bol;
            AutoUIShow();
        }
        else
        {
            AutoSwitch = false;
            ChangeStage(EAutoStage.None);
        }
    }


    private void AutoUIShow()
    {
        // The panel with id 51 is looked up once and cached; if the lookup fails, nothing is shown
        // and the lookup is tried again on the next switch.
        if (ui051 == null)
        {
            if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI051_MissionNavigation>(51,out ui051))
            {
                ui051.SetAutoShow(AutoSwitch);
            }
        }
        else
        {
            ui051.SetAutoShow(AutoSwitch);
        }
    }

    private void Update()
    {
        CheckStage();

    }

    private void CheckStage()
    {
        if (MonoSingleton<NpcManager>.Inst.FollowNpcCount != 0)  //护送npc的关卡不自动寻路
        {
            return;
        }

        if (AutoSwitch == false)
            return;

        if (MonoSingleton<DungeonSys>.Inst.isDead || MonoSingleton<DungeonSys>.Inst.InDungeon == false)
        {
            AutoSysSwitchOn(false);
            //当玩家死亡后,可能所有怪物都已经挂了.但是由于时序问题，副本已经诞生
            return;
        }

        // Skipping the status checks here keeps the status checks below from overwriting events
        // set elsewhere, such as WaitBattleEnd.
        if (mFSM.GetCurrentState is AutoDungeon_WaitBattleEnd||mFSM.GetCurrentState is AutoDungeon_WaitEventEnd||
            mFSM.GetCurrentState is AutoDungeon_WaitSceneLoad)
        {
            mFSM.UpdateState();
            return;
        }

        if (MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.Start)  //战斗表现开始。说明有战斗触发并且在播放
        {
            ChangeStage(EAutoStage.BattleStart);
        }
        else if (Singleton<TSM_EventManager>.Inst.InEvent)
        {
            ChangeStage(EAutoStage.EnterEvent);
        }
        else if (MonoSingleton<PlayerManager>.Inst.Self.isNavigation)
        {
            ChangeStage(EAutoStage.Navigation);
        }
        else
        {
            // Start is the fallback when no battle, event or navigation is active.
            ChangeStage(EAutoStage.Start);
        }

        mFSM.UpdateState();
    }

    private void ChangeStage(EAutoStage stage)
    {
        mFSM.Event = stage;
    }

    public void CloseCurrentAutoBattale()
    {
        ChangeStage(EAutoStage.WaitBattleEnd);
    }

    #region implemented abstract members of MonoSingleton

    /// <summary>
    /// Each Register here is paired with an UnRegister in OnDestroyInst.
    /// </summary>
    protected override void Init()
    {
        Singleton<NotifyManager>.Inst.Register<EMainRoleAction>(this);
        Singleton<NotifyManager>.Inst.Register<ESceneStatus>(this);
    }

    protected override void OnDestroyInst()
    {
        Singleton<NotifyManager>.Inst.UnRegister<EMainRoleAction>(this);
        Singleton<NotifyManager>.Inst.UnRegister<ESceneStatus>(this);
    }

    #endregion

    public void AutoSysInit()
    {
        mFSM.Event = EAutoStage.None;
    }

    public void OnStateChange(EMainRoleAction state)
    {
        // Any main-role action other than starting navigation (its target set, then the move begun)
        // counts as manual control and turns auto off.
        if (state != EMainRoleAction.StartNavigation && state != EMainRoleAction.SetMoveTarget && AutoSwitch)
        {
            AutoSysSwitchOn(false);
        }
    }

    public void OnStateChange(ESceneStatus state)
    {
        if (state == ESceneStatus.ExitScene && AutoSwitch) //切换场景直接取消自动寻路
        {
            // Only the FSM event changes here; AutoSwitch stays on.
            mFSM.Event = EAutoStage.ExitScene;            
        }
    }
}
