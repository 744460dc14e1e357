/*
 * Keeps the client's monthly sign-in calendar in step with the server through a chain of requests.
 * LoadSignInData runs when a VIP-level or player-data notification arrives and asks for activity
 * 1. ActiveUpdateCallback rebuilds signInDataList from the month's prizes and asks for the sign-in
 * and make-up counters. RoleCountCallback then marks each day's claim state, and UIQueryCallback
 * reads the make-up price and redraws the sign-in screen if it is showing. Each step reads fields
 * written by the one before, such as SignInCountIdx, IsTodayAlreadyGet and NEWEST_TARGET_INDEX, so
 * the results are only consistent in that order. The server day is taken to end at 06:00, so the
 * hours before it count as the previous day.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MyIails;

public class DailySignInSys : Singleton<DailySignInSys>, IWatcher<sFixPlayerNotify>, IWatcher<UpdateVipLvEvent>
{
    public const int SIGNIN_ONE_ROW_NUM = 7;

    private UI087_DailySignIn DailySignInUI;

    public bool IsDebugMode = false;

    public bool HidePopup = false;

    /// <summary>
    /// Counter keys read from the activity's ValueAy[1] and ValueAy[2]; RoleCountCallback looks up
    /// the two counters in its reply by these keys.
    /// </summary>
    private byte SignInCountIdx = 0;
    private byte SignInRetroactiveIdx = 0;

    private List<SignInData> signInDataList = new List<SignInData>();

    /// <summary>
    /// Server day of month after the 06:00 rollover, set in RoleCountCallback; for example 04:30 on
    /// the 3rd gives 2.
    /// </summary>
    public int Day;

    //if signin_count (last time) == signInCount signIn today else retroactive sign in last time
    private const int MONTH_TARGET_INDEX = 28;
    /// <summary>
    /// Number of days claimed this month, copied from the sign-in counter. Because DayIndex starts
    /// at 0, it equals the DayIndex of the next day to claim: with 5 claims, days 0 to 4 are
    /// claimed and day 5 is next.
    /// </summary>
    private int NEWEST_TARGET_INDEX = 0;

    public bool SwornSignInOpen;

    /// <summary>
    /// Both watcher callbacks restart the whole refresh chain. The VIP one matters because each
    /// entry's VipLimit setter compares against the current VIP level when the list is rebuilt.
    /// </summary>
    void IWatcher<UpdateVipLvEvent>.OnStateChange(UpdateVipLvEvent state)
    {
        if (IsDebugMode)
        {
            D.error(" #264--------------- IWatcher OnStateChange ---------VIP Lv變更 舊: {0}  新: {1}" , state.oldLv , state.newLv);
        }

        //在UpdateVipLvEvent的事件被觸發時刷新
        LoadSignInData();
    }

    void IWatcher<sFixPlayerNotify>.OnStateChange(sFixPlayerNotify state)
    {
        //在sFixPlayerNotify的事件被觸發時刷新
        LoadSignInData();
    }

    /// <summary>
    /// Caches the sign-in screen component if the UI manager has it and reports whether it does;
    /// UIQueryCallback only refreshes the screen when this returns true.
    /// </summary>
    public bool BindingUI()
    {
        DailySignInUI = (MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUINum.I087_DailySignIn) as UI087_DailySignIn);

        return (DailySignInUI != null);
    }

    /// <summary>
    /// Fills the list with 31 placeholder entries so callers have data before the first server
    /// reply; each ItemID assignment also runs the item lookup in SignInData's setter. It then
    /// registers both watchers so that any later VIP or player-data change reloads the calendar.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        for (int i = 0; i < 31; i++)
        {
            signInDataList.Add(new SignInData {
                ItemID = (ushort)(i + 1), //偷用ItemID來暫存DayIndex
                Amount = (i + 1).ToString()
            });
        }

        // Forces debug logging off on every init, overriding any value set on the field before.
        IsDebugMode = false;

        //註冊vip lv 更新事件
        //註冊此通知可以在VIP等級變更時被動作
        NotifyManager.Inst.Register((IWatcher<UpdateVipLvEvent>)this);
        //註冊此通知可以在玩家資料物件有更新時被動作
        NotifyManager.Inst.Register((IWatcher<sFixPlayerNotify>)this);

        if (IsDebugMode)
        {
            D.error(" #269--------------- DailySignInSys Init ");
        }
    }

    public int GetSignInDataCount()
    {
        return signInDataList.Count;
    }

    /// <summary>
    /// Indexes by list position, not DayIndex; out-of-range input logs an error and returns null.
    /// </summary>
    public SignInData GetSignInData(int listIdx)
    {
        if (listIdx < 0 || listIdx >= signInDataList.Count)
        {
            D.error("GetSignInData ListIdx Error");
            return null;
        }
        return signInDataList[listIdx];
    }

    public string DailySignInTitle { get; private set; }

    /// <summary>
    /// Resets the sworn progress to 0 of 75 and starts the refresh chain; nothing else changes
    /// until ActiveUpdateCallback runs.
    /// </summary>
    public void LoadSignInData()
    {
        if (IsDebugMode)
        {
            D.error(" #258-------------------- LoadSignInData ServerTime = {0}  Month = {1}" , Singleton<GData>.Inst.ServerDateTime , Singleton<GData>.Inst.ServerDateTime.Month);
        }

        SwornSignInCurrent = 0;
        SwornSignInMax = 75;

        Singleton<ActiveSys>.Inst.Send_UpdateActive((byte)1, ActiveUpdateCallback);
    }

    public void ActiveUpdateCallback(bool success, ActivePackage activePackage)
    {
        if (success)
        {
            sActData data = activePackage.GetActData();

            // The title uses the month of the activity's start date, not the server clock.
            DailySignInTitle = string.Format(GText.Get(21018), GFunction.GetNumberText(activePackage.GetActStart().Month));

            IsTodayAlreadyGet = Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)data.ValueAy[0]);  //sd_trigger 每日領獎所引 每日領獎日清標記
            // Runs after IsTodayAlreadyGet is set because the main-screen dot is shown exactly
            // when today is not yet claimed.
            SwitchMainUIDailySignInHint();
            SignInCountIdx = (byte)data.ValueAy[1];         //sd_count 簽到次數 (當月簽到)
            SignInRetroactiveIdx = (byte)data.ValueAy[2];   //re_count 補簽次數累積可補簽

            if (IsDebugMode)
            {
                D.error(" #257--------------- ActiveUpdateCallback  -----------------------1111 sign1 = {0} sign2 = {1} 每日領獎所引 = {2} 每日領獎日清標記 = {3}",
                    SignInCountIdx, SignInRetroactiveIdx, data.ValueAy[0], IsTodayAlreadyGet);
            }

            //每月簽到獎勵
            sActPrizeInfo[] prizeInfos = activePackage.GetPrize().InfoAy;

            // One prize per day of the current month, except before 06:00 on the 1st, when the
            // previous month still counts. At 05:00 on 1 March the day before is 28 February,
            // giving 28, or 29 in a leap year.
            int prizeDayCount = 0;
            if (Singleton<GData>.Inst.ServerDateTime.Day == 1 && Singleton<GData>.Inst.ServerDateTime.Hour < 6)
            {
                //上個月最大天數 
                DateTime prevDateTime = Singleton<GData>.Inst.ServerDateTime;
                prevDateTime = prevDateTime.AddDays(-1);
                prizeDayCount = DateTime.DaysInMonth(prevDateTime.Year, prevDateTime.Month);
            }
            else
            {
                prizeDayCount = DateTime.DaysInMonth(Singleton<GData>.Inst.ServerDateTime.Year, Singleton<GData>.Inst.ServerDateTime.Month);
            }

            // Replaces the placeholders or the previous load; once a day without a prize is
            // skipped, list positions no longer match days.
            signInDataList.Clear();

            for (int i = 0; i < prizeDayCount; i++)
            {
                // prizeInfos is read for every day of the month, so it must hold at least
                // prizeDayCount items.
                sActPrizeInfo prizeInfo = prizeInfos[i];

                // Days with PrizeID 0 get no entry, which is why DayIndex is stored apart from the
                // list position.
                if (prizeInfo.PrizeID == 0) continue;

                SignInData signInData = new SignInData();

                //get reward data
                sPrizeType prize = Singleton<GData>.Inst.GetPrize(prizeInfo.PrizeID);

                // The first reward sets the item and amount shown; the VipLimit setter derives the
                // double-reward fields from prizeInfo.Value.
                signInData.ItemID = prize.Reward[0].ItemID;
                signInData.Amount = prize.Reward[0].Num.ToString();

                //is double reward?
                signInData.VipLimit = (int)prizeInfo.Value;
                signInData.DoubleRewardFlag = prizeInfo.PrizeFlag;

                //can change reward
                int totalLength = prize.Reward.Length;
                // Counts non-empty rewards, and more than one means the player can choose: item
                // IDs A, B and 0 give 2, so CanChangePrize is true.
                int rewardCount = 0;

                for (int j = 0; j < totalLength; j++)
                {
                    if (prize.Reward[j].ItemID != 0)
                        rewardCount++;
                }
                signInData.CanChangePrize = rewardCount > 1;

                signInData.DayIndex = i;
                signInDataList.Add(signInData);
            }

            if (IsDebugMode)
            {
                D.error(" #256--------------- ActiveUpdateCallback  ----------------------取得簽到次數 & 補簽到次數");
            }
            // Requests the two counters keyed by the indices just read; the chain continues in
            // RoleCountCallback.
            Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(new byte[] { SignInCountIdx, SignInRetroactiveIdx }, RoleCountCallback);
        }
    }

    public int MonthAlreadySignCount { get; private set; }
    public int MonthRetroactiveCount { get; private set; }

    #region 取得簽到次數 & 補簽次數 Call Back

    private void RoleCountCallback(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (IsDebugMode)
        {
            D.error(" #255--------------- Get  RoleDWordCountCallback ----result = {0}" , success);
        }
        if (success)
        {
            if (IsDebugMode)
            {
                D.error(" Get  RoleDWordCountCallback DATA  2575 --------------- ActiveUpdateCallback  -----------------------2222");
            }
            //簽到次數
            sRoleCountInfo data;
            // If a key is missing from the reply, the earlier count and NEWEST_TARGET_INDEX are
            // kept.
            if (infoAy.TryGetValue(SignInCountIdx , out data))
            {
                MonthAlreadySignCount = (int)data.Now;
                NEWEST_TARGET_INDEX = (int)data.Now;

                if (IsDebugMode)
                {
                    D.error(" Get  RoleDWordCountCallback DATA  3096 ------------- 簽到次數 = {0}" , data.Now);
                }
            }

            //補簽次數
            if (infoAy.TryGetValue(SignInRetroactiveIdx , out data))
            {
                // Stores the make-up uses left: a counter with Max 3 and Now 1 gives 2.
                MonthRetroactiveCount = (int)(data.Max - data.Now);

                if (IsDebugMode)
                {
                    D.error(" Get  RoleDWordCountCallback DATA  3097 ------------- 補簽次數 = {0}  最大可補簽 = {1}" , data.Now , data.Max);
                }
            }

            Day = Singleton<GData>.Inst.ServerDateTime.Day;

            //6點前 要算前一天
            System.DateTime checkDay = new System.DateTime(Singleton<GData>.Inst.ServerDateTime.Year, Singleton<GData>.Inst.ServerDateTime.Month, Singleton<GData>.Inst.ServerDateTime.Day, 6, 0, 0);
            // Before 06:00 the day counts as the previous one, so 04:30 on the 3rd makes Day 2. On
            // the 1st, stepping checkDay back a day gives the last day of the previous month, for
            // example 31 after 1 August.
            if (Singleton<GData>.Inst.ServerDateTime < checkDay)
            {
                //是一號的情況
                if (Day == 1)
                {
                    checkDay = checkDay.AddDays(-1);
                    Day = checkDay.Day;
                }
                else
                {
                    Day--;
                }
            }

            // A make-up is offered only once today's reward is claimed and the claims lag behind
            // Day: 5 claims on Day 10 with today claimed gives true.
            HasRetroactiveSignIn = IsTodayAlreadyGet && NEWEST_TARGET_INDEX < Day;   //weather retroactive sign in day

            CanRetroactiveSignIn = MonthRetroactiveCount > 0 && true;       //if any left retroactive 
            {
                SignInData data2;

                int len = signInDataList.Count;
                // Recomputes the flags on every entry so that values from an earlier load are
                // cleared.
                for (int i = 0; i < len; i++)
                {
                    data2 = signInDataList[i];
                    data2.IsRetroactiveSignInDay = false;

                    if (HasRetroactiveSignIn && data2.DayIndex == NEWEST_TARGET_INDEX)
                    {
                        data2.IsRetroactiveSignInDay = true;

                        //表示尚未完成補簽
                        if (MonthRetroactiveCount > 0 && MonthAlreadySignCount == Day)
                        {
                            data2.IsRetroactiveSignInDay = false;
                        }
                    }

                    data2.IsCurrentSignInDay = false;
                    // When today is still unclaimed, the next entry to claim is today's.
                    if (!IsTodayAlreadyGet && data2.DayIndex == NEWEST_TARGET_INDEX)
                    {
                        data2.IsCurrentSignInDay = true;
                    }

                    //is already get reward
                    data2.IsAlreadyGet = (data2.DayIndex < NEWEST_TARGET_INDEX);
                    // Entries before the next-to-claim DayIndex count as claimed, and
                    // IsGetDoubleReward chooses between the two claimed labels.
                    if (data2.IsAlreadyGet)
                    {
                        if (!data2.IsGetDoubleReward())
                        {
                            data2.GetRewardInfo = GText.Get(210470);        //已領獎
                        }
                        else
                        {
                            data2.GetRewardInfo = GText.Get(38131);        //已領獎(大於1倍)
                        }
                    }
                }
            }

            // Reached only on a successful reply; on failure the chain stops here and the screen
            // is not refreshed.
            Send_UIQuery_GetCost();
        }
        else
        {
            D.error("On DailySignInSys RoleDWordCountCallback Error");
        }
    }

    #endregion 取得簽到次數 & 補簽次數 Call Back

    private void Send_UIQuery_GetCost()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.RetroactiveSignIn , UIQueryCallback);
    }

    private void UIQueryCallback(bool success , EUISell[] id)
    {
        if (success)
        {
            // The price is read only when the reply's first ID is the make-up sale; otherwise
            // RetroactiveCost keeps its earlier value, which is 0 before any reply.
            if (id[0] == EUISell.RetroactiveSignIn)
            {
                RetroactiveCost = (int)Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.RetroactiveSignIn);
            }

            if (IsDebugMode)
            {
                D.error(" #275--------------- GUIQueryCallback ---- cost = {0} id = {1}  size = {2}",  RetroactiveCost , id[0] , id.Length);
            }

            if (BindingUI())
            {
                if (IsDebugMode)
                {
                    D.error("UI Exist ================================== DailySignInUI ================isVisible = {0}" , MonoSingleton<UGUIManager>.Inst.IsUIVisible((int)EUINum.I087_DailySignIn));
                }
                // A screen that is bound but hidden is not redrawn.
                if (MonoSingleton<UGUIManager>.Inst.IsUIVisible((int)EUINum.I087_DailySignIn))
                {
                    DailySignInUI.RefreshUIView();
                }
            }
        }
        else
        {
            D.error("On DailySignInSys UIQueryCallback Error");
        }
    }

    /***********************
     * Public Member Function
     * ********/
    public SignInData MonthTargetItem
    {
        get
        {
            // Takes list position 27, not DayIndex 27. After Init this is the 28th placeholder;
            // after a load it is the 28th entry that had a prize.
            return signInDataList[MONTH_TARGET_INDEX - 1];
        }
    }

    public SignInData NewestItemData
    {
        get
        {
            // The first unclaimed day's entry, found by DayIndex (a day without a prize has none, so
            // the next day's); when every day is claimed, the last entry. An empty list would throw.
            SignInData data = signInDataList.Find(d => d.DayIndex >= NEWEST_TARGET_INDEX);
            return data ?? signInDataList[signInDataList.Count - 1];
        }
    }

    public bool IsTodayAlreadyGet { get; private set; }

    public bool HasRetroactiveSignIn { get; private set; }
    public bool CanRetroactiveSignIn { get; private set; }

    public int RetroactiveCost { get; private set; }

    public int SwornSignInMax { get; private set; }

    public int SwornSignInCurrent { get; private set; }

    public string SwornSignInAmountInfo
    {
        get
        {
            return string.Format(GText.Get(21283) , SwornSignInCurrent);
        }
    }

    public float SwornSignInAmount
    {
        get
        {
            // Progress ratio; with the values LoadSignInData sets, 0 of 75, this gives 0.
            return ((float)SwornSignInCurrent * 1f) / ((float)SwornSignInMax * 1f);
        }
    }

    /// <summary>
    /// Sends a claim message without checking IsTodayAlreadyGet locally; the local flags change
    /// only on a later reload.
    /// </summary>
    public void SendTodaySignIn()
    {
        if (IsDebugMode)
        {
            D.log(" #129--------------- SendTodaySignIn");
        }
        TPacket.PushWord((short)1);
        GSocket.SendMsg(15, 3, true);
    }

    public void SendRetroactiveSignIn()
    {
        if (IsDebugMode)
        {
            D.log(" #125--------------- SendRetroactiveSignIn");
        }
        // Buys a make-up use only while quota remains and gold covers RetroactiveCost; if the
        // balance is short, the not-enough-gold hint is shown instead.
        if (CanRetroactiveSignIn)
        {
            if (Singleton<GPlayerData>.Inst.GoldMoney >= RetroactiveCost)
            {
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.RetroactiveSignIn , null);
            }
            else
            {
                GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1);
            }
        }
        else
        {
            D.log(" No Retroactive Quota To Use .");
        }
    }

    /// <summary>
    /// Same payload as SendTodaySignIn plus the given index byte, sent as message 15/4 with no
    /// local check of the index.
    /// </summary>
    public void SendNextSignIn(byte idx)
    {
        if (IsDebugMode)
        {
            D.log(" #129--------------- SendTodaySignIn");
        }
        TPacket.PushWord((short)1);
        TPacket.PushByte(idx);
        GSocket.SendMsg(15 , 4 , true);
    }

    private void SwitchMainUIDailySignInHint()
    {
        if (IsDebugMode)
        {
            D.error(" #364--------------- SwitchMainUIDailySignInHint --------- 執行檢查MainUI簽到Hint ");
        }

        // Does nothing when the main screen component is absent; the HintSys flag is set only when
        // the component is found.
        UI002_Main ui002 = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUINum.I002_Main) as UI002_Main;

        if (ui002 != null)
        {
            HintSys.Inst.showDailySignDot = !IsTodayAlreadyGet;
            HintSys.Inst.Refresh_G_RightDot();
            ui002.mDailySignDot.SetActive(HintSys.Inst.showDailySignDot);
        }
    }
}
