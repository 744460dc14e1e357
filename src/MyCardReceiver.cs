/// <summary>
/// 用來接收message用的物件，由於mycard sdk要求回呼物件必須與manager app為同物件或是子物件的關係，故在此創立一個空的unity物件接收
/// </summary>
public class MyCardReceiver : MonoBehaviourEx
{

    /// <summary>
    /// 交易結果
    /// </summary>
    public void PayCompleted(string result)
    {
        // Passes the SDK result text unchanged to CashFlowManager.
        Singleton<CashFlowManager>.Inst.MyCardReceiver(result);
    }

    public void PayCancel(string result)
    {
        // Cancels go to the same manager, also unchanged.
        Singleton<CashFlowManager>.Inst.MyCardReceiverCancel(result);
    }

}
