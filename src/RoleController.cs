using System;
using System.Collections;
using UnityEngine;
using ResourceManagement;
using MyIails;

/// <summary>
/// A role in the scene (player, NPC, battle role, passenger, picking). RoleFactory pools copies
/// of the MakePrefab object: DoStart builds the model (under the role, through its
/// ModelController) and takes a HUD from HUDManager; DoClear gives both back. The role walks by
/// itself in Update: to a position, in a direction (one frame at a time), to a navigation target,
/// or by a short lerp; the local player's role also tells the server and the listeners where it
/// goes.
/// </summary>
public class RoleController : BaseRoleController, IRecycled, ITrain, IHUD, IModelRadius
{
    private enum EMoveMode
    {
        None,
        Position,
        Direction,
        Target,
        Lerp,
    }

    private const float DEFAULT_HEIGHT = 2f;
    private const float DEFAULT_RADIUS = 0.5f;
    private const float HUD_OFFSET = 0.3f;
    private const float ARRIVE_DIST = 0.05f;

    public ModelController modelController;
    public HUDController hudController;
    public Passenger passenger;
    public GameObject SelfEventCollider;
    public RoleDetectNpc NpcDetecter;
    public ushort ReinforceIndex;
    public bool isBattleRole;
    public bool gravityActive = true;
    public bool isNavigation;

    // Serialized so the pooled copies of the template keep their own collider and HUD anchor.
    [SerializeField] private CapsuleCollider mCollider;
    [SerializeField] private GameObject mHUDAnchor;
    private Train mTrain;

    private string mName = string.Empty;
    private string mGuildName = string.Empty;
    private float mSpeed = 8f;
    private float mRadius = DEFAULT_RADIUS;

    private EMoveMode mMoveMode = EMoveMode.None;
    private Vector3 mMoveTarget;
    private Vector3 mMoveDirection;
    private bool mDirectionFed;
    private float mStopDistance;
    private Action<bool> mTargetCallBack;
    private float mLerpTime;
    private Vector3 mLerpFrom;
    private float mLerpElapsed;
    private Vector3 mLastNotifyPos;

    #region 建立

    /// <summary>
    /// The pool template: root with the role, its model controller (one object, as RenderTextureManager's
    /// Model makes them and the battle treats them: BattleSys.InitBattleModel names and places the model,
    /// UI011 takes a tapped collider's object with a RoleController as the role of that id), a capsule
    /// collider and the "HUD" child.
    /// </summary>
    public static GameObject MakePrefab()
    {
        GameObject roleObj = new GameObject("EmptyRole");
        RoleController role = roleObj.AddComponent<RoleController>();

        role.mCollider = roleObj.AddComponent<CapsuleCollider>();
        role.mCollider.isTrigger = true;

        role.modelController = roleObj.AddComponent<ModelController>();

        role.mHUDAnchor = new GameObject("HUD");
        role.mHUDAnchor.transform.SetParent(roleObj.transform);

        role.SetHeight(DEFAULT_HEIGHT);
        role.SetRadius(DEFAULT_RADIUS);
        return roleObj;
    }

    /// <summary>
    /// Builds the model and takes the HUD. The first argument marks the role for the approach
    /// mark (grow NPCs); defaultVisible is whether the role shows once it is built.
    /// </summary>
    public IEnumerator DoStart(bool approachMark, bool defaultVisible, EHUDLayer layer)
    {
        showApproach = showApproach || approachMark;
        mMoveMode = EMoveMode.None;
        isNavigation = false;
        mSpeed = moveSpeed;
        mName = appearance != null ? appearance.name : string.Empty;
        mGuildName = appearance != null ? appearance.guildName : string.Empty;
        mLastNotifyPos = transform.position;
        if (appearance != null && appearance.height > 0f)
        {
            SetHeight(appearance.height);
        }
        if (appearance != null && appearance.radius > 0f)
        {
            SetRadius(appearance.radius);
        }

        hudController = Singleton<HUDManager>.Inst.GetHUD(this, defaultVisible, layer);

        if (modelController != null && appearance != null)
        {
            yield return CoroutineMgr.StartCoroutineEx(modelController.UpdateBody(modelController.transform, appearance, isPlayer, isBattleRole, true)).coroutine;
            if (!modelController.isUpdateBodyEnd)
            {
                // The role stays usable without a body: it moves, triggers and shows its HUD.
                D.warn(string.Format("Role {0} has no model (show {1})", roleId, appearance.showID));
            }
        }
        SetActive(defaultVisible);
    }

    public void DoReset()
    {
    }

    /// <summary>
    /// Called by the pool when the role goes back: model, HUD, passenger link, colliders made for
    /// the local player and the movement state are all cleared.
    /// </summary>
    public void DoClear()
    {
        StopMove();
        isNavigation = false;
        if (hudController != null)
        {
            if (Singleton<HUDManager>.IsExist)
            {
                Singleton<HUDManager>.Inst.ReturnHUD(hudController);
            }
            hudController = null;
        }
        if (modelController != null)
        {
            modelController.Clear();
        }
        if (mTrain != null)
        {
            mTrain.Clear();
            mTrain = null;
        }
        if (SelfEventCollider != null)
        {
            Destroy(SelfEventCollider);
            SelfEventCollider = null;
        }
        if (NpcDetecter != null)
        {
            Destroy(NpcDetecter);
            NpcDetecter = null;
        }
        if (mCollider != null)
        {
            mCollider.enabled = true;
        }
        passenger = null;
        appearance = null;
        isPlayer = false;
        isBattleRole = false;
        gravityActive = true;
        showApproach = false;
        kind = EObject.None;
        ReinforceIndex = 0;
        mName = string.Empty;
        mGuildName = string.Empty;
        RemoveAllStatus();
    }

    #endregion

    #region 外观

    public string Name
    {
        get { return mName; }
        set
        {
            mName = value ?? string.Empty;
            if (hudController != null)
            {
                hudController.UpdateName(true);
            }
        }
    }

    public string GuildName
    {
        get { return mGuildName; }
        set
        {
            mGuildName = value ?? string.Empty;
            if (appearance != null)
            {
                appearance.guildName = mGuildName;
            }
            if (hudController != null)
            {
                hudController.UpdateGuildName(true);
            }
        }
    }

    public byte GuildKind
    {
        get { return appearance != null ? appearance.guildKind : (byte)0; }
        set
        {
            if (appearance == null)
            {
                return;
            }
            appearance.guildKind = value;
            if (hudController != null)
            {
                hudController.UpdateName(true);
            }
        }
    }

    public void SetGuildInfo(byte camp, string guildName)
    {
        GuildKind = camp;
        GuildName = guildName;
    }

    public void UpdateTitle(ushort titleID)
    {
        if (appearance != null)
        {
            appearance.titleID = titleID;
        }
        if (hudController != null)
        {
            hudController.UpdateTitle(titleID, true);
        }
    }

    /// <summary>
    /// Rebuilds the model for a new appearance, keeping the role's place, name and visibility.
    /// </summary>
    public void UpdateAppearance(Appearance appr)
    {
        if (appr == null)
        {
            return;
        }
        if (appearance == null)
        {
            appearance = new Appearance();
        }
        appearance.Clone(appr);
        mSpeed = appearance.moveSpeed;
        if (modelController != null && gameObject.activeInHierarchy)
        {
            CoroutineMgr.StartCoroutineEx(modelController.UpdateBody(modelController.transform, appearance, isPlayer, isBattleRole, true));
        }
    }

    protected override void OnSpeedChanged()
    {
        mSpeed = moveSpeed;
    }

    /// <summary>
    /// The current walking speed; moveSpeed is the appearance's own speed that ResetMoveSpeed
    /// returns to.
    /// </summary>
    public float Speed
    {
        get { return mSpeed; }
        set { mSpeed = value; }
    }

    public void ResetMoveSpeed()
    {
        mSpeed = moveSpeed;
    }

    public Vector3 position
    {
        get { return transform.position; }
    }

    public Quaternion localRotation
    {
        get { return transform.localRotation; }
    }

    public bool isMoving
    {
        get { return mMoveMode != EMoveMode.None; }
    }

    /// <summary>
    /// Shows or hides the role together with its HUD.
    /// </summary>
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        if (hudController != null)
        {
            hudController.gameObject.SetActive(active);
        }
        if (!active)
        {
            StopMove();
        }
    }

    public void UnHideHUD()
    {
        if (hudController == null)
        {
            return;
        }
        hudController.gameObject.SetActive(gameObject.activeSelf);
        hudController.ShowName = true;
        hudController.UpdateName(true);
    }

    public void BubbleTalk(string text, float seconds = 0f, EBubbleTalkKind kind = EBubbleTalkKind.Basic)
    {
        if (hudController != null)
        {
            hudController.UpdateBubbleTalk(seconds, kind, text);
        }
    }

    public void BubbleTalk(uint textID, float seconds, EBubbleTalkKind kind = EBubbleTalkKind.Basic)
    {
        BubbleTalk(GText.Get(textID), seconds, kind);
    }

    /// <summary>
    /// Puts the visibility notice on the model's renderer, so the role reports when it comes into
    /// or leaves the camera's view.
    /// </summary>
    public void UpdateVisibleNotify()
    {
        if (modelController == null || modelController.bodyController == null)
        {
            return;
        }
        BodyController body = modelController.bodyController;
        Renderer renderer = body.SkinnedMeshRenderer != null ? (Renderer)body.SkinnedMeshRenderer : body.MeshRenderer;
        if (renderer == null)
        {
            return;
        }
        RoleVisibleNotify notify = CommonTool.AddMissingComponent<RoleVisibleNotify>(renderer.gameObject);
        notify.enabled = true;
    }

    /// <summary>
    /// The passenger's own role decides for a follower (see Passenger.GetCheckEnemyRoleController).
    /// </summary>
    public RoleController GetCheckEnemyRoleController()
    {
        if (passenger != null)
        {
            return passenger.GetCheckEnemyRoleController();
        }
        return this;
    }

    #endregion

    #region 碰撞

    /// <summary>
    /// The role's capsule is height tall, standing on the feet; the HUD rides just above it. With
    /// shareMainCollider false the model has its own collider, and the capsule is only the trigger.
    /// </summary>
    public void SetHeight(float height, bool shareMainCollider = true)
    {
        if (mCollider == null)
        {
            mCollider = GetComponent<CapsuleCollider>();
        }
        if (mCollider != null)
        {
            mCollider.height = height;
            mCollider.center = new Vector3(0f, height * 0.5f, 0f);
            mCollider.isTrigger = true;
            mCollider.enabled = shareMainCollider || mCollider.enabled;
        }
        if (mHUDAnchor != null)
        {
            mHUDAnchor.transform.localPosition = new Vector3(0f, height + HUD_OFFSET, 0f);
        }
    }

    public void SetRadius(float radius)
    {
        mRadius = radius;
        if (mCollider == null)
        {
            mCollider = GetComponent<CapsuleCollider>();
        }
        if (mCollider != null)
        {
            mCollider.radius = radius;
        }
    }

    /// <summary>
    /// A model with a collider of its own takes the clicks and triggers, so the role's capsule is
    /// switched off; otherwise the capsule is used.
    /// </summary>
    public void ResetUseCollider(bool useModelCollider)
    {
        if (mCollider != null)
        {
            mCollider.enabled = !useModelCollider;
        }
    }

    /// <summary>
    /// The radius the role takes in the world, with its scale.
    /// </summary>
    public float ModelRadius
    {
        get { return mRadius * Mathf.Abs(transform.localScale.x); }
    }

    #endregion

    #region 移动

    /// <summary>
    /// Walks straight to pos. sendToServer is for the local player's own moves (the server is told
    /// the destination); isServerMove marks a move the server ordered.
    /// </summary>
    public void MoveToPosition(Vector3 pos, bool sendToServer, bool isServerMove)
    {
        mTargetCallBack = null;
        isNavigation = false;
        StartMove(EMoveMode.Position, pos);
        if (IsMainRole())
        {
            Singleton<NotifyManager>.Inst.Notify(EMainRoleAction.StartMove);
            if (sendToServer && !isServerMove)
            {
                MonoSingleton<SceneSys>.Inst.SendMove(pos);
            }
        }
    }

    /// <summary>
    /// One step of a directed walk: the caller feeds the direction every frame; the walk stops on
    /// the first frame without it.
    /// </summary>
    public void MoveToDirection(Vector3 direction)
    {
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.0001f)
        {
            return;
        }
        bool start = mMoveMode != EMoveMode.Direction;
        if (start)
        {
            mTargetCallBack = null;
            isNavigation = false;
        }
        mMoveMode = EMoveMode.Direction;
        mMoveDirection = direction.normalized;
        mDirectionFed = true;
        if (start && IsMainRole())
        {
            Singleton<NotifyManager>.Inst.Notify(EMainRoleAction.StartMoveToDirection);
        }
    }

    /// <summary>
    /// Navigation: walks to pos in the scene sceneID and calls EndCallBack(true) within distToTarget
    /// of it. A target in another scene is asked of the server as a scene change; the caller keeps
    /// the target to resume after the load, so EndCallBack(false) is called here.
    /// </summary>
    public void MoveToTarget(ushort sceneID, Vector3 pos, float distToTarget = 0f, Action<bool> EndCallBack = null)
    {
        Action<bool> oldCallBack = mTargetCallBack;
        mTargetCallBack = null;
        if (oldCallBack != null)
        {
            oldCallBack(false);
        }

        if (sceneID != 0 && sceneID != MonoSingleton<SceneSys>.Inst.SceneID)
        {
            StopMove();
            // The move goes on in the target scene (GPlayerData.ResumeMoveToTarget), whose
            // arrival ends it: ending it here dropped the target before the scene changed.
            if (IsMainRole())
            {
                MonoSingleton<SceneSys>.Inst.SendChangeScene(sceneID, pos.x, pos.z);
            }
            return;
        }

        mStopDistance = Mathf.Max(distToTarget, ARRIVE_DIST);
        if (GFunction.isInDistance(new Vector3(position.x, 0f, position.z), new Vector3(pos.x, 0f, pos.z), mStopDistance))
        {
            StopMove();
            if (EndCallBack != null)
            {
                EndCallBack(true);
            }
            return;
        }

        isNavigation = true;
        mTargetCallBack = EndCallBack;
        StartMove(EMoveMode.Target, pos);
        if (IsMainRole())
        {
            Singleton<NotifyManager>.Inst.Notify(EMainRoleAction.StartNavigation);
            MonoSingleton<SceneSys>.Inst.SendMove(pos);
        }
    }

    /// <summary>
    /// Eases the role to pos over time seconds (a server correction); farther than maxDistance it
    /// is placed there at once.
    /// </summary>
    public void LerpMove(Vector3 pos, float time, float maxDistance)
    {
        Vector3 flat = new Vector3(pos.x, position.y, pos.z);
        if (time <= 0f || Vector3.Distance(position, flat) > maxDistance)
        {
            TeleportToPosition(pos);
            return;
        }
        mLerpFrom = position;
        mLerpTime = time;
        mLerpElapsed = 0f;
        StartMove(EMoveMode.Lerp, pos);
    }

    /// <summary>
    /// Places the role at pos at once. face is the facing in degrees; uint.MaxValue keeps it.
    /// </summary>
    public void TeleportToPosition(Vector3 pos, EObjectTeleport tpKind = EObjectTeleport.None, uint face = uint.MaxValue)
    {
        StopMove();
        transform.position = gravityActive ? GFunction.GetFloorPosition(pos) : pos;
        if (face != uint.MaxValue)
        {
            FaceTo((ushort)(face % 360));
        }
        NotifyMove();
    }

    public void StopMove()
    {
        bool wasDirection = mMoveMode == EMoveMode.Direction;
        mMoveMode = EMoveMode.None;
        mDirectionFed = false;
        Action<bool> callBack = mTargetCallBack;
        mTargetCallBack = null;
        isNavigation = false;
        SetMoveAnimation(false);
        if (wasDirection && IsMainRole())
        {
            // A directed walk has no destination to send, so the server learns where it ended.
            MonoSingleton<SceneSys>.Inst.SendMove(position);
        }
        if (callBack != null)
        {
            callBack(false);
        }
    }

    public void FaceTo(ushort degree)
    {
        transform.localRotation = Quaternion.Euler(0f, degree, 0f);
    }

    private void StartMove(EMoveMode mode, Vector3 target)
    {
        mMoveMode = mode;
        mMoveTarget = new Vector3(target.x, position.y, target.z);
        SetMoveAnimation(true);
    }

    private void Update()
    {
        if (mMoveMode == EMoveMode.None)
        {
            return;
        }
        float step = mSpeed * Time.deltaTime;
        Vector3 next = position;
        switch (mMoveMode)
        {
            case EMoveMode.Direction:
                if (!mDirectionFed)
                {
                    StopMove();
                    return;
                }
                mDirectionFed = false;
                next += mMoveDirection * step;
                Face(mMoveDirection);
                break;
            case EMoveMode.Position:
            case EMoveMode.Target:
                {
                    Vector3 to = new Vector3(mMoveTarget.x, next.y, mMoveTarget.z);
                    Vector3 diff = to - next;
                    float stopDist = mMoveMode == EMoveMode.Target ? mStopDistance : ARRIVE_DIST;
                    if (diff.magnitude <= Mathf.Max(step, stopDist))
                    {
                        next = mMoveMode == EMoveMode.Target && diff.magnitude <= stopDist ? next : to;
                        Arrive(next);
                        return;
                    }
                    Face(diff);
                    next += diff.normalized * step;
                }
                break;
            case EMoveMode.Lerp:
                mLerpElapsed += Time.deltaTime;
                next = Vector3.Lerp(mLerpFrom, new Vector3(mMoveTarget.x, mLerpFrom.y, mMoveTarget.z), Mathf.Clamp01(mLerpElapsed / mLerpTime));
                if (mLerpElapsed >= mLerpTime)
                {
                    Arrive(next);
                    return;
                }
                break;
        }
        transform.position = gravityActive ? GFunction.GetFloorPosition(next) : next;
        NotifyMove();
    }

    private void Arrive(Vector3 pos)
    {
        transform.position = gravityActive ? GFunction.GetFloorPosition(pos) : pos;
        Action<bool> callBack = mTargetCallBack;
        mTargetCallBack = null;
        mMoveMode = EMoveMode.None;
        isNavigation = false;
        SetMoveAnimation(false);
        NotifyMove();
        if (callBack != null)
        {
            callBack(true);
        }
    }

    private void Face(Vector3 direction)
    {
        direction.y = 0f;
        if (direction.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }

    private void SetMoveAnimation(bool moving)
    {
        if (modelController == null || modelController.animator == null || isBattleRole)
        {
            return;
        }
        modelController.AnimatorSpeed = moving ? mSpeed : 0f;
    }

    /// <summary>
    /// The local player's moves are told to the listeners (the local map).
    /// </summary>
    private void NotifyMove()
    {
        if (!IsMainRole() || position == mLastNotifyPos)
        {
            return;
        }
        sUpdateMove move = new sUpdateMove();
        move.manID = roleId;
        move.LastPos = mLastNotifyPos;
        move.CurrentPos = position;
        mLastNotifyPos = position;
        Singleton<NotifyManager>.Inst.Notify(move);
    }

    private bool IsMainRole()
    {
        return isPlayer && !isBattleRole && kind == EObject.Player;
    }

    private void LateUpdate()
    {
        if (hudController != null)
        {
            hudController.UpdateUI();
        }
    }

    #endregion

    #region ITrain

    public RoleController TrainRole
    {
        get { return this; }
    }

    public Vector3 Position
    {
        get { return position; }
    }

    public float TrainSize
    {
        get { return radius > 0f ? radius : mRadius; }
    }

    public void Take(IPassenger passenger)
    {
        if (mTrain == null)
        {
            mTrain = new Train(this, TrainSize);
        }
        mTrain.Take(passenger);
    }

    public void GetOff(IPassenger passenger)
    {
        if (mTrain != null)
        {
            mTrain.GetOff(passenger);
        }
    }

    public void Clear()
    {
        if (mTrain != null)
        {
            mTrain.Clear();
        }
    }

    public IPassenger GetPassenger(EPassengerType type, int index = -1)
    {
        return mTrain != null ? mTrain.GetPassenger(type, index) : null;
    }

    #endregion

    #region IHUD

    public GameObject HUDAnchor()
    {
        if (modelController != null && modelController.bone_Head != null)
        {
            return modelController.bone_Head.gameObject;
        }
        return mHUDAnchor;
    }

    public GameObject MonoObject()
    {
        return gameObject;
    }

    public RoleController GetRoleControllerOnHUD()
    {
        return this;
    }

    public string GetNameOnHUD()
    {
        return mName;
    }

    public string GetGuildNameOnHUD()
    {
        return mGuildName;
    }

    public void InitHUD()
    {
        if (appearance != null)
        {
            mName = appearance.name ?? string.Empty;
            mGuildName = appearance.guildName ?? string.Empty;
        }
    }

    #endregion
}
