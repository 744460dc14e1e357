/*
 * Shows one row of compound items. The row holds three icon slots, and the open compound UI fills
 * them in place; nothing happens while that UI is not open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class CompoundItemUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct CompoundUnit
    {
        public sItemIcon mItem;

        public GameObject mDot;

        public GameObject GodEquip;
    }

    [SerializeField]
    private CompoundUnit[]  mItem = new CompoundUnit[3];

    public GameObject Unit
    {
        get { return this.gameObject; }
    }

    public void UpdateUnit(int count)
    {
        if (Singleton<CompoundItemSys>.Inst.mUI091 != null)
        {
            // The slot array is passed by ref so mUI091 writes the icons, dots and god-equipment
            // marks for row count straight into it.
            Singleton<CompoundItemSys>.Inst.mUI091.UpdateUnit(count, ref mItem);
        }
    }
}
