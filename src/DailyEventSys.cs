/*
 * Tracks the player's day, week and month missions and the activity reward boxes unlocked by
 * points from completed day missions. Initial either sends a daily request once the server date
 * has changed at or after 6 o'clock, or re-checks completion. A re-check gathers the counter
 * indices used by Times-condition missions, asks RoleCountSys for byte, word and dword counters in
 * three async requests, and stores the replies in public dictionaries that DailyEvent.NowTime
 * reads through the singleton. Once all three replies are in, InitialFinish reports newly
 * completed missions, refreshes the red dot and may run the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MyIails;

public class DailyEventSys : Singleton<DailyEventSys>, IWatcher<sLv2nExp4>
{
    /// <summary>
    /// Random missions from SetRandomEvent. These same DailyEvent instances are appended to every
    /// DayMissionList result, while the fixed missions are rewrapped on each read.
    /// </summary>
    List<DailyEvent> RandomMissionList = new List<DailyEvent>();
    /// <summary>
    /// Reward boxes rebuilt by GetPrizes on each DailyEventPrize read; a box's index here equals
    /// its RewardBox.ID.
    /// </summary>
    List<RewardBox> PrizeList = new List<RewardBox>();
    /// <summary>
    /// Latest counter value per index from the byte, word and dword count replies, read by
    /// DailyEvent.NowTime. Entries are only added or overwritten here, and only Clear empties them.
    /// </summary>
    public Dictionary<byte, byte> ByteDictionary = new Dictionary<byte, byte>();
    public Dictionary<byte, ushort> WordDictionary = new Dictionary<byte, ushort>();
    public Dictionary<byte, uint> DwordDictionary = new Dictionary<byte, uint>();
    /// <summary>
    /// Distinct counter indices of Times-condition day missions, one array per Form, filled by
    /// GetEventSign and sent by CheckEventComplete; they start empty.
    /// </summary>
    byte[] ByteSignAy = new byte[0];
    byte[] WordSignAy = new byte[0];
    byte[] DwordSignAy = new byte[0];
    /// <summary>
    /// Reply flags for the byte, word and dword requests in that order, recreated by each
    /// CheckEventComplete.
    /// </summary>
    private bool[] SignReceiveStauts;
    public RewardBox TargetPrize;
    /// <summary>
    /// Next purchase price per entry of GConst.DAILYEVENT_CONSUME_ID, indexed by RewardBox.ID.
    /// GetConsumePrice fills it asynchronously and leaves it as it was when a query fails.
    /// </summary>
    public uint[] ConsumePrice = new uint[GConst.DAILYEVENT_CONSUME_ID.Length];

    //从Data那边走，不需要发送协议
    List<sDayMission> m_DayMissionList = new List<sDayMission>();
    List<sDayMission> m_WeekMissionList = new List<sDayMission>();
    List<sDayMission> m_MonthMissionList = new List<sDayMission>();
    
    /// <summary>
    /// Builds a fresh list on every read. It wraps each fixed day mission, appends the random
    /// missions, keeps only those whose VIP and level limits the player meets, and orders them with
    /// SortEvent. ActiveAmount, GetEventSign and SendMissionComplete each rebuild and resort it
    /// when read.
    /// </summary>
    public List<DailyEvent> DayMissionList
    {
        get
        {
            List<DailyEvent> tmpMission = new List<DailyEvent>();
                 
            for (int i = 0; i < m_DayMissionList.Count; ++i)
            {
                DailyEvent tmpEvent = new DailyEvent(m_DayMissionList[i]);
                tmpMission.Add(tmpEvent);
            }
            tmpMission.AddRange(RandomMissionList);

            tmpMission = tmpMission.FindAll(x =>
            {
                return (Singleton<GPlayerData>.Inst.VipLv >= x.VIPLimit &&
                        Singleton<GPlayerData>.Inst.Lv >= x.LevelLimit);
            });

            tmpMission.Sort(SortEvent);

            return tmpMission;
        }
    }
    /// <summary>
    /// Unlike DayMissionList, the week and month lists add no random missions, apply no VIP or
    /// level filter and keep table order.
    /// </summary>
    public List<DailyEvent> WeekMissionList
    {
        get
        {
            List<DailyEvent> tmpMission = new List<DailyEvent>();
            for (int i = 0; i < m_WeekMissionList.Count; ++i)
            {
                DailyEvent tmpEvent = new DailyEvent(m_WeekMissionList[i]);
                tmpMission.Add(tmpEvent);
            }
            return tmpMission;
        }
    }
    public List<DailyEvent> MonthMissionList
    {
        get
        {
            List<DailyEvent> tmpMission = new List<DailyEvent>();
            for (int i = 0; i < m_MonthMissionList.Count; ++i)
            {
                DailyEvent tmpEvent = new DailyEvent(m_MonthMissionList[i]);
                tmpMission.Add(tmpEvent);
            }
            return tmpMission;
        }
    }
    /// <summary>
    /// Returns the page of up to four reward boxes to display and stores its page index in
    /// Interval, which BeforeValue reads. It also rebuilds PrizeList and starts an async price
    /// query, so ConsumePrice may still hold older prices when this returns. Slots past the end of
    /// PrizeList stay null.
    /// </summary>
    public RewardBox[] DailyEventPrize
    {
        get
        {
            GetPrizes();
            GetConsumePrice();
            RewardBox[] array = new RewardBox[4];
            ushort amount = ActiveAmount;
            // Page from activity points. With the adjustment below, a positive amount gives
            // (amount - 1) / 100 and zero gives 0. For example, 100 gives 1 then 0, 150 gives 1
            // then 0, and 250 gives 2 then 1.
            Interval = amount / 100;
            if (amount % 100 == 0 && amount > 0 || amount > 100)
                Interval--;

            int endID = Interval * 4;
            // Steps back until the page start lies inside PrizeList. With 8 boxes, page 2 would
            // start at index 8, so it falls back to page 1 at index 4.
            while (endID >= PrizeList.Count && Interval > 0)
            {
                Interval--;
                endID = Interval * 4;
            }

            // If a box on an earlier page is still unopened, the page of the earliest such box
            // wins. An unopened box at index 2 therefore shows page 0 even with many points.
            for (int i = 0; i < endID; ++i)
            {
                if (!PrizeList[i].isOpen)
                {
                    Interval = i / 4;
                    break;
                }
            }

            int n = 0;
            for (int i = Interval * 4; i < PrizeList.Count; ++i)
            {
                if (n >= 4)
                    break;
                array[n] = PrizeList[i];
                n++;
            }
            
            return array;
        }
    }
    /// <summary>
    /// Sums ActiveReward over completed missions of the filtered DayMissionList, so missions hidden
    /// by the VIP or level filter never add points.
    /// </summary>
    public ushort ActiveAmount
    {
        get
        {
            ushort amount = 0;
            List<DailyEvent> list = DayMissionList;
            for (int i = 0; i < list.Count; ++i)
            {
                if(list[i].isComplete)
                    amount += list[i].ActiveReward;
            }
            return amount;
        }
    }

    /// <summary>
    /// Points at which the shown page starts, from the Interval last set by DailyEventPrize; page 1
    /// gives 100.
    /// </summary>
    public int BeforeValue
    {
        get { return Interval * 100; }
    }

    /// <summary>
    /// Callback from the last Initial call, run by InitialFinish.
    /// </summary>
    System.Action Recall;
    /// <summary>
    /// Day of month of the last daily request; 0 means none since creation or Clear.
    /// </summary>
    int Day = 0;
    int Interval = 0;
    public bool HidePopup = false;

    /// <summary>
    /// Registers for sLv2nExp4 notifications, which arrive at OnStateChange. Only here are the
    /// three fixed mission lists taken from GData.
    /// </summary>
    protected override void Init()
    {
        Singleton<NotifyManager>.Inst.Register(this);
        m_DayMissionList = Singleton<GData>.Inst.GetDayMissionList();
        m_WeekMissionList = Singleton<GData>.Inst.GetWeekMissionList();
        m_MonthMissionList = Singleton<GData>.Inst.GetMonthMissionList();
    }
    /// <summary>
    /// Skips unregistering when NotifyManager no longer exists.
    /// </summary>
    protected override void OnDestroyInst()
    {
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister(this);
        }
    }
    /// <summary>
    /// Rebuilds the counter index arrays and re-checks completion on every notification.
    /// </summary>
    public void OnStateChange(sLv2nExp4 state)
    {
        ResetDailyEvent(true);
    }

    /// <summary>
    /// Called from the main UI. The daily request goes out on the first call after creation or
    /// Clear, or when the server's day of month differs from Day and the hour is at least 6.
    /// Otherwise the counters are re-queried with the arrays already built. Example: with Day at
    /// 14, a call at 05:00 on the 15th only re-checks, and a call at 07:00 sends and sets Day to
    /// 15.
    /// </summary>
    public void Initial(System.Action callback = null)
    {
        Recall = callback;
        //主界面调用
        DateTime datetime = Singleton<GData>.Inst.ServerDateTime;

        if(Day == 0 || ((Day != datetime.Day && datetime.Hour >= 6)))
        {
            GSocket.SendMsg(4, 17, true);
            Day = datetime.Day;
        }
        else
        {
            ResetDailyEvent();
        }
    }

    /// <summary> 重新获取确认达成值 </summary>
    public void ResetDailyEvent(bool reget = false)
    {
        if (reget) { GetEventSign(); }
        CheckEventComplete();
    }

    /// <summary> 刷新随机活动 </summary>
    public void SetRandomEvent(List<sDayMission> list)
    {
        RandomMissionList.Clear();
        for (int i = 0; i < list.Count; ++i)
        {
            DailyEvent tmpEvent = new DailyEvent(list[i]);
            RandomMissionList.Add(tmpEvent);
        }
        ResetDailyEvent(true);
    }

    /// <summary>
    /// Resets per-session state so the next Initial sends the daily request. The fixed mission
    /// lists, sign arrays and ConsumePrice are kept.
    /// </summary>
    public void Clear()
    {
        Day = 0;
        Interval = 0;
        HidePopup = false;
        RandomMissionList.Clear();
        PrizeList.Clear();
        ByteDictionary.Clear();
        WordDictionary.Clear();
        DwordDictionary.Clear();
    }

    /// <summary>
    /// Turns the red dot on when any displayed box is reachable with current points and not yet
    /// opened, and off otherwise; both branches refresh HintSys and the main UI dot object. Reading
    /// DailyEventPrize here also updates Interval and PrizeList.
    /// </summary>
    public void CheckRedDot()
    {
        RewardBox[] prizeList = DailyEventPrize;
        ushort active = ActiveAmount;
        for(int i = 0; i < prizeList.Length; ++i)
        {
            if (prizeList[i] != null && active >= prizeList[i].ActiveLimit && !prizeList[i].isOpen)
            {
                Singleton<HintSys>.Inst.showDailyEventDot = true;
                Singleton<HintSys>.Inst.Refresh_G_RightDot();
                Singleton<HintSys>.Inst.MainUI.mDailyEventDot.SetActive(Singleton<HintSys>.Inst.showDailyEventDot);
                return;
            }
        }
        Singleton<HintSys>.Inst.showDailyEventDot = false;
        Singleton<HintSys>.Inst.Refresh_G_RightDot();
        Singleton<HintSys>.Inst.MainUI.mDailyEventDot.SetActive(Singleton<HintSys>.Inst.showDailyEventDot);
    }

    /// <summary>
    /// Sends one message per mission that counts as complete but whose Sign flag is not set yet,
    /// pushing that mission's ID onto TPacket just before each send. The red dot is refreshed
    /// afterwards.
    /// </summary>
    void SendMissionComplete()
    {
        List<DailyEvent> list = DayMissionList;
        for (int i = 0; i < list.Count; ++i)
        {
            //データ的[今日完成的]关卡只有Client有
            if (list[i].isComplete && !Singleton<GPlayerData>.Inst.CheckFlagAy(list[i].Sign))
            {
                TPacket.PushWord(list[i].ID);
                GSocket.SendMsg(4, 18, true);
            }
        }
        CheckRedDot();
    }

    /// <summary>
    /// Called from each successful counter reply and returns early until all three flags are set.
    /// The stored callback runs only while the UIData screen is visible.
    /// </summary>
    void InitialFinish()
    {
        for (int i = 0; i < SignReceiveStauts.Length; ++i)
        {
            if (!SignReceiveStauts[i])
                return;
        }
        SendMissionComplete();
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUIID.UIData) && Recall != null)
        {
            Recall();
        }
    }

    /// <summary>
    /// Reads activity prize entry 6 and makes one box per info entry. It stops at the first entry
    /// whose Value is 0, so later entries are ignored.
    /// </summary>
    void GetPrizes()
    {
        PrizeList.Clear();
        sActPrize prize = Singleton<GData>.Inst.GetActPrize(6);
        for (int i = 0; i < prize.InfoAy.Length; ++i)
        {
            if (prize.InfoAy[i].Value == 0)
                break;

            RewardBox box = new RewardBox((byte)i, prize.InfoAy[i]);
            PrizeList.Add(box);
        }
    }

    /// <summary>
    /// Queries prices for every consume ID. On success the callback overwrites ConsumePrice in the
    /// same order as GConst.DAILYEVENT_CONSUME_ID.
    /// </summary>
    void GetConsumePrice()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(GConst.DAILYEVENT_CONSUME_ID, (success, id) =>
        {
            if (success)
            {
                for (int i = 0; i < GConst.DAILYEVENT_CONSUME_ID.Length; ++i)
                {
                    ConsumePrice[i] = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(GConst.DAILYEVENT_CONSUME_ID[i]);
                }
            }
        });
    }

    /// <summary>
    /// Rank used to order missions by Data.Type, lower first: 3 (RandomDungeon), 2 (RandomMission),
    /// 5, 6, 4, then 1 (DailyMission). Any other value ranks 7.
    /// </summary>
    int TypeSort(byte type)
    {
        switch (type)
        {
            case 3:
                return 1;
            case 2:
                return 2;
            case 5:
                return 3;
            case 6:
                return 4;
            case 4:
                return 5;
            case 1:
                return 6;
        }
        return 7;
    }

    /// <summary>
    /// Comparison for List.Sort, checked in order, with each step reached only when the earlier
    /// ones tie. Not over comes before over, incomplete before complete, and timed before all-day.
    /// Between two timed missions, the one running now comes first, then start time decides. After
    /// that comes TypeSort rank, and finally the higher ID.
    /// </summary>
    int SortEvent(DailyEvent x, DailyEvent y)
    {
        if (!x.isOver && y.isOver)
            return -1;
        if (x.isOver && !y.isOver)
            return 1;

        if (!x.isComplete && y.isComplete)
            return -1;
        if (x.isComplete && !y.isComplete)
            return 1;

        if (!x.isAllDay && y.isAllDay)
            return -1;
        if (x.isAllDay && !y.isAllDay)
            return 1;

        if (!x.isAllDay && !y.isAllDay)
        {
            if (x.OnTime && !y.OnTime)
                return -1;
            if (!x.OnTime && y.OnTime)
                return 1;

            // Server time is read once here for the hour comparison below.
            DateTime tableTime = Singleton<GData>.Inst.ServerDateTime;
            // When both are over, OpenTime returns each mission's first period, so the earlier
            // first start sorts first.
            if (x.isOver && y.isOver)
            {
                if (x.OpenTime.StartHour < y.OpenTime.StartHour)
                    return -1;
                if (x.OpenTime.StartHour > y.OpenTime.StartHour)
                    return 1;
                if (x.OpenTime.StartMinute < y.OpenTime.StartMinute)
                    return -1;
                if (x.OpenTime.StartMinute > y.OpenTime.StartMinute)
                    return 1;
            }
            else
            {
                // Only hours are compared. At 14:20, missions starting at 15:00 and at 14:00 both
                // count as not earlier, and both sort before one that started at 13:00.
                if (x.OpenTime.StartHour >= tableTime.Hour && y.OpenTime.StartHour < tableTime.Hour)
                    return -1;
                if (x.OpenTime.StartHour < tableTime.Hour && y.OpenTime.StartHour >= tableTime.Hour)
                    return 1;
            }
        }

        if (TypeSort(x.DataType) < TypeSort(y.DataType))
            return -1;
        if (TypeSort(x.DataType) > TypeSort(y.DataType))
            return 1;

        // IDs are compared in reverse, so a higher ID sorts first.
        if (x.ID < y.ID)
            return 1;
        if (x.ID > y.ID)
            return -1;

        return 0;
    }

    /// <summary>
    /// Collects distinct counter indices from Times-condition missions in the filtered
    /// DayMissionList, grouped by FormType. FormType values outside Form are skipped and FormID is
    /// cut to a byte. All three arrays are replaced, even when empty.
    /// </summary>
    void GetEventSign()
    {
        List<byte> byteList = new List<byte>();
        List<byte> wordList = new List<byte>();
        List<byte> dwordList = new List<byte>();
        List<DailyEvent> templist = DayMissionList;
        for (int i = 0; i < templist.Count; ++i)
        {
            if (!templist[i].isTimes)
                continue;

            byte formID = (byte)templist[i].FormID;
            switch (templist[i].FormType)
            {
                case (uint)Form.Byte:
                    if (!byteList.Exists(x => x == formID))
                        byteList.Add(formID);
                    break;
                case (uint)Form.Word:
                    if (!wordList.Exists(x => x == formID))
                        wordList.Add(formID);
                    break;
                case (uint)Form.Dword:
                    if (!dwordList.Exists(x => x == formID))
                        dwordList.Add(formID);
                    break;
            }
        }
        ByteSignAy = byteList.ToArray();
        WordSignAy = wordList.ToArray();
        DwordSignAy = dwordList.ToArray();
    }

    /// <summary>
    /// Starts a new round of three counter requests. A flag starts true when its array is empty,
    /// since no request is sent and no reply comes for it.
    /// </summary>
    public void CheckEventComplete()
    {
        SignReceiveStauts = new bool[] { ByteSignAy.Length == 0, WordSignAy.Length == 0, DwordSignAy.Length == 0 };
        AskByteSign(ByteSignAy);
        AskWordSign(WordSignAy);
        AskDwordSign(DwordSignAy);
    }

    /// <summary>
    /// Does nothing for an empty array. On a successful reply it upserts each counter by index,
    /// sets flag 0 and calls InitialFinish once all flags are set. A failed reply leaves the flag
    /// false, so InitialFinish is not reached in this round.
    /// </summary>
    void AskByteSign(byte[] array)
    {
        if (array.Length == 0)
            return;

        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(array, (success, infoAy) =>
        {
            if (success)
            {
                foreach (sRoleCountInfo info in infoAy.Values)
                {
                    if (!ByteDictionary.ContainsKey(info.Idx))
                        ByteDictionary.Add(info.Idx, info.Now);
                    else
                        ByteDictionary[info.Idx] = info.Now;
                }
                SignReceiveStauts[0] = true;
                if (GetAllSign)
                    InitialFinish();
            }
        });
    }

    /// <summary>
    /// Works like AskByteSign for word counters, using flag 1 and WordDictionary.
    /// </summary>
    void AskWordSign(byte[] array)
    {
        if (array.Length == 0)
            return;

        Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(array, (success, infoAy) =>
        {
            if (success)
            {
                foreach (sRoleWordCountInfo info in infoAy.Values)
                {
                    if (!WordDictionary.ContainsKey(info.Idx))
                        WordDictionary.Add(info.Idx, info.Now);
                    else
                        WordDictionary[info.Idx] = info.Now;
                }
                SignReceiveStauts[1] = true;
                if (GetAllSign)
                    InitialFinish();
            }
        });
    }

    /// <summary>
    /// Works like AskByteSign for dword counters, using flag 2 and DwordDictionary.
    /// </summary>
    void AskDwordSign(byte[] array)
    {
        if (array.Length == 0)
            return;

        Singleton<RoleCountSys>.Inst.Send_RoleDWordCountInfo(array, (success, infoAy) =>
        {
            if (success)
            {
                foreach (sRoleDWordCountInfo info in infoAy.Values)
                {
                    if (!DwordDictionary.ContainsKey(info.Idx))
                        DwordDictionary.Add(info.Idx, info.Now);
                    else
                        DwordDictionary[info.Idx] = info.Now;
                }
                SignReceiveStauts[2] = true;
                if (GetAllSign)
                    InitialFinish();
            }
        });
    }

    /// <summary>
    /// True once every reply flag is set. It reads the array built by CheckEventComplete, so that
    /// call must come first.
    /// </summary>
    bool GetAllSign
    {
        get
        {
            for (int i = 0; i < SignReceiveStauts.Length; ++i)
            {
                if (!SignReceiveStauts[i])
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// One reward box. ID is its position in PrizeList and indexes GConst.DAILYEVENT_CONSUME_ID and
    /// ConsumePrice. The constructor keeps only the prize rewards whose ItemID is above 0.
    /// </summary>
    public class RewardBox
    {
        public byte ID;
        sActPrizeInfo ActPrize;
        public List<sPrizeReward> Rewards = new List<sPrizeReward>();

        public RewardBox(byte id, sActPrizeInfo act)
        {
            ID = id;
            ActPrize = act;
            sPrizeType prize = Singleton<GData>.Inst.GetPrize(ActPrize.PrizeID);
            for (int i = 0; i < prize.Reward.Length; ++i)
            {
                if (prize.Reward[i].ItemID > 0)
                    Rewards.Add(prize.Reward[i]);
            }
        }

        public EUISell ConsumeID
        {
            get { return GConst.DAILYEVENT_CONSUME_ID[ID]; }
        }
        
        /// <summary>
        /// Points needed for this box, compared with ActiveAmount in CheckRedDot.
        /// </summary>
        public uint ActiveLimit
        {
            get { return ActPrize.Value; }
        }     
        public byte VIPLevel
        {
            get { return 7; }
        }      
        /// <summary>
        /// Reads the shared price array, so it shows whatever GetConsumePrice stored last.
        /// </summary>
        public uint Price
        {
            get { return Singleton<DailyEventSys>.Inst.ConsumePrice[ID]; }
        }
        /// <summary>
        /// Opened state comes from the player's flag for this box, and nothing is kept here.
        /// </summary>
        public bool isOpen
        {
            get { return Singleton<GPlayerData>.Inst.CheckFlagAy(ActPrize.PrizeFlag); }
        }
        /// <summary>
        /// Text IDs run consecutively by box index, so box 2 reads 110029.
        /// </summary>
        public string Title
        {
            get { return GText.Get(110027u + ID); }
        }
    }

    /// <summary>
    /// Read-only view of one sDayMission. It adds today's open periods for random missions, plus
    /// progress and completion worked out from player data and the DailyEventSys counter
    /// dictionaries.
    /// </summary>
    public class DailyEvent
    {
        sDayMission Data;
        List<sTimePeriod> ActPeroid;
        byte[] WeekDay = new byte[3];
        
        /// <summary>
        /// Periods and week days load only for RandomMission entries with a positive EventID whose
        /// act time has a non-zero Idx, and all-zero periods are dropped. Any other entry keeps
        /// ActPeroid null. WeekDay stays three zeros unless the repeat type is Normal or Limit.
        /// </summary>
        public DailyEvent(sDayMission data)
        {
            Data = data;
            if (Data.Type == (byte)DailyEventType.RandomMission && data.EventID > 0)
            {
                sActTime actTime = Singleton<GData>.Inst.GetFirstActTimeByID(Data.EventID);
                if (actTime.Idx == 0)
                    return;

                ActPeroid = new List<sTimePeriod>();
                for (int i = 0; i < actTime.OpenPeriod.Length; ++i)
                {
                    sTimePeriod period = actTime.OpenPeriod[i];
                    if (period.StartHour == 0 && period.StartMinute == 0 && period.EndHour == 0 && period.EndMinute == 0)
                        continue;
                    ActPeroid.Add(period);
                }

                if (actTime.RepeatType == (byte)RepeatType.Normal)
                {
                    WeekDay = new byte[]{ actTime.OpenDay[0], actTime.OpenDay[1], actTime.OpenDay[2]};
                }
                else if (actTime.RepeatType == (byte)RepeatType.Limit)
                {
                    //Day=8  每天开放
                    WeekDay = new byte[] { (byte)8, 0, 0 };
                }
            }
        }

        public ushort ID
        { get { return Data.ID; } }

        public byte DataType
        {
            get { return Data.Type; }
        }

        public ushort Sign
        {
            get { return Data.Sign; }
        }

        public string Name
        {
            get { return GText.Get(Data.Name); }
        }

        public string Content
        {
            get { return GText.Get(Data.Instruction); }
        }

        public byte ActiveReward
        {
            get { return Data.ActiveReward; }
        }

        public Sprite Picture
        {
            get
            {
                string prefix = GText.Get(Data.PicturePrefix);
                string picName = string.Format(prefix, Data.PictureID);

                return MonoSingleton<UGUIManager>.Inst.GetSprite(picName);
            }
        }

        public byte VIPLimit
        { get { return Data.VipLimit; } }

        public ushort LevelLimit
        { get { return Data.LevelLimit; } }

        enum ConditionType : byte
        {
            StaticSign = 1,
            DynamicSign = 2,
            Friend = 3,
            NPC = 4,
            Item = 5,
            Level = 6,
            Brotherhood = 7,
            Guild = 8,
            GuildLevel = 9, 
            ArenaLevel = 10,//留着
            Coin = 11,      //Gold
            FormationLevel = 12,
            SpecialGift = 13,//留着
            Stage = 14,
            Achievement = 15,

            Times = 16, //不是从数据库取得，应付相同模板CheckCondition

            DungeonCount = 27,
        }

        public bool isTimes
        {
            get { return Data.ConditionType == (byte)ConditionType.Times; }
        }

        public enum DailyEventType : byte
        {
            DailyMission = 1,
            RandomMission = 2,
            RandomDungeon = 3,
        }

        enum RepeatType : byte
        {
            None = 0,
            Normal = 1,
            Limit = 2
        }

        /// <summary>
        /// Maps Data.Type to the enum; any value other than 1 to 3 falls back to DailyMission.
        /// </summary>
        public DailyEventType Type
        {
            get
            {
                switch (Data.Type)
                {
                    case (int)DailyEventType.DailyMission:
                        return DailyEventType.DailyMission;
                    case (int)DailyEventType.RandomMission:
                        return DailyEventType.RandomMission;
                    case (int)DailyEventType.RandomDungeon:
                        return DailyEventType.RandomDungeon;
                }
                return DailyEventType.DailyMission;
            }
        }

        /// <summary>
        /// Only RandomMission builds a period list, so every other type ends up all day. A random
        /// mission is timed only when at least one non-zero period survived the constructor.
        /// </summary>
        public bool isAllDay
        {
            get
            {
                if (Type == DailyEventType.DailyMission)
                    return true;
                
                if (ActPeroid == null)
                    return true;

                return ActPeroid.Count == 0;
            }
        }

        /// <summary>
        /// True when server time lies within OpenTime on today's date, both ends included. All-day
        /// missions are always on time.
        /// </summary>
        public bool OnTime
        {
            get
            {
                if (isAllDay)
                    return true;

                DateTime talbeTime = Singleton<GData>.Inst.ServerDateTime;
                sTimePeriod peroid = OpenTime;
                DateTime start = new DateTime(talbeTime.Year, talbeTime.Month, talbeTime.Day, peroid.StartHour, peroid.StartMinute, 0);
                DateTime end = new DateTime(talbeTime.Year, talbeTime.Month, talbeTime.Day, peroid.EndHour, peroid.EndMinute, 0);
                
                if (DateTime.Compare(talbeTime, start) >=0 && DateTime.Compare(talbeTime, end) <= 0)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// For timed missions the result is one of three periods. Once all are over it is the first
        /// period; otherwise it is the period containing now, or failing that the unfinished period
        /// whose start is nearest. Example with 10:00-11:00, 14:00-15:00 and 20:00-21:00 at 12:30:
        /// the first has ended, the second is 90 minutes away and the third 450, so 14:00-15:00 is
        /// returned.
        /// </summary>
        public sTimePeriod OpenTime
        {
            get
            {
                if (isAllDay)
                    return new sTimePeriod();

                if (isOver)
                    return ActPeroid[0];

                DateTime tableTime = Singleton<GData>.Inst.ServerDateTime;
                int session = -1;
                for (int i = 0; i < ActPeroid.Count; ++i)
                {
                    sTimePeriod period = ActPeroid[i];
                    DateTime start = new DateTime(tableTime.Year, tableTime.Month, tableTime.Day, period.StartHour, period.StartMinute, 0);
                    DateTime end = new DateTime(tableTime.Year, tableTime.Month, tableTime.Day, period.EndHour, period.EndMinute, 0);

                    if (DateTime.Compare(tableTime, start) >= 0 && DateTime.Compare(tableTime, end) <= 0)
                        return period;

                    if (DateTime.Compare(tableTime, end) > 0)
                        continue;

                    if (session == -1)
                    {
                        session = i;
                        continue;
                    }
                    DateTime curStart = new DateTime(tableTime.Year, tableTime.Month, tableTime.Day, ActPeroid[session].StartHour, ActPeroid[session].StartMinute, 0);
                    if (start.Subtract(tableTime).TotalMinutes < curStart.Subtract(tableTime).TotalMinutes)
                        session = i;
                }
                return session == -1 ? ActPeroid[0] : ActPeroid[session];
            }
        }

        /// <summary>
        /// Returns the stored array itself. A Limit repeat puts 8, which DayOfWeek names as every
        /// day, in the first slot.
        /// </summary>
        public byte[] OpenDay
        {
            get { return WeekDay; }
        }

        /// <summary>
        /// For Times conditions, Conditions[0] is the Form, Conditions[1] the counter index and
        /// Conditions[2] the target.
        /// </summary>
        public uint FormType
        {
            get { return Data.Conditions[0]; }
        }
        public uint FormID
        {
            get { return Data.Conditions[1]; }
        }
        /// <summary>
        /// Target for progress. StaticSign needs 1, DynamicSign needs Conditions[1] and
        /// DungeonCount needs Conditions[2]. Times needs Conditions[2] for byte counters but 1 for
        /// word or dword counters, because their NowTime is already a 0 or 1 threshold result.
        /// Other condition types give 0.
        /// </summary>
        public uint MaxTime
        {
            get
            {
                switch (Data.ConditionType)
                {
                    case 1:     //StaticSign
                        return 1;
                    case 2:     //DynamicSign
                        return Data.Conditions[1];
                    case 16:    //Times
                        if(Data.Conditions[0] > 1)
                            return 1;
                        return Data.Conditions[2];
                    case 27:    //DungeonCount
                        return Data.Conditions[2];
                }
                return 0;
            }
        }

        /// <summary>
        /// Current progress, on the same scale as MaxTime. Byte counters are capped at the target,
        /// so a target of 5 with 7 stored gives 5. Word and dword counters give 1 once the stored
        /// value reaches Conditions[2], so a threshold of 1000 with 1200 stored gives 1. A counter
        /// missing from its dictionary gives 0.
        /// </summary>
        public uint NowTime
        {
            get
            {
                switch (Data.ConditionType)
                {
                    case (int)ConditionType.StaticSign:
                        // The flag's bool becomes 1 or 0.
                        return Convert.ToUInt32(Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)Data.Conditions[0]));
                    case (int)ConditionType.DynamicSign:
                        return Singleton<GPlayerData>.Inst.GetDynamicFlag((ushort)Data.Conditions[0]).Status;
                    case (int)ConditionType.Times:
                        // The index is cut to a byte, the same way GetEventSign collects FormID.
                        byte idx = (byte)Data.Conditions[1];
                        uint val = Data.Conditions[2];
                        if (Data.Conditions[0] == (uint)Form.Byte)
                        {
                            if (Singleton<DailyEventSys>.Inst.ByteDictionary.ContainsKey(idx))
                            {
                                uint Now = Singleton<DailyEventSys>.Inst.ByteDictionary[idx];
                                if (Now > MaxTime)
                                    return MaxTime;
                                return Now;
                            }
                            return 0;
                        }
                        else if (Data.Conditions[0] == (uint)Form.Word)
                        {
                            if (Singleton<DailyEventSys>.Inst.WordDictionary.ContainsKey(idx))
                            {
                                uint Now = Singleton<DailyEventSys>.Inst.WordDictionary[idx];
                                if(Now >= val)
                                    return 1;
                                return 0;
                            }
                            return 0;
                        }
                        else if (Data.Conditions[0] == (uint)Form.Dword)
                        {
                            if (Singleton<DailyEventSys>.Inst.DwordDictionary.ContainsKey(idx))
                            {
                                uint Now = Singleton<DailyEventSys>.Inst.DwordDictionary[idx];
                                if (Now >= val)
                                    return 1;
                                return 0;
                            }
                            return 0;
                        }
                        return 0;
                    case (int)ConditionType.DungeonCount:
                        return MonoSingleton<DungeonSys>.Inst.GetDungeonTodayTime(Data.Conditions[0]);
                }
                return 0;
            }
        }

        /// <summary>
        /// A set Sign flag counts as complete whatever the progress. SendMissionComplete reports
        /// the missions complete by progress whose flag is still unset.
        /// </summary>
        public bool isComplete
        {
            get
            {
                if (Singleton<GPlayerData>.Inst.CheckFlagAy(Data.Sign))
                    return true;

                return (NowTime >= MaxTime);
            }
        }

        /// <summary>
        /// Over means the end of every period has passed today, so a timed mission before its first
        /// period is not over. All-day missions are never over.
        /// </summary>
        public bool isOver
        {
            get
            {
                if (isAllDay)
                    return false;

                DateTime tableTime = Singleton<GData>.Inst.ServerDateTime;
                for (int i = 0; i < ActPeroid.Count; ++i)
                {
                    sTimePeriod period = ActPeroid[i];
                    DateTime end = new DateTime(tableTime.Year, tableTime.Month, tableTime.Day, period.EndHour, period.EndMinute, 0);
                    if (DateTime.Compare(tableTime, end) <= 0)
                        return false;
                }

                return true;
            }
        }

        public byte Movement
        {
            get { return Data.Movement; }
        }

        public ushort MovementID
        {
            get { return Data.MovementID; }
        }

        public byte Parameter
        {
            get { return Data.Parameter; }
        }
    }

    /// <summary>
    /// Open-day codes of an activity (sActivityTime.OpenDay): 1..6 are Monday..Saturday, 7 the
    /// weekend, 8 every day (what a Limit repeat sets); 0 is an unused slot.
    /// </summary>
    public enum DayOfWeek : byte
    {
        Monday    = 1,
        Tuesday   = 2,
        Wednesday = 3,
        Thursday  = 4,
        Friday    = 5,
        Saturday  = 6,
        Weekend   = 7,
        Everyday  = 8,
    }

    public enum DayMissionType : byte
    {
        Daily   = 1,
        Suggest = 2,
        Week    = 10,
        Month   = 20
    }

    /// <summary>
    /// Counter width a Times condition reads; it selects the byte, word or dword dictionary and
    /// request.
    /// </summary>
    public enum Form : uint
    {
        Byte  = 1,
        Word  = 2,
        Dword = 3,
    }

    public enum MissionType : int
    {
        Day   = 0,
        Week  = 1,
        Month = 2,
        /// <summary>
        /// Count equals the number of mission kinds listed above it.
        /// </summary>
        Count = 3,
    }
}
