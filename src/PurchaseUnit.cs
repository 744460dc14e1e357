/*
 * Fills one row of a purchase list with up to two offers from PurchaseSys. For row Count, slot i
 * asks for the offer at flat index Count*2+i. A found offer shows its name, price string, info,
 * icon, recommend mark, month-card used mark and combo tags; a missing one hides the slot. Every
 * slot, shown or hidden, then gets a fresh click handler. That handler either shows a note for a
 * month card already held or opens the cash-flow selection for the offer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventDelegate = UnityEngine.Events.UnityAction;
using MyIails;

#region Class

public class PurchaseUnit : UIBehaviour, IUnitSetup
{
	/// <summary>
	/// 最大購買單元數
	/// </summary>
	const byte MAX_PURCHASE_UNIT_NUM = 2;

	/// <summary>
	/// 購買單元結構
	/// </summary>
	[System.Serializable]
	public struct sPurchaseUnit
	{
		/// <summary>
		/// 名稱內容
		/// </summary>
		public Text Name;

		/// <summary>
		/// 價格內容
		/// </summary>
		public Text Price;

		/// <summary>
		/// 資訊文字
		/// </summary>
		public Text Info;

		/// <summary>
		/// 圖示
		/// </summary>
		public Image Icon;

		/// <summary>
		/// 購買按鈕
		/// </summary>
		public Button Unit;

		/// <summary>
		/// 推薦標誌
		/// </summary>
		public GameObject Suggest;

		/// <summary>
		/// 購買內容物件
		/// </summary>
		public GameObject Self;

		/// <summary>
		/// 是否使用標誌
		/// </summary>
		public GameObject IsUsed;

		/// <summary>
		/// 綜合挑選物件陣列
		/// </summary>
		public GameObject[] ComplexSelectAy;

		/// <summary>
		/// 購買單元
		/// </summary>
		/// <param name="Flag"></param>
		public sPurchaseUnit(bool Flag)
		{
			Name = null;
			Price = null;
			Info = null;
			Icon = null;
			Unit = null;
			Suggest = null;
			Self = null;
			IsUsed = null;
			ComplexSelectAy = null;
		}
	}

	/// <summary>
	/// 購買數量index
	/// </summary>
	private int mIdx;

	/// <summary>
	/// 擷取結果資料
	/// </summary>
	private PurchaseSys.sPurchaseData mResultData;

	private readonly ushort[] PURCHASE_PIC_NO = {
		1431, 1432, 1433, 1434, 1435, 1436, 1437, 1438,
	};

	#region Struct

	/// <summary>
	/// 購買單元序列
	/// </summary>
	[SerializeField]
	private sPurchaseUnit[] mPurchaseUnit = new sPurchaseUnit[MAX_PURCHASE_UNIT_NUM];

	#endregion

	#region IUnitSetup
	/// <summary>
	/// 單位物件
	/// </summary>
	public GameObject Unit
	{
		get
		{
			return gameObject;
		}
	}

	/// <summary>
	/// 更新單位
	/// </summary>
	/// <param name="Count"></param>
	public void UpdateUnit(int Count)
	{
		for (var i = 0; i < mPurchaseUnit.Length; i++)
		{
			// With MAX_PURCHASE_UNIT_NUM at 2, row 3 maps slot 0 to offer 6 and slot 1 to offer 7.
			// The value passes through a ushort cast, so results above 65535 wrap.
			mIdx = (ushort)(Count * MAX_PURCHASE_UNIT_NUM + i);

			if (Singleton<PurchaseSys>.Inst.GetPurchaseDataByIdx(mIdx, ref mResultData))
			{
				mPurchaseUnit[i].Self.SetActive(true);

				mPurchaseUnit[i].Name.text = mResultData.Name;
				mPurchaseUnit[i].Price.text = mResultData.PriceStr;
				mPurchaseUnit[i].Info.text = mResultData.Info;
				//圖示
				mPurchaseUnit[i].Icon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("Item_{0}", mResultData.PicNo.ToString("00000"))); ;
				//推薦標籤
				mPurchaseUnit[i].Suggest.SetActive(mResultData.ActPurchaseFlag);
				//月卡已經購買過
				mPurchaseUnit[i].IsUsed.SetActive(Singleton<PurchaseSys>.Inst.GetMonthCardMarskState(mResultData.Idx));
				// 組合標籤
				for (int j = 0; j < mPurchaseUnit[i].ComplexSelectAy.Length; j++)
				{
					// Tag j is tested against the flag value 2^j, so tag 0 checks 1, tag 1 checks
					// 2 and tag 2 checks 4 in ComplexSelect, as decided by GUtil.Have.
					mPurchaseUnit[i].ComplexSelectAy[j].SetActive(
					GUtil.Have((eComplexSelect)mResultData.ComplexSelect, (eComplexSelect)GUtil.ToInt(System.Math.Pow(2, j)))
					);
				}
			}
			else
			{ 
				mPurchaseUnit[i].Self.SetActive(false);
			}

			// This runs for hidden slots too, binding the button to whatever mResultData holds
			// after the lookup above.
			Buy(ref mPurchaseUnit[i].Unit, mResultData);
		}
	}

	/// <summary>
	/// 購買按鈕事件
	/// </summary>
	/// <param name="Btn"></param>
	/// <param name="data"></param>
	private void Buy(ref Button Btn, PurchaseSys.sPurchaseData data)
	{
		// Clearing first stops a reused button from stacking handlers across refreshes, which
		// would fire several handlers per click.
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate()
		{
			// 如果該月卡已經被購買過時
			if (Singleton<PurchaseSys>.Inst.GetMonthCardMarskState(data.Idx) &&
				!Singleton<PurchaseSys>.Inst.CheckHaveSmallMothCard(data.Idx))
			{
				// A month card already marked as bought, and not passing CheckHaveSmallMothCard,
				// only gets a note message and never reaches the purchase flow.
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.Note, GText.Get(20208));
				return;
			}

			Singleton<CashFlowSelectSys>.Inst.OpenUI(data.Idx);
			return;

		}
		);

	}
	#endregion
}
#endregion
