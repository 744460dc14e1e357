/*
 * Runs the PKCoin store page with the shared G01 store flow. InitData settles the page kind, then
 * sets the UI group and title, calls InitStoreData, and shows the balance and clears dots.
 * SecondaryPageSwitch reruns the kind choice and reload on a tab press. StoreSys carries the
 * shared state through AssignFlag, PreviewFlag and StoreNum, and SecodaryPageIdx is this page's
 * stored byte. UpdateDragUnitG01 draws two entries per row step and binds buy and reward handlers
 * for every cell.
 */
using GameDLL;
using UnityEngine;
using MyIails;

public class MilitantStore : IStore, IStoreDragUnitG01, IStoreSecondaryPage
{
    /// <summary>
    /// Holds the entry of the cell being drawn; each filled cell replaces it.
    /// </summary>
    private sStore mStoreData;
    /// <summary>
    /// Per-cell StoreList index, count * 2 + i.
    /// </summary>
    private ushort mIdx;
    /// <summary>
    /// Selected by the converted kind in SetBonus; that index has to be 0, 1 or 2.
    /// </summary>
    private readonly ushort[] BONUS_ITEM_ICON = new ushort[] {28, 0, 27};
    /// <summary>
    /// Whole array goes to SetPageName.
    /// </summary>
    private readonly uint[] OTHER_PAGE_NAME = new uint[] {20324, 0, 0, 0};

    /// <summary>
    /// SetSecondaryPageKind works only while this is Product; InitData assigns it first.
    /// </summary>
    StoreSys.eMilitantNum mMilitantKind = StoreSys.eMilitantNum.Product;

    /// <summary>
    /// Reapplied both when the page opens and when a tab changes.
    /// </summary>
    StoreSys.eStoreGroup mStoreGroup = StoreSys.eStoreGroup.G_TOP1 | StoreSys.eStoreGroup.G_TOP1_TITLE |
                                       StoreSys.eStoreGroup.G_MID1 | StoreSys.eStoreGroup.Page;

    #region _二级页签(通用)

    /// <summary>
    /// Read by InitData as the preselected kind when AssignFlag is set.
    /// </summary>
    public byte SecodaryPageIdx { get; set; }

    /// <summary>
    /// The kind and StoreNum are updated before InitStoreData and SetScroll, so the rebuild uses
    /// the new selection.
    /// </summary>
    public void SecondaryPageSwitch(ref GameObject Obj)
    {
        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);
        SetSecondaryPageKind(GFunction.BtnNameConverIdx(Obj.name));
        Singleton<StoreSys>.Inst.InitStoreData();
        Singleton<StoreSys>.Inst.UI.SetScroll();
    }

    /// <summary>
    /// Converts the button index to a kind for tab colours and StoreNum; no case matches unless
    /// mMilitantKind is Product, and then nothing is changed.
    /// </summary>
    private void SetSecondaryPageKind(byte Idx)
    {
        StoreSys.eMilitantNum tKind;
        switch (mMilitantKind)
        {
            case StoreSys.eMilitantNum.Product:
                tKind = GFunction.GetBtnConverKind<StoreSys.eMilitantNum>(Idx);
                Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<StoreSys.eMilitantNum>(tKind);
                Singleton<StoreSys>.Inst.StoreNum = tKind.ToInt();
                SecodaryPageIdx = ((StoreSys.eMilitantNum) mMilitantKind).ToByte();
                break;
        }
    }

    #endregion 二级页签(通用)

    #region 三级页签

    public void SetSecondaryPageName()
    {
        Singleton<StoreSys>.Inst.UI.SetPageName(OTHER_PAGE_NAME);
    }

    #endregion 三级页签

    #region _首项货币(通用)
    /// <summary>
    /// Top-bar balance is read from GPlayerData.PKCoin.
    /// </summary>
    public uint GetBonusValue()
    {
        return Singleton<GPlayerData>.Inst.PKCoin;
    }

    /// <summary>
    /// Only the middle icon and value slots are set; if the kind converts to index 2 the icon row
    /// is {0, 27, 0}.
    /// </summary>
    private void SetBonus()
    {
        var Icon = new ushort[]
        {
            0, BONUS_ITEM_ICON[EnumUtil.AutoSelectConverToIdx<StoreSys.eMilitantNum>(mMilitantKind)], 0
        };
        var Value = Singleton<StoreSys>.Inst.GetInfoAy(0, GetBonusValue(), 0);
        Singleton<StoreSys>.Inst.UI.SetTopType01Icon(Icon);
        Singleton<StoreSys>.Inst.UI.SetTopType01Value(Value);
    }

    /// <summary>
    /// Only the number is redrawn; icons stay as SetBonus left them.
    /// </summary>
    public void RefreshCurrencyInfo()
    {
        var Value = Singleton<StoreSys>.Inst.GetInfoAy(0, GetBonusValue(), 0);
        Singleton<StoreSys>.Inst.UI.SetTopType01Value(Value);
    }

    #endregion _首项货币(通用)

    #region _红点(通用)
    /// <summary>
    /// Turns off page hints 0 to 3 and top-bar dots 0 to 2.
    /// </summary>
    private void SetVipDot()
    {
        for (int i = 0; i < 4; i++)
            Singleton<StoreSys>.Inst.UI.SetPageHint(i, false);

        for (int i = 0; i < 3; i++)
            Singleton<StoreSys>.Inst.UI.SetTopType01Dot(i, false);
    }
    #endregion _红点(通用)

    #region _UI切换(通用)
    /// <summary>
    /// Clearing PreviewFlag on exit makes the next InitData pick a page again.
    /// </summary>
    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        Singleton<StoreSys>.Inst.PreviewFlag = false;
    }

    /// <summary>
    /// Goes back one page with PreviewFlag untouched.
    /// </summary>
    public void Return()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    #endregion _UI切换(通用)

    #region _初始化(通用)
    /// <summary>
    /// If PreviewFlag is set, the previous kind and StoreNum are kept. Otherwise the kind is chosen
    /// before InitStoreData, and the balance and dots are drawn last.
    /// </summary>
    public void InitData()
    {
        if (!Singleton<StoreSys>.Inst.PreviewFlag)
        {
            byte tMilitantKind = 0;

            // A set AssignFlag takes the kind from SecodaryPageIdx by direct cast and is cleared,
            // so it applies once.
            if (Singleton<StoreSys>.Inst.AssignFlag)
            {
                mMilitantKind = (StoreSys.eMilitantNum) SecodaryPageIdx;
                tMilitantKind = SecodaryPageIdx;
                Singleton<StoreSys>.Inst.AssignFlag = false;
            }
            else
            {
                // Default start is Product with button index 0.
                mMilitantKind = StoreSys.eMilitantNum.Product;
                tMilitantKind = 0;
            }

            SetSecondaryPageKind(tMilitantKind);
        }

        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);

        Singleton<StoreSys>.Inst.UI.SetTopType01Title(20504);
        Singleton<StoreSys>.Inst.InitStoreData();

        SetBonus();
        SetVipDot();
    }

    #endregion _初始化(通用)

    #region _内容滚动(通用)
    /// <summary>
    /// With count 2 and two cells the entries are 4 and 5; a StoreList of 5 entries hides the
    /// second cell.
    /// </summary>
    public void UpdateDragUnitG01(int count, ref DragUnitG01.sStoreUnitG01[] Unit)
    {
        for (var i = 0; i < Unit.Length; i++)
        {
            mIdx = (ushort) (count * 2 + i);

            // Past the end the icon is closed and the cell is hidden; mIdx is still used for the
            // buy and hint setup below.
            if (mIdx < Singleton<StoreSys>.Inst.StoreList.Count)
            {
                mStoreData = Singleton<StoreSys>.Inst.StoreList[mIdx];

                Unit[i].Self.gameObject.SetActive(true);
                Unit[i].Name.text = Singleton<StoreSys>.Inst
                    .GetName(Singleton<GData>.Inst.GetItemType(mStoreData.ItemID), mStoreData.Num);
                Unit[i].Name.color = GColor.GetColorLv(GFunction.GetItemColor(mStoreData.ItemID));
                // The same CheckSoldOut result drives the badge and the mask.
                Unit[i].SoldOut.gameObject.SetActive(Singleton<StoreSys>.Inst.CheckSoldOut(mStoreData));
                Unit[i].Mask.SetActive(Singleton<StoreSys>.Inst.CheckSoldOut(mStoreData));
                ItemIconManager.ProcessNormal(ref Unit[i].ItemIcon, mStoreData.ItemID, (uint)mStoreData.Num);

                // A zero Explain hides the info text; otherwise Limit picks its colour.
                if (mStoreData.Explain != 0)
                {
                    Unit[i].Info.gameObject.SetActive(true);
                    Unit[i].Info.text = GText.Get(mStoreData.Explain);
                    if (Singleton<StoreSys>.Inst.Limit(mStoreData))
                    {
                        Unit[i].Info.color = GColor.Game_Color_31;
                    }
                    else
                    {
                        Unit[i].Info.color = GColor.Game_Color_21;
                    }
                }
                else Unit[i].Info.gameObject.SetActive(false);

                // A zero IconNum hides the suggestion tag; any other value styles it through
                // StoreSys.
                if (mStoreData.IconNum != 0)
                {
                    Unit[i].Suggest.gameObject.SetActive(true);
                    Unit[i].Suggest.color = Singleton<StoreSys>.Inst.GetSuggesBGColor(mStoreData.IconNum);
                    Unit[i].SuggestName.text = Singleton<StoreSys>.Inst.GetSuggesString(mStoreData.IconNum);
                    Unit[i].SuggestName.color = Singleton<StoreSys>.Inst.GetSuggesStringColor(mStoreData.IconNum);
                }
                else Unit[i].Suggest.gameObject.SetActive(false);

                // One price is shown when Pricing equals Discount; Pricing 30 with Discount 20
                // shows 20 as the trade-in price and 30 as the original.
                if (mStoreData.Pricing == mStoreData.Discount)
                {
                    Unit[i].TradeinPriceObj.SetActive(false);
                    Unit[i].PriceObj.SetActive(true);

                    Unit[i].Price.text = mStoreData.Pricing.ToString();
                    Unit[i].PriceIcon.overrideSprite = GFunction.GetItemIcon(mStoreData.PriceKind);
                }
                else
                {
                    Unit[i].TradeinPriceObj.SetActive(true);
                    Unit[i].PriceObj.SetActive(false);

                    Unit[i].TradeinPrice.text = mStoreData.Discount.ToString();
                    Unit[i].TradeinPriceIcon.overrideSprite = GFunction.GetItemIcon(mStoreData.PriceKind);

                    Unit[i].OriginalPirce.text = mStoreData.Pricing.ToString();
                    Unit[i].OriginalPriceIcon.overrideSprite = GFunction.GetItemIcon(mStoreData.PriceKind);
                }
            }
            else
            {
                ItemIconManager.ProcessClose(ref Unit[i].ItemIcon);
                Unit[i].Self.gameObject.SetActive(false);
            }

            // Binding uses mIdx, the index computed for this cell.
            Singleton<StoreSys>.Inst.SetBuyItem(ref Unit[i].Self, mIdx);
            Singleton<StoreSys>.Inst.SetRewardDisplay(ref Unit[i].IconBtn, mIdx);
        }
    }

    #endregion _内容滚动(通用)
}
