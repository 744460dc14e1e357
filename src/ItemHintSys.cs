/// <summary>
/// Holds the single item that the item hint window shows and opens that window. SetHintItemInfo
/// must be called before OpenBagUI, which refuses to open, logging an error, when no item or an
/// item with ID 0 is stored.
/// </summary>
public class ItemHintSys : Singleton<ItemHintSys>
{
    public ItemHintSys.eItemHintKind ItemHintKInd = ItemHintSys.eItemHintKind.Normal;

    private ItemInfo mItemInfoData;

    public UI084_ItemHint UI
    {
        get
        {
            // Looks the window up from the UI manager on each access, giving null if it is not an
            // UI084_ItemHint.
            return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.ItemHint) as UI084_ItemHint;
        }
    }

    public void OpenBagUI(ItemHintSys.eItemHintKind itemHintKind)
    {
        if (this.mItemInfoData == null || this.mItemInfoData.ID == 0)
        {
            D.error("ItemHint ItemInfoData Is Not Data!");
            return;
        }
        // The hint kind is passed to the window as its only integer argument.
        MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.ItemHint, new int[]
        {
            GUtil.ToInt<ItemHintSys.eItemHintKind>(itemHintKind)
        });
    }

    public void SetHintItemInfo(ItemInfo itemInfo)
    {
        this.mItemInfoData = itemInfo;
    }

    public ItemInfo GetHintIemInfoData()
    {
        return this.mItemInfoData;
    }
    public enum eItemHintKind
    {
        Normal,
        BtnFunction,
        Fragment
    }
}
