using UnityEngine;

namespace MyIails.Plugin
{
	/// <summary> 結果狀態列舉 </summary>
	public enum eCashFlowState
	{
		/// <summary>交易成功</summary>
		Success_0 = 0,
		/// <summary>購買資料不正確</summary>
		PurchaseDataError_1 = 1,
		/// <summary>收據已存在</summary>
		ReceiptHasExisted_2 = 2,
		/// <summary>系統維護中</summary>
		ServerMaintain_3 = 3,
		/// <summary>購買失敗</summary>
		BuyFailure_4 = 4,
		/// <summary>新增訂單失敗</summary>
		AddOrderFailure_5 = 5,
		/// <summary>參數不正確</summary>
		ParameterEmpty_7 = 7,
		/// <summary>Hash比對不正確</summary>
		HashComparisonError_8 = 8,
		/// <summary>參數不正確</summary>
		ParameterError_9 = 9,
		/// <summary>系統未預期之例外</summary>
		UnexpectedExceptionError_10 = 10,
		/// <summary>UID或ServerId不正確</summary>
		UIDOrServerIdError_11 = 11,
		/// <summary>
		/// None = 255 marks no result. Value 6 has no member, and the suffix on each name repeats
		/// its number.
		/// </summary>
		None = 255,
	}

	/// <summary> 金流狀態自訂義列舉 </summary>
	public enum eCashFlowCsutomState
	{
		/// <summary>交易先解除失敗</summary>
		ErrorState_1 = 1,
		/// <summary>購物失敗但交易成功,這時要伺服器退款</summary>
		ErrorState_2 = 2,
		/// <summary>驗證訊息查詢失敗</summary>
		ErrorState_3 = 3,
		/// <summary>再次購物失敗</summary>
		ErrorState_4 = 4,
		/// <summary>跳到購物,但沒有找到訂單</summary>
		ErrorState_5 = 5,
		/// <summary>離開遊戲時,沒有找到訂單</summary>
		ErrorState_6 = 6,
		/// <summary>沒有遇到失敗,讓程式正常出錯</summary>
		OrderState_1 = 7,
		/// <summary>跳到購物,有找到該筆訂單,是否要接續訂單購買</summary>
		OrderState_2 = 8,
	}

	/// <summary> 金流的類型 註記: 只是記錄Key, 流程會影響金流購物</summary>
	public enum eCashFlowType
	{
		/// <summary>
		/// This only records a key; 1 to 4 name the payment channel.
		/// </summary>
		None = 0,
		Google = 1,
		IOS = 2,
		MyCard = 3,
		Alipay = 4,
	}
	/// <summary>
	/// Values are implicit from None = 0, so inserting a member renumbers every member after it. TH
	/// lists only Google and iOS.
	/// </summary>
	public enum eCashFlowDataKind 
	{
        None,
        TW_Google,
        TW_IOS,
        TW_MyCard,

        HK_Google, //<與TW_IOS相同的選購 受限IOS要求分別進行多種金流款項設定
        HK_IOS,
        HK_MyCard,
		HK_Alipay,

        CN_Google, //<與TW_IOS相同的選購 受限IOS要求分別進行多種金流款項設定
        CN_IOS,
        CN_MyCard,
		CN_Alipay, //支付寶

        TH_Google,
        TH_IOS,

    }

	/// <summary> 自訂義錯誤狀態 </summary>
	public enum eErrorState
	{
		/// <summary>
		/// Tells which enum an error code belongs to: the server result enum or the custom state
		/// enum.
		/// </summary>
		CashFlowState = 0,
		eCashFlowCsutomState
	}

	/// <summary> 運作模式 </summary>
	public enum eCashFlowMode
	{
		/// <summary>CashFlowRelease</summary>
		CashFlowRelease = 0,
		/// <summary>CashFlowTest 只會運作收據部分,一般appstore不允許上架</summary>
		CashFlowTest,
		/// <summary>CashFlowReleaseTest 正常Release帳號做測試,但如果使用Sandbox會錯付</summary>
		CashFlowReleaseTest,
	}
}
