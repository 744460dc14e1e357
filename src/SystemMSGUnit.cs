/*
 * Holds the widgets of one chat message row and lets the chat room screen fill them by reference.
 * The struct's helpers set the message text and show the system tag only for the system channel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

public class SystemMSGUnit : UIBehaviour, IUnitSetup
{
	#region Struct
	[System.Serializable]
	public struct SSystemMSGUnit
	{
		/// <summary>
		/// 訊息模板
		/// </summary>
		public GameObject ChatObj;
		/// <summary>
		/// 系統標籤
		/// </summary>
		public GameObject PnlSystem;
		/// <summary>
		/// 看板
		/// </summary>
		public Text LblSystem;

		public Image SpriteSystem;

		#region 方法
		public void SetContent(string Text)
		{
			LblSystem.text = Text;
		}

		public void SetIcon(byte channel)
		{
			// The channel is compared to the system chat type as ushort values, and any other
			// channel hides PnlSystem.
			if ((ushort)channel == (ushort)CGameProto_ChatChooseType.eChatChooseType_System)
				PnlSystem.gameObject.SetActive(true);
			else
				PnlSystem.gameObject.SetActive(false);
		}
		#endregion

	}
    /// <summary>
	/// 訊息元件
	/// </summary>
    [SerializeField]
	public SSystemMSGUnit systemMSGUnit = new SSystemMSGUnit();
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
		UI103_ChatRoom mSystemMSGUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)GData.eUI.UI103_ChatRoom) as UI103_ChatRoom;
		mSystemMSGUI.UpdateUnit(count, ref systemMSGUnit);
	}

	#endregion
}
#endregion
