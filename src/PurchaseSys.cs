/*
 * Builds the list of purchasable products and the staged first-purchase event data, and pushes
 * their state into the purchase screen, the first-purchase screen and the main screen. InitData
 * loads the enabled cash-flow rows for NowVersion, highest price first, unless they are already
 * loaded, and collects the small-month-card query ids. It then asks ActiveSys for the purchase
 * event. That callback records the event step and, when needed, chains a role time count query and
 * then a role count query. Only after those does it fill FirstpurchaseData, rebuild mResultDataDic
 * and mResultList, and set the main-screen button, because the month-card checks read the
 * dictionaries those queries fill. The Refresh methods rerun the same chain while the matching
 * screen is visible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MyIails;

/// <summary>
/// 購買系統 整體控制
/// </summary>
public class PurchaseSys : Singleton<PurchaseSys> {
    /// <summary>
    /// 月卡
    /// </summary>
    public enum eMonthCard : int {
        /// <summary> 大月卡 </summary>
        BigMonthCard = 1,
        /// <summary> 小月卡 </summary>
        SmallMonthCard = 2,
        /// <summary> Facebook折扣版小月卡 </summary>
        DiscountSmallMothCard,
    }
    /// <summary>
    /// Kind of a cash-flow row beyond the month cards (1 to 3, eMonthCard): the limited products
    /// bought one at a time.
    /// </summary>
    public enum ePurchaseKind : int {
        PayPerUse = 4,
    }
    /// <summary>
    /// Chosen by the callers of OpenPurchase and OpenFirstPurchase: NextPage pushes the screen as a
    /// new page through UGUIManager.NextPage, while OpenUI opens it through UGUIManager.OpenUI.
    /// </summary>
    public enum eOpenKind : int {
        NextPage = 0,
        OpenUI,
    }
    /// <summary> 版本類型 </summary>
    private enum eVersion : int {
        /// <summary> 不分 </summary>
        AnyVersion = 0,
        /// <summary> 安卓 </summary>
        Android,
        /// <summary> IOS </summary>
        IOS,
        /// <summary> IOS送審版本 </summary>
        IOSubmittal,
        /// <summary> HK送審 </summary>
        HKOther,
    }

    /// <summary>
    /// One display row of the purchase list, produced by Normal or IOSSubmital from a cash-flow row
    /// and stored both in mResultDataDic under Idx and in mResultList.
    /// </summary>
    public struct sPurchaseData {
        public ushort Idx;
        public ushort CashFlowIdx;
        public string Name;
        public string Info;
        public string PriceStr;
        public int Price;
        public ushort PicNo;
        public bool ActPurchaseFlag;
        /// <summary>
        /// Starts at None and gains MyCard, Alipay or NineCard through GFunction.AddComplexSelect
        /// for each matching display column of the cash-flow row that is nonzero.
        /// </summary>
        public eComplexSelect ComplexSelect;

        /// <summary>
        /// The bool argument is ignored. It exists only because a C# struct constructor needs a
        /// parameter here, and the constructor gives every field a defined empty value.
        /// </summary>
        public sPurchaseData(bool Flag) {
            this.Idx = 0;
            this.CashFlowIdx = 0;
            this.Name = string.Empty;
            this.Info = string.Empty;
            this.PriceStr = string.Empty;
            this.Price = 0;
            this.PicNo = 0;
            this.ActPurchaseFlag = false;
            this.ComplexSelect = eComplexSelect.None;
        }
    }
    
    /// <summary>
    /// One purchase tier of the first-purchase event, filled by InitFirstPurchaseData from one
    /// reward slot of the current step's prize.
    /// </summary>
    public struct sFirstPurchase {
        public ushort Idx;
        public string Info;
        public ushort PrizeID;
        public eComplexSelect ComplexSelect;

        public sFirstPurchase(bool Flag) {
            this.Idx = 0;
            this.Info = string.Empty;
            this.PrizeID = 0;
            this.ComplexSelect = eComplexSelect.None;
        }
    }

    /// <summary>
    /// The whole first-purchase screen state. FirstPurchaseAy holds MAX_PRIZE_NUM (4) tiers, one
    /// per reward slot from ActPrize_Start up to but excluding ActPrize_End.
    /// </summary>
    public struct sFirstPurchaseData {
        public string Title;
        public string RawImageName;
        public ushort WarriorIdx;
        public bool CanPurchase;
        public sFirstPurchase[] FirstPurchaseAy;

        public sFirstPurchaseData(bool Flag) {
            this.Title = string.Empty;
            this.RawImageName = string.Empty;
            this.WarriorIdx = 0;
            this.CanPurchase = false;
            // The size 4 matches slots 10 to 13, which InitFirstPurchaseData maps to positions 0
            // to 3 by subtracting ActPrize_Start.
            this.FirstPurchaseAy = new sFirstPurchase[MAX_PRIZE_NUM];
        }
    }

    /// <summary> 角色資訊查詢直方圖欄位 </summary>
    public const byte ROLE_COUNT_IDX = 0;
    /// <summary> 右手角色資訊查詢直方圖欄位 </summary>
    public const byte ROLE_TIME_COUNT_IDX = 1;
    /// <summary> 購買系統提示Title </summary>
    public const byte ACTPURCHASE_TEXT_IDX = 8;
    public const byte ONE_ROW_NUM = 2;
    public const string RAW_IMAGE_DEFAULT = "T_008";

    private const byte MAX_PRIZE_NUM = 4;
    private const byte MAX_NUM = 8;
    /// <summary> 購買活動號碼 </summary>
    private const byte PURCHASE_ACT_IDX = 17;
    /// <summary>
    /// Reward slots 10 to 13 of an act prize hold the first-purchase tiers, and ActPrize_End is
    /// exclusive. Slot 5, used separately, holds the title and the image.
    /// </summary>
    private const byte ActPrize_Start = 10;
    private const byte ActPrize_End = 14;
    
    /// <summary> 活動是否有開啟 </summary>
    public bool PurchaseActFlag;
    /// <summary>
    /// Created once and overwritten tier by tier. InitFirstPurchaseData writes only the slots whose
    /// prize id is nonzero.
    /// </summary>
    public sFirstPurchaseData FirstpurchaseData = new sFirstPurchaseData(true);
    public List<RewardSys.sRewardInfo[]> RewardInfoList = new List<RewardSys.sRewardInfo[]>();
    /// <summary>
    /// Set from GData by InitActData. When the event index is missing, TryGetValue leaves it at its
    /// default value.
    /// </summary>
    private sActData mActData;
    private sActPrize mNowActPrize;
    private eOpenKind mOpenKind;
    /// <summary> 現在執行到第幾段購買活動 </summary>
    private int mNowStep;
    /// <summary>
    /// Number of event stages, read from ValueAy[2] of the event data.
    /// </summary>
    private int mTotalPurchaseCount;
    /// <summary>
    /// Switches product texts and the month-card checks to their submittal variants. It is changed
    /// only through SetCashFlowData and reset by Clear.
    /// </summary>
    private bool mIOSSubmittal;
    /// <summary>
    /// Guards InitData so the cash-flow rows and query ids load only until Clear resets it.
    /// </summary>
    private bool mCashDataInit;
    /// <summary> 購買清單 </summary>
    private Dictionary<ushort, sCashFlowData> mCashFlowDataDic = new Dictionary<ushort, sCashFlowData>();
    /// <summary> 角色資訊查詢直方圖 </summary>
    private Dictionary<byte, sRoleCountInfo> mRoleCountDic = new Dictionary<byte, sRoleCountInfo>();
    /// <summary> 右手角色資訊查詢直方圖 </summary>
    private Dictionary<byte, sRoleTimeCountInfo> mRoleTimeCountDic = new Dictionary<byte, sRoleTimeCountInfo>();
    /// <summary> 結果資料 </summary>
    private Dictionary<ushort, sPurchaseData> mResultDataDic = new Dictionary<ushort, sPurchaseData>();
    /// <summary> 角色資訊查詢請求陣列 </summary>
    private List<byte> mRoleCountList = new List<byte>();
    /// <summary> 右手角色資訊查詢請求陣列 </summary>
    private List<byte> mRoleTimeCountList = new List<byte>();
    /// <summary> 結果資料 </summary>
    private List<sPurchaseData> mResultList = new List<sPurchaseData>();

    /// <summary>
    /// Reports the submittal flag set by SetCashFlowData and reset by Clear.
    /// </summary>
    public bool IOSSubmittal { get { return mIOSSubmittal; } }

    /// <summary>
    /// Counts only rows with a unique Idx, because InitCashFlowDataDic drops duplicates before the
    /// list is built.
    /// </summary>
    public int DataCount { get { return mResultDataDic.Count; } }
    /// <summary> 購買活動ID </summary>
    public ushort ActID { get { return mActData.ActID; } }
    /// <summary> 現在購買活動是否為在首充活動期間      max step  =  totalstep - 1 </summary>
    public bool IsFirstPurchase { get { return mNowStep == 0; } }
    /// <summary>
    /// Empty until InitFirstPurchaseData has run for a stage that is not over.
    /// </summary>
    public string ActPurchaseTitle { get { return FirstpurchaseData.Title; } }
    /// <summary>
    /// True once every stage is done. For example, with 3 stages, step 2 gives 3 &gt; 3, which is
    /// false and means the event is still running, while step 3 gives 4 &gt; 3, which means the
    /// event is over.
    /// </summary>
    private bool mActOver { get {  return (mNowStep + 1) > mTotalPurchaseCount; } }

    /// <summary> 版本測試用 ↓ </summary>
    public int NowVersion { get { return GUtil.ToInt(eVersion.HKOther); } }

    #region 開啟購買頁面
    /// <summary>
    /// Stores the open kind in mOpenKind before showing the purchase screen.
    /// </summary>
    public void OpenPurchase(eOpenKind openKind) {
        mOpenKind = openKind;
        if (mOpenKind == eOpenKind.NextPage) {
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Purchase);
        }
        else {
            MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.Purchase);
        }
    }

    public void OpenFirstPurchase(eOpenKind openKind) {
        if (openKind == eOpenKind.NextPage) {
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.FirstPurchase);
        }
        else {
            MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.FirstPurchase);
        }
    }
    #endregion
    #region 初始化購買資料
    /// <summary>
    /// 購買活動資料初始化
    /// </summary>
    public void InitData() {
        //預告組隊戰鬥的時候不執行
        if (NewHandBattle.isNewHand) {
            return;
        }
        // Rows and query ids load only on the first call after startup or Clear, but the event
        // data is fetched again on every call.
        if (!mCashDataInit) {
            InitCashFlowDataDic();
            ProcessRoleCount();
            mCashDataInit = true;
        }
        InitActData();
    }
    
    private void InitActData() {
        // Without event data for PURCHASE_ACT_IDX nothing further happens, so the purchase list
        // and FirstpurchaseData keep whatever they held before.
        if (!Singleton<GData>.Inst.GetActData().TryGetValue(PURCHASE_ACT_IDX, out mActData)) { return; }
        Singleton<ActiveSys>.Inst.Send_UpdateActive(mActData.ActID, GetPurchaseData);
    }
    
    /// <summary>
    /// 取得購買活動資訊
    /// </summary>
    /// <param name="success"></param>
    /// <param name="activePackage"></param>
    private void GetPurchaseData(bool success, ActivePackage activePackage) {
        // On failure the step, prize and lists are left unchanged and no UI is updated.
        if (success) {
            PurchaseActFlag = activePackage.CanPlay(true);
            // The current stage comes from the player's dynamic flag whose id is stored in
            // ValueAy[0]. The stage count comes from ValueAy[2], and these two drive mActOver.
            mNowStep = Singleton<GPlayerData>.Inst.GetDynamicFlag(GUtil.ToUshort(activePackage.GetActData().ValueAy[0])).Status;
            mTotalPurchaseCount = GUtil.ToInt(activePackage.GetActData().ValueAy[2]);
            mNowActPrize = Singleton<GData>.Inst.GetActPrize(mActData.PrizeID);

            //只有在非送審 且有角色化嘜設定的狀態 才會去查詢角色化嘜
            if (mRoleTimeCountList.Count != 0 && !mIOSSubmittal) {
                Singleton<RoleCountSys>.Inst.Send_RoleTimeCountInfo(mRoleTimeCountList.ToArray(), InquireRoleTimeCount);
            }
            else {
                InitNotRoleCount();
            }
            D.log("GetPurchaseData : " + PurchaseActFlag) ;
        }
    }

    /// <summary>
    /// 不用詢問角色化嘜時 初始化相關
    /// </summary>
    private void InitNotRoleCount() {
        // Runs in this order so that FirstpurchaseData exists before the rows are built and the
        // main-screen button is set last from mActOver.
        InitFirstPurchaseData();
        InitPurchaseData();
        SetUI002();
    }

    /// <summary>
    /// 設定UI002的按鈕與狀態
    /// </summary>
    private void SetUI002() {
        // Does nothing unless the main screen is visible. The button is shown only when the
        // purchase switch allows the main UI and the event is not over, while the dot is always
        // activated.
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Main)) {
            UI002_Main UI002 = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Main) as UI002_Main;
            if (UI002 == null) { return; }
            if(GFunction.CheckMainUIShow((byte)EUISwitch.Purchase))
                UI002.FirstPurchase.SetActive(CheckBtnActivte());
            else
                UI002.FirstPurchase.SetActive(false);
            UI002.FirstPurchaseDot.SetActive(true);
            D.log("UI002 Set FirstPurchase Btn State : " + CheckBtnActivte());
        }
    }

    private void InitPurchaseData() {
        // When CashFlowManager is not initialised the previous mResultDataDic and mResultList are
        // kept and an error is logged.
        if (!Singleton<CashFlowManager>.Inst.IsInit) {
            D.error("CashFlow Not Init");
            return;
        }

        Normal();
    }

    /// <summary>
    /// 整理正常狀況的購買資料
    /// </summary>
    private void Normal() {
        // The rows are copied into a list so they can be addressed by position. An index equal to
        // Count - 1 marks the last row, which GetFirstPurchaseFlag treats as never taking part in
        // the event.
        List<sCashFlowData> CashFlowList = mCashFlowDataDic.Values.ToList();
        sCashFlowInfo cashFlowInfo = new sCashFlowInfo(true);
        // One struct is reused for every row. This works because it is copied by value into the
        // dictionary on each Add, and every field is reassigned on each pass.
        sPurchaseData resultData = new sPurchaseData(true);

        mResultDataDic.Clear();
        for (int i = 0; i < CashFlowList.Count; ++i) {
            resultData.Idx = CashFlowList[i].Idx;
            resultData.CashFlowIdx = CashFlowList[i].CashFlowIdx;
            resultData.ComplexSelect = eComplexSelect.None;
            if (CashFlowList[i].MyCardDisPlay != 0) { GFunction.AddComplexSelect(eComplexSelect.MyCard, ref resultData.ComplexSelect); }
            if (CashFlowList[i].AlipayDisPlay != 0) { GFunction.AddComplexSelect(eComplexSelect.Alipay, ref resultData.ComplexSelect); }
            if (CashFlowList[i].NineCardDisPlay != 0) { GFunction.AddComplexSelect(eComplexSelect.NineCard, ref resultData.ComplexSelect); }

            //小月卡
            //取feature开关以及月卡提醒监控
            if (CashFlowList[i].Kind == GUtil.ToByte(eMonthCard.SmallMonthCard) && (this.GetMonthCardMarskState(resultData.Idx) || this.CheckHaveSmallMothCard(resultData.Idx))) {
                resultData.Name = string.Format(GText.Get(CashFlowList[i].NameNo), CashFlowList[i].Price);
                resultData.Info = ProcessPurchaseInfo(CashFlowList[i], (i == mCashFlowDataDic.Count - 1));
            }
            //大月卡以及小月卡关闭feature开关转接到此 以免字串有误
            else if (CashFlowList[i].Kind == GUtil.ToByte(eMonthCard.BigMonthCard) || CashFlowList[i].Kind == GUtil.ToByte(eMonthCard.SmallMonthCard)) {
                // NowVersion always returns HKOther, so this branch is taken and the name is
                // formatted with the price, while the info is the first explanation text.
                if ((NowVersion == GUtil.ToInt(eVersion.IOSubmittal)) || (NowVersion == GUtil.ToInt(eVersion.HKOther))) {
                    resultData.Name = string.Format(GText.Get(CashFlowList[i].NameNo), CashFlowList[i].Price);
                    resultData.Info = GText.Get(CashFlowList[i].ExplanationAy[0]);
                }
                else {
                    resultData.Name = GText.Get(CashFlowList[i].NameNo);
                    resultData.Info = GText.Get(CashFlowList[i].ExplanationAy[0]);
                }
            }
            else {
                resultData.Name = string.Format(GText.Get(CashFlowList[i].NameNo), CashFlowList[i].Price);
                resultData.Info = ProcessPurchaseInfo(CashFlowList[i], (i == mCashFlowDataDic.Count - 1));
            }

            //處理首充活動購買狀態
            resultData.ActPurchaseFlag = GetFirstPurchaseFlag(resultData.Idx, CashFlowList[i].Price, (i == (mCashFlowDataDic.Count - 1)));
            resultData.PicNo = CashFlowList[i].PicNo;
            mResultDataDic.Add(resultData.Idx, resultData);
        }
        // Rebuilt from the dictionary values so that GetPurchaseDataByIdx can address the rows by
        // position.
        mResultList = mResultDataDic.Values.ToList();
    }

    /// <summary>
    /// 整理IOS送審 Purchase Data顯示狀況
    /// </summary>
    private void IOSSubmital() {
        List<sCashFlowData> CashFlowList = mCashFlowDataDic.Values.ToList();
        sCashFlowInfo cashFlowInfo = new sCashFlowInfo(true);
        sPurchaseData resultData = new sPurchaseData(true);

        mResultDataDic.Clear();
        for (int i = 0; i < mCashFlowDataDic.Count; ++i) {
            resultData.Idx = CashFlowList[i].Idx;
            resultData.CashFlowIdx = CashFlowList[i].CashFlowIdx;
            resultData.ComplexSelect = eComplexSelect.None;
            if (CashFlowList[i].MyCardDisPlay != 0) { GFunction.AddComplexSelect(eComplexSelect.MyCard, ref resultData.ComplexSelect); }
            if (CashFlowList[i].AlipayDisPlay != 0) { GFunction.AddComplexSelect(eComplexSelect.Alipay, ref resultData.ComplexSelect); }
            if (CashFlowList[i].NineCardDisPlay != 0) { GFunction.AddComplexSelect(eComplexSelect.NineCard, ref resultData.ComplexSelect); }
            
            //大月卡以及小月卡關閉feature開關轉接到此 以免字串有誤
            if ((CashFlowList[i].Kind == GUtil.ToByte(eMonthCard.BigMonthCard) || CashFlowList[i].Kind == GUtil.ToByte(eMonthCard.SmallMonthCard)) && !mIOSSubmittal) {
                resultData.Name = GText.Get(CashFlowList[i].NameNo);
                resultData.Info = GText.Get(CashFlowList[i].ExplanationAy[0]);
            }
            else {
                resultData.Name = string.Format(GText.Get(CashFlowList[i].NameNo), CashFlowList[i].Price);
                resultData.Info = ProcessPurchaseInfo(CashFlowList[i], (i == (mCashFlowDataDic.Count - 1)));
            }

            //處理首充活動購買狀態
            resultData.ActPurchaseFlag = GetFirstPurchaseFlag(resultData.Idx, CashFlowList[i].Price, (i == mCashFlowDataDic.Count - 1));
            resultData.PicNo = CashFlowList[i].PicNo;
            mResultDataDic.Add(resultData.Idx, resultData);
        }
        mResultList = mResultDataDic.Values.ToList();
    }

    /// <summary>
    /// 取得首充活動購買狀態
    /// </summary>
    /// <param name="Idx">售價機關 編號</param>
    /// <param name="goldMoney">money 價格</param>
    /// <param name="lastProduct">是否為購買清單中最後一個商品</param>
    /// <returns></returns>
    private bool GetFirstPurchaseFlag(ushort Idx, ushort goldMoney, bool lastProduct) {
        bool resultFlag = false;

        //月卡按鈕檢查旗標
        sCashFlowData data = mCashFlowDataDic[Idx];
        // For month cards the flag is true when the mask state is off or the player still has
        // small-month-card time. With NowVersion fixed at HKOther the mask state is false, so this
        // yields true.
        if (data.Kind == GUtil.ToByte(eMonthCard.BigMonthCard) || data.Kind == GUtil.ToByte(eMonthCard.SmallMonthCard)) {
            resultFlag = (this.GetMonthCardMarskState(Idx) == false || this.CheckHaveSmallMothCard(Idx));
        }
        else {
            // The last row never shows the event marker. Other rows show it only when the row has
            // a nonzero player flag and the player does not have that flag yet.
            if (lastProduct == true) { resultFlag = false; }
            else {
                if (data.Flag != 0) { resultFlag = !Singleton<GPlayerData>.Inst.CheckFlagAy(data.Flag); }
            }
        }

        return resultFlag;
    }

    /// <summary>
    /// 處理購買訊息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="lastProduct">是否為最後一個商品</param>
    /// <returns></returns>
    private string ProcessPurchaseInfo(sCashFlowData data, bool lastProduct) {
        // In the submittal state every row whose Kind is not zero uses its first explanation text
        // unchanged.
        if (mIOSSubmittal == true && data.Kind != 0) { return (GText.Get(data.ExplanationAy[0])); }
        // Explanation slots map as follows: 0 is event running and eligible, formatted with the
        // price; 1 is event running and not eligible; 2 is event over and eligible, formatted with
        // the price; 3 is event over and not eligible. The assignment here is always replaced
        // below.
        string info = GText.Get(data.ExplanationAy[3]);
        if (!mActOver) {
            if (GetFirstPurchaseFlag(data.Idx, data.Price, lastProduct)) {
                info = string.Format(GText.Get(data.ExplanationAy[0]), data.Price);
            }
            else {
                info = GText.Get(data.ExplanationAy[1]);
            }
        }
        else {
            if (GetFirstPurchaseFlag(data.Idx, data.Price, lastProduct)) {
                info = string.Format(GText.Get(data.ExplanationAy[2]), data.Price);
            }
            else {
                info = GText.Get(data.ExplanationAy[3]);
            }
        }
        return info;
    }

    /// <summary>
    /// 整理首充活動資料
    /// </summary>
    private void InitFirstPurchaseData() {
        // Once every stage is done, FirstpurchaseData keeps its last contents.
        if (mActOver) {
            return;
        };

        // The current stage's entry in the event prize gives the prize id whose slots describe
        // this stage's tiers and artwork.
        sActPrize actPrize = Singleton<GData>.Inst.GetActPrize(mNowActPrize.InfoAy[mNowStep].PrizeID);
        sCashFlowData firstPurchaseData = new sCashFlowData(true);
        int FirstPurchaseCount = 0;
        for (int i = ActPrize_Start; i < ActPrize_End; ++i) {
            if (actPrize.InfoAy[i].PrizeID != 0) {
                // The tier position is the slot number minus 10. For example, slot 12 fills
                // FirstPurchaseAy[2].
                FirstPurchaseCount = i - ActPrize_Start;
                // The slot Value is a price and is turned into a product Idx through
                // GetStoreFacdeIdx. The same Value is also formatted into the tier text.
                FirstpurchaseData.FirstPurchaseAy[FirstPurchaseCount].Idx = GetStoreFacdeIdx(actPrize.InfoAy[i].Value);
                FirstpurchaseData.FirstPurchaseAy[FirstPurchaseCount].Info = string.Format(GText.Get(actPrize.InfoAy[i].Explan), actPrize.InfoAy[i].Value);
                FirstpurchaseData.FirstPurchaseAy[FirstPurchaseCount].PrizeID = actPrize.InfoAy[i].PrizeID;
                FirstpurchaseData.FirstPurchaseAy[FirstPurchaseCount].ComplexSelect = eComplexSelect.None;
                // The payment channel flags come from the GData cash-flow row for that Idx. When
                // the row is not found the tier keeps None.
                if (Singleton<GData>.Inst.GetCashFlowData(FirstpurchaseData.FirstPurchaseAy[FirstPurchaseCount].Idx, ref firstPurchaseData)) {
                    if (firstPurchaseData.MyCardDisPlay != 0) { GFunction.AddComplexSelect(eComplexSelect.MyCard, ref FirstpurchaseData.FirstPurchaseAy[FirstPurchaseCount].ComplexSelect); }
                    if (firstPurchaseData.AlipayDisPlay != 0) { GFunction.AddComplexSelect(eComplexSelect.Alipay, ref FirstpurchaseData.FirstPurchaseAy[FirstPurchaseCount].ComplexSelect); }
                    if (firstPurchaseData.NineCardDisPlay != 0) { GFunction.AddComplexSelect(eComplexSelect.NineCard, ref FirstpurchaseData.FirstPurchaseAy[FirstPurchaseCount].ComplexSelect); }
                }
            }
        }
        FirstpurchaseData.Title = GText.Get(actPrize.InfoAy[5].Explan);
        // The warrior shown on the screen is the PrizeFlag of the current stage's entry.
        FirstpurchaseData.WarriorIdx = mNowActPrize.InfoAy[mNowStep].PrizeFlag;
        FirstpurchaseData.RawImageName = GetRawName(actPrize.InfoAy[5].PrizeID);
    }

    /// <summary>
    /// 轉換價格轉成編號
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private ushort GetStoreFacdeIdx(uint value) {
        // The first loaded row whose Price equals value wins, and rows are held highest price
        // first. When no row matches, 65535 is returned as the product index.
        sCashFlowData[] CashFlowList = mCashFlowDataDic.Values.ToArray();
        for (int i = 0; i < CashFlowList.Length; ++i) {
            if (CashFlowList[i].Price == value) {
                return CashFlowList[i].Idx;
            }
        }
        return 65535;
    }

    /// <summary>
    /// 查詢底圖並格式化成字串
    /// </summary>
    /// <param name="rawImageName"></param>
    /// <returns></returns>
    private string GetRawName(uint rawImageName) {
        // Ids are padded to three digits, so 7 becomes "T_Ch_007", while 0 falls back to
        // RAW_IMAGE_DEFAULT.
        if (rawImageName > 0) {
            return string.Format("T_Ch_{0}", rawImageName.ToString("000"));
        }
        else {
            return RAW_IMAGE_DEFAULT;
        }
    }
    #endregion
    #region 查詢角色化嘜以及角色化嘜時間
    /// <summary>
    /// 檢察需要查詢角色化嘜與角色化嘜時間
    /// </summary>
    private void ProcessRoleCount() {
        // All four collections are emptied so that a reload after SetCashFlowData does not keep
        // ids from the previous product set.
        mRoleCountList.Clear();
        mRoleTimeCountList.Clear();
        mRoleCountDic.Clear();
        mRoleTimeCountDic.Clear();
        // Only small month cards carry role query ids. SharedParameterAy[0] is the role count id
        // and [1] is the role time count id.
        List<sCashFlowData> list = mCashFlowDataDic.Values.Where((X) => { return X.Kind == GUtil.ToByte(eMonthCard.SmallMonthCard); }).ToList();
        for (int i = 0; i < list.Count; ++i) {
            if (list[i].Kind == GUtil.ToByte(eMonthCard.SmallMonthCard)) {
                // Each id is added once and zero is skipped. For example, two cards that both use
                // count id 3 add a single 3.
                if (!mRoleCountList.Contains(list[i].SharedParameterAy[ROLE_COUNT_IDX])) {
                    if (list[i].SharedParameterAy[ROLE_COUNT_IDX] != 0) {
                        mRoleCountList.Add(list[i].SharedParameterAy[ROLE_COUNT_IDX]);
                    }
                }
                if (!mRoleTimeCountList.Contains(list[i].SharedParameterAy[ROLE_TIME_COUNT_IDX])) {
                    if (list[i].SharedParameterAy[ROLE_TIME_COUNT_IDX] != 0) {
                        mRoleTimeCountList.Add(list[i].SharedParameterAy[ROLE_TIME_COUNT_IDX]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 詢問角色化嘜
    /// </summary>
    /// <param name="success"></param>
    /// <param name="infoAy"></param>
    private void InquireRoleCount(bool success, Dictionary<byte, sRoleCountInfo> infoAy) {
        // This is the second step of the initial query chain. The data is built only after both
        // dictionaries have been replaced.
        if (success) {
            mRoleCountDic = infoAy;
            InitFirstPurchaseData();
            InitPurchaseData();
            SetUI002();
        }
    }
    /// <summary>
    /// 詢問角色化嘜時間
    /// </summary>
    /// <param name="success"></param>
    /// <param name="infoAy"></param>
    private void InquireRoleTimeCount(bool success, Dictionary<byte, sRoleTimeCountInfo> infoAy) {
        if (success) {
            // Runs first in the chain and then sends the role count query, whose result
            // InquireRoleCount handles.
            mRoleTimeCountDic = infoAy;
            Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(mRoleCountList.ToArray(), InquireRoleCount);
        }
    }
    /// <summary>
    /// 取得購買資料ByIdx
    /// </summary>
    /// <param name="Idx">索引值</param>
    /// <param name="resultData">購買資料</param>
    /// <returns></returns>
    public bool GetPurchaseDataByIdx(int Idx, ref sPurchaseData resultData) {
        // Idx is a position in mResultList rather than sPurchaseData.Idx, and the result is
        // written into resultData through GUtil.CheckIndex.
        return GUtil.CheckIndex(mResultList, Idx, ref resultData);
    }
    #endregion

    private int PriceStrToInt(string PriceStr) {
        // Keeps the text from "$" up to but not including the first ".". For example, "$1,234.00"
        // becomes "$1,234", which parses to 1234 when the current culture's currency symbol is
        // "$". A string missing either character makes Substring throw.
        PriceStr = PriceStr.Substring(PriceStr.IndexOf("$"), PriceStr.IndexOf(".") - PriceStr.IndexOf("$"));
        return int.Parse(PriceStr, NumberStyles.AllowThousands | NumberStyles.AllowCurrencySymbol);
    }

    public bool GetMonthCardMarskState(ushort Idx) {
        // Both the submittal state and the HKOther version return false before any lookup.
        // NowVersion is always HKOther, so this method returns false.
        if (this.mIOSSubmittal || this.NowVersion == GUtil.ToInt(eVersion.HKOther)) {
            return false;
        }
        var cfd = this.mCashFlowDataDic[Idx];
        if (cfd.Kind == GUtil.ToByte(eMonthCard.BigMonthCard)) {
            return Singleton<GPlayerData>.Inst.CheckFlagAy(cfd.Flag);
        }
        else if (cfd.Kind == GUtil.ToByte(eMonthCard.SmallMonthCard)) {
            // A small month card is masked when the role count for its id is above 1. The indexer
            // needs that id to be in mRoleCountDic.
            return this.mRoleCountDic[cfd.SharedParameterAy[0]].Now > 1;
        }
        return false;
    }
    public bool CheckHaveSmallMothCard(ushort Idx) {
        if (this.mIOSSubmittal) {
            return false;
        }
        var cfd = this.mCashFlowDataDic[Idx];
        if (cfd.Kind == GUtil.ToByte(eMonthCard.SmallMonthCard)) {
            // Any remaining time above zero counts as still owning the card. The indexer needs the
            // id to be in mRoleTimeCountDic.
            return this.mRoleTimeCountDic[cfd.SharedParameterAy[1]].Now > 0d;
        }
        return false;
    }


    #region 刷新購買介面 (購買後RefreshUI)
    /// <summary>
    /// 刷新角色化嘜(按下按鈕進入回首充傳送前)
    /// </summary>
    public void RefreshPurchaseRoleCount() {
        // This queries whenever time-count ids exist, regardless of mIOSSubmittal. It ends in
        // RefreshRoleCount, which reruns InitData and refreshes the screen.
        if (mRoleTimeCountList.Count != 0) {
            Singleton<RoleCountSys>.Inst.Send_RoleTimeCountInfo(mRoleTimeCountList.ToArray(), RefreshRoleTimeCount);
        }
        else {
            // With no ids, the data is rebuilt directly and the purchase screen redrawn.
            RefreshPurchaseUI(InitNotRoleCount);
        }
    }

    public void RefreshPurchaseVIP() {
        // Only refreshes the VIP part of the purchase screen while that screen is visible.
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Purchase)) {
            UI078_Purchase form = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Purchase) as UI078_Purchase;
            if (form == null) { return; }
            form.RefreshVIP();
            form = null;
        }
    }

    /// <summary>
    /// The callback runs only while the purchase screen is visible, so hidden screens are not
    /// rebuilt here.
    /// </summary>
    private void RefreshPurchaseUI(Action callBack) {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Purchase)) {
            UI078_Purchase form = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Purchase) as UI078_Purchase;
            if (form == null) { return; }
            callBack();
            form.RefreshUI();
            form = null;
        }
    }
    /// <summary>
    /// 刷新角色化嘜
    /// </summary>
    /// <param name="success"></param>
    /// <param name="infoAy"></param>
    private void RefreshRoleCount(bool success, Dictionary<byte, sRoleCountInfo> infoAy) {
        if (success) {
            mRoleCountDic = infoAy;
            // InitData runs again here, so the event data is fetched again as part of the refresh.
            RefreshPurchaseUI(InitData);
        }
    }
    /// <summary>
    /// 刷新角色化嘜時間
    /// </summary>
    /// <param name="success"></param>
    /// <param name="infoAy"></param>
    private void RefreshRoleTimeCount(bool success, Dictionary<byte, sRoleTimeCountInfo> infoAy) {
        if (success) {
            mRoleTimeCountDic = infoAy;
            Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(mRoleCountList.ToArray(), RefreshRoleCount);
        }
    }
    /// <summary>
    /// 刷新首充活動介面
    /// </summary>
    public void RefreashFirstPurchaseUI() {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.FirstPurchase)) {
            UI077_FirstPurchase form = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.FirstPurchase) as UI077_FirstPurchase;
            if (form == null) { return; }
            // The data is reloaded before checking mActOver, so finishing the last stage moves
            // back a page before the form redraws.
            InitData();

            if (mActOver) {
                if(MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.FirstPurchase))
                    MonoSingleton<UGUIManager>.Inst.LastPage();
            }
            form.RefreshUI();
            form = null;
        }
    }
    /// <summary>
    /// 刷新全部購買介面
    /// </summary>
    public void RefreshPurchase() {
        // The purchase chain runs only while that screen is visible, but CelebrationActiveSys is
        // always told about the purchase.
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Purchase)){
            RefreshPurchaseRoleCount();
        }

        //冒泡般若判斷使用
        Singleton<CelebrationActiveSys>.Inst.RefreshPurchase();
    }
    /// <summary>
    /// 設定主介面按鈕有無
    /// </summary>
    public bool CheckBtnActivte() {
        // The button stays available until every stage is done.
        return (!mActOver);
    }
    #endregion
    /// <summary>
    /// 清除資料
    /// </summary>
    public void Clear() {
        // Resetting mCashDataInit makes the next InitData reload rows and query ids. The event
        // step, stage count and FirstpurchaseData are not reset here.
        mIOSSubmittal   = false;
        mCashDataInit   = false;
        mCashFlowDataDic.Clear();
        mResultDataDic.Clear();
        mRoleCountList.Clear();
        mRoleCountDic.Clear();
        mRoleTimeCountDic.Clear();
        mRoleTimeCountList.Clear();
        mResultList.Clear();
    }

    #region 送審版本販售狀況控制
    /// <summary>
    /// 設置購買清單商品介面
    /// </summary>
    /// <param name="Flag"></param>
    public void SetCashFlowData(bool Flag) {
        // Work is done only when the flag actually changes. It reloads the rows and ids, fetches
        // the event again, then refreshes the role queries.
        if (mIOSSubmittal != Flag) {
            mIOSSubmittal = Flag;
            InitCashFlowDataDic();
            ProcessRoleCount();
            InitActData();
            RefreshPurchaseRoleCount();
        }
    }

    /// <summary>
    /// 初始化購買清單商品
    /// </summary>
    private void InitCashFlowDataDic() {
        //讀取存取表，並存到Dictionary，判斷是否為送審版本
        mCashFlowDataDic.Clear();
        // Keeps rows for NowVersion whose Switch is 1 and orders them by price, highest first.
        // Because the ordering is stable, rows with equal prices keep their source order.
        List<sCashFlowData> SourceCashFlowDataList = Singleton<GData>.Inst.CashFlowDataDic.Values.Where((X) => { return X.Version == NowVersion; })
                                                                                                   .Where((X) => { return X.Switch == 1; })
                                                                                                   .OrderByDescending((X) => { return X.Price; })
                                                                                                   .ToList();
        for (int i = 0; i < SourceCashFlowDataList.Count; ++i) {
            // On a duplicate Idx the first row is kept, which after the sort has the higher or
            // equal price, and the later one is only logged.
            if (!mCashFlowDataDic.ContainsKey(SourceCashFlowDataList[i].Idx)) {
                mCashFlowDataDic.Add(SourceCashFlowDataList[i].Idx, SourceCashFlowDataList[i]);
            }
            else {
                D.error("PurchaseSys CashFlowDataDic Idx Repeat : " + SourceCashFlowDataList[i].Idx);
            }
        }
    }
    #endregion

    /// <summary>
    /// Shows a single-button message and logs a warning with the same text.
    /// </summary>
    public void ShowPlatformHint() {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Single, "Platform Is Not Android or IOS.");
        D.warn("Platform Is Not Android or IOS.");
    }
}
