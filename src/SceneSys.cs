/*
 * Drives scene changes for the game. A persistent singleton owns the main camera, the directional
 * light and the A* object, loads and tears down scenes, and tracks which branch and limit rules
 * apply. ChangeScene is the central coroutine: it runs ExitScene to clear every manager, then
 * loads scene data, materials, stage and terrain while advancing the static load counters, then
 * calls EnterScene. SetSceneType ties the shared state together: it copies model rules from
 * mLimit, places camera and light, and starts the music for the current EScene. Loading is marked
 * complete only after both NPC and player loading report done through the notify callbacks.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// 场景总控制
/// </summary>
public class SceneSys : MonoSingleton<SceneSys>, IWatcher<ESceneStatus>
{

    #region 变量定义

    /// <summary>
    /// Rebuilt on every CountCameraPos call; only the latest curve is kept.
    /// </summary>
    private Bezier mPosBezier;

    /// <summary>
    /// Rebuilt on every CountCameraRot call; only the latest curve is kept.
    /// </summary>
    private Bezier mRotBezier;

    /// <summary>
    /// 向北方移动灯
    /// </summary>
    private bool mUseLightMove = false;
    /// <summary>
    /// 场景数据
    /// </summary>
    private sSceneType mScenedata;
    /// <summary>
    /// 场景ID
    /// </summary>
    private ushort mSceneID = 0;
    /// <summary>
    /// 场景类型
    /// </summary>
    private EScene mSceneKind;
    /// <summary>
    /// 场景音乐ID
    /// </summary>
    private ushort MusicNo = 0;
    /// <summary>
    /// 战斗场景音乐ID
    /// </summary>
    private ushort BattleMusicNo = 0;
    /// <summary>
    /// 上一个场景类型
    /// </summary>
    private EScene mBeforeSceneKind;
    /// <summary>
    /// 摄像机控制
    /// </summary>
    private CameraControl mCameraControl;
    /// <summary>
    /// Astar 网络
    /// </summary>
    private AstarPath mAstarPath;
    /// <summary>
    /// 灯光
    /// </summary>
    private Light mLigth;
    /// <summary>
    /// 灯光移动控制
    /// </summary>
    private UpdateLight mUpdateLight;
    /// <summary>
    /// 场景信息
    /// </summary>
    private SceneInfo mSceneInfo;
    /// <summary>
    /// 战斗场景信息
    /// </summary>
    private SceneInfo mBattleSceneInfo;
    /// <summary>
    /// 动态设置
    /// </summary>
    private sDynamicFlag[] mSceneFlagAy;
    /// <summary>
    /// Set by Init and ResetFirstTimeEnterScene; EnterScene uses it to run its one-off work once,
    /// then clears it.
    /// </summary>
    private bool mFirstTimeEnterScene = false;
    /// <summary>
    /// 基准平面
    /// </summary>
    private GameObject mBasePlane;
    /// <summary>
    /// 基准平面材质
    /// </summary>
    private Material mBasePlaneMaterial;
    /// <summary>
    /// 场景限制
    /// </summary>
    private sSceneLimit mLimit;

    /// <summary>
    /// 半透明Model种类
    /// </summary>
    private byte mModelKind;
    /// <summary>
    /// 半透明Model种类条件1
    /// </summary>
    private ushort mModelLimit1;
    /// <summary>
    /// 半透明Model种类条件2
    /// </summary>
    private ushort mModelLimit2;
    /// <summary>
    /// 分线情况
    /// </summary>
    private byte mBranch;
    /// <summary>
    /// 总分线情况
    /// </summary>
    private byte mBranchNo;
    /// <summary>
    /// 特殊场景参数(分享玩家ID)
    /// </summary>
    private string mSpecificSceneParam = "";
    /// <summary>
    /// Filled by SetBranchNo from the branch list and null until then, which GetBranchType treats
    /// as every branch allowed.
    /// </summary>
    private List<bool> mBranchType;

    #region 固定状态

    /// <summary>
    /// 固定镜头 城镇
    /// </summary>
    public readonly Vector3 TownPos = new Vector3(12.39f, 16.43f, -12.48f);
    /// <summary>
    /// 固定镜头 城镇
    /// </summary>
    public readonly Vector3 TownRot = new Vector3(40.78f, 315f, 1.12f);
    /// <summary>
    /// 固定镜头 城镇 (Need Change)
    /// </summary>
    public readonly Vector3 OutskirtPos = new Vector3(12.39f, 16.43f, -12.48f);
    /// <summary>
    /// 固定镜头 城镇 (Need Change)
    /// </summary>
    public readonly Vector3 OutskirtRot = new Vector3(40.78f, 315f, 1.12f);
    /// <summary>
    /// 固定镜头 郊外<特殊地图:帐篷内>
    /// </summary>
    public readonly Vector3 ExPos = new Vector3(8.1f, 3.8f, -0.6f);
    /// <summary>
    /// 固定镜头 郊外<特殊地图:帐篷内>
    /// </summary>
    public readonly Vector3 ExRot = new Vector3(11.9f, 273.9f, 0f);
    /// <summary>
    /// 固定镜头 战斗 (普屏)
    /// </summary>
    public readonly Vector3 BattlePosNormal = new Vector3(17.96f, 11.72f, -11.95f);
    /// <summary>
    /// 固定镜头 战斗 (宽屏)
    /// </summary>
    public readonly Vector3 BattlePosWidth = new Vector3(14.2f, 9.5f, -9.4f);
    /// <summary>
    /// 固定镜头 战斗 ()
    /// </summary>
    public readonly Vector3 BattleRot = new Vector3(28.92f, 302.53f, 1.43f);

    #endregion

    #region 加载进度

    /// <summary>
    /// Number of load steps for the current change: 1 when leaving to no scene, 6 for a full load.
    /// </summary>
    private static float totalCount = 0;

    /// <summary>
    /// 加载进度
    /// </summary>
    public static float loadProgress { get { return loadedCount / totalCount; } }

    /// <summary>
    /// Steps finished so far. ChangeScene resets it to 0 and adds one per step, so loadProgress
    /// reads 3 / 6 = 0.5 halfway through a full load.
    /// </summary>
    private static float loadedCount = 0;

    #endregion

    #endregion

    #region 构造

    /// <summary>
    /// SceneSys
    /// </summary>
    public SceneSys()
    {
    }

    #endregion

    #region 属性定义

    /// <summary>
    /// 场景ID
    /// </summary>
    public ushort SceneID
    {
        get { return mSceneID; }
    }
    /// <summary>
    /// 分线号码
    /// </summary>
    public byte Branch
    {
        get { return mBranch; }
    }
    /// <summary>
    /// 半透明种类
    /// </summary>
    public byte ModelKind
    {
        get { return mModelKind; }
    }
    /// <summary>
    /// 特殊场景参数(分享玩家ID)
    /// </summary>
    public string SpecificSceneParam
    {
        get { return mSpecificSceneParam; }
        set { mSpecificSceneParam = value; }
    }
    /// <summary>
    /// 总分线数
    /// </summary>
    public byte BranchNo
    {
        get { return mBranchNo; }
    }
    /// <summary>
    /// 场景固有属性
    /// </summary>
    public SceneInfo SceneInfo
    {
        get { return mSceneInfo; }
    }
    /// <summary>
    /// 用了城镇场景模型编号
    /// </summary>
    public ushort CityNo
    {
        get
        {
            // Reads the data loaded by the last full ChangeScene; leaving to scene 0 keeps the old
            // values, since Clear does not reset mScenedata.
            return mScenedata.CityNo;
        }
    }
    /// <summary>
    /// 使用风格材质编号
    /// </summary>
    public byte UseStyleNO
    {
        get
        {
            // mSceneInfo is created on the first full ChangeScene, so this and UseOverlayNO need
            // that load to have run.
            return mSceneInfo.StyleNo;
        }
    }
    /// <summary>
    /// 使用叠加编号
    /// </summary>
    public byte UseOverlayNO
    {
        get
        {
            return mSceneInfo.OverlayNo;
        }
    }
    /// <summary>
    /// 当前场景枚举
    /// </summary>
    public EScene SceneKind
    {
        get { return this.mSceneKind; }
    }
    public Camera MainCamera
    {
        // mCameraControl is created in Init, so this needs the singleton initialised.
        get { return this.mCameraControl.MainCamera; }
    }
    public CameraControl CameraControl
    {
        get { return this.mCameraControl; }
    }
    public bool UseLightMove
    {
        get { return mUseLightMove; }
        set { mUseLightMove = value; }
    }
    public bool IsLoadingComplete { get; set; }
    /// <summary>
    /// 场景限制ID
    /// </summary>
    public uint LimitID
    {
        get { return mLimit.ID; }
    }
    /// <summary>
    /// 是否有小地图
    /// </summary>
    public bool isHaveSmallMap
    {
        get
        {
            // These flag properties ask GFunction whether mLimit, which ChangeScene loads from the
            // scene's CheckNo, allows the named ESceneLimit.
            return GFunction.CheckSceneLimitByLimit(mLimit, ESceneLimit.ShowSmallMap);
        }
    }
    /// <summary>
    /// 是否有中地图
    /// </summary>
    public bool isHaveMiddleMap
    {
        get
        {
            return GFunction.CheckSceneLimitByLimit(mLimit, ESceneLimit.ShowMiddleMap);
        }
    }
    /// <summary>
    /// 是否有大地图
    /// </summary>
    public bool isHaveBigMap
    {
        get
        {
            return GFunction.CheckSceneLimitByLimit(mLimit, ESceneLimit.ShowWorldMap);
        }
    }
    /// <summary>
    /// 是否允许PK
    /// </summary>
    public bool isPKscene
    {
        get
        {
            return GFunction.CheckSceneLimitByLimit(mLimit, ESceneLimit.CanPVP);
        }
    }
    /// <summary>
    /// 是否允许假PK
    /// </summary>
    public bool isFakePVPscene
    {
        get
        {
            return GFunction.CheckSceneLimitByLimit(mLimit, ESceneLimit.CanFakePVP);
        }
    }
    /// <summary>
    /// 是否允许切换线路
    /// </summary>
    public bool isChangeScene
    {
        get
        {
            return GFunction.CheckSceneLimitByLimit(mLimit, ESceneLimit.ChangeSceneIndex);
        }
    }
    /// <summary>
    /// 战败是否会被传送出去
    /// </summary>
    public bool isBattleFailTeleport
    {
        get
        {
            return GFunction.CheckSceneLimitByLimit(mLimit, ESceneLimit.BattleFailTeleOut);
        }
    }
    /// <summary>
    /// 同公会PK判断
    /// </summary>
    public bool isSameGuildPK
    {
        get
        {
            return GFunction.CheckSceneLimitByLimit(mLimit, ESceneLimit.SameGuildPK);
        }
    }
    /// <summary>
    /// 同阵营PK判断
    /// </summary>
    public bool isSameCampPK
    {
        get
        {
            return GFunction.CheckSceneLimitByLimit(mLimit, ESceneLimit.SameCampPK);
        }
    }
    /// <summary>
    /// 是否是活动场景
    /// </summary>
    public bool isActivityScene
    {
        get
        {
            // Two scene kinds count as activity scenes.
            return mScenedata.Kind == ESceneKind.Activity || mScenedata.Kind == ESceneKind.ActivityAndShowBoosMsg;
        }
    }

    #endregion

    #region 功能函数-特殊模型

    /// <summary>
    /// 检测特殊Model种类
    /// </summary>
    public void CheckRoleShowID(ref Appearance appr)
    {
        // Appearances with showID 0 are left as they are. Otherwise the scene's model rule, copied
        // from mLimit by SetSceneLimit, picks an NPC entry whose model replaces the role's.
        // mModelKind values other than 1 to 3 leave tSNpcBasic at its default, so nothing changes.
        if (appr.showID == 0) return;
        sNpcBasic tSNpcBasic = new sNpcBasic();
        switch (mModelKind)
        {   // 阵营战特殊表现
            case 1:
                // Militia roles take Model1 when it is set. Everyone else, and militia when Model1
                // is 0, take Model2 if it is set.
                if (appr.guildKind == GUtil.ToInt<ECampKind>(ECampKind.Militia) && mModelLimit1 != 0)
                {
                    tSNpcBasic = GData.Inst.GetNpcBasicData(mModelLimit1);
                }
                else if (mModelLimit2 != 0)
                {
                    tSNpcBasic = GData.Inst.GetNpcBasicData(mModelLimit2);
                }
                break;
            // 救国战特殊表现
            case 2:
                // Roles whose guild matches the local player's faction take Model1; others, or all
                // when Model1 is 0, take Model2.
                if (GPlayerData.Inst.FactionID == appr.guildID && mModelLimit1 != 0)
                {
                    tSNpcBasic = GData.Inst.GetNpcBasicData(mModelLimit1);
                }
                else if (mModelLimit2 != 0)
                {
                    tSNpcBasic = GData.Inst.GetNpcBasicData(mModelLimit2);
                }
                break;
            // 约会系统特殊表现
            case 3:
                // Boys take Model1 and girls Model2; a zero entry leaves that gender unchanged.
                if (appr.gender == EGender.PB_Boy && mModelLimit1 != 0)
                {
                    tSNpcBasic = GData.Inst.GetNpcBasicData(mModelLimit1);
                }
                else if (appr.gender == EGender.PG_Girl && mModelLimit2 != 0)
                {
                    tSNpcBasic = GData.Inst.GetNpcBasicData(mModelLimit2);
                }
                break;
        }
        // The NPC entry is only applied when its NpcID is non-zero. Height is scaled by 0.001 and
        // size by 0.01, so Height 1800 and ModelSize 120 give 1.8 and 1.2.
        if (tSNpcBasic.NpcID != 0)
        {
            appr.showID = tSNpcBasic.ModelAppear;
            appr.animatorID = tSNpcBasic.ActGroup;
            appr.height = tSNpcBasic.Height * 0.001f;
            appr.scale = tSNpcBasic.ModelSize * 0.01f;
        }
    }

    #endregion

    #region 继承方法

    private void Awake()
    {
        // Keeps this object, and the camera, light and A* children parented under it, across Unity
        // scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    #endregion

    #region 功能函数

    /// <summary>
    /// 检查视角反转
    /// </summary>
    /// <returns></returns>
    public bool CheckViewChange()
    {
        // True only in the outskirts for scene IDs below 9000. It reads SceneKind through the
        // singleton instance.
        return MonoSingleton<SceneSys>.Inst.SceneKind == EScene.Outskirt && mScenedata.ID < 9000;
    }

    #region 场景相关

    /// <summary>
    /// 设置场景类型
    /// </summary>
    /// <param name="scenetype"></param>
    /// <param name="issetcamera"></param>
    public void SetSceneType(EScene scenetype, bool issetcamera = true)
    {
        // The outgoing kind is saved first so SetBeforeSceneType can return to it. The limit copy
        // comes before anything that reads mModelKind. SetCameraType and SetLightType need
        // mCameraControl and mLigth, which Init creates before its own first call here.
        this.mBeforeSceneKind = this.mSceneKind;
        this.mSceneKind = scenetype;
        this.SetSceneLimit();
        this.SetCameraType(scenetype);
        this.SetLightType(scenetype);
        // ChangeScene passes false both while loading and while leaving a scene, so the camera
        // target is left alone.
        if (issetcamera)
        {
            this.SetCameraTarget();
        }
        this.PlaySceneAudio();
    }

    /// <summary>
    /// 设置场景限制
    /// </summary>
    private void SetSceneLimit()
    {
        // Copies the special-model rule from mLimit, which ChangeScene sets before SetSceneType
        // runs; CheckRoleShowID reads these copies.
        mModelKind = mLimit.ModelKind;
        mModelLimit1 = mLimit.Model1;
        mModelLimit2 = mLimit.Model2;
    }

    #endregion

    #region 摄像机相关

    /// <summary>
    /// 设置摄像机类型
    /// </summary>
    public void SetCameraType(EScene sceneType)
    {
        // These defaults hold for any other EScene, such as None: camera at the origin, no
        // rotation, near plane 0.01.
        float tNearValue = 0.01f;
        //摄像机位置;
        Vector3 tPosVector = Vector3.zero;
        //摄像机角度;
        Vector3 tRotVector = Vector3.zero;
        switch (sceneType)
        {
            case EScene.Town:
                tNearValue = 0.3f;
                tPosVector = TownPos;
                tRotVector = TownRot;
                break;
            case EScene.Outskirt:
                tNearValue = 0.3f;
                tPosVector = OutskirtPos;
                tRotVector = OutskirtRot;
                //特殊场景镜头设定
                if (mScenedata.ID > 9000)
                {
                    uint cameraID = mScenedata.InfoAy[0];
                    switch (cameraID)
                    {
                        //帐篷内(明亮)
                        case 1:
                            tNearValue = 0.3f;
                            tPosVector = ExPos;
                            tRotVector = ExRot;
                            break;
                        default:
                            break;
                    }
                }
                break;
            case EScene.Battle:
                tNearValue = 0.01f;
                // Wide screens use a closer battle position; the rotation is shared.
                if (GData.Inst.WidthView)
                {
                    tPosVector = BattlePosWidth;
                }
                else
                {
                    tPosVector = BattlePosNormal;
                }
                tRotVector = BattleRot;
                break;
        }
        this.mCameraControl.SetCameraPos(tPosVector);
        this.mCameraControl.SetCameraRot(tRotVector);
        this.mCameraControl.SetCameraNear(tNearValue);
        // SetBattleView runs only for battles, after position, rotation and near plane are set.
        if (sceneType == EScene.Battle)
        {
            mCameraControl.SetBattleView();
        }
    }

    #endregion

    #region 灯光相关

    /// <summary>
    /// 设置灯光阴影
    /// </summary>
    public void SetLightShadows(bool enable = false)
    {
        mLigth.shadows = enable ? LightShadows.Soft : LightShadows.None;
    }

    /// <summary>
    /// 设置灯光亮度
    /// </summary>
    public void SetLightIntensity(float angle)
    {
        // Intensity rises linearly from 0.3 at 0 degrees to 1.3 at 90, so 45 gives 0.8. Angles
        // above 90, including the 270 to 360 range Unity reports for a light tilted the other way,
        // fall back to 0.3.
        mLigth.intensity = angle > 90 ? 0.3f : angle / 90f + 0.3f;
    }
    /// <summary>
    /// 设置灯光移动
    /// </summary>
    public void SetLightMove()
    {
        // Each of the three light-move methods reaches UpdateLight only while mUseLightMove is
        // set.
        if (mUseLightMove)
        {
            this.mUpdateLight.SetMove();
        }
    }
    /// <summary>
    /// 开始灯光移动
    /// </summary>
    public void StartLightMove()
    {
        if (mUseLightMove)
        {
            this.mUpdateLight.StartMove();
        }
    }
    /// <summary>
    /// 清除灯光移动
    /// </summary>
    public void ClearLightMove()
    {
        if (mUseLightMove)
        {
            this.mUpdateLight.Clear();
        }
    }

    #endregion

    #region 设置摄像机方法

    /// <summary>
    /// 设置摄像机目标
    /// </summary>
    public void SetCameraTarget(Transform target = null, bool teleport = false)
    {
        // With no target given, the camera follows the local player only when that player is
        // attached to a role; otherwise the target becomes null.
        if (!target && PlayerManager.Inst.Self.isAttachToRole)
        {
            target = PlayerManager.Inst.Self.transform;
        }
        mCameraControl.Target = target;
        this.mCameraControl.ResetControl();
        // Battles override the target after ResetControl: the camera is detached and moved to the
        // battle scene position.
        if (mSceneKind == EScene.Battle)
        {
            mCameraControl.Target = null;
            mCameraControl.transform.position = BattleSys.Inst.BattleScenePos;
        }
        // Teleport asks the camera to jump to its target; in battle the target has already been
        // cleared at this point.
        if (teleport)
        {
            this.mCameraControl.TeleportToTarget();
        }
    }

    #endregion

    #region 计算值

    /// <summary>
    /// 计算值
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public Vector3 CountCameraPos(float v)
    {
        // Blends the town and outskirt camera positions along a Bezier with both control points at
        // the origin; v is passed straight to GetPointAtTime.
        mPosBezier = new Bezier(TownPos, new Vector3(0, 0, 0), new Vector3(0, 0, 0), OutskirtPos);
        return mPosBezier.GetPointAtTime(v);
    }
    /// <summary>
    /// 计算值
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public Vector3 CountCameraRot(float v)
    {
        // Same curve shape for rotations, treating the Euler angles as a plain vector.
        mRotBezier = new Bezier(TownRot, new Vector3(0, 0, 0), new Vector3(0, 0, 0), OutskirtRot);
        return mRotBezier.GetPointAtTime(v);
    }

    public void PlaySceneAudio()
    {
        // Town and outskirts share the scene's MusicNo and battles use BattleMusicNo, both taken
        // from the scene data in ChangeScene. Any other kind, including None after leaving a
        // scene, plays audio 1.
        switch (mSceneKind)
        {
            case EScene.Town:
                MultimediaSys.Inst.PlayAudio(MusicNo, MultimediaSys.PlayMode.PlayOneShot, 1);
                break;
            case EScene.Outskirt:
                MultimediaSys.Inst.PlayAudio(MusicNo, MultimediaSys.PlayMode.PlayOneShot, 1);
                break;
            case EScene.Battle:
                MultimediaSys.Inst.PlayAudio(BattleMusicNo, MultimediaSys.PlayMode.PlayOneShot, 1);
                break;
            default:
                MultimediaSys.Inst.PlayAudio(1, MultimediaSys.PlayMode.PlayOneShot, 1);
                break;
        }
    }
    public void SetBeforeSceneType()
    {
        // SetSceneType saves the current kind before switching, so this swaps the two. Returning
        // from Battle to Outskirt leaves Battle as the saved kind, and a second call would go back
        // to Battle. The camera target is reset too.
        SetSceneType(mBeforeSceneKind);
        StartLightMove();
    }

    #endregion

    #region 场景相关

    public void EnterScene()
    {
        // The guild data fetch runs only on the first entry after Init or
        // ResetFirstTimeEnterScene, and only for players in a guild; the limited product's page
        // opens there too, while its show flag is unset (a role past the new-hand part).
        if (mFirstTimeEnterScene)
        {
            if (GPlayerData.Inst.Role.GuildID > 0)
            {
                FactionSys.Inst.ObtainFactionData();
            }
            Singleton<LimitedProductSys>.Inst.OpenUIShowControl(LimitedProductSys.eLimitedKind.LimitedProdcut);
            mFirstTimeEnterScene = false;
        }
        // Floor and UI set-up run on every entry, after the scene's stage data is loaded.
        this.InitSceneFloor();
        this.InitUI();
    }

    private IEnumerator ExitScene()
    {
        // Stops the local player before teardown. IsLoadingComplete is cleared here so DoComplete
        // can fire again once the next scene's NPCs and players finish loading.
        PlayerManager.Inst.Self.StopMove();
        this.IsLoadingComplete = false;
        CreateSceneSys.Inst.Clear();
        LoginSceneSys.Inst.Clear();
        PlayerManager.Inst.ClearAllPlayer();
        //清除NPC
        NpcManager.Inst.ClearAllNpc();
        //清除Passenger
        PassengerManager.Inst.ClearAllPassengers();
        //清除Device
        DeviceManager.Inst.ClearAllDevice();
        //清除背景砖块
        FloorManager.Inst.ClearFloor();
        //清除拾取物
        PickingManager.Inst.ClearAllPicking();
        //销毁RenderTexture
        RenderTextureManager.ClearAll();
        //清除组合武器
        CombineBodySys.Inst.UnloadAllCombineModel();
        //清除模型大场景
        MergeTerrainSys.Inst.Clear();
        //清空全部特效
        EffectSys.Inst.UnLoadAllEffect();
        TSM_EventManager.Inst.Clear();

        //清除战斗模块
        BattleSys.Inst.BattleClear();
        //清除战斗结算
        BattleResultSys.Inst.CloseResult();
        //清空图鉴模块
        CollectionSys.Inst.Clear();

        // The ExitScene notice goes out only after every manager above has been cleared.
        Singleton<NotifyManager>.Inst.Notify(ESceneStatus.ExitScene);

        //返回登陆需要的清空
        if (LoginManager.Inst.IsLogin)
        {
            // Only a logged-in session returns to the main UI here.
            UGUIManager.Inst.ReturnToMainUI();
        }

        //清除基准平面
        ClearBasePlane();
        // 场景离开时清理的资源
        yield return CoroutineMgr.StartCoroutineEx(RMS.ClearUnUseData()).coroutine;
    }

    private void InitSceneFloor()
    {
        FloorManager.Inst.LoadFloor(GData.Inst.GetFloorDic());
    }

    /// <summary>
    /// Coroutine that moves the client to a scene and branch. Face is divided by 1000, and
    /// uint.MaxValue means none: 90000 becomes 90, MaxValue becomes 0. Scene 0 leaves the current
    /// scene. The same scene and branch without Reload only teleports. Anything else runs a full
    /// six-step load.
    /// </summary>
    public IEnumerator ChangeScene(ushort sceneID, byte branch, float posX = 0f, float posZ = 0f, uint Face = uint.MaxValue, bool Reload = false)
    {
        //强制引导状态中客户端不允许切线
        if (TeachSys.Inst.TeachError)
        {
            // While the forced tutorial reports an error nothing changes, not even the game state.
            yield break;
        }

        //关闭灯光移动
        ClearLightMove();

        //进入场景地图停止
        Main.state = EGameState.LoadScene;
        if (Face == uint.MaxValue)
        {
            Face = 0;
        }
        else
        {
            Face = Face / 1000;
        }

        if (sceneID == 0)
        {
            //退出场景

            //初始化进度条
            SceneSys.loadedCount = 0;
            // Leaving counts as one step, the ExitScene teardown.
            SceneSys.totalCount = 1;

            //关闭主界面
            UGUIManager.Inst.CloseUI(8);

            LoadingSys.Inst.OpenLoading();
            yield return CoroutineMgr.StartCoroutineEx(ExitScene());

            SceneSys.loadedCount++;
            Clear();
            LoadingSys.Inst.CloseLoading(false);
            yield return null;

            //进入场景地图停止
            Main.state = EGameState.Complete;
            // 切换视角的延时调用中会调用到CameraControl,否则，不再此处初始化相机，因为会影响相机TargetUI的创建
            SetSceneType(EScene.None, false);
            yield break;
        }
        // Same scene and branch with no Reload skips teardown. It only teleports to the new
        // position and facing, and restarts the light move stopped by ClearLightMove above.
        if (!Reload && mSceneID == sceneID && mBranch == branch)
        {
            //进入场景地图停止
            Main.state = EGameState.Complete;
            PlayerManager.Inst.Self.Teleport(posX, posZ, Face);
            GPlayerData.Inst.isChangeScene = false;

            StartLightMove();
            yield break;
        }
        // The branch is stored before loading. mSceneID is only updated after ExitScene, from the
        // loaded data rather than the argument.
        mBranch = branch;

        //初始化进度条
        SceneSys.loadedCount = 0;
        // Six steps: teardown, scene type, materials, stage data, terrain and base plane, so
        // loadProgress reaches 6 / 6 = 1 before EnterScene.
        SceneSys.totalCount = 6;

        //关闭主界面
        UGUIManager.Inst.CloseUI(8);

        LoadingSys.Inst.OpenLoading();
        // Scene data and its limit are read before ExitScene, so the later SetSceneType copies the
        // new scene's model rules.
        this.mScenedata = GData.Inst.GetSceneData(sceneID);
        this.mLimit = GData.Inst.GetSceneLimit(mScenedata.CheckNo);
        yield return CoroutineMgr.StartCoroutineEx(ExitScene()).coroutine;
        SceneSys.loadedCount++;
        this.mSceneID = mScenedata.ID;
        this.MusicNo = mScenedata.MusicNo;
        this.BattleMusicNo = mScenedata.BattleMusicNo;

        // 初始化地图信息
        if (this.mSceneInfo == null)
        {
            this.mSceneInfo = new SceneInfo();
        }

        // MeshKind below 100 counts as outskirts and 100 or more as town, so 99 gives Outskirt and
        // 100 gives Town. The camera target is left for later.
        SetSceneType(mScenedata.MeshKind < 100 ? EScene.Outskirt : EScene.Town, false);
        this.StartLightMove();
        SceneSys.loadedCount++;

        yield return CoroutineMgr.StartCoroutineEx(MaterialSys.Inst.LoadMaterial()).coroutine;
        SceneSys.loadedCount++;

        yield return CoroutineMgr.StartCoroutineEx(GData.Inst.LoadStageData(mSceneID)).coroutine;
        SceneSys.loadedCount++;

        yield return CoroutineMgr.StartCoroutineEx(MergeTerrainSys.Inst.InitScene(mScenedata, mSceneInfo)).coroutine;
        SceneSys.loadedCount++;

        yield return CoroutineMgr.StartCoroutineEx(SetBasePlane()).coroutine;
        SceneSys.loadedCount++;

        // The facing is stored as ushort before the message is sent and ChangeSceneComplete is
        // notified. EnterScene then runs its first-entry work, floor and UI.
        GPlayerData.Inst.face = (ushort)Face;
        GSocket.SendMsg(2, 2);
        Singleton<NotifyManager>.Inst.Notify(ESceneStatus.ChangeSceneComplete);
        this.EnterScene();
        yield return null;
        //进入场景地图停止
        Main.state = EGameState.Complete;
    }

    /// <summary>
    /// 进入战斗场景
    /// </summary>
    public IEnumerator EnterBattleScene(byte styleno, byte overlayNo)
    {
        if (this.mBattleSceneInfo == null)
        {
            this.mBattleSceneInfo = new SceneInfo();
        }
        sSceneType tScenedata = new sSceneType();
        tScenedata.MeshKind = styleno;
        tScenedata.TextureKind = overlayNo;
        yield return CoroutineMgr.StartCoroutineEx(MaterialSys.Inst.LoadMaterial()).coroutine;

        // When the current scene already matches the style and overlay, its SceneInfo is reused,
        // with the extra false argument; otherwise the separate battle SceneInfo is filled. Either
        // way the base plane takes its texture from mSceneInfo.
        if (this.mSceneInfo.CheckStyle(styleno, overlayNo))
        {
            yield return CoroutineMgr.StartCoroutineEx(MergeTerrainSys.Inst.InitBattleScene(tScenedata, this.mSceneInfo, false)).coroutine;
            yield return CoroutineMgr.StartCoroutineEx(SetBasePlane()).coroutine;
        }
        else
        {
            yield return CoroutineMgr.StartCoroutineEx(MergeTerrainSys.Inst.InitBattleScene(tScenedata, this.mBattleSceneInfo)).coroutine;
            yield return CoroutineMgr.StartCoroutineEx(SetBasePlane()).coroutine;
        }
        // Battle setup runs only after terrain and plane are ready, then the light move restarts.
        BattleSys.Inst.BattleCour.InitBattleScene();

        StartLightMove();
    }

    public IEnumerator SetBasePlane()
    {
        // Without scene info there is nothing to texture, so the plane is not created.
        if (this.mSceneInfo == null)
        {
            yield break;
        }
        // The ScenePlane prefab is loaded and instantiated once, parented under this object so it
        // persists, and its material is cached. The loader object is released afterwards.
        if (!this.mBasePlane)
        {
            RMSUnityObject rmsobj = new RMSUnityObject();
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<UnityEngine.Object>("ScenePlane", rmsobj)).coroutine;
            mBasePlane = UnityEngine.Object.Instantiate(rmsobj.data) as GameObject;
            this.mBasePlane.name = "ScenePlane";
            this.mBasePlane.transform.SetParent(transform);
            mBasePlaneMaterial = this.mBasePlane.GetComponent<MeshRenderer>().material;
            rmsobj.DelObj();
            rmsobj = null;
        }

        // The plane is shown on each call and takes the first overlay texture when one exists.
        // With no overlay it keeps its current texture, which ClearBasePlane sets to null.
        if (this.mBasePlane)
        {
            this.mBasePlane.SetActive(true);
            if (this.mSceneInfo.Overlay != null && this.mSceneInfo.Overlay.vp_textureAy.Length > 0)
            {
                this.mBasePlaneMaterial.mainTexture = this.mSceneInfo.Overlay.vp_textureAy[0];
            }
        }
    }
    private void ClearBasePlane()
    {
        // Hides the plane and drops its texture but keeps the object for the next SetBasePlane.
        if (this.mBasePlane)
        {
            this.mBasePlane.SetActive(false);
            this.mBasePlaneMaterial.mainTexture = null;
        }
    }
    private void Clear()
    {
        // Resetting mSceneID to 0 means any later ChangeScene to a real scene skips the same-scene
        // shortcut and loads fully.
        this.mSceneID = 0;
        if (mSceneInfo != null)
            this.mSceneInfo.Clear();
        if (mBattleSceneInfo != null)
            mBattleSceneInfo.Clear();
    }

    #endregion

    #region 分线相关

    /// <summary>
    /// 获取分线信息
    /// </summary>
    public void SendGetBranchInfo()
    {
        GSocket.SendMsg(2, 18);
    }

    /// <summary>
    /// 发送切换线路
    /// </summary>
    public void SendChangeBranch(int idx)
    {
        // Branch numbers run from 1 to BranchNo. With BranchNo 3, idx 0 or 4 is rejected with one
        // message, and the current branch with another.
        if (idx <= 0 || idx > BranchNo)
        {
            GMessage.Inst.ShowMessage(EMessageType.Activity, GText.Get(980002));
            return;
        }
        if (idx == mBranch)
        {
            GMessage.Inst.ShowMessage(EMessageType.Activity, GText.Get(980001));
            return;
        }
        // The branch byte is pushed before SendMsg is called.
        TPacket.PushByte((byte)idx);
        GSocket.SendMsg(2, 17);
    }

    public void SetBranchNo(byte no, List<bool> typelist)
    {
        mBranchNo = no;
        mBranchType = typelist;
        UGUIManager.Inst.OpenUI(116, 1);
    }
    public bool GetBranchType(int idx)
    {
        // No list yet means every branch counts as allowed; an index outside the list counts as
        // not allowed.
        if (mBranchType == null)
        {
            return true;
        }
        if (!mBranchType.CheckIndex(idx))
        {
            return false;
        }
        return mBranchType[idx];
    }

    #endregion

    #region 角色相关

    public void SendMove(Vector3 vec)
    {
        // Only one move request at a time: the lock is set here and this class never clears it, so
        // later calls are dropped until it is released elsewhere. Only x and z are sent.
        if (GPlayerData.Inst.isMoveLock)
        {
            return;
        }
        GPlayerData.Inst.isMoveLock = true;

        TPacket.PushFloat(vec.x);
        TPacket.PushFloat(vec.z);
        GSocket.SendMsg(2, 6, false);
    }

    #endregion

    #region 切换场景相关

    /// <summary>
    /// 发送切换场景
    /// </summary>
    public void SendChangeScene(ushort sceneID, float x, float z)
    {
        // Fields are pushed in the order scene ID, x, z before the send.
        TPacket.PushWord(sceneID);
        TPacket.PushFloat(x);
        TPacket.PushFloat(z);
        GSocket.SendMsg(2, 10);
    }

    #endregion

    #region 初始化方法

    /// <summary>
    /// 初始化摄像机
    /// </summary>
    private void InitCamera()
    {
        // Created once as a child of this object; later calls keep the existing camera.
        if (!mCameraControl)
        {
            GameObject tCameraObj = new GameObject("MainCamera");
            tCameraObj.transform.SetParent(this.transform);
            this.mCameraControl = tCameraObj.AddMissingComponent<CameraControl>();
        }
    }

    /// <summary>
    /// 初始化灯光
    /// </summary>
    private void InitLight()
    {
        if (!mLigth)
        {
            // A directional light with soft shadows is created once. UpdateLight sits on the same
            // object, so its rotation turns this light.
            GameObject tLightObj = new GameObject("Light");
            tLightObj.transform.SetParent(this.transform);
            this.mLigth = tLightObj.AddMissingComponent<Light>();
            this.mLigth.type = LightType.Directional;
            this.mLigth.color = GColor.SceneColorMorning;
            this.mLigth.intensity = 1.3f;
            this.mLigth.bounceIntensity = 0.8f;
            this.mLigth.shadows = LightShadows.Soft;
            this.mLigth.shadowStrength = 0.6f;
            this.mUpdateLight = tLightObj.AddMissingComponent<UpdateLight>();
        }

        // The user's shadow setting is applied on every call, overriding the soft shadows set at
        // creation.
        SetLightShadows(SettingSys.Inst.shadowsEnable);
    }

    /// <summary>
    /// 设置灯光角度
    /// </summary>
    private void SetLightType(EScene sceneType)
    {
        // Town, outskirts and battle share one angle: 90 degrees on x when the light moves, else
        // 70. Any other kind, such as None, resets it to no rotation.
        Vector3 tLightRot = Vector3.zero;
        switch (sceneType)
        {
            case EScene.Town:
                tLightRot = mUseLightMove ? new Vector3(90, 30, 0) : new Vector3(70, 30, 0);
                break;
            case EScene.Outskirt:
                tLightRot = mUseLightMove ? new Vector3(90, 30, 0) : new Vector3(70, 30, 0);
                break;
            case EScene.Battle:
                tLightRot = mUseLightMove ? new Vector3(90, 30, 0) : new Vector3(70, 30, 0);
                break;
        }
        this.mLigth.transform.localRotation = Quaternion.Euler(tLightRot);
    }

    /// <summary>
    /// 初始化AstarPath
    /// </summary>
    private void InitAstarPath()
    {
        // Created once as a child of this object, like the camera and light.
        if (!mAstarPath)
        {
            GameObject tAPathObj = new GameObject("A*");
            tAPathObj.transform.SetParent(this.transform);
            mAstarPath = tAPathObj.AddMissingComponent<AstarPath>();
        }
    }

    #endregion

    #region 场景相关

    protected override void Init()
    {
        // Order matters here. Camera and light must exist before SetSceneType places them, and the
        // flag array before any flag call. SetSceneType(None) also sets the camera target, so
        // PlayerManager's local player must be available.
        mFirstTimeEnterScene = true;
        InitCamera();
        InitLight();
        this.InitAstarPath();
        this.InitSceneFlag();
        SetSceneType(EScene.None);
        // Registering makes OnStateChange receive the scene status notices.
        Singleton<NotifyManager>.Inst.Register(this);
    }

    protected override void OnDestroyInst()
    {
        // IsExist is checked so Inst is not reached once the notify manager is gone.
        if (Singleton<NotifyManager>.IsExist)
            Singleton<NotifyManager>.Inst.UnRegister(this);
    }

    public override string ResName
    {
        get
        {
            // The resource name is the type's name.
            return GetType().ToString();
        }
    }

    #endregion

    #region 初始化

    public void Initialize()
    {
    }

    #endregion

    #region 初始化场景UI

    private void InitUI()
    {
        UI002_Main ui = null;
        // If UI 2 is not open, it is opened only when GFunction allows. ui stays null in that
        // case, so only an already open UI gets ChangeMainStage and the mini-map.
        if (!UGUIManager.Inst.TryGetUI(2, out ui))
        {
            if (!GFunction.CanOpenMainUI())
            {
                return;
            }
            UGUIManager.Inst.NextPage(2);
        }
        else
        {
            ui.ChangeMainStage();
        }

        if (ui != null)
        {
            ui.SetMiniMapShow(true);
        }
    }

    #endregion

    #region 状态改变

    public void OnStateChange(ESceneStatus state)
    {
        switch (state)
        {
            case ESceneStatus.EnterEvent:
                PlayerManager.Inst.Self.StopMove();
                break;
            // NpcManager reports its NPCs built (the last model, or an empty list) as EnterScene.
            case ESceneStatus.EnterScene:
            case ESceneStatus.FinishLoadingNpc:
                NpcLoadingComplete();
                break;
            case ESceneStatus.FinishLoadingPlayer:
                PlayerLoadingComplete();
                break;
        }
    }
    private void NpcLoadingComplete()
    {
        // Loading finishes only when NPC and player loading are both done, so each handler waits
        // for the other manager.
        if (PlayerManager.Inst.isLoading)
        {
            return;
        }
        this.DoComplete();
    }
    private void PlayerLoadingComplete()
    {
        if (NpcManager.Inst.isLoading)
        {
            return;
        }
        this.DoComplete();
    }
    private void DoComplete()
    {
        // Runs once per load: repeated notices are ignored until ExitScene clears the flag.
        if (IsLoadingComplete)
        {
            return;
        }
        IsLoadingComplete = true;

        LoadingSys.Inst.CloseLoading();
        UGUIManager.Inst.OpenUI(8);

        Singleton<NotifyManager>.Inst.Notify(ESceneStatus.LoadComplete);
    }
    private void InitSceneFlag()
    {
        if (this.mSceneFlagAy == null)
        {
            // Ten flag slots, created once and zeroed on each call.
            this.mSceneFlagAy = new sDynamicFlag[10];
        }
        this.ClearSceneFlag();
    }
    public void ClearSceneFlag()
    {
        for (int i = 0; i < this.mSceneFlagAy.Length; i++)
        {
            this.mSceneFlagAy[i].ID = 0;
            this.mSceneFlagAy[i].Status = 0;
        }
    }
    public void SetSceneFlag(byte index, sDynamicFlag dyn)
    {
        // Indices are 1-based: index n is slot n - 1, so index 1 is slot 0 and index 10 is slot 9.
        // Values the range check rejects are ignored.
        if (!GFunction.CheckClamp(index, 1, this.mSceneFlagAy.Length))
        {
            return;
        }
        this.mSceneFlagAy[index - 1] = dyn;
    }
    public void SetSceneFlag(byte index, ushort status)
    {
        if (!GFunction.CheckClamp(index, 1, this.mSceneFlagAy.Length))
        {
            return;
        }
        this.mSceneFlagAy[index - 1].Status = status;
    }
    public sDynamicFlag GetSceneFlag(byte index)
    {
        sDynamicFlag tDynamicFlag = new sDynamicFlag();
        // An out-of-range index gives a default flag rather than an error.
        if (!GFunction.CheckClamp(index, 1, this.mSceneFlagAy.Length))
        {
            return tDynamicFlag;
        }
        return this.mSceneFlagAy[index - 1];
    }
    public void ResetFirstTimeEnterScene()
    {
        // Makes the next EnterScene repeat its first-entry work.
        this.mFirstTimeEnterScene = true;
    }
    /// <summary>
    /// 主线教程跳过
    /// </summary>
    public void SkipNewHandBattleScene()
    {
        // In order: tutorial state, any open talk dialog, UI 52 and the battle are cleared, then
        // the flags, then the final message is sent.
        TeachSys.Inst.ClearTeach(false, false);
        UI046_Talk tUI046_Talk = null;
        if (UGUIManager.Inst.TryGetUI(46, out tUI046_Talk))
        {
            tUI046_Talk.Skip();
        }
        UGUIManager.Inst.CloseUI(52);
        BattleSys.Inst.BattleClear();
        GPlayerData.Inst.ClearFlagAy();
        GSocket.SendMsg(1, 68);
    }

    #endregion

    #endregion
}
