/*
 * Supplies one row of role-info widgets, a position transform and an image. On each refresh it
 * chooses which screen fills them: the role info screen while it is open, otherwise the warrior
 * upgrade screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

public class RoleInfoUnit : UIBehaviour, IUnitSetup
{
	#region Struct

	[System.Serializable]
	public struct SRoleInfoUnit
	{
		public Transform Position;
		public Image Image;
	}
    [SerializeField]
	private SRoleInfoUnit mItem = new SRoleInfoUnit();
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
        // The role info screen fills the row only when it exists and is active in the hierarchy.
        // Otherwise the row goes to UI022_WarriorUpgrade. The second lookup in the condition runs
        // only when the first one is non-null.
        if (MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)GData.eUI.UI015_RoleInfo) as UI015_RoleInfo !=null
            && (MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)GData.eUI.UI015_RoleInfo) as UI015_RoleInfo).gameObject.activeInHierarchy)
        {
            Singleton<WarriorSys>.Inst.RoleInfoUI.SetData(count, ref mItem);
        }
		else//Level Up
        {
            UI022_WarriorUpgrade mWarriorUpgradeUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)GData.eUI.UI022_WarriorUpgrade) as UI022_WarriorUpgrade;
            mWarriorUpgradeUI.SetData(count, ref mItem);
        }

	}

	#endregion
}
#endregion
