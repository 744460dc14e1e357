/*
 * Drives the auction screen's widgets for whichever mode object is held in SwitchUI. OnShow turns
 * the first page number into an eAuction value. UISwitch then picks the fair or launch mode object
 * and calls its InitUI. That object calls back into the public setters here to toggle panels,
 * colour tabs and buttons, bind click actions and refresh the three scroll lists chosen by
 * eScrollSysKind. Top-page clicks are forwarded to SwitchUI, and pop-up page clicks only when it
 * implements IAuctionLaunch. GotoMidasTouch sets AuctionSys.NotRefreshLeftScroll and Close clears
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Debug = UnityEngine.Debug;
using MyIails;

public class UI074_Auction : BaseUGUI {

    #region Val             

    /// <summary>
    /// One top tab: button image, label and hint object, recoloured and toggled together by
    /// SetTopPageKind.
    /// </summary>
    [Serializable]
    struct sTopPageKind
    {
        public Image Btn;

        public Text HinText;

        public GameObject Hint;

        public sTopPageKind(bool Flag)
        {
            Btn = null;

            HinText = null;

            Hint = null;
        }
    }

    /// <summary>
    /// Header block holding the money label and the top tab entries.
    /// </summary>
    [Serializable]
    struct sTop01
    {
        public Text Money;

        public sTopPageKind[] TopPageKind;

        public sTop01(bool Flag)
        {
            Money = null;

            TopPageKind = null;
        }

        /// <summary>
        /// Shows GPlayerData.Money as plain integer text, so Money must be assigned in the
        /// inspector before this runs.
        /// </summary>
        public void SetMoney() { Money.text = Singleton<GPlayerData>.Inst.Money.ToString(); }
    }

    [SerializeField]
    private sTop01 mTop01;

    [SerializeField]
    private GameObject mLeft01, mLeft02;

    [Serializable]
    struct sPageKind
    {
        public Button Btn;

        public Text Name;

        public sPageKind(bool Flag)
        {
            Btn = null;

            Name = null;
        }
    }

    /// <summary>
    /// Pop-up group for launching an item: price input, launch button, empty-state object and the
    /// secondary page tabs filled by SetPageName and SetSecondaryPageColor.
    /// </summary>
    [Serializable]
    struct sPopGroup
    {
        public GameObject Self, ItemEmpty;

        public InputField LaunchPrice;

        public Button LaunchBtn;

        public sPageKind[] PageKind;

        public sPopGroup(bool Flag)
        {
            Self = null;

            ItemEmpty = null;

            LaunchPrice = null;

            LaunchBtn = null;

            PageKind = null;
        }
    }

    [SerializeField]
    private sPopGroup mPopGroup;

    [Serializable]
    struct sMid01
    {
        public GameObject DragContent, ItemEmpty;

        public sMid01(bool Flag)
        {
            DragContent = null;

            ItemEmpty = null;
        }
    }

    [SerializeField]
    private sMid01 mMid01;

    /// <summary>
    /// Bottom bar for searching and buying; SetUIGroup shows Self only when the G_Down01 flag is
    /// present.
    /// </summary>
    [Serializable]
    struct sDown01
    {
        public GameObject Self;

        public Button Search, Buy;

        public InputField SearchInput;

        
        public sDown01(bool Flag)
        {
            Self = null;

            Search = null;

            Buy = null;

            SearchInput = null;
        }
    }

    [SerializeField]
    private sDown01 mDown01;
    /// <summary>
    /// Bottom bar for launching; SetDown02PriceText fills LaunchCount and SetUIGroup toggles Self
    /// by the G_Down02 flag.
    /// </summary>
    [Serializable]
    struct sDown02
    {
        public GameObject Self;

        public Button Launch;

        public Text LaunchCount;

        public sDown02(bool Flag)
        {
            Self = null;

            Launch = null;

            LaunchCount = null;
        }
    }

    [SerializeField]
    private sDown02 mDown02;




    /// <summary>
    /// The three scroll lists are reached by eScrollSysKind in the Scroll* dispatchers, and each is
    /// initialised in OnLoadComplete.
    /// </summary>
    [SerializeField]
    private InfiniteScrollSys mLeftKindScroll;

    public InfiniteScrollSys GetLeftKindScroll { get { return mLeftKindScroll; } }

    [SerializeField]
    private InfiniteScrollSys mMidScroll;

    [SerializeField]
    private InfiniteScrollSys mLaunchScroll;

    [SerializeField]
    private RawImage mHintImage;

    [SerializeField]
    private Text mInfoText;

    #endregion

    #region Action

    /// <summary>
    /// Current mode object, assigned in UISwitch; TopPageSwitch, PageSwitch and Close call into
    /// whichever mode it holds.
    /// </summary>
    public IAuction SwitchUI;

    /// <summary>
    /// Per-mode objects kept on this component and passed by ref to GFunction.GetUnit in UISwitch.
    /// </summary>
    private AuctionFair mAuctionFair;

    private AuctionLaunch mAuctionLaunch;

    public void SetPlayerMoney()
    {
        mTop01.SetMoney();
    }

    /// <summary>
    /// Gives every top tab the Game_Color_91 look with its hint hidden, then gives only pageIdx the
    /// Game_Color_1 look and its hint. pageIdx must be a valid index, e.g. pageIdx 1 among three
    /// tabs leaves tabs 0 and 2 dimmed.
    /// </summary>
    public void SetTopPageKind( int pageIdx )
    {
        for (int i = 0; i < mTop01.TopPageKind.Length; i++)
        {
            mTop01.TopPageKind[i].Btn.color = GColor.Game_Color_91;
            mTop01.TopPageKind[i].HinText.color = GColor.Game_Color_91;
            mTop01.TopPageKind[i].Hint.SetActive(false);
        }

        mTop01.TopPageKind[pageIdx].Btn.color = GColor.Game_Color_1;
        mTop01.TopPageKind[pageIdx].HinText.color = GColor.Game_Color_1;
        mTop01.TopPageKind[pageIdx].Hint.SetActive(true);
    }

    /// <summary>
    /// Obj is a local copy, so passing it by ref hands the mode object the clicked tab object.
    /// </summary>
    public void TopPageSwitch(GameObject Obj) { SwitchUI.TopPageSwitch(ref Obj); }

    /// <summary>
    /// The flag is set before the other UI opens, so it is already true while that UI is up; Close
    /// sets it back to false.
    /// </summary>
    public void GotoMidasTouch()
    {
        Singleton<AuctionSys>.Inst.NotRefreshLeftScroll = true;
        Singleton<MidasTouchSys>.Inst.OpenUI();
    }

    public void SetRawImage()
    {
        TextureManager.Load("T_007", mHintImage);
    }

    public void SetInfoText()
    {
        mInfoText.text = GText.Get(20480);
    }

    public void SetLeftDrag01(bool Flag)
    {
        mLeft01.SetActive(Flag);
    }

    public void SetLeftText02(bool Flag)
    {
        mLeft02.SetActive(Flag);
    }

    public void SetMidDrag01(bool Flag)
    {
        mMid01.DragContent.SetActive(Flag);
    }

    public void SetMidText02(bool Flag)
    {
        mMid01.ItemEmpty.SetActive(Flag);
    }

    /// <summary>
    /// Runtime listeners are cleared before action is added, so repeated calls leave one listener
    /// from these setters instead of stacking them. The search, launch and remove-item setters
    /// follow the same pattern.
    /// </summary>
    public void SetDown01BuyBtn(UnityEngine.Events.UnityAction action)
    {
        mDown01.Buy.onClick.RemoveAllListeners();

        mDown01.Buy.onClick.AddListener(action);
    }

    /// <summary>
    /// Sets interactable and mirrors it in colour through SetButtonActivity, so the button looks
    /// active only while it can be clicked.
    /// </summary>
    public void SetDown01BuyBtnInteractable(bool Flag)
    {
        mDown01.Buy.interactable = Flag;

        SetButtonActivity(ref mDown01.Buy, Flag);
    }

    public void SetDown01SearchBtn(UnityEngine.Events.UnityAction action)
    {
        mDown01.Search.onClick.RemoveAllListeners();

        mDown01.Search.onClick.AddListener(action);
    }

    public void SetDown01SearchBtnInteractable(bool Flag)
    {
        mDown01.Search.interactable = Flag;

        SetButtonActivity(ref mDown01.Search, Flag);
    }

    public string GetDown01SearchText() { return mDown01.SearchInput.text; }

    public void SetDown01SearchText(string Text)
    {
        mDown01.SearchInput.text = Text;
    }

    public void SetDown02RemoveItemBtn(UnityEngine.Events.UnityAction action)
    {
        mDown02.Launch.onClick.RemoveAllListeners();

        mDown02.Launch.onClick.AddListener(action);
    }

    public void SetDown02RemoveItemBtnInteractable(bool Flag)
    {
        mDown02.Launch.interactable = Flag;

        SetButtonActivity(ref mDown02.Launch, Flag);
    }

    /// <summary>
    /// Now and Max are passed as format arguments 0 and 1 to the text template, e.g. Now 3 and Max
    /// 10.
    /// </summary>
    public void SetDown02PriceText( int Now, int Max )
    {
        mDown02.LaunchCount.text = string.Format(GText.Get(20485), Now, Max);
    }

    void PopGroupClose()
    {
        if (mPopGroup.Self.activeSelf)
        {
            mPopGroup.Self.SetActive(false);
        }
    }

    // 開啟購買商品介面
    public void SetPopGroup(bool Flag) { mPopGroup.Self.SetActive(Flag); }

    public string GetPopLaunchPriceText() { return mPopGroup.LaunchPrice.text; }

    public void SetPopLaunchPriceText( string Text )
    {
        mPopGroup.LaunchPrice.text = Text;
    }   

    public void SetPopItemEmpty(bool Flag) { mPopGroup.ItemEmpty.SetActive(Flag); }

    public void SetLaunchBtn(UnityEngine.Events.UnityAction action)
    {
        mPopGroup.LaunchBtn.onClick.RemoveAllListeners();

        mPopGroup.LaunchBtn.onClick.AddListener(action);
    }

    public void SetLaunchBtnInteractable(bool Flag)
    {
        mPopGroup.LaunchBtn.interactable = Flag;

        SetButtonActivity(ref mPopGroup.LaunchBtn, Flag);
    }

    /// <summary>
    /// Forwards only when the current mode implements IAuctionLaunch; in any other mode the click
    /// does nothing.
    /// </summary>
    public void PageSwitch(GameObject Obj)
    {
        if (SwitchUI is IAuctionLaunch)
        {
            (SwitchUI as IAuctionLaunch).PageSwitch(ref Obj);
        }
    }

    /// <summary>
    /// EnumUtil turns the enum value NowPage into a tab index. All secondary tabs are dimmed, then
    /// only that tab is highlighted: its button gets Game_Color_1 and its label Game_Color_21. The
    /// index must fall within PageKind.
    /// </summary>
    public void SetSecondaryPageColor<T>(T NowPage)
    {
        int idx = EnumUtil.AutoSelectConverToIdx<T>(NowPage);

        for (int i = 0; i < mPopGroup.PageKind.Length; i++)
        {
            mPopGroup.PageKind[i].Btn.image.color = GColor.Game_Color_91;

            mPopGroup.PageKind[i].Name.color = GColor.Game_Color_91;
        }

        mPopGroup.PageKind[idx].Btn.image.color = GColor.Game_Color_1;

        mPopGroup.PageKind[idx].Name.color = GColor.Game_Color_21;
    }

    /// <summary>
    /// Name is read in step with PageKind and needs at least as many entries. A zero text id hides
    /// that tab's button and any other id shows it with that label, e.g. {a, 0, b} shows tabs 0 and
    /// 2 only.
    /// </summary>
    public void SetPageName(uint[] Name)
    {
        for (int i = 0; i < mPopGroup.PageKind.Length; i++)
        {
            if (Name[i] != 0)
            {
                mPopGroup.PageKind[i].Btn.gameObject.SetActive(true);

                mPopGroup.PageKind[i].Name.text = GText.Get(Name[i]);
            }
            else
            {
                mPopGroup.PageKind[i].Btn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each dispatcher maps eScrollSysKind to one of the three serialized lists; a kind without a
    /// case does nothing.
    /// </summary>
    public void ScrollRefreshDataToZero( AuctionSys.eScrollSysKind Kind )
    {
        switch (Kind)
        {
            case AuctionSys.eScrollSysKind.LeftKindScroll        : ScrollRefreshDataToZero(ref mLeftKindScroll); break;

            case AuctionSys.eScrollSysKind.MidScroll             : ScrollRefreshDataToZero( ref mMidScroll ); break;

            case AuctionSys.eScrollSysKind.LaunchScroll          : ScrollRefreshDataToZero( ref mLaunchScroll ); break;
        }
    }

    public void ScrollRefreshData( AuctionSys.eScrollSysKind Kind )
    {
        switch (Kind)
        {
            case AuctionSys.eScrollSysKind.LeftKindScroll        : ScrollRefreshData(ref mLeftKindScroll); break;

            case AuctionSys.eScrollSysKind.MidScroll             : ScrollRefreshData( ref mMidScroll ); break;

            case AuctionSys.eScrollSysKind.LaunchScroll          : ScrollRefreshData( ref mLaunchScroll ); break;
        }
    }

    public void ScrollMoveToSomeOne( int someOne, AuctionSys.eScrollSysKind Kind )
    {
        switch (Kind)
        {
            case AuctionSys.eScrollSysKind.LeftKindScroll        : ScrollMoveToSomeOne(someOne, ref mLeftKindScroll); break;

            case AuctionSys.eScrollSysKind.MidScroll             : ScrollMoveToSomeOne(someOne, ref mMidScroll); break;

            case AuctionSys.eScrollSysKind.LaunchScroll          : ScrollMoveToSomeOne(someOne, ref mLaunchScroll); break;
        }
    }

    public void ScrollExpand(int Num, AuctionSys.eScrollSysKind Kind )
    {
        switch (Kind)
        {
            case AuctionSys.eScrollSysKind.LeftKindScroll        : ScrollExpand(Num, ref mLeftKindScroll); break;

            case AuctionSys.eScrollSysKind.MidScroll             : ScrollExpand(Num, ref mMidScroll); break;

            case AuctionSys.eScrollSysKind.LaunchScroll          : ScrollExpand(Num, ref mLaunchScroll); break;
        }
    }

    /// <summary>
    /// Moving to item 0 happens before RefreshData so the redraw starts from the top of the list.
    /// </summary>
    private void ScrollRefreshDataToZero( ref InfiniteScrollSys scrollSys )
    {
        // .. 按一個鍵，滑動條的位移地方設置為0
        scrollSys.MoveToSomeOneForOneUnit(0);

        // .. 刷新滑動條
        scrollSys.RefreshData();
    }

    private void ScrollRefreshData( ref InfiniteScrollSys scrollSys)
    {
        scrollSys.RefreshData();
    }

    /// <summary>
    /// Positions the list on item someOne first, so the refresh draws around that item.
    /// </summary>
    private void ScrollMoveToSomeOne( int someOne, ref InfiniteScrollSys scrollSys )
    {
        scrollSys.MoveToSomeOneForOneUnit(someOne);

        scrollSys.RefreshData();
    }

    /// <summary>
    /// CommonExpand sets the item count first, so the refresh covers Num items.
    /// </summary>
    private void ScrollExpand(int Num, ref InfiniteScrollSys scrollSys )
    {
        scrollSys.CommonExpand(Num);

        scrollSys.RefreshData();
    }

    /// <summary>
    /// eAuctionGroup is used as a set of flags. Each of the five panels is active exactly when its
    /// flag is in auctionGroup, so panels missing from the value are hidden.
    /// </summary>
    public void SetUIGroup( AuctionSys.eAuctionGroup auctionGroup )
    {
        mLeft01.SetActive(auctionGroup.Have(AuctionSys.eAuctionGroup.G_Left01));

        mLeft02.SetActive( auctionGroup.Have( AuctionSys.eAuctionGroup.G_Left02 ) );

        mDown01.Self.SetActive(auctionGroup.Have(AuctionSys.eAuctionGroup.G_Down01));

        mDown02.Self.SetActive(auctionGroup.Have(AuctionSys.eAuctionGroup.G_Down02));

        mPopGroup.Self.SetActive(auctionGroup.Have(AuctionSys.eAuctionGroup.G_Pop01));
    }

    /// <summary>
    /// Btn must have a Text among its children. Both the image and that label get Game_Color_1 when
    /// Flag is true and Game_Color_91 when it is false.
    /// </summary>
    private void SetButtonActivity(ref Button Btn, bool Flag)
    {
        if (Flag)
        {
            Btn.image.color = GColor.Game_Color_1;

            Btn.GetComponentInChildren<Text>().color = GColor.Game_Color_1;
        }
        else
        {
            Btn.image.color = GColor.Game_Color_91;

            Btn.GetComponentInChildren<Text>().color = GColor.Game_Color_91;
        }
    }


    /// <summary>
    /// The mode closes the UI first, then NotRefreshLeftScroll, set by GotoMidasTouch, is cleared.
    /// </summary>
    public void Close()
    {
        SwitchUI.CloseUI();

        Singleton<AuctionSys>.Inst.NotRefreshLeftScroll = false;
    }

    /// <summary>
    /// All three scroll lists are initialised once the UI resource has loaded, before any Scroll*
    /// call refreshes them.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mLeftKindScroll.Init();

        mMidScroll.Init();

        mLaunchScroll.Init();
    }

    /// <summary>
    /// Picks the mode object for Kind and initialises it; only the Launch mode also loads the hint
    /// image and info text. A Kind with no case leaves SwitchUI as it was before InitUI is called.
    /// </summary>
    public void UISwitch(AuctionSys.eAuction Kind)
    {
        switch (Kind)
        {
            // .. 交易所
            case AuctionSys.eAuction.Fair: SwitchUI = GFunction.GetUnit<AuctionFair>(ref mAuctionFair); break;

                // .. 寄賣
            case AuctionSys.eAuction.Launch: SwitchUI = GFunction.GetUnit<AuctionLaunch>(ref mAuctionLaunch); SetRawImage(); SetInfoText(); break;
        }

        SwitchUI.InitUI();
    }

    /// <summary>
    /// Only the first entry of pageAy is read, converted to eAuction.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        UISwitch(pageAy[0].ToEnum<AuctionSys.eAuction>());
    }

    /// <summary>
    /// The resource name is the name of the object this component sits on.
    /// </summary>
    public override string ResName
    {
        get
        {
            return base.name;
        }
    }

    #endregion
}
