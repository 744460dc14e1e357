using UnityEngine;
using MyIails;

/// <summary>
/// The blacksmith: a Buy page listing StoreSys.StoreList two items a row for copper money, and a Sold
/// page where items picked in the bag are sold through StoreSys.SoldOut.
/// </summary>
public class SmithyStore : IStore, IStoreDragUnitG01, IStoreSecondaryPage, IStoreSoldOut
{
    private sStore mStoreData;
    private ushort mIdx;
    /// <summary>
    /// Labels of the sell panel's buttons: select all, deselect, (unused), (unused), confirm.
    /// </summary>
    private readonly uint[] SOLD_BTN_NAME = new uint[] {20453, 20454, 0, 0, 20005};
    private readonly uint[] OTHER_PAGE_NAME = new uint[] {20324, 20453, 0, 0};

    StoreSys.eSmithyNum mKind = StoreSys.eSmithyNum.Buy;
    BagSys.eSelectionKind mSelectionKind = BagSys.eSelectionKind.AllSelect;

    StoreSys.eStoreGroup mBuyGroup = StoreSys.eStoreGroup.G_TOP1 | StoreSys.eStoreGroup.G_MID1 | StoreSys.eStoreGroup.Page;
    StoreSys.eStoreGroup mSoldGroup = StoreSys.eStoreGroup.G_TOP1 | StoreSys.eStoreGroup.G_MID4 | StoreSys.eStoreGroup.Page;

    public byte SecodaryPageIdx { get; set; }

    public void SecondaryPageSwitch(ref GameObject Obj)
    {
        SetSecondaryPageKind(GFunction.BtnNameConverIdx(Obj.name));
        Singleton<StoreSys>.Inst.InitStoreData();
        Singleton<StoreSys>.Inst.UI.SetScroll();
    }

    private void SetSecondaryPageKind(byte Idx)
    {
        mKind = GFunction.GetBtnConverKind<StoreSys.eSmithyNum>(Idx);
        Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<StoreSys.eSmithyNum>(mKind);
        Singleton<StoreSys>.Inst.StoreNum = mKind.ToInt();
        SecodaryPageIdx = mKind.ToByte();

        Singleton<BagSys>.Inst.ClearMultiSelect();
        if (mKind == StoreSys.eSmithyNum.Sold)
        {
            Singleton<StoreSys>.Inst.UI.SetUIGroup(mSoldGroup);
            SetSoldPanel();
            // Items to sell are picked in the bag, which opens beside the store.
            Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.BagStore);
        }
        else
        {
            Singleton<StoreSys>.Inst.UI.SetUIGroup(mBuyGroup);
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Bag))
                MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Bag, true);
        }
    }

    public void SetSecondaryPageName()
    {
        Singleton<StoreSys>.Inst.UI.SetPageName(OTHER_PAGE_NAME);
    }

    private void SetSoldPanel()
    {
        Singleton<StoreSys>.Inst.UI.SetMid04BtnName(SOLD_BTN_NAME);
        Singleton<StoreSys>.Inst.UI.SetMid04CoinGroup(true, false, StoreSys.ICON_MOMEY, StoreSys.ICON_NO_ITEM);
        Singleton<StoreSys>.Inst.UI.SetMid04BtnFun(StoreSys.eMID04BtnKind.UpperLeft, () => SelectAll(BagSys.eSelectionKind.AllSelect));
        Singleton<StoreSys>.Inst.UI.SetMid04BtnFun(StoreSys.eMID04BtnKind.UpperRight, () => SelectAll(BagSys.eSelectionKind.AntiSelect));
        Singleton<StoreSys>.Inst.UI.SetMid04BtnFun(StoreSys.eMID04BtnKind.Confirm, SellSelected);
        SetSoldOutText();
    }

    private void SelectAll(BagSys.eSelectionKind kind)
    {
        mSelectionKind = kind;
        Singleton<BagSys>.Inst.SetMultiSelectKindOfAll(BagItems(), false, ref mSelectionKind);
        Singleton<StoreSys>.Inst.UI.SetMid04SetBtnColor(StoreSys.eMID04BtnKind.UpperLeft, mSelectionKind);
    }

    private ItemInfo[] BagItems()
    {
        var items = new ItemInfo[Singleton<BagSys>.Inst.ItemDataCount];
        for (int i = 0; i < items.Length; i++)
            Singleton<BagSys>.Inst.TryGetItemData(i, ref items[i]);
        return items;
    }

    private void SellSelected()
    {
        if (Singleton<BagSys>.Inst.GetMultiSelectData().Count == 0)
            return;
        Singleton<StoreSys>.Inst.SoldOut();
    }

    #region IStoreSoldOut
    /// <summary>
    /// Shows the total sell price and the number of picked items.
    /// </summary>
    public void SetSoldOutText()
    {
        Singleton<StoreSys>.Inst.UI.SetMid04CoinValueAndSelect(Singleton<BagSys>.Inst.GetMultiSelectPrice().ToString(), string.Empty,
            Singleton<BagSys>.Inst.GetMultiSelectDisplayCount().ToString());
    }

    public void ShowGetSoldOutText()
    {
        Singleton<StoreSys>.Inst.UI.SetFadeOut(string.Format("+{0}", Singleton<BagSys>.Inst.GetMultiSelectPrice()));
    }

    public void RefreshSoldOut()
    {
        Singleton<BagSys>.Inst.ClearMultiSelect();
        SetSoldOutText();
        RefreshCurrencyInfo();
    }
    #endregion

    public uint GetBonusValue()
    {
        return Singleton<GPlayerData>.Inst.Money;
    }

    private void SetBonus()
    {
        Singleton<StoreSys>.Inst.UI.SetTopType01Icon(new ushort[] {0, StoreSys.ICON_MOMEY, 0});
        Singleton<StoreSys>.Inst.UI.SetTopType01Value(Singleton<StoreSys>.Inst.GetInfoAy(0, GetBonusValue(), 0));
    }

    public void RefreshCurrencyInfo()
    {
        Singleton<StoreSys>.Inst.UI.SetTopType01Value(Singleton<StoreSys>.Inst.GetInfoAy(0, GetBonusValue(), 0));
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        Singleton<StoreSys>.Inst.PreviewFlag = false;
    }

    public void Return()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    public void InitData()
    {
        if (!Singleton<StoreSys>.Inst.PreviewFlag)
        {
            byte idx = 0;
            // AssignFlag is one-shot: an assigned page opens once, later opens start on Buy.
            if (Singleton<StoreSys>.Inst.AssignFlag)
            {
                idx = (byte)EnumUtil.AutoSelectConverToIdx<StoreSys.eSmithyNum>((StoreSys.eSmithyNum)SecodaryPageIdx);
                Singleton<StoreSys>.Inst.AssignFlag = false;
            }
            SetSecondaryPageKind(idx);
        }
        Singleton<StoreSys>.Inst.UI.SetTopType01TitleActive(false);
        Singleton<StoreSys>.Inst.InitStoreData();
        SetBonus();
        for (int i = 0; i < 4; i++)
            Singleton<StoreSys>.Inst.UI.SetPageHint(i, false);
        for (int i = 0; i < 3; i++)
            Singleton<StoreSys>.Inst.UI.SetTopType01Dot(i, false);
    }

    public void UpdateDragUnitG01(int count, ref DragUnitG01.sStoreUnitG01[] Unit)
    {
        for (var i = 0; i < Unit.Length; i++)
        {
            // Two cells a row: row 3 shows items 6 and 7.
            mIdx = (ushort)(count * 2 + i);
            if (mIdx < Singleton<StoreSys>.Inst.StoreList.Count)
            {
                mStoreData = Singleton<StoreSys>.Inst.StoreList[mIdx];
                bool soldOut = Singleton<StoreSys>.Inst.CheckSoldOut(mStoreData);
                Unit[i].Self.gameObject.SetActive(true);
                Unit[i].Name.text = Singleton<StoreSys>.Inst.GetName(Singleton<GData>.Inst.GetItemType(mStoreData.ItemID), mStoreData.Num);
                Unit[i].Name.color = GColor.GetColorLv(GFunction.GetItemColor(mStoreData.ItemID));
                Unit[i].SoldOut.gameObject.SetActive(soldOut);
                Unit[i].Mask.SetActive(soldOut);
                ItemIconManager.ProcessNormal(ref Unit[i].ItemIcon, mStoreData.ItemID, (uint)mStoreData.Num);
                Unit[i].Info.gameObject.SetActive(mStoreData.Explain != 0);
                if (mStoreData.Explain != 0)
                    Unit[i].Info.text = GText.Get(mStoreData.Explain);
                Unit[i].Suggest.gameObject.SetActive(false);
                Unit[i].TradeinPriceObj.SetActive(false);
                Unit[i].PriceObj.SetActive(true);
                Unit[i].Price.text = mStoreData.Discount.ToString();
                Unit[i].PriceIcon.overrideSprite = GFunction.GetItemIcon(mStoreData.PriceKind);
                Singleton<StoreSys>.Inst.SetBuyItem(ref Unit[i].Self, mIdx);
                Singleton<StoreSys>.Inst.SetRewardDisplay(ref Unit[i].IconBtn, mIdx);
            }
            else
            {
                ItemIconManager.ProcessClose(ref Unit[i].ItemIcon);
                Unit[i].Self.gameObject.SetActive(false);
            }
        }
    }
}
