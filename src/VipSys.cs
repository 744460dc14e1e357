/*
 * Keeps VIP data for the player: a 16-bit flag word from the server, a level-to-experience table
 * fetched on demand, and a prize list taken from StoreSys at Init. GetVipInfo either answers from
 * the table or requests it, and Protocol_RecVipRange then answers the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using MyIails;

public class VipSys : Singleton<VipSys> 
{
    List<sStore> mVipPrizeList = new List<sStore>();
    public List<sStore> VipPrizeList
    {
        get { return mVipPrizeList; }
    }

    public delegate void VipInfoCallback(byte lv, uint nowexp, uint nextexp, uint maxexp);
    VipInfoCallback mCallback = null;

    ushort mVipFlag = 0;

    /// <summary>
    /// 確認是否開啟VIP功能選項, True = 開啟 False = 關閉
    /// </summary>
    /// <param name="kind">Flag類型</param>
    /// <returns>True = 開啟 False = 關閉</returns>
    public bool CheckVipFlag(EVipLimit kind)
    {
        // Reads the bit for kind from the word last stored by Protocol_RecVipFlag. Before that
        // reply arrives, the word is 0.
        return GUtil.GetFlag(mVipFlag, GUtil.ToInt(kind));
    }

    // 取得Vip數值與下一級距的資訊
    public void GetVipInfo(VipInfoCallback callback = null)
    {
        // While the table is missing, only the latest callback is kept. The request goes out only
        // once, because isSend is never reset.
        if (mVipRange == null)
        {
            if (!isSend)
            {
                isSend = true;
                GSocket.SendMsg((int)PacketCMDType.PCMD_TYPE_OTHER, (byte)PacketCMD.PCMD_OTHER_VIP_RANGE);
            }
            mCallback = callback;
        }
        else if (callback != null)
        {
            
            // Example: VipLv 3 gives nextexp mVipRange[3].Exp, and level 20 or above gives
            // uint.MaxValue. maxexp is always entry 19, so the table needs at least 20 entries.
            callback((byte)Singleton<GPlayerData>.Inst.VipLv,
                     Singleton<GPlayerData>.Inst.VipExp,
                     Singleton<GPlayerData>.Inst.VipLv < 20 ? mVipRange[Singleton<GPlayerData>.Inst.VipLv].Exp : uint.MaxValue,
                     mVipRange[19].Exp);
        }
    }

    bool isSend = false;
    sLv1nExp4[] mVipRange = null;
    /// <summary>
    /// Reads a count byte, then 5 bytes per entry (byte level, dword exp). The stored callback is
    /// called but not cleared.
    /// </summary>
    public void Protocol_RecVipRange(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        mVipRange = new sLv1nExp4[count];
        for (int i = 0; i < count; i++)
        {
            mVipRange[i] = new sLv1nExp4();
            mVipRange[i].Lv  = TPacket.GetBufToByte(ref buf);
            mVipRange[i].Exp = TPacket.GetBufToDWord(ref buf);
        }
        
        if (mCallback != null)
        {
            mCallback((byte)Singleton<GPlayerData>.Inst.VipLv,
                     Singleton<GPlayerData>.Inst.VipExp,
                     Singleton<GPlayerData>.Inst.VipLv < 20 ? mVipRange[Singleton<GPlayerData>.Inst.VipLv].Exp : uint.MaxValue,
                     mVipRange[19].Exp);
        }
    }

    // Vip Flag
    public void Protocol_RecVipFlag(ref ByteArray buf)
    {
        mVipFlag = TPacket.GetBufToWord(ref buf);
    }

    /// <summary>
    /// 依照索引值取得VIP獎勵
    /// </summary>
    /// <param name="idx">索引值</param>
    /// <returns>VIP獎勵</returns>
    public sStore GetVipPrize(int idx)
    {
        if (GUtil.CheckIndex(mVipPrizeList, idx) == false)
        {
            // An out-of-range index returns a fresh default sStore instead of throwing.
            return new sStore();
        }
        return mVipPrizeList[idx];
    }

    protected override void Init()
    {
        // Takes the RankGift store entries, passing 0 as the second argument.
        mVipPrizeList = Singleton<StoreSys>.Inst.GetStoreKindData(StoreSys.eCommerceNum.RankGift, 0);
    }
}
