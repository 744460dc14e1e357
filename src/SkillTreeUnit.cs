/*
 * One row of a skill tree, made of four skill nodes and sixteen connecting line images. All of it
 * is drawn by the UI033_OfficeTalent screen held in Main.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventDelegate = UnityEngine.Events.UnityAction;
using MyIails;

#region Class

public class SkillTreeUnit : UIBehaviour, IUnitSetup
{
    /// <summary>
    /// 相關秘技介面
    /// </summary>
	public UI033_OfficeTalent Main;
    /// <summary>
    /// 連接線框
    /// </summary>
	[SerializeField]
	public Image[] mLine = new Image[16];

	#region Struct

	[System.Serializable]
	public struct SSkillTreeUnit
	{
		public GameObject obj;
		public Image Image;
		public Image Select;
		/// <summary>
		/// 數量
		/// </summary>
		public Text Num;

		public Button btn;
	}

	[SerializeField]
	private SSkillTreeUnit[] mItem = new SSkillTreeUnit[4];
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
		// Both arrays go by reference with the row index, so Main must be assigned before the
		// first refresh.
		Main.SetData(count, ref mItem, ref mLine);

	}

	#endregion
}
#endregion
