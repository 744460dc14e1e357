/*
 * Holds the role-list entries of one row, two by default, and lets WarriorSys's role list screen
 * fill each one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;
  
#region Class

public class RoleListUnit : UIBehaviour, IUnitSetup
{
	#region Struct

	[System.Serializable]
	public struct SRoleListUnit
	{
		public GameObject WarriorObj;
		public GameObject NullObj;
		public Text Nation;
		public Text State;
		public Text Name;
		public Text Level;
		public Image Rank;
		public Image Ran2;
		public Text Job;
		public Image Icon;
		public Image Apt;
        public GameObject Dot;
    }
    /// <summary>
    /// 武將資訊元件
    /// </summary>
    [SerializeField]
	private SRoleListUnit[] mItem = new SRoleListUnit[2];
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
    /// 更新單位資訊
    /// </summary>
    /// <param name="count"></param>
    public void UpdateUnit(int count)
    {
        // Each entry gets the row number and its own slot index i, and the screen works out which
        // warrior goes in it. When RoleListUI is null, nothing is written and the entries keep
        // their previous content.
        for (int i = 0; i < mItem.Length; i++)
        {
            if (Singleton<WarriorSys>.Inst.RoleListUI != null)
            {
                Singleton<WarriorSys>.Inst.RoleListUI.SetData(count, i, ref mItem[i]);
            }
        }
    }
	#endregion
}
#endregion
