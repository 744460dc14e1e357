/*
 * Serves as one row of a reusable scrolling list. It holds one role slot's widgets: button, level
 * background, icon, level text, star rank and selection mark. On each refresh it passes them by
 * reference, with the row index, to the role skill screen, which fills them in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

public class OfferRoleSelect : UIBehaviour, IUnitSetup
{
	#region Struct
	[System.Serializable]
	public struct SOfferRoleSelect
	{
		/// <summary>
		/// 選擇按鈕
		/// </summary>
		public Button WarriorBut;
		/// <summary>
		/// 背景等級
		/// </summary>
		public Image WarriorBG;
		//圖片
		public Image Icon;

		/// <summary>
		/// 等級
		/// </summary>
		public Text Level;
		/// <summary>
		/// 星星等級
		/// </summary>
		public Image RankStar;

		/// <summary>
		/// 選擇
		/// </summary>
		public Image Select;
	}
    [SerializeField]
	private SOfferRoleSelect mItem = new SOfferRoleSelect();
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

	UI027_RoleSkill mRoleSkillUI;
	public void UpdateUnit(int count)
    {
        // The screen is looked up on every refresh, so the row always writes into whichever
        // UI027_RoleSkill instance the manager returns at that moment.
        mRoleSkillUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)GData.eUI.UI027_RoleSkill) as UI027_RoleSkill;
        mRoleSkillUI.SetOfferData(count, ref mItem);
	}

	#endregion
}
#endregion
