/*
 * A practice-list cell. When it is refreshed with its index, it looks up the practice UI from
 * UGUIManager and lets that UI fill this cell's serialized widgets in place through a ref to
 * mItem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class PracticeListUnit : UIBehaviour, IUnitSetup
{
    private UI025_WarriorPractice UI025;
    [System.Serializable]
    public struct SWarriorListUnit
    {
        public Text Lv;
        public Image HeadImge;
        public Image Block;
        public Button Select;
        public Image Star;
    };
    [SerializeField]
    private SWarriorListUnit mItem = new SWarriorListUnit();

    #region IUnitSetup Interface
    public GameObject Unit
    {
        get
        {
            return this.gameObject;
        }
    }
    #endregion

    public void UpdateUnit(int count)
    {
        // The UI is looked up again on every refresh, so the practice UI must be registered under
        // PracticeUI when cells update.
        UI025 = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.PracticeUI) as UI025_WarriorPractice;
        UI025.SetData(count, ref mItem);
    }
}
