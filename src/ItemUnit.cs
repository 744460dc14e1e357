/*
 * Row cell for the bag's scroll list: UpdateUnit passes the row's data index and its serialized
 * icon slots to the current bag UI, but only if that UI implements IItemUnit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

/// <summary>
/// 物品框配置ScrollRect使用
/// </summary>
public class ItemUnit : UIBehaviour, IUnitSetup
{
    [SerializeField]
    sItemIcon[] mItem = new sItemIcon[4];

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        var ui = Singleton<BagSys>.Inst.BagUI.SwitchBagUI;
        if (ui is IItemUnit)
            (ui as IItemUnit).UpdateUnit(count, ref mItem);
    }
}
