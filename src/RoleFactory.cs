/*
 * Builds pooled role objects asynchronously and hands them back through getter objects. A caller,
 * usually a typed getter manager, creates a RoleGetter holding appearance, position, rotation and
 * a completion callback. RoleFactory runs the coroutine registered for the create type: it takes a
 * controller from the pool (or the shared placeholder), sets tag, kind and transform, waits for
 * DoStart, then invokes the callback. Managers track pending getters, so results arriving after
 * Clear go back to the pool instead of being delivered. SelectDirection separately keeps one
 * selection marker and attaches it to the selected role.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ResourceManagement;
using MyIails;

/// <summary>
/// Shape of every factory coroutine: it fills getter.Role under root and then calls the getter's
/// AfterCreateRole.
/// </summary>
public delegate IEnumerator RoleFac( GameObject root, RoleGetter getter );

// 创建角色工厂

public class RoleFactory : MonoSingleton<RoleFactory>
{  
    /// <summary>
    /// Number of controllers the pool is built with in Init.
    /// </summary>
    private const int INIT_POOL_NUM = 100;
    /// <summary>
    /// Default parent for created roles and the parent given to the pool; it sits under the
    /// factory, so it lives as long as the factory does.
    /// </summary>
    private GameObject mRoleRoot;           // 所有角色依附物体

    /// <summary>
    /// Built from RoleController.MakePrefab. It is passed to the pool as its source object and is
    /// also the role returned for the empty create type.
    /// </summary>
    private GameObject mEmptyRole;          // 当角色为空时显示

    /// <summary>
    /// Shared by every empty-type request, which is why Return never puts it in the pool.
    /// </summary>
    private RoleController mEmptyController;// 当角色为空时的控制器；

    /// <summary>
    /// Table from create type to factory coroutine, filled at the end of Init.
    /// </summary>
    private EnumerateDelegate<eCreateType, RoleFac> mFac;

    private MonoBehaviourPool<RoleController> mRolePool;   // 角色对象池；
    
    public void DoNothing()
    {
    }

    #region 角色方法
   
    /// <summary>
    /// Builds the hierarchy factory → RoleRoot → placeholder role, then the pool, then the type
    /// table. CreateRole needs mFac and mRolePool, so it cannot be used before Init has run.
    /// </summary>
    protected override void Init()
    {
        name = ResName;

        mRoleRoot = new GameObject("RoleRoot");
        mRoleRoot.transform.localPosition = Vector3.zero;
        mRoleRoot.transform.localRotation = Quaternion.identity;
        mRoleRoot.transform.localScale = Vector3.one;

        mRoleRoot.transform.SetParent(gameObject.transform);

        mEmptyRole = RoleController.MakePrefab();
        mEmptyRole.transform.SetParent(mRoleRoot.transform);
        mEmptyRole.transform.localPosition = Vector3.zero;
        mEmptyRole.transform.localRotation = Quaternion.identity;
        mEmptyRole.transform.localScale = Vector3.one;

        mEmptyController = mEmptyRole.GetComponent<RoleController>();

        mRolePool = new MonoBehaviourPool<RoleController>(mRoleRoot.transform, INIT_POOL_NUM, mEmptyRole, Vector3.zero, Quaternion.identity);

        // Keeps the factory, RoleRoot and every role parented under RoleRoot alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);

        // CreateRole looks up a type's coroutine through Action(type) on this table, so every
        // create type needs its coroutine listed here.
        mFac = new EnumerateDelegate<eCreateType, RoleFac>(
            CreateEmpty,
            CreatePlayer,
            CreateNpc,
            CreateGrowNpc,
            CreateBattleRole,
            CreateFollowNpc,
            CreatePassenger,
            CreatePicking
        );
    }

    /// <summary>
    /// Starts the factory coroutine for the type and returns without waiting; the role arrives
    /// through getter.Role and then getter.AfterCreateRole. A null root falls back to RoleRoot.
    /// </summary>
    public void CreateRole(eCreateType type, RoleGetter getter, GameObject root = null)
    {
        if (root == null)
            root = mRoleRoot;
        
        CoroutineMgr.StartCoroutineEx(mFac.Action(type)(root, getter));
    }

    /// <summary>
    /// Overload with no callback and visibility true. It reads getter.Role right after starting the
    /// coroutine, so the result is non-null only if the factory's first step (which sets Role
    /// before any yield) has already run, and DoStart may still be running.
    /// </summary>
    public RoleController CreateRole( eCreateType type, Appearance appr, Vector3 pos, Quaternion rot, GameObject root = null )
    {
        RoleGetter getter = new RoleGetter(appr, pos, rot, true, null);
        CreateRole(type, getter, root);

        return getter.Role;
    }

    /// <summary>
    /// 创建一个空白的角色模型
    /// </summary>
    private IEnumerator CreateEmpty(GameObject root, RoleGetter getter)
    {
        // Hands out the single shared placeholder without touching the pool. No DoStart runs, and
        // the callback fires before the first yield.
        getter.Role = mEmptyController;

        if (getter.AfterCreateRole != null)
            getter.AfterCreateRole(getter);

        yield break;
    }

    /// <summary>
    /// 创建一个玩家角色模型；
    /// </summary>
    private IEnumerator CreatePlayer(GameObject root, RoleGetter getter)
    {   
        // Role is assigned before any yield, so a holder of the getter can return the controller
        // even while DoStart is still running.
        RoleController roleController = mRolePool.GetObject();

        getter.Role = roleController;
        GameObject roleObject = roleController.gameObject;

        // 设置相关属性；
        roleObject.tag = "Player";
        // The name joins appearance id and tag; for example, id 1001 gives "1001(Player)".
        roleObject.name = string.Format("{0}({1})", getter.Appearance.Id, roleObject.tag);

        roleController.kind = EObject.Player;
		// True only when the appearance id equals the player data's ManID; this also chooses
		// FrontHUD over MiddleHUD below.
		roleController.isPlayer = getter.Appearance.Id == Singleton<GPlayerData>.Inst.ManID;
        roleController.appearance = getter.Appearance;

        roleController.transform.SetParent(root.transform);
        // Snaps the requested position to the floor without the extra size argument that the NPC
        // paths pass.
        roleController.transform.position = GFunction.GetFloorPosition(getter.Position);
        roleController.transform.localRotation = getter.Rotation;
        roleController.transform.localScale = Vector3.one;
        roleController.showApproach = false;

        // The role starts hidden while a tween show is running.
        bool visible = !Singleton<TSM_EventManager>.Inst.InTweenShow;
        EHUDLayer layer = roleController.isPlayer ? EHUDLayer.FrontHUD : EHUDLayer.MiddleHUD;

        // 调用启动；
        yield return CoroutineMgr.StartCoroutineEx(roleController.DoStart(false, visible, layer)).coroutine;

        // The callback fires only after the DoStart coroutine has finished, so the receiver gets a
        // started controller.
        if (getter.AfterCreateRole != null)
            getter.AfterCreateRole(getter);

        yield break;
    }

    private IEnumerator CreateNpc(GameObject root, RoleGetter getter)
    {
        RoleController roleController = mRolePool.GetObject();

        getter.Role = roleController;
        GameObject roleObject = roleController.gameObject;

        // 设置相关属性；
        roleObject.tag = "TR_NPC";
        roleObject.name = string.Format("{0}({1})", getter.Appearance.Id, roleObject.tag);

        roleController.kind = EObject.Npc;
        roleController.appearance = getter.Appearance;

        roleController.transform.SetParent(root.transform);
        // The floor snap uses the smaller of radius and half the height. For example, radius 0.6
        // and height 1.8 give 0.6, while radius 1.0 and height 1.0 give 0.5.
        roleController.transform.position = GFunction.GetFloorPosition(getter.Position, Mathf.Min(getter.Appearance.radius, 0.5f * getter.Appearance.height));
        roleController.transform.localRotation = getter.Rotation;
        roleController.transform.localScale = Vector3.one;
        // This plain NPC path passes false as DoStart's visibility flag; the grow, follow,
        // passenger and picking paths pass true.
        roleController.showApproach = false;

        // 调用启动；
        yield return CoroutineMgr.StartCoroutineEx(roleController.DoStart(false, false, EHUDLayer.BaseHUD)).coroutine;

        if (getter.AfterCreateRole != null)
            getter.AfterCreateRole(getter);

        yield break;
    }

    private IEnumerator CreateGrowNpc(GameObject root, RoleGetter getter)
    {
        RoleController roleController = mRolePool.GetObject();

        getter.Role = roleController;
        GameObject roleObject = roleController.gameObject;

        // 设置相关属性；
        roleObject.tag = "TR_NPC";
        roleObject.name = string.Format("{0}({1})", getter.Appearance.Id, roleObject.tag);

        roleController.kind = EObject.Npc;
        roleController.appearance = getter.Appearance;

        roleController.transform.SetParent(root.transform);
        roleController.transform.position = GFunction.GetFloorPosition(getter.Position, 
            Mathf.Min(getter.Appearance.radius, 0.5f * getter.Appearance.height));
        roleController.transform.localRotation = getter.Rotation;
        roleController.transform.localScale = Vector3.one;
        // Only this path turns on showApproach and passes true as DoStart's first flag; apart from
        // visibility, the rest matches CreateNpc.
        roleController.showApproach = true;

        // 调用启动；
        yield return CoroutineMgr.StartCoroutineEx(roleController.DoStart(true, true, EHUDLayer.BaseHUD)).coroutine;

        if (getter.AfterCreateRole != null)
            getter.AfterCreateRole(getter);

        yield break;
    }

    private IEnumerator CreateBattleRole(GameObject root, RoleGetter getter)
    {
        RoleController roleController = mRolePool.GetObject();

        getter.Role = roleController;
        GameObject roleObject = roleController.gameObject;

        // 设置相关属性；
        roleObject.tag = "Player";
        roleObject.name = string.Format("{0}({1})", getter.Appearance.Id, roleObject.tag);

        // Battle roles use getter.Position exactly as given, with no floor snap, and have
        // gravityActive switched off.
        roleController.isBattleRole = true;
        roleController.gravityActive = false;
        roleController.kind = EObject.Player;
        roleController.appearance = getter.Appearance;

        roleController.transform.SetParent(root.transform);
        roleController.transform.position = getter.Position;
        roleController.transform.localRotation = getter.Rotation;
        roleController.transform.localScale = Vector3.one;
        roleController.showApproach = false;

        // 调用启动；
        yield return CoroutineMgr.StartCoroutineEx(roleController.DoStart(false, true, EHUDLayer.BaseHUD)).coroutine;

        if (getter.AfterCreateRole != null)
            getter.AfterCreateRole(getter);

        yield break;
    }

    /// <summary>
    /// Same setup as CreatePicking. The getter is used at once, so a non-null getter must be passed
    /// despite the default.
    /// </summary>
    private IEnumerator CreateFollowNpc(GameObject root, RoleGetter getter = null)
    {
        RoleController roleController = mRolePool.GetObject();

        getter.Role = roleController;
        GameObject roleObject = roleController.gameObject;

        // 设置相关属性；
        roleObject.tag = "TR_NPC";
        roleObject.name = string.Format("{0}({1})", getter.Appearance.Id, roleObject.tag);

        roleController.kind = EObject.Npc;
        roleController.appearance = getter.Appearance;

        roleController.transform.SetParent(root.transform);
        roleController.transform.position = GFunction.GetFloorPosition(getter.Position,
            Mathf.Min(getter.Appearance.radius, 0.5f * getter.Appearance.height));
        roleController.transform.localRotation = getter.Rotation;
        roleController.transform.localScale = Vector3.one;
        roleController.showApproach = false;

        // 调用启动；
        yield return CoroutineMgr.StartCoroutineEx(roleController.DoStart(false, true, EHUDLayer.BaseHUD)).coroutine;

        if (getter.AfterCreateRole != null)
            getter.AfterCreateRole(getter);

        yield break;
    }

    private IEnumerator CreatePassenger(GameObject root, RoleGetter getter = null)
    {
        RoleController roleController = mRolePool.GetObject();

        getter.Role = roleController;
        GameObject roleObject = roleController.gameObject;

        // 设置相关属性；
        roleObject.tag = "Untagged";
        // Passengers are named by appearance name alone, left untagged, given kind None and moved
        // to layer 9.
        roleObject.name = getter.Appearance.name;

        roleController.kind = EObject.None;
        roleController.gameObject.layer = 9;
        roleController.appearance = getter.Appearance;

        roleController.transform.SetParent(root.transform);
        roleController.transform.position = GFunction.GetFloorPosition(getter.Position,
            Mathf.Min(getter.Appearance.radius, 0.5f * getter.Appearance.height));
        roleController.transform.localRotation = getter.Rotation;
        roleController.transform.localScale = Vector3.one;
        roleController.showApproach = false;

        // 调用启动；
        yield return CoroutineMgr.StartCoroutineEx(roleController.DoStart(false, true, EHUDLayer.BaseHUD)).coroutine;

        if (getter.AfterCreateRole != null)
            getter.AfterCreateRole(getter);

        yield break;
    }

    /// <summary>
    /// Same setup as CreateFollowNpc: tagged as an NPC, floor-snapped and started visible.
    /// </summary>
    private IEnumerator CreatePicking(GameObject root, RoleGetter getter)
    {
        RoleController roleController = mRolePool.GetObject();

        getter.Role = roleController;
        GameObject roleObject = roleController.gameObject;

        // 设置相关属性；
        roleObject.tag = "TR_NPC";
        roleObject.name = string.Format("{0}({1})", getter.Appearance.Id, roleObject.tag);

        roleController.kind = EObject.Npc;
        roleController.appearance = getter.Appearance;

        roleController.transform.SetParent(root.transform);
        roleController.transform.position = GFunction.GetFloorPosition(getter.Position,
            Mathf.Min(getter.Appearance.radius, 0.5f * getter.Appearance.height));
        roleController.transform.localRotation = getter.Rotation;
        roleController.transform.localScale = Vector3.one;
        roleController.showApproach = false;

        // 调用启动；
        yield return CoroutineMgr.StartCoroutineEx(roleController.DoStart(false, true, EHUDLayer.BaseHUD)).coroutine;

        if (getter.AfterCreateRole != null)
            getter.AfterCreateRole(getter);

        yield break;
    }

    /// <summary>
    /// 返回对应角色；
    /// </summary>
    /// <param name="role">角色对象</param>
    public void Return(RoleController role)
    {
        if (role != mEmptyController)
            mRolePool.PoolObject(role);

        role = null;
    }

    /// <summary>
    /// Does nothing for a null getter or for a getter whose Role has not been assigned yet.
    /// </summary>
    public void Return(RoleGetter getter)
    {
        if (getter != null && getter.Role != null)
            Return(getter.Role);
    }
    #endregion

    /// <summary>
    /// Used by Init as the factory GameObject's name.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "RoleFactory";
        }
    }
}

/// <summary>
/// 角色获取器
/// </summary>
public class RoleGetter
{
    /// <summary>
    /// Set by RoleGetterManager: Loading when a request starts, Complete when the role is
    /// delivered, and Empty after Clear, which makes the manager discard the result.
    /// </summary>
    protected ERoleGetState mGetterState;

    protected Appearance mAppearance;
    protected Vector3 mPosition;
    protected Quaternion mRotation;
    /// <summary>
    /// Invoked by the factory coroutine once the role is ready; the managers pass their GetRoleBack
    /// here.
    /// </summary>
    protected AfterCreateRole mCallBack;
    protected bool mDefaultVisible;

    public RoleGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, AfterCreateRole callback)
    {
        mAppearance = appr;
        mPosition = pos;
        mRotation = rot;
        mDefaultVisible = defaultVisible;
        mCallBack = callback;
    }

    public ERoleGetState GetterState { get { return mGetterState; } set { mGetterState = value; } }

    public Appearance Appearance { get { return mAppearance; } }
    public Vector3 Position { get { return mPosition; } }
    public Quaternion Rotation { get { return mRotation; } }
    
    /// <summary>
    /// Set by the factory at the start of its coroutine, before DoStart finishes.
    /// </summary>
    public RoleController Role { get; set; }

    public AfterCreateRole AfterCreateRole { get { return mCallBack; } }
    public bool DefaultVisible { get { return mDefaultVisible; } }

    public virtual void Clear()
    {
        mGetterState = ERoleGetState.Empty;
    }
};

/// <summary>
/// The factory reads only base RoleGetter members, so the extra data in this and the following
/// subclasses simply comes back with the getter to the typed manager callback.
/// </summary>
public class PlayerGetter : RoleGetter
{
    private bool mIsNewHand;
    private uint mIndex;

    public PlayerGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, AfterCreateRole callback, bool isNewHand, uint index)
        : base(appr, pos, rot, defaultVisible, callback)
    {
        mIsNewHand = isNewHand;
        mIndex = index;
    }

    public bool IsNewHand { get { return mIsNewHand; } }
    public uint Index { get { return mIndex; } }
}

public class BattleRoleGetter : RoleGetter
{
    private float mHeight;
    private float mRadius;

    private BattleManData mBattleMan;

    public BattleRoleGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, AfterCreateRole callback, float height,float radius,BattleManData battleman)
        : base(appr, pos, rot, defaultVisible, callback)
    {
        mHeight = height;
        mRadius = radius;
        mBattleMan = battleman;
    }

    public float Height { get { return mHeight; } }
    public float Radius { get { return mRadius; } }
    public BattleManData BattleMan { get { return mBattleMan; } }
}

public class NpcGetter : RoleGetter
{
    private NpcDataEx mNpcData;     

    public NpcGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, AfterCreateRole callback, NpcDataEx npc)
        : base(appr, pos, rot, defaultVisible, callback)
    {
        mNpcData = npc;
    }

    public NpcDataEx Npc { get { return mNpcData; } }
}

public class ReinforceGetter : RoleGetter
{
    private ushort mIndex;

    public ReinforceGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, AfterCreateRole callback,ushort Index)
        : base(appr, pos, rot, defaultVisible, callback)
    {
        mIndex = Index;
    }

    public ushort Index { get { return mIndex; } }
}

public class PickingGetter : RoleGetter
{
    public sPickingType PickType;
    public sScenePicking ScenePick;

    public PickingGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, AfterCreateRole callback, sPickingType type, sScenePicking pick )
        : base(appr, pos, rot, defaultVisible, callback)
    {
        PickType = type;
        ScenePick = pick;
    }
}

public class PassengerGetter : RoleGetter
{
    private EPassengerType mType;       // 乘客类型；
    private int mIndex;                 // 乘客索引；
    private int mInsertIndex;           // 插入索引；
    private ITrain mTrain;              // 列车；
	/// <summary>
	/// Stored for whoever receives the getter; nothing in this class invokes it.
	/// </summary>
	private System.Action<ITrain, Passenger> mTrainCallBack;	// 回调函数；

    /// <summary>
    /// When not supplied, index and insertIndex default to -1, and train and the callback to null.
    /// </summary>
    public PassengerGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, AfterCreateRole callback, EPassengerType type, 
        int index = -1, int insertIndex = -1, ITrain train = null, System.Action<ITrain, Passenger> EndCallBack = null)
        : base(appr, pos, rot, defaultVisible, callback)
    {
        mType = type;
        mIndex = index;
        mInsertIndex = insertIndex;
        mTrain = train;
        mTrainCallBack = EndCallBack;
    }

    public EPassengerType PassengerType { get { return mType; } }
    public int Index { get { return mIndex; } }
    public int InsertIndex { get { return mInsertIndex; } }
    public ITrain Train { get { return mTrain; } }
	public System.Action<ITrain, Passenger> CallBack { get {return mTrainCallBack; } }
}

public class DeviceGetter : RoleGetter
{
    public sClientDevice DeviceData;
    public sSceneDevice SceneDevice;

    public DeviceGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, AfterCreateRole callback,sClientDevice data,sSceneDevice scenedata)
        : base(appr, pos, rot, defaultVisible, callback)
    {
        this.DeviceData = data;
        this.SceneDevice = scenedata;
    }
}


/// <summary>
/// Tracks pending getters of one kind and delivers finished roles to one typed callback; T is the
/// getter type that callback accepts.
/// </summary>
public class RoleGetterManager<T> where T : RoleGetter
{
    /// <summary>
    /// Holds each getter from CreateRole until its callback; GetRoleBack removes it when the
    /// callback fires.
    /// </summary>
    protected HashSet< RoleGetter > mGetterSet;
    protected System.Action<T> mGetRoleCallback;

    public RoleGetterManager(System.Action<T> mRoleCallBack)
    {
        mGetterSet = new HashSet<RoleGetter>();
        mGetRoleCallback = mRoleCallBack;
    }

    /// <summary>
    /// Receives every role the factory finishes for this manager. A getter still in the set, of
    /// type T and not cleared, is marked Complete and passed to the callback, which then owns the
    /// role. In any other case (unknown, cleared or not a T) the role is returned to RoleFactory,
    /// so late results are recycled.
    /// </summary>
    protected virtual void GetRoleBack(RoleGetter getter)
    {
        if (getter == null)
            return;

        if (mGetterSet.Contains(getter))
        {
            mGetterSet.Remove(getter);
            T tgetter = getter as T;

            // A cleared (Empty) getter is still removed from the set above, then falls through to
            // the return below.
            if (tgetter != null && tgetter.GetterState != ERoleGetState.Empty)
            {
                tgetter.GetterState = ERoleGetState.Complete;
                mGetRoleCallback(tgetter);
                return;
            }
        }

        // 如果不符合目的，则返回；
        if (getter.Role == null)
            return;

        MonoSingleton<RoleFactory>.Inst.Return(getter.Role);
    }

    /// <summary>
    /// Builds a plain RoleGetter. Delivery needs the getter to be a T, so in a typed subclass
    /// manager the role from this path goes back to the factory instead of the callback.
    /// </summary>
    public virtual void CreateRole(eCreateType type, Appearance appearance, Vector3 position, Quaternion rotation, bool defaultVisible, GameObject root)
    {
        RoleGetter getter = CreateRoleGetter(appearance, position, rotation, defaultVisible);

        CreateRole(type, getter, root);
    }

    public virtual void CreateRole(eCreateType type, RoleGetter getter, GameObject root)
    {
        // The getter is registered and marked Loading before the factory starts, so GetRoleBack
        // finds it even when the factory calls back without yielding, as the empty type does.
        mGetterSet.Add(getter);
        getter.GetterState = ERoleGetState.Loading;
        MonoSingleton<RoleFactory>.Inst.CreateRole(type, getter, root);
    }

    /// <summary>
    /// Sets GetRoleBack as the completion callback, as every typed manager below also does for its
    /// own getters.
    /// </summary>
    public virtual RoleGetter CreateRoleGetter(Appearance appearance, Vector3 position, Quaternion rotation, bool defaultVisible)
    {
        return new RoleGetter(appearance, position, rotation, defaultVisible, GetRoleBack);
    }

    // 置空
    public virtual void Clear()
    {
        // Marks each pending getter Empty without removing it; the getter leaves the set, and its
        // role goes back to the pool, when its callback later arrives.
        foreach (RoleGetter rg in mGetterSet)
            rg.Clear();
    }
}

/// <summary>
/// Each typed manager adds a CreateRole overload that builds its getter subclass with GetRoleBack
/// and then calls the base CreateRole, so the result reaches the typed callback.
/// </summary>
public class PlayerGetterManager : RoleGetterManager<PlayerGetter>
{
    public PlayerGetterManager(System.Action<PlayerGetter> mRoleCallBack)
        : base(mRoleCallBack)
    {
        
    }

    public virtual void CreateRole(eCreateType type, Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, GameObject root, bool isNewHand, uint index)
    {
        PlayerGetter getter = CreateRoleGetter(appr, pos, rot, defaultVisible, isNewHand, index);

        CreateRole(type, getter, root);
    }

    /// <summary>
    /// 获取角色
    /// </summary>
    protected PlayerGetter CreateRoleGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, bool isNewHand, uint index)
    {
        return new PlayerGetter(appr, pos, rot, defaultVisible, GetRoleBack, isNewHand, index);
    }
}

public class BattleRoleGetterManager : RoleGetterManager<BattleRoleGetter>
{
    public BattleRoleGetterManager(System.Action<BattleRoleGetter> mRoleCallBack)
        : base(mRoleCallBack)
    {
        
    }

    public void CreateRole(eCreateType type, Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, GameObject root,
        float height,float radius,BattleManData battleman)
    {
        BattleRoleGetter getter = CreateRoleGetter(appr, pos, rot, defaultVisible, height , radius, battleman);

        CreateRole(type, getter, root);
    }

    protected BattleRoleGetter CreateRoleGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible,
        float height,float radius,BattleManData battleman)
    {
        return new BattleRoleGetter(appr, pos, rot, defaultVisible, GetRoleBack,height,radius,battleman);
    }
}

public class NpcGetterManager : RoleGetterManager<NpcGetter>
{
    public NpcGetterManager(System.Action<NpcGetter> mRoleCallBack)
        : base(mRoleCallBack)
    {
        
    }

    public void CreateRole(eCreateType type, Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, GameObject root, NpcDataEx npc)
    {
        NpcGetter getter = CreateRoleGetter(appr, pos, rot, defaultVisible, npc);

        CreateRole(type, getter, root);
    }

    /// <summary>
    /// 获取角色
    /// </summary>
    protected NpcGetter CreateRoleGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, NpcDataEx npc)
    {
        return new NpcGetter(appr, pos, rot, defaultVisible, GetRoleBack, npc);
    }
}

public class ReinforceGetterManager : RoleGetterManager<ReinforceGetter>
{
    public ReinforceGetterManager(System.Action<ReinforceGetter> mRoleCallBack)
        : base(mRoleCallBack)
    {

    }

    public void CreateRole(eCreateType type, Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, GameObject root, ushort Index)
    {
        ReinforceGetter getter = CreateRoleGetter(appr, pos, rot, defaultVisible, Index);

        CreateRole(type, getter, root);
    }

    /// <summary>
    /// 获取角色
    /// </summary>
    protected ReinforceGetter CreateRoleGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, ushort Index)
    {
        return new ReinforceGetter(appr, pos, rot, defaultVisible, GetRoleBack, Index);
    }
}

public class PassengerGetterManager : RoleGetterManager<PassengerGetter>
{
    public PassengerGetterManager(System.Action<PassengerGetter> mRoleCallBack)
        : base(mRoleCallBack)
    {

    }

    public void CreateRole(eCreateType type, Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, GameObject root,
        EPassengerType passtype, int index = -1, int insertIndex = -1, ITrain train = null, System.Action<ITrain, Passenger> EndCallBack = null)
    {
        PassengerGetter getter = CreateRoleGetter(appr, pos, rot, defaultVisible, passtype, index, insertIndex, train, EndCallBack);

        CreateRole(type, getter, root);
    }

    /// <summary>
    /// 获取角色
    /// </summary>
    protected PassengerGetter CreateRoleGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, EPassengerType type,
        int index = -1, int insertIndex = -1, ITrain train = null, System.Action<ITrain, Passenger> EndCallBack = null)
    {
        return new PassengerGetter(appr, pos, rot, defaultVisible, GetRoleBack, type, index, insertIndex, train, EndCallBack);
    }
}

public class PickingGetterManager : RoleGetterManager<PickingGetter>
{
    public PickingGetterManager(System.Action<PickingGetter> mRoleCallBack)
        : base(mRoleCallBack)
    {

    }

    public void CreateRole(eCreateType type, Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible,
        GameObject root, sPickingType picktype, sScenePicking scenepick)
    {
        PickingGetter getter = CreateRoleGetter(appr, pos, rot, defaultVisible, picktype, scenepick);

        CreateRole(type, getter, root);
    }

    /// <summary>
    /// 获取角色
    /// </summary>
    protected PickingGetter CreateRoleGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, 
        sPickingType picktype, sScenePicking scenepick)
    {
        return new PickingGetter(appr, pos, rot, defaultVisible, GetRoleBack, picktype, scenepick);
    }
}

public class DeviceGetterManager : RoleGetterManager<DeviceGetter>
{
    public DeviceGetterManager(System.Action<DeviceGetter> mRoleCallBack)
        : base(mRoleCallBack)
    {

    }

    public void CreateRole(eCreateType type, Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible,
         GameObject root, sClientDevice data, sSceneDevice scenedata)
    {
        DeviceGetter getter = CreateRoleGetter(appr, pos, rot, defaultVisible, data, scenedata);

        CreateRole(type, getter, root);
    }

    /// <summary>
    /// 获取角色
    /// </summary>
    protected DeviceGetter CreateRoleGetter(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, sClientDevice data, sSceneDevice scenedata)
    {
        return new DeviceGetter(appr, pos, rot, defaultVisible, GetRoleBack, data, scenedata);
    }
}

/// <summary>
/// 选择器的方向
/// </summary>
public class SelectDirection : MonoSingleton<SelectDirection>, IWatcher<ESceneStatus>, IWatcher<SelectRole>
{
    /// <summary>
    /// Marker created by LoadDirection. It is parented under the selected role while a selection
    /// exists, and is otherwise inactive under this object.
    /// </summary>
    private GameObject mDirection;
    /// <summary>
    /// 场景是否可用
    /// </summary>
    private bool isSceneAvailable;
    /// <summary>
    /// The marker's local rotation at creation, reapplied each time it is attached to a new
    /// selection.
    /// </summary>
    private Quaternion defaultRotation;

    /// <summary>
    /// Registers for both notification types; OnDestroy unregisters them.
    /// </summary>
    protected override void Init()
    {
        isSceneAvailable = false;
        // Keeps the marker's owner across scenes; ExitScene handling moves the marker back under
        // it.
        DontDestroyOnLoad(this);

        Singleton<NotifyManager>.Inst.Register((IWatcher<SelectRole>)this);
        Singleton<NotifyManager>.Inst.Register((IWatcher<ESceneStatus>)this);
    }

    /// <summary>
    /// Ignored until FinishLoadingScene. A None selection hides the marker. Otherwise the selected
    /// object must be active in the hierarchy and the marker must already exist, or nothing
    /// changes.
    /// </summary>
    public void OnStateChange(SelectRole state)
    {
        if (!isSceneAvailable)
            return;

        if (state.SelectKind == ESelectKind.None)
        {
            DisableDirection();
            return;
        }
        else
        {
            if ((state.Selected == null) || (!state.Selected.activeSelf) || (!state.Selected.activeInHierarchy) || (mDirection == null))
            {
                return;
            }
        }

        if( state.SelectKind != ESelectKind.None)
        {
            if (!state.Selected)
                return;

			// Attaches the marker at the selected object's origin with the stored rotation and
			// unit scale.
			mDirection.SetActive(true);
			mDirection.transform.SetParent(state.Selected.transform);
			mDirection.transform.localPosition = Vector3.zero;
			mDirection.transform.localRotation = defaultRotation;
			mDirection.transform.localScale = Vector3.one;
        }
    }

    public void OnStateChange(ESceneStatus state)
    {
        switch(state)
        {
            case ESceneStatus.FinishLoadingScene:
                isSceneAvailable = true;
                break;
            // On scene exit the marker is hidden and taken back under this object before its
            // current parent can be unloaded with the scene.
            case ESceneStatus.ExitScene:
                isSceneAvailable = false;

                DisableDirection();
                break;
        }
    }

    /// <summary>
    /// Creates the marker once; later calls do nothing while it still exists.
    /// </summary>
    public void LoadDirection()
    {
        if (!mDirection)
        {
            LoadDirectionCallback();
        }
    }

    #region 内部方法
    private void DisableDirection()
    {
        // Unity's object check is also false for a marker destroyed along with its former parent,
        // so such a marker is skipped.
        if (mDirection)
        {
            mDirection.SetActive(false);
            mDirection.transform.SetParent(transform);
        }
	}

	private void LoadDirectionCallback()
	{
		// The marker starts inactive under this object, and its transform is passed to
		// EffectSys.Play for the looping effect.
		mDirection = new GameObject("Selected");
		mDirection.transform.SetParent(transform);
		defaultRotation = mDirection.transform.localRotation;
		mDirection.SetActive(false);

		MonoSingleton<EffectSys>.Inst.Play(EShowParticle.Loop, 4031, 9, true, mDirection.transform);
    }
    #endregion

    #region mono方法

    void OnDestroy()
    {
        // Unregistering is skipped when no NotifyManager instance exists, so teardown never goes
        // through Inst in that case.
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<ESceneStatus>)this);
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<SelectRole>)this);
        }
    }
    #endregion
}
