/*
 * Shows one dungeon entry by passing its widget struct by ref to the open dungeon UI, which fills
 * it for index count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class DungeonUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct DungeonItem
    {
        public Image RedDot;

        public Image Image_Select;

        public Text Text_Name;

        public Button Button_Dungeon;
    }

    [SerializeField]
    public DungeonItem Item = new DungeonItem();

    public GameObject Unit
    {
        get { return this.gameObject; }
    }

    public void UpdateUnit(int count)
    {
        // The dungeon UI is looked up on every update rather than cached, and UpdateUnit on it
        // sets the red dot, selection image, name and button.
        UI048_Dungeon UI48 = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUINum.UI048) as UI048_Dungeon;
        UI48.UpdateUnit(count, ref Item);
    }
}
