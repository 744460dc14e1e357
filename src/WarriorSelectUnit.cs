/*
 * Holds the warrior selection slots of one row for the melting screen, five by default. When
 * MeltingUI has a UISwitch, the slots are filled by it through IMeltingRightDrag. When there is no
 * UISwitch, MeltingUI fills them itself with SetRihtData.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

public class WarriorSelectUnit : UIBehaviour, IUnitSetup
{
	#region Struct
	[System.Serializable]
	public struct sWarriorSelectUnit
	{
		/// <summary>
		/// 選擇按鈕
		/// </summary>
		public Button Btn;

		public Text Num;

		public Text GrowLv;
		/// <summary>
		/// 頭像
		/// </summary>
		public Image HeadImge;

		public Image Color;
		/// <summary>
		/// 隱藏畫面
		/// </summary>
		public GameObject Block;

		/// <summary>
		/// 神兵卡有技能
		/// </summary>
		public GameObject IsSkill;

		/// <summary>
		/// 可選取狀態
		/// </summary>
		public bool IsToggle;

		/// <summary>
		/// 升級特效顯示
		/// </summary>
		public Image UpEffect;
		/// <summary>
		/// 星等圖片
		/// </summary>
		public Image StarLvImg;
	}
    [SerializeField]
	private sWarriorSelectUnit[] mItem = new sWarriorSelectUnit[5];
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
		// A UISwitch that does not implement IMeltingRightDrag leaves the row unchanged, and the
		// SetRihtData fallback is not used in that case.
		if (Singleton<MeltingSys>.Inst.MeltingUI.UISwitch != null)
        {
            if (Singleton<MeltingSys>.Inst.MeltingUI.UISwitch is IMeltingRightDrag)
        {
			(Singleton<MeltingSys>.Inst.MeltingUI.UISwitch as IMeltingRightDrag).UpdateMeltingRightDrag(count, ref mItem);
	}
		}
		else
		{
			Singleton<MeltingSys>.Inst.MeltingUI.SetRihtData(count, ref mItem);
		}
	}

	#endregion
}
#endregion
