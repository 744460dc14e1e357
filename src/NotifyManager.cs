/*
 * Provides typed broadcast channels. Subject<T> keeps a list of watchers and calls OnStateChange
 * on each one for every Notify. NotifyManager holds one Subject per event type and forwards
 * Notify, Register and UnRegister to it by overload, so the channel used is decided by the
 * argument's static type. The channels are created in Init, and every forwarding call depends on
 * it having run. sCountTime notifications are thinned out by elapsed time. The VIP level channel
 * is reached through its own overloads or the generic Register and UnRegister.
 */
using UnityEngine;
using System.Collections.Generic;
using MyIails;

//===廣播====================================================================
public class Subject<T> : ISubject<T>
{
	/// <summary>
	/// Watchers are called in the order they registered.
	/// </summary>
	private List<IWatcher<T>> mWatchList;//觀察者群

	public Subject()
	{
		mWatchList = new List<IWatcher<T>>();
	}

	/// <summary>
	/// A watcher already in the list is not added again, so registering twice still means one call
	/// per Notify, and one UnRegister removes it.
	/// </summary>
	public void Register(IWatcher<T> watch)
	{
		if (mWatchList.Find(x => x == watch) != null)
			return;
		
		mWatchList.Add(watch);
	}

	public void UnRegister(IWatcher<T> watch)
	{
		mWatchList.Remove(watch);
	}

	public void Notify(T state)
	{
		if (mWatchList.Count > 0)
		{
			// Uses an index loop over a copy of the list, so a watcher that unregisters during
			// Notify does not move the later entries; watchers no longer registered are not called.
			IWatcher<T>[] watchers = mWatchList.ToArray();
			// Watchers registered while this loop runs are not in the copy and are first called on
			// the next Notify.
			for(int i=0;i<watchers.Length;i++)
			{
				if (watchers[i] != null && mWatchList.Contains(watchers[i]))
				{
					watchers[i].OnStateChange(state);
				}
			}
		}
	}

	/// <summary>
	/// After Clear, a Notify already under way calls no further watchers, since Contains fails for
	/// all of them.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < mWatchList.Count; i++)
		{
			if (mWatchList[i] != null)
			{
				mWatchList[i] = null;
			}
		}
		mWatchList.Clear();
	}
}

//========================================
// 廣播管理器。
//========================================
public class NotifyManager : Singleton<NotifyManager>, ISubject<sUIEvent>, ISubject<Plan>, ISubject<RoleAction>, ISubject<SelectRole>, ISubject<sDynamicNotify>, ISubject<sFlagNotify>, ISubject<sLv2nExp4>, ISubject<ESceneStatus>, ISubject<sUrltext>, ISubject<ProgressEvent>, ISubject<EMainRoleAction>, ISubject<sUpdateMove>, ISubject<ESimpleBattleNotify>, ISubject<sNpcNotify>, ISubject<sFixPlayerNotify>, ISubject<WorldMapNotifyEvent>, ISubject<sFade>, ISubject<sLeaderMan>, ISubject<sCountTime>, ISubject<GameTrackMessageBase>
{
	/// <summary>
	/// One channel per event type; a watcher hears only the types it registered for.
	/// </summary>
	private Subject<sUIEvent> mUIEventHandler;
	private Subject<Plan> mPlanHandler;
	private Subject<SelectRole> mSelectRoleHandler;
	private Subject<RoleAction> mRoleActHandler;
	private Subject<sDynamicNotify> mDynamicHandler;
	private Subject<sFlagNotify> mFlagHandler;
	private Subject<sLv2nExp4> mLevelHandler;
	private Subject<ESceneStatus> mPlayerStatusHandler;
	private Subject<sUrltext> mUrlTextHandler;
	private Subject<ProgressEvent> mProgressEventHandler;
	private Subject<EMainRoleAction> mMainRoleAction;
	private Subject<sUpdateMove> mUpdateMove;
	private Subject<UpdateVipLvEvent> mVipLvHandler;
	private Subject<ESimpleBattleNotify> mSimpleBattleHandler;
	private Subject<sNpcNotify> mNpcNotifyHandler;
	private Subject<sFixPlayerNotify> mFixPlayerNotifyHandler;
	private Subject<WorldMapNotifyEvent> mWorldMapNotifyHandler;
	private Subject<sFade> mFadeNotifyHandler;
	private Subject<sLeaderMan> mLeaderManNotifyHandler;
	private Subject<sCountTime> mCountTimeNotifyHandler;
	private Subject<List<sLeaderPlayer>> mLeaderPlayerAyHandler;
	private Subject<GameTrackMessageBase> mGameTrackMessageHandler;

	/// <summary>
	/// Seconds added up from frame times between forwarded sCountTime notifications.
	/// </summary>
	float mTimeCount = 0;

	/// <summary>
	/// Each channel starts with no watchers.
	/// </summary>
	protected override void Init()
	{
		mUIEventHandler = new Subject<sUIEvent>();
		mPlanHandler = new Subject<Plan>();
		mSelectRoleHandler = new Subject<SelectRole>();
		mRoleActHandler = new Subject<RoleAction>();
		mDynamicHandler = new Subject<sDynamicNotify>();
		mFlagHandler = new Subject<sFlagNotify>();
		mLevelHandler = new Subject<sLv2nExp4>();
		mPlayerStatusHandler = new Subject<ESceneStatus>();
		mUrlTextHandler = new Subject<sUrltext>();
		mProgressEventHandler = new Subject<ProgressEvent>();
		mMainRoleAction = new Subject<EMainRoleAction>();
		mUpdateMove = new Subject<sUpdateMove>();
		mVipLvHandler = new Subject<UpdateVipLvEvent>();
		mSimpleBattleHandler = new Subject<ESimpleBattleNotify>();
		mNpcNotifyHandler = new Subject<sNpcNotify>();
		mFixPlayerNotifyHandler = new Subject<sFixPlayerNotify>();
		mWorldMapNotifyHandler = new Subject<WorldMapNotifyEvent>();
		mFadeNotifyHandler = new Subject<sFade>();
		mLeaderManNotifyHandler = new Subject<sLeaderMan>();
		mCountTimeNotifyHandler = new Subject<sCountTime>();
		mGameTrackMessageHandler = new Subject<GameTrackMessageBase>();
	}

	#region 依型別註冊
	/// <summary>
	/// Register/UnRegister for callers that name the watched type: each goes to that type's
	/// channel, the VIP level one too though it is not in the ISubject list.
	/// </summary>
	public void Register<T>(IWatcher<T> watch)
	{
		// Any other T goes through this class's own ISubject<T> implementation, so T has to be one
		// of the listed types, or the cast throws InvalidCastException.
		if (typeof(T) == typeof(UpdateVipLvEvent))
			mVipLvHandler.Register((IWatcher<UpdateVipLvEvent>)watch);
		else
			((ISubject<T>)this).Register(watch);
	}

	public void UnRegister<T>(IWatcher<T> watch)
	{
		if (typeof(T) == typeof(UpdateVipLvEvent))
			mVipLvHandler.UnRegister((IWatcher<UpdateVipLvEvent>)watch);
		else
			((ISubject<T>)this).UnRegister(watch);
	}
	#endregion

	#region UI事件廣播。
	/// <summary>
	/// Each Notify overload hands the value straight to its channel; only the sCountTime one holds
	/// any back.
	/// </summary>
	public void Notify(sUIEvent state)
	{
		mUIEventHandler.Notify(state);
	}

	/// <summary>
	/// These non-generic Register and UnRegister overloads are also what the ISubject&lt;T&gt; cast
	/// in Register&lt;T&gt; and UnRegister&lt;T&gt; lands on.
	/// </summary>
	public void Register(IWatcher<sUIEvent> watch)
	{
		mUIEventHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sUIEvent> watch)
	{
		mUIEventHandler.UnRegister(watch);
	}
	#endregion

	#region 狀態廣播。
	public void Notify(Plan state)
	{
		mPlanHandler.Notify(state);
	}

	public void Register(IWatcher<Plan> watch)
	{
		mPlanHandler.Register(watch);
	}

	public void UnRegister(IWatcher<Plan> watch)
	{
		mPlanHandler.UnRegister(watch);
	}

	#endregion

	#region 選擇角色狀態廣播。
	public void Notify(SelectRole state)
	{
		mSelectRoleHandler.Notify(state);
	}

	public void Register(IWatcher<SelectRole> watch)
	{
		mSelectRoleHandler.Register(watch);
	}

	public void UnRegister(IWatcher<SelectRole> watch)
	{
		mSelectRoleHandler.UnRegister(watch);
	}

	#endregion

	#region 角色動作廣播。
	public void Notify(RoleAction state)
	{
		mRoleActHandler.Notify(state);
	}

	public void Register(IWatcher<RoleAction> watch)
	{
		mRoleActHandler.Register(watch);
	}

	public void UnRegister(IWatcher<RoleAction> watch)
	{
		mRoleActHandler.UnRegister(watch);
	}

	#endregion

	#region 任務狀態廣播。
	/// <summary>
	/// MissionNavInfoSys registers on this channel, so each notify here applies a dynamic flag to
	/// its mission slots.
	/// </summary>
	public void Notify(sDynamicNotify state)
	{
		mDynamicHandler.Notify(state);
	}

	public void Register(IWatcher<sDynamicNotify> watch)
	{
		mDynamicHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sDynamicNotify> watch)
	{
		mDynamicHandler.UnRegister(watch);
	}
	#endregion

	#region 背包狀態廣播
	public void Notify(sFlagNotify state)
	{
		mFlagHandler.Notify(state);
	}

	public void Register(IWatcher<sFlagNotify> watch)
	{
		mFlagHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sFlagNotify> watch)
	{
		mFlagHandler.UnRegister(watch);
	}
	#endregion

	#region 等級經驗廣播
	public void Notify(sLv2nExp4 state)
	{
		mLevelHandler.Notify(state);
	}

	public void Register(IWatcher<sLv2nExp4> watch)
	{
		mLevelHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sLv2nExp4> watch)
	{
		mLevelHandler.UnRegister(watch);
	}

	#endregion

	#region 玩家狀態廣播。
	public void Notify(ESceneStatus state)
	{
		mPlayerStatusHandler.Notify(state);
	}

	public void Register(IWatcher<ESceneStatus> watch)
	{
		mPlayerStatusHandler.Register(watch);
	}

	public void UnRegister(IWatcher<ESceneStatus> watch)
	{
		mPlayerStatusHandler.UnRegister(watch);
	}
	#endregion

	#region URLText廣播
	public void Notify(sUrltext state)
	{
		mUrlTextHandler.Notify(state);
	}

	public void Register(IWatcher<sUrltext> watch)
	{
		mUrlTextHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sUrltext> watch)
	{
		mUrlTextHandler.UnRegister(watch);
	}
	#endregion

	#region 動畫進度條廣播
	public void Notify(ProgressEvent state)
	{
		mProgressEventHandler.Notify(state);
	}

	public void Register(IWatcher<ProgressEvent> watch)
	{
		mProgressEventHandler.Register(watch);
	}

	public void UnRegister(IWatcher<ProgressEvent> watch)
	{
		mProgressEventHandler.UnRegister(watch);
	}
	#endregion

	#region MainRole動作廣播
	public void Notify(EMainRoleAction state)
	{
		mMainRoleAction.Notify(state);
	}

	public void Register(IWatcher<EMainRoleAction> watch)
	{
		mMainRoleAction.Register(watch);
	}

	public void UnRegister(IWatcher<EMainRoleAction> watch)
	{
		mMainRoleAction.UnRegister(watch);
	}
	#endregion

	#region UpdateMove傳送位置廣播
	public void Notify(sUpdateMove state)
	{
		mUpdateMove.Notify(state);
	}

	public void Register(IWatcher<sUpdateMove> watch)
	{
		mUpdateMove.Register(watch);
	}

	public void UnRegister(IWatcher<sUpdateMove> watch)
	{
		mUpdateMove.UnRegister(watch);
	}
	#endregion

	#region VIPLv
	/// <summary>
	/// Not part of the ISubject list; the generic Register&lt;T&gt; and UnRegister&lt;T&gt; lead
	/// here too.
	/// </summary>
	public void Notify(UpdateVipLvEvent state)
	{
		mVipLvHandler.Notify(state);
	}

	public void Register(IWatcher<UpdateVipLvEvent> watch)
	{
		mVipLvHandler.Register(watch);
	}

	public void UnRegister(IWatcher<UpdateVipLvEvent> watch)
	{
		mVipLvHandler.UnRegister(watch);
	}
	#endregion

	#region SimpleBattle
	public void Notify(ESimpleBattleNotify state)
	{
		mSimpleBattleHandler.Notify(state);
	}

	public void Register(IWatcher<ESimpleBattleNotify> watch)
	{
		mSimpleBattleHandler.Register(watch);
	}

	public void UnRegister(IWatcher<ESimpleBattleNotify> watch)
	{
		mSimpleBattleHandler.UnRegister(watch);
	}
	#endregion

	#region NpcNotify
	public void Notify(sNpcNotify state)
	{
		mNpcNotifyHandler.Notify(state);
	}

	public void Register(IWatcher<sNpcNotify> watch)
	{
		mNpcNotifyHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sNpcNotify> watch)
	{
		mNpcNotifyHandler.UnRegister(watch);
	}

	#endregion

	#region FixPlayerNotify
	public void Notify(sFixPlayerNotify state)
	{
		mFixPlayerNotifyHandler.Notify(state);
	}

	public void Register(IWatcher<sFixPlayerNotify> watch)
	{
		mFixPlayerNotifyHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sFixPlayerNotify> watch)
	{
		mFixPlayerNotifyHandler.UnRegister(watch);
	}

	#endregion

	#region WorldMapNotifyEvent
	public void Notify(WorldMapNotifyEvent state)
	{
		mWorldMapNotifyHandler.Notify(state);
	}

	public void Register(IWatcher<WorldMapNotifyEvent> watch)
	{
		mWorldMapNotifyHandler.Register(watch);
	}

	public void UnRegister(IWatcher<WorldMapNotifyEvent> watch)
	{
		mWorldMapNotifyHandler.UnRegister(watch);
	}
	#endregion

	#region FadeNotifyEvent
	public void Notify(sFade state)
	{
		mFadeNotifyHandler.Notify(state);
	}

	public void Register(IWatcher<sFade> watch)
	{
		mFadeNotifyHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sFade> watch)
	{
		mFadeNotifyHandler.UnRegister(watch);
	}
	#endregion

	#region sLeaderMan
	public void Notify(sLeaderMan man)
	{
		mLeaderManNotifyHandler.Notify(man);
	}

	public void Register(IWatcher<sLeaderMan> watch)
	{
		mLeaderManNotifyHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sLeaderMan> watch)
	{
		mLeaderManNotifyHandler.UnRegister(watch);
	}

	#endregion

	#region sCountTime
	/// <summary>
	/// Calls are dropped, each adding only its frame's deltaTime, until at least 0.5 seconds have
	/// built up; the next call resets the count and is forwarded without adding its own time.
	/// Example: at 0.125 s per frame, four calls are dropped and the fifth goes through.
	/// </summary>
	public void Notify(sCountTime ctime)
	{
		if (mTimeCount < 0.5f)
		{
			mTimeCount += Time.deltaTime;
			return;
		}
		mTimeCount = 0;

		mCountTimeNotifyHandler.Notify(ctime);
	}

	public void Register(IWatcher<sCountTime> watch)
	{
		mCountTimeNotifyHandler.Register(watch);
	}

	public void UnRegister(IWatcher<sCountTime> watch)
	{
		mCountTimeNotifyHandler.UnRegister(watch);
	}

	#endregion

	#region GameTrackMessage
	/// <summary>
	/// Forwarded at once, with none of the time thinning applied to sCountTime.
	/// </summary>
	public void Notify(GameTrackMessageBase gtMessage)
	{
		mGameTrackMessageHandler.Notify(gtMessage);
	}

	public void Register(IWatcher<GameTrackMessageBase> watch)
	{
		mGameTrackMessageHandler.Register(watch);
	}

	public void UnRegister(IWatcher<GameTrackMessageBase> watch)
	{
		mGameTrackMessageHandler.UnRegister(watch);
	}
	#endregion
}
