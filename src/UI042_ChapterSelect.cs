/*
 * Shows a horizontally scrolling chapter selection screen for one difficulty at a time. At load,
 * ChapterDataInit groups the chapter table into rank entries keyed by rank and difficulty. Each
 * UpDataDifficicult then flattens the chosen difficulty into rank and chapter columns, fills the
 * fixed column objects, gathers each column's stage IDs and sizes the grid to the visible columns.
 * Clicking a chapter splices pooled level items in after it by widening the grid and shifting
 * later columns right, then tweens them into place; clicking again or changing difficulty reverses
 * this. Setting and rootInit must run before any refresh, since colCount sizes the column and
 * position arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MyIails;

public class UI042_ChapterSelect : BaseUGUI
{
    /// <summary>
    /// Setting the flag also toggles LockDragPanel, so the panel is active exactly while the flag
    /// is true. The flag is set while a scroll or level tween is in flight and blocks chapter
    /// clicks meanwhile.
    /// </summary>
    private bool BtnMoveShow
    {
        get { return mBtnMoveShow; }
        set
        {
            mBtnMoveShow = value;
            LockDragPanel.SetActive(mBtnMoveShow);
        }
    }

    #region 数据

    private const int BufferIndex = 2;

    /// <summary>
    /// Size of the level item pool and of the spare slots in All_ItemPos. It is also the multiplier
    /// for the stage digit in stage IDs, and for the rank when AddChapterItemList rebuilds arrange
    /// keys.
    /// </summary>
    private const int StageItme = 10;
    public UnityEngine.UI.ScrollRect Grid_ScrollRect;
    public GameObject GridRoot;
    public GameObject OriginalChpterItem;
    public GameObject LevelBtn;
    public GameObject LevelBtnPool;
    public GameObject LockDragPanel;
    [SerializeField] public TopButton[] TopButtonAy;
    public Text Text_UITitle;
    public Text Text_ButtonEasy;
    public Text Text_ButtonHard;
    public Text Text_ButtonReturn;
    public Text Text_ButtonTalent;
    public UnityEngine.UI.Button Button_Talent;
    public int colCount;
    private int Item_Width;
    private int Item_Hight;
    /// <summary>
    /// X offset of each column slot, one per chapter column plus StageItme spare slots; setAllPos
    /// shifts the entries after an opened column while its levels are shown.
    /// </summary>
    private Vector2[] All_ItemPos;
    /// <summary>
    /// Pool of level items built once in rootInit and lent to whichever chapter is open.
    /// </summary>
    LevelSelectItem.LevelItem[] StageItemAy;
    private RectTransform GridRoot_RectTransform;
    private RectTransform RootBtn_Recttransform;
    public List<sChapterArrange> ChapterList = new List<sChapterArrange>();
    /// <summary>
    /// Keyed by Rank * 10 + difficulty, e.g. rank 3 on Hard (2) is 32; filled once by
    /// ChapterDataInit.
    /// </summary>
    public Dictionary<uint, sChapterArrange> ChapterArrangeDic = new Dictionary<uint, sChapterArrange>();
    public sChapterItem[] Btn_ChapterAy;
    /// <summary>
    /// Flattened chapter-base rows for the current difficulty, in column order: each rank header
    /// followed by its chapters.
    /// </summary>
    List<sChapterBase> baseId = new List<sChapterBase>();
    /// <summary>
    /// Column whose levels are currently spliced in, or -1 when none is open.
    /// </summary>
    int NowOpenIndex = -1;
    /// <summary>
    /// Number of pooled level items shown after NowOpenIndex, which is also how many columns the
    /// grid was widened by.
    /// </summary>
    int needTemp = 0;
    bool mBtnMoveShow = false;
    /// <summary>
    /// Set by rootInit; OnShow uses it so the one-time build runs only once.
    /// </summary>
    bool firstcreat = false;
    UIDifficult NowDifficult = UIDifficult.Easy;
    /// <summary>
    /// Count of columns hidden as locked during the last render; UpDataDifficicult subtracts it
    /// from the grid width.
    /// </summary>
    ushort ColseChapterItem;
    /// <summary>
    /// Cleared when leaving for a battle or the talent page, so coming back keeps the open chapter
    /// instead of rebuilding and scrolling; set again on close or return.
    /// </summary>
    bool ShowCurrentLevel = true;

    #endregion

    /// <summary>
    /// Builds colCount chapter columns from the template, sizes the grid to all of them, fills
    /// All_ItemPos with evenly spaced x values and creates the level items under LevelBtnPool.
    /// Item_Width and Item_Hight are read before the loop because Creatobj places each column with
    /// them. The templates are hidden afterwards so only the clones show.
    /// </summary>
    public void rootInit()
    {
        GridRoot_RectTransform = GridRoot.transform.GetComponent<RectTransform>();
        RootBtn_Recttransform = OriginalChpterItem.transform.GetComponent<RectTransform>();
        GridRoot_RectTransform.sizeDelta = new Vector2(RootBtn_Recttransform.sizeDelta.x * colCount,
                                                       RootBtn_Recttransform.sizeDelta.y);
        Item_Width = Mathf.FloorToInt(RootBtn_Recttransform.sizeDelta.x);
        Item_Hight = Mathf.FloorToInt(RootBtn_Recttransform.sizeDelta.y);
        Btn_ChapterAy = new sChapterItem[colCount];
        for (int i = 0; i < Btn_ChapterAy.Length; i++)
        {
            Btn_ChapterAy[i].index = i;
            Btn_ChapterAy[i].item_obj = Creatobj(OriginalChpterItem, GridRoot, i);
            ChapterSelectItem mItem = Btn_ChapterAy[i].item_obj.GetComponent<ChapterSelectItem>();
            Btn_ChapterAy[i].Data = mItem.Item;
        }
        // e.g. with Item_Width 200 and colCount 12 this makes 22 slots at x = 0, 200, 400 and so
        // on.
        All_ItemPos = new Vector2[colCount + (StageItme)];
        for (int i = 0; i < All_ItemPos.Length; i++)
        {
            All_ItemPos[i] = new Vector2(i * Item_Width, 0);
        }
        //創建固定的10個ItemPool
        StageItemAy = new LevelSelectItem.LevelItem[StageItme];
        for (int i = 0; i < StageItemAy.Length; i++)
        {
            LevelSelectItem mItem = CreatLevelObj(LevelBtn, LevelBtnPool, i).GetComponent<LevelSelectItem>();

            StageItemAy[i] = mItem.mItem;
        }
        OriginalChpterItem.SetActive(false);
        LevelBtn.gameObject.SetActive(false);
        NowOpenIndex = -1;
        NowDifficult = UIDifficult.Easy;
        firstcreat = true;
    }

    /// <summary>
    /// Renders one column from a chapter-base row. A rank header row (Chapter and Stage both 0)
    /// shows only once stage 1 of chapter 1 of that rank is passed on the current difficulty. A
    /// chapter row shows only once its own stage 1 is passed. Hidden columns increment
    /// ColseChapterItem. Prize button listeners are removed first so re-rendering a column does not
    /// stack handlers.
    /// </summary>
    void SetChapterItemData(ref ChapterSelectItem.SelectItem ChapterItem, sChapterBase Data)
    {
        ChapterItem.Chapter.Button_Pirze.onClick.RemoveAllListeners();
        bool KeyCheck;
        if (Data.Rank != 0 && Data.Chapter == 0 && Data.Stage == 0)
        {
            KeyCheck = Singleton<GData>.Inst.CheckStagePass(GetStageID(Data.Rank, 1, 1));
            if (KeyCheck == false)
            {
                ChapterItem.Rank.Obj.SetActive(false);
                ChapterItem.Chapter.Obj.SetActive(false);
                ColseChapterItem++;

            }
            else
            {
                ChapterItem.Rank.Text_Rankname.text = GText.Get(Data.Name);
                ChapterItem.Rank.Obj.SetActive(true);
                ChapterItem.Chapter.Obj.SetActive(false);
            }
        }
        else
        {
            KeyCheck = Singleton<GData>.Inst.CheckStagePass(GetStageID(Data.Rank, Data.Chapter, 1));
            if (KeyCheck == false)
            {
                ChapterItem.Rank.Obj.SetActive(false);
                ChapterItem.Chapter.Obj.SetActive(false);
                ColseChapterItem++;

            }
            else
            {
                ChapterItem.Rank.Obj.SetActive(false);
                ChapterItem.Chapter.Obj.SetActive(true);
                // For a chapter row Stage is 0, so this reads the star total under an ID such as
                // 203002 for rank 2 chapter 3 on Hard, the same ID Button_CleanChapter builds.
                sChapterStar starSum = Singleton<GPlayerData>.Inst.GetStageStar(GetStageID(Data.Rank, Data.Chapter, Data.Stage));
                ChapterItem.Chapter.Text_Star.text = string.Format(GText.Get(20146), starSum.Star, starSum.StarSum);
                ChapterItem.Chapter.Text_ChapterName.text = GText.Get(Data.Name);
                ChapterItem.Chapter.Button_Pirze.onClick.AddListener(() =>
                {
                    Button_CleanChapter(GetCleanChapterID(Data.Rank, Data.Chapter));
                });
                // Any effect left from an earlier render is returned before one may be played
                // again, so repeated refreshes don't pile effects on the icon.
                MonoSingleton<EffectSys>.Inst.Return(ChapterItem.Chapter.PirzeEffect);
                // Three prize states: all stars with the reward flag set, all stars without the
                // flag (dot, shake and effect shown), and fewer stars (plain icon with no cue).
                if (starSum.Star == starSum.StarSum)
                {
                    if (Singleton<GPlayerData>.Inst.CheckFlagAy(Singleton<GData>.Inst.GetCleanChapterPrizeFlagID((uint)GetCleanChapterID(Data.Rank, Data.Chapter), (byte)NowDifficult)))
                    {
                        ChapterItem.Chapter.Image_Pirze.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_01440");
                        ChapterItem.Chapter.PirzeShack.enabled = false;
                        ChapterItem.Chapter.PirzeDot.SetActive(false);
                    }
                    else
                    {
                        ChapterItem.Chapter.PirzeDot.SetActive(true);
                        ChapterItem.Chapter.Image_Pirze.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_01439");
                        ChapterItem.Chapter.PirzeShack.enabled = true;
                        ChapterItem.Chapter.PirzeEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 31, true, ChapterItem.Chapter.Image_Pirze.gameObject.transform);
                    }
                }
                else
                {
                    ChapterItem.Chapter.Image_Pirze.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_01439");
                    ChapterItem.Chapter.PirzeShack.enabled = false;
                    ChapterItem.Chapter.PirzeDot.SetActive(false);
                }

            }
        }
    }

    /// <summary>
    /// Fills one pooled level item from a stage row: name, badge and frame, portrait, stars, sweep
    /// button and up to three rewards. Each helper sets every part it touches, so the same item can
    /// be reused for any stage.
    /// </summary>
    void SetLevelData(ref LevelSelectItem.LevelItem LevelItem, sChapterStage Data)
    {
        LevelItem.Text_LevelName.text = GText.Get(Data.StageName);
        //设置头像框类型
        SetPrompt(ref LevelItem, Data);
        SetLevelWarriorIcon(ref LevelItem, Data);
        SetLevelStar(ref LevelItem, Data);
        SetLevelChallengeTime(ref LevelItem, Data);
        SetLevelPrizeItem(ref LevelItem, Data.PrizedID);
    }

    void SetPrompt(ref LevelSelectItem.LevelItem LevelItem, sChapterStage Data)
    {
        LevelItem.Image_Prompt.gameObject.SetActive(true);
        LevelItem.Text_Prompt.gameObject.SetActive(true);
        switch (Data.Kind)
        {
            // Beelzebub and Elite stages get a badge and a shared frame; every other kind hides
            // the badge and uses a different frame.
            case EChapterBaseKind.Beelzebub:
                LevelItem.Image_Prompt.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk190");
                LevelItem.Text_Prompt.text = string.Empty;
                LevelItem.Image_Frame.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk041");
                break;
            case EChapterBaseKind.Elite:
                LevelItem.Image_Prompt.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk186");
                LevelItem.Text_Prompt.text = string.Empty;
                LevelItem.Image_Frame.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk041");
                break;
            default:
                LevelItem.Image_Prompt.gameObject.SetActive(false);
                LevelItem.Text_Prompt.gameObject.SetActive(false);
                LevelItem.Image_Frame.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk044");
                break;
        }
    }

    void SetLevelWarriorIcon(ref LevelSelectItem.LevelItem LevelItem, sChapterStage Data)
    {
        if (Data.Kind == EChapterBaseKind.Elite || Data.Kind == EChapterBaseKind.Beelzebub)
        {
            // The NPC's head icon number is zero-padded to four digits, so head icon 37 becomes
            // "H_0037".
            string HeadIconName = string.Format("H_{0:0000}", Singleton<GData>.Inst.GetSimpleAppearanceData(Singleton<GData>.Inst.GetNpcBasicData(Data.StageIcon).ModelAppear).HeadIcon);
            LevelItem.Image_Warrior.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(HeadIconName);
        }
        else
        {
            LevelItem.Image_Warrior.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk117");
        }
    }

    void SetLevelStar(ref LevelSelectItem.LevelItem LevelItem, sChapterStage Data)
    {
        // Ordinary stages colour each of the three stars from its own achievement flag. Award
        // stages use only the pass flag, which lights or dims all stars together.
        if (Data.Kind != EChapterBaseKind.Award)
        {
            LevelItem.Star[0].color = Singleton<GPlayerData>.Inst.CheckStageAchieve(Data.PassFlag) ? GColor.Game_Color_1 : GColor.DarkOrange;
            LevelItem.Star[1].color = Singleton<GPlayerData>.Inst.CheckStageAchieve(Data.TwoStarFlag) ? GColor.Game_Color_1 : GColor.DarkOrange;
            LevelItem.Star[2].color = Singleton<GPlayerData>.Inst.CheckStageAchieve(Data.ThreeStarFlag) ? GColor.Game_Color_1 : GColor.DarkOrange;
        }
        else
        {
            if (Singleton<GPlayerData>.Inst.CheckStageAchieve(Data.PassFlag))
            {
                for (int i = 0; i < LevelItem.Star.Length; i++)
                {
                    LevelItem.Star[i].color = GColor.Game_Color_1;
                }
            }
            else
            {
                for (int i = 0; i < LevelItem.Star.Length; i++)
                {
                    LevelItem.Star[i].color = GColor.DarkOrange;
                }
            }
        }
    }

    void SetLevelChallengeTime(ref LevelSelectItem.LevelItem LevelItem, sChapterStage Data)
    {
        // The sweep button appears only for stages with a nonzero ChallengeTime whose attack
        // record is not 0xff; otherwise the button is hidden and a fixed text is shown.
        if (Data.ChallengeTime != 0)
        {
            byte C = Singleton<GPlayerData>.Inst.GetStageAttack(Data.Challenge, 1);
            if (C != 0xff)
            {
                LevelItem.Button_Clean.gameObject.SetActive(true);
                LevelItem.Text_AtkTime.text = string.Empty;
                bool manyclean = Singleton<ChapterLevelSys>.Inst.CheckManyClean(Data);
                // Remaining sweeps, e.g. ChallengeTime 5 with 2 recorded attacks gives 3.
                int surpluscleantime = Data.ChallengeTime - Singleton<GPlayerData>.Inst.GetStageAttack(Data.Challenge, 1);
                LevelItem.Image_Clean.color = manyclean ? GColor.Game_Color_0 : GColor.Game_Color_91;
                LevelItem.Text_Clean.color = manyclean ? GColor.Game_Color_21 : GColor.Game_Color_91;
                LevelItem.Text_Clean.text = Data.ChallengeTime != 0 ? string.Format(GText.Get(20552), surpluscleantime) : string.Format(GText.Get(20552), StageItme);

                LevelItem.Button_Clean.onClick.RemoveAllListeners();
                // The lambda captures the count computed in this render, so the value it passes
                // changes only after the item is rendered again.
                LevelItem.Button_Clean.onClick.AddListener(() =>
                {
                    Singleton<ChapterLevelSys>.Inst.Button_ManyCleanOnClick(Data, surpluscleantime);
                });
            }
            else
            {
                LevelItem.Button_Clean.gameObject.SetActive(false);
                LevelItem.Text_AtkTime.text = GText.Get(20702);
            }
        }else{
            LevelItem.Button_Clean.gameObject.SetActive(false);
            LevelItem.Text_AtkTime.text = GText.Get(20702);
        }
    }

    /// <summary>
    /// Shows at most the first three rewards of the stage's prize. Slots for which CheckIndex finds
    /// no reward info get the lock icon, become non-interactable and lose their listeners. A slot
    /// left over from a stage with more rewards therefore cannot open a hint.
    /// </summary>
    void SetLevelPrizeItem(ref LevelSelectItem.LevelItem LevelItem, ushort prizeid)
    {
        sPrizeType nowstagePrize = Singleton<GData>.Inst.GetPrize(prizeid);
        sItemType[] ItemAy = new sItemType[nowstagePrize.Reward.Length];
        for (int i = 0; i < nowstagePrize.Reward.Length; i++)
        {
            ItemAy[i] = Singleton<GData>.Inst.GetItemType(nowstagePrize.Reward[i].ItemID);
        }
        //由于只需要显示3个item所以取出前3个物品
        sPrizeReward[] Reward = new sPrizeReward[Math.Min(3, nowstagePrize.Reward.Length)];
        // Copies at most three rewards, and extra rewards are not shown.
        Array.Copy(nowstagePrize.Reward, Reward, Reward.Length);

        RewardSys.sRewardInfo[] RewardInfoAy = ItemIconManager.GetRewardData(Reward);
        RewardSys.sRewardInfo RewardInfoData = new RewardSys.sRewardInfo();

        for (int i = 0; i < LevelItem.ItemAy.Length; i++)
        {
            if (GUtil.CheckIndex<RewardSys.sRewardInfo>(RewardInfoAy, i, ref RewardInfoData))
            {
                LevelItem.ItemAy[i].Self.SetActive(true);
                LevelItem.ItemAy[i].Button.interactable = true;
                ItemIconManager.ProcessReward(ref LevelItem.ItemAy[i], RewardInfoAy[i], false);
                LevelItem.ItemAy[i].Button.onClick.RemoveAllListeners();
                // Clicking a reward slot opens the item hint for that reward's ID.
                GFunction.SetButtonListen(ref LevelItem.ItemAy[i].Button, Button_RewardItemHint, RewardInfoAy[i].ID);
            }
            else
            {
                ItemIconManager.ProcessNoItemData(ref LevelItem.ItemAy[i], GConst.ITEM_LOCK_ICON);
                LevelItem.ItemAy[i].Button.interactable = false;
                LevelItem.ItemAy[i].Button.onClick.RemoveAllListeners();
            }
        }
    }

    public void Button_RewardItemHint(ushort RewardIdx)
    {
        GFunction.ItemHint(RewardIdx);
    }

    /// <summary>
    /// Packs a stage ID as Rank * 100000 + Chapter * 1000 + Stage * 10 + difficulty; rank 2,
    /// chapter 3, stage 4 on Hard gives 203042. With Stage 0 it names the chapter as a whole. The
    /// last digit comes from NowDifficult, so the same stage gets a different ID on each
    /// difficulty.
    /// </summary>
    uint GetStageID(byte Rank, byte Chapter, byte Stage)
    {
        uint ID = 0;
        ID = (uint)(Rank * 100000 + Chapter * 1000 + Stage * StageItme + (byte)NowDifficult);
        return ID;
    }

    /// <summary>
    /// Packs rank and chapter as Rank * 100 + Chapter, e.g. 203. Button_CleanChapter multiplies
    /// this by 1000 to reach the chapter's stage-0 ID.
    /// </summary>
    int GetCleanChapterID(byte Rank, byte Chapter)
    {
        int ID = 0;
        ID = Rank * 100 + Chapter;
        return ID;
    }

    /// <summary>
    /// Rebuilds the whole strip for NowDifficult in a fixed order: arrange entries, flattened base
    /// rows, then column contents and stage lists. After that the open chapter is collapsed and the
    /// grid resized. ColseChapterItem is zeroed first so the width counts only columns hidden in
    /// this pass; e.g. 14 rows with 4 locked leaves a grid 10 columns wide.
    /// </summary>
    public void UpDataDifficicult()
    {
        ChapterList.Clear();
        AddChapterItemList();

        baseId.Clear();
        AddBaseIDToList();

        ColseChapterItem = 0;
        AddLevelToChapterList();

        ResetGridPanel();
        ResetGridSize(baseId.Count - ColseChapterItem);
    }

    #region DataInit

    /// <summary>
    /// Probes keys i * 10 + difficulty for i from 0 up to the dictionary's count minus one, so
    /// ranks come out in ascending order. Only rank numbers below that count are looked up.
    /// </summary>
    void AddChapterItemList()
    {
        for (int i = 0; i < ChapterArrangeDic.Count; i++)
        {
            uint Key = (uint)(i * StageItme + (byte)NowDifficult);
            if (ChapterArrangeDic.ContainsKey(Key))
            {
                ChapterList.Add(ChapterArrangeDic[Key]);
            }
        }
    }

    void AddBaseIDToList()
    {
        for (int i = 0; i < ChapterList.Count; i++)
        {
            baseId.Add(Singleton<GData>.Inst.GetChapterBase(ChapterList[i].Rank.ChapterBaseID));
            for (int j = 0; j < ChapterList[i].Chapter.Count; j++)
            {
                baseId.Add(Singleton<GData>.Inst.GetChapterBase(ChapterList[i].Chapter[j].ChapterBaseID));
            }
        }
    }

    /// <summary>
    /// Columns past the number of base rows are hidden. For each used column, the stage list is
    /// created or cleared and the column is rendered. Stage numbers 1, 2, 3 and so on are then
    /// tried until GetStageID yields an ID missing from ChapterStageAy, so a gap in stage numbers
    /// ends the list.
    /// </summary>
    void AddLevelToChapterList()
    {
        for (int i = 0; i < Btn_ChapterAy.Length; i++)
        {
            if (i < baseId.Count)
            {
                if (Btn_ChapterAy[i].StageID == null)
                {
                    Btn_ChapterAy[i].StageID = new List<uint>();
                }
                else
                {
                    Btn_ChapterAy[i].StageID.Clear();
                }
                Btn_ChapterAy[i].item_obj.SetActive(true);
                Btn_ChapterAy[i].ChapterBaseID = baseId[i].ID;
                SetChapterItemData(ref Btn_ChapterAy[i].Data, baseId[i]);
                byte Stage = 1;
                uint ID = GetStageID(Singleton<GData>.Inst.GetChapterBase(Btn_ChapterAy[i].ChapterBaseID).Rank, Singleton<GData>.Inst.GetChapterBase(Btn_ChapterAy[i].ChapterBaseID).Chapter, Stage);
                while (Singleton<GData>.Inst.ChapterStageAy.ContainsKey(ID))
                {
                    if (Singleton<GData>.Inst.ChapterStageAy.ContainsKey(ID))
                    {
                        Btn_ChapterAy[i].StageID.Add(ID);
                    }
                    Stage++;
                    ID = GetStageID(Singleton<GData>.Inst.GetChapterBase(Btn_ChapterAy[i].ChapterBaseID).Rank, Singleton<GData>.Inst.GetChapterBase(Btn_ChapterAy[i].ChapterBaseID).Chapter, Stage);
                }
            }
            else
            {
                Btn_ChapterAy[i].item_obj.SetActive(false);
            }
        }
    }

    #endregion

    /// <summary>
    /// Re-renders the existing columns without rebuilding the lists, as used when returning to the
    /// screen, and rebinds each chapter button to its column index.
    /// </summary>
    public void RefreshChapterShowData()
    {
        ColseChapterItem = 0;
        if (Btn_ChapterAy != null)
        {
            for (int i = 0; i < Btn_ChapterAy.Length && i < baseId.Count; i++)
            {
                SetChapterItemData(ref Btn_ChapterAy[i].Data, baseId[i]);
                ChapterSelectItem mITem = Btn_ChapterAy[i].item_obj.GetComponent<ChapterSelectItem>();
                SetListenter(mITem.Item.Chapter.Button_ChapterItme, Buttion_ChapterOnClick, i);
            }
        }
    }

    /// <summary>
    /// Re-renders only the level items shown for the open chapter, stopping at needTemp because no
    /// more pooled items were laid out.
    /// </summary>
    public void RefreshLevelShowDate()
    {
        if (NowOpenIndex != -1)
        {
            for (int i = 0; i < Btn_ChapterAy[NowOpenIndex].StageID.Count; i++)
            {
                if (i >= needTemp)
                    return;
                SetLevelData(ref StageItemAy[i], Singleton<GData>.Inst.GetsChapterStage(Btn_ChapterAy[NowOpenIndex].StageID[i]));
                SetLevelBtnListenter(StageItemAy[i].Button_Level, Button_LevelOnClick, Btn_ChapterAy[NowOpenIndex].StageID[i]);
            }
        }
    }

    /// <summary>
    /// Scrolls the strip so the player's current chapter sits at the left edge.
    /// </summary>
    void MoveToCurrentChapter()
    {
        // CurrentStage is a stage ID; e.g. 203042 / 10 / 100 gives 203, so chapter is 3 and rank
        // 2.
        uint rank = Singleton<GPlayerData>.Inst.CurrentStage / 10 / 100;
        uint chapter = rank % 100;
        rank = rank / 100;
        if (chapter == 1 && rank == 1)
        {
            // Rank 1 chapter 1 opens column 1 directly instead of scrolling; column 0 is rank 1's
            // header when rank 1 comes first.
            Buttion_ChapterOnClick(1);
            return;
        }
        BtnMoveShow = true;
        // Counts columns to scroll: each earlier rank adds its header and its chapters, then the
        // chapter number is added. Targets within the first five columns need no scroll, so the
        // drag lock is released at once.
        uint movelevel = chapter;
        // e.g. target rank 2 chapter 3 where rank 1 has four chapters: 3 + (1 + 4) = 8, so the
        // grid moves to x = -8 * Item_Width.
        for (int i = 0; i < ChapterList.Count && ChapterList[i].Rank.Rank < rank; i++)
            movelevel += (uint)(1 + ChapterList[i].Chapter.Count);
        if (movelevel <= 5)
        {
            BtnMoveShow = false;
            return;
        }
        // The one-second tween keeps BtnMoveShow true until it completes, blocking chapter clicks
        // meanwhile.
        GridRoot_RectTransform.DOAnchorPos(new Vector2(Item_Width * movelevel * -1, GridRoot_RectTransform.anchoredPosition.y), 1, false)
        .OnComplete(() => { BtnMoveShow = false; });
    }

    public override string ResName { get { return "UI042"; } }

    /// <summary>
    /// Builds ChapterArrangeDic once resources are loaded, before the refresh code that reads it.
    /// </summary>
    protected override void OnLoadComplete()
    {
        ChapterDataInit();
        SetUIText();
    }

    /// <summary>
    /// The first showing runs the one-time build, with Setting before rootInit because rootInit
    /// sizes everything from colCount. Later showings only refresh the existing columns and open
    /// levels. When ShowCurrentLevel is set, the strip is rebuilt again and scrolled to the
    /// player's chapter.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            if (firstcreat == false)
            {
                NowDifficult = UIDifficult.Easy;
                SelectMarkAndColorChange();
                Setting();
                rootInit();
                UpDataDifficicult();

            }
            else
            {
                RefreshChapterShowData();
                RefreshLevelShowDate();
            }
            if (ShowCurrentLevel)
            {
                UpDataDifficicult();
                MoveToCurrentChapter();
            }
            CheckTalentOpen();
        }
    }

    /// <summary>
    /// Same flow as the bool overload, run on every call with page arguments.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        if (firstcreat == false)
        {
            NowDifficult = UIDifficult.Easy;
            SelectMarkAndColorChange();
            Setting();
            rootInit();
            UpDataDifficicult();
        }
        else
        {
            RefreshChapterShowData();
            RefreshLevelShowDate();
        }
        if (ShowCurrentLevel)
        {
            UpDataDifficicult();
            MoveToCurrentChapter();
        }
        CheckTalentOpen();
    }

    void SetUIText()
    {
        Text_UITitle.text = GText.Get(160726);//另一种选关界面
        Text_ButtonEasy.text = GText.Get(160851);
        Text_ButtonHard.text = GText.Get(160852);
        Text_ButtonReturn.text = GText.Get(20003);
        Text_ButtonTalent.text = GText.Get(161488);
    }

    /// <summary>
    /// The talent button is shown only when both the level and job checks pass, and hidden
    /// otherwise each time the screen shows.
    /// </summary>
    void CheckTalentOpen()
    {
        bool check = false;
        if (Singleton<GPlayerData>.Inst.Lv >= 17 && Singleton<GPlayerData>.Inst.Job != 9)
        {
            check = true;
        }
        Button_Talent.gameObject.SetActive(check);
    }

    #region Button

    /// <summary>
    /// Resets to Easy and rebuilds; the close and return buttons call it, so the next visit starts
    /// on Easy.
    /// </summary>
    public void UI_Refresh()
    {
        NowDifficult = UIDifficult.Easy;
        SelectMarkAndColorChange();
        UpDataDifficicult();
    }

    public void SetShowCurrentLevel(bool bol = true)
    {
        ShowCurrentLevel = bol;
    }

    /// <summary>
    /// Values above 255 are rejected before the byte cast. Accepted values become the difficulty;
    /// its tab is highlighted and the strip rebuilt, which also collapses any open chapter.
    /// </summary>
    public void Button_ChangeDifficult(int Difficult)
    {
        if (Difficult > 0xff)
            return;
        NowDifficult = (UIDifficult)((byte)Difficult);
        D.log("NowDifficult"+NowDifficult);
        SelectMarkAndColorChange();
        UpDataDifficicult();
    }

    /// <summary>
    /// Toggles a chapter's level items. Rank header columns ignore clicks, and any click during a
    /// tween only shows a message. Clicking the open column collapses it. Clicking another
    /// collapses the old one first, then counts the levels to show and splices them in.
    /// </summary>
    public void Buttion_ChapterOnClick(int index)
    {
        if (index > Btn_ChapterAy.Length)
            return;
        if (Singleton<GData>.Inst.CheckChapterBaseIsRank(Btn_ChapterAy[index].ChapterBaseID))
        {
            return;
        }

        if (BtnMoveShow)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Window, GText.Get(21353));
            return;
        }
        BtnMoveShow = true;
        if (NowOpenIndex == index)
        {
            ResetGridPanel();
            BtnMoveShow = false;
        }
        else
        {
            ResetGridPanel();
            NowOpenIndex = index;

            needTemp = 0;
            // Every pass tests StageID[0], so needTemp ends equal to the stage count when the
            // first stage is passed (Easy) or open (Hard, Hell), and 0 otherwise.
            for (int i = 0; i < Btn_ChapterAy[index].StageID.Count; i++)
            {
                switch (NowDifficult)
                {
                    case UIDifficult.Easy:
                        if (Singleton<ChapterLevelSys>.Inst.CheckStagePass(Btn_ChapterAy[index].StageID[0]))
                        {
                            needTemp++;
                        }
                        break;
                    case UIDifficult.Hard:
                        if (Singleton<ChapterLevelSys>.Inst.CheckStageOpen(Btn_ChapterAy[index].StageID[0]))
                        {
                            needTemp++;
                        }
                        break;
                    case UIDifficult.Hell:
                        if (Singleton<ChapterLevelSys>.Inst.CheckStageOpen(Btn_ChapterAy[index].StageID[0]))
                        {
                            needTemp++;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Widening and shifting happen before the pool items are moved, so later columns are
            // already out of the way when the level items tween in.
            if (needTemp != 0)
            {
                BtnMoveShow = true;
                addGridPanelSize(needTemp);
                setAllPos(index, needTemp);
                SetParetnFromPoolToChapter(needTemp, Btn_ChapterAy[index].item_obj);
            }
            // Show jumps the grid so the opened column sits at x = -index * Item_Width, then lays
            // out its levels.
            CoroutineMgr.StartCoroutineEx(Show(index, index));
        }
    }

    /// <summary>
    /// Locked stages only show a message. An open stage leads to the battle menu with the stage ID
    /// first in the arguments. ShowCurrentLevel is cleared so coming back keeps this chapter open.
    /// </summary>
    public void Button_LevelOnClick(uint Level_Index)
    {
        if (Singleton<ChapterLevelSys>.Inst.CheckStageOpen(Level_Index) == false)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Window, GText.Get(21111));
        }
        else
        {
            int[] npcAyAy = { (int)Level_Index, int.MaxValue, 0, 0, 0, 0, 0, 1 };
            MonoSingleton<UGUIManager>.Inst.NextPage((int)EUINum.UI045_Battle_Menu, npcAyAy);

            SetShowCurrentLevel(false);
            D.log(Level_Index);
        }
    }

    public void Button_CloseOnClick()
    {
        UI_Refresh();
        SetShowCurrentLevel(true);
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }

    public void Button__Return()
    {
        UI_Refresh();
        SetShowCurrentLevel(true);
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    public void Button_TalentOnClick()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage((int)EUINum.OfficeTalent, new int[1]);
        SetShowCurrentLevel(false);
    }

    public void Button_NewHand()
    {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Window, GText.Get(20541));
    }

    /// <summary>
    /// Zero means no chapter and is ignored. With stars missing, the reward box only previews the
    /// chapter prize. With all stars, the claim request goes out with difficulty 1, 2 or 3, the
    /// same values as the enum.
    /// </summary>
    public void Button_CleanChapter(int Button_CleanChapterPrizeID)
    {
        if (Button_CleanChapterPrizeID == 0)
            return;
        //拿Rank拿Chapt組合為ID
        uint CleanChapterStageid = (uint)(Button_CleanChapterPrizeID * 1000 + (byte)NowDifficult);
        // e.g. 203 on Hard gives 203002, the chapter's stage-0 star record.
        sChapterStar starSum = Singleton<GPlayerData>.Inst.GetStageStar(CleanChapterStageid);
        if (starSum.Star != starSum.StarSum)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Window, GText.Get(20547));
            Singleton<RewardBoxSys>.Inst.SetRewards(Singleton<GData>.Inst.GetCleanChapterPrizeID((uint)Button_CleanChapterPrizeID, (byte)NowDifficult));
            Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(28042), GText.Get(160378), string.Empty);
        }
        else
        {
            switch (NowDifficult)
            {
                case UIDifficult.Easy:
                    SendSocket((uint)Button_CleanChapterPrizeID, 1);
                    break;
                case UIDifficult.Hard:
                    SendSocket((uint)Button_CleanChapterPrizeID, 2);
                    break;
                case UIDifficult.Hell:
                    SendSocket((uint)Button_CleanChapterPrizeID, 3);
                    break;
                default:
                    break;
            }
        }
    }

    #endregion

    /// <summary>
    /// Binds a button to Buttion_ChapterOnClick for one index, clearing old listeners first.
    /// </summary>
    private void Button_Addlistenter(UnityEngine.UI.Button ButtonObj, int index)
    {
        ButtonObj.onClick.RemoveAllListeners();
        ButtonObj.onClick.AddListener(() =>
                                    {
                                        Buttion_ChapterOnClick(index);
                                    });
    }

    /// <summary>
    /// Clearing before adding, here and in SetLevelBtnListenter, makes rebinding a reused button
    /// replace its handler rather than add a second one.
    /// </summary>
    private void SetListenter(UnityEngine.UI.Button btn, Action<int> CallBtnFun, int index)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
                                    {
                                        CallBtnFun(index);
                                    });
    }

    private void SetLevelBtnListenter(UnityEngine.UI.Button btn, Action<uint> CallBtnFun, uint index)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            CallBtnFun(index);
        });
    }

    /// <summary>
    /// Undoes an open chapter: pool items go back to LevelBtnPool, the grid shrinks by needTemp
    /// columns, and later columns shift back by the same amount. e.g. after opening column 4 with 3
    /// levels, slots 5 onward return 3 widths left.
    /// </summary>
    void ResetGridPanel()
    {
        if (NowOpenIndex != -1)
        {
            //原Item先關閉，放到OriPool
            ResetPool();
            int Temp = needTemp * -1;
            addGridPanelSize(Temp);
            setAllPos(NowOpenIndex, Temp);
            needTemp = 0;
            NowOpenIndex = -1;
        }
    }

    #region Color & Mark

    /// <summary>
    /// Tab i stands for difficulty i + 1, so Easy (1) highlights tab 0.
    /// </summary>
    void SelectMarkAndColorChange()
    {
        for (int i = 0; i < TopButtonAy.Length; i++)
        {
            if ((byte)NowDifficult == i + 1)
            {
                TopButtonAy[i].ButtonBg.color = GColor.Game_Color_1;
                TopButtonAy[i].SelectMark.SetActive(true);
            }
            else
            {
                TopButtonAy[i].ButtonBg.color = GColor.Game_Color_91;
                TopButtonAy[i].SelectMark.SetActive(false);
            }
        }
    }

    #endregion

    #region MoveTween

    /// <summary>
    /// Tweens an item over 0.8 seconds by MovePos relative to its current position. Each tween's
    /// completion clears BtnMoveShow, so the lock lifts when level tweens end.
    /// </summary>
    void BtnMove(Vector2 MovePos, GameObject MoveObj)
    {
        RectTransform Rt = MoveObj.GetComponent<RectTransform>();
        Vector2 nowPos = Rt.anchoredPosition + MovePos;
        Rt.DOAnchorPos(nowPos, 0.8f).SetAutoKill(false).OnComplete(() => { BtnMoveShow = false; });
    }

    /// <summary>
    /// Level i slides right by (i + 1) of its own widths from the chapter's position; e.g. the
    /// third level ends three of its widths past the chapter.
    /// </summary>
    void LevelItemShow(GameObject Levelitem, int index)
    {
        RectTransform Rt = Levelitem.GetComponent<RectTransform>();
        Vector2 MovePos = new Vector2(Rt.sizeDelta.x, 0f);
        MovePos = MovePos * (index + 1);
        BtnMove(MovePos, Levelitem);
        Levelitem.gameObject.SetActive(true);
    }
    #endregion
    //从ItemPool塞入到ChapterItem
    void SetParetnFromPoolToChapter(int Need, GameObject chapter)
    {
        // If more levels are needed than the pool holds, none are attached.
        if (Need > StageItemAy.Length)
            return;
        for (int i = 0; i < Need; i++)
        {
            StageItemAy[i].obj.SetActive(true);
            StageItemAy[i].obj.transform.SetParent(chapter.transform);
            // Starting each item at the chapter's position is what LevelItemShow's relative tween
            // measures from.
            StageItemAy[i].obj.transform.position = chapter.transform.position;

        }
    }
    //回收Item
    void ResetPool()
    {
        // Returns every pooled item, not only those in use, so the pool is whole again whatever
        // was open.
        for (int i = 0; i < StageItemAy.Length; i++)
        {
            StageItemAy[i].obj.transform.SetParent(LevelBtnPool.transform);
            StageItemAy[i].obj.transform.transform.position = LevelBtnPool.transform.position;
            StageItemAy[i].obj.SetActive(false);
        }
    }

    /// <summary>
    /// Runs the jump and then the layout one after the other through CoroutineMgr; moveLevel is the
    /// number of columns to scroll by.
    /// </summary>
    public IEnumerator Show(int index, int moveLevel)
    {
        yield return CoroutineMgr.StartCoroutineEx(ShowMoveCurrentLevel(moveLevel)).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(ShowLevelItem(index)).coroutine;
    }

    public IEnumerator ShowLevelItem(int index)
    {
        for (int i = 0; i < Btn_ChapterAy[index].StageID.Count; i++)
        {
            // Stops at needTemp, like RefreshLevelShowDate, and at the end of the fixed item pool.
            if (i >= needTemp || i >= StageItemAy.Length)
            {
                yield break;
            }
            SetLevelData(ref StageItemAy[i], Singleton<GData>.Inst.GetsChapterStage(Btn_ChapterAy[index].StageID[i]));
            LevelItemShow(StageItemAy[i].obj, i);
            SetLevelBtnListenter(StageItemAy[i].Button_Level, Button_LevelOnClick, Btn_ChapterAy[index].StageID[i]);
        }
    }

    /// <summary>
    /// Sets the position at once rather than tweening it.
    /// </summary>
    public IEnumerator ShowMoveCurrentLevel(int moveLevel)
    {
        GridRoot_RectTransform.anchoredPosition = new Vector2(Item_Width * moveLevel * -1, GridRoot_RectTransform.anchoredPosition.y);
        yield break;
    }

    #region  Pool & Crear & Lsit

    /// <summary>
    /// Clones one column under GridRoot and binds its button to its index. rootInit passes only
    /// indexes below colCount, so col is 0 and all columns share one row at x = index * Item_Width.
    /// </summary>
    GameObject Creatobj(GameObject original, GameObject RootParent, int index)
    {
        GameObject obj = GameObject.Instantiate(original);
        obj.transform.SetParent(RootParent.transform);
        obj.name = original.name + index.ToString();
        ChapterSelectItem mItem = obj.GetComponent<ChapterSelectItem>();
        SetListenter(mItem.Item.Chapter.Button_ChapterItme, Buttion_ChapterOnClick, index);
        int col = index / colCount;
        int Row = index % colCount;
        RectTransform mTrans = obj.GetComponent<RectTransform>();
        mTrans.anchoredPosition3D = Vector3.zero;
        mTrans.anchoredPosition = new Vector2(Row * Item_Width, (-1 * col) * Item_Hight);
        mTrans.localScale = Vector3.one;
        return obj;
    }

    /// <summary>
    /// Clones a level item under the pool root at local origin with unit scale. No listener is
    /// bound here; SetLevelBtnListenter does that when the item is filled.
    /// </summary>
    GameObject CreatLevelObj(GameObject original, GameObject RootParent, int index)
    {
        GameObject obj = GameObject.Instantiate(original);
        obj.transform.SetParent(RootParent.transform);
        obj.transform.position = Vector3.zero;
        obj.name = original.name + index;
        obj.transform.localPosition = Vector3.zero;
        RectTransform mTrans = obj.GetComponent<RectTransform>();
        mTrans.localScale = Vector3.one;
        return obj;
    }

    /// <summary>
    /// add is positive when levels are spliced in and negative when they are removed. Slot
    /// positions after index shift by add widths, and every column is re-placed from its fixed
    /// slot.
    /// </summary>
    void setAllPos(int index, int add)
    {
        if (index > All_ItemPos.Length)
            return;
        for (int i = index + 1; i < All_ItemPos.Length; i++)
        {
            All_ItemPos[i] = All_ItemPos[i] + new Vector2(add * Item_Width, 0);
        }
        for (int i = 0; i < Btn_ChapterAy.Length; i++)
        {
            RectTransform mTrans = Btn_ChapterAy[i].item_obj.GetComponent<RectTransform>();
            mTrans.anchoredPosition = All_ItemPos[Btn_ChapterAy[i].index];
        }
    }

    /// <summary>
    /// Adjusts only the width, relative to the current size, by whole column widths.
    /// </summary>
    void addGridPanelSize(int AddNode)
    {
        GridRoot_RectTransform.sizeDelta = GridRoot_RectTransform.sizeDelta + new Vector2(AddNode * Item_Width, 0);
    }
    /// <summary>
    /// Sets width and height absolutely, discarding any widening from an open chapter.
    /// </summary>
    void ResetGridSize(int amount)
    {
        GridRoot_RectTransform.sizeDelta = new Vector2(amount * Item_Width, Item_Hight);
    }

    #endregion

    #region Data

    /// <summary>
    /// Sorts the chapter table by row shape. Rank header rows (Chapter and Stage 0) create one
    /// arrange entry per difficulty from 1 up to the row's Difficult. Chapter rows (Stage 0) join
    /// the entry for each of their difficulties. Stage rows join their chapter's stage list with a
    /// number built like GetStageID's. A chapter row whose rank entry is missing, or a stage row
    /// whose chapter is missing from its entry, is logged instead of attached. Dictionary.Add
    /// throws on a repeated rank and difficulty key.
    /// </summary>
    void ChapterDataInit()
    {
        #region 章節初始化
        foreach (KeyValuePair<uint, sChapterBase> item in Singleton<GData>.Inst.ChapterBaseAy)
        {
            //章節初始化排列
            if (item.Value.Rank != 0 && item.Value.Chapter == 0 && item.Value.Stage == 0)
            {
                for (byte i = 1; i <= (byte)item.Value.Difficult; i++)
                {
                    uint Key = (uint)(item.Value.Rank * 10) + (uint)i;
                    sChapterArrange ArrangeData = new sChapterArrange();
                    ArrangeData.Rank.Rank = item.Value.Rank;
                    ArrangeData.Rank.RankName = item.Value.Name;
                    ArrangeData.Rank.ChapterBaseID = item.Key;
                    ArrangeData.Chapter = new List<sChapter>();
                    ChapterArrangeDic.Add(Key, ArrangeData);
                }
                continue;
            }

            //章節資料
            if (item.Value.Rank != 0 && item.Value.Chapter != 0 && item.Value.Stage == 0)
            {
                for (byte i = 1; i <= (byte)item.Value.Difficult; i++)
                {
                    uint Key = (uint)(item.Value.Rank * 10) + (uint)i;
                    if (ChapterArrangeDic.ContainsKey(Key))
                    {
                        sChapter ChapterData = new sChapter();
                        ChapterData.Chapter = item.Value.Chapter;
                        ChapterData.ChapterName = item.Value.Name;
                        // Clean ID here is Rank * 10 + Chapter, e.g. 23 for rank 2 chapter 3.
                        uint CleanID = (uint)(item.Value.Rank * StageItme + item.Value.Chapter);
                        ChapterData.RewardNo = Singleton<GData>.Inst.GetCleanChapterPrizeID(CleanID, i);
                        ChapterData.RewardFlag = Singleton<GData>.Inst.GetCleanChapterPrizeFlagID(CleanID, i);
                        ChapterData.ChapterBaseID = item.Key;
                        ChapterData.Stage = new List<sStage>();
                        ChapterArrangeDic[Key].Chapter.Add(ChapterData);
                    }
                    else
                    {
                        D.log("無該階段:" + Key);
                    }
                }
                continue;
            }

            //關卡資料
            if (item.Value.Rank != 0 && item.Value.Chapter != 0 && item.Value.Stage != 0)
            {
                for (byte i = 1; i <= (byte)item.Value.Difficult; i++)
                {
                    uint Key = (uint)(item.Value.Rank * 10) + (uint)i;
                    sStage StageData = new sStage();
                    StageData.StageName = item.Value.Name;
                    StageData.StageNo = (uint)(item.Value.Rank * 100000 + item.Value.Chapter * 1000) + (uint)(item.Value.Stage * 10) + (uint)i;
                    int index = ChapterArrangeDic[Key].Chapter.FindIndex(da => da.Chapter == item.Value.Chapter);
                    if (index >= 0)
                    {
                        ChapterArrangeDic[Key].Chapter[index].Stage.Add(StageData);
                    }
                    else
                    {
                        D.log("關卡資料錯誤Rank" + item.Value.Rank + "章節" + item.Value.Chapter + "關卡" + item.Value.Stage);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// colCount counts rows with Stage 0, meaning rank headers and chapters, by looking up keys 1
    /// through the table's count. This is the number of column objects rootInit builds.
    /// </summary>
    public void Setting()
    {
        colCount = 0;
        //假設章無表資料就需要休行和寬度--
        for (uint i = 1; i <= Singleton<GData>.Inst.ChapterBaseAy.Count; i++)
        {
            if (Singleton<GData>.Inst.ChapterBaseAy[i].Stage == 0)
            {
                colCount++;
            }
        }
    }
    #endregion


    /// <summary>
    /// The packet carries the chapter ID as a dword followed by the difficulty byte, in push order,
    /// and is sent as a chapter info request.
    /// </summary>
    private void SendSocket(uint CheapID, byte DifficultKind)
    {
        TPacket.PushDWord(CheapID);//int32 Id
        TPacket.PushByte(DifficultKind);
        GSocket.SendMsg((byte)EServerMessage.ChapterCmd, (byte)EChapterProto.InfoReq, true);
    }
    #region 内部自定义类型

    /// <summary>
    /// One column slot: index is fixed at creation and selects its All_ItemPos entry, while
    /// ChapterBaseID and StageID change with each rebuild.
    /// </summary>
    public struct sChapterItem
    {
        public int index;
        public uint ChapterBaseID;
        public List<uint> StageID;
        public GameObject item_obj;
        public ChapterSelectItem.SelectItem Data;

        public sChapterItem(bool bol)
        {
            index = 0;
            ChapterBaseID = 0;
            StageID = null;
            item_obj = null;
            Data = default(ChapterSelectItem.SelectItem);
        }
    }



    /// <summary>
    /// The numeric values form the last digit of stage IDs and arrange keys, and pick TopButtonAy
    /// entries as value - 1.
    /// </summary>
    public enum UIDifficult : byte
    {
        Easy = 1,
        Hard = 2,
        Hell = 3
    }

    /// <summary>
    /// One difficulty tab; when selected, its background is tinted and its mark shown.
    /// </summary>
    [Serializable]
    public struct TopButton
    {
        public UnityEngine.UI.Image ButtonBg;
        public GameObject SelectMark;
    }

    #endregion
}
