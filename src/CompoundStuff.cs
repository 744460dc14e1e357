/*
 * Stores one material slot for compounding: slot index, item id and bag position, all zero when
 * created.
 */
using UnityEngine;

//素材資訊儲存。
public class CompoundStuff
{
    public CompoundStuff()
    {
        StuffIndex = 0;
        ItemId = 0;
        BagIndex = 0;
    }
    //素材索引
    public byte StuffIndex;

    //物品ID
    public ushort ItemId;

    //包包索引
    public ushort BagIndex;
}
