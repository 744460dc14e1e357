using UnityEngine;
using MyIails;

/// <summary>
/// Gold-ingot store with two main tabs, the ingot shop and the rich pavilion, each with its own
/// secondary pages; prices are paid in gold (GoldMoney).
/// </summary>
public class GoldIngotStore : CurrencyStore, IStoreMainPage
{
    private readonly uint[] OTHER_PAGE_NAME = new uint[] {20324, 0, 0, 0};

    StoreSys.eGoldIngotStore mMainKind = StoreSys.eGoldIngotStore.GoldIngot;

    StoreSys.eStoreGroup mStoreGroup = StoreSys.eStoreGroup.G_TOP1 | StoreSys.eStoreGroup.G_TOP1_MAIN_PAGE |
                                       StoreSys.eStoreGroup.G_MID1 | StoreSys.eStoreGroup.Page;

    public byte MainPageIdx { get; set; }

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

    public override void SecondaryPageSwitch(ref GameObject Obj)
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
                SetSecondaryPage<StoreSys.eGoldIngotNum>(Idx);
                break;
            case StoreSys.eGoldIngotStore.RichPavilion:
                SetSecondaryPage<StoreSys.eRichPavilionNum>(Idx);
                break;
        }
    }

    public override void SetSecondaryPageName()
    {
        Singleton<StoreSys>.Inst.UI.SetPageName(OTHER_PAGE_NAME);
    }

    protected override ushort BonusIcon
    {
        get { return StoreSys.ICON_GOLD_MONEY; }
    }

    public override uint GetBonusValue()
    {
        return Singleton<GPlayerData>.Inst.GoldMoney;
    }

    public override void InitData()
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
        InitPage();
    }

    protected override void ShowPrice(ref DragUnitG01.sStoreUnitG01 Unit, sStore data)
    {
        if (data.Explain != 0)
            Unit.Info.color = Singleton<StoreSys>.Inst.Limit(data) ? GColor.Game_Color_31 : GColor.Game_Color_21;
        Unit.Suggest.gameObject.SetActive(data.IconNum != 0);
        if (data.IconNum != 0)
        {
            Unit.Suggest.color = Singleton<StoreSys>.Inst.GetSuggesBGColor(data.IconNum);
            Unit.SuggestName.text = Singleton<StoreSys>.Inst.GetSuggesString(data.IconNum);
            Unit.SuggestName.color = Singleton<StoreSys>.Inst.GetSuggesStringColor(data.IconNum);
        }
        // Equal list and discount prices show one price; otherwise both are shown.
        bool onSale = data.Pricing != data.Discount;
        Unit.TradeinPriceObj.SetActive(onSale);
        Unit.PriceObj.SetActive(!onSale);
        if (onSale)
        {
            Unit.TradeinPrice.text = data.Discount.ToString();
            Unit.TradeinPriceIcon.overrideSprite = GFunction.GetItemIcon(data.PriceKind);
            Unit.OriginalPirce.text = data.Pricing.ToString();
            Unit.OriginalPriceIcon.overrideSprite = GFunction.GetItemIcon(data.PriceKind);
        }
        else
        {
            Unit.Price.text = data.Pricing.ToString();
            Unit.PriceIcon.overrideSprite = GFunction.GetItemIcon(data.PriceKind);
        }
    }
}
