/*
 * Holds the serial number and password typed into the serial input UI and sends them to the
 * server, either as a MyCard or NineCard top-up or as a prize exchange code. OpenUI passes the
 * kind to UGUIManager as an int, and the send methods read SerialNumber and PassWord as they are
 * when called.
 */
using UnityEngine;

public class SerialNumberInputSys : Singleton<SerialNumberInputSys>
{
    public enum eSNKind : int
    {
        None = 0,           // 沒有
        /// <summary>
        /// MyCard starts at 2, so NineCard is 3 and ChangePrize is 4; CardProtocal sends these
        /// values as a ushort.
        /// </summary>
        MyCard = 2,         // MyCard 充值
        NineCard,           // 九城 充值
        ChangePrize,        // 兌換把號碼拿去兌換咚咚
    }

    public readonly Vector2 ORIGINAL_POS = new Vector2(0, 70);
    public readonly Vector2 ONE_FIELD_POS = Vector2.zero;


    public readonly byte MYCARD_LIMIT = 16;
    public readonly byte NINECARD_LIMIT = 10;
    public readonly byte CHANGE_PRIZE_LIMITE = 13;

    public string SerialNumber = string.Empty; 
    public string PassWord = string.Empty;


    private UI093_SerialNumberInput UI
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.SerialNumberInput) as UI093_SerialNumberInput; }
    }

    public void OpenUI(eSNKind Kind)
    {
        MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.SerialNumberInput, (int)Kind);
    }
    // 九城充值 通訊協定
    public void NineCardProtocal()
    {
        this.CardProtocal(eSNKind.NineCard); 
    }
    // MyCard 通訊協定
    public void MyCardProtocal()
    {
        this.CardProtocal(eSNKind.MyCard); 
    }
    // 卡片通用協定
    public void CardProtocal(eSNKind cardKind)
    {
        // The request is refused only when both fields are empty; one filled field is enough to
        // send.
        if (CheckMechanism() == true)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(38228)); // 請輸入序號 
            return;
        }

        // Kind, serial number and password are pushed in this order before SendMsg sends them.
        TPacket.PushWord(cardKind.ToUshort()); // 傳遞的種類
        TPacket.PushString(SerialNumber);         // 卡片序號
        TPacket.PushString(PassWord);             // 卡片密碼

        GSocket.SendMsg(MSG_C_W.Cash, MSG_W_C.CardCharge, true);
    }

    // 兌換協定
    public void ChangePrize()
    {
        // Exchange checks and sends only the serial number; the password is neither checked nor
        // sent.
        if (string.IsNullOrEmpty(SerialNumber) == true)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(38228)); // 請輸入序號 
            return;
        }
        TPacket.PushString(SerialNumber); // 卡片序號
        GSocket.SendMsg(MSG_C_W.SerialNumber, MSG_W_C.SerialNumber_ChangePrize, true);
    }

    /// <summary>
    /// 檢查是否為初始型態
    /// </summary>
    /// <returns></returns>
    private bool CheckMechanism()
    {
        // True only when both the serial number and the password are null or empty.
        return string.IsNullOrEmpty(SerialNumber) && string.IsNullOrEmpty(PassWord);
    }
}
