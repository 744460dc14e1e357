using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

public class WarriorListUnit : UIBehaviour, IUnitSetup
{
	#region Struct

	[System.Serializable]
	public struct sWarriorListUnit
	{
		//名稱
		public Text Name;

		//等級
		public Text Lv;

		//頭像
		public Image HeadImge;

		/// <summary>
		/// 選擇按鈕
		/// </summary>
		public Button ToggleBtn;

		/// <summary>
		/// 按下
		/// </summary>
		public Button IconBtn;

		/// <summary>
		/// 準備
		/// </summary>
		public GameObject Plane;
		/// <summary>
		/// 禁止
		/// </summary>
		public Image Block;
		public GameObject UnitObj;
		/// <summary>
		/// 結晶用 可選 背景
		/// </summary>
		public Image ToggleImg;

		/// <summary>
		/// 星等圖片
		/// </summary>
		public Image StarLvImg;
		/// <summary>
		/// 神兵卡有技能
		/// </summary>
		public GameObject IsSkill;

		public bool IsOn;
	}
    [SerializeField]
	private sWarriorListUnit mItem = new sWarriorListUnit();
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
        // When a sub-screen is set, only one that implements IMeltingLeftDrag fills the row; any
        // other sub-screen leaves it untouched.
        if (Singleton<MeltingSys>.Inst.MeltingUI.UISwitch != null)
	{
            if (Singleton<MeltingSys>.Inst.MeltingUI.UISwitch is IMeltingLeftDrag)
            {
			(Singleton<MeltingSys>.Inst.MeltingUI.UISwitch as IMeltingLeftDrag).UpdateMeltingLeftDrag(count, ref mItem);
            }
		}
		else
		{
			// With no sub-screen, the main melting screen fills the left list.
			Singleton<MeltingSys>.Inst.MeltingUI.SetLeftData(count, ref mItem);
		}
	}

	#endregion
}
#endregion
