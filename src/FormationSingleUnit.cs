/*
 * Fills one formation row of the upgrade page. UpdateUnit casts screen component 31 to
 * UI031_FormationExpress and hands it the row index with forUnit by ref. The default struct starts
 * with a two-slot ColorGroup for the screen to fill.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Formation row of the formation upgrade page (UI031).
/// </summary>
public class FormationSingleUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct SForUnit
    {
        public Image Image;
        public Image Block;
        public Image[] ColorGroup;
        public Text Kind;
        public Text Lv;
        public GameObject Equip;
        public Button Select;
    }

    [SerializeField]
    public SForUnit forUnit = new SForUnit() { ColorGroup = new Image[2] };

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI031_FormationExpress ui = (UI031_FormationExpress)MonoSingleton<UGUIManager>.Inst.GetUIComponent(31);
        ui.SetData(count, ref forUnit);
    }
}
