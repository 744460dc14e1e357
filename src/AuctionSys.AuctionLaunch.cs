/*
 * Drives the auction house page where the player lists their own items. The middle list has five
 * listing slots. Slot 0 is always open; slots 1 and 2 depend on BuyNowCount, and slots 3 and 4 on
 * player flags 27 and 28. Clicking an empty slot runs LaunchLimit, which either opens a purchase
 * flow for a locked slot or opens the listing popup. The popup is filled from ItemSys by page
 * kind, and LaunchItem checks the typed price before calling CheckLaunchItem. State such as
 * MainSelectIdx, LaunchSelectIdx, LaunchPrice, ItemDataList and NotRefreshLeftScroll lives on the
 * AuctionSys singleton and is shared with the buy-and-search page.
 */
using UnityEngine;
using UnityEngine.Events;
using MyIails;

// 拍賣行 - 自己拍賣物品視窗
public class AuctionLaunch : IAuction, IAuctionLaunch
{
    /// <summary>
    /// The popup's current category tab. InitUI and OpenLaunchUI reset it to Equip, and PageSwitch
    /// changes it.
    /// </summary>
    private AuctionSys.ePageKind mNowPageKind;
    private sAuctionData mAuctionData;
    private sItemType mItemType;

    /// <summary>
    /// Text IDs handed to SetPageName for the popup's page tab labels.
    /// </summary>
    private readonly uint[] PAGE_NAME = { 20127, 20474, 0 };

    // 子系統分組
    private AuctionSys.eAuctionGroup mAuctionGroup = AuctionSys.eAuctionGroup.G_Left02 | AuctionSys.eAuctionGroup.G_Down02;

    // 當LaunchScroll滾動時 需要設置0給他進行滾動更新
    private readonly int No_Item_Can_Launch = 0;

    /// <summary>
    /// Unlike the buy-and-search page, this switch has no VIP check. Setting NotRefreshLeftScroll
    /// lets the other page keep its left category when it opens.
    /// </summary>
    public void TopPageSwitch(ref GameObject Obj)
    {
        var nowKind = Singleton<AuctionSys>.Inst.NowTopPageKind;
        var kind = GFunction.GetBtnConverKind<AuctionSys.eAuction>(Obj.name);

        if (nowKind == kind)
            return;

        Singleton<AuctionSys>.Inst.NotRefreshLeftScroll = true;
        Singleton<AuctionSys>.Inst.NowTopPageKind = kind;

        Singleton<AuctionSys>.Inst.UI.UISwitch(Singleton<AuctionSys>.Inst.NowTopPageKind);
        Singleton<AuctionSys>.Inst.UI.ScrollRefreshDataToZero(AuctionSys.eScrollSysKind.MidScroll);
    }

    /// <summary>
    /// The tab kind comes from the button's GameObject name. Clicking the current tab does nothing,
    /// so the list is only rebuilt on a real change.
    /// </summary>
    public void PageSwitch(ref GameObject Obj)
    {
        var kind = GFunction.GetBtnConverKind<AuctionSys.ePageKind>(Obj.name);

        if (mNowPageKind == kind)
            return;

        // 決定現在開啟的是那一個PageKind
        mNowPageKind = kind;

        // This replaces the shared ItemDataList. ItemDataCount, the launch button state and the
        // scroll size below all read the new list, so they must run after this assignment.
        Singleton<AuctionSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.GetAuctionLaunchResult(mNowPageKind);

        // 設置按鈕上架物品可互動
        Singleton<AuctionSys>.Inst.UI.SetLaunchBtnInteractable(Singleton<AuctionSys>.Inst.ItemDataCount > 0);

        // 設置Page切換按鈕顏色
        Singleton<AuctionSys>.Inst.UI.SetSecondaryPageColor(mNowPageKind);

        // 設置選項 要顯示的道具個數
        Singleton<AuctionSys>.Inst.UI.ScrollExpand(Singleton<AuctionSys>.Inst.ItemDataCount, AuctionSys.eScrollSysKind.LaunchScroll);

        // 設置選項更新道具
        Singleton<AuctionSys>.Inst.UI.ScrollRefreshDataToZero(AuctionSys.eScrollSysKind.LaunchScroll);
    }

    /// <summary>
    /// Returns true when the selected slot is locked, and starts the matching unlock flow. Returns
    /// false when listing into it is allowed.
    /// </summary>
    private bool LaunchLimit()
    {
        // Slot 0 is always usable.
        if (Singleton<AuctionSys>.Inst.MainSelectIdx == 0)
        {
            return false;
        }
        else if (Singleton<AuctionSys>.Inst.MainSelectIdx == 1)
        {
            // Slot 1 opens once BuyNowCount is at least 1. Otherwise BuyField is called and the
            // popup is not opened.
            if (Singleton<AuctionSys>.Inst.BuyNowCount >= 1)
            {
                return false;
            }
            else
            {
                Singleton<AuctionSys>.Inst.BuyField();
                return true;
            }
        }
        else if (Singleton<AuctionSys>.Inst.MainSelectIdx == 2)
        {
            // Slot 2 needs BuyNowCount to be exactly 2, which is stricter than the slot 1 test.
            if (Singleton<AuctionSys>.Inst.BuyNowCount == 2)
            {
                return false;
            }
            else
            {
                Singleton<AuctionSys>.Inst.BuyField();
                return true;
            }
        }
        else if (Singleton<AuctionSys>.Inst.MainSelectIdx == 3)
        {
            // Slots 3 and 4 depend on player flags 27 and 28. When the flag is missing, the
            // GoldIngot store opens instead of the popup.
            if (Singleton<GPlayerData>.Inst.CheckFlagAy(27))
            {
                return false;
            }
            else
            {
                Singleton<StoreSys>.Inst.OpenStoreUI(StoreSys.eStoreUI.GoldIngot, StoreSys.eGoldIngotNum.Product, 0);
                return true;
            }
        }
        else if (Singleton<AuctionSys>.Inst.MainSelectIdx == 4)
        {
            if (Singleton<GPlayerData>.Inst.CheckFlagAy(28))
            {
                return false;
            }
            else
            {
                Singleton<StoreSys>.Inst.OpenStoreUI(StoreSys.eStoreUI.GoldIngot, StoreSys.eGoldIngotNum.Product, 0);
                return true;
            }

        }

        // Any index outside 0–4, including -1 after CloseUI, is treated as locked, so the popup
        // cannot open.
        return true;
    }

    private bool CheckFieldBuy(int selectIdx, int buyNowCount)
    {
        if (Singleton<AuctionSys>.Inst.MainSelectIdx == selectIdx)
        {
            if (Singleton<AuctionSys>.Inst.BuyNowCount >= buyNowCount)
                return true;
            else
                return false;
        }
        return true;
    }

    /// <summary>
    /// Counts the open slots with the same rules as LaunchLimit. For example, BuyNowCount 2 with
    /// flag 27 set and flag 28 unset gives 1 + 1 + 1 + 1 = 4. BuyNowCount 1 with neither flag gives
    /// 2.
    /// </summary>
    private byte LaunchCount()
    {
        byte count = 1;

        if (Singleton<AuctionSys>.Inst.BuyNowCount >= 1)
        {
            count++;
        }
        if (Singleton<AuctionSys>.Inst.BuyNowCount >= 2)
        {
            count++;
        }
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(27))
        {
            count++;
        }
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(28))
        {
            count++;
        }

        return count;
    }

    /// <summary>
    /// 開啟要上架的物品的視窗
    /// </summary>
    private void OpenLaunchUI()
    {
        // A locked slot has already started its purchase flow inside LaunchLimit, so the popup
        // stays closed.
        if (LaunchLimit())
        {
            return;
        }

        // Each opening starts on the Equip tab, whatever tab was used last time.
        mNowPageKind = AuctionSys.ePageKind.Equip;

        Singleton<AuctionSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.GetAuctionLaunchResult(mNowPageKind);

        // 設置Pop視窗的LaunchGroup開啟/關閉
        Singleton<AuctionSys>.Inst.UI.SetPopGroup(true);

        // 設置Page切換按鈕顏色
        Singleton<AuctionSys>.Inst.UI.SetSecondaryPageColor(mNowPageKind);

        // 設置按鈕上架物品可互動 有物品才可以按上架
        Singleton<AuctionSys>.Inst.UI.SetLaunchBtnInteractable(Singleton<AuctionSys>.Inst.ItemDataCount > 0);

        // 上架的價格初始化
        Singleton<AuctionSys>.Inst.LaunchSelectIdx = 0;

        // 輸入的上架價格初始化
        Singleton<AuctionSys>.Inst.UI.SetPopLaunchPriceText(string.Empty);

        // The empty-state marker and the scroll size come from the same ItemDataCount, so the
        // popup shows either a list or the empty marker.
        if (Singleton<AuctionSys>.Inst.ItemDataCount > 0)
        {
            // 設置ItemEmpty為啟用
            Singleton<AuctionSys>.Inst.UI.SetPopItemEmpty(false);

            // 設置選項 要顯示的道具個數
            Singleton<AuctionSys>.Inst.UI.ScrollExpand(Singleton<AuctionSys>.Inst.ItemDataCount, AuctionSys.eScrollSysKind.LaunchScroll);
        }
        else
        {
            // No_Item_Can_Launch (0) gives the launch scroll zero rows while the empty marker is
            // shown.
            Singleton<AuctionSys>.Inst.UI.SetPopItemEmpty(true);

            // 設置選項 要顯示的道具個數
            Singleton<AuctionSys>.Inst.UI.ScrollExpand(No_Item_Can_Launch, AuctionSys.eScrollSysKind.LaunchScroll);
        }
    }

    // 確定上架信息
    private void LaunchItem()
    {
        // 未選擇出售的物品時 不需做任何事
        if (Singleton<AuctionSys>.Inst.LaunchSelectIdx < 0)
        {
            // A negative LaunchSelectIdx means no item is chosen in the popup.
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tips, GText.Get(20171));
            return;
        }
        else if (Singleton<AuctionSys>.Inst.UI.GetPopLaunchPriceText() == string.Empty)
        {
            // An empty price box gets its own tip before parsing, so the parse-failure tip below
            // is only for text that is present but not a valid number.
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tips, GText.Get(20490));
            return;
        }

        // 為符合規定 Price做轉換
        if (!uint.TryParse(Singleton<AuctionSys>.Inst.UI.GetPopLaunchPriceText(), out Singleton<AuctionSys>.Inst.LaunchPrice))
        {
            // uint.TryParse rejects a minus sign, letters and values above uint.MaxValue. The
            // result is written straight into AuctionSys.LaunchPrice, and on failure no request is
            // made.
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tips, GText.Get(28107));
            return;
        }

        // 若輸入的金額小於10則自動設置為10
        if (Singleton<AuctionSys>.Inst.LaunchPrice < 10)
        {
            // Prices below 10 are raised in both the box and the stored value, so they stay in
            // agreement. For example, typing "3" stores 10 and shows "10".
            Singleton<AuctionSys>.Inst.UI.SetPopLaunchPriceText(((byte)10).ToString());
            Singleton<AuctionSys>.Inst.LaunchPrice = 10;
        }

        // Reached only with a selected item and a parsed price of at least 10.
        Singleton<AuctionSys>.Inst.CheckLaunchItem();
    }

    // 關閉自己的視窗
    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        Singleton<AuctionSys>.Inst.NowTopPageKind = AuctionSys.eAuction.Fair;
        Singleton<AuctionSys>.Inst.MainSelectIdx = -1;
    }

    // 顯示拍賣行上架物品頁面
    public void InitUI()
    {
        // 向Server Request 上架售賣欄位資料
        Singleton<AuctionSys>.Inst.SendRoleCount();

        // Opening the page selects slot 0, the slot LaunchLimit always allows.
        Singleton<AuctionSys>.Inst.MainSelectIdx = 0;

        // 現在Page類型在未被改變之前都會是Equip
        mNowPageKind = AuctionSys.ePageKind.Equip;

        // 設置Page切換按鈕顏色
        Singleton<AuctionSys>.Inst.UI.SetSecondaryPageColor(mNowPageKind);

        // 設置Page介紹名稱
        Singleton<AuctionSys>.Inst.UI.SetPageName(PAGE_NAME);

        // The top tab highlight follows the shared NowTopPageKind, which TopPageSwitch sets before
        // this page's InitUI runs.
        Singleton<AuctionSys>.Inst.UI.SetTopPageKind((int)Singleton<AuctionSys>.Inst.NowTopPageKind);

        // 切換畫面
        Singleton<AuctionSys>.Inst.UI.SetUIGroup(mAuctionGroup);

        // 顯示玩家所擁有的金錢
        Singleton<AuctionSys>.Inst.UI.SetPlayerMoney();

        // 設置下架按鈕
        Singleton<AuctionSys>.Inst.UI.SetDown02RemoveItemBtn(Singleton<AuctionSys>.Inst.SendRemoveItem);

        // 設置上架按
        Singleton<AuctionSys>.Inst.UI.SetLaunchBtn(LaunchItem);

        // 隱藏提示
        Singleton<AuctionSys>.Inst.UI.SetMidText02(false);

        // 初始化OnOffSale物品欄位
        InitData();
    }

    // 會隨時刷新的值
    public void InitData()
    {
        // 顯示玩家所擁有的金錢
        Singleton<AuctionSys>.Inst.UI.SetPlayerMoney();

        // 初始化可查詢的拍賣品的個數
        Singleton<AuctionSys>.Inst.UI.ScrollExpand(5, AuctionSys.eScrollSysKind.MidScroll);

        // 初始化捲動視窗內的單位
        Singleton<AuctionSys>.Inst.UI.ScrollRefreshDataToZero(AuctionSys.eScrollSysKind.MidScroll);

        // 設置上架數與價格
        Singleton<AuctionSys>.Inst.UI.SetDown02PriceText(Singleton<AuctionSys>.Inst.GetLaunchListCount(), LaunchCount());

        // 設置下架按鈕可交互
        Singleton<AuctionSys>.Inst.UI.SetDown02RemoveItemBtnInteractable(Singleton<AuctionSys>.Inst.GetLaunchListCount() > 0);
    }

    // 初始化物品欄位資料 - 輸入到欄位資料
    public void UpdateMainUnit(int count, ref AuctionMainUnit.sAuctionMainUnit MainUnit)
    {
        // 設置場外無資料出售時不做任何事
        if (Singleton<AuctionSys>.Inst.GetLaunchData(count, ref mAuctionData))
        {
            if (Singleton<GData>.Inst.TryGetItemType(mAuctionData.ItemData.ID, out mItemType))
            {

                MainUnit.HintGroup.SetActive(true);
                MainUnit.ItemIcon.Select.SetActive(false);
                MainUnit.AuctionGroup.SetActive(false);

                // 設置提示訊息 / 請選擇要上架的物品
                MainUnit.HintText.text = GText.Get(20484);

                //按鈕連結
                SetNoAuctionItemBtn(ref MainUnit.Btn, count);

                if (count == 1)
                {
                    if (Singleton<AuctionSys>.Inst.BuyNowCount < 1)
                    {
                        MainUnit.HintText.text = GText.Get(20483);
                    }
                }
                else if (count == 2)
                {
                    if (Singleton<AuctionSys>.Inst.BuyNowCount < 2)
                    {
                        MainUnit.HintText.text = GText.Get(20483);
                    }
                }
                else if (count == 3)
                {
                    // 若尚未是第三個扁號 可行的狀況下 則會提示要購買第三個扁號
                    if (!Singleton<GPlayerData>.Inst.CheckFlagAy(27))
                    {
                        MainUnit.HintText.text = GText.Get(21062);
                    }
                }
                else if (count == 4)
                {
                    // 若尚未是第四個扁號 可行的狀況下 則會提示要購買第四個扁號
                    if (!Singleton<GPlayerData>.Inst.CheckFlagAy(28))
                    {
                        MainUnit.HintText.text = GText.Get(21063);
                    }
                }
            }

            MainUnit.HintGroup.SetActive(false);
            MainUnit.AuctionGroup.SetActive(true);
            MainUnit.Share.gameObject.SetActive(true);

            // 顯示圖片
            ItemIconManager.ProcessNormal(ref MainUnit.ItemIcon, mAuctionData.ItemData.ID, mAuctionData.ItemData.NumStack, Singleton<AuctionSys>.Inst.MainSelectIdx == count);

            // 顯示使用等級
            MainUnit.Lv.text = string.Format(GText.Get(20008), mItemType.LimitLV);

            // 設置價格
            MainUnit.Price.text = mAuctionData.Price.ToString();

            // 設置剩餘時間
            MainUnit.Time.text = Singleton<AuctionSys>.Inst.GetRemoveTime(mAuctionData.RemoveTime);

            //按鈕連結
            SetHaveAuctionItemBtn(ref MainUnit.Btn, count);

            // 設置Icon提示
            SetItemHint(ref MainUnit.ItemIcon.Button, mAuctionData.ItemData, count);

            // 設置聊天室
            SetChat(ref MainUnit.Share, mAuctionData, count);

            // Weapons and equipment (WeaponRangeStart_101 to EquipRangeEnd_115) hide the stack
            // count. Other items show NumStack.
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
        }
        else
        {
            // An empty slot shows a hint, and clicking it opens the listing flow for that slot.
            MainUnit.HintGroup.SetActive(true);
            MainUnit.ItemIcon.Select.SetActive(false);
            MainUnit.AuctionGroup.SetActive(false);

            // 設置提示訊息 / 請選擇要上架的物品
            MainUnit.HintText.text = GText.Get(20484);

            //按鈕連結
            SetNoAuctionItemBtn(ref MainUnit.Btn, count);

            // The hint for each slot mirrors LaunchLimit. Slot 1 asks to buy when BuyNowCount < 1,
            // slot 2 when it is < 2, and slots 3 and 4 when flag 27 or flag 28 is missing. An open
            // slot keeps the choose-an-item hint.
            if (count == 1)
            {
                if (Singleton<AuctionSys>.Inst.BuyNowCount < 1)
                {
                    MainUnit.HintText.text = GText.Get(20483);
                }
            }
            else if (count == 2)
            {
                if (Singleton<AuctionSys>.Inst.BuyNowCount < 2)
                {
                    MainUnit.HintText.text = GText.Get(20483);
                }
            }
            else if (count == 3)
            {
                // 若尚未是第三個扁號 可行的狀況下 則會提示要購買第三個扁號
                if (!Singleton<GPlayerData>.Inst.CheckFlagAy(27))
                {
                    MainUnit.HintText.text = GText.Get(21062);
                }
            }
            else if (count == 4)
            {
                // 若尚未是第四個扁號 可行的狀況下 則會提示要購買第四個扁號
                if (!Singleton<GPlayerData>.Inst.CheckFlagAy(28))
                {
                    MainUnit.HintText.text = GText.Get(21063);
                }
            }
        }
    }

    // 按下未上拍賣行物品按鈕時決定選擇
    private void SetNoAuctionItemBtn(ref UnityEngine.UI.Button Btn, int Idx)
    {
        // Rows are reused by the scroll, so old listeners are removed before rebinding. Otherwise
        // one click would trigger every slot index the row had shown.
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            Singleton<AuctionSys>.Inst.MainSelectIdx = Idx;
            Singleton<AuctionSys>.Inst.UI.ScrollRefreshData(AuctionSys.eScrollSysKind.MidScroll);
            // MainSelectIdx is set before OpenLaunchUI, because LaunchLimit decides by that value
            // whether the clicked slot is open.
            OpenLaunchUI();
        });
    }

    // 按下已上拍賣行物品按鈕時決定選擇
    private void SetHaveAuctionItemBtn(ref UnityEngine.UI.Button Btn, int Idx)
    {
        // Selecting a listed slot only moves the highlight. The remove button bound in InitUI then
        // acts on the selection through SendRemoveItem.
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            Singleton<AuctionSys>.Inst.MainSelectIdx = Idx;
            Singleton<AuctionSys>.Inst.UI.ScrollRefreshData(AuctionSys.eScrollSysKind.MidScroll);
        });
    }

    // 設置物品介紹
    private void SetItemHint(ref UnityEngine.UI.Button Btn, sSaveItem saveItem, int Idx)
    {
        // Besides showing the tooltip, this points the shared state back at the buy-and-search
        // page with this slot selected. It clears NotRefreshLeftScroll, so that page's next InitUI
        // resets LeftSelectKind and rebuilds the left list.
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            GFunction.ItemHint(saveItem);

            Singleton<AuctionSys>.Inst.NowTopPageKind = AuctionSys.eAuction.Fair;
            Singleton<AuctionSys>.Inst.MainSelectIdx = Idx;
            Singleton<AuctionSys>.Inst.UI.ScrollRefreshData(AuctionSys.eScrollSysKind.MidScroll);

            // 不刷新直接點選拍賣行時出現null引用
            Singleton<AuctionSys>.Inst.NotRefreshLeftScroll = false;

        });
    }

    // 設置聊天室
    private void SetChat(ref UnityEngine.UI.Button Btn, sAuctionData Data, int Idx)
    {
        // Sends the listing captured at bind time to chat. It then leaves the shared state set the
        // same way as the icon tooltip: Fair page, this slot selected, left list to be rebuilt on
        // the next open.
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            // 1代表是Auction 1 = .Auction
            Singleton<ChatRoomSys>.Inst.SendAuctionChatMSG(1, Singleton<ChatRoomSys>.Inst.otherManID, Data,
                GText.GetRealString(Singleton<GPlayerData>.Inst.Name), false);

            Singleton<AuctionSys>.Inst.NowTopPageKind = AuctionSys.eAuction.Fair;
            Singleton<AuctionSys>.Inst.MainSelectIdx = Idx;
            Singleton<AuctionSys>.Inst.UI.ScrollRefreshData(AuctionSys.eScrollSysKind.MidScroll);

            // 不刷新直接點選拍賣行時出現null引用
            Singleton<AuctionSys>.Inst.NotRefreshLeftScroll = false;

        });
    }
}
