/*
 * Drives the exchange store screen. Only the Exchange main page is drawn here; choosing any other
 * main page hands off to the MeltingSys screen. Items come from StoreSys.ExchangeItemList as IDs
 * resolved through GData.GetStore, and a flag per entry in ExchangeCanbuyList drives each cell's
 * sold-out display and count text. InitData chooses the kind and page, requests exchange times,
 * opens UI 3 if needed, then loads data and fills a top bar with gold and soul stone. As in the
 * complex store, the first grid row is kept for an information panel and list indices are offset
 * by two.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class ExchangeStore : IStore, IStoreDragUnitG01, IStoreSecondaryPage, IStoreMainPage
{
    sStore mStoreData;
    ushort mIdx;

    /// <summary>
    /// SetBonus uses only the first two icons, for the gold and soul stone slots.
    /// </summary>
    private readonly ushort[] BONUS_ITEM_ICON = new ushort[]
    {
        1, 
        49, 
        0
    };

    private readonly uint[] OTHER_PAGE_NAME = new uint[]
    {
        20324,
        0,
        0,
        0,
    };

    private readonly uint[] MAIN_PAGE_NAME = new uint[]
    {
        20488,
        20127,
        21068,
    };

    /// <summary>
    /// Introduction text IDs, indexed by the main page kind. The first two entries are 0.
    /// </summary>
    private readonly uint[] INTRODUCTION = new uint[]
    {
        0,
        0,
        21393
    };
    /// <summary>
    /// Starts on Exchange, the only kind this screen draws itself.
    /// </summary>
    StoreSys.eExchangeStore mExchangeStoreKind = StoreSys.eExchangeStore.Exchange;

    StoreSys.eStoreGroup mStoreGroup = StoreSys.eStoreGroup.G_MID1 | 
                                       StoreSys.eStoreGroup.Page | 
                                       StoreSys.eStoreGroup.G_TOP2|
                                       StoreSys.eStoreGroup.G_MIDTOP4;

    public byte SecodaryPageIdx { get; set; }

    // 一级页面
    public byte MainPageIdx { get; set; }
    uint[] GetMainPageName()
    {
        // All kinds fall through to OTHER_PAGE_NAME.
        switch (mExchangeStoreKind)
        {
            case StoreSys.eExchangeStore.Warrior:
            case StoreSys.eExchangeStore.Equip:
            case StoreSys.eExchangeStore.Exchange:
            default:
                return OTHER_PAGE_NAME;
        }
    }
    public void MainPageSwitch(ref GameObject Obj)
    {
        // A repeat tap returns early. Exchange stays on this screen. Any other kind goes back one
        // page, sets ExChangeUI, and opens MeltingSys with the same integer value converted to its
        // kind enum. mExchangeStoreKind keeps the new kind after the screen is left.
        StoreSys.eExchangeStore testKind = GFunction.GetBtnConverKind<StoreSys.eExchangeStore>(Obj.name);
        if (mExchangeStoreKind == testKind)
            return;
        mExchangeStoreKind = testKind;
        switch (mExchangeStoreKind)
        {
            case StoreSys.eExchangeStore.Exchange:
                break;
            default:
                MonoSingleton<UGUIManager>.Inst.LastPage();
                Singleton<MeltingSys>.Inst.ExChangeUI = true;
                Singleton<MeltingSys>.Inst.OpenUI(EnumUtil.ToEnum<MeltingSys.eMeltingKind>(GUtil.ToInt<StoreSys.eExchangeStore>(mExchangeStoreKind)));
                break;
        }
    }

    public void SetMainPageName()
    {
        Singleton<StoreSys>.Inst.UI.SetMainPageName(MAIN_PAGE_NAME);
    }

    // 二级页面
    public void SecondaryPageSwitch(ref GameObject Obj)
    {
        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);
        SetSecondaryPageKind(GFunction.BtnNameConverIdx(Obj.name));
        Singleton<StoreSys>.Inst.InitStoreData();
        Singleton<StoreSys>.Inst.UI.SetScroll();
    }

    void SetSecondaryPageKind(byte Idx)
    {
        // Only Exchange maps the index to a tab. Other kinds leave StoreNum and SecodaryPageIdx
        // unchanged.
        switch (mExchangeStoreKind)
        {
            case StoreSys.eExchangeStore.Exchange:
                StoreSys.eExchangeNum testKind = GFunction.GetBtnConverKind<StoreSys.eExchangeNum>(Idx);
                Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<StoreSys.eExchangeNum>(testKind);
                Singleton<StoreSys>.Inst.StoreNum = GUtil.ToInt<StoreSys.eExchangeNum>(testKind);
                SecodaryPageIdx = GUtil.ToByte<StoreSys.eExchangeNum>(testKind);
                break;
        }
    }
    public void SetSecondaryPageName()
    {
        Singleton<StoreSys>.Inst.UI.SetPageName(GetMainPageName());
    }

    // 资源信息
    void SetBonus()
    {
        // Two icon slots paired with two values, gold then soul stone, shown on the second top bar
        // style.
        ushort[] mConvertAy = new ushort[]
        {
            BONUS_ITEM_ICON[0],
            BONUS_ITEM_ICON[1]
        };

        uint[] mVauleAy = Singleton<StoreSys>.Inst.GetInfoAy(
            Singleton<GPlayerData>.Inst.GoldMoney, 
            Singleton<GPlayerData>.Inst.SoulStone);

        Singleton<StoreSys>.Inst.UI.SetTopType02Icon(mConvertAy);
        Singleton<StoreSys>.Inst.UI.SetTopType02Value(mVauleAy);
    }
    void SetIntroductionText()
    {
        Singleton<StoreSys>.Inst.UI.SetMidTop04Info(INTRODUCTION[EnumUtil.AutoSelectConverToIdx<StoreSys.eExchangeStore>(mExchangeStoreKind)]);
    }
    public void RefreshCurrencyInfo()
    {
        // Refreshes only the two values; the icons set by SetBonus stay.
        uint[] mVauleAy = Singleton<StoreSys>.Inst.GetInfoAy(
            Singleton<GPlayerData>.Inst.GoldMoney, 
            Singleton<GPlayerData>.Inst.SoulStone);

        Singleton<StoreSys>.Inst.UI.SetTopType02Value(mVauleAy);
    }

    void SetVipDot()
    {
        // Clears four page hints and three dots on the first top bar style.
        for (int i = 0; i < 4; ++i)
            Singleton<StoreSys>.Inst.UI.SetPageHint(i, false);
        for (int i = 0; i < 3; ++i)
            Singleton<StoreSys>.Inst.UI.SetTopType01Dot(i, false);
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

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitData()
    {
        // As in the complex store, PreviewFlag keeps the previous page. AssignFlag applies
        // MainPageIdx and SecodaryPageIdx once and is then cleared. With neither flag set, the
        // default is Exchange, page 0.
        if (!Singleton<StoreSys>.Inst.PreviewFlag)
        {
            byte mIdx = 0;
            if (Singleton<StoreSys>.Inst.AssignFlag)
            {
                mExchangeStoreKind = (StoreSys.eExchangeStore)MainPageIdx;
                mIdx = SecodaryPageIdx;
                Singleton<StoreSys>.Inst.AssignFlag = false;
            }
            else
            {
                mExchangeStoreKind = StoreSys.eExchangeStore.Exchange;
                mIdx = 0;
            }
            Singleton<StoreSys>.Inst.UI.SetMainPageColor<StoreSys.eExchangeStore>(mExchangeStoreKind);
            SetSecondaryPageKind(mIdx);
        }
        // These calls run in every path, preview included. UI 3 is opened only when it is not
        // already visible.
        Singleton<StoreSys>.Inst.InquiryExchangeTime();
        if(!MonoSingleton<UGUIManager>.Inst.IsUIVisible(3))
            MonoSingleton<UGUIManager>.Inst.OpenUI(3);
        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);
        Singleton<StoreSys>.Inst.InitStoreData();

        SetBonus();
        SetIntroductionText();
        SetVipDot();
    }

    /// <summary>
    /// DragUnitG01 刷新
    /// </summary>
    public void UpdateDragUnitG01(int count, ref DragUnitG01.sStoreUnitG01[] Unit)
    {
        for (int i = 0; i < Unit.Length; ++i)
        {
            // Grid index count * 2 + i. For example, count 2 and i 0 give 4, which after the shift
            // below reads ExchangeItemList[2]. On row 0 every cell is hidden and the method
            // returns.
            mIdx = (ushort)(count * 2 + i);
            if (mIdx == 0 || mIdx == 1)
            {
                Singleton<StoreSys>.Inst.UI.SetMidTopGroup(true);
                for (int j = 0; j < Unit.Length; ++j)
                {
                    Unit[j].Self.gameObject.SetActive(false);
                }

                return;
            }

            if (count > 4)
                Singleton<StoreSys>.Inst.UI.SetMidTopGroup(false);

            // Skips the two reserved slots.
            mIdx -= 2;
            if (mIdx < Singleton<StoreSys>.Inst.ExchangeItemList.Count)
            {
                // The list holds store IDs. Each one is resolved to its sStore on every draw.
                mStoreData = Singleton<GData>.Inst.GetStore(Singleton<StoreSys>.Inst.ExchangeItemList[mIdx]);

                // 显示物品
                Unit[i].Self.gameObject.SetActive(true);

                // 设置名称
                Unit[i].Name.text = Singleton<StoreSys>.Inst.GetName(
                    Singleton<GData>.Inst.GetItemType(mStoreData.ItemID), mStoreData.Num);
                Unit[i].Name.color = GColor.GetColorLv(GFunction.GetItemColor(mStoreData.ItemID));

                // 显示SoldOut和背景
                Unit[i].SoldOut.gameObject.SetActive(Singleton<StoreSys>.Inst.ExchangeCanbuyList[mIdx]);
                // This entry's ExchangeCanbuyList flag alone drives the sold-out badge, the mask,
                // the info colour and the number placed in the text.
                Unit[i].Mask.SetActive(Singleton<StoreSys>.Inst.ExchangeCanbuyList[mIdx]);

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
                    // Convert.ToByte turns the flag into 1 or 0, which fills the placeholder of
                    // the Explain text. For example, true shows 1 in Game_Color_31.
                    Unit[i].Info.text = string.Format(GText.Get(mStoreData.Explain),
                        Convert.ToByte(Singleton<StoreSys>.Inst.ExchangeCanbuyList[mIdx]));
                    if (Singleton<StoreSys>.Inst.ExchangeCanbuyList[mIdx])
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
                // Equal Pricing and Discount shows one price. Otherwise the discounted and
                // original prices are shown together.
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
                // Cells beyond the list have their icon closed and are hidden.
                ItemIconManager.ProcessClose(ref Unit[i].ItemIcon);
                Unit[i].Self.gameObject.SetActive(false);
            }
            // 这句放下面，上面逻辑不然会报错
            Singleton<StoreSys>.Inst.SetBuyExchangeItem(ref Unit[i].Self, mIdx);
            // The reward display is bound for every drawn cell, shown or hidden, with the offset
            // index.
            Singleton<StoreSys>.Inst.SetExchangeRewardDisplay(ref Unit[i].IconBtn, mIdx);
        }
    }
}
