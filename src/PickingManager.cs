/*
 * Turns server picking entries into gatherable scene objects. PickingManager looks up each entry's
 * picking type and requests a model through its getter. In PickingGetterCallBack it adds a
 * PickingData component, a picking trigger and the NPC layer, then stores the object by scene
 * index. PickingData keeps the type and scene data and turns the body collider into a trigger. Its
 * TrigInput fires the picking event for the local player when the player is close enough. Removing
 * an entry hands its role back to the role factory.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ResourceManagement;
using MyIails;
using System.Linq;public class PickingData : MonoBehaviourEx, IRecycled
{
    /// <summary>
    /// Set by PickingGetterCallBack before Init, which reads its name.
    /// </summary>
    public RoleController roleControl;
    public sScenePicking SceneData;
    public TSMTrigger trigger;
    public sPickingType InfoData;
    private Collider mCol;

	public void Init(ref sPickingType Data,sScenePicking picking)
    {
        InfoData = Data;
        SceneData = picking;
        gameObject.tag = "TR_NPC";
        gameObject.name = roleControl.Name;
    }

    public void DoClear()
    {
        // Every TSMTrigger on the object is destroyed before the component removes itself.
        var tsmtrigger = gameObject.GetComponents<TSMTrigger>();
        if (tsmtrigger != null)
        {
            for (int i = 0; i < tsmtrigger.Length; i++)
            {
                Destroy(tsmtrigger[i]);
                tsmtrigger[i] = null;
            }
            tsmtrigger = null;
        }
        Destroy(this);
    }

    public void DoReset()
    {
    }

    public void SetActive(bool isActive)
    {
        roleControl.SetActive(isActive);
    }

    public void ReSetBasicData()
    {
        // Runs after the entry is stored. It replaces the creation-time height and radius of 1 and
        // 0.5 with 2 and 1, and marks the body collider as a trigger linked back to this role.
        mCol = roleControl.modelController.bodyController.CompleteBody.GetComponent<Collider>();
        mCol.tag = "TR_COLLIDER";
        mCol.isTrigger = true;
        roleControl.SetHeight(2f);
        roleControl.SetRadius(1.0f);
        RefOfRolecontroller refOfRolecontroller = mCol.gameObject.AddMissingComponent<RefOfRolecontroller>();
        refOfRolecontroller.SetHolder(roleControl, roleControl.GetComponent<ColliderEventTrigger>());
    }
    public bool TrigInput()
    {
        if (SceneData.Index > 0)
        {
            // The range is 0.5 plus the model radius but never under 2.5. Example: radius 3 gives
            // 3.5, and radius 1 gives 2.5.
            bool flag = Singleton<TSM_EventManager>.Inst.isTrigDistance(gameObject.transform.position, Mathf.Max(2.5f, 0.5f + roleControl.ModelRadius));
            if (flag == false)
            {
                return false;
            }
            // Returns true once in range even if the trigger is not a PickingTrigger and no event
            // fires.
            PickingTrigger pTrigger = trigger as PickingTrigger;
            if (pTrigger != null)
            {
                pTrigger.OnEvent(MonoSingleton<PlayerManager>.Inst.Self.gameObject);
            }
            return true;
        }
        return false;
    }
}

public class PickingManager : MonoSingleton<PickingManager>
{
    /// <summary>
    /// Created in Start and keyed by the picking's scene index.
    /// </summary>
    Dictionary<ushort, PickingData> PickingDic;
    private void Awake()
    {
        mRoleGetter = new PickingGetterManager(PickingGetterCallBack);
    }

    void Start()
    {
        PickingDic = new Dictionary<ushort, PickingData>();
    }
    protected override void OnDestroyInst()
    {
        PickingDic.Clear();
    }

    public override string ResName
    {
        get
        {
            return "PickingManager";
        }
    }

    public void SetPickingActive(ushort index, bool isActive)
    {
        if (PickingDic.ContainsKey(index))
        {
            PickingDic[index].SetActive(isActive);
        }
    }

    public void AddPicking(sScenePicking[] pickingAy)
    {
        for (int i = 0; i < pickingAy.Length; i++)
        {
            // Entries with index 0 or an unknown type are skipped by the single-entry AddPicking.
            AddPicking(pickingAy[i]);
        }
    }

    public void DelPicking(ushort index)
    {
        if (PickingDic.ContainsKey(index))
        {
            ClearRole(PickingDic[index].roleControl);
            PickingDic.Remove(index);
        }
    }

    public PickingData GetPicking(ushort index)
    {
        if (PickingDic.ContainsKey(index))
        {
            return PickingDic[index];
        }
        return null;
    }

    public void ClearAllPicking()
    {
        // Pending builds are cleared before the stored roles are returned, and the keys are copied
        // first.
        mRoleGetter.Clear();
        if (PickingDic == null)
        {
            return;
        }
        ushort[] tempArray = PickingDic.Keys.ToArray();
        for (uint i = 0; i < tempArray.Length; i++)
        {
            ClearRole(PickingDic[tempArray[i]].roleControl);
        }
        PickingDic.Clear();
    }

    public  void ClearRole(RoleController role)
    {
        MonoSingleton<RoleFactory>.Inst.Return(role);
    }

    public void PickingTrigInputEvent(ushort index)
    {
        PickingData temp = null;
        if (PickingDic.TryGetValue(index, out temp))
        {
            temp.TrigInput();
            return;
        }
        else
        {
            // An unknown index shows an area message instead of triggering.
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.TT_Area, GText.Get(21695));
        }
    }

    public void AddPicking(sScenePicking scenepicking)
    {
        if (scenepicking.Index == 0)
        {
            return;
        }
        sPickingType Type = Singleton<GData>.Inst.GetPicking(scenepicking.ID);
        // A type whose Index is 0 means no data exists for this ID, so it is logged and skipped.
        if (Type.Index == 0)
        {
            D.debug("ID_{0}的採集没有找到默认值", scenepicking.ID);
            return;
        }
        CreatePicking(Type, scenepicking);
    }

    public void CreatePicking(sPickingType data, sScenePicking scenedata)
    {
        // Server X and Y become X and Z on the ground plane.
        Vector3 pos = new Vector3(scenedata.X, 0, scenedata.Y);
        Quaternion rot = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        Appearance appr = new Appearance();
        appr.Id = scenedata.Index;
        appr.name = GText.Get(data.Name);
        appr.showID = data.Appear;
        appr.gender = EGender.OB;
        appr.height = 1.0f;
        appr.radius = 0.5f;
        // The picking type and scene data travel with the request and come back in
        // PickingGetterCallBack.
        mRoleGetter.CreateRole(eCreateType.Picking, appr, pos, rot, true,null, data, scenedata);
    }

    public void PickingGetterCallBack(PickingGetter getter)
    {
        // A second model for an index already stored is returned to the factory, and the first one
        // is kept.
        if (PickingDic.ContainsKey(getter.ScenePick.Index))
        {
            D.error("Pick Duplicate Index: " + getter.ScenePick.Index);
            MonoSingleton<RoleFactory>.Inst.Return(getter.Role);
            return;
        }
        RoleController roleControl = getter.Role;
        PickingData picking = roleControl.gameObject.AddComponent<PickingData>();
        picking.roleControl = roleControl;
        picking.Init(ref getter.PickType, getter.ScenePick);
        roleControl.gameObject.transform.localScale = new Vector3(1, 1, 1);

        roleControl.gameObject.layer = (int)GFunction.eLayer.NPC;
        roleControl.UpdateVisibleNotify();
        picking.trigger = null;
        // Trigger kind and index are set only when AddTrigger succeeds.
        if (TSMTrigger.AddTrigger(picking.gameObject, 0, out picking.trigger, null, TSMTriggerType.tr_Picking))
        {
            picking.trigger.triggerKind = TSM_EventClass.PICKING;
            picking.trigger.index = getter.ScenePick.Index;
        }
        AfterCreatePicking(picking);
    }    PickingGetterManager mRoleGetter;
    private void AfterCreatePicking(PickingData picking)
    {
        D.log("Add Picking : " + picking.SceneData.Index);
        // The duplicate check in PickingGetterCallBack runs before this Add.
        PickingDic.Add(picking.SceneData.Index, picking);
        picking.ReSetBasicData();
    }
}
