/*
 * Base component that binds a scene object to an event id and passes interactions on to
 * TSM_EventManager. AddTrigger chooses a concrete subclass, from an explicit type, from the
 * event's configured trigger type, or as world boss for world-boss NPCs, and adds it to the
 * object. Subclasses call the protected OnEvent with their own trigger-type code. The IRecycled
 * members let the owning pool reset or destroy the component.
 */
using UnityEngine;
using DG.Tweening;
using ResourceManagement;
using MyIails;

//事件触发器
public class TSMTrigger : MonoBehaviourEx, ResourceManagement.IRecycled
{
    /// <summary>
    /// NPC index passed to NpcManager and to the event manager; AddTrigger sets it only for
    /// world-boss triggers.
    /// </summary>
    public ushort index; 
    public int EventID;
    /// <summary>
    /// Forwarded with each event; value 1 also makes an NPC turn to face whoever triggered it.
    /// </summary>
    public byte triggerKind = 0;
    public TSMTriggerType triggerType = TSMTriggerType.tr_Debug;
    #region IRecycled 成员

    public void DoReset()
    {
    }

    /// <summary>
    /// Destroys only this component, not the GameObject it is attached to.
    /// </summary>
    public void DoClear()
    {
        UnityEngine.Object.Destroy(this);
    }
    #endregion



    /********************事件触发函数*/
    protected void OnEvent(GameObject triggerObj, byte triggertype)
    {
        // Triggers on inactive objects report nothing.
        if (!gameObject.activeSelf)
            return;
        if (triggerObj != null && gameObject.CompareTag("TR_NPC"))
        {
            // Uses the triggering object's own height, so it turns to face this NPC horizontally
            // without tilting.
            Vector3 lookAtPos = new Vector3(gameObject.transform.position.x, triggerObj.transform.position.y, gameObject.transform.position.z);
            triggerObj.transform.LookAt(lookAtPos);            
            if (triggerKind == 1)
            {                
                NpcDataEx npc =MonoSingleton<NpcManager>.Inst.GetNpc(index);
                if (npc != null)
                {
                    if (npc.GrowData.BattleMode != 3)
                    {
                        // The NPC likewise turns toward the triggering object on its own height;
                        // NPCs with BattleMode 3 keep their facing.
                        lookAtPos = new Vector3(triggerObj.transform.position.x, gameObject.transform.position.y, triggerObj.transform.position.z);
                        gameObject.transform.LookAt(lookAtPos);
                    }
                }
            }
        }
        
        Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(triggerObj, EventID, triggerKind, triggertype,index);
    }


    /********************类静态成员*/
    public static bool AddTrigger(GameObject Obj, int EventID, out TSMTrigger trigger, NpcDataEx npc=null, TSMTriggerType type = default(TSMTriggerType))
    {
        // No explicit type means the trigger type comes from the event table entry for EventID.
        if (type == default(TSMTriggerType))
        {
            type = EnumUtil.ToEnum<TSMTriggerType>(Singleton<GData>.Inst.GetEvent(EventID).TriggerType);
        }
        if (npc != null)
        {
            // World-boss NPCs override any other type. The tr_WorldBoss case needs a non-null npc
            // to read SceneData.Index.
            if (npc.GrowData.NpcMode == ENpcMode.WorldBoss_Npc)//世界Boss
            {
                type = TSMTriggerType.tr_WorldBoss;
            }
        }
        //添加指定事件触发类
        trigger = null;
        // Each case adds the subclass component through CommonTool and sets its fields, then
        // returns true. World-boss and picking triggers get EventID 0, because their subclasses
        // act directly instead of through the event manager.
        switch (type)
        {
            case TSMTriggerType.tr_Collider:			//碰撞触发
                trigger = CommonTool.AddMissingComponent<ColliderEventTrigger>(Obj);
                trigger.EventID = EventID;
                trigger.triggerType = TSMTriggerType.tr_Collider;
                return true;
            case TSMTriggerType.tr_InPut:				//鼠标触发
                trigger = CommonTool.AddMissingComponent<InputEventTrigger>(Obj);
                trigger.EventID = EventID; ;
                trigger.triggerType = TSMTriggerType.tr_InPut;
                return true;
            case TSMTriggerType.tr_Dead:				//死亡触发
                trigger = CommonTool.AddMissingComponent<DeadEventTrigger>(Obj);
                trigger.EventID = EventID;
                trigger.triggerType = TSMTriggerType.tr_Dead;
                return true;
            case TSMTriggerType.tr_WorldBoss:			//世界Boss触发
                {
                    WorldBossTrigger triggerskill = CommonTool.AddMissingComponent<WorldBossTrigger>(Obj);
                    triggerskill.triggerType = TSMTriggerType.tr_WorldBoss;
                    triggerskill.EventID = 0;
                    triggerskill.index = npc.SceneData.Index;
                    trigger = triggerskill;
                    return true;
                }
            case TSMTriggerType.tr_Picking:				//采集类型触发
                {
                    PickingTrigger triggerPicking = CommonTool.AddMissingComponent<PickingTrigger>(Obj);
                    triggerPicking.triggerType = TSMTriggerType.tr_Picking;
                    triggerPicking.EventID = 0;
                    trigger = triggerPicking;
                    return true;
                }
        }
        // Any other type adds nothing and leaves trigger null.
        return false;
    }
}
