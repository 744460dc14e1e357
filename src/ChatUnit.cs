/*
 * Chat list cell. UpdateUnit fetches the chat-room window and hands it this cell's widget group by
 * ref, and that window fills the fields for message index count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;


public class ChatUnit : UIBehaviour, IUnitSetup 
{
	[System.SerializableAttribute]
	public struct SChatUnit
	{
		//界面对象
		//聊天界面聊天单元对象
		public GameObject ChatObj;

		public Button   Btn;
		public Button   BtnIcon;
		public Image    SpriteIcon;
		public Text     LblVIPLV;
		public GameObject PnlChat;
		public Image	SpriteChatBG;
		public Image	SpriteLine;
		public Text     LblTime;
		public TextPic  LblName;
		public TextPic  LblContent;
		public Button   BtnPlaySound;
		public Image    SpritePlaySound;
		public Image    SpriteSoundIcon;
		public Image    SpriteNewSound;
		public Text     LblPlaySound;
		public AudioSource AudioSourcePlaySound;
		public Button   BtnItemInfo;
		public Image    SpriteChoose;

		/// <summary>
		/// Channel 0 hides the button. Any other channel shows it.
		/// </summary>
		public void SetBtn(byte channel)
		{
			if (channel > 0)
			{
				this.Btn.gameObject.SetActive(true);
			}
			else
			{
				this.Btn.gameObject.SetActive(false);
			}
		}
		public void SetName(string Text)
		{
			this.LblName.text = Text;
		}
		public void SetContent(string Text)
		{
			this.LblContent.text = Text;
		}
		/// <summary>
		/// Channel 0 hides the icon. Any other channel shows it with a fixed sprite set through
		/// overrideSprite, which takes precedence over the Image's own sprite.
		/// </summary>
		public void SetIcon(byte channel)
		{
			if (channel > 0)
			{
				this.SpriteIcon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("Item_00016"));
				this.SpriteIcon.gameObject.SetActive(true);
			}
			else
			{
				this.SpriteIcon.gameObject.SetActive(false);
			}
		}
	}
	[SerializeField]
	public SChatUnit        	chatItem = new SChatUnit();


	public GameObject Unit
	{
		get
		{
			return this.gameObject;
		}
	}

	public void UpdateUnit(int count)
	{
		// The explicit cast throws if the ChatMain component is another type, and a null result
		// makes the next call throw.
		UI103_ChatRoom ui = (UI103_ChatRoom)MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUIIndex.ChatMain);
		ui.UpdateUnit(count, ref chatItem);
	}
}
