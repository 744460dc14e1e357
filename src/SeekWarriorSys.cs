/*
 * Runs the client side of hero recruiting: it sends recruit and fame-item requests over GSocket,
 * caches per-area seek and fame counters fetched through RoleCountSys, and turns seek counts into
 * bonus and remaining-count values for UI073_SeekWarrior. Area numbers run from 1 to MAX_AREA and
 * index the area arrays at area - 1, while curArea falls back to GetDefaultArea until an area is
 * stored. A recruit request sets isSeeking, and further requests are refused until ShowRewardRes
 * or the consume callback clears it. Recruit table entries from GData are filtered per area and
 * sorted into three rarity lists held in mSeekWarriorListAy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 招募英雄系統
/// </summary>
public class SeekWarriorSys : Singleton<SeekWarriorSys> {

    #region 巨集定義

    /// <summary>
    /// ITEM_SEEKWARRIOR_TEN is also used as the count limit in CheckCanFamouspay and as the cycle
    /// length in GetPreferSeekCount.
    /// </summary>
    public const int ITEM_SEEKWARRIOR = 1; //1次招募令
    public const int ITEM_SEEKWARRIOR_TEN = 10; //10次招募令
    public const ushort ITEM_ID_SEEKWARRIOR = 6451; //招募令ID
    public const ushort ITEM_ID_MONEY = 1; //金錢ID
    public const ushort ITEM_BATTLESCORE = 17; //戰場積分ID
    public const int ITEM_ID_WARRIOR = 15; //善於物品ID
    public const byte MAX_AREA = 5; //地區最大值
    public const byte MAX_SEEKCOUNT_LV = 25; //小鎮搜索數量最大等級
    public const byte MAX_FAMOUS_ITEM = 3; //揚名物品最大數量
    public const byte MAX_FAMOUS_LV = 10; //揚名經驗最大等級
    public const byte MAX_FAMOUS_COUNT = 20; //揚名數量最大等級
    /// <summary>
    /// The fame item for an area is this base plus the area number, so area 3 uses item 6333.
    /// </summary>
    public const ushort FAMOUS_ID_FROM_ITEM = 6330; //揚名物品使用ID基底
    public const ushort PRIZE_ID_FROM_ITEM = 37; //揚名物品使用返還ID
    public const ushort PRIZE_ID_FROM_MONEY = 38; //返還金錢
    public const byte AREA_DEFAULT = 0;     //初始進入地區
    public const byte DALLY_SEEK_COUNT_ID = 2; //每日搜尋次數計數器ID
    public const byte DALLY_MONEY_SEEK_COUNT_ID = 117; //每日金錢搜尋次數計數器ID
    /// <summary>
    /// Seek counter IDs for areas 1 to 5 in order; SetAreaSeekCountID maps an area number onto one
    /// of them.
    /// </summary>
    public const byte AREA_1_SEEK_COUNT_ID = 110; //地區1搜尋等級數計數器ID
    public const byte AREA_2_SEEK_COUNT_ID = 111; //地區2搜尋等級數計數器ID
    public const byte AREA_3_SEEK_COUNT_ID = 112; //地區3搜尋等級數計數器ID
    public const byte AREA_4_SEEK_COUNT_ID = 113; //地區4搜尋等級數計數器ID
    public const byte AREA_5_SEEK_COUNT_ID = 114; //地區5搜尋等級數計數器ID
    /// <summary>
    /// Fame counter IDs for areas 1 to 5; they are requested through Send_RoleWordCountInfo rather
    /// than Send_RoleCountInfo.
    /// </summary>
    public const byte AREA_1_FAMOUS_LV_ID = 31; //城鎮1揚名等級
    public const byte AREA_2_FAMOUS_LV_ID = 32; //城鎮2揚名等級
    public const byte AREA_3_FAMOUS_LV_ID = 33; //城鎮3揚名等級
    public const byte AREA_4_FAMOUS_LV_ID = 34; //城鎮4揚名等級
    public const byte AREA_5_FAMOUS_LV_ID = 35; //城鎮5揚名等級
    /// <summary>
    /// GetMoneySeekCountText reads these two flags together to choose between first offer, second
    /// offer and offer ended.
    /// </summary>
    public const ushort FLAG_FIRST_SALE = 74; //第一次金錢優惠招募1+1
    public const ushort FLAG_SECOND_SALE = 75; //第二次金錢優惠招募2+2
    public const ushort DALLY_FLAG_SEEK_HINT = 1008; //每日提示
    #endregion
    #region 列舉

    /// <summary>
    /// 購買類型
    /// </summary>
    public enum ESeekWarrior_BuyKind : byte
    {
        /// <summary>
        /// Order matters: SendSeekWarrior treats every value up to SEEK_TEN as an item-based
        /// recruit and every higher value as a money-based one.
        /// </summary>
        SEEK_ONE = 0,       //搜尋1次
        SEEK_TEN = 1,       //搜尋10次
        MONEY_ONE = 2,      //金錢搜尋1次
        MONEY_TEN = 3,      //金錢搜尋10次
    }


    /// <summary>
    /// 招募英雄介面分類
    /// </summary>
    public enum ESeekWarrior_Town : byte
    {
        Info = 0,			// 招募資訊
        Warrior,			// 招募英雄
        Famous,				// 揚名
    }



    #endregion

    #region 變數

    /// <summary>
    /// 招募UI
    /// </summary>
    public UI073_SeekWarrior SeekWarriorUI = null;

    /// <summary>
    /// 抽獎是否結束
    /// </summary>
    public bool isSeeking;

    /// <summary>
    /// 儲存當前購買類型
    /// </summary>
    public SeekWarriorSys.ESeekWarrior_BuyKind nowBuyKind;

    /// <summary>
    /// 考慮初次使用，讓玩家選擇一個陌生而沒練度的地區
    /// </summary>
    public bool firstOpen = false;
    #endregion

    #region 其他
    /// <summary>
    /// 抽搜到的獎勵
    /// </summary>
    public List<sPrizeReward> mPrizeRwardList = new List<sPrizeReward>();

    /// <summary>
    /// usetype分類特定招募令
    /// </summary>
    public List<sSeekWarrior>[] mSeekWarriorListAy = new List<sSeekWarrior>[3];

    /// <summary>
    /// 篩選後搜索招募令
    /// </summary>
    public List<sSeekWarrior> selAreaDataList = new List<sSeekWarrior>();

    /// <summary>
    /// 招募令資料
    /// </summary>
    public sSeekWarrior[] sSeekWarriorAy = new sSeekWarrior[MAX_FAMOUS_COUNT];

    /// <summary>
    /// 揚名物品資訊 from bag
    /// </summary>
    public sSaveItem famousInfo = new sSaveItem();

    /// <summary>
    /// 每日搜尋次數
    /// </summary>
    public sRoleCountInfo dallySeekCountAy = new sRoleCountInfo();

    /// <summary>
    /// 每日金錢搜尋次數
    /// </summary>
    public sRoleCountInfo dallyMoneySeekCountAy = new sRoleCountInfo();

    /// <summary>
    /// 各地區小鎮搜尋次數
    /// </summary>
    public sRoleCountInfo[] areaSeekCountAy = new sRoleCountInfo[SeekWarriorSys.MAX_AREA];

    /// <summary>
    /// 各地區小鎮揚名
    /// </summary>
    public sRoleWordCountInfo[] areaFamousCountAy = new sRoleWordCountInfo[SeekWarriorSys.MAX_AREA];
    /// <summary>
    /// 選擇地區
    /// </summary>
    public byte selArea = 1;

    /// <summary>
    /// 地區
    /// </summary>
    public byte curArea {
        // _curArea is a byte, so this check only catches 0; while it is 0, each read asks
        // GetDefaultArea again, so the result follows the current unlock flags.
        get
        {
            if (_curArea <= 0) {
                return (byte)GetDefaultArea();
            }
            else {
                return _curArea;
            }
        }
        set {
            _curArea = value;
        }
    }
    /// <summary>
    /// Starts at AREA_DEFAULT (0), which makes curArea fall back to GetDefaultArea until a value is
    /// assigned.
    /// </summary>
    private byte _curArea = SeekWarriorSys.AREA_DEFAULT;
    #endregion

    #region 方法

    /// <summary>
    /// 設置顯示的數量
    /// </summary>
    public void RefreshNumText()
    {
        // The UI component is looked up once and cached in SeekWarriorUI; later calls reuse that
        // reference.
        if (SeekWarriorUI == null)
        {
            SeekWarriorUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.SeekWarrior) as UI073_SeekWarrior;
        }
        SeekWarriorUI.lblItemNum.text = GetSeekWarriorItemNum().ToString();
        SeekWarriorUI.lblGoldMoneyNum.text = Singleton<GPlayerData>.Inst.GoldMoney.ToString();
    }

    /// <summary>
    /// 物品揚名
    /// </summary>
    public void ShowFamousPay()
    {
        // Item ID is the fame base plus the area, so area 2 uses item 6332.
        ushort item = (ushort)(SeekWarriorSys.FAMOUS_ID_FROM_ITEM + curArea);
        ushort addExp = Singleton<SeekWarriorSys>.Inst.GetFamousExpInfo(curArea)[0].Now;
        ushort num = GFunction.GetBagItemTotalNum(item);
        // With none in the bag nothing happens, and exactly one is spent at once without a prompt.
        // With more, a message box is opened with 1 and the bag count and DoFamousPay as its
        // callback.
        if (num <= 0)
        {
            return;
        }
        else if (num == 1) //一個物品不顯示數量條直接給
        {
            this.DoFamousPay(null, num);
        }
        else
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20172), GText.Get(20174), 1, num, GFunction.GetBagItemTotalNum(item), null, DoFamousPay);
        }
    }

    /// <summary>
    /// 使用揚名物品
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="Num"></param>
    public void DoFamousPay(GameObject Obj,int Num)
    {
        // The item is recomputed from curArea at send time, so it matches the area current when
        // the prompt is confirmed. Obj is not read.
        ushort item = (ushort)(SeekWarriorSys.FAMOUS_ID_FROM_ITEM + curArea);
        
        // Item ID and then count are pushed into TPacket in this order before SendMsg sends them.
        TPacket.PushWord(item);
        TPacket.PushWord((ushort)Num);
        GSocket.SendMsg(MSG_C_W.SeekWarror, MSG_W_C.B_SeekWarrior_FamousPay, true, null);
    }

    /// <summary>
    /// 顯示招募限制訊息
    /// </summary>
    public void ShowSeekAreaMessage()
    {
        // Only a locked selected area shows a message; area 1 never gets here because
        // CheckCurAreaFlag always returns true for it.
        if (CheckCurAreaFlag() == false)
        {
            switch (Singleton<SeekWarriorSys>.Inst.selArea)
            {
                case 1:
                    break;
                case 2:
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(20870));
                    break;
                case 3:
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(20871));
                    break;
                case 4:
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(20872));
                    break;
                case 5:
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(20873));
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 檢查是否可以使用,取道具返回條件物件
    /// </summary>
    /// <param name="curTownLV"></param>
    /// <returns></returns>
    public bool CheckCanFamouspay(ushort curTownLV)
    {
        ushort item = (ushort)(SeekWarriorSys.FAMOUS_ID_FROM_ITEM + curArea);
        sGrowItem growItem = Singleton<GData>.Inst.GetGrowItem((byte)curTownLV);
        // The result starts true and is cleared by either check, so both must pass.
        bool reslut = true;

        if (GFunction.GetBagItemTotalNum(item) <= 0)
        {
            reslut = false;
        }
        // A town level of 10 or more blocks fame item use even when the bag holds the item.
        if (curTownLV >= SeekWarriorSys.ITEM_SEEKWARRIOR_TEN)//太多那要讓玩家知道吧
        {
            reslut = false;
        }

        return reslut;
    }

    /// <summary>
    /// [協定]發送招募英雄計數器
    /// Kind:發送的地區編號(全部：1~5)
    /// </summary>
    public void Send_SeekCountInfo(SeekWarriorSys.ESeekWarrior_BuyKind buyKind)
    {
        // The daily item counter is the default; both money kinds switch to the daily money
        // counter.
        byte countID = SeekWarriorSys.DALLY_SEEK_COUNT_ID;
        if (buyKind == SeekWarriorSys.ESeekWarrior_BuyKind.MONEY_ONE || buyKind == SeekWarriorSys.ESeekWarrior_BuyKind.MONEY_TEN)
        {
            countID = DALLY_MONEY_SEEK_COUNT_ID;
        }        

        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(countID, delegate(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
        {
            // Each daily counter present in the reply is updated on its own, so a reply with only
            // one ID leaves the other cached value as it was; success is not checked.
            if (infoAy.ContainsKey(SeekWarriorSys.DALLY_SEEK_COUNT_ID))
            {
                dallySeekCountAy = infoAy[SeekWarriorSys.DALLY_SEEK_COUNT_ID];
            }
            if (infoAy.ContainsKey(DALLY_MONEY_SEEK_COUNT_ID))
            {
                dallyMoneySeekCountAy = infoAy[DALLY_MONEY_SEEK_COUNT_ID];
            }
            if (SeekWarriorUI == null)
            {
                SeekWarriorUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.SeekWarrior) as UI073_SeekWarrior;
            }
            // The money sale label is rewritten from the money counter whichever counter was
            // requested.
            SeekWarriorUI.lblMoney_One_SaleCount.text = SeekWarriorUI.SetMoneySeekCount(dallyMoneySeekCountAy.Now).ToString();
        });
    }

    /// <summary>
    /// [協定]發送地區等級資訊計數器
    /// Area:發送的地區編號(全部：1~5)
    /// </summary>
    public void Send_AreaLVInfo(byte area)
    {
        // Locked areas send nothing, so their areaSeekCountAy entry keeps its previous value.
        if (CheckAreaFlag(area) == false)
        {
            return;
        }
        byte countID = SetAreaSeekCountID(area);
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(countID, delegate(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
        {
            // The reply is read under the same counter ID that was requested and is stored at
            // index area - 1.
            this.SetAreaLVInfo(area, infoAy[countID]);
        });
    }

    /// <summary>
    /// [協定]發送地區揚名資訊字數計數器
    /// Kind:發送的地區揚名編號(全部：1~5)
    /// </summary>
    public void Send_AreaFamousExpInfo(byte area, bool showFamousinfo)
    {
        // Unlike Send_AreaLVInfo, there is no unlock check here; any area is requested.
        byte countID = SetAreaFamousID(area);
        Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(countID, delegate(bool success, Dictionary<byte, sRoleWordCountInfo> infoAy)
        {
            this.SetFamousExpInfo(area, infoAy[countID]);
            if (SeekWarriorUI == null)
            {
                SeekWarriorUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.SeekWarrior) as UI073_SeekWarrior;
            }
            // After the fame counter is stored, the town fame panel is refreshed, with
            // showFamousinfo passed on as given.
            SeekWarriorUI.ShowTownFamousInfo(area,showFamousinfo);
        });
    }

/// <summary>
/// 設置總數搜索加成
/// </summary>
/// <param name="totalSeekCount">地區總搜尋次數</param>
/// <returns></returns>
    public byte SetTotalSeekAdd(byte totalSeekCount)
    {
        // Bonus per band of ten seeks: index 0 for under 10, and up to index 10 for 100 or more.
        byte[] totalSeekAdd = new byte[] { 0, 1, 2, 3, 4, 5, 8 , 10, 12, 15, 25 };

        if (totalSeekCount < 10) 
        {
            return totalSeekAdd[0];
        }
        else if (totalSeekCount >= 100)
        {
            return totalSeekAdd[10];
        }
        else
        {
            // The loop finds the first multiple of ten above the count and returns the band below
            // it. For 25 it matches 25 < 30 at i = 3 and returns index 2 (value 2); for 99 it
            // returns index 9 (value 15).
            for (int i = 0; i < totalSeekAdd.Length; i++)
            {
                if (totalSeekCount < (i * 10))
                {
                    return totalSeekAdd[i-1];
                }
            }
        }
        return totalSeekAdd[0];
    }

    /// <summary>
    /// 設置偏好搜索加成
    /// </summary>
    /// <param name="totalSeekCount">地區總搜尋次數</param>
    /// <returns></returns>
    public ushort SetPreferSeekCountAdd(byte totalSeekCount)
    {
        byte[] preferSeekAdd = new byte[] { 1, 2, 3, 4, 5, 8, 10, 12, 25 ,25};

        if (totalSeekCount <= 0)
        {
            return preferSeekAdd[0];
        }
        else
        {
            // The index is count / 10, capped at 9: 0 gives 1, 35 gives index 3 (value 4), and 90
            // or more gives 25.
            ushort temp =(ushort)(totalSeekCount / 10);
            if (temp >= 9)
            {
                temp = 9;
            }
            return preferSeekAdd[temp];
        }
    }

    /// <summary>
    /// 總等級
    /// </summary>
    /// <returns></returns>
    public ushort GetTotalAdd()
    {
        ushort famousTotalLV = Singleton<SeekWarriorSys>.Inst.GetFamousLVInfo(curArea)[0].Now;
        byte totalLV = (byte)(famousTotalLV + 1);
        if (famousTotalLV >= SeekWarriorSys.MAX_FAMOUS_LV)
        {
            famousTotalLV = SeekWarriorSys.MAX_FAMOUS_LV;
        }
        float addLV = 0;
        if (famousTotalLV < SeekWarriorSys.MAX_FAMOUS_LV)
        {
            addLV = (float)(famousTotalLV + 1);
        }
        else 
        {
            addLV = 10;
        }
        ushort TotalAdd = 0;

        // The result is the current area's fame counter Now, clamped to MAX_FAMOUS_LV; TotalAdd is
        // 0, so a Now of 14 returns 10 and a Now of 7 returns 7.
        famousTotalLV = Singleton<SeekWarriorSys>.Inst.GetFamousExpInfo(curArea)[0].Now;
        if (famousTotalLV >= SeekWarriorSys.MAX_FAMOUS_LV)
        {
            famousTotalLV = SeekWarriorSys.MAX_FAMOUS_LV;
        }

        ushort addNum = (ushort)(famousTotalLV);
        ushort sumAdd = (ushort)(TotalAdd + addNum);
        return sumAdd;
    }

    /// <summary>
    /// 設置每日偏好搜索最大計數
    /// </summary>
    /// <param name="totalSeekCount">地區總搜尋次數</param>
    /// <returns></returns>
    public ushort GetPreferSeekCount(byte totalSeekCount)
    {
        // Seeks left until the next multiple of ten: 0 gives 10, 23 gives 7, 30 and 100 give 10,
        // and anything above 100 gives 0.
        if (totalSeekCount <= 0)
        {
            return SeekWarriorSys.ITEM_SEEKWARRIOR_TEN;
        }
        else if (totalSeekCount > 100)
        {
            return 0;
        }

        return (ushort)(SeekWarriorSys.ITEM_SEEKWARRIOR_TEN - totalSeekCount % SeekWarriorSys.ITEM_SEEKWARRIOR_TEN);
    }

    /// <summary>
    /// 設置地區相對應搜索小鎮次數計數器ID，再把資訊傳到查詢到的資訊中
    /// </summary>
    /// <param name="area">地區</param>
    /// <returns>搜索計數器ID</returns>
    private byte SetAreaSeekCountID(byte area)
    {
        // Areas 1 to 5 map to counter IDs 110 to 114; any other value returns 0.
        switch (area)
        {
            case 1:
                return SeekWarriorSys.AREA_1_SEEK_COUNT_ID;
            case 2:
                return SeekWarriorSys.AREA_2_SEEK_COUNT_ID;
            case 3:
                return SeekWarriorSys.AREA_3_SEEK_COUNT_ID;
            case 4:
                return SeekWarriorSys.AREA_4_SEEK_COUNT_ID;
            case 5:
                return SeekWarriorSys.AREA_5_SEEK_COUNT_ID;
            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// 設置地區相對應搜索小鎮揚名計數器ID，再把資訊傳到查詢到的資訊中
    /// </summary>
    /// <param name="area">地區</param>
    /// <returns>搜索計數器ID</returns>
    private byte SetAreaFamousID(byte area)
    {
        // Areas 1 to 5 map to fame counter IDs 31 to 35; any other value returns 0.
        switch (area)
        {
            case 1:
                return SeekWarriorSys.AREA_1_FAMOUS_LV_ID;
            case 2:
                return SeekWarriorSys.AREA_2_FAMOUS_LV_ID;
            case 3:
                return SeekWarriorSys.AREA_3_FAMOUS_LV_ID;
            case 4:
                return SeekWarriorSys.AREA_4_FAMOUS_LV_ID;
            case 5:
                return SeekWarriorSys.AREA_5_FAMOUS_LV_ID;
            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// 設置各地區的搜索等級
    /// </summary>
    /// <param name="area">地區</param>
    /// <param name="info">搜索計數器資訊</param>
    private void SetAreaLVInfo(byte area,sRoleCountInfo info)
    {
        // Area is 1-based, so area 1 is stored at index 0, and only 1 to MAX_AREA fits the array.
        areaSeekCountAy[area - 1] = info;
    }

    /// <summary>
    /// 設置各地區的揚名-資訊
    /// </summary>
    /// <param name="area">地區</param>
    /// <param name="info">資訊</param>
    private void SetFamousExpInfo(byte area, sRoleWordCountInfo info)
    {
        // Same 1-based mapping as SetAreaLVInfo, into the fame counter array.
        areaFamousCountAy[area - 1] = info;
    }

    /// <summary>
    /// 顯示招募英雄結果
    /// </summary>
    public void ShowRewardRes( sPrizeReward[] prizeAy){
        // The UI is looked up fresh instead of through SeekWarriorUI. prizeAy[0] is read below, so
        // the array must hold at least one prize.
        UI073_SeekWarrior UI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.SeekWarrior) as UI073_SeekWarrior;
        UI.SetPrizeRwardData(prizeAy);
        UI.prizeHint = UI.GetPrizeHint(prizeAy);

        // 非必出結果 20%機率顯示突發事件
        if (prizeAy.Length <=2 && prizeAy[0].ItemID != SeekWarriorSys.ITEM_ID_WARRIOR)
        {
            // With int bounds the upper limit is excluded, so rand is 1 to 100 and values up to 20
            // give a 20-in-100 chance of the sudden event screen.
            int rand = UnityEngine.Random.Range(1, 101);
            if (rand <= 20)
            {
                UI.OpenSuddenEventUI();
            }
            else
            {
                UI.OpenRwardUI(UI.prizeHint, 20109); //顯示結果頁面
            }
        }
        else
        {
            UI.OpenRwardUI(UI.prizeHint, 20109); //顯示結果頁面
        }
        // Clearing isSeeking here is what lets SendSeekWarrior accept the next item-based recruit.
        Singleton<SeekWarriorSys>.Inst.isSeeking = false;
    } 

    /// <summary>
    /// 檢查招募令數量
    /// </summary>
    /// <returns></returns>
    public ushort GetSeekWarriorItemNum()
    {
        // Bag count of recruit tokens; GetSeekDot lights the button only when this is at least 1.
        return GFunction.GetBagItemTotalNum(ITEM_ID_SEEKWARRIOR);
    }

    /// <summary>
    /// 檢查招募令數量是否可以讓按鈕亮起
    /// </summary>
    /// <returns></returns>
    public bool GetSeekDot()
    {
        if (GetSeekWarriorItemNum() < 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 取得所有招募令資料
    /// </summary>
    /// <returns></returns>
    public sSeekWarrior[] GetAllSeekWarriorData()
    {
        // The array has count + 1 slots and is filled for indices 0 to count inclusive, so a count
        // of 20 gives 21 entries.
        sSeekWarrior[] allData = new sSeekWarrior[Singleton<GData>.Inst.GetSeekWarriorDataCount() + 1];

        for (ushort t = 0; t < allData.Length; t++)
        {
            allData[t] = Singleton<GData>.Inst.GetSeekWarriorData(t);
        }
        return allData;
    }


    /// <summary>
    /// 地區是否已開啟過
    /// </summary>
    /// <returns></returns>
    public bool HasOpenedArea()
    {
        // selAreaDataList is rebuilt on each call and then read at selArea - 1, so the area
        // entries must appear in table order by area number.
        GetSelAreaData();
        bool flag = GUtil.GetFlag(selAreaDataList[selArea-1].Parm,1);
        return flag;
    }

    /// <summary>
    /// 去除非該地區及英雄資料
    /// </summary>
    public void GetSelAreaData()
    {
        selAreaDataList.Clear();

        sSeekWarrior[] allData = GetAllSeekWarriorData();

        for (int i = 0; i < allData.Length; i++)
        {
            // Entries with ID 0 are dropped, and so are entries tied to a hero; only area entries
            // remain.
            if (allData[i].ID > 0 && allData[i].WarriorID == 0)
            {
                selAreaDataList.Add(allData[i]);
            }
        }
    }

    /// <summary>
    /// 取得招募令職業資料
    /// </summary>
    /// <param name="ColorLV"></param>
    /// <returns></returns>
    public sSeekWarrior[] GetSeekWarriorInfoAy(int ColorLV)
    {
        // ColorLV 0 to 2 selects a rarity list. GetSeekWarriorInfoToListAy must have run first,
        // because the list slots are null until then.
        sSeekWarrior[] seekInfoAy = Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[ColorLV].ToArray();
        return seekInfoAy;
    }

    /// <summary>
    /// 取得招募令職業清單
    /// </summary>
    /// <returns></returns>
    public List<sSeekWarrior>[] GetSeekWarriorInfoToListAy(byte area)
    {
        // Existing lists are cleared rather than replaced, so references taken from an earlier
        // call see the new contents.
        for (int i = 0; i < mSeekWarriorListAy.Length; i++)
        {
            if (mSeekWarriorListAy[i] != null)
            {
                mSeekWarriorListAy[i].Clear();
            }
            else
            {
                mSeekWarriorListAy[i] = new List<sSeekWarrior>();
            }
        }
        List<sSeekWarrior> tempDataList = new List<sSeekWarrior>();
        tempDataList.Clear();

       sSeekWarrior[] allData = GetAllSeekWarriorData();
       for (int Tem = 0; Tem < allData.Length; Tem++)
       {
           if (allData[Tem].Kind == area)
           {
               tempDataList.Add(allData[Tem]);
           }
       }

       for (int i = 0; i < tempDataList.Count; i++)
       {
           // Rarity 1 to 3 goes into list rarity - 1, so rarity 2 lands in list 1; rarity 0 or
           // above 3 is skipped.
           byte wLV = Singleton<GData>.Inst.GetWarriorData(tempDataList[i].WarriorID).Rarity;
           if (wLV == 0 || wLV > 3) // 超過4星不讓存在
           {
               continue;
           }
           for (int j = 0; j < mSeekWarriorListAy.Length; j++)
           {
               if ((wLV - 1) == j)
               {
                   mSeekWarriorListAy[j].Add(tempDataList[i]);                   
               }
           }
       }
        // The shared field array itself is returned, not a copy.
        return mSeekWarriorListAy;
    }

    /// <summary>
    /// 搜索等級資訊
    /// </summary>
    /// <returns></returns>
    public sRoleCountInfo[] GetFamousLVInfo(byte area)
    {

        // The byte is promoted to int, so area 0 gives -1 and falls back to index 0. The value is
        // read from areaSeekCountAy.
        sRoleCountInfo[] FamousExpInfo = new sRoleCountInfo[1];
        if (area-1 < 0)
        {
            FamousExpInfo[0] = areaSeekCountAy[0];
        }
        else
        {
            FamousExpInfo[0] = areaSeekCountAy[area-1];
        }

        return FamousExpInfo;
    }

    /// <summary>
    /// 揚名資訊
    /// </summary>
    /// <returns></returns>
    public sRoleWordCountInfo[] GetFamousExpInfo(byte area)
    {
        // Same fallback as GetFamousLVInfo, reading from the fame counter array.
        sRoleWordCountInfo[] FamousExpInfo = new sRoleWordCountInfo[1];
        if (area - 1 < 0)
        {
            FamousExpInfo[0] = areaFamousCountAy[0];
        }
        else
        {
            FamousExpInfo[0] = areaFamousCountAy[area - 1];
        }

        return FamousExpInfo;
    }

    /// <summary>
    /// 地區是否已開啟
    /// </summary>
    /// <returns></returns>
    public bool CheckCurAreaFlag()
    {
        ushort flag = Singleton<GData>.Inst.GetSeekWarriorFlag(selArea);

        // Area 1 returns true without looking at its flag.
        if (selArea == 1)//第一區一定可選，防止沒開啟就無法選地區
        {
            return true;
        }
        return Singleton<GPlayerData>.Inst.CheckFlagAy(flag);
    }

    /// <summary>
    /// 檢查是否顯示該地區
    /// </summary>
    /// <param name="area"></param>
    /// <returns></returns>
    public bool CheckAreaFlag(byte area)
    {
        ushort flag = Singleton<GData>.Inst.GetSeekWarriorFlag(area);

        // Area 1 returns true without looking at its flag; other areas depend on the player flag
        // from GData.
        if (area == 1)//第一區一定可選，防止沒開啟就無法選地區
        {
            return true;
        }
        return Singleton<GPlayerData>.Inst.CheckFlagAy(flag);
    }

    /// <summary>
    /// 取得系統預設顯示地區
    /// </summary>
    /// <returns></returns>
    public int GetDefaultArea()
    {
        // Scans areas 2 to MAX_AREA and returns the one before the first locked area. With 2 and 3
        // unlocked and 4 locked it returns 3; if area 2 is locked, or if every area is unlocked,
        // it returns 1.
        for (byte i = 2; i <= SeekWarriorSys.MAX_AREA; i++)
        {
            ushort flag = Singleton<GData>.Inst.GetSeekWarriorFlag(i);

            if (Singleton<GPlayerData>.Inst.CheckFlagAy(flag) == false)
            {
                return i - 1;
            }
        }
        return 1;
    }

    /// <summary>
    /// 獲取金錢搜尋次數
    /// </summary>
    /// <returns></returns>
    public string GetMoneySeekCountText()
    {
        // No flag gives the first-offer text, the first flag alone gives the second-offer text,
        // and both flags give the ended text.
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(FLAG_FIRST_SALE))
        {
            if (Singleton<GPlayerData>.Inst.CheckFlagAy(FLAG_SECOND_SALE))
            {
                return GText.Get(38155);//優惠結束
            }
            else
            {
                return GText.Get(20092);//優惠2次機會
            }
        }
        return GText.Get(20091);//優惠第一次
    }

    /// <summary>
    /// 買幾次就回傳相對應條件物件
    /// </summary>
    /// <param name="buyKind"></param>
    /// <returns></returns>
    public EUISell GetConsume(byte buyKind)
    {
        // Only MONEY_ONE maps to the single purchase; every other value, MONEY_TEN included, maps
        // to the ten purchase.
        if (buyKind == (byte)ESeekWarrior_BuyKind.MONEY_ONE)
        {
            return EUISell.SeekWarriorOne;
        }
        else
        {
            return EUISell.SeekWarriorTen;
        }
    }

    /// <summary>
    /// 發送協定
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="buyKind"></param>
    public void SendSeekWarrior(byte kind, byte buyKind)
    {
        // nowBuyKind is stored before the busy check, so a refused request still overwrites it.
        nowBuyKind = (ESeekWarrior_BuyKind)buyKind;
        
        if (isSeeking)
        {
            if (!Singleton<GMessage>.IsExist)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(28007));
            }
            return;
        }
        // Set before anything is sent, so repeated clicks are refused until the result or the
        // consume callback clears it.
        isSeeking = true;

        // Kinds 0 and 1 spend recruit tokens and are sent directly; the result path later clears
        // isSeeking.
        if (buyKind <= (byte)ESeekWarrior_BuyKind.SEEK_TEN)            // 使用招募令
        {
            TPacket.PushByte(kind);
            TPacket.PushByte(buyKind);
            GSocket.SendMsg(MSG_C_W.SeekWarror, MSG_W_C.B_SeekWarrior_UseItem, true, null); 
        }
        else
        {
            TPacket.PushByte(kind);
            TPacket.PushByte(buyKind);
            // For money kinds, the pushed bytes are moved to TPacket.TempBuf and passed to
            // UIConsumeSys with the purchase kind from GetConsume.
            TPacket.SendBufToTemp();
            // 需要檢查物品或寶物
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(GetConsume(buyKind), TPacket.TempBuf, delegate(bool success, EUISell id)
            {
                // This callback clears isSeeking whether or not the consume succeeded.
                isSeeking = false;
            }, 0);
        }
    }

    #endregion

}
