/*
 * Runs the bag while the player picks an equipment piece to grow. It lists items in the grid and
 * shows the chosen one in the shared main-info panel. The left button closes the bag and gives the
 * item's real index to the equipment-grow UI. The index passes through
 * BagSys.NowSelectEquipRealIdx between showing the item and pressing the button. BagSys.NowSelect
 * marks the highlighted icon, and mNowSelect stops the same index being redrawn twice in a row.
 * Leaving through either path sets both to -1.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MyIails;

public class BagEvolution : IItemUnit, IBagUI, IBagItemInfoDisPlay
{
    #region ===== Implementation =====
    /// <summary>
    /// Read once at construction, so BagSys's bag UI has to be set up before this class is created.
    /// </summary>
    private UI071_Bag.sMainInfo mMainInfo = Singleton<BagSys>.Inst.BagUI.mMainInfo;
    private bool mLeftPageFlag = false;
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
        // Rejects indexes past the end or below zero. With 3 items, index 3 fails because 3 + 1 >
        // 3. This also clears the selection.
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
        // UseLeftBtn reads this BagSys field rather than its parameter, so this step has to come
        // before any press of the left button.
        Singleton<BagSys>.Inst.NowSelectEquipRealIdx = infoData.RealIdx;
        mLeftPageFlag = true;
        mMainInfo.SetItemImage(infoData.ID, infoData.ColorLv);
        mMainInfo.SetKind(infoData.KindName);
        mMainInfo.SetName(infoData.Name, infoData.ColorLv);
        mMainInfo.SetNum(infoData.StackStr);
        mMainInfo.SetWeaponKind(infoData.WeaponKind);
        mMainInfo.SetLimitLv(infoData.LimitLv);
        mMainInfo.SetAcuiton(infoData.IsAuciton);
        mMainInfo.SetMainInfo(infoData);
        // Fixed flags here, unlike the per-item button checks used when wearing equipment.
        mMainInfo.SetMainBtn(true, false, false);
        mMainInfo.SetLeftBtnText(20001u);
        mMainInfo.SetMixNum(infoData);
        // Removing old listeners keeps the shared left button bound only to the item now
        // displayed.
        mMainInfo.LeftBtn.onClick.RemoveAllListeners();
        mMainInfo.LeftBtn.onClick.AddListener(() => UseLeftBtn(infoData));
        // Seeing a new item once clears its new mark in the item itself, ItemSys and BagSys, then
        // refreshes the selection box.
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
        Singleton<EquipGrowSys>.Inst.EquipGrowUI.SetSelectEquipRealIdx(Singleton<BagSys>.Inst.NowSelectEquipRealIdx);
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
        // The scroll goes back to the top and item 0 is shown. NowSelect is set to 0 before
        // ScrollReFreshData, so the refreshed icons highlight index 0.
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
            // Four cells per row, so row 0 covers indexes 0 to 3 and row 2, cell 1 gives 2 * 4 + 1
            // = 9.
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
        // Uses the bagIdx argument, not the shared mBagIdx field, so each button remembers its own
        // cell's index after the loop moves on.
        Btn.onClick.AddListener(() =>
        {
            Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(bagIdx);
            Singleton<BagSys>.Inst.NowSelect = bagIdx;
            Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
        });
    }
    #endregion
}
