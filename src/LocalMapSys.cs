/*
 * Tracks the player's position and facing for a map view, using world x and z as map x and y, and
 * keeps a uniform map scale. Init selects the world map, subscribes to scene-status and movement
 * notifications through NotifyManager and seeds the position from the player; OnDestroyInst
 * unsubscribes. Each movement notification refreshes position and rotation. A finished scene load
 * does the same, but only once the player is attached to a role.
 */
using UnityEngine;
using MyIails;

/// <summary>
/// 本地地图系统
/// </summary>
public class LocalMapSys : Singleton<LocalMapSys>, IWatcher<ESceneStatus>,IWatcher<sUpdateMove>
{

	/// <summary>
	/// 世界地图像素 200 * 200
	/// </summary>
	public const int WorldMapSize = 200;
	/// <summary>
	/// 主角在地图上的坐标
	/// x 左上角为0
	/// y 左上角为0
	/// </summary>
	private Vector2 mPlayerPos;
	/// <summary>
	/// 主角在地图上的坐标
	/// x 左上角为0
	/// y 左上角为0
	/// </summary>
	public Vector2 MapPlayerPos
	{
		get { return mPlayerPos; }
	}

	/// <summary>
	/// 主角朝向
	/// </summary>
	private float mPlayerRotation;
	/// <summary>
	/// 主角朝向
	/// </summary>
	public float MapPlayerRotation
	{
		get { return mPlayerRotation; }
	}

	#region 地图缩放相关
	/// <summary>
	/// 地图缩放
	/// </summary>
	private float mMapScale = 1;
	/// <summary>
	/// 地图缩放
	/// </summary>
	public float MapScale
	{
		get { return mMapScale; }
		set { mMapScale = value; }
	}

	#endregion


	/// <summary>
	/// 当前正在使用哪张地图
	/// </summary>
	public EMapAssist CurrentMapAssit { get; set; }

	/// <summary>
	/// 当前场景名称
	/// </summary>
	public string SceneName
	{
		get
		{
			return GFunction.GetSceneName(Singleton<GPlayerData>.Inst.LocalSceneID);
		}
	}

	protected override void Init()
	{
		base.Init();

		CurrentMapAssit = EMapAssist.EM_World;

		Singleton<NotifyManager>.Inst.Register<ESceneStatus>(this);
		Singleton<NotifyManager>.Inst.Register<sUpdateMove>(this);

		// Seeds the position from the player's transform so MapPlayerPos is valid before any
		// notification arrives; world z becomes map y.
		mPlayerPos = new Vector2(MonoSingleton<PlayerManager>.Inst.Self.Position.x, MonoSingleton<PlayerManager>.Inst.Self.Position.z);
	}

	protected override void OnDestroyInst()
	{
		// Unregistering happens only while NotifyManager still exists; base teardown runs either
		// way.
		if (Singleton<NotifyManager>.IsExist)
		{
			Singleton<NotifyManager>.Inst.UnRegister<sUpdateMove>(this);
			Singleton<NotifyManager>.Inst.UnRegister<ESceneStatus>(this);
		}
		base.OnDestroyInst();
	}

	public void OnStateChange(ESceneStatus state)
	{
		switch (state)
		{
			case ESceneStatus.FinishLoadingScene:

				// While the player is not attached to a role, the map keeps its previous values.
				if (false == MonoSingleton<PlayerManager>.Inst.Self.isAttachToRole)
				{
                    return;
				}

				float x = MonoSingleton<PlayerManager>.Inst.Self.Position.x;
				float y = MonoSingleton<PlayerManager>.Inst.Self.Position.z;

				UpdateMap(x, y);
				UpdatePlayer(x, y);
				break;
		}
	}


	public void OnStateChange(sUpdateMove state)
	{
		UpdatePlayer(state.CurrentPos.x, state.CurrentPos.z);
	}


	#region 更新信息
	private void UpdateMap(float x, float y)
	{

	}

	private void UpdatePlayer(float x, float y)
	{
		mPlayerPos.x = x;
		mPlayerPos.y = y;

		// Yaw is negated, so a player facing 90 degrees gives -90. The rotation always comes from
		// the player's transform, even when the position comes from a notification.
		mPlayerRotation = -MonoSingleton<PlayerManager>.Inst.Self.transform.rotation.eulerAngles.y;
	}
	#endregion

	/// <summary>
	/// 获取地图缩放
	/// </summary>
	/// <returns></returns>
	public Vector3 GetMapScale()
	{
		// Uniform scale: MapScale 1.5 gives (1.5, 1.5, 1.5).
		return new Vector3(mMapScale, mMapScale, mMapScale);
	}
}//class LocalMapSys : Singleton<LocalMapSys>
