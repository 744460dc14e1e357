/*
 * Represents one player in the scene. It holds the role controller once one is attached, forwards
 * movement, appearance and visibility calls to it, and runs a train that carries this player's own
 * passenger plus up to two follow-warrior passengers built from appearance entries 1 and 2. In the
 * usual order, the object starts in Init, a BuildRoleControl variant asks PlayerManager for a
 * role, and AttatchToRole takes a role from a getter and builds the train and passenger.
 * CreateAllFollowWarrior then requests warriors, and each EndCreateFollowWarrior callback marks
 * its slot done, so ReCheckAprData can reconcile the slots and set Finish. Clear sets WaitToDel, a
 * status the setter never leaves. Most members do nothing, or return a default, while no role is
 * attached.
 */
using System;
using UnityEngine;
using MyIails;

public class PlayerData : ITrain
{
    private uint mManID;
    /// <summary>
    /// Only entries 1 and 2 are read as follow-warrior slots, and ReCheckAprData reads 1 up to
    /// Length-1. The loops that index 1 and 2 directly need an array of at least three entries.
    /// </summary>
    private sWarriorAppearanceData[] mAppearanceData;

    private RoleController mRoleController;

    /// <summary>
    /// Created in AttatchToRole and null before it. Members that touch it without a null check need
    /// a role to be attached first.
    /// </summary>
    private Train mTrain;

    private Passenger mPassenger;

    private EPlayerDataStatus mDataStatus;

    private bool mShowWarrior = true;

    /// <summary>
    /// A true value means slot 1 has no warrior creation pending. CreateFollowWarrior sets it false
    /// before its request, and EndCreateFollowWarrior sets it true again.
    /// </summary>
    private bool mFirstWarriorFin = true;
    private bool mSecondWarriorFin = true;

    /// <summary>
    /// A null Data leaves mAppearanceData null until SetAppearanceData is called.
    /// CreateAllFollowWarrior skips its work in that case.
    /// </summary>
    public PlayerData(uint manID, sWarriorAppearanceData[] Data)
    {
        this.mManID = manID;
        if (Data != null)
        {
            this.mAppearanceData = Data;
        }
        this.DataStatus = EPlayerDataStatus.Init;
    }

    public RoleController RoleController
    {
        get
        {
            return this.mRoleController;
        }
    }

    public EPlayerDataStatus DataStatus
    {
        get
        {
            return this.mDataStatus;
        }
        set
        {
            // Once the status is WaitToDel, every later assignment is dropped, so callbacks that
            // set LoadWarrior or Finish after Clear cannot bring the player back.
            if (this.mDataStatus != EPlayerDataStatus.WaitToDel)
                this.mDataStatus = value;
        }
    }

    public Passenger Passenger
    {
        get
        {
            return this.mPassenger;
        }
    }

    public bool isAttachToRole
    {
        get
        {
            return this.mRoleController != null;
        }
    }

    public bool isAttachToModel
    {
        get
        {
            return this.mRoleController != null && this.mRoleController.modelController != null;
        }
    }

    public bool isNavigation
    {
        get
        {
            return this.mRoleController != null && this.mRoleController.isNavigation;
        }
    }

    /// <summary>
    /// True while either follow-warrior slot is still waiting for its creation callback.
    /// ReCheckAprData waits on this before it reconciles.
    /// </summary>
    public bool ReLoadingAppr
    {
        get
        {
            return !(this.mFirstWarriorFin && this.mSecondWarriorFin);
        }
    }

    public uint ManID
    {
        get
        {
            return this.mManID;
        }
    }

    public ushort TitleID
    {
        get
        {
            // Reads through the role with no attach check, so it needs an attached role. Rotation
            // and the isGravity setter have the same requirement.
            return this.mRoleController.appearance.titleID;
        }
    }

    public bool Active
    {
        get
        {
            if (this.isAttachToRole)
                return this.mRoleController.gameObject.activeSelf;
            return false;
        }
        set
        {
            if (this.isAttachToRole)
            {
                this.mRoleController.SetActive(value);
                // The train's passengers are switched with the role, so follow warriors appear and
                // disappear together with their owner. This needs mTrain, which AttatchToRole
                // builds alongside the role.
                this.mTrain.PassengersActive(value);
            }
        }
    }

    public bool isMoving
    {
        get
        {
            if (!this.isAttachToRole)
                return false;
            return this.mRoleController.isMoving;
        }
    }

    public Vector3 Position
    {
        get
        {
            if (!this.isAttachToRole)
                return Vector3.zero;
            return this.mRoleController.position;
        }
        set
        {
            if (!this.isAttachToRole)
                return;
            // The position is run through GFunction.GetFloorPosition before it is assigned to the
            // transform.
            this.mRoleController.transform.position = GFunction.GetFloorPosition(value);
        }
    }

    public Vector3 Rotation
    {
        get
        {
            return this.mRoleController.localRotation.eulerAngles;
        }
        set
        {
            this.mRoleController.gameObject.transform.localRotation = Quaternion.Euler(value);
        }
    }

    public Appearance Appear
    {
        get
        {
            if (!this.isAttachToRole)
                return null;
            return this.mRoleController.appearance;
        }
    }

    public Transform transform
    {
        get
        {
            if (!this.isAttachToRole)
                return null;
            return this.mRoleController.transform;
        }
    }

    public GameObject gameObject
    {
        get
        {
            if (!this.isAttachToRole)
                return null;
            return this.mRoleController.gameObject;
        }
    }

    public float Speed
    {
        get
        {
            // Falls back to 8, the same base speed that ChangeSpeedPercent scales from.
            if (!this.isAttachToRole)
                return 8f;
            return this.mRoleController.Speed;
        }
    }

    public bool isGravity
    {
        get
        {
            if (!this.isAttachToRole)
                return false;
            return this.mRoleController.gravityActive;
        }
        set
        {
            this.mRoleController.gravityActive = value;
        }
    }

    public bool isCreatFollowWarrior
    {
        get
        {
            if (this.mTrain == null)
                return false;
            // True only when a train exists and it returns a SelfWarrior passenger for index -1,
            // which is also the default index that GetPassenger takes.
            return this.mTrain.GetPassenger(EPassengerType.SelfWarrior, -1) != null;
        }
    }

    public bool ShowWarrior
    {
        get
        {
            return this.mShowWarrior;
        }
        set
        {
            this.mShowWarrior = value;
        }
    }

    public ModelController ModelCtrl
    {
        get
        {
            if (!this.isAttachToModel)
                return null;
            return this.mRoleController.modelController;
        }
    }

    public GameObject EventCollider
    {
        get
        {
            if (!this.isAttachToRole)
                return null;
            return this.mRoleController.SelfEventCollider;
        }
    }

    public void SetRoleControle(RoleController role)
    {
        this.mRoleController = role;
    }

    public void SetAppearanceData(sWarriorAppearanceData[] Data)
    {
        this.mAppearanceData = Data;
    }

    /// <summary>
    /// The status is set first so that any warrior callback still in flight sees WaitToDel. The
    /// role is returned to RoleFactory and the reference is dropped last, so isAttachToRole is
    /// false afterwards. A later call skips the role steps.
    /// </summary>
    public void Clear()
    {
        this.DataStatus = EPlayerDataStatus.WaitToDel;
        if (this.mTrain != null)
            this.mTrain.Clear();
        if (this.mPassenger != null)
            MonoSingleton<PassengerManager>.Inst.ReturnPassengers((IPassenger)this.mPassenger);
        if (!this.isAttachToRole)
            return;
        this.mRoleController.StopMove();
        this.mRoleController.isNavigation = false;
        MonoSingleton<RoleFactory>.Inst.Return(this.mRoleController);
        this.mRoleController = (RoleController)null;
    }

    public void UpdateSpeed()
    {
        // The scene-speed state value and the mounts value are added together as a percent. For
        // example, 20 + 30 = 50 gives 8 × 1.5 = 12.
        int num = Singleton<GPlayerData>.Inst.GetStateValue(EStateValue.SceneSpeed) + Singleton<GPlayerData>.Inst.GetMountsValue();
        this.ChangeSpeedPercent(num);
        if (!this.isAttachToRole)
            return;
        // The passengers are given the role's resulting speed, so follow warriors keep pace with
        // it.
        this.mTrain.UpdatePassengerSpeed(this.mRoleController.Speed);
    }

    public void ChangeStatus(byte status)
    {
        if (this.mRoleController == null || this.mRoleController.modelController == null)
            return;
        this.mRoleController.modelController.ChangeStatus(status);
    }

    public void ChangeSpeedPercent(int percent)
    {
        if (!this.isAttachToRole)
            return;
        // Integer percent becomes a fraction, so 25 becomes 0.25.
        float num = (float)((double)percent / 100.0);
        // Base speed 8 is scaled and clamped to the range 4 to 12. For example, -60% gives 3.2,
        // which is raised to 4, and 100% gives 16, which is capped at 12. Percents outside -50 to
        // +50 therefore have no extra effect.
        float speed = Mathf.Clamp(8f * (1f + num), 4f, 12f);
        // When the clamped speed equals the current one, the method returns before the assignment
        // and the log line.
        if ((double)this.mRoleController.Speed == (double)speed)
            return;
        this.mRoleController.Speed = speed;
        D.warn(string.Format("Man: {0}, Speed: {1}", (object)this.mManID, (object)speed), new object[0]);
    }

    public void ChangeTitle(ushort titleID)
    {
        if (!this.isAttachToRole)
            return;
        this.mRoleController.UpdateTitle(titleID);
    }

    public void ChangeAppearance(sSceneMan sceneMan)
    {
        if (!this.isAttachToRole)
            return;
        // The appearance is built from the first warrior entry of the scene data, and its
        // evolution level is passed as EvoLv - 1. moveSpeed is reset to 8 here.
        Appearance appearance = new Appearance(sceneMan.ManID, Singleton<GData>.Inst.GetWarriorData(sceneMan.WarriorAppearance[0].WarriorID), (int)sceneMan.WarriorAppearance[0].EvoLv - 1);
        appearance.name = sceneMan.Name;
        appearance.guildName = sceneMan.GuildName;
        appearance.guildKind = sceneMan.GuildKind;
        appearance.moveSpeed = 8f;
        appearance.titleID = sceneMan.TitleID;
        // For the local player, the equip level comes from GPlayerData's man temp 0. Every other
        // player uses the value from the packet.
        appearance.equipLv = appearance.Id == Singleton<GPlayerData>.Inst.ManID ? Singleton<GPlayerData>.Inst.GetManTemp(0).EquipLv : sceneMan.WarriorAppearance[0].EquipLv;
        this.mRoleController.UpdateAppearance(appearance);
    }

    public void ChangeFollowWarriorAppr()
    {
        if (!this.isCreatFollowWarrior)
            return;
        // Only slots 1 and 2 are visited. This runs only when isCreatFollowWarrior found a warrior
        // on the train.
        for (byte passengerIndex = 1; (int)passengerIndex <= 2; ++passengerIndex)
        {
            // A WarriorID of 0 marks an empty slot, and that slot is skipped.
            if ((int)this.mAppearanceData[(int)passengerIndex].WarriorID != 0)
            {
                Appearance followAppearance = this.GetFollowAppearance(this.mAppearanceData[(int)passengerIndex]);
                Passenger passenger = this.mTrain.GetPassenger(EPassengerType.SelfWarrior, (int)passengerIndex) as Passenger;
                if (passenger != null)
                    passenger.UpdatePassenger(followAppearance);
            }
        }
    }

    public void CheckPlayerStay()
    {
        if (!this.isAttachToRole || !Singleton<MergeTerrainSys>.Inst.IsActive || MonoSingleton<SceneSys>.Inst.SceneKind != EScene.Outskirt)
            return;
    }

    public void Move(float x, float z, bool isLerp = false, bool isServerMove = false)
    {
        if (!this.isAttachToRole)
            return;
        // A role that is inactive in the hierarchy is placed directly at ground height 0 instead
        // of being moved.
        if (this.mRoleController.gameObject.activeInHierarchy)
        {
            Vector3 vector3_1 = new Vector3(x, 0f, z);
            Vector3 vector3_2 = new Vector3(this.mRoleController.position.x, 0.0f, this.mRoleController.position.z);
            if (isLerp)
                this.mRoleController.LerpMove(vector3_1, 0.8f, 2.5f);
            else if (isServerMove)
            {
                // The squared distance is compared with 100, which means 10 units. For example, a
                // move from (0,0) to (6,8) is exactly 10, so the role walks, while (6,9) is a
                // teleport.
                if ((double)(vector3_1 - vector3_2).sqrMagnitude > (double)Mathf.Pow(10f, 2f))
                {
                    PlayerData teamLeader = Singleton<TeamMemberSys>.Inst.TeamLeader;
                    // The teleport is forced for the local player and for the team leader. This
                    // value reaches Teleport as isCheckBlock, so the map block is rebuilt around
                    // the new position.
                    bool forceMove = this == MonoSingleton<PlayerManager>.Inst.Self || teamLeader != null && teamLeader.ManID == this.ManID;
                    this.Teleport(vector3_1.x, vector3_1.z, uint.MaxValue, EObjectTeleport.None, forceMove);
                }
                else
                    this.mRoleController.MoveToPosition(vector3_1, !isServerMove, isServerMove);
            }
            else
                this.mRoleController.MoveToPosition(vector3_1, !isServerMove, isServerMove);
        }
        else
            this.mRoleController.transform.position = new Vector3(x, 0.0f, z);
        this.CheckPlayerStay();
    }

    public void MoveToTarget(ushort TargetSceneID, Vector3 TargetPosition, float distToTarget = 0, Action<bool> EndCallBack = null)
    {
        if (!this.isAttachToRole)
            return;
        this.mRoleController.MoveToTarget(TargetSceneID, TargetPosition, distToTarget, EndCallBack);
    }

    public void MoveToDirection(Vector3 direction)
    {
        if (!this.isAttachToRole)
            return;
        this.mRoleController.MoveToDirection(direction);
    }

    public void Teleport(float x, float z, uint Face = 0xFFFFFFFF, EObjectTeleport tpkind = EObjectTeleport.None, bool isCheckBlock = false)
    {
        if (!this.isAttachToRole)
            return;
        // The target is flattened to y 0. When isCheckBlock is set, the current map block is
        // rebuilt around the role's resulting position.
        this.mRoleController.TeleportToPosition(new Vector3(x, 0f, z), tpkind, Face);
        if (isCheckBlock)
            Singleton<MergeTerrainSys>.Inst.BuildCurrentMapBlock(MonoSingleton<SceneSys>.Inst.SceneInfo, this.mRoleController.position);
        this.CheckPlayerStay();
    }

    public void StopMove()
    {
        if (!this.isAttachToRole)
            return;
        this.mRoleController.StopMove();
    }

    public void StopNavigation()
    {
        if (!this.isAttachToRole)
            return;
        this.mRoleController.isNavigation = false;
    }

    public void FaceTo(ushort degree)
    {
        if (!this.isAttachToRole)
            return;
        this.mRoleController.FaceTo(degree);
    }

    public void BubbleTalk(string text, float seconds, EBubbleTalkKind bubblekind = EBubbleTalkKind.Basic)
    {
        if (!this.isAttachToRole)
            return;
        this.mRoleController.BubbleTalk(text, seconds, bubblekind);
    }

    public void PlayAnimator(EPlayAniType type)
    {
        if (!this.isAttachToModel)
            return;
        this.mRoleController.modelController.PlayAnimator(type);
    }

    public bool isUpdateModelEnd()
    {
        return this.isAttachToModel && this.mRoleController.modelController.isUpdateBodyEnd;
    }

    public void AttatchToRole(PlayerGetter getter)
    {
        // A role that is already attached is kept; the role from the getter is returned to the
        // factory and the attach stops here.
        if (this.mRoleController != null)
        {
            D.error("Rolecontroller has built: " + this.mRoleController.Name, new object[0]);
            if (getter.Role != null)
                MonoSingleton<RoleFactory>.Inst.Return(getter.Role);
            return;
        }
        // The getter's role is taken without a null check. Every branch below dereferences it.
        this.mRoleController = getter.Role;
        // In the new-hand branch the role is always activated. The local player's follow warriors
        // are created only outside team dungeons and when isBeTrain is false, and other players
        // get them based on ShowWarrior.
        if (getter.IsNewHand)
        {
            if (this.mRoleController.isPlayer)
            {
                // The self event collider is a kinematic, gravity-free trigger capsule 3 high,
                // radius 0.7 and centred 1.5 up, so it spans from the role's origin up to height
                // 3. It is tagged so that other triggers can recognise the local player.
                GameObject eventGameObj = new GameObject();
                CommonTool.AddMissingComponent<Rigidbody>(eventGameObj);
                eventGameObj.GetComponent<Rigidbody>().useGravity = false;
                eventGameObj.GetComponent<Rigidbody>().isKinematic = true;
                CapsuleCollider collider = CommonTool.AddMissingComponent<CapsuleCollider>(eventGameObj);
                eventGameObj.transform.SetParent(this.mRoleController.transform);
                eventGameObj.tag = "TR_SELFPLAYER";
                eventGameObj.name = "SelfEventCollider";
                eventGameObj.transform.localPosition = Vector3.zero;
                collider.isTrigger = true;
                collider.height = 3f;
                collider.radius = 0.7f;
                collider.center = new Vector3(0.0f, 1.5f, 0.0f);
                this.mRoleController.SelfEventCollider = eventGameObj;
                // An existing NearNpcDetecter child is reused if one is found. Otherwise a new
                // object is created and re-parented to the role.
                GameObject gameObj = GameObjectUtil.FindChildGameObjectByName(this.mRoleController.gameObject, "NearNpcDetecter");
                if (gameObj == null)
                    gameObj = new GameObject();
                collider = CommonTool.AddMissingComponent<CapsuleCollider>(gameObj);
                gameObj.transform.SetParent(this.mRoleController.transform);
                gameObj.name = "NearNpcDetecter";
                gameObj.transform.localPosition = Vector3.zero;
                collider.isTrigger = true;
                // In Unity, a capsule whose height is below twice its radius acts as a sphere.
                // This gives a sphere of radius 4.5 centred 4.5 up.
                collider.height = 0.0f;
                collider.radius = 4.5f;
                collider.center = new Vector3(0.0f, 4.5f, 0.0f);
                this.mRoleController.NpcDetecter = gameObj.AddComponent<RoleDetectNpc>();
            }
            this.mRoleController.SetActive(true);
            this.mRoleController.gameObject.layer = 9;
            // The train is built around the role using the role's radius.
            this.mTrain = new Train(this.mRoleController, this.mRoleController.radius);
            // This reads the role's gameObject, so the Passenger component goes on the role object
            // and is registered with PassengerManager as a TeamFightPlayer passenger.
            this.mPassenger = this.gameObject.AddComponent<Passenger>();
            this.mPassenger.SetPassenger(EPassengerType.TeamFightPlayer, this.mRoleController, -1);
            MonoSingleton<PassengerManager>.Inst.Register((IPassenger)this.mPassenger);
            // Only the local player's own passenger is unhidden here.
            if ((int)this.ManID == (int)Singleton<GPlayerData>.Inst.ManID)
                this.mPassenger.Hide = false;
            if ((int)this.mRoleController.roleId == (int)Singleton<GPlayerData>.Inst.ManID)
            {
                if (!MonoSingleton<DungeonSys>.Inst.IsTeamDungeon && !Singleton<TeamMemberSys>.Inst.isBeTrain)
                    this.CreateAllFollowWarrior();
                MonoSingleton<PlayerManager>.Inst.AfterCreateMainRole(this);
            }
            else if (this.ShowWarrior)
                this.CreateAllFollowWarrior();
            this.mRoleController.UpdateVisibleNotify();
            this.mRoleController.hudController.UpdateTitle(getter.Appearance.titleID, true);
            this.mRoleController.Name = getter.Appearance.name;
            this.mRoleController.GuildName = getter.Appearance.guildName;
        }
        else
        {
            // The normal branch uses the same collider setup, but visibility comes from
            // getter.DefaultVisible, and the HUD and name are set before the train is built.
            if (this.mRoleController.isPlayer)
            {
                GameObject gameObject1 = new GameObject();
                CommonTool.AddMissingComponent<Rigidbody>(gameObject1);
                gameObject1.GetComponent<Rigidbody>().useGravity = false;
                gameObject1.GetComponent<Rigidbody>().isKinematic = true;
                CapsuleCollider component = CommonTool.AddMissingComponent<CapsuleCollider>(gameObject1);
                gameObject1.transform.SetParent(this.mRoleController.transform);
                gameObject1.tag = "TR_SELFPLAYER";
                gameObject1.name = "SelfEventCollider";
                gameObject1.transform.localPosition = Vector3.zero;
                component.isTrigger = true;
                component.height = 3f;
                component.radius = 0.7f;
                component.center = new Vector3(0.0f, 1.5f, 0.0f);
                this.mRoleController.SelfEventCollider = gameObject1;
                GameObject gameObject2 = GameObjectUtil.FindChildGameObjectByName(this.mRoleController.gameObject, "NearNpcDetecter");
                if (gameObject2 == null)
                    gameObject2 = new GameObject();
                component = CommonTool.AddMissingComponent<CapsuleCollider>(gameObject2);
                gameObject2.transform.SetParent(this.mRoleController.transform);
                gameObject2.name = "NearNpcDetecter";
                gameObject2.transform.localPosition = Vector3.zero;
                component.isTrigger = true;
                component.height = 0.0f;
                component.radius = 4.5f;
                component.center = new Vector3(0.0f, 4.5f, 0.0f);
                this.mRoleController.NpcDetecter = gameObject2.AddComponent<RoleDetectNpc>();
            }
            this.mRoleController.SetActive(getter.DefaultVisible);
            this.mRoleController.gameObject.layer = 9;
            this.mRoleController.UpdateVisibleNotify();
            this.mRoleController.hudController.UpdateTitle(getter.Appearance.titleID, true);
            this.mRoleController.Name = getter.Appearance.name;
            this.mRoleController.GuildName = getter.Appearance.guildName;
            if (MonoSingleton<SceneSys>.Inst.SceneKind == EScene.Outskirt)
                this.CheckPlayerStay();
            this.mTrain = new Train(this.mRoleController, this.mRoleController.radius);
            this.mPassenger = this.gameObject.AddComponent<Passenger>();
            this.mPassenger.SetPassenger(EPassengerType.TeamFightPlayer, this.mRoleController, -1);
            MonoSingleton<PassengerManager>.Inst.Register((IPassenger)this.mPassenger);
            if ((int)this.ManID == (int)Singleton<GPlayerData>.Inst.ManID)
                this.mPassenger.Hide = false;
            // The main-role hook runs for the local player's role. Follow-warrior creation below
            // is decided only by ShowWarrior in this branch.
            if ((int)this.mRoleController.roleId == (int)Singleton<GPlayerData>.Inst.ManID)
                MonoSingleton<PlayerManager>.Inst.AfterCreateMainRole(this);
            if (this.ShowWarrior)
                this.CreateAllFollowWarrior();
            else
                this.CheckScenesSimpleData();
        }
    }

    public void BuildRoleControl(sSceneMan sceneMan)
    {
        // The status moves to LoadSelfRole before the role request is made.
        this.DataStatus = EPlayerDataStatus.LoadSelfRole;
        Appearance appearance = new Appearance(sceneMan.ManID, Singleton<GData>.Inst.GetWarriorData(sceneMan.WarriorAppearance[0].WarriorID), (int)sceneMan.WarriorAppearance[0].EvoLv - 1);
        appearance.name = sceneMan.Name;
        appearance.guildName = sceneMan.GuildName;
        appearance.guildKind = sceneMan.GuildKind;
        appearance.guildID = sceneMan.GuildID;
        appearance.moveSpeed = 8f;
        appearance.titleID = sceneMan.TitleID;
        appearance.equipLv = appearance.Id == Singleton<GPlayerData>.Inst.ManID ? Singleton<GPlayerData>.Inst.GetManTemp(0).EquipLv : sceneMan.WarriorAppearance[0].EquipLv;
        // CheckRoleShowID receives the appearance by ref and may replace it before the role is
        // created.
        MonoSingleton<SceneSys>.Inst.CheckRoleShowID(ref appearance);
        // The role is placed at the scene data's X and Z with y set to 0.
        MonoSingleton<PlayerManager>.Inst.CreateRole(appearance, new Vector3(sceneMan.X, 0.0f, sceneMan.Z), new Quaternion(), true, false, appearance.Id);
    }

    public void BuildRoleControl(Appearance appr, Vector3 pos)
    {
        // This overload leaves the status unchanged and skips CheckRoleShowID.
        MonoSingleton<PlayerManager>.Inst.CreateRole(appr, pos, new Quaternion(), true, false, appr.Id);
    }

    public void BuildNewHandRoleControl(sSceneMan sceneMan)
    {
        Appearance appearance = new Appearance(sceneMan.ManID, Singleton<GData>.Inst.GetWarriorData(sceneMan.WarriorAppearance[0].WarriorID), (int)sceneMan.WarriorAppearance[0].EvoLv - 1);
        appearance.name = sceneMan.Name;
        appearance.guildName = sceneMan.GuildName;
        appearance.guildKind = sceneMan.GuildKind;
        appearance.moveSpeed = 8f;
        appearance.titleID = sceneMan.TitleID;
        // The position and rotation come from NewHandBattle instead of the scene data. The two
        // bool flags are the reverse of those in BuildRoleControl, and equipLv and guildID are not
        // set.
        MonoSingleton<PlayerManager>.Inst.CreateRole(appearance, NewHandBattle.BornPosition, Quaternion.Euler(NewHandBattle.BornRotation), false, true, sceneMan.ManID);
    }

    public bool TrigInput(float distance)
    {
        if (this.mRoleController == null)
            return false;
        // This applies only in a PK scene, when this role is within the given distance of the
        // local player.
        if (GFunction.isInDistance(MonoSingleton<PlayerManager>.Inst.Self.Position, this.mRoleController.position, distance) && MonoSingleton<SceneSys>.Inst.isPKscene)
        {
            if (!GFunction.CheckIsEnemy(ESelectRoleKind.Player, this.mRoleController))
                return false;
            SimpleTeamData data = Singleton<TeamMemberSys>.Inst.GetSimpleTeamMenuData(this.mManID);
            // When CaptainID is zero, this player's own ID is sent. Otherwise the team captain's
            // ID is sent.
            if ((int)data.CaptainID == 0)
                TPacket.PushDWord(this.mManID);
            else
                TPacket.PushDWord(data.CaptainID);
            GSocket.SendMsg(5, (byte)10, true, (System.Action)null);
            // Returns true only when the message has been sent.
            return true;
        }
        return false;
    }

    public void CheckScenesSimpleData()
    {
        Singleton<ScenesSimplePartySys>.Inst.RoleFinishToCreatParty(this.ManID);
    }

    public void CreateAllFollowWarrior()
    {
        // The status is set to LoadWarrior even when mAppearanceData is null and nothing is
        // requested.
        this.DataStatus = EPlayerDataStatus.LoadWarrior;
        for (byte Idx = 1; (int)Idx <= 2; ++Idx)
        {
            if (this.mAppearanceData != null)
                this.CreateFollowWarrior(this.mAppearanceData[(int)Idx], (int)Idx, (int)Idx);
        }
    }

    public void CreateFollowWarrior(sWarriorAppearanceData data, int QueueIdx, int PassengerIndex = -1)
    {
        // A slot with WarriorID 0 leaves its done flag untouched, so it never holds back
        // ReCheckAprData.
        if ((int)data.WarriorID == 0)
            return;
        Appearance followAppearance = this.GetFollowAppearance(data);
        if (followAppearance == null)
            return;
        // The slot is marked pending before the request. ReLoadingAppr then stays true until
        // EndCreateFollowWarrior reports back for that index.
        this.ChangeFollowWarriorStatus(PassengerIndex, false);
        MonoSingleton<PassengerManager>.Inst.AddPassenger((ITrain)this.mTrain, followAppearance, EPassengerType.SelfWarrior, QueueIdx, new Action<ITrain, Passenger>(this.EndCreateFollowWarrior), PassengerIndex);
    }

    public void UpdateFollowWarrior()
    {
        // This does the same work as ChangeFollowWarriorAppr, but it is gated on ShowWarrior
        // instead of on a warrior already being on the train.
        if (!this.ShowWarrior)
            return;
        for (byte passengerIndex = 1; (int)passengerIndex <= 2; ++passengerIndex)
        {
            if ((int)this.mAppearanceData[(int)passengerIndex].WarriorID != 0)
            {
                Appearance followAppearance = this.GetFollowAppearance(this.mAppearanceData[(int)passengerIndex]);
                Passenger passenger = this.mTrain.GetPassenger(EPassengerType.SelfWarrior, (int)passengerIndex) as Passenger;
                if (passenger != null)
                    passenger.UpdatePassenger(followAppearance);
            }
        }
    }

    private Appearance GetFollowAppearance(sWarriorAppearanceData data)
    {
        if ((int)data.WarriorID == 0)
            return (Appearance)null;
        sWarriorType warriorData = Singleton<GData>.Inst.GetWarriorData(data.WarriorID);
        // The warrior's speed is copied from the role, so an attached role is required. The
        // evolution level is passed as EvoLv - 1, matching how the player's own appearance is
        // built.
        return new Appearance((uint)data.WarriorID, warriorData, (int)data.EvoLv - 1)
        {
            moveSpeed = this.mRoleController.Speed,
            name = GText.Get(warriorData.Name),
            equipLv = data.EquipLv
        };
    }

    public void ClearAllFollowWarrior()
    {
        for (byte passengerIndex = 1; (int)passengerIndex <= 2; ++passengerIndex)
            this.ClearFollowWarrior((int)passengerIndex);
    }

    public void ClearFollowWarrior(int PassengerIndex)
    {
        IPassenger passenger = this.mTrain.GetPassenger(EPassengerType.SelfWarrior, PassengerIndex);
        if (passenger == null)
            return;
        // The passenger first leaves the train and is then handed back to PassengerManager.
        this.mTrain.GetOff(passenger);
        MonoSingleton<PassengerManager>.Inst.ReturnPassengers(passenger);
    }

    private void EndCreateFollowWarrior(ITrain train, Passenger passenger)
    {
        // If the role is gone, as it is after Clear, the new passenger is unregistered and the
        // train is emptied. The done flags stay as they are.
        if (this.mRoleController == null)
        {
            MonoSingleton<PassengerManager>.Inst.UnRegister((IPassenger)passenger);
            this.mTrain.Clear();
        }
        else
        {
            // The slot that just reported is marked done, and then reconciliation is tried.
            this.ChangeFollowWarriorStatus(passenger.Index, true);
            this.ReCheckAprData();
        }
    }

    private void ChangeFollowWarriorStatus(int passengerIdx, bool bol)
    {
        // Indexes other than 1 and 2 leave both flags unchanged.
        switch (passengerIdx)
        {
            case 1:
                this.mFirstWarriorFin = bol;
                break;
            case 2:
                this.mSecondWarriorFin = bol;
                break;
        }
    }

    private void ReCheckAprData()
    {
        // Returns until both slots have reported. Only the callback that completes the pair goes
        // on.
        if (this.ReLoadingAppr)
            return;
        bool flag1 = false;
        bool flag2 = false;
        // The first slot whose warrior is missing sets flag1, and the first slot whose warrior has
        // the wrong ID sets flag2. Either one stops the scan.
        for (int index = 1; index < this.mAppearanceData.Length; ++index)
        {
            Appearance followAppearance = this.GetFollowAppearance(this.mAppearanceData[index]);
            IPassenger passenger = this.mTrain.GetPassenger(EPassengerType.SelfWarrior, index);
            if (followAppearance != null)
            {
                if (passenger == null)
                {
                    flag1 = true;
                    break;
                }
                else
                {
                    // Each passenger that is checked is re-linked to the current role controller.
                    passenger.MainRoleCtrl = this.RoleController;
                    if ((int)followAppearance.Id != (int)passenger.RoleController.appearance.Id)
                    {
                        flag2 = true;
                        break;
                    }
                }
            }
        }
        if (flag1)
        {
            // When any expected warrior is missing, both slots are cleared and requested again.
            this.ClearAllFollowWarrior();
            this.CreateAllFollowWarrior();
        }
        if (flag2)
            this.ChangeFollowWarriorAppr();
        // The passengers' visibility is made to follow the role's current Active state.
        this.mTrain.PassengersActive(this.Active);
        // A player marked for deletion while the warriors were loading is cleared now, because no
        // callback is left pending.
        if (this.DataStatus != EPlayerDataStatus.WaitToDel)
            this.DataStatus = EPlayerDataStatus.Finish;
        else
            this.Clear();
    }

    public RoleController TrainRole
    {
        get
        {
            return this.mRoleController;
        }
    }

    public float TrainSize
    {
        get
        {
            if (this.mRoleController != null)
                return this.mRoleController.radius;
            // Falls back to 0.5 while no role is attached.
            return 0.5f;
        }
    }

    public void Take(IPassenger passenger)
    {
        // Take, GetOff and GetPassenger forward to the train. Before AttatchToRole builds it, they
        // do nothing or return null.
        if (this.mTrain == null)
            return;
        this.mTrain.Take(passenger);
    }

    public void GetOff(IPassenger passenger)
    {
        if (this.mTrain == null)
            return;
        this.mTrain.GetOff(passenger);
    }

    public IPassenger GetPassenger(EPassengerType type, int index = -1)
    {
        if (this.mTrain == null)
            return (IPassenger)null;
        return this.mTrain.GetPassenger(type, index);
    }
}
