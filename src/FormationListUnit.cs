/*
 * Fills one row of the formation list. UpdateUnit casts screen component 29 to UI029_FormationList
 * and calls its SetData once per cell, passing the row index, the cell's column and that cell's
 * struct by ref. Row 2, for example, asks for cells (2,0) through (2,3).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// One row of the formation list page (UI029): four formation cells side by side.
/// </summary>
public class FormationListUnit : UIBehaviour, IUnitSetup
{
    public const int CELL_COUNT = 4;

    [System.Serializable]
    public struct SForUnit
    {
        public GameObject Self;
        public Image Image;
        public Image Back1;
        public Image Back2;
        public Image Back3;
        public Image Back4;
        public Text Kind;
        public Text Lv;
        public Image Select;
        public Image Equip;
    }

    [SerializeField]
    public SForUnit[] forUnits = new SForUnit[CELL_COUNT];

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI029_FormationList ui = (UI029_FormationList)MonoSingleton<UGUIManager>.Inst.GetUIComponent(29);
        // Bounded by the serialized array's own length, which the inspector can set apart from
        // CELL_COUNT.
        for (int i = 0; i < forUnits.Length; i++)
        {
            ui.SetData(count, i, ref forUnits[i]);
        }
    }
}
