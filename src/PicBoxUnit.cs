/*
 * Holds the seven emoticon cells of one chat-room row. UpdateUnit fetches screen 103 from
 * UGUIManager and casts it to UI103_ChatRoom, which throws InvalidCastException if the screen is
 * of another type. It then passes count and the cell array by reference for that screen to fill.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// One row of emoticon buttons in the chat room (UI103).
/// </summary>
public class PicBoxUnit : UIBehaviour, IUnitSetup
{
    public const int CELL_COUNT = 7;

    [System.Serializable]
    public struct SPicBoxUnit
    {
        public Button BtnPicBox;
        public Image Icon;
    }

    [SerializeField]
    public SPicBoxUnit[] picBoxItem = new SPicBoxUnit[CELL_COUNT];

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI103_ChatRoom ui = (UI103_ChatRoom)MonoSingleton<UGUIManager>.Inst.GetUIComponent(103);
        ui.UpdateUnit(count, ref picBoxItem);
    }
}
