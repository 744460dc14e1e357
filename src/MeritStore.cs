/*
 * Drives a single merit store page. Unlike the complex store it has no main page switch, only
 * secondary tabs under the Product kind, and its top bar shows activity coin under a fixed title.
 * InitData chooses the page and sets StoreNum through SetSecondaryPageKind, then loads data.
 * UpdateDragUnitG01 fills grid cells straight from StoreSys.StoreList. No grid row is reserved
 * here, so a cell's grid index is its list index.
 */
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class MeritStore : IStore, IStoreDragUnitG01, IStoreSecondaryPage
{
    sStore mStoreData;
    ushort mIdx;

    /// <summary>
    /// Icon IDs indexed by mMeritKind's converted index. Only the middle top slot uses the chosen
    /// one.
    /// </summary>
    private readonly ushort[] BONUS_ITEM_ICON = new ushort[]
    {
        5, 
        28, 
        27
    };
    private readonly uint[] OTHER_PAGE_NAME = new uint[]
    {
        20324,
        0,
        0,
        0,
    };
    /// <summary>
    /// SetSecondaryPageKind acts only while this is Product. When AssignFlag is set, InitData fills
    /// it from SecodaryPageIdx.
    /// </summary>
    StoreSys.eMeritNum mMeritKind = StoreSys.eMeritNum.Product;


    StoreSys.eStoreGroup mStoreGroup = StoreSys.eStoreGroup.G_TOP1 | 
                                       StoreSys.eStoreGroup.G_TOP1_TITLE |
                                       StoreSys.eStoreGroup.G_MID1 |
                                       StoreSys.eStoreGroup.Page;
    // 二级页面
    public byte SecodaryPageIdx { get; set; }
    public void SecondaryPageSwitch(ref GameObject Obj)
    {
        // Each tab switch reapplies the UI groups, updates StoreNum, then reloads the data and
        // resets the scroll, in that order.
        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);
        SetSecondaryPageKind(GFunction.BtnNameConverIdx(Obj.name));
        Singleton<StoreSys>.Inst.InitStoreData();
        Singleton<StoreSys>.Inst.UI.SetScroll();
    }

    /// <summary>
    /// Maps Idx to an eMeritNum tab, colours it, writes its integer value to StoreNum and its byte
    /// value to SecodaryPageIdx. When mMeritKind is not Product, nothing changes.
    /// </summary>
    void SetSecondaryPageKind(byte Idx)
    {
        switch (mMeritKind)
        {
            case StoreSys.eMeritNum.Product:
                StoreSys.eMeritNum En = GFunction.GetBtnConverKind<StoreSys.eMeritNum>(Idx);
                Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<StoreSys.eMeritNum>(En);
                Singleton<StoreSys>.Inst.StoreNum = GUtil.ToInt<StoreSys.eMeritNum>(En);
                SecodaryPageIdx = GUtil.ToByte<StoreSys.eMeritNum>(En);
                break;
        }
    }
    public void SetSecondaryPageName()
    {
        Singleton<StoreSys>.Inst.UI.SetPageName(OTHER_PAGE_NAME);
    }

    // 资源信息
    public uint GetBonusValue()
    {
        // Always the activity coin, whichever tab is shown.
        return Singleton<GPlayerData>.Inst.ActivityCoin;
    }
    void SetBonus()
    {
        // Only the middle slot is filled. Its icon is chosen by mMeritKind's index, not by a main
        // page kind.
        ushort[] mConvertAy = new ushort[]
        {
            0,
            BONUS_ITEM_ICON[EnumUtil.AutoSelectConverToIdx<StoreSys.eMeritNum>(mMeritKind)], 
            0,
        };
        uint[] mVauleAy = Singleton<StoreSys>.Inst.GetInfoAy(0, GetBonusValue(), 0);

        Singleton<StoreSys>.Inst.UI.SetTopType01Icon(mConvertAy);
        Singleton<StoreSys>.Inst.UI.SetTopType01Value(mVauleAy);
    }
    public void RefreshCurrencyInfo()
    {
        // Refreshes the value only; the icon stays as SetBonus set it.
        uint[] mVauleAy = Singleton<StoreSys>.Inst.GetInfoAy(0, GetBonusValue(), 0);
        Singleton<StoreSys>.Inst.UI.SetTopType01Value(mVauleAy);
    }

    void SetVipDot()
    {
        // Clears four page hints and three top dots every time.
        for (int i = 0; i < 4; ++i)
            Singleton<StoreSys>.Inst.UI.SetPageHint(i, false);
        for (int i = 0; i < 3; ++i)
            Singleton<StoreSys>.Inst.UI.SetTopType01Dot(i, false);
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        // Clearing PreviewFlag makes the next InitData choose the page again.
        Singleton<StoreSys>.Inst.PreviewFlag = false;
    }

    public void Return()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitData()
    {
        // With AssignFlag set, SecodaryPageIdx sets both mMeritKind and the page index. Any value
        // other than Product's makes SetSecondaryPageKind skip, so StoreNum keeps its earlier
        // value. The flag is cleared so that the assignment applies once.
        if (!Singleton<StoreSys>.Inst.PreviewFlag)
        {
            byte mIdx = 0;
            if (Singleton<StoreSys>.Inst.AssignFlag)
            {
                mMeritKind = (StoreSys.eMeritNum)SecodaryPageIdx;
                mIdx = SecodaryPageIdx;
                Singleton<StoreSys>.Inst.AssignFlag = false;
            }
            else
            {
                mMeritKind = StoreSys.eMeritNum.Product;
                mIdx = 0;
            }
            SetSecondaryPageKind(mIdx);
        }
        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);
        // The top bar title comes from a fixed text ID and is set on each InitData.
        Singleton<StoreSys>.Inst.UI.SetTopType01Title(20503);
        Singleton<StoreSys>.Inst.InitStoreData();

        SetBonus();
        SetVipDot();
    }

    /// <summary>
    /// DragUnitG01 刷新
    /// </summary>
    public void UpdateDragUnitG01(int count, ref DragUnitG01.sStoreUnitG01[] Unit)
    {
        for (int i = 0; i < Unit.Length; ++i)
        {
            // The grid index count * 2 + i is used as it is. For example, count 3 and i 1 read
            // StoreList[7].
            mIdx = (ushort)(count * 2 + i);
            // Cells past the end of StoreList have their icon closed and the cell object is
            // deactivated here.
            if (mIdx < Singleton<StoreSys>.Inst.StoreList.Count)
            {
                mStoreData = Singleton<StoreSys>.Inst.StoreList[mIdx];
                
                // 显示物品
                Unit[i].Self.gameObject.SetActive(true);

                // 设置名称
                Unit[i].Name.text = Singleton<StoreSys>.Inst.GetName(
                    Singleton<GData>.Inst.GetItemType(mStoreData.ItemID), mStoreData.Num);
                Unit[i].Name.color = GColor.GetColorLv(GFunction.GetItemColor(mStoreData.ItemID));
                

                // 显示SoldOut和背景
                Unit[i].SoldOut.gameObject.SetActive(Singleton<StoreSys>.Inst.CheckSoldOut(mStoreData));
                // CheckSoldOut is called for both the badge and the mask with the same entry.
                Unit[i].Mask.SetActive(Singleton<StoreSys>.Inst.CheckSoldOut(mStoreData));

                // 图标
                ItemIconManager.ProcessNormal(
                    ref Unit[i].ItemIcon,
                    mStoreData.ItemID,
                    (uint)mStoreData.Num);

                // 显示剩余数量文本
                if (mStoreData.Explain == 0)
                {
                    Unit[i].Info.gameObject.SetActive(false);
                }
                else
                {
                    Unit[i].Info.gameObject.SetActive(true);
                    Unit[i].Info.text = GText.Get(mStoreData.Explain);
                    // Limit picks the info colour: Game_Color_31 when true, Game_Color_21
                    // otherwise.
                    if (Singleton<StoreSys>.Inst.Limit(mStoreData))
                        Unit[i].Info.color = GColor.Game_Color_31;
                    else
                        Unit[i].Info.color = GColor.Game_Color_21;
                }

                // 标注超值促销、限时
                if (mStoreData.IconNum != 0)
                {
                    Unit[i].Suggest.gameObject.SetActive(true);
                    Unit[i].Suggest.color = Singleton<StoreSys>.Inst.GetSuggesBGColor(mStoreData.IconNum);
                    Unit[i].SuggestName.text = Singleton<StoreSys>.Inst.GetSuggesString(mStoreData.IconNum);
                    Unit[i].SuggestName.color = Singleton<StoreSys>.Inst.GetSuggesStringColor(mStoreData.IconNum);
                }
                else
                {
                    Unit[i].Suggest.gameObject.SetActive(false);
                }

                // Equal Pricing and Discount shows one price. Otherwise the discounted price is
                // shown beside the original, both with the PriceKind icon.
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

            // Runs for every cell, including hidden ones past the end of the list.
            Singleton<StoreSys>.Inst.SetBuyItem(ref Unit[i].Self, mIdx);
            Singleton<StoreSys>.Inst.SetRewardDisplay(ref Unit[i].IconBtn, mIdx);
        }
    }
}
