/*
 * Drives one row in a list of players applying to join a faction, showing their name, level, job
 * and recommendation, with buttons to open their info or answer the request. Awake first fills any
 * serialized references left empty by finding children by name, then resets the row's ID to 0. The
 * owner must set ID before clicks matter, because both click paths pass ID to FactionSys.
 * UpdateUnit does nothing, so all row content comes through the Name, Level, Job and Recommend
 * setters on m_Item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using MyIails;



public class ApplyAddedFactionUnit : UIBehaviour, IUnitSetup
{
    /// <summary>
    /// Holds the row's widgets. The string properties read and write the matching Text's text
    /// directly, so the widget fields must already be resolved before they are used.
    /// </summary>
    [System.Serializable]
    public struct SAddedFactionMembersUnit
    {
        public Button btnSimpleInfo;
        public Text txtMemberName;
        public Text txtLevel;
        public Text txtJob;
        public Text txtRecommend;
        public Button btnAddConfirm;
        public Button btnAddedCancel;

        public string Name { get { return txtMemberName.text; } set { txtMemberName.text = value; } }
        public string Level { get { return txtLevel.text; } set { txtLevel.text = value; } }
        public string Job { get { return txtJob.text; } set { txtJob.text = value; } }
        public string Recommend { get { return txtRecommend.text; } set { txtRecommend.text = value; } }
    }

    private TouchEvent2 m_ClickEvent;
    /// <summary>
    /// Identifier of the applicant shown in this row. Init sets it to 0 and the owning list sets it
    /// through ID; click handlers pass it on.
    /// </summary>
    private uint m_ID;
    [SerializeField]
    public SAddedFactionMembersUnit m_Item = new SAddedFactionMembersUnit();

    /// <summary>
    /// Drives the interactable state of the row's buttons. OnLoadComplete takes it from this
    /// GameObject if the inspector left it empty.
    /// </summary>
    public MultiGroupManager m_colGroupManager;

    public uint ID
    {
        get { return m_ID; }
        set { m_ID = value; }
    }


    public GameObject Unit
    {
        get { return this.gameObject; }
    }

    protected override void Awake()
    {
        // References are resolved before Init, and Init only clears the ID, so the order matters
        // only for the field lookups.
        OnLoadComplete();
        Init();
    }
    protected override void Start()
    {
    }
    // 加载完成后开始初始化
    public void OnLoadComplete()
    {
        // Each lookup runs only when the field is null, so references set in the inspector are
        // kept and only missing ones are searched by child name.
        if (m_colGroupManager == null)
            m_colGroupManager = this.gameObject.GetComponent<MultiGroupManager>();

        if (m_Item.btnSimpleInfo == null)
            m_Item.btnSimpleInfo = ComponentUtil.GetComponentInChild<Button>(this.gameObject, "btnSimpleInfo");
        if (m_Item.txtMemberName == null)
            m_Item.txtMemberName = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtMemberName");
        if (m_Item.txtLevel == null)
            m_Item.txtLevel = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtLevel");
        if (m_Item.txtJob == null)
            m_Item.txtJob = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtJob");
        if (m_Item.txtRecommend == null)
            m_Item.txtRecommend = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtRecommend");
        if (m_Item.btnAddConfirm == null)
            m_Item.btnAddConfirm = ComponentUtil.GetComponentInChild<Button>(this.gameObject, "btnAddConfirm");
        if (m_Item.btnAddedCancel == null)
            m_Item.btnAddedCancel = ComponentUtil.GetComponentInChild<Button>(this.gameObject, "btnAddedCancel");
    }
    private void Init()
    {
        m_ID = 0;
    }

    public void SetAllBtnShowNormalColor(bool Interactable)
    {
        // Walks every entry in the button group's color manager array and sets each button's
        // interactable state to the same value.
        for (int i = 0, iMax = m_colGroupManager.m_ButtonGroup.BtnColorManagerAy.Length; i < iMax; ++i)
        {
            m_colGroupManager.SetButtonInteractable(i, Interactable);
        }
    }
    /// <summary>
    /// Click 0 opens the applicant's info. Any other value goes to SendAgreeApplyFaction as the
    /// answer, along with this row's ID.
    /// </summary>
    public void OnClicEvent(int Click)
    {
        if (Click == 0)
        {
            Singleton<FactionSys>.Inst.ShowMemberInfoClickEvent(this.ID);
        }
        else 
        {
            Singleton<FactionSys>.Inst.SendAgreeApplyFaction(ID,Click);
        }
    }
    public void UpdateUnit(int count)
    {
        
    }
}
