/*
 * Holds the state of one event run as it steps through: the event definition, the context packet,
 * the trigger object, the current step, any pending jump step, the dialog selection and the queue
 * of effect indices still to run. A run starts only from Ctxt_Idle, through either
 * PrepareforEventWork overload, which moves it to Ctxt_Run and stamps the start time. Clear
 * returns everything to idle. NextEffect drains the queue and then yields 255, and IsBusy reports
 * any non-idle state.
 */
using MyIails;

public class EventContext 
{
    public sEvent    CurEvt;

    public UnityEngine.GameObject       TriggerObj;                  // 觸發物件  玩家
    public ushort                       RecursionDepth;
    public byte                         Step;
	public byte                         SelectIndex;
	/// <summary>
	/// -1 means no pending jump; otherwise it is the step to resume at once a wait ends.
	/// </summary>
	public int                          NextStep;

    /// <summary>
    /// Time.time in seconds when the run began. BusyCheck moves it forward each time it logs, so
    /// the log repeats every three seconds rather than every frame.
    /// </summary>
    public float                        EventBusyCheck;

    ESendServer                         mSendServer;
    public sContext                     data;
    public eEventContextState           mState;
    /// <summary>
    /// UI id whose open or close the run is waiting on; -1 when none.
    /// </summary>
    public int                          WatchUI;

    private System.Collections.Generic.Queue<byte>   EffectQueue;
    public bool                         isEnterEvent;

    /// <summary>
    /// The queue must exist before Clear runs, because Clear empties it.
    /// </summary>
    public EventContext() { EffectQueue = new System.Collections.Generic.Queue<byte>(); Clear(); }
    public void AddEffect(byte index) { EffectQueue.Enqueue(index); }

    public eEventContextState State
    {
        get { return mState; }
        set 
        {
              mState = value;
        }
    }

    /// <summary>
    /// 255 is the end marker; callers compare it with INVALID_INDEX.
    /// </summary>
    public byte NextEffect() { return EffectQueue.Count > 0 ? EffectQueue.Dequeue() : (byte)255; }
    public byte TriggerKind { get { return data.TriggerKind; } }
    public int EventID { get { return (int)data.EventID; } }
    public ESendServer SendServer { get { return mSendServer; } set { mSendServer = value; } }
    public void Clear() 
    {
        data.Clear();
        TriggerObj = null;
        Step = 0;
        SelectIndex = 0;
        NextStep = -1;
        EventBusyCheck = 0.0f;
        RecursionDepth = 0;
        mSendServer = ESendServer.None;
        mState = eEventContextState.Ctxt_Idle;
        WatchUI = -1;
        EffectQueue.Clear();

        isEnterEvent = false;
    }

    /// <summary>
    /// Copies the whole received context. A Server trigger type marks the run so that its end
    /// answers with a ServerCall.
    /// </summary>
    public bool PrepareforEventWork(UnityEngine.GameObject trig, ref sEvent NewEvent, ref sContext contxt)
    {
        if (State == eEventContextState.Ctxt_Idle)
        {
            TriggerObj = trig;
            data = contxt;
            State = eEventContextState.Ctxt_Run;
            EventBusyCheck = UnityEngine.Time.time;
            CurEvt = NewEvent;

            if (data.TriggerType == (byte)ETriggerType.Server)
            {
                SendServer = ESendServer.ServerCall;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Builds the context from parts and takes the scene id from the local player data; SendServer
    /// stays as Clear left it.
    /// </summary>
    public bool PrepareforEventWork(UnityEngine.GameObject trig, ref sEvent NewEvent, byte triggerkind, byte triggertype, ushort index)
    {
        if (State == eEventContextState.Ctxt_Idle)
        {
            TriggerObj = trig;
            data.EventID = NewEvent.EventID;
            data.TriggerKind = triggerkind;
            data.TriggerType = triggertype;
            data.SceneIndex = index;
            data.SceneID = Singleton<GPlayerData>.Inst.LocalSceneID;
            State = eEventContextState.Ctxt_Run;
            EventBusyCheck = UnityEngine.Time.time;
            CurEvt = NewEvent;
            return true;
        }
        return false;
    }
    public void Run() { State = eEventContextState.Ctxt_Run; }
    public bool IsWait() { return State == eEventContextState.Ctxt_Wait; }
    /// <summary>
    /// Only a non-idle context counts as busy, and each busy query may log.
    /// </summary>
    public bool IsBusy() { if (State != eEventContextState.Ctxt_Idle) { BusyCheck(); return true; } return false; }
    public void BusyCheck()
    {
        // Example: a run stamped at 10.0 logs at the first query at or after 13.0, then restamps,
        // so the next log comes three seconds later.
        if (UnityEngine.Time.time >= EventBusyCheck + 3f) // 3 sec limit
        {
            EventBusyCheck = UnityEngine.Time.time;
            D.log("Event Running Over 3Seconds " + string.Format("RecusionDepth: {0}", this.RecursionDepth));
        }
    }
}
