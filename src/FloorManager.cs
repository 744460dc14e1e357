using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// Keeps the floors (areas) of the scene by scene index: each is a trigger box over its floor-table
/// rectangle (LT..RB, in thousandths), and a floor with an event fires it when the local player
/// walks in (or when navigation arrives there). Floors with a map kind are marked on the local map.
/// </summary>
public class FloorManager : MonoSingleton<FloorManager>
{
    // Height of a floor's trigger box.
    private const float FLOOR_HEIGHT = 10f;

    private Dictionary<ushort, FloorData> mFloorDic = new Dictionary<ushort, FloorData>();
    private List<sMapNpc> mMapFloorList = new List<sMapNpc>();

    public override string ResName
    {
        get
        {
            return "FloorManager";
        }
    }

    public void LoadFloor(Dictionary<ushort, sFloor> floorDic)
    {
        ClearFloor();
        if (floorDic == null)
        {
            return;
        }
        foreach (KeyValuePair<ushort, sFloor> kv in floorDic)
        {
            AddFloor(kv.Value);
        }
    }

    private void AddFloor(sFloor data)
    {
        if (data.SceneIndex == 0 || mFloorDic.ContainsKey(data.SceneIndex))
        {
            return;
        }
        float left = Mathf.Min(data.LT.X, data.RB.X) / 1000f;
        float right = Mathf.Max(data.LT.X, data.RB.X) / 1000f;
        float bottom = Mathf.Min(data.LT.Y, data.RB.Y) / 1000f;
        float top = Mathf.Max(data.LT.Y, data.RB.Y) / 1000f;

        GameObject obj = new GameObject(string.Format("Floor_{0}", data.SceneIndex));
        obj.transform.SetParent(transform);
        obj.transform.position = new Vector3((left + right) * 0.5f, 0f, (bottom + top) * 0.5f);
        obj.layer = (int)GFunction.eLayer.NPC;

        BoxCollider box = obj.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(right - left, FLOOR_HEIGHT, top - bottom);
        box.center = new Vector3(0f, FLOOR_HEIGHT * 0.5f, 0f);

        FloorData floor = obj.AddComponent<FloorData>();
        floor.Data = data;

        if (data.EventID > 0 && data.isTrigger != 0)
        {
            TSMTrigger trigger;
            if (TSMTrigger.AddTrigger(obj, (int)data.EventID, out trigger, null, TSMTriggerType.tr_Collider))
            {
                trigger.triggerKind = (byte)EventTriggerKind.Scene;
                trigger.index = data.SceneIndex;
            }
        }
        obj.SetActive(data.defaultVisible != 0);
        mFloorDic.Add(data.SceneIndex, floor);
    }

    public void ClearFloor()
    {
        foreach (FloorData floor in mFloorDic.Values.ToArray())
        {
            if (floor != null)
            {
                Destroy(floor.gameObject);
            }
        }
        mFloorDic.Clear();
    }

    public FloorData GetFloor(ushort index)
    {
        FloorData floor;
        if (mFloorDic.TryGetValue(index, out floor))
        {
            return floor;
        }
        return null;
    }

    /// <summary>
    /// Fires the floor's event for the local player, as walking into it does.
    /// </summary>
    public void TrigColliderEvent(ushort index)
    {
        FloorData floor = GetFloor(index);
        if (floor == null)
        {
            return;
        }
        ColliderEventTrigger trigger = floor.GetComponent<ColliderEventTrigger>();
        GameObject self = MonoSingleton<PlayerManager>.Inst.Self.EventCollider;
        if (trigger != null && self != null)
        {
            trigger.OnEvent(self);
        }
    }

    /// <summary>
    /// The shown floors that have a map kind, as map marks. Like NpcManager's, the list is shared
    /// and rebuilt on every call, and null when the scene has no floors (the town map reads it
    /// unchecked: a scene with floors gives a list, empty when none is marked).
    /// </summary>
    public List<sMapNpc> GetAllLocalMapNpc()
    {
        mMapFloorList.Clear();
        sMapNpc mark = new sMapNpc();
        foreach (KeyValuePair<ushort, FloorData> kv in mFloorDic)
        {
            FloorData floor = kv.Value;
            if (floor == null || !floor.gameObject.activeSelf || floor.Data.MapShowKind == EFloorMapKind.None)
            {
                continue;
            }
            mark.Clear();
            mark.index = kv.Key;
            mark.pos = new Vector2(floor.transform.position.x, floor.transform.position.z);
            mark.spriteName = string.Format("Map_Floor_{0:00}", (int)floor.Data.MapShowKind);
            mark.spriteColor = (Color32)GColor.Game_Color_0;
            mark.npckind = (byte)EMapNotify.Floor;
            mark.Name = floor.Data.NameID > 0 ? GText.Get(floor.Data.NameID) : string.Empty;
            mMapFloorList.Add(mark);
        }
        return mFloorDic.Count > 0 ? mMapFloorList : null;
    }
}
