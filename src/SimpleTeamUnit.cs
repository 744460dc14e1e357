/*
 * Represents one team-member row. STeamMemberUnit wraps the row's icon, texts and want button
 * behind properties that read and write straight through to those widgets. On Start,
 * OnLoadComplete fills any reference left empty in the inspector by searching child objects by
 * name. The want button and its text are searched under the ButtonGroup object. SetClickEvent
 * stores a callback and a key, and OnClicEvent invokes that callback with this game object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

public class SimpleTeamUnit : UIBehaviour, IUnitSetup
{
	[System.Serializable]
	public struct STeamMemberUnit
	{
		public Image imgHeroIcon;
		public Text txtRelation;
		public Text txtHeroName;
		public Text txtHeroLevel;
		public Text txtScene;
		public Text txtStatus;

		public MultiGroupManager	m_MultiGroupManager;
		public Button btnWant;
		public Image imgBtnWant;
		public Text txtBtnWant;

		/// <summary>
		/// Every property touches its widget directly, so the matching reference must be set,
		/// either in the inspector or by OnLoadComplete, before the property is used.
		/// </summary>
		public Sprite HreoIcon{
			set{imgHeroIcon.sprite = value;}
			get{return imgHeroIcon.sprite;}
		}

		public string Relation
		{
			set{txtRelation.text = value;}
			get{return txtRelation.text;}
		}

		public string Name
		{
			set{txtHeroName.text = value;}
			get{return txtHeroName.text;}
		}

		public string HeroLevel
		{
			set{txtHeroLevel.text = value;}
			get{return txtHeroLevel.text;}
		}

		public string Scene
		{
			set{txtScene.text = value;}
			get{return txtScene.text;}
		}

		public string Status
		{
			set{txtStatus.text = value;}
			get{return txtStatus.text;}
		}

		public Color StatusColor
		{
			set{txtStatus.color = value;}
			get{return txtStatus.color;}

		}

		public Button WantBtn
		{
			get{return btnWant;}
		}

		public Sprite spBtnWant
		{
			set{imgBtnWant.sprite = value;}
			get{return imgBtnWant.sprite;}
		}

		public string BtnWantName
		{
			set{txtBtnWant.text = value;}
			get{return txtBtnWant.text;}
		}

	}

	[SerializeField]
	public STeamMemberUnit m_Item = new STeamMemberUnit();

	/// <summary>
	/// Created here, so the null check on it in OnClicEvent always passes, and only the stored
	/// callback decides whether anything runs.
	/// </summary>
	private TouchEvent2 m_ClickEvent = new TouchEvent2();

	#region IUnitSetup

	/// <summary>
	/// 單位物件
	/// </summary>
	public GameObject Unit
	{
		get
		{
			return gameObject;
		}
	}

	protected override void Start ()
	{
		// Reference lookup happens on Start, so the properties are only fully usable after this
		// object's first frame.
		this.OnLoadComplete();
	}

	public void OnLoadComplete()
	{
		// Only empty references are searched for, so references assigned in the inspector take
		// priority over the name lookup.
		if (m_Item.imgHeroIcon == null )
		{
			m_Item.imgHeroIcon = ComponentUtil.GetComponentInChild<Image>(Unit, "imgHeroIcon");
		}

		if (m_Item.txtRelation == null)
		{
			m_Item.txtRelation = ComponentUtil.GetComponentInChild<Text>(Unit, "txtRelation");
		}

		if (m_Item.txtHeroName == null)
		{
			m_Item.txtHeroName = ComponentUtil.GetComponentInChild<Text>(Unit, "txtHeroName");
		}

		if (m_Item.txtHeroLevel == null)
		{
			m_Item.txtHeroLevel = ComponentUtil.GetComponentInChild<Text>(Unit, "txtHeroLevel");
		}

		if (m_Item.txtScene == null)
		{
			m_Item.txtScene = ComponentUtil.GetComponentInChild<Text>(Unit, "txtScene");
		}

		if (m_Item.txtStatus == null)
		{
			m_Item.txtStatus = ComponentUtil.GetComponentInChild<Text>(Unit, "txtStatus");
		}

		if (m_Item.m_MultiGroupManager == null)
		{
			m_Item.m_MultiGroupManager = ComponentUtil.GetComponentInChild<MultiGroupManager>(Unit, "ButtonGroup");
		}

		// The button group must already be resolved here, because the want button and its text are
		// searched under it rather than under the whole row.
		GameObject Btn_Group = m_Item.m_MultiGroupManager.gameObject;

		if (m_Item.btnWant == null)
		{
			m_Item.btnWant = ComponentUtil.GetComponentInChild<Button>(Btn_Group, "btnWant");
		}

		if (m_Item.imgBtnWant == null)
		{
			// The image comes from the want button's own object, so btnWant has to be resolved
			// just before this.
			m_Item.imgBtnWant = m_Item.btnWant.GetComponent<Image>();
		}

		if (m_Item.txtBtnWant == null)
		{
			m_Item.txtBtnWant = ComponentUtil.GetComponentInChild<Text>(Btn_Group, "txtBtnWant");
		}

	}

	public void SetClickEvent(OnClickEvent3 clickEvent , int iReturnKey)
	{	
		// A null callback is ignored, leaving any earlier callback and key in place.
		if( null == clickEvent)
		return;
		
		m_ClickEvent.TagIndex = iReturnKey;
		m_ClickEvent.OnObjTagIndexClick = clickEvent;

	}

	public void OnClicEvent()
	{
		// After SetClickEvent(cb, 3), a call here runs cb(gameObject, 3); before any callback is
		// stored, nothing happens.
		if( null != m_ClickEvent && null != m_ClickEvent.OnObjTagIndexClick)
		{
			m_ClickEvent.OnObjTagIndexClick (this.gameObject, m_ClickEvent.TagIndex);

		}
	}

	/// <summary>
	/// Left empty: this row gets its data through m_Item's properties instead of the list refresh.
	/// </summary>
	public void UpdateUnit(int count)
	{
	}

	#endregion

}
#endregion
