/*
 * Drives automatic dungeon play as a set of polling states for an FSM keyed by EAutoStage. Each
 * Execute checks a game condition and, when it holds, sets e.Event to the next stage. Start
 * presses the navigation button and moves to Navigation. An event moves from EnterEvent to
 * WaitEventEnd and back to Start, a battle moves from BattleStart to WaitBattleEnd and back to
 * Start, and a scene change moves from ExitScene to WaitSceneLoad and back to Start. The Idle,
 * Navigation and InBattle states inherit empty methods and never change the stage themselves.
 */
using UnityEngine;
using MyIails;


/// <summary>
/// Base state with empty Enter, Execute and Exit. Registered for EAutoStage.None, and inherited by
/// every other state.
/// </summary>
class AutoDungeon_None : IState<EAutoStage>
{
    public virtual void Enter(FSM<EAutoStage> e)
    {
    }

    public virtual void Execute(FSM<EAutoStage> e)
    {
    }

    public virtual void Exit(FSM<EAutoStage> e)
    {
    }
}

class AutoDungeon_Idle : AutoDungeon_None
{


}

class AutoDungeon_Start : AutoDungeon_None
{
    public UI051_MissionNavigation Ui51;
    public override void Execute(FSM<EAutoStage> e)
    {
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI((int)EUINum.MissionNavigation, out Ui51))
        {
            // Navigation is only pressed when a scene move is allowed; otherwise the state polls
            // again on the next update.
            if (GFunction.CanSceneMove())
            {
                Ui51.Button_NavigationOnClick();
                e.Event = EAutoStage.Navigation;
            }
        }
    }
}

class AutoDungeon_Navigation : AutoDungeon_None
{


}

class AutoDungeon_EnterEvent : AutoDungeon_None
{
    public override void Execute(FSM<EAutoStage> e)
    {
        // Moves on only once an event is running and its tween show is playing.
        if (Singleton<TSM_EventManager>.Inst.InEvent && Singleton<TSM_EventManager>.Inst.InTweenShow)
        {
            e.Event = EAutoStage.WaitEventEnd;
        }
    }
}

class AutoDungeon_WaitEventEnd : AutoDungeon_None
{
    public override void Execute(FSM<EAutoStage> e)
    {
        // Both the event and its tween must have finished before the cycle restarts at Start.
        if (!Singleton<TSM_EventManager>.Inst.InEvent && !Singleton<TSM_EventManager>.Inst.InTweenShow)
        {
            e.Event = EAutoStage.Start;
        }
    }
}

class AutoDungeon_BattleStart : AutoDungeon_None
{
    public UI011_Battle ui011;
    public override void Execute(FSM<EAutoStage> e)
    {
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI((int)EUINum.Battle, out ui011))
        {
            // Waits for the battle UI to be visible. Auto battle is switched on only when it is
            // off, since ChangeAutoBattle is a toggle.
            if (ui011.Visible)
            {
                if (!MonoSingleton<BattleActShow>.Inst.IsAuto)
                    ui011.ChangeAutoBattle();
                e.Event = EAutoStage.WaitBattleEnd;
            }
        }
    }
}

class AutoDungeon_InBattle : AutoDungeon_None
{


}

class AutoDungeon_WaitBattleEnd : AutoDungeon_None
{
    public override void Execute(FSM<EAutoStage> e)
    {
        if (!MonoSingleton<BattleSys>.Inst.IsInBattle)
        {
            e.Event = EAutoStage.Start;
        }        
    }
}

class AutoDungeon_ExitScene : AutoDungeon_None
{
    public override void Execute(FSM<EAutoStage> e)
    {
        // Moves on once a scene load is under way, shown by loading no longer being complete.
        if (!MonoSingleton<SceneSys>.Inst.IsLoadingComplete)
        {
            e.Event = EAutoStage.WaitSceneLoad;
        }
    }
}

class AutoDungeon_WaitSceneLoad : AutoDungeon_None
{
    public override void Execute(FSM<EAutoStage> e)
    {
        if (MonoSingleton<SceneSys>.Inst.IsLoadingComplete)
        {
            e.Event = EAutoStage.Start;
        }
    }
}

class AutoDungeonFSM : FSM<EAutoStage>
{
    public AutoDungeonFSM()
    {
        SetState(EAutoStage.None, new AutoDungeon_None());
        SetState(EAutoStage.Idle, new AutoDungeon_Idle());

        SetState(EAutoStage.Start, new AutoDungeon_Start());
        SetState(EAutoStage.Navigation, new AutoDungeon_Navigation());

        SetState(EAutoStage.EnterEvent, new AutoDungeon_EnterEvent());
        SetState(EAutoStage.WaitEventEnd, new AutoDungeon_WaitEventEnd());

        SetState(EAutoStage.BattleStart, new AutoDungeon_BattleStart());
        SetState(EAutoStage.InBattle, new AutoDungeon_InBattle());        
        SetState(EAutoStage.WaitBattleEnd, new AutoDungeon_WaitBattleEnd());

        SetState(EAutoStage.ExitScene, new AutoDungeon_ExitScene());
        SetState(EAutoStage.WaitSceneLoad, new AutoDungeon_WaitSceneLoad());
    }
    public override void UpdateState()
    {
        base.UpdateState();
    }
}
