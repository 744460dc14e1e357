using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventDelegate = UnityEngine.Events.UnityAction;
using Random = UnityEngine.Random;
using MyIails;

#region Class

public class DragUnitG01 : UIBehaviour, IUnitSetup
{
	#region Struct
	[System.Serializable]
	public struct sStoreUnitG01
	{
		/// <summary>
        /// 道具圖片
        /// </summary>
        public sItemIcon ItemIcon;
		/// <summary>
		/// 按鈕
		/// </summary>
		public Button Self;

		/// <summary>
		/// 按鈕
		/// </summary>
		public Button IconBtn;

		/// <summary>
		/// 商品名稱
		/// </summary>
		public Text Name;

		/// <summary>
		/// 資訊
		/// </summary>
		public Text Info;

		/// <summary>
		/// 價格樣板
		/// </summary>
		public GameObject PriceObj;
		/// <summary>
		/// 價格
		/// </summary>
		public Text Price;
		/// <summary>
		/// 消耗物圖示
		/// </summary>
		public Image PriceIcon;

		/// <summary>
		/// 置換券折扣樣板
		/// </summary>
		public GameObject TradeinPriceObj;

		/// <summary>
		/// 原始價格
		/// </summary>
		public Text OriginalPirce;
		/// <summary>
		/// 原始價格圖示
		/// </summary>
		public Image OriginalPriceIcon;
		/// <summary>
		/// 置換券折後價格
		/// </summary>
		public Text TradeinPrice;
		/// <summary>
		/// 折後價格圖示
		/// </summary>
		public Image TradeinPriceIcon;

		/// <summary>
		/// 推薦
		/// </summary>
		public Image Suggest;
		/// <summary>
		/// 推薦名稱
		/// </summary>
		public Text SuggestName;

		/// <summary>
		/// 售完
		/// </summary>
		public Image SoldOut;
		/// <summary>
		/// 售完
		/// </summary>
		public Text SoldOutName;

		/// <summary>
		/// 需求遮蔽
		/// </summary>
		public GameObject Mask;
	}

	[SerializeField]
	private sStoreUnitG01[] mDragUnitG01 = new sStoreUnitG01[2];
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

	public void UpdateUnit(int count)
    {
        // Only store sub-screens that implement IStoreDragUnitG01 fill these two slots; any other
        // sub-screen leaves the row untouched.
        if (Singleton<StoreSys>.Inst.UI.SwitchStoreUI is IStoreDragUnitG01)
        {
        (Singleton<StoreSys>.Inst.UI.SwitchStoreUI as IStoreDragUnitG01).UpdateDragUnitG01(count, ref mDragUnitG01);

		}
    }
	#endregion
}
#endregion
