/*
 * Holds a compound recipe looked up by id from GData, together with item info for the item it
 * produces, built from the current bag total of that item. The parameterless constructor leaves id
 * 0, an empty recipe and no item info.
 */
using UnityEngine;

//合成物件物品資訊。
public class CompoundItemInfo
{
    ushort mID;	
    public ushort ID
    {
        get { return mID; }
    }

    //合成物件資訊。
    sCompoundItem mCompoundItem;
    public sCompoundItem CompoundItem
    {
        get { return mCompoundItem; }
    }

    //合成之後的物品資訊。
    ItemInfo mMixItemInfo;
    public ItemInfo MixItemInfo
    {
        get { return mMixItemInfo; }
    }


    public CompoundItemInfo()
    {
        mID = 0;
        mCompoundItem = new sCompoundItem();
        mMixItemInfo = null;
    }

    public CompoundItemInfo(ushort id)    
    {
        mID = id;
        // ItemID of the recipe names the produced item and is used both for the bag total and for
        // the item info lookup.
        mCompoundItem = Singleton<GData>.Inst.GetCompoundItemData(id);

        //取得現有物品數。
        uint num = GFunction.GetBagItemTotalNum(mCompoundItem.ItemID);

        //取得合成後物品資訊。
        GFunction.TryGetItemInfo(mCompoundItem.ItemID, num, out mMixItemInfo);
    }    
}
