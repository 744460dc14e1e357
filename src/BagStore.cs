/*
 * Runs the bag as a store-selling list with the right panel only. The item list is replaced with
 * ItemSys's sorted sellable items when it opens and on each item update. Grid buttons toggle
 * multi-selection through BagSys instead of filling the main-info panel. Icons are highlighted by
 * BagSys.CheckMultiSelect rather than by a single NowSelect index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MyIails;

public class BagStore : IItemUnit, IBagUI, IBagItemInfoDisPlay
{
    #region ===== Implementation =====
    private bool mLeftPageFlag = false;
    private ushort mBagIdx = 0;
    private ItemInfo mItemInfo;
    private int mNowSelect = -1;
    /// <summary>
    /// Unlike the other bag modes, no left panel or mask group.
    /// </summary>
    private BagSys.eBagGroup mBagGroup = BagSys.eBagGroup.OnlyRight | BagSys.eBagGroup.RightPanel;
    #endregion

    #region ===== IGetInfoDisplay Implementation =====
    public bool SetLeftPageFlag
    {
        get { return mLeftPageFlag; }
    }

    public int NowSelect
    {
        set { mNowSelect = value; }
    }
    public int BagRowNum
    {
        // The row count comes from GFunction, while ItemInfoDisplay checks its range against
        // BagSys.ItemDataCount.
        get { return GFunction.GetBagDataCount(); }
    }

    /// <summary>
    /// Only tracks the index and clears the new mark. No main-info panel is filled in this mode.
    /// </summary>
    public void ItemInfoDisplay(int btnIdx)
    {
        // With 4 items, index 4 fails because 4 + 1 > 4, and a negative index fails the second
        // test. Both clear the selection.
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
        if (infoData.NewTip)
        {
            infoData.SetNewTip(false);
            Singleton<ItemSys>.Inst.ChangeNewTip(infoData);
            Singleton<BagSys>.Inst.SetNewTip(infoData, btnIdx);
            Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
        }
    }
    #endregion

    #region ===== IBagUI Implementation =====
    public void ItemUpDate()
    {
        // Replaces BagSys's list with the sorted sellable items, so grid indexes refer to that
        // list afterwards.
        Singleton<BagSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.SortStoreSoldItem();
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Bag, true);
        mNowSelect = -1;
    }

    //BagSys-->itemUnit-->Scroll-->do
    public void InitUI()
    {
        //可以看到的一些東西 販賣畫面不需要左面板
        Singleton<BagSys>.Inst.BagUI.SetUIGroup(mBagGroup);
        // The list is swapped before the scroll is set up, so the grid is sized and filled from
        // the sellable items.
        Singleton<BagSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.SortStoreSoldItem();
        //設定清單框格//畫面捲軸
        Singleton<BagSys>.Inst.BagUI.SetScrollExtend();
        Singleton<BagSys>.Inst.BagUI.ScrollMoveToSomeOne(0);
    }
    #endregion

    #region ===== IItemUnit Implementation =====
    public void UpdateUnit(int count, ref sItemIcon[] itemUnit)//itemUnit扣4
    {
        for (int i = 0; i < itemUnit.Length; i++)
        {
            // Four cells per row, so row 2, cell 3 is index 2 * 4 + 3 = 11.
            mBagIdx = (ushort)(count * 4 + i);
            if (Singleton<BagSys>.Inst.TryGetItemData(mBagIdx, ref mItemInfo))
            {
                // The highlight reflects membership in BagSys's multi-selection, so several cells
                // can appear selected at once.
                ItemIconManager.ProcessBagStore(ref itemUnit[i], mItemInfo, Singleton<BagSys>.Inst.CheckMultiSelect(mItemInfo));
            }
            else
            {
                ItemIconManager.ProcessNoItemData(ref itemUnit[i]);
            }
            SetItemInfoDisplay(ref itemUnit[i].Button, mItemInfo, mBagIdx);
        }
    }

    private void SetItemInfoDisplay(ref Button Btn, ItemInfo infoData, ushort Idx)
    {
        Btn.onClick.RemoveAllListeners();
        // The lambda captures this call's infoData and Idx, so later loop passes do not change
        // what a button toggles.
        Btn.onClick.AddListener(() => {
            Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(Idx);
            Singleton<BagSys>.Inst.SetMultiSelect(infoData, Idx);
        });
    }
    #endregion

}
