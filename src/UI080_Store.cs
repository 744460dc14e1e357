/*
 * Drives one store window in Unity UGUI. It holds serialized references to two header bars, four
 * upper-middle panels, middle sections, a bottom action bar and secondary tabs, and exposes
 * setters that the active store object calls to fill them. When the window is shown with a page
 * array, UISwitch records the store kind in the StoreSys singleton and fetches the matching IStore
 * component into a per-kind field. It then applies any requested page indices, runs setup, sizes
 * the scroll list and refreshes currency. Page clicks, sold-out text, closing and returning are
 * forwarded to that store object through optional interfaces tested with "is", while Update polls
 * StoreSys timers every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class UI080_Store : BaseUGUI
{
    [Serializable]
    class sNpcTalk
    {
        public Image HeadIcon;
        public Text Talk;
    }

    [Serializable]
    class sCoinGroup
    {
        public GameObject Self;
        public Image CoinIcon;
        public Text ValueText;
    }

    [Serializable]
    class sSoldoutSelectBtn
    {
        public Button Btn;
        public Text BtnName;
    }

    /// <summary>
    /// Bottom action bar: fade-out text, NPC talk, two coin slots, buttons indexed by
    /// eMID04BtnKind, and a selection count.
    /// </summary>
    [Serializable]
    class sMID04
    {
        public GameObject Self;
        public Text FadeOut;
        public sNpcTalk NpcTalk;
        public sCoinGroup[] CoinGroup;
        public sSoldoutSelectBtn[] BtnGroup;
        public Text SelectNum;

        public void SetFadeOut(string nowState)
        {
            FadeOut.text = nowState;
        }

        /// <summary>
        /// The sprite name is "H_" plus the head icon number, so headIcon 12 looks up "H_12"; talk
        /// is a text key resolved through GText.
        /// </summary>
        public void SetNpcTalk(short headIcon, uint talk)
        {
            NpcTalk.HeadIcon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("H_{0}", headIcon));
            NpcTalk.Talk.text = GText.Get(talk);
        }

        /// <summary>
        /// Both slots are shown or hidden first, and only a shown slot gets a new icon, so a hidden
        /// slot keeps its old sprite; CoinGroup needs at least two entries.
        /// </summary>
        public void SetCoinGroup(bool type01, bool type02, ushort icon01, ushort icon02)
        {
            CoinGroup[0].Self.SetActive(type01);
            CoinGroup[1].Self.SetActive(type02);
            if (type01)
            {
                CoinGroup[0].CoinIcon.overrideSprite = GFunction.GetItemIcon(icon01);
            }
            if (type02)
            {
                CoinGroup[1].CoinIcon.overrideSprite = GFunction.GetItemIcon(icon02);
            }
        }

        /// <summary>
        /// Values reach only slots that are active now, so SetCoinGroup must run first to decide
        /// visibility; strings for hidden slots are dropped, while the selection count is always
        /// written.
        /// </summary>
        public void SetCoinValueAndSelect(string type01, string type02, string selectNum)
        {
            if (CoinGroup[0].Self.activeSelf)
            {
                CoinGroup[0].ValueText.text = type01;
            }
            if (CoinGroup[1].Self.activeSelf)
            {
                CoinGroup[1].ValueText.text = type02;
            }
            SelectNum.text = selectNum;
        }

        /// <summary>
        /// The loop runs over BtnGroup.Length, so BtnName must have at least that many keys; any
        /// extra keys are ignored.
        /// </summary>
        public void SetBtnName(uint[] BtnName)
        {
            for (int i = 0; i != BtnGroup.Length; ++i)
            {
                BtnGroup[i].BtnName.text = GText.Get(BtnName[i]);
            }
        }

        /// <summary>
        /// The button is picked by the byte value of the kind; clearing listeners first means a
        /// click runs only the latest callback, and repeated calls never stack handlers.
        /// </summary>
        public void SetBtnFun(StoreSys.eMID04BtnKind Kind, UnityEngine.Events.UnityAction clickFun)
        {
            BtnGroup[GUtil.ToByte(Kind)].Btn.onClick.RemoveAllListeners();
            BtnGroup[GUtil.ToByte(Kind)].Btn.onClick.AddListener(clickFun);
        }

        /// <summary>
        /// Selection None gives the button Game_Color_1 with a Game_Color_21 label; any other
        /// selection sets both to Game_Color_91, the colour the tab methods below give unselected
        /// tabs.
        /// </summary>
        public void SetBtnColor(StoreSys.eMID04BtnKind Kind, BagSys.eSelectionKind kind)
        {
            if (kind == BagSys.eSelectionKind.None)
            {
                BtnGroup[GUtil.ToByte(Kind)].Btn.image.color = GColor.Game_Color_1;
                BtnGroup[GUtil.ToByte(Kind)].BtnName.color = GColor.Game_Color_21;
            }
            else
            {
                BtnGroup[GUtil.ToByte(Kind)].Btn.image.color = GColor.Game_Color_91;
                BtnGroup[GUtil.ToByte(Kind)].BtnName.color = GColor.Game_Color_91;
            }
        }
    }

    [Serializable]
    class sPlayerValue
    {
        public GameObject Self;
        public Image Icon;
        public Text Value;
        public Button Btn;
    }

    /// <summary>
    /// Main tab button: Btn is the tinted image and Hit is the marker shown only on the current
    /// tab.
    /// </summary>
    [Serializable]
    class sMainPage
    {
        public GameObject Self;
        public Image Btn;
        public GameObject Hit;
        public Text Name;
    }

    /// <summary>
    /// Used for both header bars, mTopType01 and mTopType02.
    /// </summary>
    [Serializable]
    class sTopType01                                 // G_TOP1
    {
        /// <summary>
        /// The arrow x is -308 plus the title width plus 20; a title 120 wide puts the arrow at
        /// -168.
        /// </summary>
        const short TitleRectPos = -308;
        const byte Displacement = 20;
        public GameObject Self;
        public GameObject TitleGroup;
        public GameObject MainPageGroup;
        public Text Title;
        public RectTransform TitleRect;
        public RectTransform ArrowRect;
        public sPlayerValue[] Info;
        public sMainPage[] MainPage;

        public void SetTitleActive(bool Flag)
        {
            TitleGroup.SetActive(Flag);
        }

        public void SetTitle(uint title)
        {
            Title.text = GText.Get(title);
            // The rect is sized to the text's preferred width before the arrow is placed, because
            // the next line reads the new sizeDelta.x; in the other order the arrow would follow
            // the previous title.
            TitleRect.sizeDelta = new Vector2(Title.preferredWidth, TitleRect.sizeDelta.y);
            ArrowRect.anchoredPosition = new Vector2(TitleRectPos + TitleRect.sizeDelta.x + Displacement, ArrowRect.anchoredPosition3D.y);
        }

        /// <summary>
        /// Icon ID 0 hides the slot, 1 shows the icon plus a button that opens purchase through
        /// StoreSys, and any other ID shows the icon with the button hidden; IconID must cover
        /// every Info slot.
        /// </summary>
        public void SetInfoIcon(ushort[] IconID)
        {
            for (int i = 0; i != Info.Length; ++i)
            {
                if (IconID[i] != 0)
                {
                    if (IconID[i] == 1)
                    {
                        Info[i].Btn.gameObject.SetActive(true);
                        // Cleared first so repeated calls don't add duplicate purchase handlers.
                        Info[i].Btn.onClick.RemoveAllListeners();
                        Info[i].Btn.onClick.AddListener(() => { Singleton<StoreSys>.Inst.GotoPurchase(); });
                    }
                    else
                    {
                        Info[i].Btn.gameObject.SetActive(false);
                    }
                    Info[i].Self.SetActive(true);
                    Info[i].Icon.overrideSprite = GFunction.GetItemIcon(IconID[i]);
                }
                else
                {
                    Info[i].Self.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Values are written even into hidden slots, so the array must have at least Info.Length
        /// entries.
        /// </summary>
        public void SetInfoValue(uint[] Values)
        {
            for (int i = 0; i != Info.Length; ++i)
            {
                Info[i].Value.text = Values[i].ToString();
            }
        }
    }

    /// <summary>
    /// Upper panel with a progress slider, an action button, info and feedback texts and a
    /// character raw image.
    /// </summary>
    [Serializable]
    public class sMIDTop01                               // G_MIDTOP1
    {
        public GameObject Self;
        public Image SliderFill;
        public Text SliderText;
        public Text SliderTitle;
        public Button Btn;
        public Text BtnName;
        public Text Info;
        public Text Feedback;
        public Text FeedBackTitle;
        public RawImage Character;
    }

    [Serializable]
    public class sMIDTop02                               // G_MIDTOP2
    {
        public GameObject Self;
        public Image HeadIcon;
        public Text Info;

        /// <summary>
        /// Uses the same "H_" sprite naming as the NPC talk in the bottom bar.
        /// </summary>
        public void SeMidInfo(short headIcon, uint info)
        {
            HeadIcon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("H_{0}", headIcon));
            Info.text = GText.Get(info);
        }
    }

    [Serializable]
    public class sMIDTop03                               // G_MIDTOP3
    {
        public GameObject Self;
        public Text Info;
    }

    [Serializable]
    public class sMIDTop04                               // G_MIDTOP4
    {
        public GameObject Self;
        public Text Info;
        public Text Time;
        public Button Btn;
        public Text BtnName;
    }

    [SerializeField]
    private sTopType01 mTopType01;
    /// <summary>
    /// Second header; its main tabs replace those of mTopType01 whenever StoreUIKind is Exchange.
    /// </summary>
    [SerializeField]
    private sTopType01 mTopType02;
    [SerializeField]
    private sMIDTop01 mMidTop01;
    [SerializeField]
    private sMIDTop02 mMidTop02;
    [SerializeField]
    private sMIDTop03 mMidTop03;
    [SerializeField]
    private sMIDTop04 mMidTop04;
    [SerializeField]
    private GameObject mMid01;
    [SerializeField]
    private GameObject mMid02;
    [SerializeField]
    private GameObject mMid03;
    [SerializeField]
    private sMID04 mMid04;
    [SerializeField]
    private GameObject mPageKindObj;
    [SerializeField]
    private GameObject mMidTopGroupObj;
    /// <summary>
    /// Secondary tab buttons, reusing the bag window's sPageKind type.
    /// </summary>
    [SerializeField]
    private UI071_Bag.sPageKind[] mPageKind;

    [SerializeField]
    private InfiniteScrollSys mScrollSysG01;

    /// <summary>
    /// mPageDot has hint dots for secondary tabs and mMainpageDot has dots for main tabs; both are
    /// indexed with a bounds check.
    /// </summary>
    [SerializeField]
    private GameObject[] mPageDot;
    [SerializeField]
    private GameObject[] mMainpageDot;

    /// <summary>
    /// Active store object set by UISwitch; most forwarding methods dereference it, so the window
    /// must be shown with a page array before CloseUI, Return or RefreshCurrencyInfo run.
    /// </summary>
    public IStore SwitchStoreUI;

    /// <summary>
    /// Per-kind fields handed by ref to GFunction.GetUnit when that kind is selected.
    /// </summary>
    private GoldIngotStore mGoldIngotStore;
    private SmithyStore mSmithyStore;
    private GroceryStore mGroceryStore;
    private ComplexStore mComplexStore;
    private ExchangeStore mExchangeStore;
    private MeritStore mMeritStore;
    private MilitantStore mMilitantStore;
    private HonorStore mHonorStore;
    private LegionStore mLegionStore;
    private PortableStore mPortableStore;


    #region // 頁面外現實組設定
    public void SetTopType01TitleActive(bool Flag)
    {
        mTopType01.SetTitleActive(Flag);
    }
    public void SetTopType01Title(uint titleID)
    {
        mTopType01.SetTitle(titleID);
    }
    public void SetTopType01Icon(ushort[] iconID)
    {
        mTopType01.SetInfoIcon(iconID);
    }
    public void SetTopType01Value(uint[] values)
    {
        mTopType01.SetInfoValue(values);
    }

    /// <summary>
    /// An index outside mMainpageDot logs an error and returns with no dot changed.
    /// </summary>
    public void SetTopType01Dot(int Idx, bool Flag)
    {
        GameObject Getobj = null;
        if (!GUtil.CheckIndex(mMainpageDot, Idx, ref Getobj))
        {
            D.error("SetTopType01Dot Out Of Ragne");
            return;
        }
        Getobj.SetActive(Flag);
    }
    public void SetTopType02TitleActive(bool Flag)
    {
        mTopType02.SetTitleActive(Flag);
    }
    public void SetTopType02Title(uint titleID)
    {
        mTopType02.SetTitle(titleID);
    }
    public void SetTopType02Icon(ushort[] iconID)
    {
        mTopType02.SetInfoIcon(iconID);
    }
    public void SetTopType02Value(uint[] values)
    {
        mTopType02.SetInfoValue(values);
    }
    /// <summary>
    /// Forwarded only when the active store implements IStoreMainPage; otherwise the click does
    /// nothing. Obj is passed by reference.
    /// </summary>
    public void MainPageSwitch(GameObject Obj)
    {
        if (SwitchStoreUI is IStoreMainPage)
        {
            (SwitchStoreUI as IStoreMainPage).MainPageSwitch(ref Obj);
        }
    }
    /// <summary>
    /// The header is chosen by StoreUIKind, so it must be set before this runs; a key of 0 hides
    /// that tab, and Name must have an entry for each tab.
    /// </summary>
    public void SetMainPageName(uint[] Name)
    {
        if (Singleton<StoreSys>.Inst.StoreUIKind == StoreSys.eStoreUI.Exchange)
        {
            for (int i = 0; i != mTopType02.MainPage.Length; ++i)
            {
                if (Name[i] != 0)
                {
                    mTopType02.MainPage[i].Btn.gameObject.SetActive(true);
                    mTopType02.MainPage[i].Name.text = GText.Get(Name[i]);
                }
                else
                {
                    mTopType02.MainPage[i].Btn.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i != mTopType01.MainPage.Length; ++i)
            {
                if (Name[i] != 0)
                {
                    mTopType01.MainPage[i].Btn.gameObject.SetActive(true);
                    mTopType01.MainPage[i].Name.text = GText.Get(Name[i]);
                }
                else
                {
                    mTopType01.MainPage[i].Btn.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// The enum becomes an index, every tab is reset to Game_Color_91 with its Hit hidden, then
    /// only that tab is highlighted; page 2 lights tab 2 and dims the rest. The index must be below
    /// MainPage.Length.
    /// </summary>
    public void SetMainPageColor<T>(T NowPage)
    {
        int page = EnumUtil.AutoSelectConverToIdx<T>(NowPage);
        if (Singleton<StoreSys>.Inst.StoreUIKind == StoreSys.eStoreUI.Exchange)
        {
            for (int i = 0; i != mTopType02.MainPage.Length; ++i)
            {
                mTopType02.MainPage[i].Btn.color = GColor.Game_Color_91;
                mTopType02.MainPage[i].Name.color = GColor.Game_Color_91;
                mTopType02.MainPage[i].Hit.SetActive(false);
            }
            mTopType02.MainPage[page].Btn.color = GColor.Game_Color_1;
            mTopType02.MainPage[page].Name.color = GColor.Game_Color_21;
            mTopType02.MainPage[page].Hit.SetActive(true);
        }
        else
        {
            for (int i = 0; i != mTopType01.MainPage.Length; ++i)
            {
                mTopType01.MainPage[i].Btn.color = GColor.Game_Color_91;
                mTopType01.MainPage[i].Name.color = GColor.Game_Color_91;
                mTopType01.MainPage[i].Hit.SetActive(false);
            }
            mTopType01.MainPage[page].Btn.color = GColor.Game_Color_1;
            mTopType01.MainPage[page].Name.color = GColor.Game_Color_21;
            mTopType01.MainPage[page].Hit.SetActive(true);
        }
    }
    #endregion

    #region // 中間現實組設定
    public void SetMidTopGroup(bool Flag)
    {
        mMidTopGroupObj.SetActive(Flag);
    }

    /// <summary>
    /// Shows the group when NowSelectIdx is 0, 1 or 2, and never hides it; at 3 or more the current
    /// state is left as is.
    /// </summary>
    public void ReflashSetMidTopGroup()
    {
        if (Singleton<StoreSys>.Inst.NowSelectIdx < 3)
        {
            SetMidTopGroup(true);
        }
    }

    /// <summary>
    /// Finds the scroll unit named "0" and makes it the group's parent so the group moves with that
    /// unit; setting Transform.parent keeps the world position. If no unit has that name, the group
    /// stays where it is.
    /// </summary>
    private void MoveMidTopGroup()
    {
        var unitSetups = mScrollSysG01.GetComponentsInChildren<IUnitSetup>();
        for (int i = 0; i != unitSetups.Length; ++i)
        {
            if (unitSetups[i].Unit.name == "0")
            {
                mMidTopGroupObj.transform.parent = unitSetups[i].Unit.transform;
                break;
            }
        }
    }

    /// <summary>
    /// A total of 0 becomes 1 so the division can't fail; 5 of 20 fills 0.25, and 3 of 0 shows "3"
    /// and "1" with a fill Unity clamps to 1.
    /// </summary>
    public void SetSliderBarDisPlay(int nowValue, int totalValue)
    {
        totalValue = totalValue == 0 ? 1 : totalValue;
        // Text key 20205 is used as a format string taking the current value and the total.
        mMidTop01.SliderText.text = string.Format(GText.Get(20205), nowValue, totalValue);
        mMidTop01.SliderFill.fillAmount = (float)nowValue / (float)totalValue;
    }

    public void SetMidTop01Info(uint infokey)
    {
        mMidTop01.Info.text = GText.Get(infokey);
    }

    /// <summary>
    /// Listeners are cleared so only the newly given callback runs on click.
    /// </summary>
    public void SetMidTop01Btn(uint Name, UnityEngine.Events.UnityAction clickFun)
    {
        mMidTop01.Btn.onClick.RemoveAllListeners();
        mMidTop01.Btn.onClick.AddListener(clickFun);
        mMidTop01.BtnName.text = GText.Get(Name);
    }

    /// <summary>
    /// The text key is used as a format string into which Value is placed.
    /// </summary>
    public void SetMidTop01FeedBack(uint Name, float Value)
    {
        mMidTop01.Feedback.text = string.Format(GText.Get(Name), Value);
    }

    public void SetMidTop01FeedBackTitle(uint title)
    {
        mMidTop01.FeedBackTitle.text = GText.Get(title);
    }

    public void SetMidTop01SliderTitle(uint title)
    {
        mMidTop01.SliderTitle.text = GText.Get(title);
    }

    public void SetMidTop01Character(string Name)
    {
        // The texture named by Name is loaded into the character raw image through TextureManager.
        TextureManager.Load(Name, mMidTop01.Character, true, null);
    }

    public void SetMidTop02Info(short headIcon, uint info)
    {
        mMidTop02.SeMidInfo(headIcon, info);
    }

    public void SetMidTop03Info(uint infoKey)
    {
        mMidTop03.Info.text = GText.Get(infoKey);
    }

    public void SetMidTop04Info(uint infokey)
    {
        mMidTop04.Info.text = GText.Get(infokey);
    }

    /// <summary>
    /// Unlike SetMidTop01Btn, the label is a ready string, not a text key.
    /// </summary>
    public void SetMidTop04Btn(string Name, UnityEngine.Events.UnityAction clickFun)
    {
        mMidTop04.Btn.onClick.RemoveAllListeners();
        mMidTop04.Btn.onClick.AddListener(clickFun);
        mMidTop04.BtnName.text = Name;
    }

    public void SetMidTop04Time(string timeStr)
    {
        mMidTop04.Time.text = timeStr;
    }
    #endregion

    #region // 下方Group組設定
    public void SetFadeOut(string nowState)
    {
        mMid04.SetFadeOut(nowState);
    }

    public void SetMid04BtnName(uint[] BtnName)
    {
        mMid04.SetBtnName(BtnName);
    }

    public void SetMid04BtnFun(StoreSys.eMID04BtnKind Kind, UnityEngine.Events.UnityAction clickFun)
    {
        mMid04.SetBtnFun(Kind, clickFun);
    }

    public void SetMid04SetBtnColor(StoreSys.eMID04BtnKind Kind, BagSys.eSelectionKind kind)
    {
        mMid04.SetBtnColor(Kind, kind);
    }

    public void SetMid04CoinGroup(bool type01, bool type02, ushort icon01, ushort icon02)
    {
        mMid04.SetCoinGroup(type01, type02, icon01, icon02);
    }

    public void SetMid04CoinValueAndSelect(string type01, string type02, string selectNum)
    {
        mMid04.SetCoinValueAndSelect(type01, type02, selectNum);
    }

    public void SetMid04NpcTalk(short headIcon, uint talk)
    {
        mMid04.SetNpcTalk(headIcon, talk);
    }
    #endregion

    #region // 頁面內現實組設定
    public void SecondaryPageSwitch(GameObject Obj)
    {
        if (SwitchStoreUI is IStoreSecondaryPage)
        {
            (SwitchStoreUI as IStoreSecondaryPage).SecondaryPageSwitch(ref Obj);
        }
    }
    /// <summary>
    /// A key of 0 hides that secondary tab; Name needs at least mPageKind.Length entries.
    /// </summary>
    public void SetPageName(uint[] Name)
    {
        for (int i = 0; i != mPageKind.Length; ++i)
        {
            if (Name[i] != 0)
            {
                mPageKind[i].Btn.gameObject.SetActive(true);
                mPageKind[i].Name.text = GText.Get(Name[i]);
            }
            else
            {
                mPageKind[i].Btn.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Same reset-then-highlight as the main tabs, but with no Hit marker; the index must be inside
    /// mPageKind.
    /// </summary>
    public void SetSecondaryPageColor<T>(T NowPage)
    {
        int page = EnumUtil.AutoSelectConverToIdx<T>(NowPage);
        for (int i = 0; i != mPageKind.Length; ++i)
        {
            mPageKind[i].Btn.image.color = GColor.Game_Color_91;
            mPageKind[i].Name.color = GColor.Game_Color_91;
        }
        mPageKind[page].Btn.image.color = GColor.Game_Color_1;
        mPageKind[page].Name.color = GColor.Game_Color_21;
    }
    /// <summary>
    /// An index outside mPageDot logs an error and leaves every dot unchanged.
    /// </summary>
    public void SetPageHint(int Idx, bool Flag)
    {
        GameObject Getobj = null;
        if (!GUtil.CheckIndex(mPageDot, Idx, ref Getobj))
        {
            D.error("SetPageHint Out of Range");
            return;
        }
        Getobj.SetActive(Flag);
    }
    #endregion

    /// <summary>
    /// Closes the active store, clears the bag's multi-select, and closes the item hint and bag
    /// windows when they are visible.
    /// </summary>
    public void CloseUI()
    {
        SwitchStoreUI.CloseUI();
        Singleton<BagSys>.Inst.ClearMultiSelect();
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.ItemHint))
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.ItemHint, true);
        }
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Bag))
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Bag, true);
        }
    }

    /// <summary>
    /// Like CloseUI, but the bag closes only for Smithy on its Sold page, or Portable on its Sold
    /// page when the last page index isn't the store; other store kinds leave the bag open.
    /// </summary>
    public void Return()
    {
        SwitchStoreUI.Return();
        Singleton<BagSys>.Inst.ClearMultiSelect();
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.ItemHint))
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.ItemHint, true);
        }
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Bag))
        {
            if (SwitchStoreUI is SmithyStore)
            {
                if ((EnumUtil.ToEnum<StoreSys.eSmithyNum>((SwitchStoreUI as IStoreSecondaryPage).SecodaryPageIdx) == StoreSys.eSmithyNum.Sold))
                {
                    MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Bag, true);
                }
            }
            else if (SwitchStoreUI is PortableStore)
            {
                if (EnumUtil.ToEnum<StoreSys.ePortableNum>((SwitchStoreUI as IStoreSecondaryPage).SecodaryPageIdx) == StoreSys.ePortableNum.Sold
                    && MonoSingleton<UGUIManager>.Inst.LastPageIndex() != GUtil.ToInt(EUINum.Store))
                {
                    MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Bag, true);
                }
            }
        }
    }

    /// <summary>
    /// Runs each frame while the window is active, driving StoreSys cooldown, fade-out and store
    /// opening-time processing.
    /// </summary>
    private void Update()
    {
        Singleton<StoreSys>.Inst.ProcessCDTime();
        Singleton<StoreSys>.Inst.ProcessFadeOut();
        Singleton<StoreSys>.Inst.ProcessStoeOpenTime();
    }

    /// <summary>
    /// Jumps to item 0 in a two-per-row list, reloads it, then re-checks the upper-middle group,
    /// which may have been hidden.
    /// </summary>
    public void ScrollRefreshDataToZero()
    {
        mScrollSysG01.MoveToSomeOneForMutil(2, 0);
        mScrollSysG01.RefreshData();
        Singleton<StoreSys>.Inst.UI.ReflashSetMidTopGroup();
    }

    public void ScrollRefreshData()
    {
        mScrollSysG01.RefreshData();
        Singleton<StoreSys>.Inst.UI.ReflashSetMidTopGroup();
    }

    /// <summary>
    /// Unlike the two refresh methods above, this does not re-check the upper-middle group.
    /// </summary>
    public void ScrollMoveToSomeOne(int someOne)
    {
        mScrollSysG01.MoveToSomeOneForMutil(2, someOne);
        mScrollSysG01.RefreshData();
    }

    /// <summary>
    /// Does nothing unless the G_MID1 section is active. Cells are laid two per row: Exchange uses
    /// its item count + 2, Merit, Militant and Honor use StoreList.Count, and other stores use
    /// StoreList.Count + 2, so 10 grocery items make 12 cells.
    /// </summary>
    public void SetScroll()
    {
        if (!mMid01.activeSelf) return;
        if (Singleton<StoreSys>.Inst.StoreUIKind == StoreSys.eStoreUI.Exchange)
        {
            mScrollSysG01.OneRowMuitItemExpand(2, Singleton<StoreSys>.Inst.ExchangeItemList.Count + 2);
            ScrollRefreshDataToZero();
        }
        else if (Singleton<StoreSys>.Inst.PreviewFlag)
        {
            if (Singleton<StoreSys>.Inst.StoreUIKind == StoreSys.eStoreUI.Merit
                || Singleton<StoreSys>.Inst.StoreUIKind == StoreSys.eStoreUI.Militant
                || Singleton<StoreSys>.Inst.StoreUIKind == StoreSys.eStoreUI.Honor)
            {
                mScrollSysG01.OneRowMuitItemExpand(2, Singleton<StoreSys>.Inst.StoreList.Count);
            }
            else
            {
                mScrollSysG01.OneRowMuitItemExpand(2, Singleton<StoreSys>.Inst.StoreList.Count + 2);
            }
            // In preview mode the list jumps to the preview item, and the upper-middle group is
            // shown when that index is below 6.
            ScrollMoveToSomeOne(Singleton<StoreSys>.Inst.PreviewIdx);
            if (Singleton<StoreSys>.Inst.PreviewIdx < 6)
            {
                Singleton<StoreSys>.Inst.UI.SetMidTopGroup(true);
            }
            // Cleared so the preview jump happens once; the next call resets the list to the top.
            Singleton<StoreSys>.Inst.PreviewFlag = false;
        }
        else
        {
            if (Singleton<StoreSys>.Inst.StoreUIKind == StoreSys.eStoreUI.Merit
                || Singleton<StoreSys>.Inst.StoreUIKind == StoreSys.eStoreUI.Militant
                || Singleton<StoreSys>.Inst.StoreUIKind == StoreSys.eStoreUI.Honor)
            {
                mScrollSysG01.OneRowMuitItemExpand(2, Singleton<StoreSys>.Inst.StoreList.Count);
            }
            else
            {
                mScrollSysG01.OneRowMuitItemExpand(2, Singleton<StoreSys>.Inst.StoreList.Count + 2);
            }
            ScrollRefreshDataToZero();
        }        
    }

    /// <summary>
    /// Currency is always refreshed; sold-out state is refreshed only for stores that implement
    /// IStoreSoldOut.
    /// </summary>
    public void RefreshCurrencyInfo()
    {
        SwitchStoreUI.RefreshCurrencyInfo();
        if (SwitchStoreUI is IStoreSoldOut)
        {
            (SwitchStoreUI as IStoreSoldOut).RefreshSoldOut();
        }
    }

    public void SetSoldOutText()
    {
        if (SwitchStoreUI is IStoreSoldOut)
        {
            (SwitchStoreUI as IStoreSoldOut).SetSoldOutText();
        }
    }

    public void ShowGetSoldOutText()
    {
        if (SwitchStoreUI is IStoreSoldOut)
        {
            (SwitchStoreUI as IStoreSoldOut).ShowGetSoldOutText();
        }
    }

    /// <summary>
    /// Every section is set from its own flag in the group mask, so any section whose flag is
    /// missing is hidden.
    /// </summary>
    public void SetUIGroup(StoreSys.eStoreGroup storeGroup)
    {
        mTopType01.Self.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_TOP1));
        mTopType01.TitleGroup.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_TOP1_TITLE));
        mTopType01.MainPageGroup.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_TOP1_MAIN_PAGE));
        mTopType02.Self.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_TOP2));
        mMidTop01.Self.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_MIDTOP1));
        mMidTop02.Self.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_MIDTOP2));
        mMidTop03.Self.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_MIDTOP3));
        mMidTop04.Self.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_MIDTOP4));
        mMid01.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_MID1));
        mMid02.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_MID2));
        mMid03.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_MID3));
        mMid04.Self.SetActive(storeGroup.Have(StoreSys.eStoreGroup.G_MID4));
        mPageKindObj.SetActive(storeGroup.Have(StoreSys.eStoreGroup.Page));
    }

    #region // UI開啟初始化設定
    /// <summary>
    /// pageAy[0] gives the store kind; unless previewing, [1] and [2] set StoreNum and StoreKind. A
    /// fourth entry that is nonzero and not int.MaxValue sets AssignFlag, then [4] is cast to byte
    /// as the main page and [5] maps to the secondary page; {kind, 3, 1, 1, 2, 4} opens main page
    /// 2.
    /// </summary>
    private void UISwitch(int[] pageAy)
    {
        Singleton<StoreSys>.Inst.StoreUIKind = pageAy[0].ToEnum<StoreSys.eStoreUI>();
        switch (Singleton<StoreSys>.Inst.StoreUIKind)
        {
            case StoreSys.eStoreUI.GoldIngot:       
                SwitchStoreUI = GFunction.GetUnit<GoldIngotStore>(ref mGoldIngotStore); break;
            case StoreSys.eStoreUI.Smithy:          
                SwitchStoreUI = GFunction.GetUnit<SmithyStore>(ref mSmithyStore); break;
            case StoreSys.eStoreUI.Grocery:         
                SwitchStoreUI = GFunction.GetUnit<GroceryStore>(ref mGroceryStore); break;                                                       
            case StoreSys.eStoreUI.ComplexStore:
                SwitchStoreUI = GFunction.GetUnit<ComplexStore>(ref mComplexStore); break;                                                       
            case StoreSys.eStoreUI.Exchange:
                SwitchStoreUI = GFunction.GetUnit<ExchangeStore>(ref mExchangeStore); break;                                                        
            case StoreSys.eStoreUI.Merit:
                SwitchStoreUI = GFunction.GetUnit<MeritStore>(ref mMeritStore); break;                                                           
            case StoreSys.eStoreUI.Militant:
                SwitchStoreUI = GFunction.GetUnit<MilitantStore>(ref mMilitantStore); break;                                                        
            case StoreSys.eStoreUI.Honor:
                SwitchStoreUI = GFunction.GetUnit<HonorStore>(ref mHonorStore); break;                                                        
            case StoreSys.eStoreUI.Legion:
                SwitchStoreUI = GFunction.GetUnit<LegionStore>(ref mLegionStore); break;                                                         
            case StoreSys.eStoreUI.Portable:
                SwitchStoreUI = GFunction.GetUnit<PortableStore>(ref mPortableStore); break;                                                         
        }
        // In preview mode every entry after the first is ignored and StoreSys keeps its current
        // values.
        if (!Singleton<StoreSys>.Inst.PreviewFlag)
        {
            Singleton<StoreSys>.Inst.StoreNum = pageAy[1];
            Singleton<StoreSys>.Inst.StoreKind = pageAy[2];
            if (pageAy.Length > 3 && Convert.ToBoolean(pageAy[3]) && pageAy[3] != int.MaxValue)
            {
                Singleton<StoreSys>.Inst.AssignFlag = Convert.ToBoolean(pageAy[3]);
                if (SwitchStoreUI is IStoreMainPage)
                {
                    (SwitchStoreUI as IStoreMainPage).MainPageIdx = (byte)pageAy[4];
                }
                if (SwitchStoreUI is IStoreSecondaryPage)
                {
                    (SwitchStoreUI as IStoreSecondaryPage).SecodaryPageIdx =
                        Singleton<StoreSys>.Inst.GetSecodaryPageIdx(pageAy[5]);
                }
            }
        }
        // Setup runs before the list is sized and before currency is refreshed.
        SwitchStoreSetup();
        SetScroll();
        RefreshCurrencyInfo();
    }

    /// <summary>
    /// InitData runs before the secondary tab names, then the main tab names, are filled.
    /// </summary>
    private void SwitchStoreSetup()
    {
        SwitchStoreUI.InitData();
        if (SwitchStoreUI is IStoreSecondaryPage)
        {
            (SwitchStoreUI as IStoreSecondaryPage).SetSecondaryPageName();
        }
        if (SwitchStoreUI is IStoreMainPage)
        {
            (SwitchStoreUI as IStoreMainPage).SetMainPageName();
        }
    }

    /// <summary>
    /// The scroll system is initialised first, since MoveMidTopGroup searches the list's children
    /// for its unit "0".
    /// </summary>
    protected override void OnLoadComplete()
    {
        mScrollSysG01.Init();
        MoveMidTopGroup();
    }

    /// <summary>
    /// Hiding the store also closes the bag window if it is visible.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (!isShow
            && MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Bag))
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.Bag, true);
        }
    }

    protected override void OnShow(int[] pageAy)
    {
        UISwitch(pageAy);
    }

    public override string ResName { get { return name; } }

    #endregion // UI開啟初始化設定
}
