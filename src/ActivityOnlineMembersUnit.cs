/*
 * Fills one member row of the faction activity page. UpdateUnit casts screen component 138 to
 * UI138_FactionActivity and passes it the row index with membersItem by ref. The screen then sets
 * the texts, the send button and mID inside this row's own struct.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Guild member row of the faction activity page (UI138); mID is the member shown.
/// </summary>
public class ActivityOnlineMembersUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct SOnlineMembersUnit
    {
        public uint mID;
        public Text txtMemberName;
        public Text txtLevel;
        public Text txtJob;
        public Text txtRank;
        public Text DonateNum;
        public Button btnSend;
    }

    [SerializeField]
    public SOnlineMembersUnit membersItem = new SOnlineMembersUnit();

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI138_FactionActivity ui = (UI138_FactionActivity)MonoSingleton<UGUIManager>.Inst.GetUIComponent(138);
        ui.SetActivityOnlineMembersData(count, ref membersItem);
    }
}
