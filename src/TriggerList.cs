/*
 * Concrete TSMTrigger subclasses, one per trigger type, each with an OnEvent(GameObject) entry
 * point. Input, collider and death triggers filter the incoming object and forward to the base
 * OnEvent with their type code (2, 1 and 3). World-boss and picking triggers skip the base and act
 * directly when the incoming object is the local player. Picking runs a progress bar, replays a
 * cast animation while it runs, and sends its index to the server once it completes.
 */
using UnityEngine;
using DG.Tweening;


// 鼠标点击事件触发类
public class InputEventTrigger : TSMTrigger
{
     /// <summary>
     /// Passes any object through, null included, with type code 2.
     /// </summary>
     public void OnEvent(GameObject obj)
    {
        OnEvent(obj, 2);
    }
}

// 碰撞触发类
public class ColliderEventTrigger : TSMTrigger
{
    public void OnTriggerEnter(Collider other)
    {        
        // Unity calls this when a collider enters this object's trigger.
        OnEvent(other.gameObject);
    }
    public void OnEvent(GameObject obj)
    {
        // Only objects tagged as the local player count; other colliders are ignored.
        if (obj != null &&obj.tag == "TR_SELFPLAYER")
        {            
            if (Singleton<TeamMemberSys>.Inst.isBeTrain&& !Singleton<TeamMemberSys>.Inst.isLeader)
            {
                //被别人训练中，又不是队长
                return;
            }
            OnEvent(obj, 1);        
        }
    }
}

// 死亡触发事件
public class DeadEventTrigger : TSMTrigger
{
    public void OnEvent(GameObject DeadMan)
    {
        // Reads the tag of DeadMan with no null check, so it expects a live object.
        // DeadMan.gameObject is the same object.
        if (DeadMan.tag == "TR_SELFPLAYER" || DeadMan.tag == "TR_NPC")
        {
            OnEvent(DeadMan.gameObject, 3);
        }
    }
}

//世界Boss触发
public class WorldBossTrigger : TSMTrigger
{
    public void OnEvent(GameObject player)
    {
        // Only the local player's own object starts the world-boss battle request, using the NPC
        // index that AddTrigger stored.
        if (player == MonoSingleton<PlayerManager>.Inst.Self.gameObject)
        {
            //发送需求战斗
            MonoSingleton<BattleSys>.Inst.SendWorldBossBattle(index);
        }
    }
}


//采集类型触发
public class PickingTrigger : TSMTrigger
{
    DG.Tweening.Tween mTween = null;
    public void OnEvent(GameObject player)
    {
        if (player == MonoSingleton<PlayerManager>.Inst.Self.gameObject)
        {
            // The progress bar owns the outcome: its cancel action stops the gather, and its
            // completion action finishes it through RunEnd.
            ProgressEvent barEvent = new ProgressEvent(2, GText.Get(980005), () => 
            {
                //采集：取消
                Cancel();               
            }, () => 
            {
                //采集：完成    
                RunEnd();
            });
            float time = 1;
            // The lambda captures time, so the value set through ref persists across tween
            // updates. Because time starts at 1, the cast animation plays on the first update and
            // then about once every second while the tween runs.
            mTween = Singleton<TweenedItemSys>.Inst.GetEmptyTween(1, 2).SetAutoKill(true).OnUpdate(() => { PlayerLoopPlayAnimator(ref time, EActNumber.Cast); }).Play();
            Singleton<ProgressBarSys>.Inst.OnProgressEvent(barEvent);
        }
    }
    void PlayerLoopPlayAnimator(ref float time, EActNumber act)
    {
        if (time >= 1)
        {
            time = 0;
            MonoSingleton<PlayerManager>.Inst.Self.PlayAnimator(GFunction.TransActToPlayAni(act));
        }
        else
        {
            time += Time.deltaTime;
        }
    }

    /// <summary>
    /// Also called by RunEnd; killing the tween stops the repeated cast animation before the player
    /// returns to idle.
    /// </summary>
    void Cancel()
    {
        if (mTween != null)
            mTween.Kill();
        mTween = null;
        MonoSingleton<PlayerManager>.Inst.Self.PlayAnimator(GFunction.TransActToPlayAni(EActNumber.Idle));
    }
    /// <summary>
    /// Sends the trigger's index over the socket only after the animation has been stopped.
    /// </summary>
    void RunEnd()
    {
        Cancel();
        TPacket.PushWord(index);
        GSocket.SendMsg(18, 29, true, null);
    }
}
