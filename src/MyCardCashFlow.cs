/// <summary>
/// Concrete MyCard flow: InitData fills the base fields and marks the flow ready, and BuyProduct
/// looks up a product and starts the purchase coroutine behind a loading dialog.
/// </summary>
public class MyCardCashFlow : MyCardBase
{
    private bool mIsInit = false;
    private sCashFlowData mCashFlowData = new sCashFlowData(true);

    public override bool IsInit { get { return mIsInit; } }

    public MyCardCashFlow() : base() { }

    public void InitData(CashFlowDataBase dataBase)
    {
        Init(dataBase);
        mIsInit = true;
    }

    public override void BuyProduct(ushort productIdx)
    {
        // An unknown product index returns before any UI opens. mCashFlowData is reused between
        // purchases.
        if (!Singleton<GData>.Inst.GetCashFlowData((ushort)productIdx, ref mCashFlowData))
            return;

        OpenLoadingUI();
        // MyCardDisPlay is the value BuyMyCard uses as the price.
        CoroutineMgr.StartCoroutineEx(BuyMyCard(mCashFlowData.MyCardDisPlay));
    }

    public override void ClearAll()
    {
        mIsInit = false;
    }

    public override void BuyError()
    {
        CloseLoadingUI();
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(980008), GText.Get(21247), null, 0, null, 0, string.Empty);
    }

    public override void BuySuccess(string info)
    {
        CloseLoadingUI();
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Draw, info);
    }
}
