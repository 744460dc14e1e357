/*
 * Runs an item-compound screen: a grid of recipes three per row, a detail panel for the selected
 * result, a recipe view with up to four ingredient icons joined by lines, and a source view for
 * ingredients that have no recipe. Selecting a grid cell resets a breadcrumb strip (mTopPageList
 * and mNowCompoundList, indexed by mNowCompoundIdx). Clicking an ingredient either drills one
 * level deeper or, for high-grade equipment, opens a bag picker. The picker's choice is stored per
 * recipe in mBagIdxDic. SendCompound works out how many batches the bag allows, confirms with the
 * player, and SendCompoundInfo builds the per-batch material lists that go to CompoundItemSys.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI091_CompoundItem : BaseUGUI
{
    /// <summary>
    /// Button and label for one page tab; SetPageBtnColor reaches an entry by the page enum's byte
    /// value, so array order must match that enum.
    /// </summary>
    [Serializable]
    public class sPageKind
    {
        public Button Btn;

        public Text Name;
    }

    /// <summary>
    /// One text block in the detail panel; its RectTransform height is set from the text's
    /// preferred height, and the layout code hides it or skips it through Self.
    /// </summary>
    [Serializable]
    public struct sCommonInfo
    {
        public GameObject Self;

        public Text InfoText;

        public RectTransform RectTransform;
    }

    /// <summary>
    /// Detail panel for the selected result item: header fields plus a scrollable stack of text
    /// blocks laid out by SetMainInfo.
    /// </summary>
    [Serializable]
    public class sMainInfo
    {
        [UnityEngine.SerializeField]
        public Image Icon;

        [UnityEngine.SerializeField]
        public Image ColorLv;

        [UnityEngine.SerializeField]
        public Text Name;

        [UnityEngine.SerializeField]
        public Text LimitLv;

        [UnityEngine.SerializeField]
        public Text Kind;

        [UnityEngine.SerializeField]
        public Text Num;

        [UnityEngine.SerializeField]
        public Text IsAuciton;

        /// <summary>
        /// Index 0 holds the detail text and index 1 the explanation text; the layout loops walk
        /// every entry in order.
        /// </summary>
        [UnityEngine.SerializeField]
        public UI091_CompoundItem.sCommonInfo[] MainInfo = new UI091_CompoundItem.sCommonInfo[2];

        [UnityEngine.SerializeField]
        public RectTransform RectContent;

        [UnityEngine.SerializeField]
        public ScrollRect ScrollRect;

        /// <summary>
        /// Sets the item icon and the colour-level frame sprite for the given level.
        /// </summary>
        public void SetItemImage(ushort itemID, byte Lv)
        {
            this.Icon.sprite = GFunction.GetItemIcon((ushort)itemID);
            this.ColorLv.sprite = GFunction.GetColorLvIcon(Lv);
        }

        /// <summary>
        /// Tints the name by colour level, so the same level gives the same colour as the frame
        /// picked in SetItemImage.
        /// </summary>
        public void SetName(string Text, byte colorLv)
        {
            this.Name.text = Text;
            this.Name.color = GColor.GetColorLv(colorLv);
        }

        public void SetLimitLv(ushort limitLv)
        {
            // A limit of 0 clears the text; a limit above the player level
            // gets the warning colour.
            if (limitLv > 0)
            {
                this.LimitLv.text = string.Format(GText.Get(20556u), limitLv);
                if (limitLv > Singleton<GPlayerData>.Inst.Lv)
                {
                    this.LimitLv.color = GColor.Game_Color_31;
                }
                else
                {
                    this.LimitLv.color = GColor.Game_Color_11;
                }
            }
            else
            {
                // Only the text is cleared here, so the colour from an earlier item with a limit
                // stays on the empty label.
                this.LimitLv.text = string.Empty;
            }
        }

        public void SetKind(string Text)
        {
            this.Kind.text = Text;
        }

        public void SetNum(string Text)
        {
            this.Num.text = Text;
        }

        /// <summary>
        /// Picks between two localized strings, 20137 when flag is true and 20136 otherwise.
        /// </summary>
        public void SetAcuiton(bool flag)
        {
            if (flag)
            {
                this.IsAuciton.text = GText.Get(20137u);
            }
            else
            {
                this.IsAuciton.text = GText.Get(20136u);
            }
        }

        /// <summary>
        /// The steps must run in this order: the two text setters store heights, positioning and
        /// content length read those heights, and SetDragMove reads the content height just
        /// written. The count passed on is zero and only satisfies the callee's signature.
        /// </summary>
        public void SetMainInfo(ItemInfo info)
        {
            byte fatewarriorCount = 0;
            this.SetInfoText(info);
            this.SetDescriptionText(info);
            this.SetInfoTextPosition();
            this.SetSrcollContentLength(fatewarriorCount);
            this.SetDragMove();
        }

        private void SetInfoText(ItemInfo info)
        {
            this.MainInfo[0].InfoText.text = info.DetailInfoStr;
            // The text rect takes its preferred height so the block's sizeDelta.y, which the
            // layout below reads, matches the wrapped text; the container keeps width 0 and gets
            // the same height.
            this.MainInfo[0].InfoText.rectTransform.sizeDelta = new Vector2(this.MainInfo[0].InfoText.rectTransform.sizeDelta.x, this.MainInfo[0].InfoText.preferredHeight);
            this.MainInfo[0].RectTransform.sizeDelta = new Vector2(0f, this.MainInfo[0].InfoText.preferredHeight);
        }

        private void SetDescriptionText(ItemInfo info)
        {
            // An empty explanation hides block 1, which the position and length loops then skip
            // through activeSelf.
            if (info.ExplainStr == string.Empty)
            {
                this.MainInfo[1].Self.SetActive(false);
                return;
            }
            this.MainInfo[1].Self.SetActive(true);
            this.MainInfo[1].InfoText.text = info.ExplainStr;
            this.MainInfo[1].InfoText.rectTransform.sizeDelta = new Vector2(this.MainInfo[1].InfoText.rectTransform.sizeDelta.x, this.MainInfo[1].InfoText.preferredHeight);
            this.MainInfo[1].RectTransform.sizeDelta = new Vector2(0f, this.MainInfo[1].InfoText.preferredHeight);
        }

        /// <summary>
        /// Stacks active blocks downward from y -10; a 15 gap is added after each block past index
        /// 0. Example: heights 100 and 50 put block 0 at -10 and block 1 directly below it at -110.
        /// </summary>
        private void SetInfoTextPosition()
        {
            float num = -10f;
            for (int i = 0; i < this.MainInfo.Length; i++)
            {
                if (this.MainInfo[i].Self.activeSelf)
                {
                    this.MainInfo[i].RectTransform.anchoredPosition3D = new Vector3(0f, num, 0f);
                    num += -this.MainInfo[i].RectTransform.sizeDelta.y;
                    if (i != 0)
                    {
                        num += -15f;
                    }
                }
            }
        }

        /// <summary>
        /// Content height is 20 plus every active block's height, plus 30 for each active block
        /// past index 0. Heights 100 and 50 give 20+100+50+30 = 200. Resetting anchoredPosition
        /// returns the view to the top for the new item.
        /// </summary>
        private void SetSrcollContentLength(byte fatewarriorCount)
        {
            float num = 20f;
            for (int i = 0; i < this.MainInfo.Length; i++)
            {
                if (this.MainInfo[i].Self.activeSelf)
                {
                    num += this.MainInfo[i].RectTransform.sizeDelta.y;
                    if (i != 0)
                    {
                        num += 30f;
                    }
                }
            }
            this.RectContent.sizeDelta = new Vector2(0f, num);
            this.RectContent.anchoredPosition = Vector2.zero;
        }

        private void SetDragMove()
        {
            // Scrolling is turned on only when the content reaches 195, so short text cannot be
            // dragged. The 200 from the example above enables it.
            this.ScrollRect.enabled = (this.RectContent.sizeDelta.y >= 195f);
        }
    }

    /// <summary>
    /// Section listing where an item comes from; each UrlText in SourceAy shows one source string.
    /// </summary>
    [Serializable]
    public struct sSourceInfo
    {
        public GameObject Self;

        public Text Title;

        public UrlText[] SourceAy;

        public RectTransform RectTransform;
    }

    /// <summary>
    /// A filter button and its label; SetBtnActive deactivates the button's GameObject.
    /// </summary>
    [Serializable]
    public class sFilterBtn
    {
        public Button Btn;

        public Text BtnName;

        public void SetBtnActive()
        {
            this.Btn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Source view shown for an ingredient that has no recipe of its own. It follows the same fill,
    /// position, size and drag-toggle sequence as sMainInfo.
    /// </summary>
    [Serializable]
    public class sMainSourceInfo
    {
        [UnityEngine.SerializeField]
        public Text ItemName;

        [UnityEngine.SerializeField]
        public RectTransform RectContent;

        [UnityEngine.SerializeField]
        public ScrollRect ScrollRect;

        [UnityEngine.SerializeField]
        public UI091_CompoundItem.sSourceInfo SourceInfo;

        public void SetMainSourceInfo(ItemInfo info)
        {
            byte fatewarriorCount = 0;
            this.SetSourceText(info);
            this.SetSourceTextPosition();
            this.SetSrcollContentLength(fatewarriorCount);
            this.SetDragMove();
        }

        private void SetSourceText(ItemInfo info)
        {
            // The item type's Source array holds text ids, and a 0 entry marks an empty slot.
            sItemType itemType = Singleton<GData>.Inst.GetItemType(info.ID);
            // When every source id is zero the section is hidden and the early return leaves the
            // UrlText entries as they were.
            if (this.CheckSourceHaveData(itemType.Source))
            {
                return;
            }
            this.SetSourceTitleText();
            // itemType.Source is indexed up to SourceAy.Length, so it needs at least that many
            // entries.
            for (int i = 0; i < this.SourceInfo.SourceAy.Length; i++)
            {
                if (itemType.Source[i] == 0u)
                {
                    this.SourceInfo.SourceAy[i].gameObject.SetActive(false);
                }
                else
                {
                    this.SourceInfo.SourceAy[i].gameObject.SetActive(true);
                    this.SourceInfo.SourceAy[i].text = GText.Get(itemType.Source[i]);
                }
            }
        }

        /// <summary>
        /// Returns true when no entry is non-zero, and an empty array counts as having no data. It
        /// also shows or hides the section, so callers get that visibility change as a side effect.
        /// </summary>
        private bool CheckSourceHaveData(uint[] Source)
        {
            bool result = true;
            for (int i = 0; i < Source.Length; i++)
            {
                if (Source[i] != 0u)
                {
                    result = false;
                }
            }
            this.SourceInfo.Self.SetActive(!result);
            return result;
        }

        private void SetSourceTitleText()
        {
            this.SourceInfo.Title.text = GText.ColorText(GText.Get(20500u), GColor.Game_Color_65);
        }

        /// <summary>
        /// Puts the section at y -10 when it is active; nothing else is positioned in this view.
        /// </summary>
        private void SetSourceTextPosition()
        {
            float num = -10f;
            if (this.SourceInfo.Self.activeSelf)
            {
                this.SourceInfo.RectTransform.anchoredPosition3D = new Vector3(0f, num, 0f);
                num += -this.SourceInfo.RectTransform.sizeDelta.y;
            }
        }

        /// <summary>
        /// Starts from 20 plus the section height less 20, then removes 30 for each hidden source
        /// line. Example: a 200-high section with two of five lines hidden gives 20+180-60 = 140,
        /// below the 195 scroll threshold.
        /// </summary>
        private void SetSrcollContentLength(byte fatewarriorCount)
        {
            float num = 20f;
            if (this.SourceInfo.Self.activeSelf)
            {
                num += this.SourceInfo.RectTransform.sizeDelta.y - 20f;
            }
            for (int i = 0; i < this.SourceInfo.SourceAy.Length; i++)
            {
                if (!this.SourceInfo.SourceAy[i].gameObject.activeSelf)
                {
                    num -= 30f;
                }
            }
            this.RectContent.sizeDelta = new Vector2(0f, num);
            this.RectContent.anchoredPosition = Vector2.zero;
        }

        private void SetDragMove()
        {
            this.ScrollRect.enabled = (this.RectContent.sizeDelta.y >= 195f);
        }
    }

    /// <summary>
    /// Breadcrumb strip above the recipe and source views; its InfiniteScrollSys calls
    /// UpdateTopUnit for each visible unit.
    /// </summary>
    [Serializable]
    public class sMainTopInfo
    {
        [UnityEngine.SerializeField]
        public GameObject Self;

        [UnityEngine.SerializeField]
        public InfiniteScrollSys mScrollSys;

        [UnityEngine.SerializeField]
        public ScrollRect mScrollRect;
    }

    /// <summary>
    /// Recipe view. mItemIcon[0] is the result and mItemIcon[i+1] is ingredient i; mCompoundNum[i]
    /// and Line[i] belong to that same ingredient.
    /// </summary>
    [Serializable]
    public class sMainCompoundInfo
    {
        [UnityEngine.SerializeField]
        public sItemIcon[] mItemIcon;

        [UnityEngine.SerializeField]
        public Text[] mCompoundNum;

        [UnityEngine.SerializeField]
        public Image[] Line;

        [UnityEngine.SerializeField]
        public Text ItemName;

        [UnityEngine.SerializeField]
        public Text CostInfo;

        [UnityEngine.SerializeField]
        public Text SuccessRate;

        [UnityEngine.SerializeField]
        public Image ComoundBtu;

        /// <summary>
        /// Does nothing unless the recipe lookup returns an entry with a non-zero ID, so an unknown
        /// id leaves the previous recipe on screen.
        /// </summary>
        public void SetCompoundProcess(ushort Id)
        {
            sCompoundItem compoundItemData = Singleton<GData>.Inst.GetCompoundItemData(Id);
            // Counts ingredient slots with a non-zero item ID; this count picks the layout in the
            // switch below.
            byte b = 0;
            if (compoundItemData.ID > 0)
            {
                ItemIconManager.ProcessNormal(ref this.mItemIcon[0], compoundItemData.ItemID, 0u, false);
                for (byte b2 = 0; b2 < compoundItemData.CompoundItemAy.Length; b2 += 1)
                {
                    byte b3 = (byte)(b2 + 1);
                    if (compoundItemData.CompoundItemAy[(int)b2].ID > 0)
                    {
                        ItemIconManager.ProcessNormal(ref this.mItemIcon[(int)b3], compoundItemData.CompoundItemAy[(int)b2].ID, 0u, false);
                        // Shows the bag count against the required count and switches to
                        // Game_Color_36 when the bag holds fewer than required.
                        this.mCompoundNum[(int)b2].text = string.Format(GText.Get(20146u), Singleton<CompoundItemSys>.Inst.GetBagItemTotalNum((ushort)compoundItemData.CompoundItemAy[(int)b2].ID), compoundItemData.CompoundItemAy[(int)b2].Num);
                        this.mCompoundNum[(int)b2].color = ((Singleton<CompoundItemSys>.Inst.GetBagItemTotalNum((ushort)compoundItemData.CompoundItemAy[(int)b2].ID) < compoundItemData.CompoundItemAy[(int)b2].Num) ? GColor.Game_Color_36 : GColor.Game_Color_0);
                        b += 1;
                    }
                    else
                    {
                        ItemIconManager.ProcessClose(ref this.mItemIcon[(int)b3]);
                    }
                }
                // Icons are spaced 90 apart. x is the first icon's offset, num2 the outer lines' x
                // offset and x2 their width, chosen by ingredient count. Example: with 3
                // ingredients the icons land at -90, 0 and 90. With 1 (or 0) every value stays 0,
                // so a single icon sits at x 0.
                float num = 90f;
                float x = 0f;
                float num2 = 0f;
                float x2 = 0f;
                switch (b)
                {
                    case 2:
                        x = -45f;
                        num2 = 21f;
                        x2 = 65f;
                        break;
                    case 3:
                        x = -90f;
                        num2 = 46f;
                        x2 = 106f;
                        break;
                    case 4:
                        x = -135f;
                        num2 = 68f;
                        x2 = 152f;
                        break;
                }
                // Reads mItemIcon[b4+1], so mItemIcon needs one more entry than Line. Icon x comes
                // from the loop index, so filled slots are expected to come before empty ones.
                for (byte b4 = 0; b4 < this.Line.Length; b4 += 1)
                {
                    byte b5 = (byte)(b4 + 1);
                    if (this.mItemIcon[(int)b5].Self.activeSelf)
                    {
                        this.mItemIcon[(int)b5].Self.GetComponent<RectTransform>().localPosition = new Vector3(x + num * (float)b4, -57f);
                    }
                    this.Line[(int)b4].gameObject.SetActive(this.mItemIcon[(int)b5].Self.activeSelf);
                    if (b4 == 0 && b != 1)
                    {
                        this.Line[(int)b4].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Lg_01");
                        this.Line[(int)b4].rectTransform.localPosition = new Vector3(num2, 42f);
                        this.Line[(int)b4].rectTransform.sizeDelta = new Vector2(x2, 68f);
                        TransformUtil.SetLocalRotationY(this.Line[(int)b4].transform, 0f);
                    }
                    else if ((int)b4 == ((int)b - 1) && b != 1)
                    {
                        this.Line[(int)b4].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Lg_01");
                        this.Line[(int)b4].rectTransform.localPosition = new Vector3(-num2, 42f);
                        this.Line[(int)b4].rectTransform.sizeDelta = new Vector2(x2, 68f);
                        TransformUtil.SetLocalRotationY(this.Line[(int)b4].transform, 180f);
                    }
                    else
                    {
                        this.Line[(int)b4].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Lg_02");
                        if (b == 1)
                        {
                            this.Line[(int)b4].rectTransform.localPosition = new Vector3(0f, 50f);
                        }
                        else
                        {
                            this.Line[(int)b4].rectTransform.localPosition = new Vector3(0f, 35f);
                        }
                        this.Line[(int)b4].rectTransform.sizeDelta = new Vector2(35f, 68f);
                        TransformUtil.SetLocalRotationY(this.Line[(int)b4].transform, 0f);
                    }
                }
                this.CostInfo.text = string.Format(GText.Get(20536u), compoundItemData.AddNum);
                // The stored success rate is capped at 100 for display.
                this.SuccessRate.text = string.Format("{0}%", Mathf.Min((int)compoundItemData.SucceseRate, 100));
                bool flag = Singleton<CompoundItemSys>.Inst.CheckCanFamouspay(Id);
                // Shows the but01 sprite when CheckCanFamouspay passes and but04 otherwise;
                // SendCompound repeats the same check before sending.
                this.ComoundBtu.sprite = ((!flag) ? MonoSingleton<UGUIManager>.Inst.GetSprite("but04") : MonoSingleton<UGUIManager>.Inst.GetSprite("but01"));
            }
        }
    }

    /// <summary>
    /// Indexed by the page enum's byte value in SetPageBtnColor.
    /// </summary>
    [UnityEngine.SerializeField]
    private UI091_CompoundItem.sPageKind[] mPageKind;

    /// <summary>
    /// Entry 0 is the toggle that ExpandMove recolours, and entries from 1 on slide out.
    /// SetEquipName indexes this array up to mEquipName.Length, so it needs at least that many
    /// entries.
    /// </summary>
    [UnityEngine.SerializeField]
    public UI091_CompoundItem.sFilterBtn[] mFilterBtn;

    [UnityEngine.SerializeField]
    public UI091_CompoundItem.sMainInfo mMainInfo = new UI091_CompoundItem.sMainInfo();

    [UnityEngine.SerializeField]
    public UI091_CompoundItem.sMainTopInfo mMainTopInfo = new UI091_CompoundItem.sMainTopInfo();

    [UnityEngine.SerializeField]
    public UI091_CompoundItem.sMainCompoundInfo mCopoundInfo = new UI091_CompoundItem.sMainCompoundInfo();

    [UnityEngine.SerializeField]
    public UI091_CompoundItem.sMainSourceInfo mSourceInfo = new UI091_CompoundItem.sMainSourceInfo();

    [SerializeField]
    private InfiniteScrollSys mScrollSys;

    [SerializeField]
    private GameObject mFilterListObj;

    [SerializeField]
    private GameObject[] LeftPanel;

    /// <summary>
    /// Survives hiding the panel; InitUI reuses it when CompoundItemSys.KeepUIDataReturn is set.
    /// </summary>
    public CompoundItemSys.ePageKind mNowPageKind;

    /// <summary>
    /// Item ids shown in the breadcrumb. Entry 0 is the selected recipe's result and later entries
    /// are ingredients drilled into; UpdateTopUnit hides entries deeper than mNowCompoundIdx.
    /// </summary>
    private List<ushort> mTopPageList = new List<ushort>();

    /// <summary>
    /// Recipe ids for the breadcrumb levels that have recipes; ToggleMainInfo(1) reads the one at
    /// mNowCompoundIdx.
    /// </summary>
    private List<ushort> mNowCompoundList = new List<ushort>();

    /// <summary>
    /// Recipe currently shown in the recipe view and sent by SendCompound.
    /// </summary>
    private ushort mNowCompoundItemId;

    /// <summary>
    /// Filled by TryCompoundItemData in ItemInfoDisplay and read by OpenDetailInfo.
    /// </summary>
    private CompoundItemInfo NowCompoundInfo;

    /// <summary>
    /// Which left panel is active: 0 for the detail info, 1 for the recipe view, 2 for the source
    /// view. It matches the LeftPanel index in ToggleMainInfo.
    /// </summary>
    private byte mUIKind;

    /// <summary>
    /// Grid index highlighted by UpdateUnit.
    /// </summary>
    private int NowSelect;

    /// <summary>
    /// Ingredient slot (0 to 3) last clicked; SelectCompoundEquip writes the picked bag index into
    /// this slot.
    /// </summary>
    private int mNowCheckSelect;

    /// <summary>
    /// Current depth in the breadcrumb; 0 is the recipe chosen in the grid.
    /// </summary>
    private int mNowCompoundIdx;

    /// <summary>
    /// Per recipe id, four bag indexes chosen for its ingredient slots; -1 means no item has been
    /// picked yet.
    /// </summary>
    private Dictionary<ushort, int[]> mBagIdxDic = new Dictionary<ushort, int[]>();

    /// <summary>
    /// Equipment ingredients at or above this colour level are tracked by a specific bag item
    /// instead of by count.
    /// </summary>
    private byte LimitColorLv = 3;

    /// <summary>
    /// Localized text ids for the filter button labels, assigned by position in SetEquipName.
    /// </summary>
    private uint[] mEquipName = new uint[]
    {
        20130u,
        20199u,
        20198u,
        20197u,
        20196u,
        20195u,
        20194u
    };

    /// <summary>
    /// True while the filter buttons are fanned out.
    /// </summary>
    private bool mExpandMoveFlag;

    public ushort NowCompoundItemId
    {
        get
        {
            return this.mNowCompoundItemId;
        }
    }

    public bool ExpandMoveFlag
    {
        get
        {
            return this.mExpandMoveFlag;
        }
    }

    protected override void OnLoadComplete()
    {
        this.mMainTopInfo.mScrollSys.Init();
        this.mScrollSys.Init();
    }

    /// <summary>
    /// Hiding sets KeepUIDataReturn so the next show restores the current page instead of resetting
    /// to All. CloseUI sets it back to false after LastPage, so that later value wins.
    /// </summary>
    protected override void OnShow(bool show)
    {
        if (show)
        {
            this.InitUI();
        }
        else
        {
            Singleton<CompoundItemSys>.Inst.KeepUIDataReturn = true;
        }
    }

    /// <summary>
    /// pageAy[0] selects the UI kind, so the array needs at least one element.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        Singleton<CompoundItemSys>.Inst.NowUIKind = EnumUtil.ToEnum<CompoundItemSys.eUIKind>(pageAy[0]);
        this.InitUI();
    }

    /// <summary>
    /// Only the Main kind is handled. Item data is reloaded for the page every time. A fresh open
    /// also resets the filter, labels, bag picks, selection and scroll position, while a return
    /// only refreshes the grid.
    /// </summary>
    private void InitUI()
    {
        switch (Singleton<CompoundItemSys>.Inst.NowUIKind)
        {
            case CompoundItemSys.eUIKind.Main:
                {
                    Singleton<CompoundItemSys>.Inst.InitData();
                    // Uses All on a fresh open and the remembered page when returning.
                    CompoundItemSys.ePageKind pageKind = (!Singleton<CompoundItemSys>.Inst.KeepUIDataReturn) ? CompoundItemSys.ePageKind.All : this.mNowPageKind;
                    this.mNowPageKind = pageKind;
                    Singleton<CompoundItemSys>.Inst.ItemDataList = Singleton<CompoundItemSys>.Inst.GetCompoundItemResult(this.mNowPageKind);
                    if (!Singleton<CompoundItemSys>.Inst.KeepUIDataReturn)
                    {
                        this.SetFilterObj(this.mNowPageKind == CompoundItemSys.ePageKind.Equip);
                        this.SetPageBtnColor<CompoundItemSys.ePageKind>(this.mNowPageKind);
                        this.SetEquipName();
                        this.BagIdxAyClear();
                        this.ItemInfoDisplay(0);
                        this.SetScrollExtend();
                    }
                    else
                    {
                        this.SelectBoxUpDate();
                    }
                    break;
                }
        }
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
        Singleton<CompoundItemSys>.Inst.KeepUIDataReturn = false;
    }

    public void OpenDetailInfo()
    {
        Singleton<DetailInfoSys>.Inst.OpenUI(DetailInfoSys.eOpenKind.OpenUI, this.NowCompoundInfo.MixItemInfo.ID);
    }

    public void CompoundProcess()
    {
        this.ToggleMainInfo(1);
    }

    /// <summary>
    /// In the source view (kind 2) this steps one breadcrumb level back, clamped at 0. From the
    /// other views it redraws the recipe at the current depth.
    /// </summary>
    public void ReturnCompoundProcess()
    {
        if (this.mUIKind == 2)
        {
            this.mNowCompoundIdx = Math.Max(this.mNowCompoundIdx - 1, 0);
        }
        this.ToggleMainInfo(1);
    }

    /// <summary>
    /// Checks run in order: the pay check, money against the recipe's AddNum, then the batch count.
    /// b is the smallest bag count divided by the required count. Example: needing 2 of A with 7 in
    /// the bag gives 3, and needing 1 of B with 5 gives 5, so b = 3.
    /// </summary>
    public void SendCompound()
    {
        if (!Singleton<CompoundItemSys>.Inst.CheckCanFamouspay(this.mNowCompoundItemId))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(21696u, new string[0]));
            return;
        }
        // Starting at 255 keeps the result inside a byte; if no ingredient has a non-zero Num it
        // stays 255.
        byte b = 255;
        sCompoundItem compoundItemData = Singleton<GData>.Inst.GetCompoundItemData(this.mNowCompoundItemId);
        if (compoundItemData.AddNum > Singleton<GPlayerData>.Inst.Money)
        {
            GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
            return;
        }
        bool flag = false;
        for (byte b2 = 0; b2 < compoundItemData.CompoundItemAy.Length; b2 += 1)
        {
            sItemType sItemType;
            // flag marks a recipe that consumes weapon or equipment ingredients at or above
            // LimitColorLv.
            if (compoundItemData.CompoundItemAy[(int)b2].ID > 0 && Singleton<GData>.Inst.TryGetItemType((int)compoundItemData.CompoundItemAy[(int)b2].ID, out sItemType) && Singleton<ItemSys>.Inst.CheckKindRange(sItemType.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) && sItemType.ColorLv >= this.LimitColorLv)
            {
                flag = true;
            }
            if (compoundItemData.CompoundItemAy[(int)b2].Num > 0)
            {
                int val = Singleton<CompoundItemSys>.Inst.GetBagItemTotalNum((ushort)compoundItemData.CompoundItemAy[(int)b2].ID) / (int)compoundItemData.CompoundItemAy[(int)b2].Num;
                b = (byte)Math.Min(val, (int)b);
            }
        }
        // High-grade equipment limits the send to one batch behind a confirmation box. Exactly one
        // possible batch is sent directly, and otherwise the player picks a count from 1 to b.
        if (flag || b == 1)
        {
            if (flag)
            {
                Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20336u, new string[0]), GText.Get(21752u, new string[0]), null, 0, null, 0, string.Empty, new OnClickEvent3(this.SendCompoundInfo), 1, string.Empty, TextAnchor.MiddleCenter);
            }
            else
            {
                this.SendCompoundInfo(null, 1);
            }
        }
        else
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20501u, new string[0]), GText.Get(20173u, new string[0]), 1, (int)b, 1, null, new OnClickEvent3(this.SendCompoundInfo), string.Empty);
        }
    }

    /// <summary>
    /// Builds a map from batch index to that batch's materials. High-grade equipment uses the bag
    /// index picked for its slot, or the first matching bag entry when none was picked. Lower
    /// equipment and formation books use the i-th bag entry for batch i. Ingredients of other kinds
    /// get no entry.
    /// </summary>
    private void SendCompoundInfo(GameObject Obj, int Num)
    {
        Dictionary<int, List<CompoundStuff>> dictionary = new Dictionary<int, List<CompoundStuff>>();
        sCompoundItem compoundItemData = Singleton<GData>.Inst.GetCompoundItemData(this.mNowCompoundItemId);
        for (int i = 0; i < Num; i++)
        {
            List<CompoundStuff> list = new List<CompoundStuff>();
            for (byte b = 0; b < compoundItemData.CompoundItemAy.Length; b += 1)
            {
                sItemType sItemType;
                if (compoundItemData.CompoundItemAy[(int)b].ID > 0 && Singleton<GData>.Inst.TryGetItemType((int)compoundItemData.CompoundItemAy[(int)b].ID, out sItemType))
                {
                    CompoundStuff compoundStuff = new CompoundStuff();
                    compoundStuff.StuffIndex = (byte)b;
                    compoundStuff.ItemId = (ushort)sItemType.ID;
                    if (Singleton<ItemSys>.Inst.CheckKindRange(sItemType.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
                    {
                        if (sItemType.ColorLv >= this.LimitColorLv)
                        {
                            int num = -1;
                            if (this.mBagIdxDic.ContainsKey(this.mNowCompoundItemId))
                            {
                                num = this.mBagIdxDic[this.mNowCompoundItemId][(int)b];
                            }
                            if (num == -1)
                            {
                                // With no pick stored, the first matching bag item is used and
                                // written back, but only when this recipe already has an entry in
                                // the map.
                                List<ItemInfo> bagItemInfo = Singleton<CompoundItemSys>.Inst.GetBagItemInfo((ushort)compoundItemData.CompoundItemAy[(int)b].ID);
                                num = (int)bagItemInfo[0].RealIdx;
                                if (this.mBagIdxDic.ContainsKey(this.mNowCompoundItemId))
                                {
                                    this.mBagIdxDic[this.mNowCompoundItemId][(int)b] = num;
                                }
                            }
                            compoundStuff.BagIndex = (ushort)num;
                            list.Add(compoundStuff);
                        }
                        else
                        {
                            List<ItemInfo> bagItemInfo2 = Singleton<CompoundItemSys>.Inst.GetBagItemInfo((ushort)sItemType.ID);
                            compoundStuff.BagIndex = bagItemInfo2[i].RealIdx;
                            list.Add(compoundStuff);
                        }
                    }
                    else if (sItemType.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.FormationBook_151))
                    {
                        List<ItemInfo> bagItemInfo3 = Singleton<CompoundItemSys>.Inst.GetBagItemInfo((ushort)sItemType.ID);
                        compoundStuff.BagIndex = bagItemInfo3[i].RealIdx;
                        list.Add(compoundStuff);
                    }
                }
            }
            dictionary.Add(i, list);
        }
        // Checks bag capacity for Num result items before sending; when it is over the limit a
        // message box is shown and nothing is sent.
        if (GFunction.CheckBagAddOverLimit(compoundItemData.ItemID, Num))
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(28097u, new string[0]), GText.Get(28009u, new string[0]), null, 0, null, 0, GText.Get(20001u, new string[0]), TextAnchor.MiddleCenter);
        }
        else
        {
            // 91 and the recipe id go to CompoundItemSys along with the batch count converted to a
            // byte and the material map.
            Singleton<CompoundItemSys>.Inst.SendCompoundInfo(91, this.mNowCompoundItemId, GUtil.ToByte<int>(Num), dictionary);
        }
    }

    /// <summary>
    /// The page kind comes from the clicked object's name. An empty result shows a warning and
    /// keeps the current page. Otherwise the filter row is collapsed if open, then the list, tab
    /// colours and grid are reset.
    /// </summary>
    public void PageSwitch(GameObject Obj)
    {
        CompoundItemSys.ePageKind btnConverKind = GFunction.GetBtnConverKind<CompoundItemSys.ePageKind>(Obj.name);
        List<CompoundItemInfo> list = new List<CompoundItemInfo>();
        list = Singleton<CompoundItemSys>.Inst.GetCompoundItemResult(btnConverKind);
        if (list.Count == 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(21244u, new string[0]));
            return;
        }
        this.mNowPageKind = btnConverKind;
        this.SetFilterObj(this.mNowPageKind == CompoundItemSys.ePageKind.Equip);
        if (this.ExpandMoveFlag)
        {
            this.ExpandMove();
        }
        Singleton<CompoundItemSys>.Inst.ItemDataList = list;
        this.SetPageBtnColor<CompoundItemSys.ePageKind>(this.mNowPageKind);
        this.ItemInfoDisplay(0);
        this.SetScrollExtend();
    }

    /// <summary>
    /// Dims every tab, then highlights the one at Convert.ToByte(pageKind); T therefore has to
    /// convert to a byte within mPageKind's range.
    /// </summary>
    public void SetPageBtnColor<T>(T pageKind)
    {
        for (int i = 0; i < this.mPageKind.Length; i += 1)
        {
            this.mPageKind[i].Btn.image.color = GColor.Game_Color_91;
            this.mPageKind[i].Name.color = GColor.Game_Color_91;
        }
        this.mPageKind[(int)Convert.ToByte(pageKind)].Btn.image.color = GColor.Game_Color_1;
        this.mPageKind[(int)Convert.ToByte(pageKind)].Name.color = GColor.Game_Color_21;
    }

    private void SetEquipName()
    {
        for (int i = 0; i < this.mEquipName.Length; i++)
        {
            this.mFilterBtn[i].BtnName.text = GText.Get(this.mEquipName[i]);
            this.SetPageClick(ref this.mFilterBtn[i].Btn, this.mFilterBtn[i].Btn.gameObject);
        }
    }

    /// <summary>
    /// Clearing listeners first keeps repeated setup from stacking handlers; each click collapses
    /// or expands the row and then applies the filter.
    /// </summary>
    private void SetPageClick(ref Button Btn, GameObject Obj)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(delegate
        {
            this.ExpandMove();
        });
        Btn.onClick.AddListener(delegate
        {
            this.SetEquipKind(Obj);
        });
    }

    /// <summary>
    /// Maps Btn01 to Btn06 to an equipment kind. FilterBtn only toggles the row, and any other name
    /// leaves the list empty and ends in the warning.
    /// </summary>
    private void SetEquipKind(GameObject Obj)
    {
        List<CompoundItemInfo> list = new List<CompoundItemInfo>();
        string name = Obj.name;
        switch (name)
        {
            case "Btn01":
                list = Singleton<CompoundItemSys>.Inst.GetCompoundItemEquipResult(CompoundItemSys.eEquipKind.Treasure);
                break;
            case "Btn02":
                list = Singleton<CompoundItemSys>.Inst.GetCompoundItemEquipResult(CompoundItemSys.eEquipKind.Shoe);
                break;
            case "Btn03":
                list = Singleton<CompoundItemSys>.Inst.GetCompoundItemEquipResult(CompoundItemSys.eEquipKind.InnerArmor);
                break;
            case "Btn04":
                list = Singleton<CompoundItemSys>.Inst.GetCompoundItemEquipResult(CompoundItemSys.eEquipKind.Armor);
                break;
            case "Btn05":
                list = Singleton<CompoundItemSys>.Inst.GetCompoundItemEquipResult(CompoundItemSys.eEquipKind.Helmet);
                break;
            case "Btn06":
                list = Singleton<CompoundItemSys>.Inst.GetCompoundItemEquipResult(CompoundItemSys.eEquipKind.Weapon);
                break;
            case "FilterBtn":
                return;
        }
        if (list.Count == 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(21244u, new string[0]));
            return;
        }
        Singleton<CompoundItemSys>.Inst.ItemDataList = list;
        this.ItemInfoDisplay(0);
        this.SetScrollExtend();
    }

    /// <summary>
    /// All tweens are joined, so the buttons move together over 0.15 seconds. Expanding moves
    /// button j to y -15+40j (button 1 to 25, button 2 to 65), and collapsing returns every button
    /// to -15. The flag flips immediately rather than when the tween ends.
    /// </summary>
    public void ExpandMove()
    {
        Vector3 a = new Vector3(0f, -15f, 0f);
        Vector3 b = new Vector3(0f, 40f, 0f);
        Sequence sequence = DOTween.Sequence().SetLoops(1);
        if (this.mExpandMoveFlag)
        {
            this.mFilterBtn[0].Btn.image.color = GColor.Game_Color_1;
            for (int i = this.mFilterBtn.Length - 1; i > 0; i--)
            {
                sequence.Join(this.mFilterBtn[i].Btn.GetComponent<RectTransform>().DOAnchorPos3D(a, 0.15f, false).SetAutoKill(true));
            }
        }
        else
        {
            this.mFilterBtn[0].Btn.image.color = GColor.Game_Color_91;
            for (int j = 1; j < this.mFilterBtn.Length; j++)
            {
                a += b;
                sequence.Join(this.mFilterBtn[j].Btn.GetComponent<RectTransform>().DOAnchorPos3D(a, 0.15f, false).SetAutoKill(true));
            }
        }
        this.mExpandMoveFlag = !this.mExpandMoveFlag;
    }

    public void SetFilterObj(bool Flag)
    {
        this.mFilterListObj.SetActive(Flag);
    }

    /// <summary>
    /// Shows breadcrumb units from 0 up to the current depth and highlights the current one; unit 0
    /// has no adorn. Clicking a shallower unit sets that depth and redraws its recipe.
    /// </summary>
    public void UpdateTopUnit(int count, ref CompoundTopInfoUnit.TopInfoUnit itemUnit)
    {
        if (count < 0)
        {
            return;
        }
        if (GUtil.CheckIndex<ushort>(this.mTopPageList, count) && count <= this.mNowCompoundIdx)
        {
            itemUnit.mUnitObj.SetActive(true);
            itemUnit.Adorn.SetActive(count != 0);
            ItemIconManager.ProcessNormal(ref itemUnit.mItem, this.mTopPageList[count], 0u, this.mNowCompoundIdx == count);
            itemUnit.mItem.Button.onClick.RemoveAllListeners();
            itemUnit.mItem.Button.onClick.AddListener(delegate
            {
                if (this.mNowCompoundIdx != count)
                {
                    this.mNowCompoundIdx = count;
                    this.ToggleMainInfo(1);
                }
            });
        }
        else
        {
            itemUnit.mUnitObj.SetActive(false);
        }
    }

    /// <summary>
    /// Each row holds three cells, so the data index is row*3+slot; row 2, slot 1 gives 7. The
    /// GodEquip marker follows bit 10 of the item's BitAy, and the dot shows when CheckCanFamouspay
    /// passes.
    /// </summary>
    public void UpdateUnit(int count, ref CompoundItemUnit.CompoundUnit[] itemUnit)
    {
        for (byte b = 0; b < itemUnit.Length; b += 1)
        {
            ushort num = (ushort)(count * 3 + (int)b);
            CompoundItemInfo compoundItemInfo = new CompoundItemInfo();
            if (Singleton<CompoundItemSys>.Inst.TryCompoundItemData(num, ref compoundItemInfo))
            {
                bool flag = Singleton<CompoundItemSys>.Inst.CheckCanFamouspay(compoundItemInfo.ID);
                ItemIconManager.ProcessNormal(ref itemUnit[(int)b].mItem, compoundItemInfo.MixItemInfo.ID, 0u, this.NowSelect == (int)num);
                sItemType e;
                if (Singleton<GData>.Inst.TryGetItemType(compoundItemInfo.MixItemInfo.ID, out e))
                {
                    itemUnit[(int)b].GodEquip.SetActive(GUtil.GetFlag(e.BitAy, 10));
                }
                itemUnit[(int)b].mDot.SetActive(flag);
            }
            else
            {
                ItemIconManager.ProcessClose(ref itemUnit[(int)b].mItem);
            }
            // The button is wired even for an empty cell; ItemInfoDisplay then updates NowSelect
            // and returns without changing the panels.
            this.SetItemInfoBtn(ref itemUnit[(int)b].mItem.Button, new ItemInfo(), num);
        }
    }

    private void SetItemInfoBtn(ref Button Btn, ItemInfo infoData, ushort Idx)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(delegate
        {
            this.ItemInfoDisplay(Idx);
            this.SelectBoxUpDate();
        });
    }

    public void ScrollMoveToSomeOne(int someOne)
    {
        this.mScrollSys.MoveToSomeOneForMutil(3, someOne);
        this.mScrollSys.RefreshData();
    }

    /// <summary>
    /// Resizes the grid for ItemDataCount at three per row, jumps to the first row and refreshes.
    /// </summary>
    public void SetScrollExtend()
    {
        this.mScrollSys.OneRowMuitItemExpand(3, Singleton<CompoundItemSys>.Inst.ItemDataCount);
        this.mScrollSys.MoveToSomeOneForMutil(3, 0);
        this.mScrollSys.RefreshData();
    }

    public void SelectBoxUpDate()
    {
        this.mScrollSys.RefreshData();
    }

    /// <summary>
    /// NowSelect is set before the lookup, so the highlight moves even when no data is found. On
    /// success the detail panel is filled, the breadcrumb is reset to this recipe, and all bag
    /// picks are cleared except a fresh -1 entry for this recipe.
    /// </summary>
    public void ItemInfoDisplay(int btnIdx)
    {
        this.NowSelect = btnIdx;
        if (!Singleton<CompoundItemSys>.Inst.TryCompoundItemData(btnIdx, ref this.NowCompoundInfo))
        {
            return;
        }
        this.ToggleMainInfo(0);
        this.mMainInfo.SetItemImage(this.NowCompoundInfo.MixItemInfo.ID, this.NowCompoundInfo.MixItemInfo.ColorLv);
        this.mMainInfo.SetName((string)this.NowCompoundInfo.MixItemInfo.Name, this.NowCompoundInfo.MixItemInfo.ColorLv);
        this.mMainInfo.SetKind((string)this.NowCompoundInfo.MixItemInfo.KindName);
        this.mMainInfo.SetNum((string)this.NowCompoundInfo.MixItemInfo.StackStr);
        this.mMainInfo.SetLimitLv(this.NowCompoundInfo.MixItemInfo.LimitLv);
        this.mMainInfo.SetAcuiton(this.NowCompoundInfo.MixItemInfo.IsAuciton);
        this.mMainInfo.SetMainInfo(this.NowCompoundInfo.MixItemInfo);
        this.mNowCompoundIdx = 0;
        this.mTopPageList.Clear();
        this.mTopPageList.Insert(this.mNowCompoundIdx, this.NowCompoundInfo.MixItemInfo.ID);
        this.mNowCompoundList.Clear();
        this.mNowCompoundList.Insert(this.mNowCompoundIdx, this.NowCompoundInfo.ID);
        this.mNowCompoundItemId = this.NowCompoundInfo.ID;
        this.BagIdxAyClear();
        this.SetBagIdxDic(this.mNowCompoundItemId);
    }

    /// <summary>
    /// For the recipe view, the recipe id for the current depth is read from mNowCompoundList
    /// through GUtil.CheckIndex before drawing. LeftPanel entry b is active only when b equals
    /// mKind, and the breadcrumb shows for kinds 1 and 2.
    /// </summary>
    public void ToggleMainInfo(byte mKind)
    {
        this.mUIKind = mKind;
        if (this.mUIKind == 1)
        {
            GUtil.CheckIndex<ushort>(this.mNowCompoundList, this.mNowCompoundIdx, ref this.mNowCompoundItemId);
            this.mCopoundInfo.SetCompoundProcess(this.mNowCompoundItemId);
        }
        for (byte b = 0; b < this.LeftPanel.Length; b += 1)
        {
            this.LeftPanel[(int)b].SetActive(b == mKind);
        }
        this.ShowTopItemAy(mKind == 1 || mKind == 2);
    }

    /// <summary>
    /// Re-wires the ingredient icons on every call. Up to four breadcrumb units fit, so scrolling
    /// stays off below depth 4. Deeper, the strip grows to depth+1 units and scrolls so the last
    /// four show; depth 5 gives 6 units starting at unit 2.
    /// </summary>
    public void ShowTopItemAy(bool Flag)
    {
        this.mMainTopInfo.Self.SetActive(Flag);
        if (!Flag)
        {
            return;
        }
        for (byte b = 1; b < this.mCopoundInfo.mItemIcon.Length; b += 1)
        {
            this.SetCompoundItemInfoBtn(ref this.mCopoundInfo.mItemIcon[(int)b].Button, this.mCopoundInfo.mItemIcon[(int)b].Self);
        }
        if (this.mNowCompoundIdx < 4)
        {
            this.mMainTopInfo.mScrollSys.CommonExpand(4);
            this.mMainTopInfo.mScrollSys.MoveToSomeOneForOneUnit(0);
            this.mMainTopInfo.mScrollRect.enabled = false;
        }
        else
        {
            this.mMainTopInfo.mScrollSys.CommonExpand(this.mNowCompoundIdx + 1);
            this.mMainTopInfo.mScrollSys.MoveToSomeOneForOneUnit(this.mNowCompoundIdx - 3);
            this.mMainTopInfo.mScrollRect.enabled = true;
        }
        this.mMainTopInfo.mScrollSys.RefreshData();
    }

    private void SetCompoundItemInfoBtn(ref Button Btn, GameObject Obj)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(delegate
        {
            this.SelectCompoundItem(Obj);
        });
    }

    /// <summary>
    /// The unit's name picks the slot, and an unknown name keeps the previous slot. High-grade
    /// equipment that the bag holds enough of opens the bag picker with the current pick, or -1 if
    /// there is none. Any other ingredient is drilled into one level deeper.
    /// </summary>
    public void SelectCompoundItem(GameObject Obj)
    {
        string name = Obj.name;
        switch (name)
        {
            case "ItemUnit 01":
                this.mNowCheckSelect = 0;
                break;
            case "ItemUnit 02":
                this.mNowCheckSelect = 1;
                break;
            case "ItemUnit 03":
                this.mNowCheckSelect = 2;
                break;
            case "ItemUnit 04":
                this.mNowCheckSelect = 3;
                break;
        }
        sCompoundItem compoundItemData = Singleton<GData>.Inst.GetCompoundItemData(this.mNowCompoundItemId);
        ItemInfo itemInfo;
        if (GFunction.TryGetItemInfo((ushort)compoundItemData.CompoundItemAy[this.mNowCheckSelect].ID, out itemInfo))
        {
            if (Singleton<ItemSys>.Inst.CheckKindRange(itemInfo.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) && itemInfo.ColorLv >= this.LimitColorLv && Singleton<CompoundItemSys>.Inst.GetBagItemTotalNum((ushort)compoundItemData.CompoundItemAy[this.mNowCheckSelect].ID) >= (int)compoundItemData.CompoundItemAy[this.mNowCheckSelect].Num)
            {
                int num = -1;
                if (this.mBagIdxDic.ContainsKey(this.mNowCompoundItemId))
                {
                    num = this.mBagIdxDic[this.mNowCompoundItemId][this.mNowCheckSelect];
                }
                Singleton<BagSys>.Inst.OpenCompoundEquip((ushort)compoundItemData.CompoundItemAy[this.mNowCheckSelect].ID, num);
            }
            else
            {
                this.mSourceInfo.ItemName.text = itemInfo.Name;
                this.mSourceInfo.SetMainSourceInfo(itemInfo);
                this.mNowCompoundIdx++;
                // A deeper entry left by an earlier path is overwritten instead of appended;
                // entries beyond the new depth stay in the list but UpdateTopUnit hides them.
                if (GUtil.CheckIndex<ushort>(this.mTopPageList, this.mNowCompoundIdx))
                {
                    this.mTopPageList[this.mNowCompoundIdx] = itemInfo.ID;
                }
                else
                {
                    this.mTopPageList.Add(itemInfo.ID);
                }
                CompoundItemInfo compoundItemInfo = new CompoundItemInfo();
                // An ingredient that has its own recipe gets fresh bag picks and opens in the
                // recipe view. Otherwise the source view is shown.
                if (Singleton<CompoundItemSys>.Inst.TyrCompoundItemDataCheckItemID(itemInfo.ID, ref compoundItemInfo))
                {
                    this.SetBagIdxDic(compoundItemInfo.ID);
                    // Insert moves any entries at or after this depth one place further down.
                    this.mNowCompoundList.Insert(this.mNowCompoundIdx, compoundItemInfo.ID);
                    this.ToggleMainInfo(1);
                }
                else
                {
                    this.ToggleMainInfo(2);
                }
            }
        }
    }

    /// <summary>
    /// Resets or creates the four -1 slots for a recipe, discarding earlier picks.
    /// </summary>
    public void SetBagIdxDic(ushort CompoundID)
    {
        if (this.mBagIdxDic.ContainsKey(CompoundID))
        {
            this.mBagIdxDic[CompoundID] = new int[]
            {
                -1,
                -1,
                -1,
                -1
            };
        }
        else
        {
            this.mBagIdxDic.Add(CompoundID, new int[]
            {
                -1,
                -1,
                -1,
                -1
            });
        }
    }

    public void BagIdxAyClear()
    {
        this.mBagIdxDic.Clear();
    }

    /// <summary>
    /// Stores the bag index chosen in the bag picker for the slot clicked last; nothing is stored
    /// when the current recipe has no entry.
    /// </summary>
    public void SelectCompoundEquip(ushort ItemBagIdx)
    {
        if (this.mBagIdxDic.ContainsKey(this.mNowCompoundItemId))
        {
            this.mBagIdxDic[this.mNowCompoundItemId][this.mNowCheckSelect] = (int)ItemBagIdx;
        }
    }

    /// <summary>
    /// The resource name is the GameObject's own name.
    /// </summary>
    public override string ResName
    {
        get
        {
            return base.name;
        }
    }
}
