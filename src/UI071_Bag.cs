/*
 * Drives a bag window: a left pane that shows the selected item's details, and a right pane with a
 * scrolling item grid, page tabs, an animated equipment filter list and an equipment growth panel.
 * OnShow reads the bag kind from pageAy[0], lays out the right pane and stores one handler object
 * in SwitchBagUI. Display, refresh, paging and close calls are then passed to that handler through
 * interface casts. The item list and the current selection live in the BagSys singleton; the
 * filter buttons replace that list, then redisplay entry 0 and scroll back to the top. sMainInfo
 * fills the detail pane in a fixed order: content and sizes first, then positions that read those
 * sizes, then the scroll content height.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

#region 按键
/// <summary>
/// Bag window component. Its serialized fields are wired in the scene, and its public methods are
/// called by the SwitchBagUI handler and by button events.
/// </summary>
public class UI071_Bag : BaseUGUI
{
    #region 按键

    #region 按键-左边界面

    #region 左边界面>>>按键宣告>>>按等级区分
    #region ※_一阶↓
    #endregion
    #region ※_二阶↓
    #endregion
    #region ※_三阶↓
    #endregion
    #region ※_四阶↓
    #endregion
    #region ※_五阶↓
    /// <summary>
    /// Detail pane for the selected item; its setters are called separately, and SetMainInfo builds
    /// the scrolling description part.
    /// </summary>
    [SerializeField]
    public sMainInfo mMainInfo = new sMainInfo ();
    /// <summary>
    /// Page tab buttons. SetPageName reads the first 7 entries, and SetPageBtnColor uses the page
    /// value as an index here.
    /// </summary>
    [SerializeField]
    public sPageKind[] mPageKind;
    /// <summary>
    /// Filter buttons. SetEquipName indexes one entry for each mEquipName ID (8), and ExpandMove
    /// leaves entry 0 in place while it slides the others.
    /// </summary>
    [SerializeField]
    public sFilterBtn[] mFilterBtn;
    #region ☆_六阶↓
    #endregion
    #endregion
    #endregion
    #region 左边界面>>>按键宣告>>>按元件区分
    #region ★_物品
    [SerializeField]
    private InfiniteScrollSys mScrollSys;
    [SerializeField]
    private Text mBagNum;
    #endregion
    #region ★_介面
    [SerializeField]
    private Image mBG;
    [SerializeField]
    private GameObject mCloseBtn;
    [SerializeField]
    private GameObject mFilterListObj;
    [SerializeField]
    private GameObject mNoObjHint;
    [SerializeField]
    private GameObject mContents;
    [SerializeField]
    private GameObject mPageObj;
    [SerializeField]
    private GameObject mTitleObj;
    [SerializeField]
    private GameObject mLeftPlane;
    [SerializeField]
    private RectTransform mRightPlane;
    [SerializeField]
    private RectTransform mRightBG;
    [SerializeField]
    private RectTransform mPage;
    [SerializeField]
    private GameObject mMask;
    [SerializeField]
    private GameObject mDot;
    [SerializeField]
    private GameObject mSellBtn;
    [SerializeField]
    private GameObject mEquipGrow;
    [SerializeField]
    private EquipGrowShow mEquipGrowGroup;
    [SerializeField]
    private EquipGrowShow mEquipOpenLightGroup;
    [SerializeField]
    private EquipGrowShow mEquipEvolutionGroup;
    [SerializeField]
    private GameObject mMainInfoLeftBtnDot;
    [SerializeField]
    private GameObject mEquipEvolutionBtnDot;
    #endregion
    #region ★_按鈕

    /// <summary>
    /// Groups the detail-pane widgets and lays out the description, fate-warrior and source blocks
    /// inside one ScrollRect, stacking them from the top.
    /// </summary>
    [System.Serializable]
    public class sMainInfo
    {

        public Button LeftBtn;
        public Button RightBtn;
        public Button DetailedBtn;

        public Text LeftBtnText;
        public Text RightBtnText;
        public Text MixNum;       
        public Text Name;
        public Text Kind;
        public Text Num;
        public Text LimitLv;
        public Text IsAuciton;
        public Text WeaponKindText;
        public Text Rank;

        public GameObject WeaponKindObj;
        public Image WeaponKindColor;
        public Image Icon;
        public Image ColorLv;
        public Image StarLv;

        public ImageAnimation EffectAnimation;

        public RectTransform RectContent;
        public ScrollRect ScrollRect;

        /// <summary>
        /// Three text blocks stacked in index order. Index 1 is always hidden by SetTraninText, and
        /// index 0 gets no extra gap when positioned.
        /// </summary>
        public sCommonInfo[] MainInfo = new sCommonInfo[3];
        public sFateWarriorInfo FateWarriorInfo;
        public sSourceInfo SourceInfo;

        /// <summary>
        /// Order matters here. The Set*Text calls set each block's active state and sizeDelta, the
        /// position methods read those values, and the content length and drag check read the
        /// result. Fate warriors must be positioned before the source block, because the source
        /// block is placed below them. warriorCount is filled by SetFateWarrior and reused by the
        /// later layout steps.
        /// </summary>
        public void SetMainInfo(ItemInfo info)
        {
            byte warriorCount = 0;

            SetInfoText(info);
            SetTraninText(info);
            SetDescriptionText(info);
            SetFateWarrior(ref warriorCount, info);
            SetSourceText(info);

            SetInfoTextPosition();
            SetFateWarriorTextPosition();
            SetSourceTextPosition(warriorCount);
            SetSrcollContentLength(warriorCount);

            SetStarLv(info);
            SetRank(info);
            SetDragMove();
            ItemIconManager.SetEffectAnimation(info, EffectAnimation);
        }

        /// <summary>
        /// Shows the rank label only when the item type's Feature.Kind is non-zero, and turns that
        /// kind into a text ID through GetRankIdx.
        /// </summary>
        public void SetRank(ItemInfo info)
        {
            sItemType itemType = Singleton<GData>.Inst.GetItemType(info.ID);

            if(itemType.Feature.Kind != 0)
            {
                Rank.gameObject.SetActive(true);
                Rank.text = GText.Get(GFunction.GetRankIdx(itemType.Feature.Kind));
            }
            else
            {
                Rank.gameObject.SetActive(false);
            }      
        }

        /// <summary>
        /// Fragments whose first base value has Kind 1 take their star count from the warrior given
        /// by UpBound: warrior rarity + 1, so rarity 2 gives star icon 3. Weapon and equipment
        /// kinds with Rank above 0 use the item's own Rank. Everything else hides the star.
        /// </summary>
        public void SetStarLv(ItemInfo info)
        {
            sItemType itemType = Singleton<GData>.Inst.GetItemType(info.ID);

            if (itemType.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.Fragment_116) && itemType.BaseValueAy[0].Kind == 1)
            {
                StarLv.gameObject.SetActive(true);
                StarLv.overrideSprite = GFunction.GetRankStarIcon(System.Convert.ToByte(Singleton<GData>.Inst.GetWarriorData(itemType.BaseValueAy[0].UpBound).Rarity + 1));
            }
            else if (Singleton<ItemSys>.Inst.CheckKindRange(itemType.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) && info.Rank > 0)
            {
                StarLv.gameObject.SetActive(true);
                StarLv.overrideSprite = GFunction.GetRankStarIcon(info.Rank);
            }
            else
            {
                StarLv.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Passes the same callback to every source entry; CloseUI passes null.
        /// </summary>
        public void SetHintCallBack(System.Action callback)
        {
            for (int i = 0; i < SourceInfo.SourceAy.Length; i++)
            {
                SourceInfo.SourceAy[i].SetNotifyBeforeDo(callback);
            }
        }

        #region 介面-內容
        //一般訊息
        private void SetInfoText(ItemInfo info)
        {
            // The text height follows preferredHeight, and the block's height copies it, so the
            // position and length methods can stack blocks by sizeDelta.y.
            MainInfo[0].InfoText.text = info.DetailInfoStr;
            MainInfo[0].InfoText.rectTransform.sizeDelta = new Vector2(MainInfo[0].InfoText.rectTransform.sizeDelta.x, MainInfo[0].InfoText.preferredHeight);
            MainInfo[0].RectTransform.sizeDelta = new Vector2(0, MainInfo[0].InfoText.preferredHeight);
        }

        //隱藏(已更新必隱藏)
        private void SetTraninText(ItemInfo info)
        {
            // Hidden on every call, so the layout loops skip index 1.
            MainInfo[1].Self.SetActive(false);
        }

        //Info說明
        private void SetDescriptionText(ItemInfo info)
        {
            // An empty explanation hides block 2. Otherwise the block is shown and sized to its
            // text, the same way as block 0.
            if (info.ExplainStr == string.Empty)
            {
                MainInfo[2].Self.SetActive(false);
            }
            else
            {
                MainInfo[2].Self.SetActive(true);
                MainInfo[2].InfoText.text = info.ExplainStr;
                MainInfo[2].InfoText.rectTransform.sizeDelta = new Vector2(MainInfo[2].InfoText.rectTransform.sizeDelta.x, MainInfo[2].InfoText.preferredHeight);
                MainInfo[2].RectTransform.sizeDelta = new Vector2(0, MainInfo[2].InfoText.preferredHeight);
            }
        }

        //取得方式標題
        private void SetSourceTitleText()
        {
            SourceInfo.Title.text = GText.ColorText(GText.Get(20500), GColor.Game_Color_65);
        }

        //是否有取得方式
        private bool CheckSourceHaveData(uint[] Source)
        {

            // Returns true only when every Source entry is 0. It also hides the source block in
            // that case and shows it otherwise, so the caller returns early on true.
            bool have = true;
            for (int i = 0; i < Source.Length; i++)
            {
                if (Source[i] != 0)
                {
                    have = false;
                }
            }
            SourceInfo.Self.SetActive(!have);
            return have;
        }

        //取得方式
        private void SetSourceText(ItemInfo info)
        {
            // The loop indexes itemType.Source by the SourceAy positions, so Source needs at least
            // as many entries as SourceAy.
            var itemType = Singleton<GData>.Inst.GetItemType(info.ID);
            if (CheckSourceHaveData(itemType.Source)) { return; }
            SetSourceTitleText();

            byte m = 0;
            for (int i = 0; i < SourceInfo.SourceAy.Length; i++)
            {
                if (itemType.Source[i] == 0)
                {
                    SourceInfo.SourceAy[i].gameObject.SetActive(false);
                }
                else
                {
                    m++;
                    SourceInfo.SourceAy[i].gameObject.SetActive(true);
                    SourceInfo.SourceAy[i].text = GText.Get(itemType.Source[i]);
                }
            }
            // Base height 85 plus 30 for each visible source line. For example, 3 non-zero sources
            // give 85 + 90 = 175.
            float height = 85 + 30 * m;
            SourceInfo.RectTransform.sizeDelta = new Vector2(SourceInfo.RectTransform.sizeDelta.x, height);
        }
        //適用武將
        #region 適用武將
        //設定
        private void SetFateWarrior(ref byte warriorCount, ItemInfo Info)
        {
            // Shows at most 8 fate warriors, so the Unit arrays need at least that many slots. The
            // count is returned through warriorCount for the later layout steps.
            var aryWarID = Singleton<BagSys>.Inst.GetItemFateWarrior(Info.ID);

            //取得顯示人員
            if (aryWarID.Length > 8)
            {
                warriorCount = 8;
            }
            else
            {
                warriorCount = System.Convert.ToByte(aryWarID.Length);
            }
            //是否要顯示
            if (warriorCount == 0)
            {
                FateWarriorInfo.Self.SetActive(false);
            }
            else {
                FateWarriorInfo.Self.SetActive(true);
                //開啟相對應個數
                for (int i = 0; i < FateWarriorInfo.Unit.Self.Length; i++)
                {
                    FateWarriorInfo.Unit.Self[i].SetActive(false);
                }
                for (int i = 0; i < warriorCount; i++)
                {
                    FateWarriorInfo.Unit.Self[i].SetActive(true);
                    FateWarriorInfo.Unit.Name[i].text = GText.Get(Singleton<GData>.Inst.GetWarriorData(aryWarID[i]).Name);
                    FateWarriorInfo.Unit.Name[i].color = GFunction.GetWarColorLv(Singleton<GData>.Inst.GetWarriorData(aryWarID[i]).Rarity);
                    FateWarriorInfo.Unit.Icon[i].overrideSprite = GFunction.GetWarriorIcon(aryWarID[i]);
                    // The colour frame uses rarity + 1, the same offset SetStarLv uses for
                    // fragments.
                    FateWarriorInfo.Unit.Color[i].overrideSprite = GFunction.GetColorLvIcon(System.Convert.ToByte(Singleton<GData>.Inst.GetWarriorData(aryWarID[i]).Rarity + 1));
                }

                // More than 4 warriors need a second row, so the block is 190 high instead of 150.
                if (warriorCount > 4)
                {
                    FateWarriorInfo.RectTransform.sizeDelta = new Vector2(FateWarriorInfo.RectTransform.sizeDelta.x, 190);
                }
                else {
                    FateWarriorInfo.RectTransform.sizeDelta = new Vector2(FateWarriorInfo.RectTransform.sizeDelta.x, 150);
                }
            }
        }
        #endregion
        #endregion
        #region 介面-位置
        //設定物品文字位置
        private void SetInfoTextPosition()
        {
            // Stacks the active blocks downward from y = -10, with a 15 gap after every block
            // except index 0. Example: block 0 is 100 high and block 2 is 40 high. Block 0 sits at
            // -10, block 2 at -110, and the running position ends at -165.
            float HeightPos = -10;
            for (int i = 0; i < MainInfo.Length; i++)
            {
                if (MainInfo[i].Self.activeSelf)
                {
                    MainInfo[i].RectTransform.anchoredPosition3D = new Vector3(0, HeightPos, 0);
                    HeightPos += -MainInfo[i].RectTransform.sizeDelta.y;
                    if (i != 0)
                        HeightPos += -15;
                }
            }
        }
        //設定取得方式位置
        private void SetSourceTextPosition(byte fatewarriorcount)
        {
            // The loop only finds the last active text block. If fate warriors are hidden, the
            // source block goes 30 below that block. Otherwise it goes below the fate-warrior
            // block, 65 further down when there are more than 4 warriors.
            if (!SourceInfo.Self.activeSelf) { return; }
            for (int i = MainInfo.Length - 1; i >= 0; i--)
            {
                if (MainInfo[i].Self.activeSelf)
                {
                    if (!FateWarriorInfo.Self.activeSelf)
                    {
                        SourceInfo.RectTransform.anchoredPosition3D = new Vector3(0, MainInfo[i].RectTransform.anchoredPosition3D.y - MainInfo[i].RectTransform.sizeDelta.y - 30, 0);
                    }
                    else
                    {
                        float FWHeightPos = 0;
                        if (fatewarriorcount > 4) { FWHeightPos = -65; }
                        SourceInfo.RectTransform.anchoredPosition3D = new Vector3(0, FateWarriorInfo.RectTransform.anchoredPosition3D.y - FateWarriorInfo.RectTransform.sizeDelta.y + FWHeightPos, 0);
                    }
                    break;
                }
            }
        }
        //設定適用武將文字位置
        private void SetFateWarriorTextPosition()
        {
            // Places the fate-warrior block below the last active text block. The gap is 35, or 0
            // when that block is index 0.
            if (!FateWarriorInfo.Self.activeSelf) { return; }
            for (int i = MainInfo.Length - 1; i >= 0; i--)
            {
                if (MainInfo[i].Self.activeSelf)
                {
                    if (i != 0)
                        FateWarriorInfo.RectTransform.anchoredPosition3D = new Vector3(0, MainInfo[i].RectTransform.anchoredPosition3D.y - MainInfo[i].RectTransform.sizeDelta.y - 35, 0);
                    else
                        FateWarriorInfo.RectTransform.anchoredPosition3D = new Vector3(0, MainInfo[i].RectTransform.anchoredPosition3D.y - MainInfo[i].RectTransform.sizeDelta.y, 0);
                    break;
                }
            }
        }

        //設定ScrollRectContent Height
        private void SetSrcollContentLength(byte fatewarriorCount)
        {
            // Totals the height: 20, plus each active block, plus 30 for each active block after
            // index 0, plus the fate-warrior height (and 75 more above 4 warriors), plus the
            // source height minus 20. Example: blocks of 100 and 40, six warriors (190) and two
            // sources (145) give 20 + 100 + 70 + 190 + 75 + 125 = 580.
            float height = 20;
            for (int i = 0; i < MainInfo.Length; i++)
            {
                if (MainInfo[i].Self.activeSelf)
                {
                    height += MainInfo[i].RectTransform.sizeDelta.y;
                    if (i != 0)
                        height += 30;
                }
            }
            if (FateWarriorInfo.Self.activeSelf)
            {
                height += FateWarriorInfo.RectTransform.sizeDelta.y;

                if (fatewarriorCount > 4)
                {
                    height += 75;
                }

            }
            if (SourceInfo.Self.activeSelf)
            {
                height += SourceInfo.RectTransform.sizeDelta.y - 20;
            }

            RectContent.sizeDelta = new Vector2(0, height);
            // Resets the content to its top position so each new item starts unscrolled.
            RectContent.anchoredPosition = Vector2.zero;
        }
        #endregion
        //是否可以拖移
        private void SetDragMove()
        {
            // Scrolling is enabled only when the content is at least as tall as the ScrollRect's
            // own rect. For example, 580 against 400 enables it.
            ScrollRect.enabled = RectContent.sizeDelta.y >= ScrollRect.GetComponent<RectTransform>().sizeDelta.y;
        }

        public void SetItemImage(ushort itemID, byte Lv)
        {
            Icon.overrideSprite = GFunction.GetItemIcon(itemID);
            ColorLv.overrideSprite = GFunction.GetColorLvIcon(Lv);
        }

        public void SetAcuiton(bool flag)
        {
            if (flag) { IsAuciton.text = GText.Get(20137); }
            else { IsAuciton.text = GText.Get(20136); }
        }

        /// <summary>
        /// None hides the weapon-kind label. Kinds not listed leave the label as it was.
        /// </summary>
        public void SetWeaponKind(ItemInfo.eWeaponKind weaponKind)
        {
            switch (weaponKind)
            {
                case ItemInfo.eWeaponKind.None:
                    WeaponKindObj.SetActive(false);
                    break;
                case ItemInfo.eWeaponKind.WeaponGroup:
                    WeaponKindObj.SetActive(true);
                    WeaponKindText.text = GText.Get(21176);
                    break;
                case ItemInfo.eWeaponKind.EquipGroup:
                    WeaponKindObj.SetActive(true);
                    WeaponKindText.text = GText.Get(21177);
                    break;
                default:
                    break;
            }
        }

        public void SetKind(string Text)
        {
            Kind.text = Text;
        }

        public void SetName(string Text, byte colorLv)
        {
            Name.text = Text;
            Name.color = GColor.GetColorLv(colorLv);
        }

        public void SetNum(string Text)
        {
            Num.text = Text;
        }

        /// <summary>
        /// A limit of 0 changes neither text nor colour. Otherwise the colour depends on whether
        /// the player's level is below the limit.
        /// </summary>
        public void SetLimitLv(ushort limitLv)
        {
            if (limitLv > 0)
            {
                LimitLv.text = string.Format(GText.Get(20556), limitLv);
                if (limitLv > Singleton<GPlayerData>.Inst.Lv)
                {
                    LimitLv.color = GColor.Game_Color_31;
                }
                else
                {
                    LimitLv.color = GColor.Game_Color_11;
                }
            }
        }

        public void SetMainBtn(bool left, bool right, bool detail)
        {
            LeftBtn.gameObject.SetActive(left);
            RightBtn.gameObject.SetActive(right);
            DetailedBtn.gameObject.SetActive(detail);
        }

        public void SetLeftBtnText(uint leftBtnID)
        {
            LeftBtnText.text = GText.Get(leftBtnID);
        }

        public void SetRightBtnText(uint rightBtnID)
        {
            RightBtnText.text = GText.Get(rightBtnID);
        }

        public void SetMixNumPosition(Vector3 vect3)
        {
            MixNum.GetComponent<RectTransform>().anchoredPosition3D = vect3;
        }

        public void SetMixNum(ItemInfo infoData)
        {
            // Fragment items only. The count is shown normally when the bag total covers at least
            // one full MosaicNum set by integer division, and in red otherwise. Example: a total
            // of 5 with mosaic 10 gives 0, so the 5 is red.
            if (infoData.Kind == (byte)ItemSys.eItemKind.Fragment_116)
            {
                MixNum.gameObject.SetActive(true);
                ushort total = GFunction.GetBagItemTotalNum(infoData.ID);
                byte mosaic = infoData.MosaicNum;

                if (total / mosaic > 0)
                {
                    MixNum.text = string.Format(GText.Get(20338), total, mosaic);
                }
                else
                {
                    MixNum.text = string.Format(GText.Get(20338), GText.ColorText(total.ToString(), GColor.FontRed), mosaic);
                }
            }
            else
            {
                MixNum.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// One text block of the detail pane: its root object, its text and the rect used for stacking.
    /// </summary>
    [System.Serializable]
    public struct sCommonInfo
    {
        public GameObject Self;
        public Text InfoText;
        public RectTransform RectTransform;
    }

    [System.Serializable]
    public struct sFateWarriorInfo
    {
        public GameObject Self;
        public Text InfoText;
        public RectTransform RectTransform;
        public sFateWarriorUnit Unit;
    }

    /// <summary>
    /// Parallel arrays; index i in each array belongs to the same warrior slot.
    /// </summary>
    [System.Serializable]
    public struct sFateWarriorUnit
    {
        public GameObject[] Self;
        public Text[] Name;
        public Image[] Color;
        public Image[] Icon;
    }

    /// <summary>
    /// Source block: a title and one link text for each source entry.
    /// </summary>
    [System.Serializable]
    public struct sSourceInfo
    {
        public GameObject Self;
        public Text Title;
        public UrlText[] SourceAy;
        public RectTransform RectTransform;
    }

    #endregion
    #endregion

    #region 按鈕-右邊特殊頁面按鈕

    #region 右側頁面按鈕切換按鍵宣告
    [SerializeField]
    private GameObject mEquipEvolutionBtn;
    #endregion

    #region 右側頁面按鈕切換方法宣告

    /// <summary>
    /// One page tab: its button and label, recoloured by SetPageBtnColor.
    /// </summary>
    [System.Serializable]
    public class sPageKind
    {
        public Button Btn;
        public Text Name;
    }

    #endregion

    #region 右側功能按鈕按鍵宣告

    [System.Serializable]
    public class sFilterBtn
    {
        public Button Btn;
        public Text BtnName;
        /// <summary>
        /// Hides the button; nothing here shows it again.
        /// </summary>
        public void SetBtnActive()
        {
            Btn.gameObject.SetActive(false);
        }
    }

    #endregion

    #region 右側功能按鈕方法宣告
    /// <summary>
    /// True while the filter list is expanded. ExpandMove flips it at the start of the animation,
    /// not when the animation finishes.
    /// </summary>
    private bool mExpandMoveFlag = false;
    public bool ExpandMoveFlag { get { return mExpandMoveFlag; } }
    #endregion

    #endregion

    #endregion

    #region 變數

    #region 變數_基本
    /// <summary>
    /// Text IDs for the filter button labels, indexed the same as mFilterBtn.
    /// </summary>
    private uint[] mEquipName = new uint[8] {
        20130,
        20200,
        20199,
        20198,
        20197,
        20196,
        20195,
        20194
    };

    /// <summary>
    /// Right-pane layout presets. Every bag kind uses the Original values except BagStore, which
    /// uses the Change plane position and background size.
    /// </summary>
    private Vector3 OriginalRightPlane = new Vector3(185, 0, 0);
    private Vector2 OriginalRightBG = new Vector2(395, 463);
    private Vector3 OriginalPage = new Vector3(-60, -8, 0);
    private Vector3 ChangeRightPlane = new Vector3(205, -25, 0);
    private Vector2 ChangeRightBG = new Vector2(395, 445);
    /// <summary>
    /// The handler for the current bag kind, set in OnShow. Most methods cast it to an interface
    /// without checking, so it must implement the interface that method uses.
    /// </summary>
    public IBagUI SwitchBagUI;

    Bag mBag;
    BagWearEquite mWearEquite;
    BagStore mBagStore;
    BagCompound mBagCompound;
    BagEvolution mBagEvolution;

    #endregion

    #endregion

    #region 方法

    #region 方法_切換ItemInfo內容
    /// <summary>
    /// Lets the handler fill the details for btnIdx, then shows the left contents or the empty
    /// hint, following the handler's SetLeftPageFlag.
    /// </summary>
    public void ItemInfoDisplay(int btnIdx)
    {
        (SwitchBagUI as IBagItemInfoDisPlay).ItemInfoDisplay(btnIdx);
        switch ((SwitchBagUI as IBagItemInfoDisPlay).SetLeftPageFlag)
        {
            case true:
                SetLeftPage(true);
                break;
            case false:
                SetLeftPage(false);
                break;
        }
    }

    //刷新列表
    public void ItemUpDate()
    {
        (SwitchBagUI as IBagItemInfoDisPlay).ItemUpDate();
        // Redisplays the BagSys current selection after the handler has updated its list, then
        // refreshes the grid.
        ItemInfoDisplay(Singleton<BagSys>.Inst.NowSelect);
        ScrollReFreshData();
    }
    #endregion

    #region 方法_更新物品框位置
    public void BuyBagUpDate()
    {
        // Scrolls only when the handler implements IItemUnit, to its BagRowNum.
        if (SwitchBagUI is IItemUnit)
        {
            ScrollMoveToSomeOne((SwitchBagUI as IItemUnit).BagRowNum);
        }
    }
    #endregion

    #region 方法_ExpandScroll 擴充個數
    //刷新揀選人員，及相關ScrollBar
    public void SelectBoxUpDate()
    {
        mScrollSys.RefreshData();
    }
    #endregion

    #region 方法_刷新背包數量
    public void UpDateBagNum()
    {
        // Turns red when GetBagDataCount exceeds the player's BagNowNum. The number shown is
        // BagSys.ItemDataCount over BagNowNum.
        if (GFunction.GetBagDataCount() > Singleton<GPlayerData>.Inst.BagNowNum)
        {
            mBagNum.text = GText.ColorText(string.Format(GText.Get(20146), Singleton<BagSys>.Inst.ItemDataCount,
            Singleton<GPlayerData>.Inst.BagNowNum), GColor.Game_Color_31);
        }
        else
        {
            mBagNum.text = string.Format(GText.Get(20146), Singleton<BagSys>.Inst.ItemDataCount,
            Singleton<GPlayerData>.Inst.BagNowNum);
        }
    }
    #endregion

    #region 方法_SetBagNumObj
    public void SetBagNumObj(bool Flag)
    {
        mBagNum.gameObject.SetActive(Flag);
    }
    #endregion

    #region 方法_刷新Scroll資料
    public void ScrollReFreshData()
    {
        mScrollSys.RefreshData();
    }
    #endregion

    #region 方法_IScrollObject Movement
    public void ScrollMoveToSomeOne(int someOne)
    {
        // Moves the grid using the same 4 that is passed to OneRowMuitItemExpand, then refreshes
        // the grid so the visible cells match the new position.
        mScrollSys.MoveToSomeOneForMutil(4, someOne);
        mScrollSys.RefreshData();
    }
    #endregion

    #region 方法_Scrollitem擴充個數
    /// <summary>
    /// Calls the handler's InitUI before reading BagRowNum to resize the grid, then returns to the
    /// top.
    /// </summary>
    public void RefreshScrollExtend()
    {
        //取得擴充個數
        SwitchBagUI.InitUI();
        if (SwitchBagUI is IItemUnit)
        {
            mScrollSys.OneRowMuitItemExpand(4, (SwitchBagUI as IItemUnit).BagRowNum);
        }
        ScrollMoveToSomeOne(0);
    }

    public void SetScrollExtend()
    {
        if (SwitchBagUI is IItemUnit)
        {
            mScrollSys.OneRowMuitItemExpand(4, (SwitchBagUI as IItemUnit).BagRowNum);
        }
    }

    #endregion

    #region 方法_OnLoad
    protected override void OnLoadComplete()
    {
        mScrollSys.Init();
    }
    #endregion

    #region 方法_OnShow
    /// <summary>
    /// pageAy[0] picks the bag kind. The default case leaves SwitchBagUI unchanged, and the calls
    /// after the switch use whatever it holds. Each unit field is passed by reference to GetUnit,
    /// and the result becomes the handler.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        //設定Index
        Singleton<BagSys>.Inst.NowBagKind = EnumUtil.ToEnum<BagSys.eBagKind>((int)pageAy[0]);

        //判斷用途
        switch (Singleton<BagSys>.Inst.NowBagKind)
        {
            case BagSys.eBagKind.Bag:
                SetRightObj(OriginalRightPlane, OriginalRightBG, OriginalPage);
                SwitchBagUI = GFunction.GetUnit<Bag>(ref mBag);
                break;
            case BagSys.eBagKind.BagWearEquite:
                SetRightObj(OriginalRightPlane, OriginalRightBG, OriginalPage);
                SwitchBagUI = GFunction.GetUnit<BagWearEquite>(ref mWearEquite);
                break;
            case BagSys.eBagKind.BagStore:
                SetRightObj(ChangeRightPlane, ChangeRightBG, OriginalPage);
                SwitchBagUI = GFunction.GetUnit<BagStore>(ref mBagStore);
                break;
            case BagSys.eBagKind.BagCompound:
                SetRightObj(OriginalRightPlane, OriginalRightBG, OriginalPage);
                SwitchBagUI = GFunction.GetUnit<BagCompound>(ref mBagCompound);
                break;
            case BagSys.eBagKind.BagEvolution:
                SetRightObj(OriginalRightPlane, OriginalRightBG, OriginalPage);
                SwitchBagUI = GFunction.GetUnit<BagEvolution>(ref mBagEvolution);
                break;
            default:
                break;
        }

        // The names and click handlers are set after the handler is chosen, because SetPageName
        // asks that handler for its pages. InitUI comes last.
        SetDot(false);

        //設定名稱     
        SetEquipName();
        SetPageName();
        SwitchBagUI.InitUI();
    }

    private void SetRightObj(Vector3 rightPlaneVector, Vector2 rightBGVector, Vector3 pageVector)
    {
        mRightPlane.anchoredPosition3D = rightPlaneVector;
        mRightBG.sizeDelta = rightBGVector;
        mPage.anchoredPosition3D = pageVector;
    }

    #region 方法_OnShow詳細
    private void SetEquipName()
    {
        // Re-registers both click handlers on every show; SetPageClick clears the old ones first,
        // so they do not pile up.
        for (int i = 0; i < mEquipName.Length; ++i)
        {
            mFilterBtn[i].BtnName.text = GText.Get(mEquipName[i]);
            SetPageClick(ref mFilterBtn[i].Btn, mFilterBtn[i].Btn.gameObject);
        }
    }
    #endregion

    #endregion

    //設定頁面名稱
    public void SetPageBtnColor<T>(T pageKind)
    {
        // Greys every tab, then highlights the one whose index is pageKind converted to a number.
        for (int i = 0; i < mPageKind.Length; i++)
        {
            mPageKind[i].Btn.image.color = GColor.Game_Color_91;
            mPageKind[i].Name.color = GColor.Game_Color_91;
        }
        mPageKind[System.Convert.ToByte(pageKind)].Btn.image.color = GColor.Game_Color_1;
        mPageKind[System.Convert.ToByte(pageKind)].Name.color = GColor.Game_Color_21;
    }

    /// <summary>
    /// Fills exactly 7 tabs. An ID of 0 hides that tab, and any other ID becomes its label.
    /// </summary>
    public void SetPageName(uint[] pageName)
    {
        for (int i = 0; i < 7; i++)
        {
            if (pageName[i] == 0)
            {
                mPageKind[i].Btn.gameObject.SetActive(false);
            }
            else
            {
                mPageKind[i].Btn.gameObject.SetActive(true);
                mPageKind[i].Name.text = GText.Get(pageName[i]);
            }
        }
    }
    private void SetPageName()
    {
        if (SwitchBagUI is IBagPage)
        {
            (SwitchBagUI as IBagPage).SetPageName();
        }
    }
    /// <summary>
    /// Used only when the handler implements IBagPage; the cast is not checked.
    /// </summary>
    private void PageSwitch(GameObject Obj)
    {
        (SwitchBagUI as IBagPage).PageSwitch(ref Obj);
    }

    #region 方法_CloseUI()
    /// <summary>
    /// Closes the handler, detaches the source-link callbacks, and closes the item hint window if
    /// it is open.
    /// </summary>
    public void CloseUI()
    {
        SwitchBagUI.CloseUI();
        mMainInfo.SetHintCallBack(null);
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.ItemHint))
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.ItemHint, true);
        }
    }
    #endregion

    #region 方法_設定左邊頁面可視
    public void SetLeftPage(bool Flag)
    {
        mNoObjHint.SetActive(!Flag);
        mContents.SetActive(Flag);
    }
    #endregion

    public void ReSetLeftPageAndSelection()
    {
        // A selection of -1 means nothing is selected, and the left pane shows its empty hint.
        Singleton<BagSys>.Inst.NowSelect = -1;
        this.SetLeftPage(false);
    }

    /// <summary>
    /// Right-only mode hides the close button, the background and the left contents.
    /// </summary>
    public void SetOnlyRight(bool flag)
    {
        mCloseBtn.SetActive(!flag);
        mBG.enabled = !flag;
        this.SetLeftPage(!flag);
    }

    public void SetMask(bool flag)
    {
        mMask.SetActive(flag);
    }

    public void SetEquipGrow(bool flag)
    {
        mEquipGrow.SetActive(flag);
    }

    /// <summary>
    /// Each widget follows one flag of the group value. SetOnlyRight runs after the panel flags and
    /// also changes the left contents, the close button and the background.
    /// </summary>
    public void SetUIGroup(BagSys.eBagGroup bagGroup)
    {
        mMask.SetActive(bagGroup.Have(BagSys.eBagGroup.Mask));

        mPageObj.SetActive(bagGroup.Have(BagSys.eBagGroup.Page));
        mTitleObj.SetActive(bagGroup.Have(BagSys.eBagGroup.Title));

        mLeftPlane.SetActive(bagGroup.Have(BagSys.eBagGroup.LeftPanel));
        mRightPlane.gameObject.SetActive(bagGroup.Have(BagSys.eBagGroup.RightPanel));

        mBagNum.gameObject.SetActive(bagGroup.Have(BagSys.eBagGroup.NumObj));
        mFilterListObj.SetActive(bagGroup.Have(BagSys.eBagGroup.FilterObj));

        SetOnlyRight(bagGroup.Have(BagSys.eBagGroup.OnlyRight));

        mSellBtn.SetActive(bagGroup.Have(BagSys.eBagGroup.SellBtn));
        mEquipGrow.SetActive(bagGroup.Have(BagSys.eBagGroup.EquipGrow));
        mMainInfoLeftBtnDot.SetActive(bagGroup.Have(BagSys.eBagGroup.EquipEvoDot));
    }

    #region 方法_設定按鈕Action
    private void SetPageClick(ref Button Btn, GameObject Obj)
    {
        // Listeners are cleared before they are added, so repeated OnShow calls do not stack them.
        // A click first toggles the filter animation, then applies the filter for Obj.
        Btn.onClick.RemoveAllListeners();
        //展開動畫
        Btn.onClick.AddListener(delegate
        {
            ExpandMove();
        });
        //設定物品內容

        Btn.onClick.AddListener(delegate
        {
            SetEquipKind(Obj);
        });
    }
    #endregion

    #region 方法_設定物品內容
    private void SetEquipKind(GameObject Obj)
    {
        //方法：依照分類設定清單
        System.Collections.Generic.List<ItemInfo> EquipDataList = new System.Collections.Generic.List<ItemInfo>();

        // The filter is chosen by the button object's name. "FilterBtn" returns at once, so that
        // button only toggles the animation. An unknown name leaves the list empty, which shows
        // the no-items message.
        switch (Obj.name)
        {
            case "Btn01":
                EquipDataList = Singleton<ItemSys>.Inst.GetBagItemOneKindResult(ItemSys.eEquipKind.Mounts);
                break;
            case "Btn02":
                EquipDataList = Singleton<ItemSys>.Inst.GetBagItemOneKindResult(ItemSys.eEquipKind.Treasure);
                break;
            case "Btn03":
                EquipDataList = Singleton<ItemSys>.Inst.GetBagItemOneKindResult(ItemSys.eEquipKind.Shoe);
                break;
            case "Btn04":
                EquipDataList = Singleton<ItemSys>.Inst.GetBagItemOneKindResult(ItemSys.eEquipKind.InnerArmor);
                break;
            case "Btn05":
                EquipDataList = Singleton<ItemSys>.Inst.GetBagItemOneKindResult(ItemSys.eEquipKind.Armor);
                break;
            case "Btn06":
                EquipDataList = Singleton<ItemSys>.Inst.GetBagItemOneKindResult(ItemSys.eEquipKind.Helmet);
                break;
            case "Btn07":
                EquipDataList = Singleton<ItemSys>.Inst.GetBagItemOneKindResult(ItemSys.eEquipKind.Weapon);
                break;
            case "FilterBtn":
                return;
            default:
                break;
        }
        if(EquipDataList.Count > 0)
        {
            // Replaces the shared item list, selects entry 0, and sets the handler's own selection
            // to -1 before displaying index 0.
            Singleton<BagSys>.Inst.ItemDataList = EquipDataList;
            Singleton<BagSys>.Inst.NowSelect = 0;
            (SwitchBagUI as IBagItemInfoDisPlay).NowSelect = -1;
            ItemInfoDisplay(0);
            UpDateBagNum();
        }
        else
        {
            // An empty result keeps the current list and selection, and the grid is not touched.
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Text2, GText.Get(21244));
            return;
        }
        // Resizes the grid for the new list, then scrolls to the top.
        SetScrollExtend();

        //重整scroll
        ScrollMoveToSomeOne(0);
    }
    #endregion

    #endregion

    #region 事件

    /// <summary>
    /// Resource name is the GameObject's own name.
    /// </summary>
    public override string ResName { get { return name; } }

    #region 事件_設定

    #region 設定_基本

    #region 設定_Filter_動畫
    //展開動畫
    public void ExpandMove()
    {
        // Expanded buttons stack upward from y = -15 in steps of 40. With 8 buttons, buttons 1 to
        // 7 end at 25, 65, … 265, and collapsing moves them all back to -15. Button 0 never moves;
        // only its colour changes.
        Vector3 vect, mPos; //Y初始座標=-15 , Y間距=40
        vect = new Vector3(0, -15, 0);
        mPos = new Vector3(0, 40, 0);

        // Each 0.15 s tween is joined into one sequence, so all buttons move together.
        Sequence seq0 = DOTween.Sequence().SetLoops(1);//Loop Count = 1(有做展開)
        if (mExpandMoveFlag)
        {
            mFilterBtn[0].Btn.image.color = GColor.Game_Color_1;
            for (int i = mFilterBtn.Length - 1; i > 0; --i)
            {
                seq0.Join(mFilterBtn[i].Btn.GetComponent<RectTransform>().DOAnchorPos3D(vect, 0.15f).SetAutoKill(true));
            }
        }
        else
        {
            mFilterBtn[0].Btn.image.color = GColor.Game_Color_91;
            for (int i = 1; i < mFilterBtn.Length; ++i)
            {
                vect += mPos;
                seq0.Join(mFilterBtn[i].Btn.GetComponent<RectTransform>().DOAnchorPos3D(vect, 0.15f).SetAutoKill(true));
            }
        }
        mExpandMoveFlag = !mExpandMoveFlag;
    }
    #endregion

    #region 方法設定_Filter_是否開啟
    public void SetFilterObj(bool Flag)
    {
        mFilterListObj.SetActive(Flag);
    }
    #endregion

    public void SetDot(bool Flag)
    {
        mDot.SetActive(Flag);
    }

    public void SetMaininfoLeftBtnEvoDot(bool Flag)
    {
        mMainInfoLeftBtnDot.SetActive(Flag);
    }

    public void SetEvoDotBtn(bool Flag)
    {
        mEquipEvolutionBtnDot.SetActive(Flag);
    }

    public void SetSellBtn(bool Flag)
    {
        mSellBtn.SetActive(Flag);
    }

    #endregion

    #region SellBtn
    public void SellBtn()
    {
        Singleton<BagSys>.Inst.GetPorableShopInfo();
    }
    #endregion

    #region EquipGrow

    #region Define
    /// <summary>
    /// Widgets of one card in the equipment growth panel.
    /// </summary>
    [System.Serializable]
    public class EquipGrowShow
    {
        public Image mBG;
        public RawImage mTexture;
        public Text mTitle;
        public Text mInfo;
        public Button mBtn;
    }
    #endregion

    #region Method
    public void EquipGrowOpenUI(ItemInfo infoData)
    {
        this.SetEquipGrow(true);

        // Mounts get a card whose button only shows a message. Other kinds open the grow screen
        // for this item.
        TextureManager.Load("T_010", mEquipGrowGroup.mTexture);
        if (infoData.Kind == GUtil.ToByte<ItemSys.eEquipKind>(ItemSys.eEquipKind.Mounts)) //馬匹 只提示
        {
            mEquipGrowGroup.mTitle.text = GText.Get(20988);
            mEquipGrowGroup.mInfo.text = GText.Get(20541);
            mEquipGrowGroup.mBtn.onClick.RemoveAllListeners();
            mEquipGrowGroup.mBtn.onClick.AddListener(
                () =>
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Text2, GText.Get(20541));
                }
            );
        }
        else
        {
            mEquipGrowGroup.mTitle.text = GText.Get(20986);
            mEquipGrowGroup.mInfo.text = GText.Get(21590);
            mEquipGrowGroup.mBtn.onClick.RemoveAllListeners();
            mEquipGrowGroup.mBtn.onClick.AddListener(
                () =>
                {
                    this.NextGrowItem(infoData);
                }
            );
        }

        // Cards whose check fails are greyed and use the "but04" sprite. Their buttons still call
        // the Next* methods, which do their own lock and level checks.
        bool OpenLightFlag = Singleton<EquipGrowSys>.Inst.CheckOpenLightBool(infoData.RealIdx); //已裝備 or 身上 or 倉庫 有裝備開光
        mEquipOpenLightGroup.mBG.color = (OpenLightFlag == true) ? GColor.Game_Color_0 : GColor.Game_Color_91;
        TextureManager.Load("T_011", mEquipOpenLightGroup.mTexture);
        mEquipOpenLightGroup.mTexture.color = (OpenLightFlag == true) ? GColor.Game_Color_0 : GColor.Game_Color_91;
        mEquipOpenLightGroup.mTitle.color = (OpenLightFlag == true) ? GColor.Game_Color_21 : GColor.Game_Color_91;
        mEquipOpenLightGroup.mInfo.color = (OpenLightFlag == true) ? GColor.Game_Color_21 : GColor.Game_Color_91;
        mEquipOpenLightGroup.mBtn.onClick.RemoveAllListeners();
        mEquipOpenLightGroup.mBtn.onClick.AddListener(delegate { this.NextOpenLightItem(infoData); });
        mEquipOpenLightGroup.mBtn.image.sprite = (OpenLightFlag == true) ? MonoSingleton<UGUIManager>.Inst.GetSprite("but02") : MonoSingleton<UGUIManager>.Inst.GetSprite("but04");

        bool EvolutionFlag = Singleton<EquipGrowSys>.Inst.CheckEvolutionBool(infoData.RealIdx); //已裝備 or 身上 or 倉庫 有裝備進階
        mEquipEvolutionGroup.mBG.color = (EvolutionFlag == true) ? GColor.Game_Color_0 : GColor.Game_Color_91;
        TextureManager.Load("T_012", mEquipEvolutionGroup.mTexture);
        mEquipEvolutionGroup.mTexture.color = (EvolutionFlag == true) ? GColor.Game_Color_0 : GColor.Game_Color_91;
        mEquipEvolutionGroup.mTitle.color = (EvolutionFlag == true) ? GColor.Game_Color_21 : GColor.Game_Color_91;
        mEquipEvolutionGroup.mInfo.color = (EvolutionFlag == true) ? GColor.Game_Color_21 : GColor.Game_Color_91;
        mEquipEvolutionGroup.mBtn.onClick.RemoveAllListeners();
        mEquipEvolutionGroup.mBtn.onClick.AddListener(delegate { this.NextEvolutionItem(infoData); });
        mEquipEvolutionGroup.mBtn.image.sprite = (EvolutionFlag == true) ? MonoSingleton<UGUIManager>.Inst.GetSprite("but02") : MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
    }

    public void EquipGrowCloseUI()
    {
        this.SetEquipGrow(false);
    }

    private void NextGrowItem(ItemInfo infoData)
    {
        // The bag is closed first when the handler is the worn-equipment view, before the grow
        // screen opens.
        if (SwitchBagUI is BagWearEquite)
        {
            this.CloseUI();
        }
        Singleton<GrowItemSys>.Inst.OpenGrowItemUI(GUtil.ToInt<ItemSys.eEquipKind>(Singleton<ItemSys>.Inst.ConverToEquipKind(infoData.Kind)), infoData.RealIdx);
    }

    private void NextOpenLightItem(ItemInfo infoData)
    {
        // Stops if the function is locked. Below level 45 it shows the level message formatted
        // with 45.
        if (GFunction.CheckFunctionLock(EFunctionNum.EquipLight, true))
        {
            return;
        }

        if (Singleton<GPlayerData>.Inst.Lv < 45)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Text2, string.Format(GText.Get(20376), 45));
            return;
        }
        if (SwitchBagUI is BagWearEquite)
        {
            this.CloseUI();
        }
        Singleton<EquipGrowSys>.Inst.OpenUI(EquipGrowSys.eUIKind.OpenLight, infoData.RealIdx);
    }

    private void NextEvolutionItem(ItemInfo infoData)
    {
        // Same gate order as the open-light step, with level 35.
        if (GFunction.CheckFunctionLock(EFunctionNum.EquipEvolution, true))
        {
            return;
        }

        if (Singleton<GPlayerData>.Inst.Lv < 35)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Text2, string.Format(GText.Get(20376), 35));
            return;
        }
        if (SwitchBagUI is BagWearEquite)
        {
            this.CloseUI();
        }

        //redrect to page
        Singleton<EquipGrowSys>.Inst.OpenUI(EquipGrowSys.eUIKind.Evolution, infoData.RealIdx);
    }

    #endregion

    #endregion
    #endregion
    #endregion
    #endregion
}
#endregion
