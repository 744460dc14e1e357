using MyIails;

/// <summary>
/// Purchases: a card's charge (027-001, UI093's NineCard/MyCard code), the limited product's goods
/// (015-050, before its activity's answer) and its "don't show again" (032-001, UI079).
/// </summary>
public static partial class NetMsgRegister
{
    public const byte SUB_LIMITED_GOODS = 50;       // 015-050 the limited product's goods

    static void RegisterPurchase(TNetMessageProc[,] procs)
    {
        Buf(procs, MSG_C_W.Cash, MSG_W_C.CardCharge, Rec_CardCharge);
        Buf(procs, 15, SUB_LIMITED_GOODS, Rec_LimitedGoods);
        Buf(procs, (byte)ReqSubGType.Active, (byte)ReqGActive.SetOpenFlag, (ref ByteArray b) => Singleton<ActiveSys>.Inst.Protocol_RecPlayActive(ref b));
    }

    /// <summary>
    /// 027-001: [byte result] of the card sent (1 charged: its gold comes as the role's values
    /// first); a card not charged ends as MyCard's purchase does (MyCardCashFlow.BuyError).
    /// </summary>
    static void Rec_CardCharge(ref ByteArray buf)
    {
        if (TPacket.GetBufToByte(ref buf) != 1)
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(980008), GText.Get(21247), null, 0, null, 0, string.Empty);
    }

    /// <summary>
    /// 015-050: [byte count] then [byte product][word item][dword num] (LimitedProductSys.SetAddItemData).
    /// </summary>
    static void Rec_LimitedGoods(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            byte idx = TPacket.GetBufToByte(ref buf);
            sAddItemAy goods = new sAddItemAy(true);
            goods.ID = TPacket.GetBufToWord(ref buf);
            goods.Num = TPacket.GetBufToDWord(ref buf);
            Singleton<LimitedProductSys>.Inst.SetAddItemData(idx, goods);
        }
    }
}
