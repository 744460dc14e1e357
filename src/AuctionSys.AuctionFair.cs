/*
 * Drives the auction house's buy-and-search page. It reads and writes the shared state on the
 * AuctionSys singleton: the top page kind, the selected row index, the left-list category and the
 * inquiry page number. InitUI binds the search and buy buttons and prepares the left category
 * list. SearchItem turns the typed text plus the selected category into a list of item IDs and
 * sends an inquiry. UpdateMainUnit then fills each result row from the returned data. When a row
 * at or past the update limit is drawn, it requests the next inquiry page.
 */
using UnityEngine.Events;
using UnityEngine;

using System;
using System.Linq;
using MyIails;

// 拍賣行 - 查詢物品頁面
public class AuctionFair : IAuction
{
    // 子系統分組
    private AuctionSys.eAuctionGroup mAuctionGroup = AuctionSys.eAuctionGroup.G_Left01 | AuctionSys.eAuctionGroup.G_Down01;
    /// <summary>
    /// Scratch buffers shared by every UpdateMainUnit call: GetAuctionData and TryGetItemType
    /// overwrite them for each row, so they only hold the row currently being drawn.
    /// </summary>
    private sAuctionData mAuctionData;
    private sItemType mItemType;

    /// <summary>
    /// The button's GameObject name is converted to an eAuction value, so the name must match an
    /// enum member. Clicking the page that is already open does nothing.
    /// </summary>
    public void TopPageSwitch(ref GameObject Obj)
    {
        var nowKind = Singleton<AuctionSys>.Inst.NowTopPageKind;
        var kind = GFunction.GetBtnConverKind<AuctionSys.eAuction>(Obj.name);

        if (nowKind == kind)
            return;

        // Only the Launch page is gated behind the Transaction VIP flag; returning to this page
        // needs no flag.
        if (kind == AuctionSys.eAuction.Launch && !Singleton<VipSys>.Inst.CheckVipFlag(EVipLimit.Transaction))
        {
            Singleton<AuctionSys>.Inst.VipNotEnoughHint();
            return;
        }

        // Setting this flag makes the next InitUI keep LeftSelectKind and re-run SelectInquireType
        // for it, instead of resetting the left category list to its default.
        Singleton<AuctionSys>.Inst.NotRefreshLeftScroll = true;
        Singleton<AuctionSys>.Inst.NowTopPageKind = kind;

        Singleton<AuctionSys>.Inst.UI.UISwitch(Singleton<AuctionSys>.Inst.NowTopPageKind);
        // The middle results list is scrolled back to its first row so the new page starts at the
        // top.
        Singleton<AuctionSys>.Inst.UI.ScrollRefreshDataToZero(AuctionSys.eScrollSysKind.MidScroll);
    }

    /// <summary>
    /// The checks run in a fixed order (VIP flag, selection, money, full bag, own listing), and
    /// each one stops at its first failure with its own message. SendBuyItem is only reached when
    /// all of them pass.
    /// </summary>
    private void BuyItem()
    {
        if (!Singleton<VipSys>.Inst.CheckVipFlag(EVipLimit.Transaction))
        {
            Singleton<AuctionSys>.Inst.VipNotEnoughHint();
            return;
        }

        // 未選擇Item時 不進行任何事
        if (Singleton<AuctionSys>.Inst.MainSelectIdx < 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tips, GText.Get(21248));
            return;
        }

        // 購買金額不足時的提示
        if (Singleton<AuctionSys>.Inst.CheckMoneyNotEnough())
        {
            Singleton<AuctionSys>.Inst.ShowMoneyNotEnough();
            return;
        }

        // 背包已滿時的提示
        if (GFunction.CheckBagIsFull())
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(
            GText.Get(28097),
            GText.Get(28009), null, 0, null, 0,
            GText.Get(20001),
            (TextAnchor)TextAnchor.MiddleCenter);
            return;
        }

        // 購買自己的拍賣品時的提示
        if (Singleton<AuctionSys>.Inst.CheckBuySelfItem())
        {
            Singleton<AuctionSys>.Inst.ShowBuySelfItem();
            return;
        }

        // 單獨出售請求
        Singleton<AuctionSys>.Inst.SendBuyItem();
    }

    /// <summary>
    /// The empty check runs on the raw text, so a string of spaces passes and is searched as typed.
    /// </summary>
    private void SearchItem()
    {
        string s = Singleton<AuctionSys>.Inst.UI.GetDown01SearchText();
        int kind;

        if (s == string.Empty)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tips, GText.Get(20478));
            return;
        }
        else
        {
            kind = Singleton<AuctionSys>.Inst.LeftSelectKind;

            // The grouped kinds 256 and 257 are tested before the consumables test. Without that
            // order they would fall into the consumables range, because both are at least
            // ConsumablesRangeStart_151.
            if (kind == 256) // 06.06 改成加總 這裡是加總
            {
                if (InquireItemRange(GUtil.ToByte(ItemSys.eItemKindRange.WeaponRangeStart_101), GUtil.ToByte(ItemSys.eItemKindRange.WeaponRangeEnd_109)))
                    return;
            }
            else if (kind == 257)
            {
                if (InquireItemRange(GUtil.ToByte(ItemSys.eItemKindRange.EquipRangeStart_110),
                    115))
                    return;
            }

            else if (kind >= GUtil.ToByte(ItemSys.eItemKindRange.ConsumablesRangeStart_151))
            {
                if (InquireItemRange(GUtil.ToByte(ItemSys.eItemKindRange.ConsumablesRangeStart_151), GUtil.ToByte(ItemSys.eItemKindRange.ConsumablesRangeEnd_254)))
                    return;
            }
            else
            {
                // Only a kind below the consumables start reaches this branch, and it is queried
                // as a one-kind range, for example startKind = endKind = 105. A negative kind
                // would make Convert.ToByte throw.
                if (InquireItemRange(Convert.ToByte(kind), Convert.ToByte(kind)))
                    return;
            }

        }
        // This is reached only after InquireItemRange has sent a request. When nothing matched,
        // the early returns leave the typed text in the box so it can be edited.
        Singleton<AuctionSys>.Inst.UI.SetDown01SearchText(string.Empty);
    }

    // 獲得要查詢的列表類型 01.23 
    private bool InquireItemRange(byte startKind, byte endKind)
    {
        // Item types are kept when their Kind lies in [startKind, endKind] and their localized
        // name contains the search text. IndexOf(string) is a case-sensitive, culture-sensitive
        // substring match, and the search text is read again for every item.
        var saveList = Singleton<GData>.Inst.GetItemTypeList().Where(X => X.Kind >= startKind)
            .Where(X => X.Kind <= endKind)
            .Where(X => GText.Get(X.Name).IndexOf(Singleton<AuctionSys>.Inst.UI.GetDown01SearchText()) >= 0)
            .ToList();

        // Only the matching item IDs are sent, in the same order as the filtered list.
        ushort[] itemList = new ushort[saveList.Count()];

        for (int i = 0; i < saveList.Count(); ++i)
        {
            itemList[i] = saveList[i].ID;
        }

        // Returns true when nothing matched, after showing a tip; the caller treats true as "stop
        // and keep the search text".
        if (saveList.Count() == 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tips, GText.Get(28101));
            return true;
        }

        else {
            // The matched count and the ID array go out together, so the count always equals
            // itemList.Length.
            Singleton<AuctionSys>.Inst.SendInquireItem(startKind, endKind, 0, saveList.Count(), itemList, 0);
        }
        return false;
    }

    // 關閉自己的視窗
    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        // Clears the selection; BuyItem treats any index below zero as "nothing selected".
        Singleton<AuctionSys>.Inst.MainSelectIdx = -1;
        Singleton<AuctionSys>.Inst.NowTopPageKind = AuctionSys.eAuction.Fair;
    }

    // 顯示拍賣行查詢物品頁面
    public void InitUI()
    {
        // 是否初始化拍賣行左清單
        if (!Singleton<AuctionSys>.Inst.NotRefreshLeftScroll)
        {
            // LeftSelectKind is reset only on a fresh open. After an in-window page switch,
            // TopPageSwitch has set NotRefreshLeftScroll, so the last category is kept.
            Singleton<AuctionSys>.Inst.LeftSelectKind = 0;
        }
        // Each open starts at inquiry page 0 with the first row selected. UpdateMainUnit advances
        // NowInquirePage from here.
        Singleton<AuctionSys>.Inst.NowInquirePage = 0;
        Singleton<AuctionSys>.Inst.MainSelectIdx = 0;

        Singleton<AuctionSys>.Inst.UI.SetTopPageKind((int)Singleton<AuctionSys>.Inst.NowTopPageKind);

        // 設置與拍賣行Ｉｔｅｍ搜尋相關聯的資料
        Singleton<AuctionSys>.Inst.UI.SetDown01SearchBtn(SearchItem);

        // 顯示玩家所擁有的金錢
        Singleton<AuctionSys>.Inst.UI.SetPlayerMoney();

        // 切換畫面
        Singleton<AuctionSys>.Inst.UI.SetUIGroup(mAuctionGroup);

        // 設置物品購買功能
        Singleton<AuctionSys>.Inst.UI.SetDown01BuyBtn(BuyItem);

        // 設置左子捲動視窗
        SetScrollToZero();

        // 設置提示
        SetHint();
    }

    /// <summary>
    /// Resizes the middle list to the current result count and scrolls it to the top. It then
    /// recomputes the empty hint and the button states from that same count.
    /// </summary>
    public void InitData()
    {
        // 顯示玩家所擁有的金錢
        Singleton<AuctionSys>.Inst.UI.SetPlayerMoney();

        // 初始化查詢出來的拍賣品數量
        Singleton<AuctionSys>.Inst.UI.ScrollExpand(Singleton<AuctionSys>.Inst.GetAuctionDataCount(), AuctionSys.eScrollSysKind.MidScroll);

        // 初始化主捲動視窗
        Singleton<AuctionSys>.Inst.UI.ScrollRefreshDataToZero(AuctionSys.eScrollSysKind.MidScroll);

        // 設置提示
        SetHint();
    }

    /// <summary>
    /// All three states follow GetAuctionDataCount. With zero results the empty text shows, and
    /// both the buy and the search buttons become non-interactable.
    /// </summary>
    private void SetHint()
    {
        Singleton<AuctionSys>.Inst.UI.SetMidText02(Singleton<AuctionSys>.Inst.GetAuctionDataCount() <= 0);
        Singleton<AuctionSys>.Inst.UI.SetDown01BuyBtnInteractable(Singleton<AuctionSys>.Inst.GetAuctionDataCount() > 0);
        Singleton<AuctionSys>.Inst.UI.SetDown01SearchBtnInteractable(Singleton<AuctionSys>.Inst.GetAuctionDataCount() > 0);
    }

    /// <summary>
    /// Empties the middle list first so stale results are not shown. It then restores the left list
    /// in one of three ways: re-query the kept category, rebuild it from the custom
    /// RootIdx/SubKind, or rebuild it from the defaults.
    /// </summary>
    private void SetScrollToZero()
    {
        Singleton<AuctionSys>.Inst.UI.ScrollExpand(0, AuctionSys.eScrollSysKind.MidScroll);

        // The kept-category path re-sends an inquiry for LeftSelectKind and does not rebuild the
        // left title list.
        if (Singleton<AuctionSys>.Inst.NotRefreshLeftScroll)
        {
            Singleton<AuctionSys>.Inst.SelectInquireType(Singleton<AuctionSys>.Inst.LeftSelectKind);
        }
        else if (Singleton<AuctionSys>.Inst.CustomSelect)
        {
            Singleton<AuctionSys>.Inst.SetLeaderTitle(() =>
            {
                Singleton<AuctionSys>.Inst.UI.ScrollExpand(Singleton<AuctionSys>.Inst.GetTitleListCount(), AuctionSys.eScrollSysKind.LeftKindScroll);
                Singleton<AuctionSys>.Inst.UI.ScrollRefreshDataToZero(AuctionSys.eScrollSysKind.LeftKindScroll);
            }, Singleton<AuctionSys>.Inst.RootIdx, Singleton<AuctionSys>.Inst.SubKind);
        }
        else
        {
            // The default left list is built with 0 and 256; 256 is the same grouped kind that
            // SearchItem maps to the weapon range.
            Singleton<AuctionSys>.Inst.SetLeaderTitle(() =>
            {
                Singleton<AuctionSys>.Inst.UI.ScrollExpand(Singleton<AuctionSys>.Inst.GetTitleListCount(), AuctionSys.eScrollSysKind.LeftKindScroll);
                Singleton<AuctionSys>.Inst.UI.ScrollRefreshDataToZero(AuctionSys.eScrollSysKind.LeftKindScroll);
            }, 0, 256);
        }
    }

    // 初始化物品欄位資料 - 輸入到欄位資料
    public void UpdateMainUnit(int count, ref AuctionMainUnit.sAuctionMainUnit MainUnit)
    {
        // 設置場外無資料出售時不做任何事
        if (Singleton<AuctionSys>.Inst.GetAuctionData(count, ref mAuctionData))
        {
            if (!Singleton<GData>.Inst.TryGetItemType(mAuctionData.ItemData.ID, out mItemType))
            {
                MainUnit.HintGroup.SetActive(true);
                MainUnit.AuctionGroup.SetActive(false);

                // 設置提示訊息－請輸入搜索物品
                MainUnit.HintText.text = GText.Get(20494);

                //按鈕連結
                SetNoAuctionItemBtn(ref MainUnit.Btn, count);
            }

            MainUnit.HintGroup.SetActive(false);
            MainUnit.AuctionGroup.SetActive(true);
            MainUnit.Share.gameObject.SetActive(false);

            // 顯示圖片
            ItemIconManager.ProcessNormal(ref MainUnit.ItemIcon, mAuctionData.ItemData.ID, mAuctionData.ItemData.NumStack, Singleton<AuctionSys>.Inst.MainSelectIdx == count);

            // 顯示使用等級
            MainUnit.Lv.text = string.Format(GText.Get(20008), mItemType.LimitLV);

            // 設置剩餘時間
            MainUnit.Time.text = Singleton<AuctionSys>.Inst.GetRemoveTime(mAuctionData.RemoveTime);

            // 設置售價
            MainUnit.Price.text = mAuctionData.Price.ToString();

            //按鈕連結
            SetHaveAuctionItemBtn(ref MainUnit.Btn, count);

            // 設置Icon提示
            SetItemHint(ref MainUnit.ItemIcon.Button, mAuctionData.ItemData);

            // Rows whose kind lies between WeaponRangeStart_101 and EquipRangeEnd_115 hide the
            // stack count. Every other kind shows NumStack as text.
            if (Singleton<ItemSys>.Inst.CheckKindRange(mItemType.Kind,
                ItemSys.eItemKindRange.WeaponRangeStart_101,
                ItemSys.eItemKindRange.EquipRangeEnd_115))
            {
                MainUnit.Num.gameObject.SetActive(false);
            }
            else
            {
                MainUnit.Num.gameObject.SetActive(true);
                MainUnit.Num.text = mAuctionData.ItemData.NumStack.ToString();
            }


            //顯示物品數量
            if (count >= Singleton<AuctionSys>.Inst.GetUpdateLimit())
            {
                // Drawing a row at or past the update limit advances to the next inquiry page and
                // re-sends the inquiry for the current left category. The result list therefore
                // grows as the user scrolls down.
                Singleton<AuctionSys>.Inst.NowInquirePage += 1;
                Singleton<AuctionSys>.Inst.SelectInquireType(Singleton<AuctionSys>.Inst.LeftSelectKind);
            }
        }
        else
        {
            MainUnit.HintGroup.SetActive(true);
            MainUnit.AuctionGroup.SetActive(false);

            // 設置提示訊息－請輸入搜索物品
            MainUnit.HintText.text = GText.Get(20494);

            //按鈕連結
            SetNoAuctionItemBtn(ref MainUnit.Btn, count);
        }
    }

    // 按下未上拍賣行物品按鈕時決定選擇
    private void SetNoAuctionItemBtn(ref UnityEngine.UI.Button Btn, int Idx)
    {
        // Scroll rows are reused, so the old listeners are cleared before rebinding. Otherwise one
        // click would run the handlers of every index the row had shown.
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            // Idx is captured when the row is bound, so the click selects the row index it had at
            // that moment.
            Singleton<AuctionSys>.Inst.MainSelectIdx = Idx;
        });
    }

    // 按下已上拍賣行物品按鈕時決定選擇
    private void SetHaveAuctionItemBtn(ref UnityEngine.UI.Button Btn, int Idx)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            Singleton<AuctionSys>.Inst.MainSelectIdx = Idx;
            // Refreshing redraws every visible row, so the selection highlight moves to the
            // clicked row. ProcessNormal marks a row when MainSelectIdx equals its count.
            Singleton<AuctionSys>.Inst.UI.ScrollRefreshData(AuctionSys.eScrollSysKind.MidScroll);
        });
    }

    // 設置物品介紹
    private void SetItemHint(ref UnityEngine.UI.Button Btn, sSaveItem saveItem)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            // The captured saveItem is the item this row held at bind time, so the tooltip shows
            // that row's item.
            GFunction.ItemHint(saveItem);
        });
    }
}
