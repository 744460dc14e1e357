/*
 * Holds the texts and images of one row in the warrior-support list of the formation screen.
 * UpdateUnit fetches screen 13 from UGUIManager and casts it to UI013_Formation. It then has
 * mWarriotSupportUI fill the row through SetLeftList, passing the struct by reference so that this
 * field itself is written.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Ties row in the warrior-support panel of the formation page (UI013).
/// </summary>
public class WarriorSupportList : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct WarriorSupListUnit
    {
        public Text WarriorName;
        public Text titleText;
        public Image titleImg;
        public Text Infor;
        public Text Infor2;
        public Image enableImg;
    }

    [SerializeField]
    public WarriorSupListUnit supListItem = new WarriorSupListUnit();

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI013_Formation ui = (UI013_Formation)MonoSingleton<UGUIManager>.Inst.GetUIComponent(13);
        ui.mWarriotSupportUI.SetLeftList(count, ref supListItem);
    }
}
