/*
 * Runs one page in two modes, treasure dungeons or grouped stage runs, picked by UIKind: a
 * scrolling list of entries on the left and a detail panel for the selected entry on the right.
 * The detail panel shows the title, description, a 3D model, the player's team heads and tick
 * marks. It also shows enemy heads and, in treasure mode, a difficulty panel. OnShow(int[]) must
 * set UIKind before OpenKind runs, and OpenKind fills NowDate or ContiuousDate before drawing,
 * since every draw routine reads them. SetSurplusText caches SurplusTimeTemp and Update sets
 * CDTime each frame; Button_Begin reads both. The buttons run a chain of checks and then send a
 * server request or show a hint.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class UI060_Treasure : BaseUGUI
{
    /// <summary>
    /// Chooses the data set that every switch in this class reads; only OnShow(int[]) assigns it.
    /// </summary>
    private TreasureUIKind UIKind;
    /// <summary>
    /// Selected treasure entry; whenever it is null, OpenKind and OnShow(bool) fall back to the
    /// first element of TreasureSys.Data.
    /// </summary>
    public Treasure NowDate;
    /// <summary>
    /// Current stage of the selected group, fetched again through GetNowContinuous on open, click
    /// and Refresh, so it tracks the group's progress.
    /// </summary>
    public Continuous ContiuousDate;
    public GameObject DifficultPanel;
    public Text Text_UITitle;
    public Text Text_Return;
    public Text Text_EnemyTitle;
    public Text Text_MyTeamTitle;
    [SerializeField]
    public sHeadIcon[] EnemyWarrior;
    [SerializeField]
    public sHeadIcon[] MyWarrior;
    public Text Text_TitleName;
    public Text Text_Description;
    public Image Image_SurplusTimeBG;
    public Text Text_SurplusTime;
    public Text Text_ReciprocalTime;
    public GameObject Obj_EnemyWarrior;
    public Text Text_BeginButton;
    public Text Text_ContinuousReset;
    public Image Image_ContinuousResetBg;
    public Button Button_ContinuousReset;
    public Button Button_Reward;
    public Text Text_Reward;
    public Transform ModelPosition;
    public RawImage Rawimg_Light;
    public RawImage Rwaimage_BG;
    [SerializeField]
    public sUI_Difficult[] UI_DifficultAy;
    public Text Text_Placard;
    public InfiniteScrollSys SCRsys;
    /// <summary>
    /// Becomes true once the server clock reaches NowDate.NextTime; Update sets it each frame and
    /// Button_Begin requires it in treasure mode.
    /// </summary>
    private bool CDTime;
    /// <summary>
    /// Cached remaining count from GetSurplusTime; zero stops the countdown text and blocks
    /// Button_Begin in treasure mode.
    /// </summary>
    private byte SurplusTimeTemp;

    public override string ResName
    {
        get
        {
            return "UI060";
        }
    }

    protected override void OnLoadComplete()
    {
        SCRsys.Init();
        // Sizes the list for treasure mode first; OpenKind sizes it again by group count when
        // Continuous is opened.
        SCRsys.CommonExpand(Singleton<TreasureSys>.Inst.Data.Length);
        TextureManager.Load("T_002", Rawimg_Light, true, null);
        TextureManager.Load("T_004", Rwaimage_BG, true, null);
        SetUIText();
        // Both buttons stay hidden until OpenKind enters Continuous mode.
        Button_ContinuousReset.gameObject.SetActive(false);
        Button_Reward.gameObject.SetActive(false);
    }

    protected override void OnShow(bool bol)
    {
        if (bol)
        {
            if (NowDate == null)
            {
                NowDate = Singleton<TreasureSys>.Inst.Data[0];
            }
            // Refreshes the activity time before the redraw, so the lock state and remaining count
            // are current.
            Singleton<TreasureSys>.Inst.RefreshActTime();
            SetTreasureDateToRight();
            SCRsys.RefreshData();
        }
        // Runs on hide as well as show, so the difficulty panel closes and the model reappears
        // whenever visibility changes.
        OpenDifficultPanel(false);
    }

    protected override void OnShow(int[] page)
    {
        // An empty page array means Treasure; otherwise page[0] is cast straight to
        // TreasureUIKind, so {1} opens Continuous.
        if (page.Length == 0)
        {
            UIKind = TreasureUIKind.Treasure;
        }
        else
        {
            UIKind = (TreasureUIKind)page[0];
        }
        OpenKind();
    }

    private void SetUIText()
    {
        Text_Placard.text = GText.Get(20110);
        Text_Placard.color = GColor.Game_Color_21;
        Text_Return.text = GText.Get(20003);
        Text_MyTeamTitle.text = GText.Get(230285);
        Text_EnemyTitle.text = GText.Get(230286);
        Text_ContinuousReset.text = GText.Get(161572);
        Text_Reward.text = GText.Get(161634);
    }

    public void OpenKind()
    {
        switch (UIKind)
        {
            case TreasureUIKind.Treasure:
                if (NowDate == null)
                {
                    NowDate = Singleton<TreasureSys>.Inst.Data[0];
                }
                Text_UITitle.text = GText.Get(230245);
                Text_BeginButton.text = GText.Get(20554);
                SetTreasureDateToRight();
                SCRsys.CommonExpand(Singleton<TreasureSys>.Inst.Data.Length);
                SCRsys.RefreshData();
                OpenDifficultPanel(false);
                Button_ContinuousReset.gameObject.SetActive(false);
                Button_Reward.gameObject.SetActive(false);
                break;
            case TreasureUIKind.Continuous:
                // On first open the run starts at group key 1; later opens reload the current
                // stage of the group already chosen, so the selection survives a reopen.
                if (ContiuousDate == null)
                {
                    ContiuousDate = Singleton<ContinuousSys>.Inst.ContinuousDic[1].GetNowContinuous();
                }
                else
                {
                    ContiuousDate = Singleton<ContinuousSys>.Inst.ContinuousDic[(ushort)ContiuousDate.Group].GetNowContinuous();
                }
                Text_UITitle.text = GText.Get(161608);
                SetContinuousDateToRight();
                // One row per group; UpdateUnit maps row i to group key i+1.
                SCRsys.CommonExpand(Singleton<ContinuousSys>.Inst.ContinuousDic.Count);
                SCRsys.RefreshData();
                OpenDifficultPanel(false);
                SetContinuousButtonResetColor();
                Button_ContinuousReset.gameObject.SetActive(true);
                Button_Reward.gameObject.SetActive(true);
                break;
        }
    }

    public void SetTreasureDateToRight()
    {
        Text_TitleName.text = NowDate.TreasureName;
        Text_Description.text = NowDate.Description;
        SetSurplusText();
        // GetMyWarriorHead hides every tick, so the tick routine must run after it or the ticks
        // would be lost.
        GetMyWarriorHead();
        CheckTreasureTick();
        SwichKindEnemyWarriorHead();
        // Always shows the Normal difficulty's model, whatever difficulty is later picked.
        CoroutineMgr.StartCoroutineEx(ShowModel(NowDate.Group[ETreasureDifficult.Normal].ModelID));
        SetDifficultPanel();
    }

    public void SetContinuousDateToRight()
    {
        Text_TitleName.text = ContiuousDate.TitleName;
        Text_Description.text = ContiuousDate.Content;
        SetSurplusText();
        GetMyWarriorHead();
        CheckContinuousTick();
        SwichKindEnemyWarriorHead();
        // The begin label switches between two texts depending on the group's finish flag,
        // matching the clean-or-challenge choice in ContinuousChallenge.
        Text_BeginButton.text = Singleton<ContinuousSys>.Inst.ContinuousDic[(ushort)ContiuousDate.Group].CheckFinishFlag() ? GText.Get(20553) : GText.Get(20554);
        CoroutineMgr.StartCoroutineEx(ShowModel(ContiuousDate.ModelID));
    }

    private void SwichKindEnemyWarriorHead()
    {
        switch (UIKind)
        {
            case TreasureUIKind.Treasure:
                // Enemy heads appear only for Reward and Card entries; other kinds hide the whole
                // block and return without touching the slots.
                if (NowDate.mKind == EDungeonKind.Reward || NowDate.mKind == EDungeonKind.Card)
                {
                    Obj_EnemyWarrior.SetActive(true);
                }
                else
                {
                    Obj_EnemyWarrior.SetActive(false);
                    return;
                }
                SetEnemyWarriorHead(NowDate.GetEnemyHeadIcon());
                break;
            case TreasureUIKind.Continuous:
                SetEnemyWarriorHead(ContiuousDate.GetEnemyHeadIcon());
                break;
        }
    }

    private void SetEnemyWarriorHead(Sprite[] HeadIconAy)
    {
        // Slot i gets sprite i. With 3 sprites and 5 slots, slots 3 and 4 are hidden; a null array
        // hides all of them.
        for (int i = 0; i < EnemyWarrior.Length; i++)
        {
            if (HeadIconAy != null && HeadIconAy.Length > i)
            {
                EnemyWarrior[i].Obj_Head.SetActive(true);
                EnemyWarrior[i].Image_WarriorHead.sprite = HeadIconAy[i];
            }
            else
            {
                EnemyWarrior[i].Obj_Head.SetActive(false);
            }
        }
    }

    private void GetMyWarriorHead()
    {
        sBattlePosAy formation = Singleton<FormationSys>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
        for (int i = 0; i < MyWarrior.Length; i++)
        {
            // 255 marks an empty formation position; every other value is used as a warrior index
            // for GetWarrior.
            if (formation.batMan[i].WIdx != 255)
            {
                sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(formation.batMan[i].WIdx);
                MyWarrior[i].Image_WarriorHead.sprite = GFunction.GetWarriorIcon(warrior.ID);
                MyWarrior[i].Obj_Head.SetActive(true);
                MyWarrior[i].Image_Tick.gameObject.SetActive(false);
            }
            else
            {
                MyWarrior[i].Obj_Head.SetActive(false);
            }
        }
    }

    private void CheckTreasureTick()
    {
        // Ticks mark team members whose warrior ID is among the entry's enemy IDs; for any kind
        // other than Reward and Card all ticks are cleared.
        if (NowDate.mKind != EDungeonKind.Reward && NowDate.mKind != EDungeonKind.Card)
        {
            for (int i = 0; i < MyWarrior.Length; i++)
            {
                MyWarrior[i].Image_Tick.gameObject.SetActive(false);
            }
            return;
        }
        sBattlePosAy formation = Singleton<FormationSys>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
        for (int i = 0; i < MyWarrior.Length; i++)
        {
            if (formation.batMan[i].WIdx != 255)
            {
                sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(formation.batMan[i].WIdx);
                MyWarrior[i].Image_Tick.gameObject.SetActive(CheckEnemyWarriorIDAy(warrior.ID));
            }
            else
            {
                MyWarrior[i].Image_Tick.gameObject.SetActive(false);
            }
        }
    }

    private void CheckContinuousTick()
    {
        sBattlePosAy formation = Singleton<FormationSys>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
        for (int i = 0; i < MyWarrior.Length; i++)
        {
            // Slot 0 is always ticked, even if that position is empty; the other slots are ticked
            // when the warrior's type meets the stage's special restriction kind and value.
            if (i == 0)
            {
                MyWarrior[i].Image_Tick.gameObject.SetActive(true);
            }
            else if (formation.batMan[i].WIdx != 255)
            {
                sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorData(Singleton<GPlayerData>.Inst.GetWarrior(formation.batMan[i].WIdx).ID);
                bool isSpecial = GFunction.CheckSpecialKind(warriorType, ContiuousDate.SpecialStintKind, ContiuousDate.SpecialStintValue);
                MyWarrior[i].Image_Tick.gameObject.SetActive(isSpecial);
            }
            else
            {
                MyWarrior[i].Image_Tick.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Callers pass a warrior ID despite the parameter name. Zero entries in the enemy list never
    /// match, so an ID of 0 never yields a tick.
    /// </summary>
    private bool CheckEnemyWarriorIDAy(ushort WIdx)
    {
        ushort[] enemyIDAy = NowDate.EnemyWarriorIDAy;
        for (int i = 0; i < enemyIDAy.Length; i++)
        {
            if (WIdx == enemyIDAy[i] && enemyIDAy[i] != 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fills list row count. In treasure mode the row is the array index and the click passes that
    /// index. In Continuous mode the row maps to group key count+1 (row 0 is group 1) and the click
    /// passes the group key.
    /// </summary>
    public void UpdateUnit(int count, ref TreasureUnit.TreasureItem unit)
    {
        switch (UIKind)
        {
            case TreasureUIKind.Treasure:
                if (count > Singleton<TreasureSys>.Inst.Data.Length)
                {
                    return;
                }
                unit.Image_Select.gameObject.SetActive(Singleton<TreasureSys>.Inst.Data[count] == NowDate);
                unit.Text_Title.text = Singleton<TreasureSys>.Inst.Data[count].TreasureName;
                unit.Image_Lock.gameObject.SetActive(!Singleton<TreasureSys>.Inst.Data[count].OpenAct);
                GFunction.SetButtonListen(ref unit.Button_Item, Button_ItemOnclick, count);
                break;
            case TreasureUIKind.Continuous:
                if (count > Singleton<ContinuousSys>.Inst.ContinuousDic.Count)
                {
                    return;
                }
                byte group = (byte)(count + 1);
                // A missing group key leaves the row as it was.
                if (!Singleton<ContinuousSys>.Inst.ContinuousDic.ContainsKey(group))
                {
                    return;
                }
                // The row is highlighted when its group matches the current stage's group.
                unit.Image_Select.gameObject.SetActive(Singleton<ContinuousSys>.Inst.ContinuousDic[group].GroupID == ContiuousDate.Group);
                unit.Text_Title.text = Singleton<ContinuousSys>.Inst.ContinuousDic[group].GroupName;
                unit.Image_Lock.gameObject.SetActive(!Singleton<ContinuousSys>.Inst.ContinuousDic[group].AreaOpen);
                GFunction.SetButtonListen(ref unit.Button_Item, Button_ItemOnclick, (int)group);
                break;
        }
    }

    public void Update()
    {
        // Zero means the entry is closed or the mode is Continuous, so the countdown is cleared
        // and the NextTime comparison is skipped.
        if (SurplusTimeTemp == 0)
        {
            Text_ReciprocalTime.text = string.Empty;
            return;
        }
        if (Singleton<GData>.Inst.ServerDateTime < NowDate.NextTime)
        {
            CDTime = false;
            TimeSpan remain = NowDate.NextTime - Singleton<GData>.Inst.ServerDateTime;
            // Only the Minutes and Seconds parts are shown, without padding: 1 h 2 min 5 s
            // remaining prints as "2:5".
            string timeText = string.Format("{0}:{1}", remain.Minutes, remain.Seconds);
            Text_ReciprocalTime.text = string.Format(GText.Get(21405), timeText);
        }
        else
        {
            // The countdown has run out, so Button_Begin can now open the difficulty panel.
            CDTime = true;
            Text_ReciprocalTime.text = string.Empty;
        }
    }

    private void SetDifficultPanel()
    {
        // Row i stands for difficulty i+1, and its texts come from consecutive IDs (base + i).
        for (int i = 0; i < UI_DifficultAy.Length; i++)
        {
            UI_DifficultAy[i].Text_Difficult.text = GText.Get((uint)(21398 + i));
            UI_DifficultAy[i].Button_Clean.gameObject.SetActive(NowDate.CheckPassFlag(i + 1));
            bool isOpen = NowDate.CheckOpenFlag(i + 1);
            bool isLvEnough = CheckLv(i + 1);
            // The challenge button and the limit text are exclusive: the button appears only when
            // the difficulty is open and the player's level is high enough; otherwise the required
            // level is shown.
            UI_DifficultAy[i].Button_Challenge.gameObject.SetActive(isOpen && isLvEnough);
            UI_DifficultAy[i].Text_Limit.gameObject.SetActive(!(isOpen && isLvEnough));
            string limitText = string.Format(GText.Get((uint)(230199 + i)), NowDate.GetTreasureLv(i + 1));
            UI_DifficultAy[i].Text_Limit.text = limitText;
            UI_DifficultAy[i].Text_ButtonClean.text = GText.Get(21404);
            UI_DifficultAy[i].Text_ButtonChallenge.text = GText.Get(21403);
        }
    }

    public void OpenDifficultPanel(bool bol)
    {
        // Model slot 0 is hidden while the panel is open; on close it reappears and plays its
        // Ready animation.
        DifficultPanel.SetActive(bol);
        if (bol)
        {
            RenderTextureManager.HideModel(0);
        }
        else
        {
            RenderTextureManager.AppearModel(0);
            RenderTextureManager.PlayAni(0, EPlayAniType.Ready);
        }
    }

    private void SetContinuousButtonResetColor()
    {
        // Stage 1 gets a separate colour set, matching Button_ContinuousResetOnClick, which
        // ignores clicks at stage 1.
        if (ContiuousDate.StageNum != 1)
        {
            Button_ContinuousReset.image.color = GColor.Game_Color_0;
            Image_ContinuousResetBg.color = GColor.Game_Color_0;
            Text_ContinuousReset.color = GColor.Game_Color_21;
        }
        else
        {
            Button_ContinuousReset.image.color = GColor.Game_Color_3;
            Image_ContinuousResetBg.color = GColor.Game_Color_93;
            Text_ContinuousReset.color = GColor.Game_Color_93;
        }
    }

    private void SetSurplusText()
    {
        switch (UIKind)
        {
            case TreasureUIKind.Treasure:
                if (NowDate.OpenAct)
                {
                    Text_SurplusTime.text = string.Format(GText.Get(20627), NowDate.GetSurplusTime());
                    Text_SurplusTime.color = GColor.Game_Color_21;
                    // The object is active in both branches, but the closed branch also disables
                    // the Image component itself.
                    Image_SurplusTimeBG.gameObject.SetActive(true);
                    SurplusTimeTemp = NowDate.GetSurplusTime();
                }
                else
                {
                    Text_SurplusTime.text = NowDate.TreasureOpenTimeSubtitle;
                    Text_SurplusTime.color = GColor.Game_Color_52;
                    Image_SurplusTimeBG.gameObject.SetActive(true);
                    Image_SurplusTimeBG.enabled = false;
                    SurplusTimeTemp = 0;
                }
                break;
            case TreasureUIKind.Continuous:
                // Continuous mode has no remaining-count display, and the zero keeps Update's
                // countdown off.
                Image_SurplusTimeBG.gameObject.SetActive(false);
                SurplusTimeTemp = 0;
                break;
        }
    }

    /// <summary>
    /// Redraws after a data change: treasure mode only updates the remaining count; Continuous
    /// reloads the current stage, then redraws the detail panel, the reset button colours and the
    /// list.
    /// </summary>
    public void Refresh()
    {
        switch (UIKind)
        {
            case TreasureUIKind.Treasure:
                SetSurplusText();
                break;
            case TreasureUIKind.Continuous:
                ContiuousDate = Singleton<ContinuousSys>.Inst.ContinuousDic[(ushort)ContiuousDate.Group].GetNowContinuous();
                Text_BeginButton.text = Singleton<ContinuousSys>.Inst.ContinuousDic[(ushort)ContiuousDate.Group].CheckFinishFlag() ? GText.Get(20553) : GText.Get(20554);
                SetContinuousDateToRight();
                SetContinuousButtonResetColor();
                SCRsys.RefreshData();
                break;
        }
    }

    public void Button_Begin()
    {
        switch (UIKind)
        {
            case TreasureUIKind.Treasure:
                // Requires both an expired cooldown and a nonzero remaining count; a closed entry
                // caches zero in SetSurplusText, so it always gets the hint here.
                if (!CDTime || SurplusTimeTemp == 0)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(230195));
                    return;
                }
                OpenDifficultPanel(true);
                break;
            case TreasureUIKind.Continuous:
                ContinuousChallenge();
                break;
        }
    }

    public void Button_OpenFormationUI()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(13, new int[] { 1, 0 });
    }

    public void Button_Colse()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }

    public void Button_ItemOnclick(int index)
    {
        switch (UIKind)
        {
            case TreasureUIKind.Treasure:
                // No OpenAct check: a locked entry is still selected and drawn, and Button_Begin's
                // checks then block it.
                NowDate = Singleton<TreasureSys>.Inst.Data[index];
                SetTreasureDateToRight();
                SCRsys.RefreshData();
                break;
            case TreasureUIKind.Continuous:
                // index is a group key here (see UpdateUnit). A locked group shows a hint and
                // keeps the current selection.
                if (!Singleton<ContinuousSys>.Inst.ContinuousDic[(ushort)index].AreaOpen)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(21111));
                    return;
                }
                ContiuousDate = Singleton<ContinuousSys>.Inst.ContinuousDic[(ushort)index].GetNowContinuous();
                SetContinuousDateToRight();
                SetContinuousButtonResetColor();
                SCRsys.RefreshData();
                break;
        }
    }

    public void Button_Challenge(int diffcult)
    {
        // Checks run in order and the first failure stops: difficulty exists, bag space (Reward
        // only), remaining count, level, previous dungeon flag. The level check is the only one
        // that shows a hint of its own here.
        if (!NowDate.Group.ContainsKey((ETreasureDifficult)diffcult))
        {
            D.log("無此難度資料");
            return;
        }
        if (NowDate.mKind == EDungeonKind.Reward && !CheckBag())
        {
            return;
        }
        if (!CheckSurplusTime())
        {
            return;
        }
        if (!CheckLv(diffcult))
        {
            D.log("等級不足");
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(230194));
            return;
        }
        // Returns quietly here; this method shows no message of its own.
        if (!NowDate.CheckLastDungeonFlag(diffcult))
        {
            return;
        }
        SendChallengeSocket((ETreasureDifficult)diffcult);
    }

    /// <summary>
    /// Same chain as Button_Challenge without the level check; the panel closes only after a
    /// request is sent.
    /// </summary>
    public void Button_Clean(int diffcult)
    {
        if (!NowDate.Group.ContainsKey((ETreasureDifficult)diffcult))
        {
            D.log("無此難度資料");
            return;
        }
        if (NowDate.mKind == EDungeonKind.Reward && !CheckBag())
        {
            return;
        }
        if (!CheckSurplusTime())
        {
            return;
        }
        if (!NowDate.CheckLastDungeonFlag(diffcult))
        {
            return;
        }
        SendCleanSocket((ETreasureDifficult)diffcult);
        OpenDifficultPanel(false);
    }

    public void Button_Return()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    public void Button_RewardOnClick()
    {
        // The reward box lists the current stage's PassPrize.
        Singleton<RewardBoxSys>.Inst.SetRewards(ContiuousDate.PassPrize);
        Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(161634), GText.Get(161635), string.Empty, null, null);
    }

    public void Button_ContinuousResetOnClick()
    {
        if (ContiuousDate.StageNum == 1)
        {
            return;
        }
        // The reset request carries the stage's UISellNum and group.
        Singleton<ContinuousSys>.Inst.SendResetTimeSocket(ContiuousDate.UISellNum, ContiuousDate.Group);
    }

    public void ContinuousChallenge()
    {
        // Order matters: area open, level, bag space, already passed; then the group's finish flag
        // picks a clean request or a challenge.
        if (!ContiuousDate.CheckAreaFlag())
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, ContiuousDate.NoOpenFlagMsg);
            return;
        }
        // CheckContinuousLv returns true when the level is too low, so true here means failure.
        if (CheckContinuousLv())
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, string.Format(GText.Get(161653), ContiuousDate.LimitLv));
            return;
        }
        if (!CheckBag())
        {
            return;
        }
        if (ContiuousDate.CheckPassFlag())
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(28127));
            return;
        }
        if (CheckFinishFlag())
        {
            Singleton<ContinuousSys>.Inst.SendCleanContiuous(ContiuousDate.DungeonID);
        }
        else
        {
            // When NoOnePassSpecialKind is false, a confirm box is shown and the challenge is sent
            // only if the player confirms.
            if (!ContiuousDate.NoOnePassSpecialKind())
            {
                NoWarriorConformPrompt();
                return;
            }
            Singleton<ContinuousSys>.Inst.SendChallengeContiuous(ContiuousDate);
        }
    }

    public void SendChallengeSocket(ETreasureDifficult diff)
    {
        // The entry ID for the difficulty is pushed onto TPacket before SendMsg with command pair
        // (5,7); SendCleanSocket sends the same payload with (5,8).
        TPacket.PushDWord(NowDate.Group[diff].ID);
        GSocket.SendMsg(5, 7, true, null);
    }

    public void SendCleanSocket(ETreasureDifficult diff)
    {
        TPacket.PushDWord(NowDate.Group[diff].ID);
        GSocket.SendMsg(5, 8, true, null);
    }

    private void NoWarriorConformPrompt()
    {
        GMessage message = Singleton<GMessage>.Inst;
        string cancelText = GText.Get(20002);
        string beginText = GText.Get(20554);
        // The confirm callback ignores its arguments and sends the challenge for whatever stage
        // ContiuousDate holds when it is clicked.
        message.ShowMessageBox(GText.Get(161632), GText.Get(161633), null, 0, null, 0, cancelText, delegate (GameObject obj, int index)
        {
            Singleton<ContinuousSys>.Inst.SendChallengeContiuous(ContiuousDate);
        }, 0, beginText, TextAnchor.MiddleCenter);
    }

    public IEnumerator ShowModel(ushort ModelID)
    {
        // Builds the appearance from NPC data for ModelID, waits until model slot 0 has loaded at
        // ModelPosition, then plays Ready.
        Appearance apperance = new Appearance(0, Singleton<GData>.Inst.GetNpcBasicData(ModelID));
        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(0, ModelPosition, apperance, null, true)).coroutine;
        RenderTextureManager.PlayAni(0, EPlayAniType.Ready);
    }

    public bool CheckSurplusTime()
    {
        // Zero remaining shows a one-button box and returns false, which callers treat as a stop.
        if (NowDate.GetSurplusTime() == 0)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(28127), GText.Get(28087), null, 0, null, 0, string.Empty, TextAnchor.MiddleCenter);
            return false;
        }
        return true;
    }

    private bool CheckLv(int DifficultIdx)
    {
        // The index maps directly to ETreasureDifficult; a level exactly equal to the requirement
        // passes.
        return Singleton<GPlayerData>.Inst.Lv >= NowDate.Group[(ETreasureDifficult)DifficultIdx].Level;
    }

    private bool CheckContinuousLv()
    {
        // Opposite sense to CheckLv: true means the player's level is below LimitLv.
        return Singleton<GPlayerData>.Inst.Lv < ContiuousDate.LimitLv;
    }

    private bool CheckFinishFlag()
    {
        return Singleton<ContinuousSys>.Inst.ContinuousDic[(ushort)ContiuousDate.Group].CheckFinishFlag();
    }

    private bool CheckBag()
    {
        // A full bag shows a box whose single button opens the bag through OpenBag, and returns
        // false.
        if (GFunction.CheckBagIsFull())
        {
            GMessage message = Singleton<GMessage>.Inst;
            OnClickEvent3 onOpenBag = new OnClickEvent3(OpenBag);
            string buttonText = GText.Get(20004);
            message.ShowMessageBoxByOneBtn(GText.Get(28008), GText.Get(28009), null, 0, onOpenBag, 0, buttonText, TextAnchor.MiddleCenter);
            return false;
        }
        return true;
    }

    private void OpenBag(GameObject obj, int t)
    {
        Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
    }

    public enum TreasureUIKind
    {
        /// <summary>
        /// These values are the integers page[0] carries in OnShow(int[]).
        /// </summary>
        Treasure = 0,
        Continuous = 1,
    }

    [Serializable]
    public struct sUI_Difficult
    {
        public Text Text_Difficult;
        public Text Text_Limit;
        public Image Image_Icon;
        public Image Image_Clean;
        public Image Image_Challenge;
        public Text Text_ButtonClean;
        public Button Button_Clean;
        public Text Text_ButtonChallenge;
        public Button Button_Challenge;
    }
}
