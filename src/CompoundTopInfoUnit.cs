/*
 * Shows one top-info entry of the compound screen by handing its single slot to the open compound
 * UI, and does nothing when that UI is absent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class CompoundTopInfoUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct TopInfoUnit
    {
        public GameObject mUnitObj;
        public sItemIcon mItem;
        public GameObject Adorn;
    }

    [SerializeField]
    private TopInfoUnit mItem = new TopInfoUnit();

    public GameObject Unit
    {
        get { return this.gameObject; }
    }

    public void UpdateUnit(int count)
    {
        if (Singleton<CompoundItemSys>.Inst.mUI091 != null)
        {
            // The slot struct goes by ref so UpdateTopUnit can set the object, icon and adornment
            // of entry count in place.
            Singleton<CompoundItemSys>.Inst.mUI091.UpdateTopUnit(count, ref mItem);
        }
    }
}
