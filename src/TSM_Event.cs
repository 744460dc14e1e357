/*
 * Runs scripted events on the client. An entry call (EventIDTrigEvent or ContextTrigEvent) checks
 * its gates, prepares the single shared EventContext and calls EventWork. EventWork tests the
 * current step's condition and queues that step's Process or AntiProcess effect range. NextEffect
 * then runs the queued effects until the queue empties, an effect fails or ends the run, or an
 * effect puts the run into a wait. EndEffect acts on SendServer: it sends a packet, chains a
 * queued event, or clears the run and fires any stored ClientBattle request. Waits resume through
 * ContinueEvent, UI notifications and the end of a tween show.
 */
using MyIails;

/// <summary>
/// Stores one battle request until TrigBattle fires it; mIsWait marks that a request is stored.
/// </summary>
public class ClientBattle
{
    bool mIsWait;
    sBattleLimit mBattlelimit;
    System.UInt16 mPlayerBattleNo;
    System.UInt16[] mBattleNoAy;
    byte mPlayerIndex;
    byte mViceIndex;

    public ClientBattle()
    {
        mIsWait = false;
        mBattlelimit = new sBattleLimit(false);
        mBattleNoAy = null;
        mPlayerIndex = 0;
        mViceIndex = 0;
        mPlayerBattleNo = 0;
    }

    public void Clear() 
    {
        mIsWait = false;
        mBattlelimit.Clear();
        mBattleNoAy = null;
        mPlayerIndex = 0;
        mViceIndex = 0;
        mPlayerBattleNo = 0;
    }

    /// <summary>
    /// A null or empty battle number list leaves any earlier request untouched. The numbers are
    /// copied element by element, so later changes to the caller's array do not reach the stored
    /// request.
    /// </summary>
    public void SetClientBattle(sBattleLimit battleLimit, int battleNum, byte playerIndex, 
        byte viceIndex, System.UInt16 playerBattleNo, params System.UInt16[] battleNo)
    {
        if (battleNo == null) { return; }
        if (battleNo.Length == 0) { return; }
        mIsWait = true;
        mBattleNoAy = new System.UInt16[battleNo.Length];
        for (int i=0; i<battleNo.Length; ++i) 
        {
            mBattleNoAy[i] = battleNo[i];
        }
        mBattlelimit = battleLimit;
        mPlayerIndex = playerIndex;
        mPlayerBattleNo = playerBattleNo;
        mViceIndex = viceIndex;
    }

    /// <summary>
    /// Fires the stored request at most once. The finally clears it even if the battle call throws,
    /// so a failed request does not fire again at the next EndEffect.
    /// </summary>
    public void TrigBattle()
    {
        if (mIsWait)
        {
            try 
            {
                MonoSingleton<BattleSys>.Inst.ClientBattle(mBattlelimit, mPlayerIndex, mViceIndex, mPlayerBattleNo, mBattleNoAy);
            }
            finally 
            {
                Clear();
            }
        }
    }
}

public class TSM_EventManager : Singleton<TSM_EventManager>, IWatcher<sUIEvent>, IWatcher<ESceneStatus>
{
    private enum EProcess
    { 
        Process,
        AntiProcess
    }
    const System.UInt16     MAX_EFFECTAY_NUM = 255;
    /// <summary>
    /// 255 means "no range" in operation data and "queue empty" from EventContext.NextEffect.
    /// </summary>
    const byte              INVALID_INDEX  = 255;

    /// <summary>
    /// Contexts added by AddWaitTrigEvent; TrigWaitCallEvent starts them one at a time.
    /// </summary>
    System.Collections.Generic.Queue<sContext>   mNextEvent;
    EventContext            m_Curcontext;
    TSM_EventEffect         EventEffect;
    TSM_EventCondition      Condition;

    bool                    mTweenShow;
    /// <summary>
    /// UI id of the progress panel being awaited; -1 when none.
    /// </summary>
    int                     mDelayWatchUI;
    DG.Tweening.Tween       mDelayProgressTween;
    ProgressEvent           mDelayProgress;

    /// <summary>
    /// Ids of events that may not start. The value repeats the key, and only the key's presence is
    /// checked.
    /// </summary>
    System.Collections.Generic.Dictionary<uint, uint> mCloseEventDic;

    ClientBattle            mClientBattle;

    /// <summary>
    /// Tween show played after the black curtain opens; its end or kill leads back into the run
    /// through ExitShow.
    /// </summary>
    PerformanceSequence     mSeq;
    //-----------------------------
    #region property 
    public ProgressEvent DelayProgress { get { return mDelayProgress; } }
    public void AppendInterval(float sec, bool isPrepend = false)
    {
        if (isPrepend)
        {
            mSeq.PrependInterval(sec);
        }
        else 
        {
            mSeq.AppendInterval(sec);
        }
    }
    public bool InTweenShow { get { return mTweenShow; } }
    /// <summary>
    /// Any state other than Ctxt_Idle, including wait, error and run end, counts as in an event.
    /// </summary>
    public bool InEvent { get { return m_Curcontext.State == eEventContextState.Ctxt_Idle ? false : true; } }
    public eEventContextState State { get { return m_Curcontext.State; } set { m_Curcontext.State = value; } }
    public ESendServer SendServer { get { return m_Curcontext.SendServer; } set { m_Curcontext.SendServer = value; } }
    #endregion
    //-----------------------------
    private bool CanExecute()
    {
        if (MonoSingleton<BattleSys>.Inst.isSendSimpleBattle || !MonoSingleton<SceneSys>.Inst.IsLoadingComplete) { return false; }
        if (MonoSingleton<DungeonSys>.Inst.DungeonTimeUP) { return false; }
        return true;
    }

    /// <summary>
    /// Registers for both notification kinds; OnDestroyInst unregisters them only while
    /// NotifyManager still exists.
    /// </summary>
    protected override void Init()
    {
        Condition   = new TSM_EventCondition();
        EventEffect = new TSM_EventEffect();
        m_Curcontext = new EventContext();
        mNextEvent = new System.Collections.Generic.Queue<sContext>();
        Singleton<NotifyManager>.Inst.Register((IWatcher<sUIEvent>)this);
        Singleton<NotifyManager>.Inst.Register((IWatcher<ESceneStatus>)this);
        mCloseEventDic = new System.Collections.Generic.Dictionary<uint,uint>();
        mClientBattle = new ClientBattle();
        mSeq = new PerformanceSequence();
    }
    protected override void OnDestroyInst()
    {
        mClientBattle = null;
        m_Curcontext = null;
        EventEffect = null;
        Condition = null;
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<ESceneStatus>)this);
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<sUIEvent>)this);
        }
    }

    /// <summary>
    /// Picks the effect range of the current step. Example: ProcessStart 3 and ProcessEnd 5 queue
    /// 3, 4, 5 after any indices still queued, and NextEffect then runs 3. If either bound is 255,
    /// nothing is queued, and NextEffect finds the queue empty and calls EndEffect.
    /// </summary>
    private void OnEffect(EProcess type, EventContext context)
    {
        byte step = context.Step;
        byte start = 0, end = 0;
        if (type == EProcess.Process)
        {
            start = context.CurEvt.OperationAy[step].ProcessStart;
            end = context.CurEvt.OperationAy[step].ProcessEnd;
        }
        else if (type == EProcess.AntiProcess)
        {
            start = context.CurEvt.OperationAy[step].AntiProcessStart;
            end = context.CurEvt.OperationAy[step].AntiProcessEnd;
        }
        else { return; }
        if (start != TSM_EventManager.INVALID_INDEX && end != TSM_EventManager.INVALID_INDEX)
        {
            for (byte i = start; i <= end; ++i) { context.AddEffect(i); }
        }
        NextEffect();
    }

    /// <summary>
    /// Acts only in Ctxt_Wait. A pending NextStep jumps to that step and re-evaluates its
    /// condition; otherwise the remaining queued effects resume.
    /// </summary>
    public void ContinueEvent()
    {
        if (m_Curcontext.State == eEventContextState.Ctxt_Wait)
        {
            m_Curcontext.State = eEventContextState.Ctxt_Run;
            if (m_Curcontext.NextStep > -1)
            {
                m_Curcontext.Step = (byte)m_Curcontext.NextStep;
                m_Curcontext.NextStep = -1;
                EventWork(m_Curcontext);
            }
            else {
                NextEffect();
            }
        }
    }

    public void EventWork(EventContext contxt)
    {
        // A step past the last operation ends the run as an error, so OperationAy is never indexed
        // out of range.
        if (contxt.Step >= contxt.CurEvt.OperationAy.Length)
        {
            D.log("事件步驟超出範圍");
            contxt.SendServer = ESendServer.Error;
            EndEffect();
            return;
        }

        // The condition check can itself move the state to Ctxt_Error or Ctxt_RunEnd, so the state
        // is tested before the result is used.
        bool bCheckOK = Condition.CheckCondition(contxt.TriggerObj, ref contxt.CurEvt, ref contxt.CurEvt.OperationAy[contxt.Step], contxt);
        if (contxt.State == eEventContextState.Ctxt_Error)
        {
            D.log("Event condition error ID: " + contxt.EventID.ToString() + " Step: " + contxt.Step.ToString());
            contxt.SendServer = ESendServer.Error;
            EndEffect();
        }
        else if (contxt.State == eEventContextState.Ctxt_RunEnd)
        {
            // A server-triggered run keeps ServerCall so that it still answers the server; any
            // other run reports its results.
            if (contxt.SendServer != ESendServer.ServerCall) { contxt.SendServer = ESendServer.ServerEffect; }
            EndEffect();
        }
        else
        {
            if (bCheckOK) { OnEffect(EProcess.Process, contxt); }
            else { OnEffect(EProcess.AntiProcess, contxt); }
        }
    }

    public void AddWaitTrigEvent(int EventID) { mNextEvent.Enqueue(new sContext(EventID)); }

    /// <summary>
    /// The context is cleared first because ContextTrigEvent refuses to start while the context is
    /// busy. With nothing queued, the run is left instead.
    /// </summary>
    public void TrigWaitCallEvent()
    {
        if (mNextEvent.Count > 0)
        {
            m_Curcontext.Clear();
            sContext context = mNextEvent.Dequeue();
            ContextTrigEvent(MonoSingleton<PlayerManager>.Inst.Self.gameObject, ref context);
        }
        else {
            LeaveEvent();
        }
    }

    // 觸發事件中的劇情NPC
    // Kind and type default to None (0, any trigger type), as for an event started by its id alone.
    public void EventIDTrigEvent(UnityEngine.GameObject TriggerObj, int EventID, byte Triggerkind = 0, byte TriggerType = 0, ushort index = 0)
    {
        // The gates run in order: global blocks, closed ids, a busy context, an unknown event (id
        // 0 or less), a trigger type mismatch, then battle.
        if (!CanExecute()) { return; }
        if (isEventClosed((uint)EventID)) { return; }
        if (m_Curcontext.IsBusy()) { return; }
        sEvent evt = Singleton<GData>.Inst.GetEvent(EventID);
        if (evt.EventID <= 0) { return; }
        // TriggerType 0 or 255 skips the match. Example: TriggerType 2 against an event of type 3
        // returns here.
        if ((TriggerType != 0) && (TriggerType != evt.TriggerType) && TriggerType != 255) { return; }
        // During battle, only the two force trigger types may start an event.
        if (MonoSingleton<BattleSys>.Inst.IsInBattle && (TriggerType != (byte)ETriggerType.ServerForceEvent &&
            TriggerType != (byte)ETriggerType.EventForceEvent)) { return; }

        // Clear resets what an earlier run left behind, such as SendServer, the effect queue and
        // the step, before the new run is prepared.
        m_Curcontext.Clear();
        if (m_Curcontext.PrepareforEventWork(TriggerObj, ref evt, Triggerkind, TriggerType, index))
        {
            EventWork(m_Curcontext);
        }
    }
    /// <summary>
    /// Unlike EventIDTrigEvent, 255 is not a wildcard here, and the battle block is lifted during
    /// the NewHand flow. SaveContext is notified before the run starts.
    /// </summary>
    public void ContextTrigEvent(UnityEngine.GameObject TriggerObj, ref sContext contxt)
    {
        if (!CanExecute()) { return; }
        if (isEventClosed((uint)contxt.EventID)) { return; }
        if (m_Curcontext.IsBusy()) { return; }
		sEvent evt = Singleton<GData>.Inst.GetEvent(contxt.EventID);
		if (evt.EventID <= 0) { return; }
        if ((contxt.TriggerType != 0) && (contxt.TriggerType != evt.TriggerType)) { return; }
        if (!NewHandBattle.isNewHand && 
			MonoSingleton<BattleSys>.Inst.IsInBattle && 
			(contxt.TriggerType != (byte)ETriggerType.ServerForceEvent &&
			contxt.TriggerType != (byte)ETriggerType.EventForceEvent)) 
			{ 
				return; 
			}

        m_Curcontext.Clear();
        if (m_Curcontext.PrepareforEventWork(TriggerObj, ref evt, ref contxt))
        {
            Singleton<NotifyManager>.Inst.Notify(ESceneStatus.SaveContext);
            EventWork(m_Curcontext);
        }
    }

    public bool TrigInputEvent(UnityEngine.GameObject EventTarget)
    {
        // 考慮玩家，每人最多一個Event
        if (EventTarget != null && EventTarget.CompareTag("TR_NPC") && EventTarget.activeSelf)
        {
            IModelRadius modelR = EventTarget.GetComponent<IModelRadius>();
            // The trigger radius is at least 2.5 and grows with the NPC's model radius when it has
            // one.
            if (isTrigDistance(EventTarget.transform.position, UnityEngine.Mathf.Max(2.5f, modelR != null ? modelR.ModelRadius : 0f)))
            {
                // A trained team member who is not the leader cannot start NPC input events.
                if (Singleton<TeamMemberSys>.Inst.isBeTrain && !Singleton<TeamMemberSys>.Inst.isLeader) { return false; }
                InputEventTrigger Inpevt = EventTarget.GetComponent<InputEventTrigger>();
				if (Inpevt)
				{
					Inpevt.OnEvent(MonoSingleton<PlayerManager>.Inst.Self.gameObject);
					return true;
				}
			}
        }
        return false;
    }

    public bool isTrigDistance(UnityEngine.Vector3 target, float size)
    {
        // Example: player model radius 0.5 plus size 2.5 gives 3.0; smaller sums are raised to
        // 2.5.
        float dis = UnityEngine.Mathf.Max((MonoSingleton<PlayerManager>.Inst.Self).RoleController.ModelRadius + size, 2.5f);
        return (GFunction.isInDistance(target, (MonoSingleton<PlayerManager>.Inst.Self).Position, (float)dis));
    }

    public void SendServerCall()
    {
        TPacket.PushDWord(m_Curcontext.EventID);
        GSocket.SendMsg(bc2s.s2bEvent, (byte)s2bEvent.s2bEvent_ServerCall, true);
        D.log("SendServerCall EventID: " + m_Curcontext.EventID.ToString());
    }

    public void Send_Event()
    {
        // Sends the whole context data, not just the event id.
        TPacket.PushType<sContext>(m_Curcontext.data);
        GSocket.SendMsg(bc2s.s2bEvent, (byte)s2bEvent.s2bEvent_SendEvent, true);
        D.log("SendEvent Kind: " + m_Curcontext.TriggerKind + " EventID: " + m_Curcontext.EventID + " Index: " + m_Curcontext.data.SceneIndex);
    }

    private void Send_SelEvent()
    {
        TPacket.PushDWord(m_Curcontext.EventID);
        TPacket.PushByte(m_Curcontext.SelectIndex);
        GSocket.SendMsg(bc2s.s2bEvent, (byte)s2bEvent.s2bEvent_SendSelEvent, true);
        D.log("SendEvent Kind: " + m_Curcontext.TriggerKind + " EventID: " + m_Curcontext.EventID + " Select: " + m_Curcontext.SelectIndex);
    }

    /// <summary>
    /// Parks the run in Ctxt_Wait. With a next step, it stores the selection and the jump and makes
    /// the run's end report to the server, keeping ServerCall for server-triggered runs. Without
    /// one, Clear discards the run and returns it to idle despite the state set just above.
    /// </summary>
    public void DialogSelect(byte SelIndex, int nextstep = -1)
    {
        m_Curcontext.State = eEventContextState.Ctxt_Wait;
        if (nextstep > -1)
        {
            m_Curcontext.SelectIndex = SelIndex;
            m_Curcontext.NextStep = nextstep;
            if (m_Curcontext.SendServer != ESendServer.ServerCall) { m_Curcontext.SendServer = ESendServer.ServerEffect; }
        }
        else 
        {
            m_Curcontext.Clear();
        }
    }

    public void OnRewardSelect(byte SelIndex)
    {
        m_Curcontext.SelectIndex = SelIndex;
        m_Curcontext.SendServer = ESendServer.ServerEffect;
    }

    /// <summary>
    /// The state goes idle before the battle check, so during battle the run becomes idle and no
    /// ClientEnd packet is sent.
    /// </summary>
    public void OnClientEnd(byte kind = 0)
    {
        m_Curcontext.State = eEventContextState.Ctxt_Idle;
        if (MonoSingleton<BattleSys>.Inst.IsInBattle) { return; }
        TPacket.PushDWord(m_Curcontext.EventID);
        TPacket.PushByte(kind);
        GSocket.SendMsg(bc2s.s2bEvent, (byte)s2bEvent.s2bEvent_ClientEnd, true);
    }

    /// <summary>
    /// Only drops tracking of the delayed progress panel; both arguments go unread.
    /// </summary>
    public void OnClientCancel(int eventID, byte kind = 0)
    {
        mDelayWatchUI = -1;
        mDelayProgress = null;
    }

    public void ServerResultContinue() { ContinueEvent(); }

    public void ClearContext() { 
        m_Curcontext.Clear();
    }

    public void Clear()
    {
        ClearContext();
        ClearSequence();
    }

    /// <summary>
    /// Each effect that neither waits nor ends the run leads straight into the next through a
    /// recursive call. An effect that sets Ctxt_Wait stops the chain until ContinueEvent, a UI
    /// notification or OnExitShow resumes it.
    /// </summary>
    public void NextEffect()
    {
        byte effect = m_Curcontext.NextEffect();
        if (effect != TSM_EventManager.INVALID_INDEX)
        {
            EventEffect.OnEffect(m_Curcontext, effect);
            if (m_Curcontext.State == eEventContextState.Ctxt_Error)
            {
                D.log("Event effect error ID: " + m_Curcontext.EventID.ToString() + " Step: " + m_Curcontext.Step.ToString());
                m_Curcontext.SendServer = ESendServer.Error;
                EndEffect();
            }
            else if (m_Curcontext.State == eEventContextState.Ctxt_RunEnd)
            {
                EndEffect();
            }
            else if (!m_Curcontext.IsWait()) { NextEffect(); }
        }
        else 
        {
            EndEffect();
        }
    }

    public void EndEffect()
    {
        // HasSent and any other value not listed do nothing, so a finished run that reached the
        // server stays as it is until it is cleared elsewhere.
        switch (m_Curcontext.SendServer)
        {
            case ESendServer.ServerEffect:
                // With a dialog selection, the selection message replaces the full context packet,
                // and the selection is reset so it is not sent twice.
                if (m_Curcontext.SelectIndex > 0) { Send_SelEvent(); m_Curcontext.SelectIndex = 0; m_Curcontext.SendServer = ESendServer.HasSent; }
                else { Send_Event(); m_Curcontext.SendServer = ESendServer.HasSent;}
                break;

            case ESendServer.ClientEnd:
                OnClientEnd();
                m_Curcontext.SendServer = ESendServer.HasSent;
                break;
            case ESendServer.ClientTrig:
                // Starts the next queued event, or leaves the run when the queue is empty;
                // SendServer is not marked as sent here.
                Singleton<TSM_EventManager>.Inst.TrigWaitCallEvent();
                break;
            case ESendServer.ServerCall:
                SendServerCall();
                m_Curcontext.SendServer = ESendServer.HasSent;
                break;
            case ESendServer.None:
                // The context is cleared before the stored battle fires, so the battle starts with
                // no event running.
                m_Curcontext.Clear();
                mClientBattle.TrigBattle();
                break;
            case ESendServer.Error:
                // Reports the failure with kind 1 before clearing.
                OnClientEnd(1);
                m_Curcontext.Clear();
                break;
        }
    }


    public void OnStateChange(sUIEvent state)
    {
        // Ignores UI ids that neither the run nor the progress panel is watching; the progress
        // panel id is handled first.
        if (state.UID != m_Curcontext.WatchUI && state.UID != mDelayWatchUI) { return; }

        if (state.UID == mDelayWatchUI) { OnDelayOpenUI(state); return; }

        if (state.Action == EUIAct.OpenUI) { OnWaitOpenUI(state); }
        else if (state.Action == EUIAct.CloseUI)
        {
            OnWaitCloseUI(state);
            // A run with nothing to send will report ClientEnd once its effects finish.
            if (m_Curcontext.SendServer == ESendServer.None) { m_Curcontext.SendServer = ESendServer.ClientEnd; }
            m_Curcontext.WatchUI = -1;
            // ContinueEvent only proceeds if the run is still in Ctxt_Wait, as DialogSelect left
            // it.
            if (m_Curcontext.SelectIndex > 0) { ContinueEvent(); }
            else
            {
                m_Curcontext.State = eEventContextState.Ctxt_Run;
                NextEffect();
            }

        }
        else
        {
            m_Curcontext.WatchUI = -1;
            NextEffect();
        }
    }
    void OnDelayOpenUI(sUIEvent state)
    {
        switch (state.UID)
        {
            case (int)PanelConfig_2DUI.ProgressEvent:
                mDelayWatchUI = -1;
                Singleton<NotifyManager>.Inst.Notify(mDelayProgress);
                break;
        }
    }

    void OnWaitOpenUI(sUIEvent state)
    {
        switch (state.UID)
        {
            case (int)PanelConfig.BlackCurtain:
                OnBlackCurtainOpenComplete();
                m_Curcontext.WatchUI = -1;
                break;
        }
    }

    void OnWaitCloseUI(sUIEvent state)
    {
        switch (state.UID)
        {

        }
    }
    
    /// <summary>
    /// Puts the run into a wait and hides players and passengers while the show plays; OnExitShow
    /// undoes both and resumes the effects.
    /// </summary>
    void OnBlackCurtainOpenComplete()
    {
        mTweenShow = true;
        m_Curcontext.State = eEventContextState.Ctxt_Wait;
        MonoSingleton<PlayerManager>.Inst.SetAllPlayerVisible(false);
        MonoSingleton<PassengerManager>.Inst.HideAllPassenger();
        MonoSingleton<NpcManager>.Inst.NpcEnterShow();
        Singleton<NotifyManager>.Inst.Notify(ESceneStatus.EventTweenExit);
        mSeq.Play();
    }

    public void OnStateChange(ESceneStatus state)
    {
        switch (state)
        {
            case ESceneStatus.EnterBattle:
                // Entering battle drops both the show and the running event.
                ClearSequence();
                ClearContext();
                break;
            case ESceneStatus.SkipShow:
                mSeq.Skip();
                break;
            case ESceneStatus.ExitShow:
                OnExitShow();
                break;
        }
    }
    void OnExitShow()
    {
        // The tween flag clears even when no event is running, and the method then returns early.
        mTweenShow = false;
        if (m_Curcontext.State == eEventContextState.Ctxt_Idle) { return; }
 		if (!NewHandBattle.isNewHand)
			MonoSingleton<UGUIManager>.Inst.NextPage(2);
        m_Curcontext.State = eEventContextState.Ctxt_Run;
        MonoSingleton<PlayerManager>.Inst.SetAllPlayerVisible(true);
        MonoSingleton<PassengerManager>.Inst.ShowAllPassenger();
        MonoSingleton<NpcManager>.Inst.NpcLeaveShow();
        NextEffect();
    }

    public void DelayTrigServerEvent(float duration, byte act, int eventID, string content)
    {
    }

    /// <summary>
    /// Duration arrives in milliseconds: 3000 gives a 3-second tween and panel. The first
    /// ProgressEvent callback ends the run with ClientEnd; the second resumes the effects. The
    /// panel's id is watched, so OnDelayOpenUI passes mDelayProgress on once it opens.
    /// </summary>
    public void RunProgress(float duration, byte act, string content)
    {
        float delay = 0f;
        // Captured by the update lambda and starting at 1, so the first update plays the action
        // animation at once.
        float time = 1f;
        DG.Tweening.Tween emptyTween = Singleton<TweenedItemSys>.Inst.GetEmptyTween(delay, duration / 1000f);
        emptyTween = DG.Tweening.TweenSettingsExtensions.SetAutoKill(emptyTween, true);
        emptyTween = DG.Tweening.TweenSettingsExtensions.OnUpdate(emptyTween, () => { PlayerLoopPlayAnimator(ref time, act); });
        mDelayProgressTween = DG.Tweening.TweenExtensions.Play(emptyTween);
        mDelayProgress = new ProgressEvent(duration / 1000f, content, ()=>{
            DG.Tweening.TweenExtensions.Kill(mDelayProgressTween);
            MonoSingleton<PlayerManager>.Inst.Self.PlayAnimator(EPlayAniType.Idle);
            OnClientCancel(0);
            //Do Cancel Event
            m_Curcontext.State = eEventContextState.Ctxt_RunEnd;
            m_Curcontext.SendServer = ESendServer.ClientEnd;
            EndEffect();
        }, () =>{ 
            DG.Tweening.TweenExtensions.Kill(mDelayProgressTween); 
            MonoSingleton<PlayerManager>.Inst.Self.PlayAnimator(EPlayAniType.Idle);
            m_Curcontext.State = eEventContextState.Ctxt_Run;
            NextEffect();
        });
        mDelayWatchUI = (int)PanelConfig_2DUI.ProgressEvent;
        MonoSingleton<UGUIManager>.Inst.OpenUI(PanelConfig_2DUI.ProgressEvent);
    }

    /// <summary>
    /// Replays the animation about once a second. Example: time 0.98 plus a frame of 0.03 gives
    /// 1.01, so the next update replays it and resets time to 0.
    /// </summary>
    private void PlayerLoopPlayAnimator(ref float time, byte act) 
    {
        if (time >= 1f) 
        { 
            time = 0f;
            MonoSingleton<PlayerManager>.Inst.Self.PlayAnimator(GFunction.TransActToPlayAni((EActNumber)act));
        }
        else { time += UnityEngine.Time.deltaTime; }
    }

    public void PauseTweenShow() { mSeq.Pause(); }

    public void ResunmTweenShow() { mSeq.Play(); }

    public void AddCloseEvent(uint EventID)
    {
        // Duplicate ids are ignored, so one RemoveCloseEvent reopens an event.
        if (mCloseEventDic.ContainsKey(EventID)) { return; }
        mCloseEventDic.Add(EventID, EventID);
    }
    public void RemoveCloseEvent(uint EventID) { mCloseEventDic.Remove(EventID); }
    public bool isEventClosed(uint EventID) { return mCloseEventDic.ContainsKey(EventID); }
   
    public void SetClientBattle(sBattleLimit battleLimit, int num, byte playerIndex, byte viceIndex, System.UInt16 playerBattleNo, params System.UInt16[] battleNoAy)
    {
        mClientBattle.SetClientBattle(battleLimit, num, playerIndex, viceIndex, playerBattleNo, battleNoAy);
    }

    public void LeaveEvent()
    {
        // Leaving an entered event, the scene is told (LeaveEvent).
        if (m_Curcontext.isEnterEvent)
        {
            m_Curcontext.Clear();
			Singleton<NotifyManager>.Inst.Notify(ESceneStatus.LeaveEvent);
        }
        else 
        {
            m_Curcontext.Clear();
        }
    }

    #region Sequence
    public bool isSequenceActivate { get { return mSeq.isActivate; } }
    /// <summary>
    /// Skips to the end and then kills every tween in the sequence.
    /// </summary>
    public void SkipSequence() { mSeq.Skip();  mSeq.KillAll(); }
    public void AddSequence(ref sTweenedItem item) { mSeq.Add(item); }
    public void AddSequence(ref sTweenedItem[] itemAy) { mSeq.Add(ref itemAy); }
    public void ClearSequence() { mSeq.Clear(); }
    /// <summary>
    /// When the sequence is killed, ExitShow is notified, the status OnStateChange handles to
    /// restore the scene and resume the run.
    /// </summary>
    public void SetSequenceOnKill() { mSeq.OnKill(()=>{
        Singleton<NotifyManager>.Inst.Notify(ESceneStatus.ExitShow);
        mSeq.Skip();
    });
    }
    #endregion
}
