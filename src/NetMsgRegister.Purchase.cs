using MyIails;

/// <summary>
/// Purchases: a card's charge (027-001, UI093's NineCard/MyCard code).
/// </summary>
public static partial class NetMsgRegister
{
    static void RegisterPurchase(TNetMessageProc[,] procs)
    {
        Buf(procs, MSG_C_W.Cash, MSG_W_C.CardCharge, Rec_CardCharge);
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
}
