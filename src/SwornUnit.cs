using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

public class SwornUnit : UIBehaviour, IUnitSetup
{
	#region Struct
	[System.Serializable]
	public struct SwornItem
	{
        /// <summary>
        /// 武將名字
        /// </summary>
        public Text roleName;
        /// <summary>
        /// 武將戰鬥力
        /// </summary>
        public Text roleWrName;
        /// <summary>
        /// 武將等級
        /// </summary>
        public Text roleLv;
        /// <summary>
        /// 親密度
        /// </summary>
        public Text DearValue;
        /// <summary>
        /// 剩餘時間
        /// </summary>
        public Text TimeValue;
        /// <summary>
        /// 武將形象
        /// </summary>
        public Image rolePic;
        /// <summary>
		/// 討論串
		/// </summary>
		public Button Button_Chapter;
        /// <summary>
		/// 詳細資訊
		/// </summary>
		public Button Status1B01;
        /// <summary>
        /// 切換至贏(因為兩種輸贏都一樣，但是兩種console要分開顯示)
        /// </summary>
        public Button Status1B02;
        /// <summary>
        /// 武友
        /// </summary>
        public Button Status2B03;
        /// <summary>
        /// 友人娘圖片(武友專用)
        /// </summary>
        public Button FriendInfoImgBtn;
        /// <summary>
        /// 出戰狀態按紐(含討論串、贏、輸)
        /// </summary>
        public GameObject StatusBtnObj;
	}
    [SerializeField]
	private SwornItem[] mItem = new SwornItem[2];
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
		UI113_Sworn mSwornUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)GData.eUI.UI113_Sworn) as UI113_Sworn;
		// The same count is passed for both slots; the sworn screen gets no slot index.
		for (int i = 0; i < mItem.Length; i++)
		{
			mSwornUI.UpdateUnit(count, ref mItem[i]);
		}
	}
	#endregion
}
#endregion
