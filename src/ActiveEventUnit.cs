/*
 * Drives one row of an activity list: title, progress text, reward slots and go/claim/claimed
 * widgets. Start runs OnLoadComplete, which binds by child name any widget left empty in the
 * inspector. ShowBtn switches the state widgets from a flag. OnClicEvent reports clicks with a key
 * folded into a registered tag. OnItemHintClicEvent resolves a reward slot through the event,
 * prize and reward data reached from ID.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

public class ActiveEventUnit : UIBehaviour, IUnitSetup 
{
    /// <summary>
    /// Widget group for one reward slot. Its properties read and write the bound Image sprites and
    /// Text text directly, so the widgets must be bound before any property is used.
    /// </summary>
    [System.SerializableAttribute]
    public struct SRewardItem
    {
        public RectTransform rtRewardItem;
        public Image imgIconBG;
        public Image imgIcon;
        public Text txtNum;
        public Image MuitlImage;
        public Image imgStar;

        public GameObject Panel { 
            get { 
                return this.rtRewardItem.gameObject; 
            } 
        }
        public Sprite IconBG 
        { 
            get 
            { 
                return this.imgIconBG.sprite; 
            } 
            set 
            { 
                this.imgIconBG.sprite = value; 
            } 
        }
        public Sprite Icon 
        { 
            get 
            { 
                return this.imgIcon.sprite; 
            } 
            set 
            { 
                this.imgIcon.sprite = value; 
            } 
        }
        public string Num 
        { 
            get 
            { 
                return this.txtNum.text; 
            } 
            set 
            { 
                this.txtNum.text = value; 
            } 
        }
        public Sprite Kind
        {
            get
            {
                return this.MuitlImage.sprite;
            }
            set
            {
                this.MuitlImage.sprite = value;
            }
        }
        public Sprite Star
        {
            get
            {
                return this.imgStar.sprite;
            }
            set
            {
                this.imgStar.sprite = value;
            }
        }
        /// <summary>
        /// Fills only fields that are still null. rtRewardItem must come first, because the
        /// background image is taken from that object and the other lookups search under Panel,
        /// which is its GameObject. As a struct method it binds the copy it is called on, so
        /// calling it on a copy read out of an array leaves the array element unbound.
        /// </summary>
        public void OnLoadComplete(GameObject Unit, string Name)
        {
            if (this.rtRewardItem == null)
            {
                this.rtRewardItem = ComponentUtil.GetComponentInChild<RectTransform>(Unit, Name);
            }
            if (this.imgIconBG == null)
            {
                this.imgIconBG = this.rtRewardItem.GetComponent<Image>();
            }
            if (this.imgIcon == null)
            {
                this.imgIcon = ComponentUtil.GetComponentInChild<Image>(this.Panel, "imgIcon");
            }
            if (this.txtNum == null)
            {
                this.txtNum = ComponentUtil.GetComponentInChild<Text>(this.Panel, "txtNum");
            }
            if (this.MuitlImage == null)
            {
                this.MuitlImage = ComponentUtil.GetComponentInChild<Image>(this.Panel, "MuitlImage");
            }
            if (this.imgStar == null)
            {
                this.imgStar = ComponentUtil.GetComponentInChild<Image>(this.Panel, "imgStarLv");
            }
        }
    }

    /// <summary>
    /// Key for CelebrationEventSys.GetActiveEventData. OnItemHintClicEvent reads it, so it must be
    /// set before a reward slot is clicked.
    /// </summary>
    public ushort ID = 0;
    public Text m_txtTitle;
    public Text m_txtProgressRate;
    //奖励
    [SerializeField]
    public SRewardItem[] m_Reward;
    /// <summary>
    /// In OnLoadComplete each element's button is bound to a child named Item00, Item01 and so on,
    /// following its index.
    /// </summary>
    public sItemIcon[] m_ItemReward;
    //按钮：前往、领取、已领取
    public Button m_btnGo;
    public Text m_txtGo;
    public Button m_btnGet;
    public Text m_txtGet;
    public Image m_imgGotted;
    public Text m_txtGotted;

    public GameObject Unit
    {
        get
        {
            return this.gameObject;
        }
    }

    public string Title
    {
        get
        {
            return this.m_txtTitle.text;
        }
        set
        {
            this.m_txtTitle.text = value;
        }
    }
    public string ProgressRate
    {
        get
        {
            return this.m_txtProgressRate.text;
        }
        set
        {
            this.m_txtProgressRate.text = value;
        }
    }

    /// <summary>
    /// Created here so that OnClicEvent always has an object to read. SetClickEvent only fills in
    /// its tag and handler.
    /// </summary>
    private TouchEvent2 m_ClickEvent = new TouchEvent2(); 

    #region Override ScrollViewItem

    protected override void Start()
    {
        OnLoadComplete();
    }      

    /// <summary>
    /// Every lookup is guarded by a null check, so references wired in the inspector win and the
    /// name search only fills gaps.
    /// </summary>
    void OnLoadComplete()
    {
        if (this.m_txtTitle == null)
        {
            this.m_txtTitle = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtTitle");
        }
        if (this.m_txtProgressRate == null)
        {
            this.m_txtProgressRate = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtProgressRate");
        }
        int iCount = this.m_ItemReward.Length;
        for (int i = 0; i < iCount; i++)
        {
            // Builds a two-digit, zero-padded slot name: i = 3 gives "Item03" and i = 12 gives
            // "Item12". From 100 on, the name grows to three digits.
            string strPanelPath = string.Format("Item{0}", i.ToString().PadLeft(2, '0'));
            if (this.m_ItemReward[i].Button == null)
            {
                this.m_ItemReward[i].Button = ComponentUtil.GetComponentInChild<Button>(this.gameObject, strPanelPath);
            }
            if (this.m_ItemReward[i].Self == null)
            {
                // Self is taken from ColorLv's GameObject, so the txtNum, imgIcon, MuitlImage and
                // imgStarLv lookups below search under the colour-level image, not under the
                // button.
                this.m_ItemReward[i].Self = this.m_ItemReward[i].ColorLv.gameObject;
            }
            if (this.m_ItemReward[i].Num == null)
            {
                this.m_ItemReward[i].Num = ComponentUtil.GetComponentInChild<Text>(this.m_ItemReward[i].Self, "txtNum");
            }
            if (this.m_ItemReward[i].Icon == null)
            {
                this.m_ItemReward[i].Icon = ComponentUtil.GetComponentInChild<Image>(this.m_ItemReward[i].Self, "imgIcon");
            }
            if (this.m_ItemReward[i].ColorLv == null)
            {
                this.m_ItemReward[i].ColorLv = this.m_ItemReward[i].Self.GetComponent<Image>();
            }
            if (this.m_ItemReward[i].MuitlImage == null)
            {
                this.m_ItemReward[i].MuitlImage = ComponentUtil.GetComponentInChild<Image>(this.m_ItemReward[i].Self, "MuitlImage");
            }
            if (this.m_ItemReward[i].StarLv == null)
            {
                this.m_ItemReward[i].StarLv = ComponentUtil.GetComponentInChild<Image>(this.m_ItemReward[i].Self, "imgStarLv");
            }
        }

        if (this.m_btnGo == null)
        {
            this.m_btnGo = ComponentUtil.GetComponentInChild<Button>(this.gameObject, "btnGo");
        }
        if (this.m_txtGo == null)
        {
            this.m_txtGo = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtGo");
        }
        if (this.m_btnGet == null)
        {
            this.m_btnGet = ComponentUtil.GetComponentInChild<Button>(this.gameObject, "btnGet");
        }
        if (this.m_txtGet == null)
        {
            this.m_txtGet = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtGet");
        }
        if (this.m_imgGotted == null)
        {
            this.m_imgGotted = ComponentUtil.GetComponentInChild<Image>(this.gameObject, "imgGotted");
        }
        if (this.m_txtGotted == null)
        {
            this.m_txtGotted = ComponentUtil.GetComponentInChild<Text>(this.gameObject, "txtGotted");
        }
    }
    /// <summary>
    /// A null handler is ignored and keeps any earlier tag and handler. Otherwise iReturnKey
    /// becomes the tag that OnClicEvent folds into every report.
    /// </summary>
    public void SetClickEvent(OnClickEvent3 clickEvent,int iReturnKey)
    {
        if (clickEvent == null)
            return;
        m_ClickEvent.TagIndex = iReturnKey;
        m_ClickEvent.OnObjTagIndexClick = clickEvent;
    }
    public void OnClicEvent(int Key)
    {
        if (m_ClickEvent != null && m_ClickEvent.OnObjTagIndexClick != null)
        {
            // Reports TagIndex * 10 + Key. For example, tag 4 with key 2 sends 42, so a key from 0
            // to 9 stays in the last digit and the tag sits in the digits above it.
            m_ClickEvent.OnObjTagIndexClick(this.gameObject, m_ClickEvent.TagIndex * 10 + Key);
        }
    }
    public void OnItemHintClicEvent(int Key)
    {
        // Goes from the event found by ID to its prize by RewardID and then to the reward array.
        // Key indexes the array that GetRewardDataNoSort returns, so slot order must match that
        // array, and a Key past its end throws.
        sActiveEventData m_AactiveEvent = Singleton<CelebrationEventSys>.Inst.GetActiveEventData(ID);
        sPrizeType prizetype = Singleton<GData>.Inst.GetPrize(m_AactiveEvent.RewardID);
        RewardSys.sRewardInfo[] reward = Singleton<RewardSys>.Inst.GetRewardDataNoSort(prizetype.Reward);
        // A warrior reward opens the role panel for that ID. Any other reward shows the item hint.
        if (reward[Key].IsWarrior)
        {
            Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(reward[Key].ID);
        }
        else
        {
            GFunction.ItemHint(reward[Key].ID);
        }
    }
    /// <summary>
    /// Flag 0 shows only the progress text. Flag 1 shows the claim button and the progress text.
    /// Flag 2 shows only the claimed image. The go button is hidden in every case, and a flag above
    /// 2 hides all four widgets.
    /// </summary>
    public void ShowBtn(int Flag)
    {
        //0:进行中1:可领取2:已领取
        this.m_btnGo.gameObject.SetActive(false);
        this.m_btnGet.gameObject.SetActive(Flag == 1);
        this.m_imgGotted.gameObject.SetActive(Flag == 2);
        this.m_txtProgressRate.gameObject.SetActive(Flag < 2);
    }
    /// <summary>
    /// Does nothing with count. This row's content arrives through Title, ProgressRate and ShowBtn
    /// instead.
    /// </summary>
    public void UpdateUnit(int count)
    {

    }
    #endregion
}
