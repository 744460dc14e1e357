/*
 * Registers the device for push messages through GCM, stores the returned token and where it came
 * from, and sends both to the server in an account packet; the other event handlers only log. The
 * same file builds the red dot guide: ReddotInfo wraps one configured entry with its level, VIP
 * and flag gates, rewards and action event. ReddotSys groups entries by guide tab, sorts active
 * ones first, tracks the selected tab and entry, and relays per-kind notifications to registered
 * modules. SetReddotInfo fills the tabs that sorting, selection and NotifyAll later read.
 */
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using MyIails;


public class PushNotification : MonoSingleton<PushNotification>
{
	/// <summary>
	/// Single sender id passed to GCM.Register at the end of InitGCM.
	/// </summary>
	private readonly string SENDER_IDS = "YOUR_GCM_SENDER_ID";
	/// <summary>
	/// Source of PushNotifyToken as sent to the server: 1 after the GCM registered callback, 2
	/// after remoteRegistrationSucceeded, and 0 until either has run.
	/// </summary>
	private byte PushNotifyKind;
	/// <summary>
	/// Empty means no token is known, and SendPushNotifyData then skips a normal send; a forced
	/// empty send resets it to empty again.
	/// </summary>
	private string PushNotifyToken = string.Empty;

	/// <summary>
	/// Only starts GCM. The token is not available on return but arrives later through the
	/// callbacks installed in InitGCM.
	/// </summary>
	public void InitPushNotification ()
	{

		InitGCM();

	}


	/// <summary>
	/// Handlers from here down only log what they receive, except remoteRegistrationSucceeded,
	/// which stores a token.
	/// </summary>
	void notificationReceivedEvent( Dictionary<string,object> dict )
	{
		D.log( "notificationReceivedEvent" );
		Utils.logObject( dict );
	}


	void registrationSucceededEvent( string registrationId )
	{
		D.log ("registrationSucceededEvent: " + registrationId);
	}

	void unregistrationFailedEvent( string error )
	{
		D.error("unregistrationFailedEvent: " + error);
	}

	void registrationFailedEvent( string error )
	{
		D.error("registrationFailedEvent: " + error);
	}

	void unregistrationSucceededEvent()
	{
		D.log("UnregistrationSucceededEvent");
	}


	void dismissingViewControllerEvent()
	{
		D.log("dismissingViewControllerEvent");
	}


	void imagePickerCancelled()
	{
		D.log("imagePickerCancelled");
	}
	

	void imagePickerChoseImage( string imagePath )
	{
		D.log("image picker chose image: " + imagePath);
	}
	

	void saveImageToPhotoAlbumSucceededEvent()
	{
		D.log("saveImageToPhotoAlbumSucceededEvent");
	}


	void saveImageToPhotoAlbumFailedEvent( string error )
	{
		D.log("saveImageToPhotoAlbumFailedEvent: " + error);
	}


	void alertButtonClicked( string text )
	{
		D.log("alert button clicked: " + text);
	}


	void promptCancelled()
	{
		D.log("promptCancelled");
	}


	void singleFieldPromptTextEntered( string text )
	{
		D.log("field : " + text);
	}


	void twoFieldPromptTextEntered( string textOne, string textTwo )
	{
		D.log("field one: " + textOne + ", field two: " + textTwo);
	}


	/// <summary>
	/// Records the device token with kind 2, replacing any GCM token, so the next
	/// SendPushNotifyData reports this one.
	/// </summary>
	void remoteRegistrationSucceeded( string deviceToken )
	{
		D.log("remoteRegistrationSucceeded with deviceToken: " + deviceToken);
		PushNotifyKind = 2;
		PushNotifyToken = deviceToken;

	}
	void remoteRegistrationFailed( string error )
	{
		D.error("remoteRegistrationFailed : " + error);
	}


	/// <summary>
	/// A null error counts as success; any non-null string, even an empty one, takes the failure
	/// branch.
	/// </summary>
	void pushIORegistrationCompletedEvent( string error )
	{
		if( error != null )
			D.error("pushIORegistrationCompletedEvent failed with error: " + error);
		else
			D.log("pushIORegistrationCompletedEvent successful");
	}


	void urbanAirshipRegistrationSucceeded()
	{
		D.log("urbanAirshipRegistrationSucceeded");
	}


	void urbanAirshipRegistrationFailed( string error )
	{
		D.log("urbanAirshipRegistrationFailed : " + error);
	}


	void remoteNotificationReceived( IDictionary notification )
	{
		D.log("remoteNotificationReceived");
		Utils.logObject( notification );
	}


	void remoteNotificationReceivedAtLaunch( IDictionary notification )
	{
		D.log("remoteNotificationReceivedAtLaunch");
		Utils.logObject( notification );
	}


	void localNotificationWasReceivedEvent( IDictionary notification )
	{
		D.log("localNotificationWasReceivedEvent");
		Utils.logObject( notification );
	}


	void localNotificationWasReceivedAtLaunchEvent( IDictionary notification )
	{
		D.log("localNotificationWasReceivedAtLaunchEvent");
		Utils.logObject( notification );
	}


	void mailComposerFinished( string result )
	{
		D.log("mailComposerFinished : " + result);
	}


	void smsComposerFinished( string result )
	{
		D.log("smsComposerFinished : " + result);
	}
	

	/// <summary>
	/// Callbacks are installed before Register, so the registration reply finds its handler already
	/// set. Only the registered callback changes state; the others log, and the message callback
	/// also shows a toast.
	/// </summary>
	void InitGCM()
	{
		GCM.Initialize();
		
		
		
		GCM.SetErrorCallback( errorId =>
		                     {
			D.error("Error!!! " + errorId);
			
		} );
		
		
		GCM.SetMessageCallback( table => 
		                       {
			D.log("Message!!!");
			GCM.ShowToast("Message!!!");
		} );
		
		
		// Sets kind 1 and the token. A later remoteRegistrationSucceeded or another GCM
		// registration overwrites both, so the last one to arrive wins.
		GCM.SetRegisteredCallback( registrationId =>
		                          {
			D.log("Registered!!! " + registrationId);
			PushNotifyKind = 1;
			PushNotifyToken = registrationId;
		} );
		
		
		GCM.SetUnregisteredCallback( registrationId =>
		                            {
			D.log("Unregistered!!! " + registrationId);
			
		} );
		
		
		GCM.SetDeleteMessagesCallback( total =>
		                              {
			D.log("DeleteMessages!!! " + total);
		} );
		
		
		// The outcome reaches the registered or error callback above rather than being returned
		// here.
		GCM.Register( new string[] { SENDER_IDS } );
	}

	/// <summary>
	/// Sends the current kind byte and token string to the server. With isSendEmpty false and no
	/// token, it returns without sending. With isSendEmpty true, it first clears the stored token,
	/// so an empty string is sent and later normal sends are skipped until a new registration sets
	/// a token again. The kind byte is sent unchanged even when the token is cleared.
	/// </summary>
	public void SendPushNotifyData(bool isSendEmpty)
	{
		if(isSendEmpty == false && PushNotifyToken == string.Empty)
			return;

		if(isSendEmpty) PushNotifyToken = string.Empty;
		
		TPacket.PushByte(PushNotifyKind);
		TPacket.PushString(PushNotifyToken);
		GSocket.SendMsg( (byte)CommandHeader.HEADER_CG_ACCOUNT, (byte)AccountPacketHeader.HEADER_G_PUSHNOTIFY_INFO, true );
	}
}


/// <summary>
/// Mutable holder for an event id that starts at -1. EventDecorator reads it each time its action
/// fires, so a change after construction still takes effect.
/// </summary>
public class EventIDGetter : IEventIDGetter
{
    private int mEventID = -1;
    public int EventID
    {
        get
        {
            return mEventID;
        }
        set
        {
            mEventID = value;
        }
    }
}

/// <summary>
/// Triggers an event by id on a given object. The id is fetched from the getter at each OnAction
/// call rather than copied at construction.
/// </summary>
public class EventDecorator
{
    protected IEventIDGetter mEventIDGetter;

    /// <summary>
    /// For subclasses. The default getter holds -1 until its EventID is set.
    /// </summary>
    protected EventDecorator()
    {
        mEventIDGetter = new EventIDGetter();
    }

    public EventDecorator(IEventIDGetter idgetter)
    {
        mEventIDGetter = idgetter;
    }

    public void OnAction(GameObject obj)
    {
        Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(obj, mEventIDGetter.EventID);
    }
}

/// <summary>
/// Pairs one sReddotInfo entry with its red dot module, its reward list and an event decorator
/// bound to the entry's eventID.
/// </summary>
public class ReddotInfo
{
    private int mCurrentIndex = 0;
    private sReddotInfo mData;
    private ReddotModule mModule;
    private EventDecorator mEventDecorator;
    private RewardSys.sRewardInfo[] mReward;

    /// <summary>
    /// The prize id is narrowed to ushort for GetPrize. When the prize has no reward array, mReward
    /// stays null, so RewardCount returns 0 and GetReward returns false.
    /// </summary>
    public ReddotInfo(sReddotInfo data, ReddotModule module)
    {
        mData = data;
        mModule = module;
        EventIDGetter getter = new EventIDGetter();
        getter.EventID = (int)data.eventID;
        mEventDecorator = new EventDecorator(getter);

        sPrizeReward[] prize = Singleton<GData>.Inst.GetPrize((ushort)data.prizeID).Reward;
        if (prize != null)
        {
            mReward = ItemIconManager.GetRewardData(prize);
        }
    }

    public int CurrentIndex
    {
        get
        {
            return mCurrentIndex;
        }
        set
        {
            mCurrentIndex = value;
        }
    }

    bool CheckLevelLimit()
    {
        return Singleton<GPlayerData>.Inst.Level.Lv >= mData.levelLimit;
    }

    bool CheckVipLimit()
    {
        return Singleton<GPlayerData>.Inst.VipLv >= mData.vipLimit;
    }

    /// <summary>
    /// A flagLimit of 0 means no flag requirement, so CheckFlagAy is not consulted.
    /// </summary>
    bool CheckFlagLimit()
    {
        if (mData.flagLimit == 0)
        {
            return true;
        }

        return Singleton<GPlayerData>.Inst.CheckFlagAy(mData.flagLimit);
    }

    /// <summary>
    /// True only when the player meets the level, VIP and flag gates, e.g. levelLimit 10 with
    /// player level 9 gives false. It is recomputed on every read, so sorting and selection see
    /// current player data.
    /// </summary>
    public bool Active
    {
        get
        {
            return CheckLevelLimit() && CheckVipLimit() && CheckFlagLimit();
        }
    }

    /// <summary>
    /// False when the entry has no module. Otherwise it reports the module's cached flag, which is
    /// only as fresh as that module's last CheckReddot.
    /// </summary>
    public bool isReddot
    {
        get
        {
            return mModule == null ? false : mModule.isReddot;
        }
    }

    public sReddotInfo Info
    {
        get
        {
            return mData;
        }
    }

    /// <summary>
    /// Always assigns reward, using a default value on failure. Returns false when there are no
    /// rewards or when the index fails GUtil.CheckIndex.
    /// </summary>
    public bool GetReward(int index, out RewardSys.sRewardInfo reward)
    {
        reward = new RewardSys.sRewardInfo();

        if (mReward == null || !GUtil.CheckIndex(mReward, index))
        {
            return false;
        }

        reward = mReward[index];

        return true;
    }

    public int RewardCount
    {
        get
        {
            return mReward != null ? mReward.Length : 0;
        }
    }

    public void OnAction()
    {
        mEventDecorator.OnAction(MonoSingleton<PlayerManager>.Inst.Self.gameObject);
    }
}

/// <summary>
/// Position i in mainPageReddotAy and mSubPageLastActiveIndex refers to the tab mGameGuideKeyAy[i],
/// which follows the enum order of EGameGuideKind.
/// </summary>
public class ReddotSys : Singleton<ReddotSys>
{
    /// <summary>
    /// Divisor that splits reddotCheckKind into a main value (the multiple of 1000) and a sub kind
    /// (the remainder); see SetReddotInfo.
    /// </summary>
    private const int ReddotSub_ModNum = 1000;
    private int mMainPageIndex = 0;
    private int mSubPageIndex = -1;
    private ReddotInfo mSubPageInfo;

    private List<ReddotInfo> mReddotInfoList;
    private Dictionary<EReddotKind , Subject<EReddotKind>> mCheckReddotDic;

    Dictionary<EGameGuideKind, List<ReddotInfo>> mGameGuideUI;

    EReddotKind[] mReddotKindAy;
    EGameGuideKind[] mGameGuideKeyAy;

    int[] mSubPageLastActiveIndex;
   
    #region Param

    public int MainPage
    {
        get
        {
            return mMainPageIndex;
        }
    }

    bool[] mainPageReddotAy;
    public bool[] MainPageReddot
    {
        get
        {
            return mainPageReddotAy;
        }
    }

    /// <summary>
    /// Number of leading active entries on the current tab, as counted by the last SortPage; 0 when
    /// none are active.
    /// </summary>
    public int LastActiveCount
    {
        get
        {
            return mSubPageLastActiveIndex[mMainPageIndex] + 1;
        }
    }

    public ReddotInfo CurrentInfo
    {
        get
        {
            return mSubPageInfo;
        }
    }
    #endregion

    #region InterFace

    /// <summary>
    /// Builds one notification subject per EReddotKind value and one empty entry list per
    /// EGameGuideKind value, then sizes the per-tab arrays to the number of tabs. The loops unbox
    /// enum values as int and byte, so the underlying types must match those. A repeated enum value
    /// would make Dictionary.Add throw.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        mReddotInfoList = new List<ReddotInfo>();
        mCheckReddotDic = new Dictionary<EReddotKind,Subject<EReddotKind>>();

        Array kindAy = Enum.GetValues(typeof(EReddotKind));
        mReddotKindAy = new EReddotKind[kindAy.Length];

        int i = 0;
        foreach (int kind in kindAy)
        {
            mReddotKindAy[i] = (EReddotKind)kind;
            mCheckReddotDic.Add(mReddotKindAy[i], new Subject<EReddotKind>());
            i++;
        }

        mGameGuideUI = new Dictionary<EGameGuideKind,List<ReddotInfo>>();
        Array keyAy = Enum.GetValues(typeof(EGameGuideKind));
        mGameGuideKeyAy = new EGameGuideKind[keyAy.Length];

        i = 0;
        foreach (byte key in keyAy)
        {
            mGameGuideKeyAy[i] = (EGameGuideKind)key;
            mGameGuideUI.Add(mGameGuideKeyAy[i], new List<ReddotInfo>());
            i++;
        }

        mainPageReddotAy = new bool[mGameGuideKeyAy.Length];
        mSubPageLastActiveIndex = new int[mGameGuideKeyAy.Length];
    }

    /// <summary>
    /// Clears each subject's watchers, so modules registered through SetReddotInfo stop receiving
    /// notifications from this instance. The tab lists and arrays are left as they are.
    /// </summary>
    protected override void OnDestroyInst()
    {
        mReddotInfoList = null;
        foreach (object kind in Enum.GetValues(typeof(EReddotKind)))
        {
            EReddotKind e = (EReddotKind)kind;
            if (mCheckReddotDic.ContainsKey(e))
            {
                mCheckReddotDic[e].Clear();
            }
        }
        base.OnDestroyInst();
    }

    /// <summary>
    /// 註冊紅點條件 NotifyKind
    /// </summary>
    public void Register(EReddotKind kind, IWatcher<EReddotKind> ireddot)
    {
        // Kinds without a subject are ignored. Init creates one for every EReddotKind value, so
        // this only skips values cast from outside the enum.
        if (mCheckReddotDic.ContainsKey(kind))
        {
            mCheckReddotDic[kind].Register(ireddot);
        }
    }

    public void UnRegister(EReddotKind kind, IWatcher<EReddotKind> ireddot)
    {
        if (mCheckReddotDic.ContainsKey(kind))
        {
            mCheckReddotDic[kind].UnRegister(ireddot);
        }
    }

    public void Notify(EReddotKind kind)
    {
        if (mCheckReddotDic.ContainsKey(kind))
        {
            mCheckReddotDic[kind].Notify(kind);
        }
    }

    /// <summary>
    /// Subjects are notified before sorting and the main page scan. Modules that recompute
    /// synchronously in OnStateChange therefore have updated flags when CheckMainPageReddot reads
    /// isReddot. Modules that wait for a server reply update later.
    /// </summary>
    public void NotifyAll()
    {
        foreach (EReddotKind kind in mCheckReddotDic.Keys)
        {
            mCheckReddotDic[kind].Notify(kind);
        }
        SortPage();
        CheckMainPageReddot();
    }

    /// <summary>
    /// Orders active entries before inactive ones, then by ascending Info.index; e.g. an inactive
    /// entry with index 1 sorts after an active one with index 5. List.Sort is unstable, so entries
    /// that compare equal may swap.
    /// </summary>
    int SortItem(ReddotInfo a, ReddotInfo b)
    {
        if (a.Active && !b.Active)
        {
            return -1;
        }

        if (!a.Active && b.Active)
        {
            return 1;
        }

        if (a.Info.index > b.Info.index)
        {
            return 1;
        }

        if (a.Info.index < b.Info.index)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Relies on the lists being sorted active-first. It stops at the first inactive entry and
    /// stores the index of the last active one, or -1. E.g. active, active, inactive gives 1, so
    /// LastActiveCount is 2.
    /// </summary>
    void CountLastActive()
    {
        for (int i = 0; i < mGameGuideKeyAy.Length; ++i)
        {
            List<ReddotInfo> infoAy = mGameGuideUI[mGameGuideKeyAy[i]];
            int activeIndex = -1;
            for (int j = 0; j < infoAy.Count; ++j)
            {
                if (!infoAy[j].Active)
                {
                    break;
                }
                ++activeIndex;
            }
            mSubPageLastActiveIndex[i] = activeIndex;
        }
    }

    /// <summary>
    /// Sorts every tab before recounting, because the count assumes the active-first order that the
    /// sort produces.
    /// </summary>
    public void SortPage()
    {
        for (int i = 0; i < mGameGuideKeyAy.Length; i++)
        {
            mGameGuideUI[mGameGuideKeyAy[i]].Sort(SortItem);
        }
        CountLastActive();
    }

    /// <summary>
    /// A tab is marked when any of its entries is both active and flagged by its module. Inactive
    /// entries never light a tab, even if their module reports a dot.
    /// </summary>
    public void CheckMainPageReddot()
    {
        for (int i = 0; i < mGameGuideKeyAy.Length; ++i)
        {
            List<ReddotInfo> infoAy = mGameGuideUI[mGameGuideKeyAy[i]];
            mainPageReddotAy[i] = false;
            for (int j = 0; j < infoAy.Count; ++j)
            {
                if (infoAy[j].Active && infoAy[j].isReddot)
                {
                    mainPageReddotAy[i] = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Appends, so calling it twice duplicates entries. Each reddotCheckKind is split by
    /// ReddotSub_ModNum: 12003 gives sub kind 3 and main value 12000, which EnumUtil.ToEnum turns
    /// into the EReddotKind, and that pair picks the module from the factory. Entries sharing a
    /// pair share one module instance. Info.kind must be an EGameGuideKind key, or the tab lookup
    /// throws.
    /// </summary>
    public void SetReddotInfo(List<sReddotInfo> info)
    {
        for (int i = 0; i < info.Count; ++i)
        {
            int modNum = info[i].reddotCheckKind % ReddotSub_ModNum;
            int modNum_mult = info[i].reddotCheckKind - modNum;
            EReddotKind kind = EnumUtil.ToEnum<EReddotKind>(modNum_mult);

            ReddotModule module = ReddotModuleFactory.GetReddotModule(kind, modNum);
            ReddotInfo ra = new ReddotInfo(info[i], module);
            mReddotInfoList.Add(ra);

            mGameGuideUI[ra.Info.kind].Add(ra);

            // NoReddot modules are not registered, so they never react to Notify.
            if (kind != EReddotKind.NoReddot)
                Register(kind, module);
        }
    }

    /// <summary>
    /// Refreshes the guide UI only when TryGetUI finds it; otherwise the selection is just kept for
    /// later reads.
    /// </summary>
    void OnRefreshMainPageKind()
    {
        UI134_GameGuide ui;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI134_GameGuide>((int)UIDefine.ExID_UI134, out ui))
        {
            ui.OnRefreshMainPageKind(MainPage, CurrentInfo);
        }
    }

    void OnRefreshSubPageKind()
    {
        UI134_GameGuide ui;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI134_GameGuide>((int)UIDefine.ExID_UI134, out ui))
        {
            ui.OnRefreshSubPageKind(CurrentInfo);
        }
    }

    /// <summary>
    /// Changes the tab without choosing an entry or refreshing the UI, unlike OnMainPageClick.
    /// </summary>
    public void SetMainPage(int index)
    {
        mMainPageIndex = index;
    }

    /// <summary>
    /// Selects the first active entry of the tab, or null when none is active, then refreshes the
    /// tab view.
    /// </summary>
    public void OnMainPageClick(int index)
    {
        if (!GUtil.CheckIndex(mGameGuideKeyAy, index))
        {
            return;
        }
        mMainPageIndex = index;
        EGameGuideKind kind = mGameGuideKeyAy[index];
        mSubPageInfo = null;

        if (mGameGuideUI.ContainsKey(kind))
        {
            for (int i = 0; i < mGameGuideUI[kind].Count; ++i)
            {
                if (mGameGuideUI[kind][i].Active)
                {
                    mSubPageInfo = mGameGuideUI[kind][i];
                    break;
                }
            }
        }

        OnRefreshMainPageKind();
    }

    /// <summary>
    /// Selects any entry, active or not, by its position in the current tab's list. An index at or
    /// beyond the count is ignored.
    /// </summary>
    public void OnSubPageClick(int index)
    {
        if (mGameGuideUI[mGameGuideKeyAy[mMainPageIndex]].Count <= index)
        {
            return;
        }

        ReddotInfo info = mGameGuideUI[mGameGuideKeyAy[mMainPageIndex]][index];

        mSubPageIndex = index;
        mSubPageInfo = info;
        OnRefreshSubPageKind();
    }

    /// <summary>
    /// Does nothing when no entry is selected, e.g. after clicking a tab that has no active
    /// entries.
    /// </summary>
    public void OnActionClick()
    {
        if (CurrentInfo != null)
        {
            CurrentInfo.OnAction();
        }
    }

    /// <summary>
    /// Reads from the current tab's list and returns null for an index at or past the count.
    /// </summary>
    public ReddotInfo GetReddotInfo(int index)
    {

        List<ReddotInfo> infoAy = null;
        if (mGameGuideUI.TryGetValue(mGameGuideKeyAy[mMainPageIndex], out infoAy))
        {
            if (infoAy.Count > 0)
            {
                if (infoAy.Count > index)
                {
                    return infoAy[index];
                }
            }
        }
        return null;
    }
    #endregion
}
