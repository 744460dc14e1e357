/*
 * Drives one store screen that switches among the Merit, Militant and Honor main pages, each with
 * secondary tabs, and fills a two-column scrolling grid from StoreSys.StoreList. Its state is
 * split between its own fields (the current kind, and the last index and entry drawn) and the
 * shared StoreSys singleton, whose StoreNum, AssignFlag and PreviewFlag it reads or writes.
 * InitData or MainPageSwitch picks the kind. SetSecondaryPageKind then sets StoreNum and the tab
 * colour before InitStoreData and SetScroll are called, and UpdateDragUnitG01 repaints cells as
 * the grid scrolls. The first grid row is kept for an information panel, so list indices are
 * offset by two.
 */
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class ComplexStore : IStore, IStoreDragUnitG01, IStoreSecondaryPage, IStoreMainPage
{
    /// <summary>
    /// Current main page. Every switch in this class branches on it, and MainPageSwitch compares
    /// against it to ignore a tap on the page already shown.
    /// </summary>
    StoreSys.eComplexStore mComplexKind;
    /// <summary>
    /// Scratch state reused across cells by UpdateDragUnitG01. At the end of each iteration mIdx
    /// holds the list index (grid index minus two) that is passed to the buy and reward hooks.
    /// </summary>
    sStore mStoreData;
    ushort mIdx;

    /// <summary>
    /// Currency icon IDs, picked by the index that EnumUtil.AutoSelectConverToIdx gives for
    /// mComplexKind. SetBonus places the chosen icon in the middle of three top slots.
    /// </summary>
    private readonly ushort[] BONUS_ITEM_ICON = new ushort[]
    {
        5, 
        28, 
        27
    };

    /// <summary>
    /// Text IDs handed to SetPageName for the secondary page tabs.
    /// </summary>
    private readonly uint[] OTHER_PAGE_NAME = new uint[]
    {
        20324,
        0,
        0,
        0,
    };

    private readonly uint[] MAIN_PAGE_NAME = new uint[]
    {
        20503,
        20504,
        20506,
    };

    /// <summary>
    /// Introduction text IDs, indexed the same way as BONUS_ITEM_ICON. Each array needs an entry at
    /// every index a main page kind can map to, or the lookup throws.
    /// </summary>
    private readonly uint[] INTRODUCTION = new uint[]
    {
        20508,
        20509,
        20511,
    };
    
    /// <summary>
    /// UI groups switched on for this store through SetUIGroup, in InitData and in
    /// SecondaryPageSwitch.
    /// </summary>
    StoreSys.eStoreGroup mStoreGroup = StoreSys.eStoreGroup.G_TOP1 | 
                                       StoreSys.eStoreGroup.G_TOP1_MAIN_PAGE |
                                       StoreSys.eStoreGroup.G_MIDTOP3 |
                                       StoreSys.eStoreGroup.G_MID1 |
                                       StoreSys.eStoreGroup.Page;
    // 二级页面
    public byte SecodaryPageIdx { get; set; }

    // 一级页面
    public byte MainPageIdx { get; set; }
    /// <summary>
    /// Every branch, including default, returns OTHER_PAGE_NAME, so all three kinds share one set
    /// of tab names.
    /// </summary>
    uint[] GetMainPageName()
    {
        switch (mComplexKind)
        {
            case StoreSys.eComplexStore.Merit:
            case StoreSys.eComplexStore.Militant:
            case StoreSys.eComplexStore.Honor:
                return OTHER_PAGE_NAME;

            default:
                return OTHER_PAGE_NAME;
        }
    }
    /// <summary>
    /// Obj's name is converted to a kind, and a tap on the current kind returns at once.
    /// mComplexKind must be updated before SetSecondaryPageKind, which branches on it. The
    /// secondary page resets to index 0, so StoreNum is already set when InitStoreData and
    /// SetScroll run.
    /// </summary>
    public void MainPageSwitch(ref GameObject Obj)
    {
        StoreSys.eComplexStore testKind = GFunction.GetBtnConverKind<StoreSys.eComplexStore>(Obj.name);
        if (mComplexKind == testKind)
            return;
        mComplexKind = testKind;
        Singleton<StoreSys>.Inst.UI.SetMainPageColor<StoreSys.eComplexStore>(mComplexKind);
        SetSecondaryPageName();
        SetSecondaryPageKind(0);
        SetBonus();
        SetIntroductionText();
        Singleton<StoreSys>.Inst.InitStoreData();

        Singleton<StoreSys>.Inst.UI.SetScroll();
    }

    public void SetMainPageName()
    {
        Singleton<StoreSys>.Inst.UI.SetMainPageName(MAIN_PAGE_NAME);
    }
    // 二级页面
    public void SecondaryPageSwitch(ref GameObject Obj)
    {
        // mComplexKind is left unchanged. The tab button's name gives the page index, and StoreNum
        // is updated before the data reload and scroll reset that follow.
        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);
        SetSecondaryPageKind(GFunction.BtnNameConverIdx(Obj.name));
        Singleton<StoreSys>.Inst.InitStoreData();
        Singleton<StoreSys>.Inst.UI.SetScroll();
    }

    /// <summary>
    /// Maps Idx to the secondary enum of the current kind, colours that tab, writes its integer
    /// value to StoreSys.StoreNum and keeps its byte value in SecodaryPageIdx. A kind outside the
    /// three cases changes nothing.
    /// </summary>
    void SetSecondaryPageKind(byte Idx)
    {
        switch (mComplexKind)
        {
            case StoreSys.eComplexStore.Merit:
                StoreSys.eMeritNum testKind = GFunction.GetBtnConverKind<StoreSys.eMeritNum>(Idx);
                Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<StoreSys.eMeritNum>(testKind);
                Singleton<StoreSys>.Inst.StoreNum = GUtil.ToInt<StoreSys.eMeritNum>(testKind);
                SecodaryPageIdx = GUtil.ToByte<StoreSys.eMeritNum>(testKind);
                break;
            case StoreSys.eComplexStore.Militant:
                StoreSys.eMilitantNum testKind2 = GFunction.GetBtnConverKind<StoreSys.eMilitantNum>(Idx);
                Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<StoreSys.eMilitantNum>(testKind2);
                Singleton<StoreSys>.Inst.StoreNum = GUtil.ToInt<StoreSys.eMilitantNum>(testKind2);
                SecodaryPageIdx = GUtil.ToByte<StoreSys.eMilitantNum>(testKind2);
                break;
            case StoreSys.eComplexStore.Honor:
                StoreSys.eHonorNum testKind3 = GFunction.GetBtnConverKind<StoreSys.eHonorNum>(Idx);
                Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<StoreSys.eHonorNum>(testKind3);
                Singleton<StoreSys>.Inst.StoreNum = GUtil.ToInt<StoreSys.eHonorNum>(testKind3);
                SecodaryPageIdx = GUtil.ToByte<StoreSys.eHonorNum>(testKind3);
                break;

                
        }
    }
    public void SetSecondaryPageName()
    {

        Singleton<StoreSys>.Inst.UI.SetPageName(GetMainPageName());
    }

    // 资源信息
    public uint GetBonusValue()
    {
        // Reads the player's currency for the current kind: ActivityCoin for Merit, PKCoin for
        // Militant, HonorCoin for Honor, and 0 for any other kind.
        switch (mComplexKind)
        {
            case StoreSys.eComplexStore.Merit:
                return Singleton<GPlayerData>.Inst.ActivityCoin;
            case StoreSys.eComplexStore.Militant:
                return Singleton<GPlayerData>.Inst.PKCoin;
            case StoreSys.eComplexStore.Honor:
                return Singleton<GPlayerData>.Inst.HonorCoin;
            default:
                return 0;
        }
    }
    void SetBonus()
    {
        // Only the middle of the three slots gets an icon and a value. The outer slots are 0 in
        // both arrays.
        ushort[] mConvertAy = new ushort[]
        {
            0,
            BONUS_ITEM_ICON[EnumUtil.AutoSelectConverToIdx<StoreSys.eComplexStore>(mComplexKind)], 
            0,
        };
        uint[] mVauleAy = Singleton<StoreSys>.Inst.GetInfoAy(0, GetBonusValue(), 0);

        Singleton<StoreSys>.Inst.UI.SetTopType01Icon(mConvertAy);
        Singleton<StoreSys>.Inst.UI.SetTopType01Value(mVauleAy);
    }
    void SetIntroductionText()
    {
        Singleton<StoreSys>.Inst.UI.SetMidTop03Info(INTRODUCTION[EnumUtil.AutoSelectConverToIdx<StoreSys.eComplexStore>(mComplexKind)]);
    }
    public void RefreshCurrencyInfo()
    {
        // Updates only the values. The icons stay as SetBonus last set them.
        uint[] mVauleAy = Singleton<StoreSys>.Inst.GetInfoAy(0, GetBonusValue(), 0);
        Singleton<StoreSys>.Inst.UI.SetTopType01Value(mVauleAy);
    }

    void SetVipDot()
    {
        // Clears four page hints and three top dots whatever the current state.
        for (int i = 0; i < 4; ++i)
            Singleton<StoreSys>.Inst.UI.SetPageHint(i, false);
        for (int i = 0; i < 3; ++i)
            Singleton<StoreSys>.Inst.UI.SetTopType01Dot(i, false);
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        // Clearing PreviewFlag makes the next InitData choose the kind and page again.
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
        // While PreviewFlag is set, the previous kind and secondary page are kept. Otherwise
        // AssignFlag decides between the externally set MainPageIdx and SecodaryPageIdx and the
        // default of Merit, page 0. The flag is cleared so that an assignment applies only once.
        if (!Singleton<StoreSys>.Inst.PreviewFlag)
        {
            byte mIdx = 0;
            if (Singleton<StoreSys>.Inst.AssignFlag)
            {
                mComplexKind = (StoreSys.eComplexStore)MainPageIdx;
                mIdx = SecodaryPageIdx;
                Singleton<StoreSys>.Inst.AssignFlag = false;
            }
            else
            {
                mComplexKind = StoreSys.eComplexStore.Merit;
                mIdx = 0;
            }
            Singleton<StoreSys>.Inst.UI.SetMainPageColor<StoreSys.eComplexStore>(mComplexKind);
            SetSecondaryPageKind(mIdx);
        }

        // These steps run in both paths. The bonus and introduction read mComplexKind, so they
        // come after the kind is chosen.
        Singleton<StoreSys>.Inst.UI.SetUIGroup(mStoreGroup);
        Singleton<StoreSys>.Inst.InitStoreData();

        SetBonus();
        SetIntroductionText();
        SetVipDot();
    }

    /// <summary>
    /// DragUnitG01 刷新
    /// </summary>
    public void UpdateDragUnitG01(int count,ref DragUnitG01.sStoreUnitG01[] Unit)
    {
        // Each call draws one grid row. A cell's grid index is count * 2 + i; for example count 3
        // and i 1 give 7, which after subtracting two reads StoreList[5].
        for (int i = 0; i < Unit.Length; ++i)
        {
            mIdx = (ushort)(count * 2 + i);
            // 如果开头是0,1则使用信息栏，并关闭
            if (mIdx == 0 || mIdx == 1)
            {
                // When count is 0, the first iteration hits index 0. That row hides every cell,
                // shows the information panel and returns before any buy hook is set.
                Singleton<StoreSys>.Inst.UI.SetMidTopGroup(true);
                for (int j = 0; j < Unit.Length; ++j)
                {
                    Unit[j].Self.gameObject.SetActive(false);
                }

                return;
            }
            // Once count passes 4, the information panel is hidden again. Rows 1 to 4 leave it as
            // it was.
            if (count > 4)
                Singleton<StoreSys>.Inst.UI.SetMidTopGroup(false);

            // Skips the two reserved slots so that mIdx becomes a StoreList index.
            mIdx -= 2;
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
                // CheckSoldOut is called once for the badge and once for the mask, with the same
                // entry.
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

                // When Pricing equals Discount, a single price is shown. Otherwise the discounted
                // price is shown beside the original, both with the PriceKind icon.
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

            // Runs for every drawn cell, shown or hidden, with the offset index.
            Singleton<StoreSys>.Inst.SetBuyItem(ref Unit[i].Self, mIdx);
            Singleton<StoreSys>.Inst.SetRewardDisplay(ref Unit[i].IconBtn, mIdx);
        }
    }
}
