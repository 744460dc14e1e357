/*
 * Keeps the scene's NPCs in a dictionary keyed by scene index and routes NPC commands to the
 * matching NpcDataEx: move, appear, state, dialogue and map direction. A scene's NPCs arrive as
 * one batch through the array AddNpc, which counts the NPCs whose models are expected. Each
 * finished model comes back through AfterCreateRole, and when that count reaches zero the manager
 * notifies EnterScene through NotifyManager. An ExitScene notification resets the received flag,
 * so isLoading stays true until the next batch. CheckNpcSeeFlag sets each NPC's visibility from
 * its mode and see flag, and the minimap reads icons, colors and sort orders from
 * GetAllLocalMapNpc and GetLocalMapNpc.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MyIails;

public class NpcManager : MonoSingleton<NpcManager>, IWatcher<ESceneStatus>
{
    /// <summary>
    /// Number of follow-passenger builds requested by CreateFollowNpc that have not yet reached
    /// EndCreateFollowPlayer.
    /// </summary>
    public int FollowNpcCount = 0;
    /// <summary>
    /// NPC models still expected from the current batch. It is -1 until the first batch, reset to 0
    /// and recounted by the array AddNpc, and decremented only while above zero.
    /// </summary>
    private int mLoadNpcCount = -1;
    public bool isReleaseModel
    {
        // When true, the array AddNpc leaves NPCs that start invisible out of the load count.
        get { return Main.ReleaseNpc; }
    }Dictionary<ushort, NpcDataEx> NpcDic;
    /// <summary>
    /// One notification object shared by SetMapNpcActive and NpcChangeDirection, each of which
    /// clears it before filling it. The flag records whether a batch has arrived since the last
    /// ExitScene.
    /// </summary>
    sNpcNotify npcNotify = new sNpcNotify();private bool mIsReceiveLoadNpc;
    public override string ResName
    {
        get
        {
            return "NpcManager";
        }
    }

    public bool isLoading
    {
        get
        {
            // The initial -1 and a count of 0 both mean nothing is outstanding, so before the
            // first batch only the flag keeps this true.
            return !mIsReceiveLoadNpc || mLoadNpcCount > 0;
        }
    }

    /// <summary>
    /// Builds NPC role models asynchronously and hands each result to AfterCreateRole.
    /// </summary>
    NpcGetterManager mRoleGetter;
    private void Awake()
    {
        mRoleGetter = new NpcGetterManager(AfterCreateRole);
    }

    void Start()
    {
        npcNotify.Clear();
        // The dictionary and map list are created here, so methods that use them without a null
        // check need Start to have run.
        NpcDic = new Dictionary<ushort, NpcDataEx>();
        mMapnpcList = new List<sMapNpc>();
        Singleton<NotifyManager>.Inst.Register(this);
    }

    public void AfterCreateRole(NpcGetter getter)
    {
        // Read before decrementing, because after the last decrement the count is 0 and can no
        // longer tell a tracked request from an untracked one. Example: with a count of 2, two
        // callbacks leave 1 then 0.
        bool isCounted = mLoadNpcCount > 0;
        if (isCounted)
        {
            --mLoadNpcCount;
        }
        // Failures while attaching or returning the model are logged and swallowed, so the
        // EnterScene check below still runs.
        try
        {
            if (getter.Npc == null)
            {
                // No NPC data is waiting for this model, so it goes back to the role factory.
                MonoSingleton<RoleFactory>.Inst.Return(getter);
            }
            else
            {
                getter.Npc.AttachToRole(getter);
            }
        }
        catch (System.Exception ex)
        {
            D.error("AfterCreateNpc raise an Exception: " + ex.Message);
        }
        // Only a counted request checks this, so the request that brings the count to 0 is the one
        // that announces scene entry.
        if (isCounted && !this.isLoading)
        {
            Singleton<NotifyManager>.Inst.Notify(ESceneStatus.EnterScene);
        }
    }

    protected override void OnDestroyInst()
    {
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister(this);
        }
        NpcDic.Clear();
    }

    public void SetMapNpcActive(NpcDataEx npc, bool isActive)
    {
        // Clears the shared notification first so fields from an earlier notification do not carry
        // over.
        npcNotify.Clear();
        npcNotify.isActive = isActive;
        npcNotify.npckind = (byte)EMapNotify.NPC;
        npcNotify.sceneIndex = npc.SceneData.Index;
        npcNotify.direction = npc.Direction;
        Singleton<NotifyManager>.Inst.Notify(npcNotify);
    }

    public void AddNpc(ushort index)
    {
        // Index 0 and indices already present are rejected with an error log rather than an
        // exception.
        if (index == 0)
        {
            D.error("Add Npc index is 0");
            return;
        }
        if (NpcDic.ContainsKey(index))
        {
            D.error("Npc index is Duplicate");
            return;
        }
        NpcDataEx data = new NpcDataEx(index);
        NpcDic.Add(index, data);
        CheckNpcSeeFlag(index);
    }

    public NpcDataEx AddNpc(sSceneNpc scenedata, uint hp = 0, uint maxhp = 0)
    {
        NpcDataEx data = new NpcDataEx(ref scenedata);
        // Unlike the ushort overload, there is no duplicate check here; Dictionary.Add throws
        // ArgumentException for an index already present.
        NpcDic.Add(scenedata.Index, data);
        data.SceneHp = hp;
        data.SceneMaxHp = maxhp;
        CheckNpcSeeFlag(data.SceneData.Index);
        return data;
    }

    public void AddNpc(sSceneNpc[] npcAy)
    {
        // Marks the batch as received and restarts the count before anything is added, so
        // isLoading reflects only this batch.
        mIsReceiveLoadNpc = true;
        mLoadNpcCount = 0;
        if (npcAy == null || npcAy.Length == 0)
        {
            // With no NPCs there is no model to wait for, so scene entry is announced immediately.
            Singleton<NotifyManager>.Inst.Notify(ESceneStatus.EnterScene);
            return;
        }
        NpcDataEx npc = null;
        for (int i = 0; i < npcAy.Length; i++)
        {
            npc = AddNpc(npcAy[i]);
            // In release mode an NPC that starts invisible is not counted. Example: three NPCs
            // with one invisible give a count of 2.
            if (isReleaseModel && !npc.Visible)
            {
                continue;
            }
            mLoadNpcCount++;
        }
    }

    public void CreateRole(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, NpcDataEx npc)
    {
        // Passes the NPC data through the getter so AfterCreateRole can attach the built model to
        // it.
        mRoleGetter.CreateRole(eCreateType.NPC, appr, pos, rot, defaultVisible, null, npc);
    }

    public void ClearAllNpc()
    {
        // Pending builds are cleared before the NPCs are, and any NPC following the player is
        // dismissed.
        mRoleGetter.Clear();
        NpcStopFollowPlayer();
        if (NpcDic == null)
        {
            return;
        }
        // Keys are copied so the dictionary is not enumerated while entries are cleared; a failure
        // in one NPC's Clear is logged and the loop continues.
        ushort[] keys = NpcDic.Keys.ToArray();
        for (uint i = 0; i < keys.Length; i++)
        {
            try
            {
                NpcDic[keys[i]].Clear();
            }
            catch (System.Exception ex)
            {
                D.log(ex.Message);
            }
        }
        NpcDic.Clear();
    }

    public void NpcMove(ushort index, float x, float y)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            // Server coordinates map to the ground plane: x stays x, y becomes z, and height is 0.
            // Example: (3, 5) gives (3, 0, 5).
            temp.Move(new Vector3(x, 0, y));
        }
    }

    public void NpcChase(ushort index, GameObject Target)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            temp.ChaseTaget(Target);
        }
    }

    public void NpcAppear(ushort index, float x, float y)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            temp.Position = new Vector3(x, 0f, y);
            temp.Visible = true;
        }
    }

    public void NpcDisappear(ushort index)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            temp.Visible = false;
        }
    }

    public void NpcInvisible(ushort index)
    {
        // Same effect as NpcDisappear.
        NpcDisappear(index);
    }

    public void NpcVisible(ushort index)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            temp.Visible = true;
        }
    }

    private void CheckNpcSeeFlag(ushort index)
    {
        NpcDataEx temp = null;
        Vector2 vec = Vector2.zero;
        ESeeFlagStatus state = ESeeFlagStatus.None;
        if (NpcDic.TryGetValue(index, out temp))
        {
            // The see flag is read for every NPC, but its status only decides visibility for modes
            // not caught by the first two branches.
            state = temp.CheckSeeFlag(out vec);
            // Boss NPCs keep their current visibility whatever the see flag says; the value is
            // assigned back to itself.
            if (temp.GrowData.NpcMode == ENpcMode.AreaBoss_Npc ||
                temp.GrowData.NpcMode == ENpcMode.WorldBoss_Npc ||
                temp.GrowData.NpcMode == ENpcMode.PhantomBoss_Npc)
            {
                temp.Visible = temp.Visible;
            }
            else if (temp.GrowData.NpcMode == ENpcMode.Statue_Npc)
            {
                // Statues are placed at the see-flag position and always hidden.
                temp.Position = new Vector3(vec.x, 0f, vec.y);
                temp.Visible = false;
            }
            else if (state == ESeeFlagStatus.None)
            {
                temp.Visible = temp.Visible;
            }
            else if (state == ESeeFlagStatus.Disable)
            {
                temp.Visible = false;
            }
            else
            {
                // Any status other than None or Disable shows the NPC; only Enable also moves it
                // to the see-flag position.
                if (state == ESeeFlagStatus.Enable)
                {
                    temp.Position = new Vector3(vec.x, 0f, vec.y);
                }
                temp.Visible = true;
            }
        }
    }

    public void NpcEnterBattle(NpcDataEx npc, GameObject Target)
    {
        // Only an NPC engaging the local player's own object sends a battle request; the NPC
        // returns to Idle in every case.
        if (Target == MonoSingleton<PlayerManager>.Inst.Self.gameObject)
        {
            sClientGrow growdata = npc.GrowData;
            switch (growdata.NpcMode)
            {
                case ENpcMode.WorldBoss_Npc:
                    {
                        // World bosses send their scene index; every other mode sends the fixed
                        // battle id.
                        MonoSingleton<BattleSys>.Inst.SendWorldBossBattle(npc.SceneData.Index);
                    }
                    break;
                default:
                    {
                        MonoSingleton<BattleSys>.Inst.SendBattleStart(101011);
                    }
                    break;
            }
        }
        npc.State = ENpcState.Idle;
    }

    public void NpcFaceTo(ushort index, int angle)
    {
        if (NpcDic.ContainsKey(index))
        {
            NpcDic[index].FaceTo(angle);
        }
    }

    public void NpcChangeDirectionForMode(ENpcMode mode)
    {
        NpcDataEx[] array = NpcDic.Values.ToArray();
        for (int i = 0; i < array.Length; i++)
        {
            D.log(string.Format("{0}__{1}", array[i].Name, array[i].GrowData.NpcMode));
            // Matching NPCs get the same mission update that NpcEnterShow applies to all NPCs.
            if (array[i].GrowData.NpcMode == mode)
            {
                array[i].UpdateMission(false, true, EMissionHUD.Empty);
            }
        }
    }

    public void NpcChangeDirection(ushort index, EMissionHUD direction)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            // The HUD is updated before the minimap is told, and the notification carries the
            // NPC's current visibility.
            temp.UpdateMission(true, false, direction);
            //通知小地圖該NPC方位改變
            npcNotify.Clear();
            npcNotify.npckind = (byte)EMapNotify.NPC;
            npcNotify.sceneIndex = temp.SceneData.Index;
            npcNotify.direction = direction;
            npcNotify.isActive = temp.Visible;
            Singleton<NotifyManager>.Inst.Notify(npcNotify);
        }
    }

    public void NpcTrigInputEvent(ushort index)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            temp.TrigInput();
        }
    }

    public void NpcBubbleTalk(ushort index, string text, int seconds, int delay = 0)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            temp.BubbleTalk(text, seconds);
        }
    }

    public void NpcPlayAnimator(ushort index, int value)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            temp.PlayAnimator(value);
        }
    }

    public NpcDataEx GetNpc(ushort index)
    {
        if (NpcDic != null && NpcDic.ContainsKey(index))
        {
            return NpcDic[index];
        }
        return null;
    }

    /// <summary>
    /// 讓NPC開始跟隨該玩家
    /// </summary>
    /// <param name="index"></param>
    public void NpcFollowPlayer(ushort index)
    {
        // Building the follower is asynchronous; EndCreateFollowPlayer finishes it once the
        // passenger model exists.
        CreateFollowNpc(index, EPassengerType.Npc, EndCreateFollowPlayer);
    }


    public void NpcStopFollowPlayer()
    {
        // The local player acts as the train. Only its current NPC-type passenger is taken off and
        // handed back to PassengerManager.
        ITrain train = MonoSingleton<PlayerManager>.Inst.Self;
        IPassenger oldNpc = train.GetPassenger(EPassengerType.Npc);
        if (oldNpc != null)
        {
            //刪除舊Npc
            train.GetOff(oldNpc);
            MonoSingleton<PassengerManager>.Inst.ReturnPassengers(oldNpc);
        }
    }
    /// <summary>
    /// 建立跟隨的乘客物件
    /// </summary>
    /// <param name="index"></param>
    /// <param name="type"></param>
    private void CreateFollowNpc(ushort index, EPassengerType type, System.Action<ITrain, Passenger> EndCallBack)
    {
        FollowNpcCount++;
        NpcDataEx npc = GetNpc(index);
        Appearance appr = new Appearance((uint)npc.SceneData.Index, npc.BasicData);
        appr.name = npc.Name;
        // The follower starts at the player's speed; Passenger keeps it matched to its target
        // afterwards.
        appr.moveSpeed = MonoSingleton<PlayerManager>.Inst.Self.Speed;
        MonoSingleton<PassengerManager>.Inst.AddPassenger(MonoSingleton<PlayerManager>.Inst.Self, appr, type, index, EndCallBack);
    }

    private void EndCreateFollowPlayer(ITrain train, Passenger passenger)
    {
        FollowNpcCount--;
        // The passenger's index is the NPC scene index passed in by CreateFollowNpc.
        NpcDataEx growdata = GetNpc((ushort)passenger.Index);
        RoleController role = passenger.GetRoleController();
        // ScalePercent is applied uniformly as a percentage: 150 gives a scale of 1.5 on every
        // axis.
        float scale = growdata.GrowData.ScalePercent / 100f;
        role.transform.localScale = new Vector3(scale, scale, scale);
        role.gameObject.name = GText.Get(growdata.GrowData.NpcNameID);
        role.gameObject.layer = (int)GFunction.eLayer.NPC;
    }

    public void NpcEnterShow()
    {
        NpcDataEx[] array = NpcDic.Values.ToArray();
        for (int i = 0; i < array.Length; i++)
        {
            array[i].UpdateMission(false, true, EMissionHUD.Empty);
        }
    }

    public void NpcLeaveShow()
    {
        NpcDataEx[] array = NpcDic.Values.ToArray();
        for (int i = 0; i < array.Length; i++)
        {
            // Passes each NPC's stored direction where NpcEnterShow passes Empty.
            array[i].UpdateMission(false, false, array[i].Direction);
        }
    }

    public void NpcSetState(ushort index, ENpcState state, bool isCheckSeeflag = false)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            temp.State = state;
            // With the flag set, an NPC going Idle moves to its see-flag position whatever status
            // the check returns.
            if (state == ENpcState.Idle && isCheckSeeflag)
            {
                Vector2 vec;
                temp.CheckSeeFlag(out vec);
                temp.Position = new Vector3(vec.x, 0f, vec.y);
                D.warn("npc同步刷新座標: " + temp.Name + "  X: " + vec.x + "  Y: " + vec.y);
            }
            else if (state == ENpcState.Disappear)
            {
                // Only a world boss is removed outright on Disappear: it is hidden on the minimap,
                // cleared and dropped from the dictionary, so later lookups by its index find
                // nothing.
                if (temp.GrowData.NpcMode == ENpcMode.WorldBoss_Npc)
                {
                    //世界BOSS結束畫面戰鬥後 排除不顯示
                    SetMapNpcActive(temp, false);
                    temp.Clear();
                    NpcDic.Remove(index);
                }
            }
        }
    }

    public void NpcChangeSceneHp(ushort index, uint hp)
    {
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(index, out temp))
        {
            temp.SceneHp = hp;
        }
    }


    /// <summary>
    /// 重新檢查所有NPC的可見狀態
    /// </summary>
    public void RefreshSeeFlag()
    {
        // Keys are copied before each NPC is checked again.
        ushort[] indexs = NpcDic.Keys.ToArray();
        for (int i = 0; i < indexs.Length; i++)
        {
            CheckNpcSeeFlag(indexs[i]);
        }
    }

    public string GetNpcShowSprite(NpcDataEx npc, out Color32 color)
    {
        // The default color is set first because the out parameter must be assigned on every path,
        // including the invisible one.
        color = (Color32)GColor.Game_Color_0;
        if (!npc.Visible)
        {
            // Invisible NPCs get an empty sprite name, which GetAllLocalMapNpc uses to skip them.
            return string.Empty;
        }
        // Mission NPCs show an icon and color chosen by their mission direction; every other mode
        // uses its mode icon.
        if (npc.GrowData.NpcMode == ENpcMode.Mission_Npc)
        {
            color = (Color32)GFunction.GetDirectionMapSpriteColor(npc.Direction);
            return GFunction.GetDirectionMapSpriteName(npc.Direction);
        }
        else
        {
            color = (Color32)GFunction.GetNpcModeMapSpriteColor(npc.GrowData.NpcMode);
            return GFunction.GetNpcModeMapSpriteName(npc.GrowData.NpcMode);
        }
    }

    public byte GetNpcSortOrder(NpcDataEx npc)
    {
        switch (npc.GrowData.NpcMode)
        {
            case ENpcMode.Mission_Npc:
                return (byte)EStagefitMapOrder.E_MissionNpc;
            case ENpcMode.Merchant_Npc:
                return (byte)EStagefitMapOrder.E_MerchantNpc;
            case ENpcMode.Activity_Npc:
                return (byte)EStagefitMapOrder.E_ActivityNpc;
            case ENpcMode.Trade_Npc:
                return (byte)EStagefitMapOrder.E_TradeNpc;
            case ENpcMode.BlackSmith_Npc:
                return (byte)EStagefitMapOrder.E_EquipLvUpNpc;
            case ENpcMode.Training_Npc:
                return (byte)EStagefitMapOrder.E_SpriteLvUpNpc;
            case ENpcMode.Govern_Npc:
                return (byte)EStagefitMapOrder.E_GovernNpc;
            case ENpcMode.ArmyGroup_Npc:
                return (byte)EStagefitMapOrder.E_ArmyGroupNpc;
            case ENpcMode.Sworn_Npc:
                return (byte)EStagefitMapOrder.E_SwornNpc;
            case ENpcMode.Practice_Npc:
                return (byte)EStagefitMapOrder.E_PracticeNpc;
            case ENpcMode.AreaBoss_Npc:
                return (byte)EStagefitMapOrder.E_AreaBossNpc;
            case ENpcMode.WorldBoss_Npc:
                return (byte)EStagefitMapOrder.E_WorldBossNpc;
            case ENpcMode.Statue_Npc:
                return (byte)EStagefitMapOrder.E_StatueNpc;
            case ENpcMode.ArmyStatue_Npc:
                return (byte)EStagefitMapOrder.E_ArmyStatueNpc;
            // Follow bosses reuse the practice NPC order.
            case ENpcMode.FollowBoss_Npc:
                return (byte)EStagefitMapOrder.E_PracticeNpc;
            // Phantom bosses reuse the area boss order.
            case ENpcMode.PhantomBoss_Npc:
                return (byte)EStagefitMapOrder.E_AreaBossNpc;
            // Modes not listed fall to the unknown order.
            default:
                return (byte)EStagefitMapOrder.E_Unknow;
        }
    }

    /// <summary>
    /// Reused by every GetAllLocalMapNpc call, so callers receive the same list instance and its
    /// contents are replaced on the next call.
    /// </summary>
    private List<sMapNpc> mMapnpcList;
    public List<sMapNpc> GetAllLocalMapNpc()
    {
        // The list is emptied even when null is returned below for an empty dictionary.
        mMapnpcList.Clear();
        if (NpcDic.Count == 0)
        {
            return null;
        }
        ushort[] index = NpcDic.Keys.ToArray();
        NpcDataEx temp = null;
        sMapNpc mNpc = new sMapNpc();
        for (int i = 0; i < index.Length; i++)
        {
            mNpc.Clear();
            temp = NpcDic[index[i]];
            mNpc.spriteName = string.Empty;
            if (temp.Visible)
            {
                mNpc.index = index[i];
                mNpc.pos = new Vector2(temp.Position.x, temp.Position.z);
                mNpc.spriteName = GetNpcShowSprite(temp, out mNpc.spriteColor);
                mNpc.sortOrder = GetNpcSortOrder(temp);
                mNpc.npckind = (byte)EMapNotify.NPC;
                mNpc.Name = temp.Name;
                // NPCs with no icon are left off the map.
                if (mNpc.spriteName == string.Empty)
                {
                    continue;
                }
                mMapnpcList.Add(mNpc);
            }
        }
        return mMapnpcList;
    }

    public sMapNpc GetLocalMapNpc(ushort sceneindex)
    {
        // An unknown index yields a default entry rather than null.
        sMapNpc mNpc = new sMapNpc();
        NpcDataEx temp = null;
        if (NpcDic.TryGetValue(sceneindex, out temp))
        {
            mNpc.index = sceneindex;
            mNpc.pos = new Vector2(temp.Position.x, temp.Position.z);
            mNpc.npckind = (byte)EMapNotify.NPC;
            mNpc.spriteName = GetNpcShowSprite(temp, out mNpc.spriteColor);
            mNpc.sortOrder = GetNpcSortOrder(temp);
            mNpc.Name = temp.Name;
        }
        return mNpc;
    }

    public void OnStateChange(ESceneStatus state)
    {
        if (state == ESceneStatus.ExitScene)
        {
            // After leaving a scene, isLoading is true again until the next batch arrives.
            mIsReceiveLoadNpc = false;
        }
    }

    public void ChangeNpcAppearance(ushort sceneindex, ushort warriorID, byte evoLv, string name)
    {
        NpcDataEx npcDataEx;
        if (NpcDic.TryGetValue(sceneindex, out npcDataEx))
        {
            // The appearance change runs as a coroutine, so it may finish after this call returns.
            CoroutineMgr.StartCoroutineEx(npcDataEx.ChangeAppearance(warriorID, evoLv, name));
        }
    }
}
