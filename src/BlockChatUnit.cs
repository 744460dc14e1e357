/*
 * Fills one blocked-chat-user row by giving its index and widget struct to the chat room screen
 * (UI component 103), which sets the name, level, status and delete button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class BlockChatUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct SBlockChatUnit
	{
		public GameObject BlockChatObj;

		public Button DelBtn;

		public Image SpriteIcon;

		public Text LblBlockName;

		public Text LblBlockLv;

		public Text LblStatus;
	}

	[SerializeField]
	public SBlockChatUnit blockChatItem;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		// The cast assumes component 103 is the chat room; if it is another type, the cast throws.
		UI103_ChatRoom uI103_ChatRoom = (UI103_ChatRoom)MonoSingleton<UGUIManager>.Inst.GetUIComponent(103);
		uI103_ChatRoom.UpdateUnit(count, ref blockChatItem);
	}
}
