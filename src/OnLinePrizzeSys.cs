/*
 * Tracks an online-time card draw and a separate cumulative special activity, and turns the
 * server's time data into per-card states that drive the prize window and the main-screen hint. A
 * player notification calls OnLoginInLoadData, which builds the six draw results from game data,
 * asks ActiveSys for the special activity (answered in SpacialDataCallBack) and sends two time
 * requests. ReceiveOnlineDayTimeData and ReceiveOnlineSpecialTimeData turn the server's seconds
 * into board and special states. CheckOnlineTime uses Time.deltaTime, so it is driven each frame
 * from outside; it counts timers down and re-requests data when one runs out. SpecialActionData
 * starts null, so OnLoginInLoadData must run before the receive and countdown methods.
 */
using System;
using UnityEngine;
using MyIails;

public class OnLinePrizzeSys : Singleton<OnLinePrizzeSys>, IWatcher<sFixPlayerNotify>
{
    /// <summary>
    /// Cached prize window; stays null until BindingUI finds it, and the countdown methods bind it
    /// lazily on a tick where it is still null.
    /// </summary>
    private UI112_OnLinePrizze OnLinePrizzeUI;
    /// <summary>
    /// Gates the D.log and D.error traces; Init sets it back to false, so traces only appear if it
    /// is switched on after Init.
    /// </summary>
    public bool IsDebugMode = false;

    //活動
    private sActData actDataNormal;
    private sActData actDataSpecial;
    private sActTime actTimeSpecial;
    private sPrizeType specialPrize;
    /// <summary>
    /// onlinePrize holds the five board cards' wait times and prizes; drawCardPrize holds the six
    /// outcomes, indexed by how many board cards were won.
    /// </summary>
    private sActPrize onlinePrize;
    private sActPrize drawCardPrize;

    #region ==== Value ====
    /// <summary>
    /// Recomputed in ReceiveOnlineSpecialTimeData; SpacialDataCallBack only ever moves it to
    /// IsReceived.
    /// </summary>
    public SpecialState SpecialReceiveState = SpecialState.NotReceive;
    public OnLineRewardData TurnCardResultData = null;
    public OnLineRewardData SpecialActionData = null;

    /// <summary> 活動開啟時間 </summary>
    public DateTime actOpenTime;
    /// <summary> 活動結束時間 </summary>
    public DateTime actEndTime;

    /// <summary>
    /// Must equal RewardBoardData's length (5); it bounds the board loop and the all-drawn check.
    /// </summary>
    public int RewardBoardCount = 5;
    /// <summary>
    /// Equals RewardDrawResultData's length (6) and is also the ModelAniTypeAy index used while the
    /// board is unfinished, which picks the seventh entry, Idle.
    /// </summary>
    public int DrawCardCount = 6;
    public OnLineRewardData[] RewardBoardData = new OnLineRewardData[5];
    public OnLineRewardData[] RewardDrawResultData = new OnLineRewardData[6];
    public EPlayAniType[] ModelAniTypeAy;

    public EPlayAniType ModelAniType;
    public string TalkInfo;
    public bool IsFiveCardDrawFinish = false;

    /// <summary>
    /// Number of drawn cards whose flag says they were won, 0 to 5; it indexes the result table and
    /// animation table once all five cards are drawn.
    /// </summary>
    public int DrawGetCount = 0;

    /// <summary>
    /// True when any undrawn card's wait has reached zero or below.
    /// </summary>
    public bool HasCanDrawCard = false;
    #endregion ==== Value ====

    #region ==== Life ====
    /// <summary>
    /// Every sFixPlayerNotify change rebuilds all data and resends the activity and time requests.
    /// </summary>
    void IWatcher<sFixPlayerNotify>.OnStateChange(sFixPlayerNotify state)
    {
        this.OnLoginInLoadData();
    }

    /// <summary> UGUI初始值 </summary>
    public bool BindingUI()
    {
        // Returns false while the window has not been created; callers then skip the UI refresh.
        OnLinePrizzeUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.OnLinePrizze) as UI112_OnLinePrizze;
        return OnLinePrizzeUI != null;
    }

    protected override void Init()
    {
        base.Init();

        this.IsDebugMode = false;
        if (IsDebugMode)
        {
            D.error(" #269--------------- OnLinePrizzeSys Init ");
        }

        // Registering is what makes OnStateChange run.
        Singleton<NotifyManager>.Inst.Register(this);
    }

    public void OnLoginInLoadData()
    {
        //抽牌結果資料建立
        this.TurnCardResultData = new OnLineRewardData();
        this.TurnCardResultData.ItemID = 1;// 在線卡

        //活動資料建立
        this.SpecialActionData = new OnLineRewardData();
        this.SpecialActionData.ItemID = 5; // Gold

        //先取回一般抽卡活動資料
        actDataNormal = Singleton<GData>.Inst.GetActData((ushort)21);

        //取回特別活動資料
        Singleton<ActiveSys>.Inst.Send_UpdateActive(21, SpacialDataCallBack);

        //一般抽牌活動資料讀取
        onlinePrize = Singleton<GData>.Inst.GetActPrize(actDataNormal.PrizeID);
        // The activity's PrizeID gives the five board cards and ValueAy[0] gives the six-entry
        // outcome table; the loop below and the board handler both depend on these two lookups.
        drawCardPrize = Singleton<GData>.Inst.GetActPrize((ushort)actDataNormal.ValueAy[0]);

        // Indexes 0 to 5 give the model animation for 0 to 5 won cards; index 6 (Idle) is the
        // default while the board is unfinished.
        ModelAniTypeAy = new EPlayAniType[]
        {
            EPlayAniType.Die,
            EPlayAniType.Victory,
            EPlayAniType.Victory,
            EPlayAniType.Victory,
            EPlayAniType.Skill,
            EPlayAniType.Skill,
            EPlayAniType.Idle,
        };

        //建立抽牌結果
        for (int i = 0; i < RewardDrawResultData.Length; i++)
        {
            OnLineRewardData onlinData = new OnLineRewardData();
            // drawCardPrize.InfoAy needs at least six entries; entry i is the outcome shown when
            // exactly i cards were won.
            sActPrizeInfo actPrizeInfo = drawCardPrize.InfoAy[i];

            onlinData.DrawResultTalk = GText.Get(actPrizeInfo.Explan);

            onlinData.FiveDrawFlag = actPrizeInfo.PrizeFlag;

            onlinData.Prize = Singleton<GData>.Inst.GetPrize(actPrizeInfo.PrizeID);
            // Only the first reward of each prize is shown.
            sItemType itemType = Singleton<GData>.Inst.GetItemType(onlinData.Prize.Reward[0].ItemID);
            onlinData.RewardInfo = new RewardSys.sRewardInfo(itemType, onlinData.Prize.Reward[0].Num);

            this.RewardDrawResultData[i] = onlinData;
        }

        // Sent after the outcome table is built, because the board handler reads
        // RewardDrawResultData.
        LoadOnlineTimeData();
    }

    /// <summary>
    /// str needs six placeholders: open year, month, day, then the year, month and day three days
    /// before the end; an end on the 10th is shown as the 7th.
    /// </summary>
    public string GetSpecialTime(string str)
    {
        DateTime closeTime = actEndTime.AddDays(-3);

        return string.Format(str, actOpenTime.Year, actOpenTime.Month, actOpenTime.Day,
            closeTime.Year, closeTime.Month, closeTime.Day);
    }

    /// <summary>
    /// A failed request is ignored and earlier state stays. On success ValueAy[4] is scaled by 60
    /// into maxTime (30 gives 1800), ValueAy[3] caps the day count and the player flag at
    /// ValueAy[6] marks an earlier claim.
    /// </summary>
    public void SpacialDataCallBack(bool isSuccess, ActivePackage activePackage)
    {
        if (isSuccess)
        {
            actDataSpecial = activePackage.GetActData();
            SpecialActionData.ActData = actDataSpecial;
            SpecialActionData.maxTime = actDataSpecial.ValueAy[4] * 60u;
            SpecialActionData.maxCumulativeDay = (ushort)actDataSpecial.ValueAy[3];
            SpecialActionData.IsAlreadyDraw = Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)actDataSpecial.ValueAy[6]);

            actTimeSpecial = Singleton<GData>.Inst.GetFirstActTimeByID(actDataSpecial.Idx);
            actOpenTime = activePackage.GetActStart();
            actEndTime = activePackage.GetActEnd();

            // Only loop kinds 3 and 4 set IsSpecialOpen and IsSpecialTime; any other value leaves
            // them as they were.
            switch (activePackage.GetLoopKind())
            {
                case 3:  // 表示此活動會週期性。 
                    //取出我要的
                    int closeDay = actTimeSpecial.OpenDay[0];
                    int endDay = actTimeSpecial.OpenDay[1];
                    double offestEndDay = actDataSpecial.ValueAy[7];

                    // The recurring window is rebuilt in the server's current year from the open
                    // and end months, with days taken from actTimeSpecial.OpenDay, each at 06:00.
                    DateTime closeTime = new DateTime(Singleton<GData>.Inst.ServerDateTime.Year,
                        actOpenTime.Month, closeDay, 6, 0, 0);
                    DateTime endTime = new DateTime(Singleton<GData>.Inst.ServerDateTime.Year,
                        actEndTime.Month, endDay, 6, 0, 0);

                    // A window that wraps past the year end spans two calendar years.
                    if (endTime < closeTime)
                    {
                        // For a window from the 20th of the last month to the 5th of the first, a
                        // server time on the 2nd moves the start back a year, while a time on the
                        // 25th moves the end forward a year.
                        if (Singleton<GData>.Inst.ServerDateTime <= endTime)
                            closeTime = closeTime.AddYears(-1);
                        else
                            endTime = endTime.AddYears(1);
                    }

                    // IsSpecialOpen covers the whole window; IsSpecialTime covers only its first
                    // ValueAy[7] days, e.g. 3 means the first three days.
                    DateTime offestEndTime = closeTime.AddDays(offestEndDay);

                    if ((Singleton<GData>.Inst.ServerDateTime >= closeTime)
                        && (endTime >= Singleton<GData>.Inst.ServerDateTime))
                    {
                        if (offestEndTime >= Singleton<GData>.Inst.ServerDateTime)
                            SpecialActionData.IsSpecialTime = true;

                        SpecialActionData.IsSpecialOpen = true;
                    }
                    else
                    {
                        SpecialActionData.IsSpecialTime = false;
                        SpecialActionData.IsSpecialOpen = false;
                    }
                    break;
                case 4:  // 表示此活動不是週期性。
                    // The one-off case uses the real start and end instead, with the special
                    // period running ValueAy[7] days from the start.
                    DateTime offestEndTime2 = actOpenTime.AddDays((double)actDataSpecial.ValueAy[7]);

                    if ((Singleton<GData>.Inst.ServerDateTime >= actOpenTime) && (actEndTime >= Singleton<GData>.Inst.ServerDateTime))
                    {
                        if (offestEndTime2 >= Singleton<GData>.Inst.ServerDateTime)
                        {
                            SpecialActionData.IsSpecialTime = true;
                        }
                        else
                        {
                            SpecialActionData.IsSpecialTime = false;
                        }

                        SpecialActionData.IsSpecialOpen = true;
                    }
                    else
                    {
                        SpecialActionData.IsSpecialOpen = false;
                        SpecialActionData.IsSpecialTime = false;
                    }
                    break;
            }
            // The special reward is the first reward of the prize at ValueAy[0].
            specialPrize = Singleton<GData>.Inst.GetPrize((ushort)actDataSpecial.ValueAy[0]);
            SpecialActionData.ItemID = specialPrize.Reward[0].ItemID;
            SpecialActionData.Amount = specialPrize.Reward[0].Num.ToString();
            SpecialActionData.Name = GText.Get(Singleton<GData>.Inst.GetItemType(specialPrize.Reward[0].ItemID).Name);
            sItemType specialitemType = Singleton<GData>.Inst.GetItemType(SpecialActionData.ItemID);
            SpecialActionData.RewardInfo = new RewardSys.sRewardInfo(specialitemType, specialPrize.Reward[0].Num);

            if (SpecialActionData.IsAlreadyDraw)
            {
                SpecialReceiveState = SpecialState.IsReceived;
            }

            // The window refreshes only when it is bound and visible; otherwise the new data shows
            // the next time it is drawn.
            if (this.BindingUI() && MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.OnLinePrizze))
            {
                OnLinePrizzeUI.RefreshUIView();
            }
        }
    }

    public bool IsCanReceive()
    {
        // A red-dot condition: either some board card is ready or the special reward can be
        // claimed.
        return (HasCanDrawCard || SpecialReceiveState == SpecialState.CanReceive);
    }
    #endregion ==== Life ====

    #region ==== Control ====
    /// <summary> 請求領取翻牌玩抽卡 </summary>
    public void SendDrawCard(byte cardIndex)
    {
        if (IsDebugMode)
        {
            D.log(string.Format(" C: 15-4. 領取活動獎勵 + 活動編號20: 獎勵索引 = {0} ", cardIndex));
        }
        // The activity number, then the card index, must be pushed before SendMsg, which sends
        // what was pushed.
        TPacket.PushWord((short)20);
        TPacket.PushByte(cardIndex);
        GSocket.SendMsg(15, 4);
    }

    /// <summary> 拿累積時間 </summary>
    public void LoadOnlineTimeData()
    {
        if (IsDebugMode)
        {
            D.log(String.Format(" C: 15-24. 要求累積登入時間 "));
        }
        // Two requests go out, with selector 1 and 2; each push is followed by its own send, so
        // each packet carries one byte.
        TPacket.PushByte(1);
        GSocket.SendMsg(15, 24);
        TPacket.PushByte(2);
        GSocket.SendMsg(15, 24);
    }

    /// <summary> 特別線上時間領取 </summary>
    public void SendSpecialReceive()
    {
        D.log("C: 15-4. 領取活動獎勵");
        Singleton<ActiveSys>.Inst.Send_TackActivePrize((ushort)21);
    }

    public void ReceiveSpecialData()
    {
        // Re-requests the special activity and reuses the same callback to rebuild its state.
        Singleton<ActiveSys>.Inst.Send_UpdateActive(21, SpacialDataCallBack);
    }
    #endregion ==== Control ====

    #region ==== Send/Receive ====
    /// <summary> 領取在線獎勵結果(牌的獎勵) </summary>
    public void DrawCardResult(byte cardIndex, bool isGet)
    {
        // Only traces the result; no state changes here.
        if (IsDebugMode)
        {
            D.log(string.Format("S:15-4 領取在線獎勵結果 卡片索引 = {0} 是否獲得 = {1}", cardIndex, isGet));
        }
    }

    /// <summary> 累積登入時間 (抽牌部分) </summary>
    public void ReceiveOnlineDayTimeData(uint daySecTime, byte drawState)
    {
        if (IsDebugMode)
        {
            D.log(string.Format("S:15-24 每日在線時間較正, 牌面較正 每日累積 {0} 秒 翻牌資料 = {1}", daySecTime, drawState));
        }
        //設定時間
        int dSecTime = (int)daySecTime;

        //給牌面剩下的時間跟是否已經領取
        this.ModelAniType = ModelAniTypeAy[DrawCardCount];
        this.TalkInfo = GText.Get(220009);
        this.DrawGetCount = 0;
        this.HasCanDrawCard = false;

        OnLineRewardData onlinData;
        sActPrizeInfo actPrizeInfo;
        sItemType itemType;

        bool isNeedShowCountDown = false;
        int drawCount = 0;
        for (int i = 0; i < RewardBoardCount; i++)
        {
            onlinData = RewardBoardData[i];

            // The existing entry is reused; a new one is made only where the slot is still empty.
            if (onlinData == null)
                onlinData = new OnLineRewardData();

            actPrizeInfo = onlinePrize.InfoAy[i];

            onlinData.SelfDrawFlag = actPrizeInfo.PrizeFlag;
            // Value is scaled by 60: Value 10 gives TargetTime 600, and 450 accumulated seconds
            // leave LastTime 150.
            onlinData.TargetTime = (int)actPrizeInfo.Value * 60;
            onlinData.LastTime = onlinData.TargetTime - dSecTime;
            // Anchoring to server time lets CountDownDrawCard recompute LastTime each frame
            // without new data.
            onlinData.GetRewardTime = Singleton<GData>.Inst.ServerDateTime.AddSeconds(onlinData.LastTime);

            onlinData.IsAlreadyDraw = Singleton<GPlayerData>.Inst.CheckFlagAy(onlinData.SelfDrawFlag);
            onlinData.Prize = Singleton<GData>.Inst.GetPrize(actPrizeInfo.PrizeID);
            onlinData.CardIndex = (byte)i;

            itemType = Singleton<GData>.Inst.GetItemType(onlinData.Prize.Reward[0].ItemID);
            onlinData.RewardInfo = new RewardSys.sRewardInfo(itemType, onlinData.Prize.Reward[0].Num);

            //是否檢查過時間
            onlinData.IsCheckTime = true;

            if (onlinData.IsAlreadyDraw)
            {
                drawCount++;
                // Flag position i + 1 of drawState says whether a drawn card was won, so card 0
                // reads position 1.
                bool isGet = GUtil.GetFlag(drawState, i + 1);
                onlinData.BoardState = (isGet) ? OnLineRewardData.RewardBoardState.Get : OnLineRewardData.RewardBoardState.Lost;

                if (isGet)
                    DrawGetCount++;
            }
            else
            {
                // Zero or negative LastTime counts as drawable.
                bool IsCanDraw = (onlinData.LastTime <= 0);
                onlinData.BoardState = (IsCanDraw) ? OnLineRewardData.RewardBoardState.Can : OnLineRewardData.RewardBoardState.Cant;

                if (IsCanDraw)
                    this.HasCanDrawCard = true;
                else
                {
                    // Only the lowest-index waiting card gets IsNeedShowCountDown and an unchecked
                    // time, so it alone drives the main-screen timer and the refresh request.
                    if (isNeedShowCountDown)
                    {
                        onlinData.IsNeedShowCountDown = false;
                    }
                    else
                    {
                        isNeedShowCountDown = true;
                        onlinData.IsNeedShowCountDown = true;
                        onlinData.IsCheckTime = false;
                    }
                }
            }

            if (IsDebugMode)
            {
                D.error(string.Format(" #638--- 第{0}張牌 目標秒數 = {1} 累積秒數 = {2} 是否抽過 = {3} 餘時間 = {4} BoardState = {5}", i + 1, onlinData.TargetTime, dSecTime, onlinData.IsAlreadyDraw, onlinData.LastTime, onlinData.BoardState));
            }
            this.RewardBoardData[i] = onlinData;
        }

        //五張牌是否都領取
        this.IsFiveCardDrawFinish = drawCount == RewardBoardCount;

        // With all five drawn and 3 won, index 3 picks the fourth outcome's talk text and result
        // and a Victory animation.
        if (IsFiveCardDrawFinish)
        {
            this.TalkInfo = RewardDrawResultData[DrawGetCount].DrawResultTalk;
            this.TurnCardResultData = RewardDrawResultData[DrawGetCount];
            this.ModelAniType = ModelAniTypeAy[DrawGetCount];
        }

        if (BindingUI() && MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.OnLinePrizze))
        {
            OnLinePrizzeUI.RefreshUIView();
        }
    }

    /// <summary> 累積登入時間 (累積部分) </summary>
    public void ReceiveOnlineSpecialTimeData(uint activeSecTime, ushort loginDayCount)
    {

        if (IsDebugMode)
        {
            D.error(String.Format("S:15-24 在線獎勵 活動累積 {0} 秒 + 連續登入天數 = {1}  ", activeSecTime, loginDayCount));
        }
        // Data that arrives while the special activity is closed is dropped.
        if (SpecialActionData.IsSpecialOpen)
        {
            SpecialActionData.CumulativeTime = activeSecTime;

            // The shown day count is capped, so 9 login days with a maximum of 7 displays 7.
            if (loginDayCount >= SpecialActionData.maxCumulativeDay)
            {
                SpecialActionData.CumulativeDay = SpecialActionData.maxCumulativeDay;
            }
            else { SpecialActionData.CumulativeDay = loginDayCount; }

            // An earlier claim wins; otherwise reaching either the day count or the time target
            // makes the reward claimable.
            if (SpecialActionData.IsAlreadyDraw)
            {
                SpecialReceiveState = SpecialState.IsReceived;
            }
            else if (loginDayCount >= SpecialActionData.maxCumulativeDay || activeSecTime >= SpecialActionData.maxTime)
            {
                SpecialReceiveState = SpecialState.CanReceive;
            }
            else
            {
                SpecialReceiveState = SpecialState.NotReceive;
            }

            if (BindingUI() && MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.OnLinePrizze))
            {
                OnLinePrizzeUI.RefreshUIView();
            }
        }
    }

    #endregion ==== Send/Receive ====

    #region ==== Count Down ====
    /// <summary>
    /// Seconds accumulated since the last cumulative-time tick.
    /// </summary>
    float gapTime = 0;

    /// <summary>
    /// The draw countdown runs first so the hint shows this frame's mainUICountDownTime.
    /// </summary>
    public void CheckOnlineTime()
    {
        CountDownDrawCard();
        SyncMainUIOnlineHint();
        CountDownCumulativeTime();
    }

    /// <summary> 抽卡活動計算累積時間 </summary>
    private void CountDownCumulativeTime()
    {
        gapTime += Time.deltaTime;

        if (gapTime > 1.0f)
        {
            // Reset to zero instead of subtracting one, so the fraction past one second is dropped
            // on each tick.
            gapTime = 0;
            if (SpecialActionData.IsSpecialTime && !SpecialActionData.IsAlreadyDraw && SpecialActionData.CumulativeTime < SpecialActionData.maxTime)
            {
                SpecialActionData.CumulativeTime++;

                // A tick that finds the window unbound only binds it and shows the time on the
                // next tick.
                if (OnLinePrizzeUI == null)
                    this.BindingUI();
                else
                    OnLinePrizzeUI.ShowCulumutiveTime();

                // The equality check fires once, on the tick where the count reaches maxTime, and
                // requests fresh time data.
                if (SpecialActionData.CumulativeTime == SpecialActionData.maxTime)
                {
                    //==============拿新累積時間===============
                    this.LoadOnlineTimeData();
                    //======================end 更新累積時間=================
                }
            }
        }
    }

    /// <summary> 計算抽卡剩下時間 </summary>
    private void CountDownDrawCard()
    {
        for (int i = 0; i < RewardBoardData.Length; i++)
        {
            // Only cards still waiting (Cant) count down.
            if ((RewardBoardData[i] == null) || RewardBoardData[i].BoardState != OnLineRewardData.RewardBoardState.Cant) continue;

            RewardBoardData[i].LastTime = (int)(RewardBoardData[i].GetRewardTime - Singleton<GData>.Inst.ServerDateTime).TotalSeconds;

            // Only the countdown card writes the main-screen timer.
            if (this.RewardBoardData[i].IsNeedShowCountDown)
                this.mainUICountDownTime = (int)(RewardBoardData[i].GetRewardTime - Singleton<GData>.Inst.ServerDateTime).TotalSeconds;

            if (OnLinePrizzeUI == null)
                this.BindingUI();
            else
                OnLinePrizzeUI.UpdateGetRewardCountDown(RewardBoardData[i].CardIndex);

            // Once the timer reaches zero, the countdown card, whose IsCheckTime starts false,
            // sets it and requests new time data once instead of every frame.
            if ((this.mainUICountDownTime <= 0) && !RewardBoardData[i].IsCheckTime)
            {
                RewardBoardData[i].IsCheckTime = true;
                this.LoadOnlineTimeData();
            }
        }
    }
    #endregion ==== Count Down ====


    #region ==== 主介面小紅點 ====

    /// <summary> 找主介面的出來壓壓 </summary>
    private void SyncMainUIOnlineHint()
    {
        // The first call only finds and caches the three main-screen objects; visibility is set
        // from the next call on.
        if ((onlineCanGetDot == null) || (onlineCountDownText == null) || (onLineText == null))
        {
            //主介面可抽卡資料轉進來
            UI002_Main main = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Main) as UI002_Main;
            onlineCanGetDot = main.transform.FindChild("G_top/pnl_G_Top/B03/Dot").gameObject;
            onlineCountDownText = main.transform.FindChild("G_top/pnl_G_Top/B03/L02").GetComponent<UnityEngine.UI.Text>();
            onLineText = main.transform.FindChild("G_top/pnl_G_Top/B03/L01").gameObject;
        }
        else
        {
            // With the special activity open the dot also reflects the special claim; after all
            // five cards are drawn only the special claim can light it.
            if (this.SpecialActionData.IsSpecialOpen)
            {
                if (IsFiveCardDrawFinish)
                {
                    this.onlineCanGetDot.SetActive(this.SpecialReceiveState == SpecialState.CanReceive);
                    onlineCountDownText.gameObject.SetActive(false);
                    this.onLineText.SetActive(true);
                }
                else
                {
                    this.onlineCanGetDot.SetActive(this.IsCanReceive());
                    onlineCountDownText.gameObject.SetActive(!this.HasCanDrawCard);
                    this.onLineText.SetActive(this.HasCanDrawCard);

                    // Seconds are shown as minutes and seconds, so 125 displays as 02:05.
                    if (!this.HasCanDrawCard)
                        onlineCountDownText.text = string.Format("{0:00}:{1:00}", mainUICountDownTime / 60, mainUICountDownTime % 60);
                }
            }
            else if (IsFiveCardDrawFinish)
            {
                // Board finished and no special activity: no dot, no timer, only the label.
                this.onlineCanGetDot.SetActive(false);
                onlineCountDownText.gameObject.SetActive(false);
                this.onLineText.SetActive(true);
            }
            else
            {

                // While the board is unfinished, the dot and label show when a card is ready, and
                // the timer shows otherwise.
                this.onlineCanGetDot.SetActive(this.HasCanDrawCard);
                onlineCountDownText.gameObject.SetActive(!this.HasCanDrawCard);
                onLineText.SetActive(HasCanDrawCard);

                if (!this.HasCanDrawCard)
                    onlineCountDownText.text = string.Format("{0:00}:{1:00}", mainUICountDownTime / 60, mainUICountDownTime % 60);
            }
        }
    }

    private GameObject onlineCanGetDot;
    private GameObject onLineText;
    private UnityEngine.UI.Text onlineCountDownText;
    /// <summary>
    /// Remaining seconds of the countdown card, written by CountDownDrawCard.
    /// </summary>
    private int mainUICountDownTime;


    #endregion ==== 主介面小紅點 ====

    /// <summary>
    /// NotReceive until a target is met, CanReceive once claimable, IsReceived after the player
    /// flag shows a claim.
    /// </summary>
    public enum SpecialState
    {
        NotReceive,
        CanReceive,
        IsReceived
    }
}
