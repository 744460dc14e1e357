/*
 * Fills one condition row of the faction activity page. UpdateUnit casts screen component 138 to
 * UI138_FactionActivity and passes it the row index and this row's text fields by ref, so that
 * screen writes the title and condition text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Reward/ranking condition row of the faction activity page (UI138).
/// </summary>
public class ActivityConditionUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct SActivityConditionUnit
    {
        public Text mTitle;
        public Text mConditionInfo;
    }

    [SerializeField]
    public SActivityConditionUnit conditionItem = new SActivityConditionUnit();

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI138_FactionActivity ui = (UI138_FactionActivity)MonoSingleton<UGUIManager>.Inst.GetUIComponent(138);
        ui.SetActivityConditionData(count, ref conditionItem);
    }
}
