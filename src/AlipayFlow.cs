using System;
using MyIails;
using MyIails.Plugin;
using MyIails.Plugin.GooglePlayAndIOS;

/// <summary>
/// The Alipay payment flow. Init takes the region's settings (CashFlowDataAlipay) and the buyer;
/// BuyProduct builds the signed order for a row of the cash-flow table (its AlipayDisPlay is the
/// price), reports it to OrderTransferSys and hands it to the Alipay plug-in on the device, which
/// answers the Main object. Nothing here marks anything paid: the points come from the game
/// server once it has checked the order with the provider.
/// </summary>
public class AlipayFlow : ICashFlowBase
{
    private const string ObjName = "Main";
    private const string PluginClass = "com.alipay.unity.AlipayPlugin";
    private const string Currency = "HKD";

    private bool mIsInit = false;
    private string mAccount = string.Empty;
    private string mAppID = string.Empty;
    private string mKey = string.Empty;
    private string mSeller = string.Empty;
    private string mProjectName = string.Empty;
    private string mGameType = string.Empty;
    private int mDB_ID;
    private int mGS_ID;
    private uint mManID;
    private sCashFlowData mCashFlowData = new sCashFlowData(true);

    public bool IsInit { get { return mIsInit; } }

    public string Account { get { return mAccount; } }

    public void Init(CashFlowDataBase data)
    {
        IAlipayData alipay = data as IAlipayData;
        if (alipay == null)
        {
            D.error("[AlipayFlow] Init : not Alipay settings");
            return;
        }
        mAccount = data.Account;
        mDB_ID = data.DB_ID;
        mGS_ID = data.GS_ID;
        mManID = data.ManID;
        mGameType = data.GameType;
        mAppID = alipay.APPID;
        mKey = alipay.Key;
        mSeller = alipay.Seller;
        mProjectName = alipay.ProjectName;
        mIsInit = true;
    }

    public void BuyProduct(ushort productIdx)
    {
        if (!mIsInit)
        {
            D.error("[AlipayFlow] BuyProduct before Init");
            return;
        }
        if (!Singleton<GData>.Inst.GetCashFlowData(productIdx, ref mCashFlowData))
            return;

        // Trade number: game type, server, role and time, unique per order.
        string tradeNo = string.Format("{0}_{1}_{2}_{3}_{4}", mGameType, mGS_ID, mManID,
                                       DateTime.Now.ToString("yyyyMMddHHmmss"), productIdx);
        string subject = string.Format("{0} {1}", mProjectName, GText.Get(mCashFlowData.NameNo));
        string order = string.Format(
            "partner={0}&seller_id={1}&out_trade_no={2}&subject={3}&total_fee={4}&currency={5}&body={6}_{7}_{8}",
            mAppID, mSeller, tradeNo, subject, mCashFlowData.AlipayDisPlay, Currency, mDB_ID, mGS_ID, mAccount);
        string sign = StringUtil.GetToMD5(order + mKey).ToLower();
        string signedOrder = order + "&sign=" + sign;

        Singleton<OrderTransferSys>.Inst.SendData(ePlugin.Alipay, eCashFlowCsutomState.OrderState_1, signedOrder, "None");

        using (var plugin = new UnityEngine.AndroidJavaClass(PluginClass))
        {
            plugin.CallStatic("Pay", ObjName, signedOrder);
        }
    }

    public void ClearAll()
    {
        mIsInit = false;
        mAccount = string.Empty;
    }
}
