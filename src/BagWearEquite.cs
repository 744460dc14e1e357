/*
 * Runs the bag while a warrior picks equipment to wear. The item list comes from ItemSys filtered
 * by the warrior's weapon limit, equip kind, worn item and level. Showing an item fills the shared
 * main-info panel. The left, right and detail buttons are enabled from per-item flags. The left
 * button greys out while the warrior's level is below the item's limit. The left button wears the
 * item and closes the bag. The right button opens equipment growth for weapon and equipment kinds,
 * and the detail button opens detail info for those kinds. CloseUI resets the worn index,
 * refreshes the role info and restores the left button styling.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MyIails;

public class BagWearEquite : IItemUnit, IBagUI, IBagItemInfoDisPlay
{
    #region ===== Implementation =====
    /// <summary>
    /// Read once at construction, so BagSys's bag UI must exist first. Colour and interactivity
    /// changes made through it stay until CloseUI or the next display resets them.
    /// </summary>
    private UI071_Bag.sMainInfo mMainInfo = Singleton<BagSys>.Inst.BagUI.mMainInfo;
    private bool mLeftPageFlag = false, mDotReslut = false;
    private ItemInfo mItemInfo;
    private ushort mBagIdx = 0;
    private int mNowSelect = -1;
    private BagSys.eBagGroup mBagGroup = BagSys.eBagGroup.Mask | BagSys.eBagGroup.LeftPanel | BagSys.eBagGroup.RightPanel;
    #endregion
    #region ===== IGetInfoDisplay Implementation =====
    public bool SetLeftPageFlag
    {
        get
        {
            return mLeftPageFlag;
        }
    }
    public int NowSelect
    {
        set { mNowSelect = value; }
    }
    public int BagRowNum
    {
        get { return Singleton<BagSys>.Inst.ItemDataCount; }
    }

    public void ItemInfoDisplay(int btnIdx)
    {
        // With 6 items, index 6 fails because 6 + 1 > 6, and negatives fail too. Either one clears
        // the selection and the panel flag.
        if (btnIdx + 1 > Singleton<BagSys>.Inst.ItemDataCount || btnIdx < 0)
        {
            mLeftPageFlag = false;
            mNowSelect = -1;
            return;
        }
        else
        {
            if (mNowSelect == btnIdx) { return; }//新增型跳出判斷式
        }
        ItemInfo infoData = null;
        if (!Singleton<BagSys>.Inst.TryGetItemData(btnIdx, ref infoData)) { return; }
        mNowSelect = btnIdx;
        mLeftPageFlag = true;
        mMainInfo.SetItemImage(infoData.ID, infoData.ColorLv);
        mMainInfo.SetKind(infoData.KindName);
        mMainInfo.SetName(infoData.Name, infoData.ColorLv);
        mMainInfo.SetNum(infoData.StackStr);
        mMainInfo.SetWeaponKind(infoData.WeaponKind);
        mMainInfo.SetLimitLv(infoData.LimitLv);
        mMainInfo.SetAcuiton(infoData.IsAuciton);
        mMainInfo.SetMainInfo(infoData);
        // Each button is shown only if at least one of its item flags is set (see SetLeft,
        // SetRight and SetDetailed).
        mMainInfo.SetMainBtn(SetLeft(infoData), SetRight(infoData), SetDetailed(infoData));
        mMainInfo.SetRightBtnText(SetRightBtnStr(infoData));
        mMainInfo.SetLeftBtnText(SetBtnUseStr(infoData));
        mMainInfo.SetMixNum(infoData);
        mMainInfo.LeftBtn.onClick.RemoveAllListeners();
        mMainInfo.LeftBtn.onClick.AddListener(() => UseLeftBtn(infoData));

        //讀取玩家資訊 判定怪物等級和裝備使用條件 判定提示文字
        sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(Singleton<BagSys>.Inst.WarriorIdx);
        // A warrior below the item's level limit gets a greyed, non-interactable left button and a
        // highlighted limit text. The else branch restores them, because the panel keeps the
        // previous item's styling.
        if (warrior.Level.Lv < infoData.LimitLv)
        {
            mMainInfo.LeftBtn.GetComponent<Image>().color = (GColor.Game_Color_91);
            mMainInfo.LeftBtnText.color = (GColor.Game_Color_91);
            mMainInfo.LimitLv.color = GColor.Game_Color_31;
            mMainInfo.LeftBtn.interactable = false;
        }
        else
        {
            mMainInfo.LeftBtn.GetComponent<Image>().color = GColor.Game_Color_0;
            mMainInfo.LeftBtnText.color = GColor.Game_Color_0;
            mMainInfo.LimitLv.color = GColor.Game_Color_11;
            mMainInfo.LeftBtn.interactable = true; 
        }

        mMainInfo.DetailedBtn.onClick.RemoveAllListeners();
        mMainInfo.DetailedBtn.onClick.AddListener(() => UseDetailedBtn(infoData));
        mMainInfo.RightBtn.onClick.RemoveAllListeners();
        mMainInfo.RightBtn.onClick.AddListener(() => UseRightBtn(infoData));
        // The first view of a new item clears its new mark in the item, ItemSys and BagSys, then
        // redraws the selection box.
        if (infoData.NewTip)//條件判斷是
        {
            infoData.SetNewTip(false);
            Singleton<ItemSys>.Inst.ChangeNewTip(infoData);
            Singleton<BagSys>.Inst.SetNewTip(infoData, btnIdx);
            Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
        }
        mDotReslut = Singleton<ItemSys>.Inst.GetEquipEvolutionDot(infoData.ID, infoData.Kind);
        // An item at or above MAX_RANK_LV never shows the evolution dot, whatever ItemSys
        // returned.
        mDotReslut = infoData.Rank >= GConst.MAX_RANK_LV ? false : mDotReslut;
        Singleton<BagSys>.Inst.BagUI.SetMaininfoLeftBtnEvoDot(mDotReslut);
        Singleton<BagSys>.Inst.BagUI.SetEvoDotBtn(mDotReslut);
    }

    /// <summary>
    /// Picks the left button's text id by whether this item is the one currently worn, as recorded
    /// in BagSys.NowWearEquipRealIdx.
    /// </summary>
    private uint SetBtnUseStr(ItemInfo infoData)
    {
        if (Singleton<BagSys>.Inst.NowWearEquipRealIdx != infoData.RealIdx)
        {
            return 20127u;
        }
         else
            return 20339u;
    }

    private uint SetRightBtnStr(ItemInfo infoData)
    {
        // Items with the Training flag get one text id, and all others get the other.
        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Training)){
            return 20337u;
        }
        return 20134u;
    }
    private bool SetLeft(ItemInfo infoData)
    {
       // The left button is shown when the item allows any of Use, Composite or Equip.
       return GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Use) ||
            GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Composite) ||
            GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Equip);
    }

    private bool SetRight(ItemInfo infoData)
    {
        // The right button is shown when the item allows Training or GrowItem.
        return GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Training) ||
            GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.GrowItem);
    }

    private bool SetDetailed(ItemInfo infoData)
    {
        return GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Detail);
    }

    private void UseLeftBtn(ItemInfo infoData)
    {
        // An item with the IsOpenUse flag only shows a warning and nothing else happens.
        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.IsOpenUse))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(20541u));
            return;
        }
        sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(Singleton<BagSys>.Inst.WarriorIdx);
        // Checks the level again here, since the button press is handled separately from the
        // display step that disabled it.
        if (warrior.Level.Lv < infoData.LimitLv)//MainInfoEvent的等級制衡
        {
            return;
        }

        Singleton<BagSys>.Inst.ProcessWearEquip(infoData);
        // CloseUI runs after wearing, so the worn index reset and the role info refresh follow the
        // change.
        CloseUI();
    }

    private void UseRightBtn(ItemInfo infoData)
    {
        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.IsOpenUse))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(20541u));
            return;
        }
        // Only item kinds between the weapon range start and the equipment range end go on. Any
        // other kind makes the press do nothing.
        if (Singleton<ItemSys>.Inst.CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101,
            ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            Singleton<BagSys>.Inst.SendWearEquip();
            Singleton<BagSys>.Inst.BagUI.EquipGrowOpenUI(infoData);

        }
    }


    private void UseDetailedBtn(ItemInfo infoData)
    { 
            // Same kind range as the right button. Other kinds open nothing.
            if (Singleton<ItemSys>.Inst.CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101,
                ItemSys.eItemKindRange.EquipRangeEnd_115))
            {
                Singleton<DetailInfoSys>.Inst.OpenUI(DetailInfoSys.eOpenKind.OpenUI, infoData);
                D.log("詳細介面");
                
            }
        
    }


    #endregion
    #region ===== IBagUI Implementation =====
    public void ItemUpDate()
    {//裝備的怪物等級&目前使用的裝備
        // Rebuilds the list from the warrior's weapon limit, equip kind, currently worn item and
        // level.
        Singleton<BagSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.
        GetWarriorItemResult(Singleton<BagSys>.Inst.GetLimitWeapon(), Singleton<BagSys>.Inst.GetRealEquipKind(),Singleton<BagSys>.Inst.NowWearEquipRealIdx, Singleton<BagSys>.Inst.GetNowWarriorLv());
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Bag, true);
        Singleton<BagSys>.Inst.NowSelect = -1;
        // Clears the worn-item index by setting it to UINT16_MAX.
        Singleton<BagSys>.Inst.NowWearEquipRealIdx = GConst.UINT16_MAX;
        mNowSelect = -1;
        Singleton<WarriorSys>.Inst.RoleInfoUI.UpdateEquipData();
       // Restores the left button and limit text to their normal state, undoing the greyed look
       // ItemInfoDisplay sets for under-level items.
       mMainInfo.LeftBtn.GetComponent<Image>().color = (GColor.Game_Color_0);
        mMainInfo.LeftBtnText.color = (GColor.Game_Color_0);
        mMainInfo.LimitLv.color = GColor.Game_Color_11;
        mMainInfo.LeftBtn.interactable = true;
    }

    //BagSys-->itemUnit-->Scroll-->do
    public void InitUI()
    {
        //可以看到的一些東西
        Singleton<BagSys>.Inst.BagUI.SetUIGroup(mBagGroup);
        //設定清單框格//畫面捲軸
        Singleton<BagSys>.Inst.BagUI.SetScrollExtend();
        Singleton<BagSys>.Inst.BagUI.ScrollMoveToSomeOne(0);
        // The filtered list is built before ItemInfoDisplay(0), so the panel shows the first entry
        // of the new list.
        Singleton<BagSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.
            GetWarriorItemResult(Singleton<BagSys>.Inst.GetLimitWeapon(), Singleton<BagSys>.Inst.GetRealEquipKind(), Singleton<BagSys>.Inst.NowWearEquipRealIdx, Singleton<BagSys>.Inst.GetNowWarriorLv());//equipKind
        Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(0);//MainInfo面板
        // NowSelect is set to 0 before the scroll refresh, so UpdateUnit highlights cell 0.
        Singleton<BagSys>.Inst.NowSelect = 0;
        Singleton<BagSys>.Inst.BagUI.ScrollReFreshData();
        // The main panel's hint callback also runs CloseUI, so every way out applies the same
        // reset.
        mMainInfo.SetHintCallBack(CloseUI);
    }
    #endregion
    #region ===== IItemUnit Implementation =====
    public void UpdateUnit(int count, ref sItemIcon[] itemUnit)//itemUnit扣4
    {
        for (int i = 0; i < itemUnit.Length; i++)
        {
            // Four cells per row, so row 1, cell 0 gives 1 * 4 + 0 = 4.
            mBagIdx = (ushort)(count * 4 + i);
            if (Singleton<BagSys>.Inst.TryGetItemData(mBagIdx, ref mItemInfo))
            {
                ItemIconManager.ProcessWearEquip(ref itemUnit[i], mItemInfo, Singleton<BagSys>.Inst.NowSelect == mBagIdx ? (true) : (false));
            }
            else
            {
                ItemIconManager.ProcessNoItemData(ref itemUnit[i]);
            }
            SetItemInfoDisplay(ref itemUnit[i].Button, mBagIdx);
        }
    }

    private void SetItemInfoDisplay(ref Button Btn, ushort bagIdx)
    {
        Btn.onClick.RemoveAllListeners();
        // Captures this call's bagIdx, not the mBagIdx field, so each button keeps its own index.
        Btn.onClick.AddListener(() =>
        {
            Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(bagIdx);
            Singleton<BagSys>.Inst.NowSelect = bagIdx;
            Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
        });
    }
    #endregion
}
