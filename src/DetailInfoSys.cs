/*
 * Opens the item detail screen for an item given either as an ItemInfo or as an item ID. Both
 * overloads store the item in mItemInfoData, which the screen reads through ItemInfoData, and then
 * look up its equipment set; if that lookup fails they show a message and stop without opening.
 * Otherwise the screen opens as a next page or a fresh UI, and NowOpenKind records which.
 */
using UnityEngine;

public class DetailInfoSys : Singleton<DetailInfoSys>
{
    ItemInfo mItemInfoData;

    public UI072_DetailInfo UI
    {
        get
        {
            return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.DetailInfo) as UI072_DetailInfo;
        }
    }

    public ItemInfo ItemInfoData
    {
        get
        {
            return mItemInfoData;
        }
    }

    public eOpenKind NowOpenKind;

    public enum eOpenKind
    {
        NextPage,
        OpenUI
    }

    public void OpenUI(eOpenKind openKind, ItemInfo itemInfo)
    {
        // Rejects null or ID 0 before touching stored data, so the previous item stays.
        if (itemInfo == null || itemInfo.ID == 0)
        {
            D.error("DetailInfoSys OpenUI Data  Error");
            return;
        }
        mItemInfoData = itemInfo;

        var eqSet = new sEquipmentSet(true);
        if(!Singleton<GData>.Inst.GetEquipmentSet(ItemInfoData.SetOfEquip, ref eqSet))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Mgs, GText.Get(320566));
            D.warn(GText.Get(320566));
            return;
        }

        if (openKind == eOpenKind.NextPage)
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.DetailInfo);
        else
            MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.DetailInfo);

        // Set only after a successful open.
        NowOpenKind = openKind;
    }

    public void OpenUI(eOpenKind openKind, ushort itemID)
    {
        // TryGetItemInfo writes mItemInfoData through its out parameter even when it fails, so a
        // failed lookup still replaces the stored item.
        if (!GFunction.TryGetItemInfo(itemID, out mItemInfoData))
        {
            D.error("DetailInfoSys GetItem Error");
            return;
        }

        var eqSet = new sEquipmentSet(true);
        if (!Singleton<GData>.Inst.GetEquipmentSet(ItemInfoData.SetOfEquip, ref eqSet))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Mgs, GText.Get(320566));
            D.warn(GText.Get(320566));
            return;
        }

        if (openKind == eOpenKind.NextPage)
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.DetailInfo);
        else
            MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.DetailInfo);

        NowOpenKind = openKind;
    }
}
