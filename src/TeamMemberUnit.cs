/*
 * A team-member list cell. Its serializable struct wraps the cell's widgets behind properties.
 * When a widget reference is null, OnLoadComplete fills it by searching child names at Start.
 * CleanTeamMemberUnit resets RoleID and clears the displayed text and sprites.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;


public class TeamMemberUnit : UIBehaviour, IUnitSetup
{
    #region Inner class

    /// <summary>
    /// The struct stores only component references, so its setters change the same on-screen
    /// widgets even when the struct itself is copied.
    /// </summary>
    [System.Serializable]
	public struct STeamMemberUnit
	{
        public Image imgHeroIcon;
        public Text txtHeroLevel;
		public Text txtHeroName;
		public Text txtScene;
		public Image imgCamp;
		public Text txtStatus;
		public Image img_Mask;
		public MultiGroupManager btnGroup;

        /// <summary>
        /// Shows or hides the parent object of the hero icon, not the icon image itself.
        /// </summary>
        public bool HeroIconShow
        {
            get { return imgHeroIcon.transform.parent.gameObject.activeSelf; }
            set
            {
                imgHeroIcon.transform.parent.gameObject.SetActive(value);
            }
        }

		public Sprite HeroIcon
		{
            get { return imgHeroIcon.sprite; }
            set
            {
                imgHeroIcon.sprite = value;
            }
		}

        public string HeroLevel
        {
            get { return txtHeroLevel.text; }
            set
            {
                txtHeroLevel.text = value;
            }
        }

		public string Name
		{
            get { return txtHeroName.text; }
			set
			{
				txtHeroName.text = value;
			}
		}

		public string Scene
		{
            get { return txtScene.text; }
			set
			{
				txtScene.text = value;
			}
		}

		/// <summary>
		/// The getter uses IsActive, which also depends on parent objects and on the component
		/// being enabled. It can therefore read false after the setter has activated the object.
		/// </summary>
		public bool ShowScene
		{
            get { return txtScene.IsActive(); }
			set
			{
				txtScene.gameObject.SetActive(value);
			}
		}

		public Sprite Camp
		{
            get { return imgCamp.sprite; }
			set
			{
				imgCamp.sprite = value;
			}
		}

		public string Status
		{
            get { return txtStatus.text; }
			set
			{
				txtStatus.text = value;
			}
		}

		public Color StatusColor
		{
            get { return txtStatus.color; }
			set 
			{ 
				txtStatus.color = value; 
			}
		}

		public MultiGroupManager BtnGroupManager
		{
			get { return btnGroup; }
		}

		/// <summary>
		/// Only the sprites and texts are reset. Visibility, status color, the mask and the button
		/// group keep their current state.
		/// </summary>
		public void Clear()
		{
			HeroIcon = null;
			Name = string.Empty;
			Scene = string.Empty;
			Camp = null;
			Status = string.Empty;
            HeroLevel = string.Empty;
		}
	}

    #endregion

    #region Properties

    public GameObject Unit
    {
        get
        {
            return this.gameObject;
        }
    }

    /// <summary>
    /// CleanTeamMemberUnit resets this to 0.
    /// </summary>
    public uint RoleID = 0;

    #endregion

    [SerializeField]
    public STeamMemberUnit	m_tmItem	= new STeamMemberUnit();

    #region MonoBehaviour Interface

    protected override void Start()
    {
        this.OnLoadComplete();
    }

    #endregion

    #region IUnitSetup Interface

    /// <summary>
    /// Only null references are filled, so references assigned in the Inspector are kept. The
    /// button group is taken from this object, not from a child, and img_Mask is not looked up.
    /// </summary>
    public void OnLoadComplete()
    {
        if (m_tmItem.imgHeroIcon == null)
            m_tmItem.imgHeroIcon = ComponentUtil.GetComponentInChild<Image>(this.gameObject, "imgHeroIcon");

        if (m_tmItem.txtHeroLevel == null)
            m_tmItem.txtHeroLevel = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtHeroLevel");
        
        if (m_tmItem.txtHeroName == null)
            m_tmItem.txtHeroName = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtHeroName");

        if (m_tmItem.txtScene == null)
            m_tmItem.txtScene = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtScene");

        if (m_tmItem.imgCamp == null)
            m_tmItem.imgCamp = ComponentUtil.GetComponentInChild<Image>(this.gameObject, "imgCamp");

        if (m_tmItem.txtStatus == null)
            m_tmItem.txtStatus = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtStatus");

        if (m_tmItem.btnGroup == null)
            m_tmItem.btnGroup = this.GetComponent<MultiGroupManager>();
    }

    #endregion

    public void UpdateUnit(int count)
    {
    }

    public void CleanTeamMemberUnit()
    {
        RoleID = 0;
        // m_tmItem is called as a field, so Clear acts on the stored struct itself.
        m_tmItem.Clear();
    }
}
