/*
 * Drives a Unity screen for raising an item's grow level, reading and writing state held on the
 * GrowItemSys singleton: the selected item, ticket kind, grow-value toggle, continuous-mode flag
 * and running tween. On show it sends a UI query and picks an IGrowItem unit by page kind, and the
 * close, return, left and right buttons forward to that unit. Two nested serializable panels
 * redraw themselves from the shared state. sGrowDetailInfo shows the item's name, limit, icon and
 * attribute rows. sGrowItemInfo shows costs, success rate, the two ticket choices and the
 * grow-value checkbox. Refresh methods chain these after each change, and UpgradeMove can play a
 * DOTween scale pulse before refreshing.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class UI032_GrowItem : BaseUGUI
{
    #region SPECIFIC_WIDGET

    [SerializeField]
    private sGrowDetailInfo mGrowDatilInfo = null;
    [SerializeField]
    private sGrowItemInfo mGrowItemInfo = null;

    #endregion

    #region MEMBER_FUNCTION

    public void CloseUI()
    {
        UISwitch.CloseUI();
    }

    public void ReturnPage()
    {
        UISwitch.ReturnPage();
    }

    public void RightButton()
    {
        UISwitch.RightButton();
    }

    public void LeftButton()
    {
        UISwitch.LeftButton();
    }

    /// <summary>
    /// Toggles spending grow value on the next upgrade. The press is ignored while continuous mode
    /// runs or when the current step needs no grow value. If the player lacks enough, a hint is
    /// shown and nothing changes. Otherwise both selection flags are flipped together and the
    /// checkmark is redrawn.
    /// </summary>
    public void CheckBoxButton()
    {
        if (Singleton<GrowItemSys>.Inst.ContinuousFlag) { return; }
        if (Singleton<GrowItemSys>.Inst.GetGrowNeedValue() == 0) { return; }
        if (!Singleton<GrowItemSys>.Inst.CheckGrowValueEnough())
        {
            GFunction.NotEnoughHint(ItemSys.eItemValueKind.GrowValue_42);
            return;
        }
        Singleton<GrowItemSys>.Inst.SelectUseGrowValue = !Singleton<GrowItemSys>.Inst.SelectUseGrowValue;
        Singleton<GrowItemSys>.Inst.SelectUseGrowValueProtocal = !Singleton<GrowItemSys>.Inst.SelectUseGrowValueProtocal;
        this.mGrowItemInfo.SetCheckIcon();
    }
    /// <summary>
    /// Choosing a ticket only changes the shared ticket kind. AutoSelectGrowItem then redraws both
    /// ticket rows' highlight and the success rate, which is read per ticket kind.
    /// </summary>
    public void SelectTigerTicket()
    {
        Singleton<GrowItemSys>.Inst.TicketKind = GrowItemSys.eTicketKind.Tiger;
        mGrowItemInfo.AutoSelectGrowItem();
    }

    public void SelectDragonTicket()
    {
        Singleton<GrowItemSys>.Inst.TicketKind = GrowItemSys.eTicketKind.Dragon;
        mGrowItemInfo.AutoSelectGrowItem();
    }

    public void SetLeftBtnText(uint left)
    {
        this.mLeftBtnText.text = GText.Get(left);
    }

    public void SetTitle(uint title)
    {
        this.mTitle.text = GText.Get(title);
    }

    public void SetLeftBtnInteractable(bool Flag)
    {
        this.mLeftBtn.interactable = Flag;
    }

    public void SetRightBtnInteractable(bool Flag)
    {
        this.mRightBtn.interactable = Flag;
    }

    public void SetCheckBokInteractable(bool Flag)
    {
        this.mCheckBox.interactable = Flag;
    }

    public void SetTigerInteractable(bool Flag)
    {
        this.mTiger.interactable = Flag;
    }

    public void SetDragInteractable(bool Flag)
    {
        this.mDragon.interactable = Flag;
    }

    public void UpdateMoneyInfo()
    {
        this.mMoney.text = Singleton<GPlayerData>.Inst.Money.ToString();
        this.mGoldMoney.text = Singleton<GPlayerData>.Inst.GoldMoney.ToString();
        this.mGrowValue.text = Singleton<GPlayerData>.Inst.GrowItemValue.ToString();
    }

    /// <summary>
    /// Indices 255 and 254 blank the label instead of looking up a warrior. Any other index is
    /// passed to GetWarrior, and that warrior's name is formatted into text 21749.
    /// </summary>
    public void WarriorName(byte warriorIdx)
    {
        if (warriorIdx == Byte.MaxValue || warriorIdx == 254)
        {
            mWarriorName.text = string.Empty;
            return;
        }
        else
        {
            mWarriorName.text = string.Format(GText.Get(21749), GFunction.GetWarName(Singleton<GPlayerData>.Inst.GetWarrior(warriorIdx).ID));
        }

    }

    /// <summary>
    /// The selection flags are reset before mGrowItemInfo.Set, so its SetCheckIcon starts with the
    /// checkmark hidden. The checkbox is disabled when the current step needs zero grow value.
    /// </summary>
    public void InitData()
    {
        Singleton<GrowItemSys>.Inst.SelectUseGrowValue = false;
        Singleton<GrowItemSys>.Inst.SelectUseGrowValueProtocal = false;
        UpdateMoneyInfo();
        mGrowDatilInfo.SetGrowInfo();
        mGrowItemInfo.Set();
        SetCheckBokInteractable(!(Singleton<GrowItemSys>.Inst.GetGrowNeedValue() == 0));
        WarriorName(Singleton<GrowItemSys>.Inst.ItemInfo.UseIdx);
    }

    /// <summary>
    /// Reloads GrowItemSys data first, so the money labels, cost panel and checkbox all read the
    /// updated item. Unlike SelectRefresh, it leaves the detail panel and warrior name as they are.
    /// </summary>
    public void RefreshData()
    {
        Singleton<GrowItemSys>.Inst.UpdateGrowItemData();
        UpdateMoneyInfo();
        mGrowItemInfo.Update();
        CheckGrowValue();
        SetCheckBokInteractable(!(Singleton<GrowItemSys>.Inst.GetGrowNeedValue() == 0));
    }

    /// <summary>
    /// Puts the grow-level text and every active base-value text back to scale 1, undoing the 2x
    /// pulse that UpgradeMove applies.
    /// </summary>
    public void ResetSize()
    {
        TransformUtil.SetLocalScaleX(mGrowDatilInfo.OriginalItem.GrowLv.GetComponent<Transform>(), 1.0f);
        TransformUtil.SetLocalScaleY(mGrowDatilInfo.OriginalItem.GrowLv.GetComponent<Transform>(), 1.0f);
        TransformUtil.SetLocalScaleZ(mGrowDatilInfo.OriginalItem.GrowLv.GetComponent<Transform>(), 1.0f);

        for (int i = 0; i < mGrowDatilInfo.BaseValueAy.Length; i++)
        {
            if (mGrowDatilInfo.BaseValueAy[i].gameObject.activeSelf)
            {
                TransformUtil.SetLocalScaleX(mGrowDatilInfo.BaseValueAy[i].GetComponent<Transform>(), 1.0f);
                TransformUtil.SetLocalScaleY(mGrowDatilInfo.BaseValueAy[i].GetComponent<Transform>(), 1.0f);
                TransformUtil.SetLocalScaleZ(mGrowDatilInfo.BaseValueAy[i].GetComponent<Transform>(), 1.0f);
            }
        }
    }

    /// <summary>
    /// With Play set, builds one DOTween sequence stored in GrowItemSys.SequenceSetp and keeps
    /// SequencePlaying true until OnComplete clears both and refreshes the list and panels. At 0 s
    /// the grow level and the active base values scale to 2 over 0.1 s. A 0.3 s interval ends at
    /// 0.4 s, where SetGrowInfo writes the new values. Another 0.3 s brings the sequence to 0.7 s,
    /// and all the labels scale back to 1 by 0.8 s. Without Play, the same redraw and refresh
    /// happen at once.
    /// </summary>
    public void UpgradeMove(bool Play)
    {
        if (Play)
        {
            Singleton<GrowItemSys>.Inst.SequencePlaying = true;

            Singleton<GrowItemSys>.Inst.SequenceSetp = DG.Tweening.DOTween.Sequence().OnComplete(delegate
            {
                Singleton<GrowItemSys>.Inst.SequenceSetp = null;
                Singleton<GrowItemSys>.Inst.SequencePlaying = false;
                ScrollRefreshData();
                RefreshData();
            });

            for (int i = 0; i < mGrowDatilInfo.BaseValueAy.Length; i++)
            {
                if (mGrowDatilInfo.BaseValueAy[i].gameObject.activeSelf)
                {
                    Singleton<GrowItemSys>.Inst.SequenceSetp.Insert(0, mGrowDatilInfo.BaseValueAy[i].GetComponent<RectTransform>().DOScale(2.0f, 0.1f));
                }
            }

            Singleton<GrowItemSys>.Inst.SequenceSetp.Insert(0, mGrowDatilInfo.OriginalItem.GrowLv.GetComponent<RectTransform>().DOScale(2.0f, 0.1f));
            Singleton<GrowItemSys>.Inst.SequenceSetp.AppendInterval(0.3f);

            // The text changes while the labels are enlarged, between the two 0.3 s pauses.
            Singleton<GrowItemSys>.Inst.SequenceSetp.AppendCallback(new TweenCallback(mGrowDatilInfo.SetGrowInfo));

            Singleton<GrowItemSys>.Inst.SequenceSetp.AppendInterval(0.3f);

            Singleton<GrowItemSys>.Inst.SequenceSetp.Append(mGrowDatilInfo.OriginalItem.GrowLv.GetComponent<RectTransform>().DOScale(1.0f, 0.1f));

            for (int i = 0; i < mGrowDatilInfo.BaseValueAy.Length; i++)
            {
                if (mGrowDatilInfo.BaseValueAy[i].gameObject.activeSelf)
                {
                    // Inserted at 0.7 s so the base values shrink together with the grow-level
                    // text appended just above.
                    Singleton<GrowItemSys>.Inst.SequenceSetp.Insert(0.7f, mGrowDatilInfo.BaseValueAy[i].GetComponent<RectTransform>().DOScale(1.0f, 0.1f));
                }
            }
        }
        else
        {
            mGrowDatilInfo.SetGrowInfo();
            ScrollRefreshData();
            RefreshData();
        }
    }

    /// <summary>
    /// Full redraw for a newly chosen item. It reloads data, then refreshes the money labels,
    /// detail panel, costs, checkbox state and warrior label.
    /// </summary>
    public void SelectRefresh()
    {
        Singleton<GrowItemSys>.Inst.UpdateGrowItemData();
        UpdateMoneyInfo();
        mGrowDatilInfo.SetGrowInfo();
        mGrowItemInfo.Update();
        CheckGrowValue();
        SetCheckBokInteractable(!(Singleton<GrowItemSys>.Inst.GetGrowNeedValue() == 0));
        WarriorName(Singleton<GrowItemSys>.Inst.ItemInfo.UseIdx);
    }

    /// <summary>
    /// Drops a grow-value selection that can no longer apply, either because the player lacks
    /// enough or because the step needs none. Both flags are cleared together and the checkmark is
    /// redrawn. Nothing changes if the option was not selected.
    /// </summary>
    private void CheckGrowValue()
    {
        if (!Singleton<GrowItemSys>.Inst.CheckGrowValueEnough() || Singleton<GrowItemSys>.Inst.GetGrowNeedValue() == 0)
        {
            if (Singleton<GrowItemSys>.Inst.SelectUseGrowValue)
            {
                Singleton<GrowItemSys>.Inst.SelectUseGrowValue = false;
                Singleton<GrowItemSys>.Inst.SelectUseGrowValueProtocal = false;
                this.mGrowItemInfo.SetCheckIcon();
            }
        }
    }


    /// <summary>
    /// Re-checks the grow-value option before refreshing the list and running SelectRefresh.
    /// SelectRefresh calls CheckGrowValue again after reloading data.
    /// </summary>
    public void RefreshSelect()
    {
        CheckGrowValue();
        this.mScrollSys.RefreshData();
        this.SelectRefresh();
    }

    public void ScrollRefreshData()
    {
        this.mScrollSys.RefreshData();
    }

    /// <summary>
    /// Moves the list to the given entry and then redraws it.
    /// </summary>
    public void ScrollMoveToSomeOne(int someOne)
    {
        mScrollSys.MoveToSomeOneForOneUnit(someOne);
        mScrollSys.RefreshData();
    }

    public void SetScroll()
    {
        // The list is sized to at least 11 rows: 4 bag items give 11 rows, and 20 give 20.
        int count = Singleton<BagSys>.Inst.ItemDataCount < 11 ? 11 : Singleton<BagSys>.Inst.ItemDataCount;
        mScrollSys.CommonExpand(count);
        this.mScrollSys.RefreshData();
    }

    /// <summary>
    /// pageAy[0] becomes the shared UI kind, and only the GrowItem kind assigns UISwitch here.
    /// SetScroll runs before UISwitch.InitData, so the list is expanded before the unit
    /// initializes.
    /// </summary>
    private void SelectUI(int[] pageAy)
    {
        Singleton<GrowItemSys>.Inst.UIKind = EnumUtil.ToEnum<GrowItemSys.eUIKind>(pageAy[0]);

        switch (Singleton<GrowItemSys>.Inst.UIKind)
        {
            case GrowItemSys.eUIKind.GrowItem: UISwitch = GFunction.GetUnit<GrowItem>(ref mGrowItem); break;
        }

        SetScroll();
        UISwitch.InitData();
    }

    /// <summary>
    /// Enters continuous mode: sets ContinuousFlag, clears UISell and relabels the left button. It
    /// also locks the right button, the checkbox and both ticket buttons, while the left button
    /// stays usable. While the flag is set, CheckBoxButton ignores presses.
    /// </summary>
    public void StartContinuous()
    {
        Singleton<GrowItemSys>.Inst.ContinuousFlag = true;
        Singleton<GrowItemSys>.Inst.UISell = false;
        SetLeftBtnText(21314);
        SetRightBtnInteractable(false);
        SetCheckBokInteractable(false);
        SetTigerInteractable(false);
        SetDragInteractable(false);
    }

    /// <summary>
    /// Reverses StartContinuous but clears only the protocol selection flag. RefreshSelect then
    /// re-checks the grow-value option and redraws everything.
    /// </summary>
    public void CancelContinuous()
    {
        Singleton<GrowItemSys>.Inst.ContinuousFlag = false;
        Singleton<GrowItemSys>.Inst.SelectUseGrowValueProtocal = false;
        SetLeftBtnText(20344);
        SetRightBtnInteractable(true);
        SetCheckBokInteractable(true);
        SetTigerInteractable(true);
        SetDragInteractable(true);
        RefreshSelect();
    }

    /// <summary>
    /// Restores the idle button state without touching ContinuousFlag. Unlike CancelContinuous, it
    /// also re-enables the left button and does not refresh.
    /// </summary>
    public void ResetAllBtn()
    {
        SetLeftBtnText(20344);
        SetRightBtnInteractable(true);
        SetLeftBtnInteractable(true);
        SetCheckBokInteractable(true);
        SetTigerInteractable(true);
        SetDragInteractable(true);
        Singleton<GrowItemSys>.Inst.SelectUseGrowValueProtocal = false;
    }

    #endregion

    #region BASE_CALLBACK

    protected override void OnLoadComplete()
    {
        mScrollSys.Init();
    }

    /// <summary>
    /// The ticket-times query is sent before the page is set up.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(Singleton<GrowItemSys>.Inst.TICKET_TIMES, null);
        SelectUI(pageAy);
    }

    #endregion

    #region PROPERTY
    /// <summary>
    /// The resource name is the Unity object's own name.
    /// </summary>
    public override string ResName { get { return name; } }
    #endregion

    #region MemberValue

    [SerializeField]
    private Button mLeftBtn = null;
    [SerializeField]
    private Button mRightBtn = null;
    [SerializeField]
    private Button mCheckBox = null;
    [SerializeField]
    private Button mTiger = null;
    [SerializeField]
    private Button mDragon = null;
    [SerializeField]
    private Text mLeftBtnText = null;
    [SerializeField]
    private Text mTitle = null;
    [SerializeField]
    private Text mMoney = null;
    [SerializeField]
    private Text mGoldMoney = null;
    [SerializeField]
    private Text mGrowValue = null;
    [SerializeField]
    public GameObject ShowObj = null;

    /// <summary>
    /// Page unit chosen in SelectUI. CloseUI, ReturnPage, RightButton and LeftButton all forward to
    /// it.
    /// </summary>
    IGrowItem UISwitch = null;

    /// <summary>
    /// Passed by ref to GFunction.GetUnit when the GrowItem page is chosen.
    /// </summary>
    GrowItem mGrowItem = null;

    [Serializable]
    private struct sSimpleItem
    {
        public Image ColorLv;
        public Image Icon;
        public Image StarLv;
        public Text GrowLv;

        /// <summary>
        /// Sets every reference to null; Flag is not read.
        /// </summary>
        public sSimpleItem(bool Flag)
        {
            ColorLv = null;
            Icon = null;
            StarLv = null;
            GrowLv = null;
        }
    }
    [Serializable]
    private struct sAttributes
    {
        public GameObject Self;
        public Text AttName;

        public sAttributes(bool Flag)
        {
            Self = null;
            AttName = null;
        }
    }
    [SerializeField]
    private InfiniteScrollSys mScrollSys = null;
    [SerializeField]
    private Text mWarriorName = null;
    /// <summary>
    /// Detail panel. OriginalItem shows the selected item, and AttributesAy, BaseValueAy and
    /// UpgradeValueAy are parallel rows indexed together in SetDetailInfo.
    /// </summary>
    [Serializable]
    private class sGrowDetailInfo
    {
        public Text ItemName;
        public Text GrowLimit;
        public sSimpleItem OriginalItem = new sSimpleItem(true);
        public sAttributes[] AttributesAy;
        public Text[] BaseValueAy;
        public Text[] UpgradeValueAy;
        public GameObject Arror;
        public Button Btn;

        public void SetGrowInfo()
        {
            SetName();
            SetGrowLimit();
            SetIcon();
            SetDetailInfo();
            SetBtn();
        }

        private void SetBtn()
        {
            // Listeners are cleared first, so repeated SetGrowInfo calls leave a single handler.
            // The handler reads ItemInfo when clicked, not when bound.
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(delegate
            {
                GFunction.ItemHint(Singleton<GrowItemSys>.Inst.ItemInfo);
            });
        }

        private void SetName()
        {
            ItemName.text = Singleton<GrowItemSys>.Inst.ItemInfo.Name;
            ItemName.color = GColor.GetColorLv(Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv);
        }

        private void SetGrowLimit()
        {
            byte color = Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv;
            byte lv = Singleton<GrowItemSys>.Inst.ItemInfo.GrowLv;
            string str = string.Empty;
            Color color1 = new Color();
            // A color level of 0 is treated as 1, so the GROW_UP_LIMIT index color - 1 is never
            // negative. Levels 0 and 1 both read entry 0, and level 3 reads entry 2.
            if (color <= 0) { color = 1; }
            str = string.Format(GText.Get(20340), lv, Singleton<GrowItemSys>.Inst.GROW_UP_LIMIT[color - 1]);
            // The text color and the arrow's visibility both follow CheckGrowLvLimit.
            color1 = (Singleton<GrowItemSys>.Inst.CheckGrowLvLimit() ? GColor.Game_Color_21 : GColor.Game_Color_36);
            GrowLimit.text = GText.ColorText(str, color1);
            Arror.SetActive(Singleton<GrowItemSys>.Inst.CheckGrowLvLimit());
        }

        private void SetIcon()
        {
            ushort itemId = Singleton<GrowItemSys>.Inst.ItemInfo.ID;
            byte colorLv = Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv;
            byte growLv = Singleton<GrowItemSys>.Inst.ItemInfo.GrowLv;
            byte kind = Singleton<GrowItemSys>.Inst.ItemInfo.Kind;
            byte rank = Singleton<GrowItemSys>.Inst.ItemInfo.Rank;
            OriginalItem.Icon.overrideSprite = GFunction.GetItemIcon(itemId);
            OriginalItem.ColorLv.overrideSprite = GFunction.GetColorLvIcon(colorLv);
            // Grow level 0 shows no text; any other level is formatted by ItemSys according to the
            // item kind.
            OriginalItem.GrowLv.text = growLv == 0 ? string.Empty : Singleton<ItemSys>.Inst.SetGrowLvStr(kind, growLv);

            // Rank 0 hides the star image; any other rank shows the matching star icon.
            if (rank == 0)
            {
                OriginalItem.StarLv.gameObject.SetActive(false);
            }
            else
            {
                OriginalItem.StarLv.gameObject.SetActive(true);
                OriginalItem.StarLv.overrideSprite = GFunction.GetRankStarIcon(rank);
            }
        }

        private void SetDetailInfo()
        {
            // All DETAILINFO_MAX slots are hidden first, so each of the three arrays must hold at
            // least that many entries. Each list then reveals only as many rows as it returns.
            // With 3 names and a max of 5, rows 0 to 2 show and rows 3 to 4 stay hidden.
            for (int i = 0; i < Singleton<GrowItemSys>.Inst.DETAILINFO_MAX; i++)
            {
                AttributesAy[i].Self.SetActive(false);
                BaseValueAy[i].gameObject.SetActive(false);
                UpgradeValueAy[i].gameObject.SetActive(false);
            }

            string[] NameAy = Singleton<GrowItemSys>.Inst.GetAttributesName();

            for (int i = 0; i < NameAy.Length; i++)
            {
                // Entries beyond DETAILINFO_MAX are skipped rather than indexed.
                if (i >= Singleton<GrowItemSys>.Inst.DETAILINFO_MAX) { continue; }
                AttributesAy[i].Self.SetActive(true);
                AttributesAy[i].AttName.text = NameAy[i];
            }

            string[] LeftAy = Singleton<GrowItemSys>.Inst.GetBaseValue();

            for (int i = 0; i < LeftAy.Length; i++)
            {
                if (i >= Singleton<GrowItemSys>.Inst.DETAILINFO_MAX) { continue; }
                BaseValueAy[i].gameObject.SetActive(true);
                BaseValueAy[i].text = LeftAy[i];
            }

            string[] RightAy = Singleton<GrowItemSys>.Inst.GetUpgradeValue();

            for (int i = 0; i < RightAy.Length; i++)
            {
                if (i >= Singleton<GrowItemSys>.Inst.DETAILINFO_MAX) { continue; }
                UpgradeValueAy[i].gameObject.SetActive(true);
                UpgradeValueAy[i].text = RightAy[i];
            }
        }
    }
    [Serializable]
    private class sGrowCostItem
    {
        public GameObject Arrow;
        public Image Select;
        public Text CostAndOwn;
        /// <summary>
        /// Which ticket this row shows. Its byte value indexes both TICKET_ITEM_ID and the grow
        /// data's RateAy.
        /// </summary>
        public GrowItemSys.eTicketKind TicketKind = GrowItemSys.eTicketKind.Tiger;

        public void SetCostInfo()
        {
            SetCostItemNum();
            SetSelect();
        }

        private void SetCostItemNum()
        {
            // Compares the owned count from the bag with this ticket's cost at the current
            // grow-level index. Text 20146 receives the owned count, then the cost. Owning 2
            // against a cost of 3 gets the shortage color; owning 3 against a cost of 3 does not.
            ushort ownNum = GFunction.GetBagItemTotalNum(Singleton<GrowItemSys>.Inst.TICKET_ITEM_ID[Convert.ToByte(TicketKind)]);
            byte ItemIdx = Singleton<GrowItemSys>.Inst.GetGrowLvIdx(Singleton<GrowItemSys>.Inst.ItemInfo.GrowLv, Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv);
            byte costNum = Singleton<GData>.Inst.GetGrowItem(ItemIdx).RateAy[Convert.ToByte(TicketKind)].ItemNum;
            CostAndOwn.text = string.Format(GText.Get(20146), ownNum, costNum);
            CostAndOwn.color = costNum > ownNum ? GColor.Game_Color_31 : GColor.RandomValue;
        }

        private void SetSelect()
        {
            // The highlight and arrow show only on the row whose ticket matches the shared ticket
            // kind.
            Select.gameObject.SetActive(TicketKind == Singleton<GrowItemSys>.Inst.TicketKind);
            Arrow.SetActive(TicketKind == Singleton<GrowItemSys>.Inst.TicketKind);
        }
    }

    [Serializable]
    private class sGrowItemInfo
    {
        public Text HitInfo;
        public Text GrowValueCost;
        public Text MoneyCost;
        public Text SuccessRate;
        public Image CheckIcon;
        public GameObject GrowValueGroup;
        public sGrowCostItem Tiger;
        public sGrowCostItem Dragon;

        /// <summary>
        /// Initial draw. Update also refreshes the success rate first, although AutoSelectGrowItem
        /// recomputes it at the end of both.
        /// </summary>
        public void Set()
        {
            SetCostInfo();            
            SetGrowValueGroup();
            SetCheckIcon();
            AutoSelectGrowItem();
        }

        public void Update()
        {
            SetSuccessRate();
            SetCostInfo();            
            SetGrowValueGroup();
            SetCheckIcon();
            AutoSelectGrowItem();
        }

        /// <summary>
        /// The grow-value need is looked up by color index and grow-level index. The checkmark
        /// follows SelectUseGrowValue only when that need is nonzero; otherwise it is left as it
        /// was.
        /// </summary>
        public void SetCheckIcon()
        {
            byte ColorIdx = Singleton<GrowItemSys>.Inst.GetColorLvIdx(Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv);
            byte GrowLvIdx = Singleton<GrowItemSys>.Inst.GetGrowLvIdx(Singleton<GrowItemSys>.Inst.ItemInfo.GrowLv, Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv);
            uint GrowValueNeed = Singleton<GData>.Inst.GetGrowItem(GrowLvIdx).GrowDataAy[ColorIdx].NeedValue;

            if (GrowValueNeed != 0)
            {
                CheckIcon.gameObject.SetActive(Singleton<GrowItemSys>.Inst.SelectUseGrowValue);
            }
        }

        public void SetGrowValueGroup()
        {
            byte ColorIdx = Singleton<GrowItemSys>.Inst.GetColorLvIdx(Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv);
            byte GrowLvIdx = Singleton<GrowItemSys>.Inst.GetGrowLvIdx(Singleton<GrowItemSys>.Inst.ItemInfo.GrowLv, Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv);
            uint GrowValueNeed = Singleton<GData>.Inst.GetGrowItem(GrowLvIdx).GrowDataAy[ColorIdx].NeedValue;

            // The grow-value cost row is hidden when the step needs none.
            GrowValueGroup.SetActive(!(GrowValueNeed == 0));
        }

        public void SetSuccessRate()
        {
            byte GrowLvIdx = Singleton<GrowItemSys>.Inst.GetGrowLvIdx(Singleton<GrowItemSys>.Inst.ItemInfo.GrowLv, Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv);
            byte TicketIdx = Convert.ToByte(Singleton<GrowItemSys>.Inst.TicketKind);
            ushort SuccessRate = Singleton<GData>.Inst.GetGrowItem(GrowLvIdx).RateAy[TicketIdx].Rate;
            // The stored rate is scaled by 0.1 for display, so 755 shows as 75.5%.
            this.SuccessRate.text = string.Format("{0}%", SuccessRate * 0.1f);
        }

        public void SetCostInfo()
        {
            byte ColorIdx = Singleton<GrowItemSys>.Inst.GetColorLvIdx(Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv);
            byte GrowLvIdx = Singleton<GrowItemSys>.Inst.GetGrowLvIdx(Singleton<GrowItemSys>.Inst.ItemInfo.GrowLv, Singleton<GrowItemSys>.Inst.ItemInfo.ColorLv);
            uint GrowValueNeed = Singleton<GData>.Inst.GetGrowItem(GrowLvIdx).GrowDataAy[ColorIdx].NeedValue;
            GrowValueCost.text = GrowValueNeed.ToString();
            MoneyCost.text = Singleton<GrowItemSys>.Inst.GetGrowItemCost().ToString();
        }

        /// <summary>
        /// Redraws both ticket rows, then the success rate for the shared ticket kind.
        /// </summary>
        public void AutoSelectGrowItem()
        {
            Tiger.SetCostInfo();
            Dragon.SetCostInfo();
            SetSuccessRate();
        }
    }
    #endregion
}
