/*
 * Routes purchases to one active payment flow: mSwitch points at either the MyCardCashFlow or the
 * AlipayFlow instance chosen by SetSwitchSystem, and BuyProduct, IsInit and Clear go through it.
 * InitData and PluginInit forward to region methods marked Conditional, whose calls are kept only
 * when the matching symbol is defined. Those methods fetch configuration from CashFlowDataManager
 * and hand it to the flows. The MyCard receivers switch to that flow before forwarding results,
 * and GetAuthCodeResult and SDKResult are plain string-property holders.
 */
using UnityEngine;
using MyIails.Plugin;
using MyIails.Plugin.GooglePlayAndIOS;

public class CashFlowManager : Singleton<CashFlowManager>
{
	/// <summary>
	/// The active flow. It is null until SetSwitchSystem first picks MyCard or Alipay, and it is
	/// left as it was when any other type is picked.
	/// </summary>
	private ICashFlowBase mSwitch;

	/// <summary>
	/// These are filled through the ref in SetSwitchSystem. Init_MyCard, Init_Alipay and the
	/// receivers read them directly, so each must be switched to before it is used.
	/// </summary>
	private MyCardCashFlow mMyCardCashFlow;
    private AlipayFlow     mAlipayFlow;

	/// <summary>
	/// The kind last passed to SetSwitchSystem; an equal request returns early without touching
	/// mSwitch.
	/// </summary>
	private eCashFlowType mNowCashFlowKind = eCashFlowType.None;

	private eCashFlowType mFormalPlatform = eCashFlowType.None;

	public eCashFlowType FormalPlatform
	{
		get { return mFormalPlatform; }
	}

	public bool IsInit
	{
		get{ return mSwitch == null ? false : mSwitch.IsInit; }
	}

	/// <summary>
	/// Only forwards to InitData_HK. Because that method is Conditional("HK"), the call is dropped
	/// from builds without the HK symbol, and InitData then does nothing.
	/// </summary>
	public void InitData()
	{
        InitData_HK();
	}

    [System.Diagnostics.Conditional("TW")]
    void InitData_TW()
    {
        mFormalPlatform = eCashFlowType.MyCard;
        SetSwitchSystem(mFormalPlatform);

        Init_MyCard(eCashFlowDataKind.TW_MyCard);
    }

    [System.Diagnostics.Conditional("CN")]
    void InitData_CN()
    {
        mFormalPlatform = eCashFlowType.MyCard;
        SetSwitchSystem(mFormalPlatform);

        Init_MyCard(eCashFlowDataKind.CN_MyCard);

        mFormalPlatform = eCashFlowType.Alipay;
        SetSwitchSystem(mFormalPlatform);

        Init_Alipay(eCashFlowDataKind.CN_Alipay);
    }

    [System.Diagnostics.Conditional("HK")]
    void InitData_HK()
    {
        // SetSwitchSystem runs before Init_MyCard because that method reads mMyCardCashFlow, which
        // the switch fills. The Alipay pair below follows the same order and leaves AlipayFlow
        // active and mFormalPlatform at Alipay.
        mFormalPlatform = eCashFlowType.MyCard;
        SetSwitchSystem(mFormalPlatform);

        Init_MyCard(eCashFlowDataKind.HK_MyCard);

        mFormalPlatform = eCashFlowType.Alipay;
        SetSwitchSystem(mFormalPlatform);

        Init_Alipay(eCashFlowDataKind.HK_Alipay);
    }

    [System.Diagnostics.Conditional("TH")]
    void InitData_TH()
    {
        
    }

    /// <summary>
    /// Like InitData, this reaches the HK variant only when that symbol is defined.
    /// </summary>
    public void PluginInit()
    {
        InitPlugin_HK();
    }

    [System.Diagnostics.Conditional("TW")]
    void InitPlugin_TW()
    {
        mFormalPlatform = eCashFlowType.Google;
        SetSwitchSystem(mFormalPlatform);

        PluginInit_Google(eCashFlowDataKind.TW_Google);
    }

    [System.Diagnostics.Conditional("CN")]
    void InitPlugin_CN()
    {
        mFormalPlatform = eCashFlowType.Google;
        SetSwitchSystem(mFormalPlatform);

        PluginInit_Google(eCashFlowDataKind.CN_Google);
    }

    [System.Diagnostics.Conditional("HK")]
    void InitPlugin_HK()
    {
        mFormalPlatform = eCashFlowType.Google;
        // Google has no case in SetSwitchSystem, so this records Google as the current kind but
        // keeps mSwitch on whichever flow it held.
        SetSwitchSystem(mFormalPlatform);

        PluginInit_Google(eCashFlowDataKind.HK_Google);
    }

    [System.Diagnostics.Conditional("TH")]
    void InitPlugin_TH()
    {
        mFormalPlatform = eCashFlowType.Google;
        SetSwitchSystem(mFormalPlatform);

        PluginInit_Google(eCashFlowDataKind.TH_Google);
    }

	#region init service

	private void Init_Google(eCashFlowDataKind dataKind)
	{
		CashFlowDataBase data = null;
		
		if (!Singleton<CashFlowDataManager>.Inst.GetData(dataKind, ref data))
		{
			return;
		}
	}

	private void Init_IOS(eCashFlowDataKind dataKind)
	{
		CashFlowDataBase data = null;
		if (!Singleton<CashFlowDataManager>.Inst.GetData(dataKind, ref data))
		{
			return;
		}
	}

	/// <summary>
	/// A failed lookup returns quietly, since GetData has already logged it.
	/// </summary>
	private void Init_MyCard(eCashFlowDataKind dataKind)
	{
		CashFlowDataBase data = null;
		if (!Singleton<CashFlowDataManager>.Inst.GetData(dataKind, ref data))
		{
			return;
		}

		mMyCardCashFlow.InitData(data);
	}

    private void Init_Alipay(eCashFlowDataKind dataKind)
	{
		CashFlowDataBase data = null;
		if (!Singleton<CashFlowDataManager>.Inst.GetData(dataKind, ref data))
		{
			return;
		}

		mAlipayFlow.Init(data);
	}

    private void PluginInit_Google(eCashFlowDataKind dataKind)
    {
        CashFlowDataBase data = null;

        if (!Singleton<CashFlowDataManager>.Inst.GetData(dataKind, ref data))
        {
            return;
        }
    }

    private void PluginInit_IOS(eCashFlowDataKind dataKind)
    {
        CashFlowDataBase data = null;
        if (!Singleton<CashFlowDataManager>.Inst.GetData(dataKind, ref data))
        {
            return;
        }
    }
	#endregion
	/// <summary>
	/// Clears only the active flow; the other cached flow is left as is.
	/// </summary>
	public void Clear()
	{
		if(mSwitch != null)
		{
			mSwitch.ClearAll();
		}
	}

	#region custom
	/// <summary>
	/// Example: with MyCard current, a call for Alipay sets mSwitch from mAlipayFlow and records
	/// Alipay. A second Alipay call then returns at once, and a call for Google changes only
	/// mNowCashFlowKind.
	/// </summary>
	public void SetSwitchSystem(eCashFlowType versionKind)
	{
		if(mNowCashFlowKind == versionKind)
		{
			return;
		}

		switch (versionKind)
		{
		    case eCashFlowType.MyCard:
			    mSwitch = GFunction.GetUnit<MyCardCashFlow>(ref mMyCardCashFlow);
			    break;
            case eCashFlowType.Alipay:
                mSwitch = GFunction.GetUnit<AlipayFlow>(ref mAlipayFlow);
                break;
		}

		mNowCashFlowKind = versionKind;
	}
	#endregion

	public bool GetCashFlowInfo(int Idx, ref sCashFlowInfo info, eCashFlowType customVersionKind = eCashFlowType.None)
	{
		bool flag = false;

		return flag;
	}

	/// <summary>
	/// An optional customVersionKind switches flow first, and a missing switch or empty Account
	/// triggers InitData. If Account is still empty, a one-button message box is shown instead of
	/// buying, and nothing is bought while mSwitch stays null.
	/// </summary>
	public void BuyProduct(ushort ID, eCashFlowType customVersionKind = eCashFlowType.None)
	{
        D.log("[CashFlow] BuyProduct ID : " + ID);

        if (customVersionKind != eCashFlowType.None)
        {
            SetSwitchSystem(customVersionKind);
        }

        if (mSwitch == null || mSwitch.Account == string.Empty)
        {
            Singleton<CashFlowManager>.Inst.InitData();
            // The region's setup leaves its last flow active: the flow asked for is taken again.
            if (customVersionKind != eCashFlowType.None)
            {
                SetSwitchSystem(customVersionKind);
            }
        }

        if (mSwitch != null)
        {
            if (mSwitch.Account == string.Empty)
            {
                Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(980008), GText.Get(980011), null);
                D.log("[CashFlow] Account Is Empty");
            }
            else
            {
                mSwitch.BuyProduct(ID);
            }
        }
	}

	#region Receiver
	/// <summary>
	/// Forces the MyCard flow active before passing the result on, so a reply arriving while Alipay
	/// is selected leaves MyCard as the switch afterward.
	/// </summary>
	public void MyCardReceiver(string result)
	{
		SetSwitchSystem (eCashFlowType.MyCard);

		mMyCardCashFlow.PayCompleted(result);
	}

	public void MyCardReceiverCancel(string result)
	{
		SetSwitchSystem (eCashFlowType.MyCard);

		mMyCardCashFlow.PayCancel(result);
	}
	#endregion
}

//////////////////////////////////////////////////////////////////////////////////////////////// PaymentSDK

/// <summary>
/// AuthCode 結果
/// </summary>
public class GetAuthCodeResult
{
	/// <summary>
	/// [ReturnCode = 0] 正確 回傳AuthCode
	/// [ReturnCode = 1] 錯誤 因系統忙碌中請稍後在試
	/// [ReturnCode = 2] 錯誤 系統維護中
	/// [ReturnCode = 3] 錯誤 請檢查參數
	/// [ReturnCode = 4] 錯誤 查詢兌換碼時逾時
	/// [ReturnCode = 5] 錯誤 伺服器正在更新，請勿進行購買
	/// </summary>
	public string ReturnCode{ get; set; }
	/// <summary>
	/// ReturnCode above is a string, so it is compared as text such as "0"; every property here
	/// starts as null until set.
	/// </summary>
	public string ReturnMsg{ get; set; }
	public string AuthCode{ get; set; }
	public string TradeSeq{ get; set; }
}

/// <summary>
/// PaymentSDK Result Data
/// </summary>
public class SDKResult
{
	/// <summary>
	/// //0:成功,1:錯誤, 2:取消，3:處理中
	/// </summary>
	public string ReturnCode{ get; set; }
	
	/// <summary>
	/// 結果訊息
	/// </summary>
	public string ReturnMsg{ get; set; }
	
	
	//****************************************************//
	///if ReturnCode = 0(成功)
	
	/// <summary>
	/// cancel= 取消 failed =失敗 success =成功  pending=處理中(手機)
	/// cancel=取消 failed=失敗 W1 =Recevie 點數成功MyCard心夾取消交易 W2=Receive點數失敗
	///  </summary>
	public string PayResult{ get; set; }
	
	/// <summary>
	/// game 端傳來的交易編號
	/// </summary>
	public string FacTradeSeq{ get; set; }
	
	/// <summary>
	/// 支付方式 myCard/google/alipay/mycard/phone
	/// </summary>
	public string PaymentType{ get; set; }
	
	/// <summary>
	/// 交易金額
	/// </summary>
	public string Amount{ get; set; }
	/// <summary>
	/// Amount and Currency are both text, so any arithmetic on the amount needs a parse first.
	/// </summary>
	public string Currency{ get; set; }
	
	/// <summary>
	/// MyCard 內部的Trade No 
	/// </summary>
	public string MyCardTradeNo{ get; set; }
	
	public string MyCardType{ get; set; }
	
	public string PromoCode{ get; set; }
	
	/// <summary>
	/// 序號
	/// </summary>
	public string SerialId{ get; set; }
}
