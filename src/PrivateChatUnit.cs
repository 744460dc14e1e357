/*
 * Holds the widgets of one private-conversation row in the chat room. UpdateUnit fetches screen
 * 103 from UGUIManager and casts it to UI103_ChatRoom. It passes count and the row struct by
 * reference, so the screen writes into this component's own field rather than into a copy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Private conversation row of the chat room (UI103).
/// </summary>
public class PrivateChatUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct SPrivateChatUnit
    {
        public GameObject PrivateChatObj;
        public Button Btn;
        public Button DelBtn;
        public Button InfoBtn;
        public Image SpriteIcon;
        public Image SpriteChoose;
        public Image Dot;
        public Text LblVIPLV;
        public GameObject PnlPrivateInfo;

        /// <summary>
        /// The dot marks a conversation with unread messages.
        /// </summary>
        public void SetDot(bool hasNew)
        {
            // Dot is a reference, so calling this on a copy of the struct still toggles the same
            // image.
            Dot.gameObject.SetActive(hasNew);
        }
    }

    [SerializeField]
    public SPrivateChatUnit privateChatItem = new SPrivateChatUnit();

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI103_ChatRoom ui = (UI103_ChatRoom)MonoSingleton<UGUIManager>.Inst.GetUIComponent(103);
        ui.UpdateUnit(count, ref privateChatItem);
    }
}
