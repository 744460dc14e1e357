/*
 * Drives a stage detail panel and the left, right and neutral layouts of a talk screen. The panel
 * keeps one chapter stage record in ChapterLevelData. OnShow or the stage arrows load that record,
 * and the Set/Check/Show methods then redraw stars, attempts, rewards, the model and button looks
 * from it. The click handlers pass the same record, and the remaining attempt count in
 * SurplusCleanTime, on to the chapter, battle and report systems. The talk pipe classes share one
 * interface, and each places models, names and draw order for one speaker side on the talk UI they
 * are given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Stage detail page. Most state lives in ChapterLevelData, so a method that redraws must run after
/// SetChapterLevelData has replaced the record.
/// </summary>
public class UI045_ChapterLevel : BaseUGUI
{
    /// <summary>
    /// Decides whether a successful challenge first jumps back to the main UI (ReturnMain) or
    /// leaves the current page stack in place (StayUI).
    /// </summary>
    private enum EOpenKind : int
    {
        ReturnMain = 0,
        StayUI,
    }

    /// <summary>
    /// Attempt count used when a stage has no challenge limit, for both SurplusCleanTime and the
    /// multi-clear label.
    /// </summary>
    private const byte Max_Clear = 10;
    /// <summary>
    /// Number of prize entries shown as icons, and the index where the summed currency entries
    /// begin.
    /// </summary>
    private const byte Max_Pirze = 3;
    private const byte Max_Achieve = 3;

    /// <summary>
    /// Pathfinding target taken from the page arguments and held until a challenge starts, when it
    /// is handed to GPlayerData.
    /// </summary>
    private sPathFindNpc mWaitPtf;
    private EWaitPathFindCond mWaitCond;

    /// <summary>
    /// Reset to ReturnMain on every show; only page argument 7 or an Award stage changes it.
    /// </summary>
    private EOpenKind UI_OpenKind;
    private sChapterStage ChapterLevelData;

    //Title
    public Text Text_Title;
    public Text Text_AtkTime;

    //LevelReward
    public Text Text_PrizeTitle;
    public sItemIcon[] ItemIcon_Prize;
    public Text Text_EXP;
    public Text Text_Merit;
    public Text Text_Money;
    public Button Button_Report;
    public RawImage RawImage_BG;
    public RawImage RawImage_SL;

    /// <summary>
    /// Attempts left, computed by ChallengeTimeShowDate and passed to the clear and challenge
    /// checks, so it must be refreshed before those buttons are used.
    /// </summary>
    private int SurplusCleanTime;

    //key
    public Text Text_AchieveTitle;

    [SerializeField]
    public AchieveStar[] AchieveStarAy;

    //Clear
    public Image Image_ManyClean;
    public Text Text_ManyClean;
    public Outline Outline_ManyClean;
    public Button Button_ManyClean;

    public Image Image_Clean;
    public Text Text_Clean;
    public Outline Outline_Clean;
    public Button Buttton_Clean;

    public Image Image_Challenge;
    public Text Text_Challenge;
    public Button Button_Challenge;

    public Text Text_ChallengePowerFirst;
    public Text Text_ChallengePower;

    public Text Text_ButtonReturn;
    public Text Text_ButtonReport;

    //Other
    public Image Image_LevelKind;
    public Transform ModelPosition;
    public GameObject Button_StageClickR, Button_StageClickL;

    //雙倍獎勵
    public GameObject Obj_RewardRoot;
    public Text Text_RewardTitle;

    /// <summary>
    /// One row of the reward multiplier list; SetDoubleRewardData labels row i as multiplier i+1.
    /// </summary>
    [Serializable]
    public struct sDoubleReward
    {
        public Image Image_Reward;
        public Text Text_Ratio;
        public Text Text_Explanation;
        public Button Button_Receive;
        public Text Button_ReceiveText;
    }

    public sDoubleReward[] DoubleRewardAy;

    public override string ResName
    {
        get
        {
            return "UI045";
        }
    }

    /// <summary>
    /// Gives the panel an empty record before any show so early calls read a zero ID instead of
    /// stale data.
    /// </summary>
    protected override void OnLoadComplete()
    {
        ChapterLevelData = new sChapterStage();
    }

    /// <summary>
    /// pageAy layout: [0] stage ID, [1..6] pathfinding target (scene, search kind, scene index, X
    /// and Y in thousandths, wait condition), [7] open kind. For [1] and [7], int.MaxValue means
    /// "not given".
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        UI_OpenKind = EOpenKind.ReturnMain;
        Button_StageClickR.SetActive(true);
        Button_StageClickL.SetActive(true);
        // The switch reacts only at indices 0, 1 and 7. Case 1 reads slots 1 to 6 itself, so slots
        // 2 to 6 fall through with no action.
        for (int i = 0; i < pageAy.Length; i++)
        {
            switch (i)
            {
                case 0:
                    // A stage remembered by the arrow buttons wins over the page argument, so
                    // going back to this page reopens the last stage browsed.
                    if (Singleton<ChapterLevelSys>.Inst.SelectStageID != 0)
                    {
                        SetChapterLevelData(Singleton<ChapterLevelSys>.Inst.SelectStageID);
                    }
                    else
                    {
                        SetChapterLevelData((uint)pageAy[0]);
                    }

                    // A missing stage returns here, so the button colours and model audio below
                    // are skipped for that show.
                    if (ChapterLevelData.ID == 0)
                    {
                        D.log("無此關卡");
                        return;
                    }

                    CoroutineMgr.StartCoroutineEx(ShowModel());
                    TextureManager.Load("T_004", RawImage_BG, true);
                    TextureManager.Load("T_002", RawImage_SL, true);
                    SetChapterLevel();
                    CheckLevelKind();
                    break;
                case 1:
                    // When a pathfinding target is given, the stage arrows are hidden so the
                    // player cannot switch away from the stage the target belongs to.
                    if (pageAy[1] != int.MaxValue)
                    {
                        this.mWaitPtf.Clear();
                        this.mWaitPtf.SceneID = (ushort)pageAy[1];
                        this.mWaitPtf.SearchKind = (byte)pageAy[2];
                        this.mWaitPtf.SceneIndex = (ushort)pageAy[3];
                        // Coordinates arrive as integers in thousandths, e.g. 12500 becomes 12.5f.
                        this.mWaitPtf.X = ((float)pageAy[4] / 1000f);
                        this.mWaitPtf.Y = ((float)pageAy[5] / 1000f);
                        this.mWaitCond = EWaitPathFindCond.Win;
                        // The wait condition defaults to Win, and only an argument that passes the
                        // range check for 0..2 replaces it.
                        if (GFunction.CheckClamp(pageAy[6], 0, 2))
                        {
                            this.mWaitCond = (EWaitPathFindCond)pageAy[6];
                        }
                        Button_StageClickR.SetActive(false);
                        Button_StageClickL.SetActive(false);
                    }
                    break;
                // Read as its own case so that an open kind can be given even when slot 1 holds
                // int.MaxValue.
                case 7:
                    if (pageAy[7] != int.MaxValue)
                    {
                        UI_OpenKind = (EOpenKind)pageAy[7];
                    }
                    break;
            }
        }

        // Runs after the switch, so it uses whatever stage case 0 loaded.
        CheckButtonColor();
        PlayModelAudio();
    }

    private void SetUIText()
    {
        Text_PrizeTitle.text = GText.Get(20549);
        Text_AchieveTitle.text = GText.Get(20550);
        Text_ButtonReturn.text = GText.Get(20003);
        Text_Challenge.text = GText.Get(20554);
        Text_ChallengePowerFirst.text = GText.Get(20341);
        Text_ButtonReport.text = GText.Get(20551);
    }

    /// <summary>
    /// GData returns a record with ID 0 for an unknown stage, and callers test that ID.
    /// </summary>
    public void SetChapterLevelData(uint StageID)
    {
        ChapterLevelData = Singleton<GData>.Inst.GetsChapterStage(StageID);
    }

    /// <summary>
    /// Award stages show the multiplier reward rows only after the two-star flag is achieved. Elite
    /// and Beelzebub stages set a kind badge sprite, and every other kind hides both the badge and
    /// the rows. The Award case leaves Image_LevelKind as it was.
    /// </summary>
    public void CheckLevelKind()
    {
        switch (ChapterLevelData.Kind)
        {
            // Image_LevelKind is not set in this branch, so it keeps the state left by the last
            // stage shown.
            case EChapterBaseKind.Award:
                if (Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.TwoStarFlag))
                {
                    Obj_RewardRoot.gameObject.SetActive(true);
                    SetDoubleRewardData();
                }
                else
                {
                    Obj_RewardRoot.gameObject.SetActive(false);
                }
                return;
            case EChapterBaseKind.Elite_noPic:
                Image_LevelKind.gameObject.SetActive(false);
                Obj_RewardRoot.gameObject.SetActive(false);
                return;
            case EChapterBaseKind.Elite:
                Obj_RewardRoot.gameObject.SetActive(false);
                Image_LevelKind.gameObject.SetActive(true);
                Image_LevelKind.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk186");
                return;
            case EChapterBaseKind.Beelzebub:
                Obj_RewardRoot.gameObject.SetActive(false);
                Image_LevelKind.gameObject.SetActive(true);
                Image_LevelKind.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk190");
                return;
            default:
                Image_LevelKind.gameObject.SetActive(false);
                Obj_RewardRoot.gameObject.SetActive(false);
                return;
        }
    }

    public void SetChapterLevel()
    {
        Text_Title.text = GText.Get(ChapterLevelData.StageName);
        SetChapterLevelStar();
        ChallengeTimeShowDate();
        LevelRewardShowDate();
        AchieveShowDate();
        Text_ChallengePower.text = string.Format(GText.Get(20555), ChapterLevelData.Power.ToString());
    }

    /// <summary>
    /// A star is lit with Game_Color_1 when its flag is achieved and dimmed with DarkOrange
    /// otherwise.
    /// </summary>
    private void SetChapterLevelStar()
    {
        if (ChapterLevelData.Kind != EChapterBaseKind.Award)
        {
            AchieveStarAy[0].Image_AchieveStar.color = Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.PassFlag) ? GColor.Game_Color_1 : GColor.DarkOrange;
            AchieveStarAy[1].Image_AchieveStar.color = Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.TwoStarFlag) ? GColor.Game_Color_1 : GColor.DarkOrange;
            AchieveStarAy[2].Image_AchieveStar.color = Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.ThreeStarFlag) ? GColor.Game_Color_1 : GColor.DarkOrange;
        }
        else
        {
            // Award stages light all three stars from the pass flag alone, so they show either
            // zero or three stars.
            AchieveStarAy[0].Image_AchieveStar.color = Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.PassFlag) ? GColor.Game_Color_1 : GColor.DarkOrange;
            AchieveStarAy[1].Image_AchieveStar.color = Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.PassFlag) ? GColor.Game_Color_1 : GColor.DarkOrange;
            AchieveStarAy[2].Image_AchieveStar.color = Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.PassFlag) ? GColor.Game_Color_1 : GColor.DarkOrange;
        }
    }

    /// <summary>
    /// A ChallengeTime of 0 means no limit. Otherwise the attempts left are the limit minus today's
    /// recorded attacks, e.g. a limit of 5 with 2 attacks made leaves 3.
    /// </summary>
    private void ChallengeTimeShowDate()
    {
        if(ChapterLevelData.ChallengeTime != 0)
        {
            Text_AtkTime.gameObject.SetActive(true);
            // Can go negative if the recorded attacks exceed the limit, and the checks in
            // ChapterLevelSys receive that value as it is.
            SurplusCleanTime = ChapterLevelData.ChallengeTime - Singleton<GPlayerData>.Inst.GetStageAttack(ChapterLevelData.Challenge, 1);
            Text_AtkTime.text = string.Format(GText.Get(20627), SurplusCleanTime.ToString());
        }
        else
        {
            // An unlimited stage still reports 10 attempts, so a multi-clear never asks for more
            // than 10 runs.
            SurplusCleanTime = Max_Clear;
            Text_AtkTime.gameObject.SetActive(false);
        }
        Text_Clean.text = GText.Get(20553);
        // Both branches end up formatting the same number, because SurplusCleanTime already equals
        // Max_Clear when there is no limit.
        Text_ManyClean.text = (ChapterLevelData.ChallengeTime != 0 ? string.Format(GText.Get(20552), SurplusCleanTime) : string.Format(GText.Get(20552), Max_Clear));
    }

    /// <summary>
    /// The first Max_Pirze prize entries become item icons, and every later entry is summed into
    /// the coin, prestige and merit totals by its item kind.
    /// </summary>
    private void LevelRewardShowDate()
    {
        sPrizeType prizeType = Singleton<GData>.Inst.GetPrize(ChapterLevelData.PrizedID);
        sItemType[] itemTypeAy = new sItemType[prizeType.Reward.Length];
        for (int i = 0; i < prizeType.Reward.Length; i++)
        {
            itemTypeAy[i] = Singleton<GData>.Inst.GetItemType(prizeType.Reward[i].ItemID);
        }

        // Only the first three rewards are copied for the icon row. Array.Copy needs
        // prizeType.Reward to hold at least three entries.
        sPrizeReward[] reward = new sPrizeReward[Max_Pirze];
        Array.Copy(prizeType.Reward, reward, Max_Pirze);
        RewardSys.sRewardInfo[] itemdata = ItemIconManager.GetRewardData(reward);
        RewardSys.sRewardInfo rewardInfo = new RewardSys.sRewardInfo();

        // Every icon slot is rebuilt: filled slots get a hint click for their item ID, and empty
        // slots get the lock icon and no listener. Stale listeners from a previous stage are
        // always removed.
        for (int i = 0; i < ItemIcon_Prize.Length; i++)
        {
            // CheckIndex only succeeds for indexes inside itemdata, so icons beyond the reward
            // count fall to the locked branch.
            if (GUtil.CheckIndex<RewardSys.sRewardInfo>(itemdata, i, ref rewardInfo))
            {
                ItemIcon_Prize[i].Button.interactable = true;
                ItemIconManager.ProcessReward(ref ItemIcon_Prize[i], itemdata[i], false, false);
                ItemIcon_Prize[i].Button.onClick.RemoveAllListeners();
                GFunction.SetButtonListen(ref ItemIcon_Prize[i].Button, Button_RewardItemHint, itemdata[i].ID);
            }
            else
            {
                ItemIconManager.ProcessNoItemData(ref ItemIcon_Prize[i], GConst.ITEM_LOCK_ICON);
                ItemIcon_Prize[i].Button.interactable = false;
                ItemIcon_Prize[i].Button.onClick.RemoveAllListeners();
            }
        }

        // Placeholders shown until the totals below are computed.
        Text_Money.text = ":0";
        Text_EXP.text = ":0";
        Text_Merit.text = ":0";

        uint coin = 0;
        uint prestige = 0;
        uint exp = 0;
        // Starts at index 3 so entries already drawn as icons are not counted again. With three or
        // fewer rewards all totals stay 0.
        for (int i = Max_Pirze; i < itemTypeAy.Length; i++)
        {
            switch (itemTypeAy[i].Kind)
            {
                case 3: //獲得遊戲幣
                    coin += prizeType.Reward[i].Num;
                    break;
                case 6: //獲得聲望
                    prestige += prizeType.Reward[i].Num;
                    break;
                case 7: //獲得功勳
                    exp += prizeType.Reward[i].Num;
                    break;
                // The percentage kinds scale the player-level base from GetPrestigeExpData, and
                // the uint cast drops the fraction, e.g. a CoinBase of 1234 with Num 5 gives 61.7
                // and adds 61.
                case 11://獲得X%遊戲幣
                    coin += (uint)(Singleton<GData>.Inst.GetPrestigeExpData(Singleton<GPlayerData>.Inst.Lv).CoinBase * prizeType.Reward[i].Num * 0.01);
                    break;
                case 12://獲得X%聲望
                    prestige += (uint)(Singleton<GData>.Inst.GetPrestigeExpData(Singleton<GPlayerData>.Inst.Lv).PrestigeBase * prizeType.Reward[i].Num * 0.01);
                    break;
                case 17://獲得X%功勳
                    exp += (uint)(Singleton<GData>.Inst.GetPrestigeExpData(Singleton<GPlayerData>.Inst.Lv).ExpBase * prizeType.Reward[i].Num * 0.01);
                    break;
            }
        }

        // Totals are written after the loop, so the ":0" placeholders show whenever no entry
        // matched.
        Text_Money.text = ":" + coin;
        Text_EXP.text = ":" + prestige;
        Text_Merit.text = ":" + exp;
    }

    private void AchieveShowDate()
    {
        for (int i = 0; i < AchieveStarAy.Length; i++)
        {
            AchieveText(ref AchieveStarAy[i], i);
        }
    }

    private void AchieveText(ref AchieveStar Achieve, int index)
    {
        switch (index)
        {
            case 0:
                Achieve.Text_AchieveStar.text = GText.Get(20616);
                Achieve.Text_AchieveStar.color = Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.PassFlag) ? GColor.Game_Color_1 : GColor.Game_Color_91;
                break;
            case 1:
                Achieve.Text_AchieveStar.text = GText.Get(ChapterLevelData.TwoStarName);
                Achieve.Text_AchieveStar.color = Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.TwoStarFlag) ? GColor.Game_Color_1 : GColor.Game_Color_91;
                break;
            case 2:
                Achieve.Text_AchieveStar.text = GText.Get(ChapterLevelData.ThreeStarName);
                Achieve.Text_AchieveStar.color = Singleton<GPlayerData>.Inst.CheckStageAchieve(ChapterLevelData.ThreeStarFlag) ? GColor.Game_Color_1 : GColor.Game_Color_91;
                break;
        }
    }

    /// <summary>
    /// Redraws only the attempt count and button looks, for use after a clear or sweep changes the
    /// player's records.
    /// </summary>
    public void Refresh()
    {
        ChallengeTimeShowDate();
        CheckButtonColor();
    }

    /// <summary>
    /// Builds an appearance from the stage's NPC icon, waits for the StageInfo render texture model
    /// to finish loading, and only then plays the Ready animation, so the animation never targets a
    /// model that is not loaded yet.
    /// </summary>
    public IEnumerator ShowModel()
    {
        Appearance apperance = new Appearance(0, Singleton<GData>.Inst.GetNpcBasicData(ChapterLevelData.StageIcon));
        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete((int)RenderTextureManager.EMode.StageInfo, ModelPosition, apperance, null, true)).coroutine;
        RenderTextureManager.PlayAni((int)RenderTextureManager.EMode.StageInfo, EPlayAniType.Ready);
    }

    /// <summary>
    /// Each clear button uses sprite but01 with Game_Color_11 when ChapterLevelSys allows it, and
    /// but04 with Game_Color_3 when it does not. The buttons stay clickable either way.
    /// </summary>
    private void CheckButtonColor()
    {
        bool manyFlag = Singleton<ChapterLevelSys>.Inst.CheckManyClean(ChapterLevelData);
        Image_ManyClean.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(manyFlag ? "but01" : "but04");
        Outline_ManyClean.effectColor = manyFlag ? GColor.Game_Color_11 : GColor.Game_Color_3;

        bool threeflag = Singleton<ChapterLevelSys>.Inst.CheckThreeStar(ChapterLevelData);
        Image_Clean.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(threeflag ? "but01" : "but04");
        Outline_Clean.effectColor = threeflag ? GColor.Game_Color_11 : GColor.Game_Color_3;
    }

    /// <summary>
    /// Only Elite and Beelzebub stages play a random voice line, taken from the stage NPC's model
    /// appearance.
    /// </summary>
    private void PlayModelAudio()
    {
        if (ChapterLevelData.Kind == EChapterBaseKind.Beelzebub || ChapterLevelData.Kind == EChapterBaseKind.Elite)
        {
            MonoSingleton<MultimediaSys>.Inst.PlayRandTalking(Singleton<GData>.Inst.GetSimpleAppearanceData(Singleton<GData>.Inst.GetNpcBasicData(ChapterLevelData.StageIcon).ModelAppear));
        }
    }

    /// <summary>
    /// Row i gets the label "(i+1)x". Row 0 hides its explanation and uses a different button
    /// caption from the other rows.
    /// </summary>
    public void SetDoubleRewardData()
    {
        Text_RewardTitle.text = GText.Get(20562);
        for (int i = 0; i < DoubleRewardAy.Length; i++)
        {
            DoubleRewardAy[i].Text_Ratio.text = (i + 1) + "x";
            if (i == 0)
            {
                DoubleRewardAy[i].Text_Explanation.gameObject.SetActive(false);
                DoubleRewardAy[i].Button_ReceiveText.text = GText.Get(20006);
            }
            else
            {
                DoubleRewardAy[i].Text_Explanation.text = string.Format(GText.Get(20660));
                DoubleRewardAy[i].Button_ReceiveText.text = string.Format(GText.Get(20563));
            }
        }
    }

    //=========================== Click Event ===========================
    public void Button_ReturnOnClick()
    {
        // Clearing the remembered stage makes the next OnShow fall back to the page argument, and
        // the pathfinding target is dropped so it cannot fire on a later challenge.
        Singleton<ChapterLevelSys>.Inst.SelectStageID = 0;
        this.mWaitPtf.Clear();
        this.mWaitCond = EWaitPathFindCond.Win;
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// Before returning to the main UI, refreshes the chapter select page (ID 42) when it exists,
    /// so it shows the current level.
    /// </summary>
    public void Button_CloseOnClick()
    {
        Singleton<ChapterLevelSys>.Inst.SelectStageID = 0;
        this.mWaitPtf.Clear();
        this.mWaitCond = EWaitPathFindCond.Win;
        UI042_ChapterSelect chapter;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI042_ChapterSelect>(42, out chapter))
        {
            chapter.UI_Refresh();
            chapter.SetShowCurrentLevel();
        }
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }

    /// <summary>
    /// Asks for the battle report of the stage shown.
    /// </summary>
    public void Button_ReportOnClick()
    {
        Singleton<WarReportSys>.Inst.LevelSendSocket(ChapterLevelData.ID);
    }

    /// <summary>
    /// The attempt count goes with the request so ChapterLevelSys can limit how many clears to run.
    /// </summary>
    public void Button_ManyCleanOnClick()
    {
        Singleton<ChapterLevelSys>.Inst.Button_ManyCleanOnClick(ChapterLevelData, SurplusCleanTime);
    }

    public void Button_CleanOnClick()
    {
        Singleton<ChapterLevelSys>.Inst.Button_CleanOnClick(ChapterLevelData, SurplusCleanTime);
    }

    /// <summary>
    /// Order matters. The open kind is settled, the page may return to main, the saved pathfinding
    /// target is handed to GPlayerData and then cleared, and only then is the battle start sent.
    /// </summary>
    public void Button_ChallengeOnClick()
    {
        if(Singleton<ChapterLevelSys>.Inst.Button_ChallengeOnClickCheck(ChapterLevelData, SurplusCleanTime))
        {
            if (ChapterLevelData.ID != 0)
            {
                // Award stages always stay on the current UI, overriding the open kind from the
                // page arguments.
                if(ChapterLevelData.Kind == EChapterBaseKind.Award)
                {
                    UI_OpenKind = EOpenKind.StayUI;
                }

                if(UI_OpenKind == EOpenKind.ReturnMain)
                {
                    MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
                }

                // Passed even when no target was given, in which case the fields hold whatever
                // mWaitPtf.Clear set.
                Singleton<GPlayerData>.Inst.SetWaitPathFind(mWaitPtf.SceneID, mWaitPtf.X, mWaitPtf.Y, mWaitPtf.SearchKind, mWaitPtf.SceneIndex, mWaitCond);
                this.mWaitPtf.Clear();
                this.mWaitCond = EWaitPathFindCond.Win;

                MonoSingleton<BattleSys>.Inst.SendBattleStart(ChapterLevelData.ID);
            }
        }
    }

    /// <summary>
    /// kind is the row's multiplier choice and is cast to byte. The call does nothing unless the
    /// stage is an Award stage.
    /// </summary>
    public void Button_DoubleReward(int kind)
    {
        if (ChapterLevelData.Kind != EChapterBaseKind.Award)
        {
            return;
        }
        Singleton<ChapterLevelSys>.Inst.DoubleRewardSocket(ChapterLevelData, (byte)kind);
        // The rows are hidden at once after the request, so the same choice cannot be sent twice
        // from this view.
        Obj_RewardRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stages are numbered in steps of 10, e.g. stage 1010 moves to 1020.
    /// </summary>
    public void Button_ClickStageRight()
    {
        if (ChapterLevelData.ID == 0)
        {
            return;
        }
        // SelectStage leaves the page unchanged if stage 1020 does not exist or is not yet open.
        uint stageid = ChapterLevelData.ID + 10;
        SelectStage(stageid);
        // Stores whichever stage ends up shown, the new one or the unchanged old one, for OnShow
        // to restore.
        Singleton<ChapterLevelSys>.Inst.SelectStageID = ChapterLevelData.ID;
    }

    public void Button_ClickStageLeft()
    {
        if (ChapterLevelData.ID == 0)
        {
            return;
        }
        // The mirror of the right arrow, e.g. 1020 moves to 1010.
        uint stageid = ChapterLevelData.ID - 10;
        SelectStage(stageid);
        Singleton<ChapterLevelSys>.Inst.SelectStageID = ChapterLevelData.ID;
    }

    /// <summary>
    /// Switches stages only when the current record is valid and the target exists and is open. Any
    /// failed check returns before ChapterLevelData is replaced.
    /// </summary>
    private void SelectStage(uint stageid)
    {
        if (ChapterLevelData.ID == 0)
        {
            return;
        }
        // The lookup goes into a local first so a failed check leaves the shown stage intact.
        sChapterStage stage = Singleton<GData>.Inst.GetsChapterStage(stageid);
        if (stage.ID == 0)
        {
            return;
        }
        if (!Singleton<ChapterLevelSys>.Inst.CheckStageOpen(stage.ID))
        {
            return;
        }

        // Repeats the OnShow redraw sequence for the new record, including button colours and
        // audio, but does not reload the background textures.
        SetChapterLevelData(stage.ID);
        CoroutineMgr.StartCoroutineEx(ShowModel());
        SetChapterLevel();
        CheckLevelKind();
        CheckButtonColor();
        PlayModelAudio();
    }

    public void Button_RewardItemHint(ushort RewardIdx)
    {
        GFunction.ItemHint(RewardIdx);
    }
}

/// <summary>
/// One talk line's layout state. ModelPos -1 means no model slot, and OffsetX/OffsetY of 0 mean
/// "use the side's default" in the derived pipes.
/// </summary>
public struct sTalkInfo
{
    public EModelLocation location;
    public ESpeaker speaker;
    public Appearance appear;
    public EActNumber act;

    /// <summary>
    /// Index into the talk UI model transform array, or -1 for no model.
    /// </summary>
    public int ModelPos;
    public float OffsetX, OffsetY;

    /// <summary>
    /// Sets the same defaults as Clear, but creates a new Appearance instead of clearing the
    /// existing one.
    /// </summary>
    public sTalkInfo(bool flag)
    {
        this.location = EModelLocation.Left;
        this.speaker = ESpeaker.None;
        this.appear = new Appearance();
        this.act = EActNumber.Idle;

        this.ModelPos = -1;
        this.OffsetX = 0f;
        this.OffsetY = 0f;
    }


    /// <summary>
    /// Resets every field to the constructor defaults so the struct can be reused for the next
    /// line.
    /// </summary>
    public void Clear()
    {
        this.location = EModelLocation.Left;
        this.speaker = ESpeaker.None;
        this.appear.Clear();
        this.act = EActNumber.Idle;

        this.ModelPos = -1;
        this.OffsetX = 0f;
        this.OffsetY = 0f;
    }
}


/// <summary>
/// Base talk layout with no active speaker side: names are blanked, the mask covers both sides,
/// both model anchors sit at BackPos, and every model slot is hidden. Derived pipes override these
/// steps for one side.
/// </summary>
public class TalkPipe_Base : ITalkPipe
{
    /// <summary>
    /// The values are used as sibling indexes. In UGUI, later siblings draw on top, so Front covers
    /// Center, Center covers Middle, and so on.
    /// </summary>
    public enum EMaskSible : byte
    {
        BackGround = 1,
        Middle = 2,
        Center = 3,
        Front = 4,
    }

    protected UI046_Talk mTalkUI;

    /// <summary>
    /// Local Z for the speaking side's model anchor. The other side gets BackPos (1500), which
    /// places it further back.
    /// </summary>
    protected float FrontPos = 500f;
    protected float BackPos = 1500f;

    public TalkPipe_Base(UI046_Talk uiTalk)
    {
        this.mTalkUI = uiTalk;
    }

    /// <summary>
    /// Neutral layout ignores offsets and zeroes them.
    /// </summary>
    public virtual void SetModelOffset(ref sTalkInfo info)
    {
        info.OffsetX = 0f;
        info.OffsetY = 0f;
    }

    /// <summary>
    /// Hides both name labels and empties both names.
    /// </summary>
    public virtual void SetName(ref sTalkInfo info, ref sTalkInfo lastinfo)
    {
        mTalkUI.Leftlable.gameObject.SetActive(false);
        mTalkUI.Rightlable.gameObject.SetActive(false);
        mTalkUI.LeftName.text = string.Empty;
        mTalkUI.RightName.text = string.Empty;
    }

    /// <summary>
    /// Puts the mask above both Left and Right, so neither side is drawn on top of it.
    /// </summary>
    public virtual void SetModelLocateSible(ref sTalkInfo info)
    {
        SetSible(this.mTalkUI.Center, EMaskSible.Front);
        SetSible(this.mTalkUI.Mask, EMaskSible.Center);
        SetSible(this.mTalkUI.Left, EMaskSible.Middle);
        SetSible(this.mTalkUI.Right, EMaskSible.BackGround);

        // Both anchors are pushed back since no side is speaking.
        TransformUtil.SetLocalPositionZ(this.mTalkUI.ModelPosition_L, this.BackPos);
        TransformUtil.SetLocalPositionZ(this.mTalkUI.ModelPosition_R, this.BackPos);
    }

    public virtual void SetModelRotation(ref sTalkInfo info)
    {
    }

    public virtual void ShowModelInUse(ref sTalkInfo info)
    {
        mTalkUI.LoadModelEnd((int)RenderTextureManager.EMode.Talk, null);
    }

    /// <summary>
    /// Plays the act as an animation only when the line has a model slot.
    /// </summary>
    public virtual void PlayAni(ref sTalkInfo info, ref sTalkInfo lastinfo)
    {
        if (info.ModelPos == -1)
        {
            return;
        }
        RenderTextureManager.PlayAni(info.ModelPos, GFunction.TransActToPlayAni(info.act));
    }

    /// <summary>
    /// Relies on the enum's numeric value, so reordering EMaskSible changes the draw order.
    /// </summary>
    public void SetSible(GameObject obj, EMaskSible opt)
    {
        obj.transform.SetSiblingIndex((int)opt);
    }

    /// <summary>
    /// Hides every slot up to and including Talk_5, whatever is on screen.
    /// </summary>
    public virtual void HideModelUnUse(ref sTalkInfo info, ref sTalkInfo lastinfo)
    {
        for (int index = 0; index <= (int)RenderTextureManager.EMode.Talk_5; index++)
        {
            mTalkUI.ModelTransAy[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the slot's transform only for positions from Talk_0 to Talk_5. A ModelPos of -1 or
    /// any other value outside that range gives null.
    /// </summary>
    public virtual Transform GetModelLocation(ref sTalkInfo info)
    {
        if (GFunction.CheckClamp(info.ModelPos, (int)RenderTextureManager.EMode.Talk_0, (int)RenderTextureManager.EMode.Talk_5))
        {
            return mTalkUI.ModelTransAy[info.ModelPos];
        }
        return null;
    }
}


/// <summary>
/// Layout for a line spoken from the left side.
/// </summary>
public class TalkPipe_Left : TalkPipe_Base
{
    public TalkPipe_Left(UI046_Talk uiTalk) : base(uiTalk)
    {
    }

    /// <summary>
    /// An offset of exactly 0 is treated as unset and replaced by the left default, so a zero
    /// offset cannot be kept.
    /// </summary>
    public override void SetModelOffset(ref sTalkInfo info)
    {
        if (info.OffsetX == 0f)
            info.OffsetX = this.mTalkUI.DefaultOffsetX_Left;
        if (info.OffsetY == 0f)
            info.OffsetY = this.mTalkUI.DefaultOffsetY_Left;
    }

    /// <summary>
    /// Shows the left name in full colour when there is a speaker. The right label stays up, dimmed
    /// with Game_Color_93, only if the previous line was a right-side line with a model.
    /// RightName's text is left as it was, so the earlier speaker's name stays visible.
    /// </summary>
    public override void SetName(ref sTalkInfo info, ref sTalkInfo lastinfo)
    {
        bool visible = info.speaker != ESpeaker.None;

        mTalkUI.LeftName.text = info.appear.name;
        mTalkUI.Leftlable.gameObject.SetActive(visible);
        mTalkUI.Leftlable.color = GColor.Game_Color_1;
        mTalkUI.LeftName.color = GColor.Game_Color_1;
        
        // Example: last line Right with slot 2 and a speaker now on the left gives true, so both
        // names show, with the right one dimmed.
        bool flag = ((lastinfo.location == EModelLocation.Right) && (lastinfo.ModelPos != -1) && visible);
        mTalkUI.Rightlable.gameObject.SetActive(flag);
        mTalkUI.Rightlable.color = GColor.Game_Color_93;
        mTalkUI.RightName.color = GColor.Game_Color_93;
    }

    /// <summary>
    /// Lifts Left above the mask while Right stays beneath it, so the listener on the right looks
    /// dimmed behind the mask.
    /// </summary>
    public override void SetModelLocateSible(ref sTalkInfo info)
    {
        SetSible(this.mTalkUI.Center, EMaskSible.Front);
        SetSible(this.mTalkUI.Left, EMaskSible.Center);
        SetSible(this.mTalkUI.Mask, EMaskSible.Middle);
        SetSible(this.mTalkUI.Right, EMaskSible.BackGround);

        // Brings the left anchor forward and pushes the right one back.
        TransformUtil.SetLocalPositionZ(this.mTalkUI.ModelPosition_L, this.FrontPos);
        TransformUtil.SetLocalPositionZ(this.mTalkUI.ModelPosition_R, this.BackPos);
    }

    /// <summary>
    /// Turns the model 30 degrees about Y (-30) so the left speaker faces toward the centre.
    /// </summary>
    public override void SetModelRotation(ref sTalkInfo info)
    {
        RenderTextureManager.SetEulerAngles(info.ModelPos, new Vector3(0f, -30f, 0f));
    }

    /// <summary>
    /// Reparents the slot's model under the left anchor and resets its local transform, then moves
    /// the anchor itself by the offsets. A model with no valid slot falls back to the base call,
    /// which reports Talk mode with no object.
    /// </summary>
    public override void ShowModelInUse(ref sTalkInfo info)
    {
        Transform model = GetModelLocation(ref info);

        if (model != null)
        {
            // The local transform is reset after reparenting so the model sits exactly on the
            // anchor, and only the anchor carries the offset.
            model.SetParent(this.mTalkUI.ModelPosition_L.transform);

            model.localPosition = Vector3.zero;
            model.localRotation = Quaternion.Euler(0f, 0f, 0f);
            model.localScale = Vector3.one;

            // SetModelOffset must run before this, or a zero offset places the anchor at 0 instead
            // of the side default.
            TransformUtil.SetLocalPositionX(this.mTalkUI.ModelPosition_L.transform, info.OffsetX);
            TransformUtil.SetLocalPositionY(this.mTalkUI.ModelPosition_L.transform, info.OffsetY);

            if (info.ModelPos != -1)
            {
                mTalkUI.LoadModelEnd(info.ModelPos, model.gameObject);
            }
        }
        else
        {
            // The base call reports Talk mode with a null object to LoadModelEnd.
            base.ShowModelInUse(ref info);
        }
    }

    /// <summary>
    /// Hides every slot that is not used by the current or the previous line. Then it also hides
    /// the previous model if it was on this same side in a different slot. Example: last Left slot
    /// 2, now Left slot 3 hides slot 2; last Right slot 2, now Left slot 3 keeps both.
    /// </summary>
    public override void HideModelUnUse(ref sTalkInfo info, ref sTalkInfo lastinfo)
    {
        for (int index = 0; index <= (int)RenderTextureManager.EMode.Talk_5; index++)
        {
            if (info.ModelPos != index && lastinfo.ModelPos != index)
            {
                mTalkUI.ModelTransAy[index].gameObject.SetActive(false);
            }
        }

        // The -1 check keeps the array index valid when the previous line had no model.
        if (lastinfo.ModelPos != -1 && lastinfo.location == info.location && lastinfo.ModelPos != info.ModelPos)
        {
            mTalkUI.ModelTransAy[lastinfo.ModelPos].gameObject.SetActive(false);
        }
    }
}


/// <summary>
/// Mirror of TalkPipe_Left for a line spoken from the right side.
/// </summary>
public class TalkPipe_Right : TalkPipe_Base
{
    public TalkPipe_Right(UI046_Talk uiTalk) : base(uiTalk)
    {
    }

    /// <summary>
    /// A zero offset is replaced by the right default, in the same way as on the left side.
    /// </summary>
    public override void SetModelOffset(ref sTalkInfo info)
    {
        if (info.OffsetX == 0f)
            info.OffsetX = this.mTalkUI.DefaultOffsetX_Right;
        if (info.OffsetY == 0f)
            info.OffsetY = this.mTalkUI.DefaultOffsetY_Right;
    }

    /// <summary>
    /// Mirror of the left version: full-colour right name, and a dimmed left label kept only after
    /// a left-side line that had a model.
    /// </summary>
    public override void SetName(ref sTalkInfo info, ref sTalkInfo lastinfo)
    {
        bool visible = !(info.speaker == ESpeaker.None);

        mTalkUI.RightName.text = info.appear.name;
        mTalkUI.Rightlable.gameObject.SetActive(visible);
        mTalkUI.RightName.color = GColor.Game_Color_1;
        mTalkUI.Rightlable.color = GColor.Game_Color_1;

        // Example: last line Left with slot 1 and a speaker now on the right keeps the left label
        // visible in Game_Color_93.
        bool flag = ((lastinfo.location == EModelLocation.Left) && (lastinfo.ModelPos != -1) && visible);
        mTalkUI.Leftlable.gameObject.SetActive(flag);
        mTalkUI.Leftlable.color = GColor.Game_Color_93;
        mTalkUI.LeftName.color = GColor.Game_Color_93;
    }

    /// <summary>
    /// Lifts Right above the mask and sends Left behind it.
    /// </summary>
    public override void SetModelLocateSible(ref sTalkInfo info)
    {
        SetSible(this.mTalkUI.Center, EMaskSible.Front);
        SetSible(this.mTalkUI.Right, EMaskSible.Center);
        SetSible(this.mTalkUI.Mask, EMaskSible.Middle);
        SetSible(this.mTalkUI.Left, EMaskSible.BackGround);

        TransformUtil.SetLocalPositionZ(this.mTalkUI.ModelPosition_R, this.FrontPos);
        TransformUtil.SetLocalPositionZ(this.mTalkUI.ModelPosition_L, this.BackPos);
    }
    /// <summary>
    /// Turns the model +30 degrees about Y, the opposite of the left side.
    /// </summary>
    public override void SetModelRotation(ref sTalkInfo info)
    {
        RenderTextureManager.SetEulerAngles(info.ModelPos, new Vector3(0f, 30f, 0f));
    }

    /// <summary>
    /// Same steps as the left version, using the right anchor.
    /// </summary>
    public override void ShowModelInUse(ref sTalkInfo info)
    {
        Transform model = GetModelLocation(ref info);

        if (model != null)
        {
            model.SetParent(this.mTalkUI.ModelPosition_R.transform);

            model.localPosition = Vector3.zero;
            model.localRotation = Quaternion.Euler(0f, 0f, 0f);
            model.localScale = Vector3.one;

            TransformUtil.SetLocalPositionX(this.mTalkUI.ModelPosition_R.transform, info.OffsetX);
            TransformUtil.SetLocalPositionY(this.mTalkUI.ModelPosition_R.transform, info.OffsetY);

            if (info.ModelPos != -1)
            {
                mTalkUI.LoadModelEnd(info.ModelPos, model.gameObject);
            }
        }
        else
        {
            base.ShowModelInUse(ref info);
        }
    }

    /// <summary>
    /// Same keep and hide rules as the left side: the current and previous models stay visible
    /// unless the previous one used a different slot on this side.
    /// </summary>
    public override void HideModelUnUse(ref sTalkInfo info, ref sTalkInfo lastinfo)
    {
        for (int index = 0; index <= (int)RenderTextureManager.EMode.Talk_5; index++)
        {
            if (info.ModelPos != index && lastinfo.ModelPos != index)
            {
                mTalkUI.ModelTransAy[index].gameObject.SetActive(false);
            }
        }

        if (lastinfo.ModelPos != -1 && lastinfo.location == info.location && lastinfo.ModelPos != info.ModelPos)
        {
            mTalkUI.ModelTransAy[lastinfo.ModelPos].gameObject.SetActive(false);
        }
    }
}
