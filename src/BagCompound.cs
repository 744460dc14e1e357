/*
 * Runs the bag while the player picks an equipment piece for compounding. It fills the scrolling
 * grid of item icons and shows the picked item in the shared main-info panel. Its left button
 * closes the bag and gives the picked item's real index to the compound UI. The real index is kept
 * in BagSys.NowCompoundEquipRealIdx from the time the item is shown until the button is pressed.
 * Selection is kept twice: BagSys.NowSelect drives icon highlighting, and mNowSelect skips repeat
 * displays. Both are reset to -1 on leaving.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MyIails;

public class BagCompound : IItemUnit, IBagUI, IBagItemInfoDisPlay
{
    #region ===== Implementation =====
    /// <summary>
    /// Read from BagSys's bag UI once, when the instance is built, so that UI must already exist by
    /// then.
    /// </summary>
    private UI071_Bag.sMainInfo mMainInfo = Singleton<BagSys>.Inst.BagUI.mMainInfo;
    private bool mLeftPageFlag = false;
    private ItemInfo mItemInfo;
    private ushort mBagIdx = 0;
    /// <summary>
    /// Index last shown in the main panel, where -1 means none.
    /// </summary>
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
        // Out-of-range indexes clear the selection. With 5 items, index 5 gives 6 > 5 and is
        // rejected, and index -1 fails the second test.
        if (btnIdx + 1 > Singleton<BagSys>.Inst.ItemDataCount || btnIdx < 0)
        {
            mLeftPageFlag = false;
            mNowSelect = -1;
            return;
        }
        else
        {
            // Asking again for the index already shown does nothing, so repeated clicks do not
            // rebuild the panel.
            if (mNowSelect == btnIdx) { return; }//新增型跳出判斷式
        }
        ItemInfo infoData = null;
        if (!Singleton<BagSys>.Inst.TryGetItemData(btnIdx, ref infoData)) { return; }
        mNowSelect = btnIdx;
        // Stored on BagSys because UseLeftBtn reads this value, not its argument, when pressed.
        Singleton<BagSys>.Inst.NowCompoundEquipRealIdx = infoData.RealIdx;
        mLeftPageFlag = true;
        mMainInfo.SetItemImage(infoData.ID, infoData.ColorLv);
        mMainInfo.SetKind(infoData.KindName);
        mMainInfo.SetName(infoData.Name, infoData.ColorLv);
        mMainInfo.SetNum(infoData.StackStr);
        mMainInfo.SetWeaponKind(infoData.WeaponKind);
        mMainInfo.SetLimitLv(infoData.LimitLv);
        mMainInfo.SetAcuiton(infoData.IsAuciton);
        mMainInfo.SetMainInfo(infoData);
        mMainInfo.SetMainBtn(true, false, false);
        mMainInfo.SetLeftBtnText(20001u);
        mMainInfo.SetMixNum(infoData);
        // Cleared first so the shared left button keeps only the handler for the item now shown.
        mMainInfo.LeftBtn.onClick.RemoveAllListeners();
        mMainInfo.LeftBtn.onClick.AddListener(() => UseLeftBtn(infoData));
        // The first view of a newly gained item clears its new mark on the item, in ItemSys and in
        // BagSys, then redraws the selection box.
        if (infoData.NewTip)
        {
            infoData.SetNewTip(false);
            Singleton<ItemSys>.Inst.ChangeNewTip(infoData);
            Singleton<BagSys>.Inst.SetNewTip(infoData, btnIdx);
            Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
        }
    }

    private void UseLeftBtn(ItemInfo infoData)
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Bag, true);
        Singleton<CompoundItemSys>.Inst.mUI091.SelectCompoundEquip(Singleton<BagSys>.Inst.NowCompoundEquipRealIdx);//點選背包後到上鍊金武器的欄位
        Singleton<BagSys>.Inst.NowSelect = -1;
        mNowSelect = -1;
    }
    #endregion
    #region ===== IBagUI Implementation =====
    public void ItemUpDate()
    {    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Bag, true);
        Singleton<BagSys>.Inst.NowSelect = -1;
        mNowSelect = -1;
    }

    //BagSys-->itemUnit-->Scroll-->do
    public void InitUI()
    {
        //可以看到的一些東西
        Singleton<BagSys>.Inst.BagUI.SetUIGroup(mBagGroup);
        //設定清單框格//畫面捲軸
        Singleton<BagSys>.Inst.BagUI.SetScrollExtend();
        // Shows item 0 and sets BagSys.NowSelect to 0 before the scroll refresh, so icons drawn in
        // that refresh treat index 0 as selected.
        Singleton<BagSys>.Inst.BagUI.ScrollMoveToSomeOne(0);
        Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(0);//MainInfo面板
        Singleton<BagSys>.Inst.NowSelect = 0;
        Singleton<BagSys>.Inst.BagUI.ScrollReFreshData();
    }
    #endregion
    #region ===== IItemUnit Implementation =====
    public void UpdateUnit(int count, ref sItemIcon[] itemUnit)//itemUnit扣4
    {
        for (int i = 0; i < itemUnit.Length; i++)
        {
            // Each row has four cells, so row 3, cell 2 maps to 3 * 4 + 2 = 14.
            mBagIdx = (ushort)(count * 4 + i);
            if (Singleton<BagSys>.Inst.TryGetItemData(mBagIdx, ref mItemInfo))
            {
                ItemIconManager.ProcessBagCompound(ref itemUnit[i], mItemInfo, Singleton<BagSys>.Inst.NowSelect == mBagIdx ? (true) : (false));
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
        // Captures the bagIdx parameter, not the mBagIdx field that the loop keeps overwriting, so
        // each button keeps its own index.
        Btn.onClick.AddListener(() =>
        {
            Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(bagIdx);
            Singleton<BagSys>.Inst.NowSelect = bagIdx;
            Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
        });
    }
    #endregion

}
