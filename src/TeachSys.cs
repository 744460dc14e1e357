/*
 * Drives the step-by-step tutorial. RunTeach chooses a tutorial and its first step and queues them
 * with a callback. OpenTeachUI moves the head of the queue into the active records, but only when
 * both IDs are 0, which marks the system as idle, and then opens the Teach UI. The UI arms each
 * step's condition through SetTeachCondition. UI, dynamic-flag, battle and target events then call
 * NextStep, which queues the next step or ends the tutorial through SendTeachEnd and ClearTeach. A
 * teach ID set by SetEventTeach is held until the scene reports LeaveEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MyIails;

public class TeachSys : Singleton<TeachSys>, IWatcher<sUIEvent>, IWatcher<ESceneStatus>, IWatcher<sDynamicNotify>
{
    /// <summary>
    /// Inclusive range of player flags that tutorial steps may set. Flags outside it are not sent
    /// or added, and an error is logged.
    /// </summary>
    public const ushort TEACH_MIN_FLAGE = 751; 
    public const ushort TEACH_MAX_FLAGE = 850;

    /// <summary>
    /// Once the player has this flag, HaveTeachFlag is true and the NewHand scan returns nothing.
    /// RunTeach also adds the flag when OpenTeach is false.
    /// </summary>
    public static ushort TEACH_ENDLOCK_FLAGE = 806;
    public int MAX_CLICK_ERRORNUM = 15;
    /// <summary>
    /// Reset to 0 by ClearTeachEvent whenever a step ends.
    /// </summary>
    public int ErrorClick = 0;
    public bool TeachError = false;
    /// <summary>
    /// Master switch. While false, RunTeach only sets the end-lock flag and runs the callback.
    /// </summary>
    public bool OpenTeach = false;

    private bool mIsTeach;
    public bool HaveTeachFlag
    {
        get 
        {
            return Singleton<GPlayerData>.Inst.CheckFlagAy(TEACH_ENDLOCK_FLAGE);
        }
    }

    public bool IsTeach 
    {
        get 
        {
            return mIsTeach;
        }
    }
    private bool mIsFunctionClick;
    /// <summary>
    /// Counts how many times NextStep has advanced the current tutorial. The value 1 decides
    /// whether the current step is shown again or NextID is queued.
    /// </summary>
    private int mTeachStep;
    public int TeachStep
    {
        get
        {
            return mTeachStep;
        }
    }
    /// <summary>
    /// Callback carried with the active queue entry. ClearTeach runs it unless the tutorial is
    /// cleared for logout.
    /// </summary>
    private System.Action mCallBack;
    private ETeachKind mTeachKind;
    private ETeachCondition mTeachCondition;

    private sTeachInfo mTeachInfo = new sTeachInfo();
    public sTeachInfo TeachInfo 
    {
        get 
        {
            return mTeachInfo;
        }
    }
    private sTeachStepInfo mTeachStepInfo = new sTeachStepInfo();
    public sTeachStepInfo TeachStepInfo 
    {
        get 
        {
            return mTeachStepInfo;
        }
    }
    /// <summary>
    /// Value parsed from the step's V1 that the armed condition waits for. It is -1 when no
    /// condition is armed.
    /// </summary>
    private int mEventValue = -1;

    /// <summary>
    /// Filled once, on the first NewHand scan. Its size is fixed at that moment, so records added
    /// to the table later are not included.
    /// </summary>
    private sTeachInfo[] mTeachInfoAy;
    /// <summary>
    /// Pending teach/step/callback entries. They are only dequeued while no step is active.
    /// </summary>
    private Queue<SaveTeachInfo> mTeachQueue = new Queue<SaveTeachInfo>();
    /// <summary>
    /// Tutorial deferred until the next LeaveEvent. 0 means none, and 0xffff runs the NewHand scan
    /// instead of a specific tutorial.
    /// </summary>
    private ushort mEventTeachID;

    /// <summary>
    /// Returns the first open NewHand tutorial, in table enumeration order, whose completion flag
    /// the player lacks. An empty record (ID 0) means there is none.
    /// </summary>
    private sTeachInfo GetTeach()
    {
        if (HaveTeachFlag)
        {
            return new sTeachInfo();
        }
        if (mTeachInfoAy == null )
        {
            mTeachInfoAy = new sTeachInfo[Singleton<GData>.Inst.TeachInfoAy.Count];
            Singleton<GData>.Inst.TeachInfoAy.Values.CopyTo(mTeachInfoAy, 0);
        }
        for (int i = 0; i < mTeachInfoAy.Length; i++)
        {
            // Skips records with no ID, closed records, records without a completion flag, other
            // kinds, and tutorials the player has already completed.
            if (mTeachInfoAy[i].ID == 0) continue;
            if (mTeachInfoAy[i].IsOpen == 0) continue;
            if (mTeachInfoAy[i].CheckFlag == 0) continue;
            if (mTeachInfoAy[i].TeachKind != (byte)ETeachKind.NewHand) continue;
            if (Singleton<GPlayerData>.Inst.CheckFlagAy(mTeachInfoAy[i].CheckFlag)) continue;
            return mTeachInfoAy[i];
        }
        return new sTeachInfo();
    }

    private sTeachInfo mTempTeachInfo = new sTeachInfo();
    private sTeachStepInfo mTempTeachStepInfo = new sTeachStepInfo();
    /// <summary>
    /// Looks up one tutorial by ID. Missing, closed or already completed tutorials come back as an
    /// empty record.
    /// </summary>
    private sTeachInfo GetTeach(ushort idx)
    {
        sTeachInfo info = Singleton<GData>.Inst.GetTeachInfo(idx);
        if (info.ID == 0 || info.IsOpen == 0)
        {
            return new sTeachInfo();
        }
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(info.CheckFlag))
        {
            return new sTeachInfo();
        }
        return info;
    }

    /// <summary>
    /// Walks the step chain by NextID. A step without a dynamic check is returned as is. A step
    /// whose dynamic ID and status match is returned. A step with the same ID but a lower status
    /// moves on to its NextID. Example: A(status 1) → B(status 2) with dyIdx 2 returns B.
    /// </summary>
    private sTeachStepInfo GetTeachStep(ushort idx, ushort dyID = 0, int dyIdx = 0)
    {     
        D.log(string.Format("*** ~~~ Teach_CheckTeachStep : {0} _ DYid : {1} _ DYidx : {2} ~~~ ***",idx, dyID, dyIdx));
        sTeachStepInfo info = Singleton<GData>.Inst.GetTeachStepInfo(idx);
        if (info.CheckDynamic.ID == 0) return info;
        if (info.CheckDynamic.ID == dyID && info.CheckDynamic.Status == dyIdx) return info;
        if (info.CheckDynamic.ID == dyID && info.CheckDynamic.Status < dyIdx)
        {
            return GetTeachStep(info.NextID, dyID, dyIdx);
        }
        // A different dynamic ID, or a step whose status is ahead of the given one, yields no
        // step.
        return new sTeachStepInfo();
    }

    /// <summary>
    /// Zeroes only the IDs of the active records, which lets OpenTeachUI dequeue again, and disarms
    /// the condition. It leaves mTeachStep and the queue untouched.
    /// </summary>
    private void ClearTeachEvent()
    {
        mTeachInfo.ID = 0;
        mTeachStepInfo.ID = 0;
        mTeachKind = ETeachKind.None;
        mTeachCondition = ETeachCondition.None;
        mEventValue = -1;
        ErrorClick = 0;
    }

    /// <summary>
    /// Ends the active tutorial. With functionclick, the tutorial's completion flag is sent to the
    /// server if the player is logged in and the flag is in range. mIsFunctionClick then makes the
    /// next non-final NextStep return without advancing.
    /// </summary>
    public void ClearTeach(bool logout = false, bool functionclick = false)
    {
        //點擊功能條件(functionclick)
        if (functionclick)
        {
            mIsFunctionClick = true;
            ushort flage = mTeachInfo.CheckFlag;
            if (flage >= TEACH_MIN_FLAGE && flage <= TEACH_MAX_FLAGE)
            {
                if (Singleton<LoginManager>.Inst.IsLogin)
                {
                    TPacket.PushWord(flage);
                    GSocket.SendMsg((byte)CGOpenScene.MAINID, (byte)CGOpenScene.GET_TEACH_FLAG, true);
                }
            }
        }

        // Shows a message with the tutorial's title after a function click, or when a
        // function-kind tutorial ends other than by logout.
        if (functionclick || (!logout && mTeachInfo.TeachKind == (byte)ETeachKind.Funtion))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.OneWay, string.Format(GText.Get(230287), GText.Get(mTeachInfo.TitleNo)));
        }

        if (logout) 
        {
            mIsFunctionClick = false;
        }

        mIsTeach = false;
        mTeachStep = 0;
        // The records are replaced before the callback runs, so the callback sees the system idle
        // and may start another tutorial.
        mTeachInfo = new sTeachInfo();
        mTeachStepInfo = new sTeachStepInfo();
        if (!logout)
        {
            if (mCallBack != null)
            {
                mCallBack.Invoke();
            }
        }
        // This is checked after the callback. If the callback opened a new tutorial, its IDs are
        // nonzero and the new tutorial's UI and callback are kept.
        if (mTeachInfo.ID == 0 && mTeachStepInfo.ID == 0)
        {
            mCallBack = null;
            ClearTeachEvent();
            MonoSingleton<UGUIManager>.Inst.CloseUI((int)EUIDecl.Teach, true);
        }
    }

    /// <summary>
    /// Resolves a tutorial and a starting step and queues them. If either is missing, the callback
    /// runs at once so the caller can continue.
    /// </summary>
    public void RunTeach(ETeachKind kind, ushort idx = 0, System.Action callback = null)
    {
        if (!OpenTeach )
        {
            Singleton<GPlayerData>.Inst.AddFlag(TEACH_ENDLOCK_FLAGE);
            if (callback != null)
            {
                callback.Invoke();
            }
            return;
        }
        switch (kind)
        {
            case ETeachKind.NewHand:
                mTempTeachInfo = GetTeach();
                if (mTempTeachInfo.ID == 0 )
				{
                    // When no NewHand tutorial is left, LvUpGuideSys is told to show its teach.
                    Singleton<LvUpGuideSys>.Inst.AddShowTeach(true);							
				}
                break;
            default:
                if (idx != 0)
                {
                    mTempTeachInfo = GetTeach(idx);
                }
                else
                {
                    mTempTeachInfo = new sTeachInfo();
                }
                break;
        }

        UI051_MissionNavigation info = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUIDecl.MissionNavigation) as UI051_MissionNavigation;
        // Outside the new-hand battle, and with the navigation UI present, the main mission's flag
        // ID and step choose where the chain starts. Without a main mission nothing runs.
        if (info != null && !NewHandBattle.isNewHand)
        {
            if (Singleton<MissionNavInfoSys>.Inst.MainMission.Mission != null)
            {
                mTempTeachStepInfo = GetTeachStep(mTempTeachInfo.StepNo, Singleton<MissionNavInfoSys>.Inst.MainMission.Mission.conditionData.FlagID, Singleton<MissionNavInfoSys>.Inst.MainMission.Step);
            }
            else
            {
                mTempTeachStepInfo = new sTeachStepInfo();
            }
        }
        else
        {
            // dyID 0 lets only steps that have no dynamic check resolve.
            mTempTeachStepInfo = GetTeachStep(mTempTeachInfo.StepNo, 0, 0);
        }

        if (mTempTeachInfo.ID == 0 || mTempTeachStepInfo.ID == 0)
        {
            if (callback != null)
            {
                callback.Invoke();
            }
            return;
        }
        // The entry is queued rather than assigned, so a tutorial already on screen is not
        // interrupted.
        mTeachQueue.Enqueue(new SaveTeachInfo(mTempTeachInfo.ID, mTempTeachStepInfo.ID, callback));
		D.log(string.Format("Teach_Run : {0} Step : {1} StepNo : {2}", mTempTeachInfo.ID, mTeachStep, mTempTeachStepInfo.ID));
        OpenTeachUI();
    }

    /// <summary>
    /// Called once a step's condition is met. A step with no NextID ends the tutorial; otherwise
    /// the next entry is queued and shown.
    /// </summary>
    public void NextStep()
    {
        if (mTeachCondition == ETeachCondition.SendGetFlag)
        {
            ushort flage = (ushort)StringUtil.ToInt(mTeachStepInfo.V1);
            if (flage == TEACH_ENDLOCK_FLAGE)
            {
                // Shows a message when the step sends the end-lock flag.
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.OneWay, GText.Get(230289));
            }
        }
        if (mTeachStepInfo.NextID == 0)
        {
            mIsFunctionClick = false;
            SendTeachEnd();
        }
        else 
        {
            // A pending function click absorbs this advance once and changes nothing else.
            if (mIsFunctionClick) 
            {
                mIsFunctionClick = false;
                return;
            }

            // For a dialogue tutorial, open happens at step 0, this call moves to 1 and re-queues
            // the same step, and the next call moves to 2 and queues NextID. For a non-dialogue
            // tutorial, OpenTeachUI has already set step 1, so this call moves to 2 and queues
            // NextID directly.
            mTeachStep = mTeachStep + 1;
            if (mTeachStep == 1)
            {
                mTeachQueue.Enqueue(new SaveTeachInfo(mTeachInfo.ID, mTeachStepInfo.ID, mCallBack));
                D.log(string.Format("Teach_NextStep : {0} Step : {1} StepNo : {2}", mTeachInfo.ID, mTeachStep, mTeachStepInfo.ID));
            }
            else
            {
                mTeachQueue.Enqueue(new SaveTeachInfo(mTeachInfo.ID, mTeachStepInfo.NextID, mCallBack));
				D.log(string.Format("Teach_NextStep : {0} Step : {1} StepNo : {2}", mTeachInfo.ID, mTeachStep, mTeachStepInfo.NextID));
            }

            // Must run before OpenTeachUI, which refuses to dequeue while the IDs are nonzero.
            ClearTeachEvent();
            OpenTeachUI();
        }
    }

    /// <summary>
    /// Makes the head of the queue the active tutorial and opens the Teach UI. It returns early
    /// when the queue is empty or a step is still active.
    /// </summary>
    public void OpenTeachUI() 
    {
        if (mTeachQueue.Count == 0)
        {
            return;
        }
        if (mTeachInfo.ID != 0 || mTeachStepInfo.ID != 0)
        {            
            return;
        }
        mIsTeach = true;
        SaveTeachInfo data = mTeachQueue.Dequeue();
        mTeachInfo = Singleton<GData>.Inst.GetTeachInfo(data.TeackID);
        mTeachStepInfo = Singleton<GData>.Inst.GetTeachStepInfo(data.TeackStepID);
        mCallBack = data.CallBack;
        mTeachKind = EnumUtil.ToEnum<ETeachKind>(mTeachInfo.TeachKind);

        //檢查是否為對話教學(第一個跳過)
        if (mTeachStep == 0 && mTeachInfo.ModelTalk == 0)
        {
            // A tutorial without a dialogue model starts at 1, so its first step is not shown
            // twice.
            mTeachStep = mTeachStep + 1;
        }
        D.log(string.Format("Teach_OpenUI : {0} Step : {1} StepNo : {2}", mTeachInfo.ID, mTeachStep, mTeachStepInfo.ID));
        MonoSingleton<UGUIManager>.Inst.OpenUI((int)EUIDecl.Teach);
    }

    /// <summary>
    /// Arms the active step's completion condition and stores V1 in mEventValue for the event
    /// handlers. Conditions that need no wait call NextStep immediately.
    /// </summary>
    public void SetTeachCondition(Button Arrow_Button, UnityAction action)
    {
        if (mTeachStepInfo.ID == 0)
        {
            return;
        }
        int condition = mTeachStepInfo.ConditionKind;
        mTeachCondition = EnumUtil.ToEnum<ETeachCondition>(condition);
        switch (mTeachCondition)
        {
            case ETeachCondition.EveryClick:
                break;

            case ETeachCondition.Button:
                GameObject obj = GameObject.Find(mTeachStepInfo.V1);
                if (obj)
                {
                    Button bt = obj.GetComponent<Button>();
                    if (bt)
                    {
                        Button.ButtonClickedEvent cs = bt.onClick;
                        if (cs != null)
                        {
                            // The arrow now shares the real button's click event. Because the
                            // event object is shared, action (added outside the new-hand battle)
                            // also fires from the original button.
                            Arrow_Button.onClick = cs;
                            if (!NewHandBattle.isNewHand)
                            {
                                Arrow_Button.onClick.AddListener(action);
                            }
                        }
                    }
                }
                break;
            case ETeachCondition.OpenUI:
                mEventValue = StringUtil.ToInt(mTeachStepInfo.V1);
                // If the target UI is already visible, the step completes now instead of waiting
                // for OnStateChange. UI id 1 also lifts the Teach UI to the UFO layer.
                if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(mEventValue))
                {
                    if (mEventValue == 1)
                    {
                        MonoSingleton<UGUIManager>.Inst.SetUILayer((int)EUIDecl.Teach, EUILayer.UFO);
                    }
                    NextStep();
                }
                break;
            case ETeachCondition.CloseUI:
                mEventValue = StringUtil.ToInt(mTeachStepInfo.V1);
                break;
            case ETeachCondition.GetDynamic:
                mEventValue = StringUtil.ToInt(mTeachStepInfo.V1);
                break;
            case ETeachCondition.SendGetFlag:
                // The flag is sent only while the player is logged in and the flag is in range.
                // This branch does not advance the step.
                ushort flage = (ushort)StringUtil.ToInt(mTeachStepInfo.V1);
                if (flage >= TEACH_MIN_FLAGE && flage <= TEACH_MAX_FLAGE)
                {
                    if (Singleton<LoginManager>.Inst.IsLogin)
                    {
                        TPacket.PushWord(flage);
                        GSocket.SendMsg((byte)CGOpenScene.MAINID, (byte)CGOpenScene.GET_TEACH_FLAG, true);
                    }
                }
                else
                {
                    D.error("Add Teach Flag Over Range");
                }
                break;

            case ETeachCondition.ClientGetFlag:
                ushort flage2 = (ushort)StringUtil.ToInt(mTeachStepInfo.V1);
                if (flage2 >= TEACH_MIN_FLAGE && flage2 <= TEACH_MAX_FLAGE)
                {
                    // The flag is added locally when it is in range, and the step advances either
                    // way.
                    Singleton<GPlayerData>.Inst.AddFlag(flage2);                    
                }
                else
                {
                    D.error("Add Teach ClientFlag Over Range");
                }
                NextStep();
                break;

            case ETeachCondition.WaitBattleSelectBtn:
                break;

            case ETeachCondition.BattleCountdownLock:
                mEventValue = StringUtil.ToInt(mTeachStepInfo.V1);
                // A V1 of 1 locks the battle countdown; any other value unlocks it.
                MonoSingleton<BattleActShow>.Inst.IsLock = (mEventValue == 1 ? true : false);
                NextStep();
                break;

            case ETeachCondition.BattleSelectTarget:
                mEventValue = StringUtil.ToInt(mTeachStepInfo.V1);
                break;
        }
    }

    /// <summary>
    /// Extra action for Button steps. A V2 of 1 selects in the bag the item whose ID is in V3 and
    /// refreshes the selection box.
    /// </summary>
    public void DoTeachCondition()
    {        
        if (mTeachStepInfo.ID == 0)
        {
            return;
        }
        int condition = mTeachStepInfo.ConditionKind;
        mTeachCondition = EnumUtil.ToEnum<ETeachCondition>(condition);
        switch (mTeachCondition)
        {
            case ETeachCondition.Button:
                int TutorialEvents = StringUtil.ToInt(mTeachStepInfo.V2);
                switch (TutorialEvents)
                {
                    case 1:
                        // The configured value is read as a ushort item ID.
                        ushort ItemID = (ushort)StringUtil.ToInt(mTeachStepInfo.V3);
                        Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(ItemID);
                        Singleton<BagSys>.Inst.NowSelect = ItemID;
                        Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Returns true when no step is active, or when the armed condition does not restrict the
    /// action. For BattleSelectTarget, only a single boxed int equal to mEventValue passes, and it
    /// advances the step.
    /// </summary>
    public bool CheckTeachCondition(params object[] content)
    {
        if (mTeachStepInfo.ID == 0)
        {
            return true;
        }
        bool check = true;
        switch (mTeachCondition)
        {
            case ETeachCondition.BattleSelectTarget:
                if (content.Length != 1)
                {
                    return false;
                }
                check = (mEventValue == (int)content[0]);
                if (check)
                {
                    NextStep();
                }
                break;
        }
        return check;
    }

    /// <summary>
    /// Runs when a step has no NextID. Queued entries are shown next, with the step counter reset
    /// to 0. When the queue is empty, the tutorial is cleared; a finished NewHand tutorial outside
    /// the new-hand battle then looks for the next one.
    /// </summary>
    public void SendTeachEnd()
    {
        if (mTeachQueue.Count != 0)
        {
            ClearTeachEvent();
            mTeachStep = 0;
            OpenTeachUI();
            return;
        }
        if (mTeachKind == ETeachKind.NewHand)
        {
            ClearTeach(false,false);
            if (!NewHandBattle.isNewHand)
            {
                RunTeach(ETeachKind.NewHand);
            }
        }
        else
        {
            ClearTeach(false, false);
        }
    }

    public void OnStateChange(sUIEvent state)
    {
        if (state.Action == EUIAct.OpenUI)
        {
            // Advances when the UI the armed OpenUI condition waits for opens.
            if (mTeachCondition == ETeachCondition.OpenUI && mEventValue == state.UID)
            {
                if (state.UID == 1)
                {
                    MonoSingleton<UGUIManager>.Inst.SetUILayer((int)EUIDecl.Teach, EUILayer.UFO);
                }
                NextStep();
            }
        }
        else if (state.Action == EUIAct.CloseUI)
        {
            // UI id 1 closing always returns the Teach UI to the Current layer, whatever condition
            // is armed.
            if (state.UID == 1)
            {
                MonoSingleton<UGUIManager>.Inst.SetUILayer((int)EUIDecl.Teach, EUILayer.Current);
            }
            if (mTeachCondition == ETeachCondition.CloseUI && mEventValue == state.UID)
            {
                NextStep();
            }
        }
    }

    public void OnStateChange(sDynamicNotify state)
    {
        // Advances only when the armed dynamic ID is added, not when it is changed or removed.
        if(state.sOpt == EFlagOperation.Add && mTeachCondition == ETeachCondition.GetDynamic && mEventValue == state.sDyn.ID) 
        {
            NextStep();
        }
    }

    public void OnStateChange(ESceneStatus state)
    {
        if (state == ESceneStatus.LeaveEvent)
        {
            RunEventTeach();
        }
    }

    /// <summary>
    /// Queue entry holding a tutorial ID, the step ID to show and the callback to run when the
    /// tutorial ends.
    /// </summary>
    public class SaveTeachInfo
    {
        public ushort TeackID;
        public ushort TeackStepID;
        public System.Action CallBack;

        public SaveTeachInfo(ushort id, ushort stepid, System.Action callback = null) 
        {
            TeackID = id;
            TeackStepID = stepid;
            CallBack = callback;
        }
    
    }

    public void BattleBtnRunIn() 
    {
        // Advances only when a step is waiting for the battle select button.
        if(mTeachCondition == ETeachCondition.WaitBattleSelectBtn)
        {
            NextStep();
        }
    }

    /// <summary>
    /// Subscribes to UI, dynamic-flag and scene notifications that drive the step conditions.
    /// </summary>
    protected override void Init()
    {
        mEventTeachID = 0;
        NotifyManager.Inst.Register((IWatcher<sUIEvent>)this);
        NotifyManager.Inst.Register((IWatcher<sDynamicNotify>)this);
        NotifyManager.Inst.Register((IWatcher<ESceneStatus>)this);

    }

    protected override void OnDestroyInst()
    {
        // Unregistering is skipped when NotifyManager no longer exists.
        if (NotifyManager.IsExist)
        {
            NotifyManager.Inst.UnRegister((IWatcher<ESceneStatus>)this);
            NotifyManager.Inst.UnRegister((IWatcher<sUIEvent>)this);
            NotifyManager.Inst.UnRegister((IWatcher<sDynamicNotify>)this);
        }
    }

    public void SetEventTeach(ushort teachID)
    {
        // A later call made before LeaveEvent replaces the stored ID.
        mEventTeachID = teachID;    
    }

    private void RunEventTeach() 
    {
        if (mEventTeachID == 0)
        {
            return;
        }
        ushort teachID = mEventTeachID;
        // The ID is cleared before RunTeach, so the same tutorial is not started again on the next
        // LeaveEvent.
        mEventTeachID = 0;
        if (teachID == 0xffff)
        {
            RunTeach(ETeachKind.NewHand);
        }
        else
        {
            RunTeach(ETeachKind.Funtion, teachID);
        }
    }
}
