/*
 * Shows a team slot with two hero panels, a no-partner hint and a select-hero button. In Awake,
 * OnLoadComplete first fills every reference not set in the Inspector by finding named children,
 * and only then Init hides the select group and sets the hint text. Each panel struct exposes its
 * widgets as show/hide and text properties. UpdateUnit stores the list index in
 * m_ClickEvent.TagIndex. OnSelectHeroGroupClickEvent passes this object and that index to the
 * callback given to SetInquiryClickEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

public class GroupTeamHeroUnit : UIBehaviour, IUnitSetup 
{
	/// <summary>
	/// Widgets of one hero panel. Every property reads or writes its widget directly, so
	/// OnLoadComplete must have resolved them first.
	/// </summary>
	[System.Serializable]
	public struct SGroupTeamHeroUnit
	{
		public RectTransform rtHeroInfo;
		public Image imgHeroHeadBG;
		public Image imgHeroIcon;
		public Image imgNoHero;
		public Image imgPlayerNameBG;
		public Text txtHeroName;
		public Text txtLevel;
		public RectTransform rtSkills;
		public Image[] imgSkills;
		public Image imgPower;
		public Text txtPower;


		public GameObject Panel{ get{ return rtHeroInfo.gameObject; } }

		public Sprite HeroHeadBG{ 
			get{ return imgHeroHeadBG.sprite; } 
			set{ imgHeroHeadBG.sprite = value; }  
		}
		public Sprite HeroIcon{ 
			get{ 
				return imgHeroIcon.sprite;
			} 
			set{ 
				imgHeroIcon.sprite = value; 
			}
		}
		/// <summary>
		/// With no imgNoHero, the head background is shown and hidden together with the icon;
		/// otherwise the background is left as it is.
		/// </summary>
		public bool HeroIconShow{ 
			get{ return imgHeroIcon.IsActive(); } 
			set{
				if(imgNoHero == null)
					imgHeroHeadBG.gameObject.SetActive(value);
				imgHeroIcon.gameObject.SetActive(value); 
			}
		}
		public Sprite NoHeroIcon{ 
			get{ return imgNoHero.sprite; } 
			set{ imgNoHero.sprite = value; } 
		}
		public bool NoHeroIconShow{ 
			get{ return imgNoHero.IsActive(); } 
			set{ imgNoHero.gameObject.SetActive(value); } 
		}

		public bool ShowNameAndLevel { 
			get{ return imgPlayerNameBG.IsActive(); }
			set{ imgPlayerNameBG.gameObject.SetActive(value); }
		}
		public string Name { 
			get{ return txtHeroName.text; } 
			set{ txtHeroName.text = value; } 
		}
		public string Level { 
			get{ return txtLevel.text; } 
			set{ txtLevel.text = value; } 
		}

		public bool ShowSkills { 
			get{ return rtSkills.gameObject.activeSelf; }
			set{ rtSkills.gameObject.SetActive(value); }
		}
		public bool ShowPower { 
			get{ return imgPower.IsActive(); }
			set{ imgPower.gameObject.SetActive(value); }
		}
		public string Power {
			get{ return txtPower.text; } 
			set{ txtPower.text = value; } 
		}

		//_parent屬性
		public void OnLoadComplete(GameObject ObjBase, string NameBase)
		{
			// The panel root is found under ObjBase by NameBase, and most other widgets are then
			// found under that root. The name and level texts are looked up under imgPlayerNameBG
			// and txtPower under imgPower, so each parent must resolve before its children.
			if (rtHeroInfo == null)
				rtHeroInfo = ComponentUtil.GetComponentInChild<RectTransform> (ObjBase, NameBase);
			// 取角色頭像背景(_Child)
			if (imgHeroHeadBG == null)
				imgHeroHeadBG = ComponentUtil.GetComponentInChild<Image>(Panel, "imgHeroHeadBG");
			// 取角色頭像
			if (imgHeroIcon == null)
				imgHeroIcon = ComponentUtil.GetComponentInChild<Image>(Panel, "imgHeroIcon");
			if (imgNoHero == null)
				imgNoHero = ComponentUtil.GetComponentInChild<Image>(Panel, "imgNoHero");
			// 取角色名稱底圖(_Child)
			if (imgPlayerNameBG == null)
				imgPlayerNameBG = ComponentUtil.GetComponentInChild<Image>(Panel, "imgPlayerNameBG");
			// 取角色名稱(_Child)
			if (txtHeroName == null)
				txtHeroName = ComponentUtil.GetComponentInChild<Text>(imgPlayerNameBG.gameObject, "txtHeroName");
			// 取角色等級(_Child)
			if (txtLevel == null)
				txtLevel = ComponentUtil.GetComponentInChild<Text>(imgPlayerNameBG.gameObject, "txtLevel");
			if (rtSkills == null)
				rtSkills = ComponentUtil.GetComponentInChild<RectTransform> (Panel, "rtSkills");
			// The array length comes from the Inspector. Each empty slot is found by a two-digit,
			// one-based name: index 0 looks for imgSkills01 and index 9 for imgSkills10.
			for(int i = 0, len = imgSkills.Length; i < len; ++i)
			{
				string SkillsName = "imgSkills" + (i + 1).ToString().PadLeft(2, '0');
				if(imgSkills[i] == null)
					imgSkills[i] = ComponentUtil.GetComponentInChild<Image>(Panel, SkillsName);
			}
			if (imgPower == null)
				imgPower = ComponentUtil.GetComponentInChild<Image>(Panel, "imgPower");
			if (txtPower == null)
				txtPower = ComponentUtil.GetComponentInChild<Text>(imgPower.gameObject, "txtPower");
		}
	}

	public UnityEngine.GameObject Unit
	{
		get{
			return this.gameObject;
		}
	}

	[SerializeField]
	public SGroupTeamHeroUnit m_gtHero_1 = new SGroupTeamHeroUnit();
	public SGroupTeamHeroUnit m_gtHero_2 = new SGroupTeamHeroUnit();
	public Text m_txtNoPartner;
	public Button m_btnSelectHero;
	public Text m_txtSelectHero;
	public Image m_imgSelectHeroGroup;
	public Button m_btnSelectHeroGroup;
	public MultiGroupManager m_HeroColorManager;
	/// <summary>
	/// Holds the callback and the list index used by OnSelectHeroGroupClickEvent.
	/// </summary>
	public TouchEvent2 m_ClickEvent = new TouchEvent2();

	public Button SelectHero
	{
		get{ return m_btnSelectHero;}
		set{ m_btnSelectHero = value; }
	}
	public string SelectHeroBtnName
	{
		get{ return m_txtSelectHero.text;	}
		set{ 
			if(m_txtSelectHero != null)
				m_txtSelectHero.text = value;
		}
	}
	public bool SelectHeroShow{ 
		get{ return m_imgSelectHeroGroup.IsActive(); } 
		set{ m_imgSelectHeroGroup.gameObject.SetActive(value); } 
	}
	/// <summary>
	/// Setting true makes the whole-unit button non-interactable and passes false to the color
	/// manager; false does the reverse. Either part is skipped when its component is missing.
	/// </summary>
	public bool SelectHeroGroup{ 
		set{ 
			if(m_btnSelectHeroGroup != null)
				m_btnSelectHeroGroup.interactable = !value; 
			if(m_HeroColorManager != null) {
				m_HeroColorManager.SetAllObjectManagerColor(!value);
			}
		} 
	}
	/// <summary>
	/// Only panels with a non-empty Name change. On each of them, skills and power get opposite
	/// visibility.
	/// </summary>
	public bool ShowSkills {
		set{ 
			if(m_gtHero_1.Name.Length > 0) {
				m_gtHero_1.ShowSkills = value;
				m_gtHero_1.ShowPower = !value;
			}
			if(m_gtHero_2.Name.Length > 0) {
				m_gtHero_2.ShowSkills = value;
				m_gtHero_2.ShowPower = !value;
			}
		}
	}

	protected override void Awake()
	{
		OnLoadComplete ();
		Init ();
	}
	protected override void Start()
	{

	}
	public void OnLoadComplete()
	{
		m_gtHero_1.OnLoadComplete (this.gameObject, "rtHeroInfo01");
		m_gtHero_2.OnLoadComplete (this.gameObject, "rtHeroInfo02");
		// 取無同盟玩家提示(_Child)
		if (m_txtNoPartner == null) 
			m_txtNoPartner = ComponentUtil.GetComponentInChild<Text> (this.gameObject, "txtNoPartner");
		// 取選擇角色按鈕(_Child)
		if (m_btnSelectHero == null)
			m_btnSelectHero = ComponentUtil.GetComponentInChild<Button>(this.gameObject, "btnSelectHero");
		if (m_txtSelectHero == null)
			m_txtSelectHero = ComponentUtil.GetComponentInChild<Text> (this.gameObject, "txtSelectHero");
		if (m_imgSelectHeroGroup == null)
			m_imgSelectHeroGroup = ComponentUtil.GetComponentInChild<Image> (this.gameObject, "imgSelectHeroGroup");
		if (m_btnSelectHeroGroup == null)
			m_btnSelectHeroGroup = this.gameObject.GetComponent<Button>();
		if (m_HeroColorManager == null) {
			m_HeroColorManager = this.gameObject.GetComponent<MultiGroupManager>();
		}
	}
	void Init()
	{
		if (m_imgSelectHeroGroup != null)
			SelectHeroShow = false;
		if (m_txtNoPartner != null)
			m_txtNoPartner.text = GText.Get (100086);
	}
	public void ShowNoPartnerTip(bool bShow)
	{
		// The bool cast is Unity's object check, so nothing happens when the hint text is absent
		// or destroyed. Showing the hint hides the second hero panel, and hiding the hint shows it
		// again.
		if((bool)m_txtNoPartner)
		{
			m_gtHero_2.Panel.SetActive(!bShow);
			m_txtNoPartner.gameObject.SetActive (bShow);
		}
	}

	public void SetInquiryClickEvent(OnClickEvent3 clickEvent) {
		m_ClickEvent.OnObjTagIndexClick = clickEvent;
	}

	public void OnSelectHeroGroupClickEvent() {
		// Does nothing until a callback has been set.
		if(m_ClickEvent != null && m_ClickEvent.OnObjTagIndexClick != null) {
			m_ClickEvent.OnObjTagIndexClick(this.gameObject, m_ClickEvent.TagIndex);
		}
	}
	
	public void UpdateUnit(int count)
	{
		// TagIndex only changes when the whole-unit button exists.
		if(m_btnSelectHeroGroup != null) {
			m_ClickEvent.TagIndex = count;
		}
	}
}
