using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// One row of the chat room's post box (UI103): warrior or item cells to post into the chat.
/// </summary>
public class PostBoxUnit : UIBehaviour, IUnitSetup
{
    public const int CELL_COUNT = 5;

    [System.Serializable]
    public struct SPostBoxUnit
    {
        public Button BtnPostBox;
        public Image ColorLv;
        public Image Icon;
        public Image StarLv;
        public Image MuitlImage;
        public Text WarriorLV;

        /// <summary>
        /// Shows or hides every part of the cell.
        /// </summary>
        public void ShowCell(bool isShow)
        {
            BtnPostBox.gameObject.SetActive(isShow);
            ColorLv.gameObject.SetActive(isShow);
            Icon.gameObject.SetActive(isShow);
            StarLv.gameObject.SetActive(isShow);
            MuitlImage.gameObject.SetActive(isShow);
            WarriorLV.gameObject.SetActive(isShow);
        }
    }

    [SerializeField]
    public SPostBoxUnit[] postBoxItem = new SPostBoxUnit[CELL_COUNT];

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI103_ChatRoom ui = (UI103_ChatRoom)MonoSingleton<UGUIManager>.Inst.GetUIComponent(103);
        ui.UpdateUnit(count, ref postBoxItem);
    }
}
