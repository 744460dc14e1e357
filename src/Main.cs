/*
 * Main is a persistent component that boots the game and then drives per-frame systems. Awake
 * applies base settings and plugins. Start plays the logo movie, starts push notifications when
 * Google APIs are available, and launches the static Initialization coroutine. That coroutine
 * steps through domain, resource, data, sprite and UI loading, and publishes each stage in the
 * static state field. Update pumps socket reads, the command handler and login-only systems.
 * FixedUpdate sends throttled movement broadcasts outside battle, and OnDestroy sends a logout
 * message and closes the socket.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using MyIails;

public class Main : MonoBehaviourEx
{
  

	private static bool isFirstStart = false;		// 是否为游戏第一次启动

	public static bool OpenTeach = true;

	public static void GameInitialization()
	{
        CoroutineMgr.StartCoroutineEx(Initialization());
	}

	private static IEnumerator Initialization()
	{
		// The first UI and the loading screen are opened only once; later calls to
		// GameInitialization skip this block.
		if (!isFirstStart)
		{
			yield return CoroutineMgr.StartCoroutineEx(MonoSingleton<UGUIManager>.Inst.LoadFirstUI()).coroutine;
			Singleton<LoadingSys>.Inst.OpenLoading();

			isFirstStart = true;
		}

		if (Network.player.ipAddress.ToString().Equals("0.0.0.0"))
		{
			if (isFirstStart)
			{
				RMS.NetworkError();
				yield break;
			}
		}
		else
		{
			SoundPlayer.isLoadingUI = true;

			yield return CoroutineMgr.StartCoroutineEx(ProjectDataManager.ReSetDomain()).coroutine;
			yield return CoroutineMgr.StartCoroutineEx(RMSGlobal.LoadResourcePath()).coroutine;
			// A failed version state ends the coroutine here, so neither the later load steps nor
			// the post-load scene and UI setup run.
			if (RMS.VersionState != RMS.States.SUCCESS)
				yield break;

			// Each stage is stored in the public static state before its coroutine starts, so code
			// that reads Main.state sees the stage now in progress.
			state = EGameState.LoadAssets;
			yield return CoroutineMgr.StartCoroutineEx(RMS.StartLoad()).coroutine;
			if (RMS.VersionState != RMS.States.SUCCESS)
				yield break;

			state = EGameState.LoadData;
			yield return CoroutineMgr.StartCoroutineEx(Singleton<GData>.Inst.LoadData()).coroutine;

			state = EGameState.LoadSprite;
			yield return CoroutineMgr.StartCoroutineEx(MonoSingleton<UGUIManager>.Inst.SprMgr.LoadSprite()).coroutine;

			state = EGameState.LoadUI;
			yield return CoroutineMgr.StartCoroutineEx(MonoSingleton<UGUIManager>.Inst.LoadGameUI()).coroutine;

			yield return CoroutineMgr.StartCoroutineEx(RMS.ClearUnUseData()).coroutine;
			System.GC.Collect(); // resource.unloadunusedassets呼叫前首先呼叫gc回收

			state = EGameState.Complete;
			yield return null;
		}

        
		// This point is reached only after every load step has finished, because the other
		// branches end the coroutine. The scene, the first game UI and the static flags are
		// applied here.
		MonoSingleton<SceneSys>.Inst.Initialize();
		Singleton<LoadingSys>.Inst.CloseLoading(false);
		MonoSingleton<UGUIManager>.Inst.OpenUI(101);
        MonoSingleton<SelectDirection>.Inst.LoadDirection();
		// OpenTeach and UseLightMove are copied into their systems at this point, so they must be
		// set before loading completes to take effect.
		Singleton<TeachSys>.Inst.OpenTeach = OpenTeach;
        MonoSingleton<SceneSys>.Inst.UseLightMove = UseLightMove;

        MonoSingleton<RoleFactory>.Inst.DoNothing(); // MonoSingleton初始化
	}
    /// <summary>
    /// Awake runs before Start, so the socket, the battle and buff calculators and the plugins are
    /// ready before GameInitialization begins loading. DontDestroyOnLoad keeps this object alive
    /// across scene changes.
    /// </summary>
    private void Awake()
    {
        SetStandaloneScreen();
        DontDestroyOnLoad(gameObject);
        ProjectDataManager.Init();
        InitBaseSetting();
        InitPlugins();
    }

    void SetStandaloneScreen()
    {

    }

    private void Start()
    {
        Handheld.PlayFullScreenMovie("Logo.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        if (Singleton<GoogleFunc>.Inst.GoogleApiAvailability)
        {
            MonoSingleton<PushNotification>.Inst.InitPushNotification();
        }
        GameInitialization();
    }

    private void OnDestroy()
    {
        // The logout message is sent only over a live connection: ManID is pushed to TPacket
        // first, then the offline-update message is sent and the socket is finalized.
        if (GSocket.FSocket != null && GSocket.FSocket.Connected)
        {
            // 登出通知
            TPacket.PushDWord(Singleton<GPlayerData>.Inst.ManID);
            GSocket.SendMsg((ushort)ProtoID.C2M_MasterChannel_Auth, (byte)MasterChannelAuth.C2M_OFFLINE_UPDATE, true);
            GSocket.Finalization();
        }

        // RMSWebLoad.ClearAll runs whether or not a connection existed.
        RMSWebLoad.ClearAll();
    }

    /// <summary>
    /// 捷徑傳人裝備處裡
    /// </summary>
    void OnApplicationPause()
    {
        // If the hero info or bag UI is visible at this point, the worn equipment is sent to the
        // server through BagSys.
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.WarriorInfoUI) || 
            MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Bag))
        {
            Singleton<BagSys>.Inst.SendWearEquip();
        }
    }

    private void Update()
    {
        // The socket is read before TPacket handles commands, so commands received this frame are
        // processed in the same frame. Cmds is passed by ref, which lets the handler reassign the
        // list.
        Singleton<GData>.Inst.UpdateServerTime();
        GSocket.OnSocketRead();
        TPacket.Handle_Commands(ref GSocket.Cmds);

        // Android返回建
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The message box's confirm callback is RMS.CloseGame, so the Android back key
                // asks the player before quitting.
                Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(21477), GText.Get(21308), null, 0, null, 0,
                    GText.Get(21309), RMS.CloseGame, 0, GText.Get(21310), TextAnchor.MiddleCenter);
            }
        }

#region Update
            Singleton<LoadingSys>.Inst.Update();

            // These systems, together with the server-time notification built in the reused mTime
            // instance, update only while logged in.
            if (Singleton<LoginManager>.Inst.IsLogin == true)
            {
                Singleton<MagicBoxSys>.Inst.Update();
                ReddotModuleFactory.Update();
                mTime.countTime = Singleton<GData>.Inst.mServerDateTime;
                Singleton<NotifyManager>.Inst.Notify(mTime);
            }
#endregion
    }

    private void InitBaseSetting()
    {
        Application.targetFrameRate = 30; // 设置帧率
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // 设置EventSystem保证游戏过场中EventSystem不消失
        GameObject obj = GameObject.Find("EventSystem");
        // The EventSystem is found by name; if no object has that name, nothing is kept alive.
        if (obj != null)
            DontDestroyOnLoad(obj);

        GSocket.Initialization();
        BattleCalculate.Initialization();
        BuffCalculate.Initialization();

        Singleton<GData>.Inst.GameWidth = Screen.width;
        Singleton<GData>.Inst.GameHeight = Screen.height;
        // GameWidthScale is the CanvasScaler reference width divided by the screen width, for
        // example 1280 / 1920 ≈ 0.667. A CanvasScaler must exist under UGUIManager.
        Singleton<GData>.Inst.GameWidthScale = MonoSingleton<UGUIManager>.Inst.GetComponentInChildren<CanvasScaler>().referenceResolution.x / Singleton<GData>.Inst.GameWidth;
    }

    private void InitPlugins()
    {
        Singleton<CashFlowManager>.Inst.PluginInit();
        gameObject.AddComponent<MyCardReceiver>();
    }

    /// <summary>
    /// Returns true when the URL-escaped operating-system description contains either of the listed
    /// version substrings. For example, a description that holds 4.0.4 returns true.
    /// </summary>
    private bool CheckExceptionOperatingSystem()
    {
        string logString = WWW.EscapeURL(SystemInfo.operatingSystem);
        if (logString.Contains("4.0.3") || logString.Contains("4.0.4"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// This is the minimum number of seconds between movement broadcasts, which allows at most
    /// about five per second.
    /// </summary>
    private const float mBroadcastFrequency = 0.2f;
    /// <summary>
    /// These hold the position and time of the last movement broadcast. They change only when a
    /// broadcast is actually sent.
    /// </summary>
    private Vector3 mLastBroadcastPosition = Vector3.zero;
    private float mLastBroadcastTime = 0.0f;
    private sCountTime mTime = new sCountTime();

    //移动上传
    private void FixedUpdate()
    {
        // 战场外、1v1场景移动坐标位移广播
        if (MonoSingleton<SceneSys>.Inst.SceneKind == EScene.Battle)
            return;

        if (MonoSingleton<PlayerManager>.Inst.Self == null || MonoSingleton<PlayerManager>.Inst.Self.isAttachToModel == false)
            return;

        if (Camera.main == null)
            return;

        if (Singleton<GPlayerData>.Inst.isChangeScene)
            return;

        if (!GFunction.CanSceneMove())
            return;

        // 如果位置没有发生位移
        if (mLastBroadcastPosition.x == MonoSingleton<PlayerManager>.Inst.Self.Position.x && mLastBroadcastPosition.z == MonoSingleton<PlayerManager>.Inst.Self.Position.z)
            return;

        // 广播频率
        if (mLastBroadcastTime + mBroadcastFrequency >= Time.time)
            return;

        sUpdateMove mLastBroadcast = new sUpdateMove();
        mLastBroadcast.manID = Singleton<GPlayerData>.Inst.ManID;
        // LastPos must be copied before mLastBroadcastPosition is overwritten, so the message
        // carries both the old and the new position.
        mLastBroadcast.LastPos = mLastBroadcastPosition;
        mLastBroadcast.CurrentPos = MonoSingleton<PlayerManager>.Inst.Self.Position;
        mLastBroadcastPosition = MonoSingleton<PlayerManager>.Inst.Self.Position;
        mLastBroadcastTime = Time.time;
        // The player data stores the broadcast position with y set to 0.
        Singleton<GPlayerData>.Inst.Position = new Vector3(mLastBroadcastPosition.x, 0, mLastBroadcastPosition.z);
        MonoSingleton<SceneSys>.Inst.SendMove(mLastBroadcastPosition);
        Singleton<NotifyManager>.Inst.Notify(mLastBroadcast);

        if (MonoSingleton<SceneSys>.Inst.SceneKind == EScene.Outskirt)
        {
            // Land-mine rates are updated from the new x and z only in the Outskirt scene.
            Singleton<LandMineManager>.Inst.UpdateRate(mLastBroadcastPosition.x, mLastBroadcastPosition.z);
        }
    }

    public static bool ReleaseNpc = false;

    public static bool UseLightMove = false;
    public static EGameState state;
}
