/*
 * Runs a limited-time purchase activity. OpenUI and OpenUIShowControl return early for new
 * players, players without the teaching flag or the NEWHAND_MISSION_END flag, and during
 * IOSSubmittal. Otherwise they clear state and ask ActiveSys for the activity's status. If the
 * callback finds the activity open, InitData keeps only the pay-per-use cash-flow entries of the
 * current version. It then builds one product row per prize entry whose value matches one of their
 * prices, and opens the page. The extra-item data must be filled through SetAddItemData after
 * OpenUI's Clear and before that callback, or rows are skipped. ProcessShowState drives an entry
 * button that shows when the activity ends.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class LimitedProductSys : Singleton<LimitedProductSys>
{
    public readonly byte LIMITED_MAX = 6;
    public readonly byte UNIT_MAX = 4;
    public readonly byte ADD_SIZE = 40;

    public readonly string BG = "T_005";

    /// <summary>
    /// A player flag that must be set before the activity can open or its button can show.
    /// </summary>
    private readonly ushort NEWHAND_MISSION_END = 1359;

    /// <summary>
    /// Set by the open calls. Its number is used as the GData activity index for ActID, SHOW_FLAG
    /// and the prize data.
    /// </summary>
    private eLimitedKind NowKind;

    private string mMainTitle = string.Empty;
    private string mSubTitle = string.Empty;
    private string mLastTimeStr = string.Empty;
    private bool mActOpen = false;
    private List<sLimitedProductData> mLimitedProductData = new List<sLimitedProductData>();
    private List<sCashFlowData> mLimitedCashFlowList = new List<sCashFlowData>();
    private Dictionary<byte, sAddItemAy> mAddItemDic = new Dictionary<byte, sAddItemAy>();
    private System.DateTime mStartActTime = new System.DateTime();
    private System.DateTime mEndActTime = new System.DateTime();
    private System.TimeSpan mTimeSpan = new System.TimeSpan();

    public UI079_LimitedProduct UI
    {
        get
        {
            return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.LimitedProudct) as UI079_LimitedProduct;
        }
    }
    public string MainTitle
    {
        get
        {
            return mMainTitle;
        }
    }
    public string SubTitel
    {
        get
        {
            return mSubTitle;
        }
    }
    public int DataCount
    {
        get
        {
            return mLimitedProductData.Count;
        }
    }
    public ushort ActID
    {
        get
        {
            return Singleton<GData>.Inst.GetActData(NowKind.ToUshort()).ActID;
        }
    }
    /// <summary>
    /// Read from slot 7 of the activity's ValueAy and converted to a player flag ID.
    /// </summary>
    public ushort SHOW_FLAG
    {
        get
        {
            return System.Convert.ToUInt16(Singleton<GData>.Inst.GetActData(NowKind.ToUshort()).ValueAy[7]);
        }
    }

    public void OpenUI(eLimitedKind Kind)
    {      
        if (NewHandBattle.isNewHand || !Singleton<TeachSys>.Inst.HaveTeachFlag || !Singleton<GPlayerData>.Inst.CheckFlagAy(NEWHAND_MISSION_END))
        {
            D.warn("[LimitedProduct] Now Is New Hand");
            return;
        }

        if (Singleton<PurchaseSys>.Inst.IOSSubmittal)
        {
            return;
        }

        if (Kind == eLimitedKind.None)
        {
            return;
        }
        NowKind = Kind;
        Clear();
        Singleton<ActiveSys>.Inst.Send_UpdateActive(ActID, GetLimitedActData);
    }

    /// <summary>
    /// Same checks as OpenUI, but the callback opens the page only while the player's SHOW_FLAG is
    /// unset.
    /// </summary>
    public void OpenUIShowControl(eLimitedKind Kind)
    {
        if (NewHandBattle.isNewHand || !Singleton<TeachSys>.Inst.HaveTeachFlag || !Singleton<GPlayerData>.Inst.CheckFlagAy(NEWHAND_MISSION_END)) {
            D.warn("[LimitedProduct] Now Is New Hand");
            return;
        }

        if (Singleton<PurchaseSys>.Inst.IOSSubmittal) {
            return;
        }

        if (Kind == eLimitedKind.None) {
            return;
        }
        NowKind = Kind;
        Clear();
        Singleton<ActiveSys>.Inst.Send_UpdateActive(ActID, GetLimitedActDataShowControl);
    }

    /// <summary>
    /// Stores the open state and the start and end times whether or not the activity is open, so
    /// ProcessShowState can use them later. A failed request marks the activity closed.
    /// </summary>
    private void GetLimitedActData(bool success, ActivePackage activePackage)
    {
        if (success)
        {
            mActOpen = activePackage.CanPlay(true);
            mStartActTime = activePackage.GetActStart();
            mEndActTime = activePackage.GetActEnd();
            if (mActOpen)
            {
                InitData();
            }
        }
        else
        {
            mActOpen = false;
        }
        ShowDebug(mActOpen);
    }

    private void GetLimitedActDataShowControl(bool success, ActivePackage activePackage)
    {
        if (success) {
            mActOpen = activePackage.CanPlay(true);
            mStartActTime = activePackage.GetActStart();
            mEndActTime = activePackage.GetActEnd();
            if (!Singleton<GPlayerData>.Inst.CheckFlagAy(SHOW_FLAG) && mActOpen) {
                InitData();
            }
        } else {
            mActOpen = false;
        }
        ShowDebug(mActOpen);
    }

    protected override void Init()
    {
        base.Init();
        mLastTimeStr = GText.Get(38134);
    }

    /// <summary>
    /// Keeps entries of the current purchase version and the pay-per-use kind, sorted by price from
    /// high to low. GetCashFlowDataIdx takes the first entry found at a price.
    /// </summary>
    private void InitLimitedCashFlowList()
    {
        mLimitedCashFlowList = Singleton<GData>.Inst.CashFlowDataDic.Values.Where(
            X => X.Version == Singleton<PurchaseSys>.Inst.NowVersion).Where(
            X => X.Kind == (ushort)PurchaseSys.ePurchaseKind.PayPerUse).OrderByDescending(
            X => X.Price).ToList<sCashFlowData>();
    }

    private void InitData()
    {
        InitLimitedCashFlowList();
        ProcessingActDataInfo(NowKind.ToUshort());
        if (mLimitedProductData.Count != 0)
        {
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.LimitedProudct, (int)NowKind);
        }
        else
        {
            D.error("[LimitedProductSys] LimitedProduct Not Data");
        }

        
    }

    /// <summary>
    /// ValueIndex counts only the products accepted so far. It picks both the buy limit in ValueAy
    /// and the key into mAddItemDic. Example: prize values {0, 300, 999, 600}, where 999 matches no
    /// price: 300 becomes slot 0, 999 is skipped, and 600 becomes slot 1. A missing mAddItemDic key
    /// also skips the product without advancing ValueIndex.
    /// </summary>
    private void ProcessingActDataInfo(ushort Idx)
    {
        sActData actData = Singleton<GData>.Inst.GetActData(Idx);
        sActPrize actPrize = Singleton<GData>.Inst.GetActPrize(actData.PrizeID);
        // One struct is reused for every product, and each Add stores a copy. Fields that are not
        // set again keep the previous product's values.
        sLimitedProductData Data = new sLimitedProductData(true);

        sDynamicFlag Flag = new sDynamicFlag();
        sActPrizeInfo Info = new sActPrizeInfo();

        byte ValueIndex = 0;
        for (int i = 0; i < actPrize.InfoAy.Length; ++i)
        {
            if (actPrize.InfoAy[i].Value != 0)
            {
                Info = actPrize.InfoAy[i];
                // ushort.MaxValue means no cash-flow entry has this price.
                if (GetCashFlowDataIdx(Info.Value) == ushort.MaxValue)
                {
                    continue;
                }
                Data.PurchaseIdx = GetCashFlowDataIdx(Info.Value);
                Data.Price = CashFlowPrice(Info.Value);
                Data.BuyLimitCount = (System.Convert.ToUInt16(actData.ValueAy[ValueIndex]));

                Flag = Singleton<GPlayerData>.Inst.GetDynamicFlag(Info.PrizeFlag);
                // The dynamic flag's Status holds how many times this product has been bought.
                Data.BuyCount = Flag.Status;

                Data.Explanation = GText.Get(Info.Explan);
                Data.ExplanationPrice = string.Format(GText.Get(38173), Info.Value);

                if (!mAddItemDic.ContainsKey(ValueIndex))
                {
                    D.error("[LimitedProductSys] mAddItmeDic Error : " + ValueIndex);
                    continue;
                }
                else
                {
                    Data.ItemID = mAddItemDic[ValueIndex].ID;
                    Data.ItemNum = mAddItemDic[ValueIndex].Num;
                }
                // Reset for each product so payment channels from the previous product do not
                // carry over.
                Data.ComplexSelect = eComplexSelect.None;
                sCashFlowData AddData = new sCashFlowData(true);

                // Adds each payment channel whose cash-flow entry has a display value that is not
                // zero.
                if (Singleton<GData>.Inst.GetCashFlowData(Data.PurchaseIdx, ref AddData)) {
                    if (AddData.MyCardDisPlay != 0) {
                        GFunction.AddComplexSelect(eComplexSelect.MyCard, ref Data.ComplexSelect);
                    }
                    if (AddData.AlipayDisPlay != 0) {
                        GFunction.AddComplexSelect(eComplexSelect.Alipay, ref Data.ComplexSelect);
                    }
                    if (AddData.NineCardDisPlay != 0) {
                        GFunction.AddComplexSelect(eComplexSelect.NineCard, ref Data.ComplexSelect);
                    }
                }
                mLimitedProductData.Add(Data);
                ++ValueIndex;
            }
        }

        // Slot 8 of ValueAy holds the main title text ID. Slot 9 holds a format into which "start
        // ~ end" is inserted.
        if (GUtil.CheckIndex(actData.ValueAy, 8))
        {
            mMainTitle = GText.Get(actData.ValueAy[8]);
        }
        else
        {
            mMainTitle = string.Empty;
        }

        string startTime = GFunction.DateTimeToString(mStartActTime);
        string endTime = GFunction.DateTimeToString(mEndActTime);

        string time = startTime + " ~ " + endTime;
        if (GUtil.CheckIndex(actData.ValueAy, 9))
        {
            mSubTitle = string.Format(GText.Get(actData.ValueAy[9]), time);
        }
        else
        {
            mSubTitle = string.Empty;
        }
    }

    /// <summary>
    /// Copies the row into Data through the CheckIndex extension and returns its result.
    /// </summary>
    public bool GetData(int Idx,ref sLimitedProductData Data)
    {
        if (mLimitedProductData == null)
        {
            return false;
        }
        return mLimitedProductData.CheckIndex(Idx, ref Data);
    }

    private ushort GetCashFlowDataIdx(uint data)
    {
        for (int i = 0; i < mLimitedCashFlowList.Count; ++i)
        {
            if (mLimitedCashFlowList[i].Price == data)
            {
                return mLimitedCashFlowList[i].Idx;
            }
        }

        return ushort.MaxValue;
    }

    private string CashFlowPrice(uint data)
    {
        return string.Empty;
    }

    /// <summary>
    /// The first data for a slot wins. A repeat is logged and ignored.
    /// </summary>
    public void SetAddItemData(byte Idx,sAddItemAy Data)
    {
        if (mAddItemDic.ContainsKey(Idx))
        {
            D.error("[LimitedProductSys] SetAddItemData Repeat : " + Idx);
            return;
        }
        D.log("[LimitedProductSys] Idx :" + Idx);
        mAddItemDic.Add(Idx, Data);
    }

    /// <summary>
    /// The open flag and the activity times are kept.
    /// </summary>
    public void Clear()
    {
        mLimitedProductData.Clear();
        mLimitedCashFlowList.Clear();
        mAddItemDic.Clear();
    }

    /// <summary>
    /// Rebuilds the rows from the current flags, reusing the cash-flow list and the item data, and
    /// redraws the page only if it is visible.
    /// </summary>
    public void Refresh()
    {
        mLimitedProductData.Clear();
        ProcessingActDataInfo(NowKind.ToUshort());

        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.LimitedProudct))
        {
            UI.Refresh();
        }
    }

    /// <summary>
    /// Hides the button when the mission flag is missing, the activity is closed, or IOSSubmittal
    /// is set. Otherwise the remaining time is measured from the server clock to mEndActTime.
    /// </summary>
    public void ProcessShowState(ref GameObject Self, ref Text showText)
    {
        if (!Singleton<GPlayerData>.Inst.CheckFlagAy(NEWHAND_MISSION_END) || !mActOpen || Singleton<PurchaseSys>.Inst.IOSSubmittal)
        {
            Self.SetActive(false);
            return;
        }

        mTimeSpan = mEndActTime.Subtract(Singleton<GData>.Inst.ServerDateTime);

        if( mTimeSpan.TotalSeconds != 0 )
        {
            Self.SetActive(true);
            if (mTimeSpan.TotalDays == 0) {
                showText.text = GFunction.DateTimeToString( Singleton<GData>.Inst.ServerDateTime , mEndActTime);
            }
            else {
                // Fills mLastTimeStr with the end date as month and day separated by a slash.
                showText.text = string.Format(mLastTimeStr, string.Format("{0}/{1}", mEndActTime.Month, mEndActTime.Day));
            }
        }
        else
        {
            Self.SetActive(false);
        }
    }

    /// <summary>
    /// Pushes ActID as a word and sends the set-open-flag request for the activity.
    /// </summary>
    public void SendShowControl()
    {
        TPacket.PushWord(ActID);
        GSocket.SendMsg((byte)ReqSubGType.Active, (byte)ReqGActive.SetOpenFlag, true);
    }

    /// <summary>
    /// Closes the page through LastPage if it is on screen.
    /// </summary>
    public void DailyClear()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.LimitedProudct))
        {
            MonoSingleton<UGUIManager>.Inst.LastPage();
        }
    }

    private void ShowDebug(bool Flag)
    {
        if( !Flag)
        {
            D.warn("[LimitedProductSys] 限時購買活動未開");
        }
    }

    /// <summary>
    /// Each value is also the GData activity index read through NowKind.
    /// </summary>
    public enum eLimitedKind
    {
        None = 0,
        LimitedProdcut = 50,
    }

    public struct sLimitedProductData
    {
        public string Title;
        public string Price;
        public string ExplanationPrice;
        public string Explanation;
        public ushort PurchaseIdx;
        public ushort ItemID;
        public uint ItemNum;
        public ushort BuyLimitCount;
        public ushort BuyCount;
        public eComplexSelect ComplexSelect;

        /// <summary>
        /// Every number starts at its type's MaxValue, and every string starts empty.
        /// </summary>
        public sLimitedProductData(bool Flag)
        {
            Title = string.Empty;
            Price = string.Empty;
            ExplanationPrice = string.Empty;
            Explanation = string.Empty;
            PurchaseIdx = ushort.MaxValue;
            ItemID = ushort.MaxValue;
            ItemNum = uint.MaxValue;
            BuyLimitCount = ushort.MaxValue;
            BuyCount = ushort.MaxValue;
            ComplexSelect = eComplexSelect.None;
        }

        /// <summary>
        /// A limit of 0 gives a fixed text entry. A limit above 1 shows the purchases left, so a
        /// limit of 3 with 1 bought shows 2. A limit of exactly 1 gives an empty string.
        /// </summary>
        public string LimitedStr
        {
            get
            {
                string returnStr = string.Empty;

                if( BuyLimitCount == 0 )
                {
                    returnStr = GText.Get(38164); 
                }
                else if( BuyLimitCount > 1 )
                {
                    returnStr = string.Format(GText.Get(38163), BuyLimitCount - BuyCount);
                }
                return returnStr;
            }
        }

        /// <summary>
        /// A limit of 0 always allows buying. Otherwise buying is allowed until the bought count
        /// equals the limit, so a limit of 1 with 1 bought gives false.
        /// </summary>
        public bool CanBuy
        {
            get
            {
                bool returnBool = true;
                if( BuyLimitCount != 0 )
                {
                    returnBool = (BuyLimitCount - BuyCount != 0);
                }

                return returnBool;
            }
        }
    }
}
