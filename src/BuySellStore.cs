/*
 * Runs the two pages of a copper-money shop on StoreSys's shared store UI. A page switch turns the
 * clicked button's name into an index and sets mKind. It then clears the bag's selection and shows
 * either the sell layout with the bag open beside it, or the buy layout with the bag closed.
 * StoreSys then reloads its data and scroll. On the sell page the three panel buttons select all,
 * deselect and sell. The IStoreSoldOut members keep the price and count texts in step with the
 * bag's selection.
 */
using UnityEngine;
using MyIails;

/// <summary>
/// A shop with a Buy page listing StoreSys.StoreList two items a row for copper money, and a Sold
/// page where items picked in the bag are sold through StoreSys.SoldOut. TKind is the shop's page
/// enum (grocery, smithy, portable).
/// </summary>
public abstract class BuySellStore<TKind> : CurrencyStore, IStoreSoldOut where TKind : struct
{
    /// <summary>
    /// Labels of the sell panel's buttons: select all, deselect, (unused), (unused), confirm.
    /// </summary>
    private readonly uint[] SOLD_BTN_NAME = new uint[] {20453, 20454, 0, 0, 20005};
    private readonly uint[] OTHER_PAGE_NAME = new uint[] {20324, 20453, 0, 0};

    /// <summary>
    /// The page kind that means selling; mKind is compared with it to choose the sell or the buy
    /// layout.
    /// </summary>
    private readonly TKind mSold;
    TKind mKind;
    BagSys.eSelectionKind mSelectionKind = BagSys.eSelectionKind.AllSelect;

    /// <summary>
    /// Both layouts share the top bar and the page tabs; only the sell layout shows the MID4 panel
    /// whose buttons and coin fields SetSoldPanel fills.
    /// </summary>
    StoreSys.eStoreGroup mBuyGroup = StoreSys.eStoreGroup.G_TOP1 | StoreSys.eStoreGroup.G_MID1 | StoreSys.eStoreGroup.Page;
    StoreSys.eStoreGroup mSoldGroup = StoreSys.eStoreGroup.G_TOP1 | StoreSys.eStoreGroup.G_MID4 | StoreSys.eStoreGroup.Page;

    protected BuySellStore(TKind buy, TKind sold)
    {
        mKind = buy;
        mSold = sold;
    }

    public override void SecondaryPageSwitch(ref GameObject Obj)
    {
        SetSecondaryPageKind(GFunction.BtnNameConverIdx(Obj.name));
        Singleton<StoreSys>.Inst.InitStoreData();
        Singleton<StoreSys>.Inst.UI.SetScroll();
    }

    private void SetSecondaryPageKind(byte Idx)
    {
        mKind = SetSecondaryPage<TKind>(Idx);

        // Cleared on every switch, so items picked for sale are not still selected after moving to
        // another page.
        Singleton<BagSys>.Inst.ClearMultiSelect();
        if (mKind.Equals(mSold))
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

    public override void SetSecondaryPageName()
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
        // mSelectionKind goes by ref, so the button colour follows whatever kind
        // SetMultiSelectKindOfAll leaves in it, not necessarily the kind asked for.
        Singleton<BagSys>.Inst.SetMultiSelectKindOfAll(BagItems(), false, ref mSelectionKind);
        Singleton<StoreSys>.Inst.UI.SetMid04SetBtnColor(StoreSys.eMID04BtnKind.UpperLeft, mSelectionKind);
    }

    private ItemInfo[] BagItems()
    {
        // One slot per bag item; a slot that TryGetItemData does not fill keeps its default value.
        var items = new ItemInfo[Singleton<BagSys>.Inst.ItemDataCount];
        for (int i = 0; i < items.Length; i++)
            Singleton<BagSys>.Inst.TryGetItemData(i, ref items[i]);
        return items;
    }

    private void SellSelected()
    {
        // With nothing picked, no sale is sent to StoreSys.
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

    /// <summary>
    /// Reads the selection's price, so it shows the earned amount only while the sold items are
    /// still selected, that is before RefreshSoldOut clears them.
    /// </summary>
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

    protected override ushort BonusIcon
    {
        get { return StoreSys.ICON_MOMEY; }
    }

    public override uint GetBonusValue()
    {
        return Singleton<GPlayerData>.Inst.Money;
    }

    public override void InitData()
    {
        // In preview mode the current page is left as it stands and only the list is rebuilt.
        if (!Singleton<StoreSys>.Inst.PreviewFlag)
        {
            byte idx = 0;
            // AssignFlag is one-shot: an assigned page opens once, later opens start on Buy.
            if (Singleton<StoreSys>.Inst.AssignFlag)
            {
                // SecodaryPageIdx is first turned into a TKind value and then into that value's
                // page index.
                idx = (byte)EnumUtil.AutoSelectConverToIdx<TKind>((TKind)System.Enum.ToObject(typeof(TKind), SecodaryPageIdx));
                Singleton<StoreSys>.Inst.AssignFlag = false;
            }
            SetSecondaryPageKind(idx);
        }
        InitPage();
    }

    protected override void ShowPrice(ref DragUnitG01.sStoreUnitG01 Unit, sStore data)
    {
        // Buy rows hide the suggestion and trade-in price and show the discounted price, with the
        // item icon for PriceKind.
        Unit.Suggest.gameObject.SetActive(false);
        Unit.TradeinPriceObj.SetActive(false);
        Unit.PriceObj.SetActive(true);
        Unit.Price.text = data.Discount.ToString();
        Unit.PriceIcon.overrideSprite = GFunction.GetItemIcon(data.PriceKind);
    }
}
