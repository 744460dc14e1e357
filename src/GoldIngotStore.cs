using UnityEngine;
using MyIails;

/// <summary>
/// Gold-ingot store with two main tabs, the ingot shop and the rich pavilion, each with its own
/// secondary pages; prices are paid in gold (GoldMoney).
/// </summary>
public class GoldIngotStore : IStore, IStoreDragUnitG01, IStoreSecondaryPage, IStoreMainPage
{
    private sStore mStoreData;
    private ushort mIdx;
    private readonly uint[] OTHER_PAGE_NAME = new uint[] {20324, 0, 0, 0};

    StoreSys.eGoldIngotStore mMainKind = StoreSys.eGoldIngotStore.GoldIngot;

    StoreSys.eStoreGroup mStoreGroup = StoreSys.eStoreGroup.G_TOP1 | StoreSys.eStoreGroup.G_TOP1_MAIN_PAGE |
                                       StoreSys.eStoreGroup.G_MID1 | StoreSys.eStoreGroup.Page;

    public byte MainPageIdx { get; set; }

    public byte SecodaryPageIdx { get; set; }

    public void MainPageSwitch(ref GameObject Obj)
    {
        StoreSys.eGoldIngotStore kind = GFunction.GetBtnConverKind<StoreSys.eGoldIngotStore>(Obj.name);
        // Re-clicking the active tab is ignored.
        if (kind == mMainKind)
            return;
        SetMainPageKind(kind);
        SetSecondaryPageKind(0);
        Singleton<StoreSys>.Inst.InitStoreData();
        Singleton<StoreSys>.Inst.UI.SetScroll();
    }

    private void SetMainPageKind(StoreSys.eGoldIngotStore kind)
    {
        mMainKind = kind;
        MainPageIdx = kind.ToByte();
        Singleton<StoreSys>.Inst.UI.SetMainPageColor<StoreSys.eGoldIngotStore>(mMainKind);
    }

    /// <summary>
    /// Text ids of the two tab names; 0 hides a tab. The ids of the ingot-shop and rich-pavilion
    /// names are not known from the code, so the tab row stays hidden and the store opens on the
    /// ingot shop (an assigned open can still reach the pavilion).
    /// </summary>
    private readonly uint[] MAIN_PAGE_NAME = new uint[] {0, 0, 0};

    public void SetMainPageName()
    {
        Singleton<StoreSys>.Inst.UI.SetMainPageName(MAIN_PAGE_NAME);
    }

    public void SecondaryPageSwitch(ref GameObject Obj)
    {
        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);
        SetSecondaryPageKind(GFunction.BtnNameConverIdx(Obj.name));
        Singleton<StoreSys>.Inst.InitStoreData();
        Singleton<StoreSys>.Inst.UI.SetScroll();
    }

    private void SetSecondaryPageKind(byte Idx)
    {
        switch (mMainKind)
        {
            case StoreSys.eGoldIngotStore.GoldIngot:
                StoreSys.eGoldIngotNum ingot = GFunction.GetBtnConverKind<StoreSys.eGoldIngotNum>(Idx);
                Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<StoreSys.eGoldIngotNum>(ingot);
                Singleton<StoreSys>.Inst.StoreNum = ingot.ToInt();
                SecodaryPageIdx = ingot.ToByte();
                break;
            case StoreSys.eGoldIngotStore.RichPavilion:
                StoreSys.eRichPavilionNum rich = GFunction.GetBtnConverKind<StoreSys.eRichPavilionNum>(Idx);
                Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<StoreSys.eRichPavilionNum>(rich);
                Singleton<StoreSys>.Inst.StoreNum = rich.ToInt();
                SecodaryPageIdx = rich.ToByte();
                break;
        }
    }

    public void SetSecondaryPageName()
    {
        Singleton<StoreSys>.Inst.UI.SetPageName(OTHER_PAGE_NAME);
    }

    public uint GetBonusValue()
    {
        return Singleton<GPlayerData>.Inst.GoldMoney;
    }

    private void SetBonus()
    {
        Singleton<StoreSys>.Inst.UI.SetTopType01Icon(new ushort[] {0, StoreSys.ICON_GOLD_MONEY, 0});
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
            // AssignFlag is one-shot: an assigned tab and page open once, later opens start on the
            // first page of the ingot shop.
            if (Singleton<StoreSys>.Inst.AssignFlag)
            {
                SetMainPageKind((StoreSys.eGoldIngotStore)MainPageIdx);
                byte idx = (mMainKind == StoreSys.eGoldIngotStore.RichPavilion)
                    ? (byte)EnumUtil.AutoSelectConverToIdx<StoreSys.eRichPavilionNum>((StoreSys.eRichPavilionNum)SecodaryPageIdx)
                    : (byte)EnumUtil.AutoSelectConverToIdx<StoreSys.eGoldIngotNum>((StoreSys.eGoldIngotNum)SecodaryPageIdx);
                SetSecondaryPageKind(idx);
                Singleton<StoreSys>.Inst.AssignFlag = false;
            }
            else
            {
                SetMainPageKind(StoreSys.eGoldIngotStore.GoldIngot);
                SetSecondaryPageKind(0);
            }
        }
        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);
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
            if (mIdx >= Singleton<StoreSys>.Inst.StoreList.Count)
            {
                ItemIconManager.ProcessClose(ref Unit[i].ItemIcon);
                Unit[i].Self.gameObject.SetActive(false);
                continue;
            }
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
            {
                Unit[i].Info.text = GText.Get(mStoreData.Explain);
                Unit[i].Info.color = Singleton<StoreSys>.Inst.Limit(mStoreData) ? GColor.Game_Color_31 : GColor.Game_Color_21;
            }
            Unit[i].Suggest.gameObject.SetActive(mStoreData.IconNum != 0);
            if (mStoreData.IconNum != 0)
            {
                Unit[i].Suggest.color = Singleton<StoreSys>.Inst.GetSuggesBGColor(mStoreData.IconNum);
                Unit[i].SuggestName.text = Singleton<StoreSys>.Inst.GetSuggesString(mStoreData.IconNum);
                Unit[i].SuggestName.color = Singleton<StoreSys>.Inst.GetSuggesStringColor(mStoreData.IconNum);
            }
            // Equal list and discount prices show one price; otherwise both are shown.
            bool onSale = mStoreData.Pricing != mStoreData.Discount;
            Unit[i].TradeinPriceObj.SetActive(onSale);
            Unit[i].PriceObj.SetActive(!onSale);
            if (onSale)
            {
                Unit[i].TradeinPrice.text = mStoreData.Discount.ToString();
                Unit[i].TradeinPriceIcon.overrideSprite = GFunction.GetItemIcon(mStoreData.PriceKind);
                Unit[i].OriginalPirce.text = mStoreData.Pricing.ToString();
                Unit[i].OriginalPriceIcon.overrideSprite = GFunction.GetItemIcon(mStoreData.PriceKind);
            }
            else
            {
                Unit[i].Price.text = mStoreData.Pricing.ToString();
                Unit[i].PriceIcon.overrideSprite = GFunction.GetItemIcon(mStoreData.PriceKind);
            }
            Singleton<StoreSys>.Inst.SetBuyItem(ref Unit[i].Self, mIdx);
            Singleton<StoreSys>.Inst.SetRewardDisplay(ref Unit[i].IconBtn, mIdx);
        }
    }
}
