/*
 * Works like the offer selection row but without a button or selection mark. It holds one role
 * slot's background, icon, level text and star image. On refresh it passes them by reference to
 * the role skill screen's SetRoleData along with the row index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

public class RoleSelect : UIBehaviour, IUnitSetup
{
	#region Struct
	[System.Serializable]
	public struct SRoleSelect
	{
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
	}
    [SerializeField]
	private SRoleSelect mItem = new SRoleSelect();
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
        mRoleSkillUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)GData.eUI.UI027_RoleSkill) as UI027_RoleSkill;
        mRoleSkillUI.SetRoleData(count, ref mItem);
	}

	#endregion
}
#endregion
