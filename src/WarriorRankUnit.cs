/*
 * A warrior rank row that passes its serialized widgets by ref to the office preview UI held in
 * its Main field, which fills them for the given index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class WarriorRankUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct SWarriorRankUnit
    {
        public Text Title;
        public Text[] Prop;
        public GameObject Mask;
    }
    [SerializeField]
    private SWarriorRankUnit mItem = new SWarriorRankUnit();
    public UI024_OfficePreveiw Main = null;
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
        // Main must be assigned before any refresh, because this call uses it without a null
        // check.
        Main.SetData(count, ref mItem);
    }
}
