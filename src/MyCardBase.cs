/*
 * Runs a MyCard purchase on Android. Init copies the account, server IDs, game type, endpoints,
 * sandbox flag and check code from the cash-flow data. BuyMyCard builds a signed query, requests
 * an auth code from the auth endpoint and hands it to StartPay, which launches the MyCard SDK. The
 * answer returns through PayCompleted or PayCancel; on success, AddPoint sends the stored auth
 * code to the add endpoint and reports through BuySuccess. Every stage reports its URL or result
 * to OrderTransferSys, and subclasses supply the purchase entry point, the result handling and the
 * logging.
 */
using System;
using System.Collections;
using MyIails;
using MyIails.Plugin;
using MyIails.Plugin.GooglePlayAndIOS;

public abstract class MyCardBase : ICashFlowBase
{
    private readonly string TradeType = "1";
    private readonly string ObjName = "Main";
    private readonly string Currency = "TWD";

    private string mAuthCode = string.Empty;
    private string mAccount = string.Empty;
    private string mCustomerId = string.Empty;
    private string mGameType = string.Empty;
    private string mMyCardAuthUrl = string.Empty;
    private string mMyCardAddUrl = string.Empty;
    private string mFacTradeSeq = string.Empty;

    private string mCheckCode = string.Empty;

    /// <summary>
    /// These hold MaxValue until Init runs. BuyMyCard sends them as ServerId and FlowId.
    /// </summary>
    private int mDB_ID = int.MaxValue;
    private int mGS_ID = int.MaxValue;
    private uint mManID = uint.MaxValue;

    private bool mSandBoxMode = false;

    public abstract bool IsInit { get; }
    public abstract void BuyProduct(ushort productPirce);
    public abstract void BuyError();
    public abstract void BuySuccess(string info);
    public abstract void ClearAll();
    public string Account { get { return mAccount; } }
    private string PlatformName { get { return "A"; } }

    protected MyCardBase() { }

    /// <summary>
    /// Data must also implement IMyCardData; otherwise each as cast yields null and the property
    /// reads throw.
    /// </summary>
    protected virtual void Init(CashFlowDataBase Data)
    {
        mCustomerId = Data.Account;
        mAccount = Data.Account;
        mDB_ID = Data.DB_ID;
        mGS_ID = Data.GS_ID;
        mManID = Data.ManID;
        mGameType = Data.GameType;
        mMyCardAuthUrl = (Data as IMyCardData).MyCardAuthUrl;
        mMyCardAddUrl = (Data as IMyCardData).MyCardAddUrl;

        mSandBoxMode = (Data as IMyCardData).SandBoxMode;
        mCheckCode = (Data as IMyCardData).CheckCode;

        DebugLog("[MyCardBase] Init Data Success");
    }

    protected IEnumerator BuyMyCard(int productPirce)
    {
        // Trade sequence made of the platform name, the game type, the current date as yyyyMMdd
        // and eight random letters, joined by underscores.
        string mFacTradeSeq = string.Format("{0}_{1}_{2}_{3}",
                                            PlatformName,
                                            mGameType,
                                            DateTime.Now.ToString("yyyyMMdd"),
                                            GenerateRandomString(8));

        // For a price of 150, ProductName is 150Points and Amount is 150.
        string aProductName = string.Format("{0}Points", productPirce);
        string aAmount = productPirce.ToString();

        // Lowercase MD5 of the values sent in the query, in a fixed order, with the check code
        // appended last. A changed parameter must be changed in the same position of this
        // concatenation.
        string aHash =
            (
                StringUtil.GetToMD5
                (
                    mFacTradeSeq +
                    TradeType +
                    mDB_ID.ToString() +
                    mCustomerId +
                    aProductName +
                    aAmount +
                    Currency +
                    mGameType +
                    mGS_ID.ToString() +
                    mCheckCode
                )
            ).ToLower();

        string aParam = string.Format(
            "?FacTradeSeq={0}&TradeType={1}&ServerId={2}&CustomerId={3}&ProductName={4}&Amount={5}&Currency={6}&GameType={7}&FlowId={8}&hash={9}",
            mFacTradeSeq,TradeType,mDB_ID.ToString(),mCustomerId,aProductName,aAmount,Currency,mGameType,mGS_ID.ToString(),aHash);

        DebugLog("[MyCardBase] BuyMyCard Param : " + mMyCardAuthUrl + aParam);
        // OrderState_1 is reported before the request is sent.
        Singleton<OrderTransferSys>.Inst.SendData(ePlugin.MyCard, eCashFlowCsutomState.OrderState_1,mMyCardAuthUrl + aParam, "None");

        var aWWW = new UnityEngine.WWW(mMyCardAuthUrl + aParam);

        yield return aWWW;

        // On failure, the loading UI closes, the error is reported as ErrorState_5 and a
        // one-button message shows the error text; no payment starts.
        if (aWWW.error != null)
        {
            ErrorLog("[MyCardBase] BuyMyCard : " + aWWW.error);
            CloseLoadingUI();
            Singleton<OrderTransferSys>.Inst.SendData(ePlugin.MyCard, eCashFlowCsutomState.ErrorState_5, mMyCardAuthUrl + aParam, aWWW.error);
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(980008), GText.Get(21247) + "\n" +
                    string.Format(GText.Get(980010), aWWW.error), null, 0, null, 0, string.Empty);
            yield break;
        }

        DebugLog("[MyCardBase] BuyMyCard : " + aWWW.text);
        // The whole response body is used as the auth code.
        StartPay(aWWW.text);
    }

    private void StartPay(string iAuthCode)
    {
        mAuthCode = iAuthCode;

        DebugLog("[MyCardBase] StartPay SandBoxMode : " + mSandBoxMode.ToString().ToLower());

        // Calls the SDK through its Java class. The sandbox flag is sent as the string true or
        // false, and ObjName is passed along with the auth code.
        using (var mDLL_MyCard = new UnityEngine.AndroidJavaClass("tw.com.mycard.paymentsdk.unity.MyCardSDK"))
        {
            mDLL_MyCard.CallStatic("SetIsTestServer", mSandBoxMode.ToString().ToLower());
            mDLL_MyCard.CallStatic("StartPayment", ObjName, mAuthCode);
        }
    }

    public void PayCompleted(string result)
    {
        DebugLog("[MyCardBase] PayCompleted : " + result);
        SDKResult aResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SDKResult>(result);
        DebugLog("[MyCardBase] aResult.ReturnCode : " + aResult.ReturnCode);
        DebugLog("[MyCardBase] aResult.PayResult : " + aResult.PayResult);
        // Only ReturnCode 1 together with PayResult 3 counts as paid. Anything else goes to
        // BuyError and is reported with both codes.
        if (aResult.ReturnCode == "1" && aResult.PayResult == "3")
        {
            DebugLog("[MyCardBase] PayCompleted Success");
            Singleton<OrderTransferSys>.Inst.SendData(ePlugin.MyCard, eCashFlowCsutomState.OrderState_1, result, "None");
            CoroutineMgr.StartCoroutineEx(AddPoint());
        }
        else
        {
            BuyError();
            Singleton<OrderTransferSys>.Inst.SendData(ePlugin.MyCard, eCashFlowCsutomState.ErrorState_5, result + " ReturnCode : " + aResult.ReturnCode + " PayResult : " + aResult.PayResult, "None");
        }
    }

    /// <summary>
    /// Uses the mAuthCode stored by StartPay, so it must follow a completed payment.
    /// </summary>
    private IEnumerator AddPoint()
    {
        string aParam = string.Format(
            "?authcode={0}", mAuthCode);

        DebugLog("[MyCardBase] AddPoint : " + mMyCardAddUrl + aParam);
       
        Singleton<OrderTransferSys>.Inst.SendData(ePlugin.MyCard, eCashFlowCsutomState.OrderState_2, mMyCardAddUrl + aParam, "None");
        var aWWW = new UnityEngine.WWW(mMyCardAddUrl + aParam);

        yield return aWWW;

        if (aWWW.error != null)
        {
            ErrorLog("[MyCardBase] AddPoint Error : " + aWWW.error);
            Singleton<OrderTransferSys>.Inst.SendData(ePlugin.MyCard, eCashFlowCsutomState.ErrorState_5, mMyCardAddUrl + aParam, aWWW.error);
            BuyError();
            yield break;
        }

        DebugLog("[MyCardBase] AddPoint BuySuccess");
        // BuySuccess runs before CloseLoadingUI; the visibility check there makes a second close
        // harmless.
        BuySuccess(aWWW.text);
        CloseLoadingUI();
    }

    /// <summary>
    /// A cancel only closes the loading UI; nothing is reported or shown.
    /// </summary>
    public void PayCancel(string result)
    {
        DebugLog("[MyCardBase] PayCancel");
        CloseLoadingUI();
    }

    /// <summary>
    /// Both loading helpers check visibility first, so repeated open or close calls do nothing
    /// extra.
    /// </summary>
    protected virtual void OpenLoadingUI()
    {
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUIIndex.DialogNetwork))
        {
            MonoSingleton<UGUIManager>.Inst.OpenUI(EUIIndex.DialogNetwork);
        }
    }

    protected virtual void CloseLoadingUI()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUIIndex.DialogNetwork))
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUIIndex.DialogNetwork, true);
        }
    }

    /// <summary>
    /// Logging hooks that discard their text unless a subclass overrides them.
    /// </summary>
    protected virtual void DebugLog(string infomation) { }

    protected virtual void ErrorLog(string infomation) { }

    /// <summary>
    /// Each character is a coin flip between an uppercase letter (codes 65–90) and a lowercase
    /// letter (codes 97–122), because the upper bound of Next is exclusive. A length of 8 gives
    /// eight letters, and the generator is seeded from a new GUID's hash.
    /// </summary>
    private string GenerateRandomString(int length)
    {
        string RandomString = string.Empty;
        Random numRand = new Random(Guid.NewGuid().GetHashCode());
        for (int i = 0; i < length; i++)
        {
            int nPickNumType = numRand.Next(0, 2);
            switch (nPickNumType)
            {
                case 0:
                    RandomString += (char)numRand.Next(65, 91);
                    break;
                case 1:
                    RandomString += (char)numRand.Next(97, 123);
                    break;
            }
        }
        return RandomString;
    }
}
