/*
 * Drives a dungeon selection panel in two modes, team dungeons and warrior stages, chosen by the
 * first page argument when the panel is shown. OnShow picks the mode and loads the first ID of
 * that mode's list into NowDate. ResetDate then fills every detail widget from NowDate and the
 * player's star flags, and the infinite scroll list draws each row through UpdateUnit. Clicking a
 * row or a sort button swaps NowDate and runs ResetDate again. NowDate is the shared state read by
 * every display, check and packet method. ShowRewardData fills PrizeID_HintTemp and
 * SeeWarriorIDTemp for the prize buttons to read later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI048_Dungeon : BaseUGUI
{
    /// <summary>
    /// Mode index passed as pageAy[0] in OnShow: 0 lists DungeonSys.DungeonDate, 1 lists the
    /// warrior stage IDs kept in UI_WarriorDate.
    /// </summary>
    public enum UIDungeonStage
    {
        Dungeon,
        Warrior,
    }

    /// <summary>
    /// Marks "no entry" in PrizeID_HintTemp and SeeWarriorIDTemp; Button_RewardItemHint skips it,
    /// and Button_ReceivePrize uses it to choose between an item hint and a warrior view.
    /// </summary>
    const ushort InvalidPrizeID = 65535;
    /// <summary>
    /// A reward with this ItemID is a warrior, not an item, and its Num holds the warrior ID (see
    /// GetRewardSprite and ShowRewardData).
    /// </summary>
    const ushort WarriorItemID = 15;

    /// <summary>
    /// Set only in OnShow; every method that must pick between the two ID lists branches on it.
    /// </summary>
    UIDungeonStage NowUIStage;

    /// <summary>
    /// Selected dungeon record, replaced by GetNowDate; the displays, qualification checks and
    /// packets all read its fields.
    /// </summary>
    sDungeon NowDate = new sDungeon();

    #region UI_Text

    public Text TopText_Title;
    public Text Text_Title;
    public Text Text_Introduction;
    public Text Text_IntroductionTitle;

    public Text Text_AchieveTitle;
    /// <summary>
    /// ShowStarData indexes slots 0 to 2 for the pass, two-star and three-star conditions, so at
    /// least three elements are needed.
    /// </summary>
    public AchieveStar[] Achieve;

    public Text Text_AtkTime;
    public Text Text_LimitLv;

    public Text Text_Exp;
    public Text Text_Merit;

    public RawImage RawImage_PanelRight;

    public Text Text_PrizeTitle;
    public Text Text_AchievePrizeTitle;

    public sItemIcon[] Item_Preize;
    public sItemIcon Item_AppraisaPrize;


    #endregion UI_Text

    #region Texture

    public Transform ModelPosition;

    public RawImage BG_Texture;



    #endregion Texture

    public Button Button_WarriorInfo;

    public GameObject Obj_AppraisaPrizeShow;//賦評獎勵效果開關
    public Transform Effect_AppraisaPrize;//賦評獎勵效果

    public Image Image_ButtonClean;
    public Text Text_ButtonClean;
    public Outline Outline_ButtonClean;

    public Image Image_ButtonBegin;
    public Text Text_ButtonBegin;
    public Outline Outline_ButtonBegin;

    /// <summary>
    /// Handle of the looping effect on Effect_AppraisaPrize; AppraisalShow hands it back to
    /// EffectSys before it may play a new one.
    /// </summary>
    EffectData mEffectData;

    public Button Button_All;
    public Button Button_Kind1;
    public Button Button_Kind2;
    public Button Button_Kind3;

    public InfiniteScrollSys SCRsys;

    public override string ResName { get { return "UI048"; } }

    /// <summary>
    /// Runs once after the resource loads: it sizes the list to the full GData dungeon table, and
    /// SetUIStage later resizes it to the mode's own list.
    /// </summary>
    protected override void OnLoadComplete()
    {
        SCRsys.Init();
        SCRsys.CommonExpand(Singleton<GData>.Inst.DungeonAy.Count);
        SetUIText();

    }

    protected override void OnShow(int[] pageAy)
    {
        // pageAy[0] must be 0 or 1; any other value matches no case in SetUIStage, so NowDate
        // keeps its previous record.
        NowUIStage = (UIDungeonStage)pageAy[0];

        // Must run before ResetDate because it loads NowDate from the first ID of the mode's list.
        SetUIStage();

        ResetDate();

        SCRsys.RefreshData();

    }


    /// <summary>
    /// Selects entry 0 of the mode's list, resizes the scroll list to that list and shows the
    /// warrior info and clean buttons only in warrior mode; the list needs at least one entry
    /// because index 0 is read.
    /// </summary>
    void SetUIStage()
    {
        switch (NowUIStage)
        {
            case UIDungeonStage.Dungeon:
                {
                    GetNowDate(MonoSingleton<DungeonSys>.Inst.DungeonDate[0]);
                    SCRsys.CommonExpand(MonoSingleton<DungeonSys>.Inst.DungeonDate.Count);

                    SetTopTitle(20623);
                    SetSortButton(false);
                    Button_WarriorInfo.gameObject.SetActive(false);
                    Image_ButtonClean.gameObject.SetActive(false);
                }
                break;
            case UIDungeonStage.Warrior:
                {
                    // Refills UI_WarriorDate through ref for NowWarriorKind, which keeps the last
                    // kind chosen in Button_SortWarrior, or the enum default on first show.
                    MonoSingleton<DungeonSys>.Inst.ChangeKind(NowWarriorKind, ref UI_WarriorDate);
                    GetNowDate(UI_WarriorDate[0]);
                    SCRsys.CommonExpand(UI_WarriorDate.Count);

                    SetTopTitle(20639);
                    SetSortButton(false);
                    Button_WarriorInfo.gameObject.SetActive(true);
                    Image_ButtonClean.gameObject.SetActive(true);
                }
                break;
        }
    }

    void SetSortButton(bool bol)
    {
        Button_All.gameObject.SetActive(bol);
        Button_Kind1.gameObject.SetActive(bol);
        Button_Kind2.gameObject.SetActive(bol);
        Button_Kind3.gameObject.SetActive(bol);
    }

    void SetUIText()
    {
        Text_IntroductionTitle.text = GText.Get(20640);
        Text_AchieveTitle.text = GText.Get(20642);

        Text_PrizeTitle.text = GText.Get(20629);
        Text_AchievePrizeTitle.text = GText.Get(20739);
    }

    void SetTopTitle(uint TextID)
    {
        TopText_Title.text = GText.Get(TextID);
    }

    /// <summary>
    /// Scroll list callback for row number count. It resolves the row's dungeon through the mode's
    /// list and writes Name in dungeon mode or WarriorName in warrior mode. It highlights the row
    /// if it matches NowDate and shows the red dot when all three star flags are set but the
    /// appraisal prize flag is not, the same test AppraisalShow uses for its effect.
    /// </summary>
    public void UpdateUnit(int count, ref DungeonUnit.DungeonItem unit)
    {
        sDungeon DungeonTemp = new sDungeon();

        if (NowUIStage == UIDungeonStage.Dungeon)
        {
            DungeonTemp = Singleton<GData>.Inst.GetDungeon(MonoSingleton<DungeonSys>.Inst.DungeonDate[count]);
            unit.Text_Name.text = GText.Get(DungeonTemp.Name);
        }
        else if (NowUIStage == UIDungeonStage.Warrior)
        {
            DungeonTemp = Singleton<GData>.Inst.GetDungeon(UI_WarriorDate[count]);
            unit.Text_Name.text = GText.Get(DungeonTemp.WarriorName);
        }

        // A record with ID 0 counts as missing: the name written above stays, but the highlight,
        // red dot and button binding are not updated for this row.
        if (DungeonTemp.ID == 0)
        {
            D.log("Nodate");
            return;
        }

        unit.Image_Select.gameObject.SetActive(DungeonTemp.ID == NowDate.ID);
        unit.RedDot.gameObject.SetActive(Singleton<GPlayerData>.Inst.CheckStageAchieve(DungeonTemp.PassStarFlag)
            && Singleton<GPlayerData>.Inst.CheckStageAchieve(DungeonTemp.TwoStarFlag)
            && Singleton<GPlayerData>.Inst.CheckStageAchieve(DungeonTemp.ThreeStarFlag) == true
            && Singleton<GPlayerData>.Inst.CheckStageAchieve(DungeonTemp.AppraisalPrizeFlag) == false);


        // Rebinds the row button with the same index, so Button_ItemOnclick resolves it through
        // the same list.
        GFunction.SetButtonListen(ref unit.Button_Dungeon, Button_ItemOnclick, count);
    }

    /// <summary>
    /// Only replaces NowDate; callers follow with ResetDate to redraw the details.
    /// </summary>
    public void GetNowDate(uint ID)
    {
        NowDate = Singleton<GData>.Inst.GetDungeon(ID);
    }

    /// <summary>
    /// Redraws the whole detail panel from NowDate. Through ShowRewardData it also refreshes the
    /// hint IDs that the prize buttons read.
    /// </summary>
    public void ResetDate()
    {

        // Runs as a coroutine, so the texts below are filled without waiting for the model to
        // load.
        CoroutineMgr.StartCoroutineEx(ShowModel());

        Text_Title.text = GText.Get(NowDate.Name);
        Text_Introduction.text = GText.Get(NowDate.Contents);

        ShowStarData();
        ShowTimeData();
        ShowLimitLv();
        ShowRewardData();

        SetExpDate();
        SetMeritDate();

        TextureManager.Load("T_004", RawImage_PanelRight);

        TextureManager.Load("T_002", BG_Texture);

        AppraisalShow();
        ChangeButtonColor();
    }

    void ShowTimeData()
    {
        // Remaining attempts are LimitTimes minus the attacks recorded under LimitTimesIndex; for
        // example, 5 allowed and 2 used shows 3. CheckTime uses the same difference.
        string TimeTemp = (NowDate.LimitTimes - Singleton<GPlayerData>.Inst.GetStageAttack(NowDate.LimitTimesIndex, 1)).ToString();
        Text_AtkTime.text = string.Format(GText.Get(20627), TimeTemp);
    }

    void ShowLimitLv()
    {
        Text_LimitLv.text = string.Format(GText.Get(230233), NowDate.Level.ToString());
    }

    /// <summary>
    /// Each slot is tinted Game_Color_1 when its achievement flag is set and Game_Color_93
    /// otherwise; slot 0 uses a fixed text, slots 1 and 2 use names from the dungeon record.
    /// </summary>
    void ShowStarData()
    {
        Achieve[0].Text_AchieveStar.text = GText.Get(20616);
        Achieve[0].Image_AchieveStar.color = (Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.PassStarFlag)) ? GColor.Game_Color_1 : GColor.Game_Color_93;

        Achieve[1].Text_AchieveStar.text = GText.Get(NowDate.TwoStarName);
        Achieve[1].Image_AchieveStar.color = (Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.TwoStarFlag)) ? GColor.Game_Color_1 : GColor.Game_Color_93;

        Achieve[2].Text_AchieveStar.text = GText.Get(NowDate.ThreeStarName);
        Achieve[2].Image_AchieveStar.color = (Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.ThreeStarFlag)) ? GColor.Game_Color_1 : GColor.Game_Color_93;
    }

    /// <summary>
    /// Item IDs for the reward hint buttons. Slot 0 is the appraisal prize and slots 1 to 3 are
    /// pass rewards 0 to 2. Warrior rewards store InvalidPrizeID so no item hint opens for them.
    /// </summary>
    ushort[] PrizeID_HintTemp = new ushort[4];
    void ShowRewardData()
    {
        sPrizeType PrizeTemp = Singleton<GData>.Inst.GetPrize(NowDate.PassPrize);
        RewardSys.sRewardInfo[] RewardTemp = ItemIconManager.GetRewardDataNoSort(PrizeTemp.Reward);
        RewardSys.sRewardInfo RewardTemp2 = new RewardSys.sRewardInfo();

        for (int i = 0; i < Item_Preize.Length; i++)
        {
            // CheckIndex decides per slot whether the reward array has an entry at i; with 2
            // rewards and 4 slots, slots 0 and 1 are shown and slots 2 and 3 are closed.
            if (GUtil.CheckIndex<RewardSys.sRewardInfo>(RewardTemp, i, ref RewardTemp2))
            {
                ItemIconManager.ProcessReward(ref Item_Preize[i],  RewardTemp[i]);
            }
            else
            {
                ItemIconManager.ProcessClose(ref Item_Preize[i]);
            }
        }

        for (int i = 1; i < PrizeID_HintTemp.Length; i++)
        {
            // Reads the prize table's Reward directly, so hint slot i matches Reward[i - 1]: slot
            // 1 takes reward 0 and slot 3 takes reward 2.
            if (PrizeTemp.Reward[i - 1].ItemID != WarriorItemID)
            {
                PrizeID_HintTemp[i] = PrizeTemp.Reward[i - 1].ItemID;
            }
            else
            {
                PrizeID_HintTemp[i] = InvalidPrizeID;
            }
        }

        // The appraisal prize reuses PrizeTemp and RewardTemp; only its first reward is shown and
        // recorded.
        PrizeTemp = Singleton<GData>.Inst.GetPrize(NowDate.AppraisalPrize);
        RewardTemp = ItemIconManager.GetRewardDataNoSort(PrizeTemp.Reward);

        ItemIconManager.ProcessReward(ref Item_AppraisaPrize, RewardTemp[0]);
        // An item reward stores its ID for the hint and resets SeeWarriorIDTemp. A warrior reward
        // stores the warrior ID from Num in SeeWarriorIDTemp, which Button_ReceivePrize and
        // Button_SeeWarriorInfo open.
        if (PrizeTemp.Reward[0].ItemID != WarriorItemID)
        {
            SeeWarriorIDTemp = InvalidPrizeID;
            PrizeID_HintTemp[0] = PrizeTemp.Reward[0].ItemID;
        }
        else
        {
            PrizeID_HintTemp[0] = InvalidPrizeID;
            SeeWarriorIDTemp = (ushort)PrizeTemp.Reward[0].Num;
        }
    }

    /// <summary>
    /// Chooses the icon by reward type: the item icon by ItemID, or the warrior icon by Num when
    /// ItemID is WarriorItemID.
    /// </summary>
    Sprite GetRewardSprite(sPrizeReward Reward)
    {
        if (Reward.ItemID != WarriorItemID)
        {
            return GFunction.GetItemIcon(Reward.ItemID);//道具
        }
        else
        {
            return GFunction.GetWarriorIcon((ushort)Reward.Num);//勇士
        }
    }


    void AppraisalShow()
    {
        //賦評獎勵是否領取
        Obj_AppraisaPrizeShow.SetActive(Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.AppraisalPrizeFlag));

        // Returns the previous effect first, so the effect from an earlier selection does not keep
        // playing.
        MonoSingleton<EffectSys>.Inst.Return(mEffectData);
        if (CheckThreeStar() && !Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.AppraisalPrizeFlag))//三星完成且未領取，開啟BonusTime
        {
            mEffectData = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.eUIParticle, 31, true, Effect_AppraisaPrize);
        }
    }

    /// <summary>
    /// Only restyles the two action buttons and does not disable them. The clean look needs three
    /// stars and enough level; the begin look needs the open flag, level and remaining attempts.
    /// Button_Clean also checks attempts and bag space.
    /// </summary>
    void ChangeButtonColor()
    {

        bool IsClean = (CheckThreeStar() && CheckLv());//OK button
        Image_ButtonClean.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(IsClean ? "but01" : "but04");
        Outline_ButtonClean.effectColor = IsClean ? GColor.Game_Color_11 : GColor.Game_Color_3;
        Text_ButtonClean.color = IsClean ? GColor.Game_Color_21 : GColor.Game_Color_94;
        Text_ButtonClean.text = GText.Get(20647);


        bool IsBegin = Singleton<GData>.Inst.CheckDungeonOpenFlag(NowDate.ID) && CheckLv() && CheckTime();//out Button
        Image_ButtonBegin.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(IsBegin ? "but02" : "but04");
        Outline_ButtonBegin.effectColor = IsBegin ? GColor.Game_Color_11 : GColor.Game_Color_3;
        Text_ButtonBegin.color = IsBegin ? GColor.Game_Color_21 : GColor.Game_Color_94;
        // The begin label text differs between dungeon and warrior mode.
        Text_ButtonBegin.text = (NowUIStage == UIDungeonStage.Dungeon) ? GText.Get(20628) : GText.Get(20643);

    }


    /// <summary>
    /// Exp and merit come from the prestige row for the player's level, not from NowDate, so they
    /// are the same for every dungeon.
    /// </summary>
    void SetExpDate()
    {
        Text_Exp.text = Singleton<GData>.Inst.GetPrestigeExpData(Singleton<GPlayerData>.Inst.Lv).ExpBase.ToString();
    }

    void SetMeritDate()
    {
        Text_Merit.text = Singleton<GData>.Inst.GetPrestigeExpData(Singleton<GPlayerData>.Inst.Lv).PrestigeBase.ToString();
    }

    /// <summary>
    /// Lighter redraw for a change in player data while the selection stays. It updates attempts,
    /// the appraisal effect, buttons, list red dots, exp and merit, but leaves texts, stars,
    /// rewards and the model as they were.
    /// </summary>
    public void Refresh()
    {
        ShowTimeData();
        AppraisalShow();
        ChangeButtonColor();

        SCRsys.RefreshData();

        SetExpDate();
        SetMeritDate();
    }


    public void Sort()
    {
    }

    #region Button

    /// <summary>
    /// index is the row number bound in UpdateUnit and is resolved through the current mode's list;
    /// RefreshData then moves the highlight to that row.
    /// </summary>
    public void Button_ItemOnclick(int index)
    {
        switch (NowUIStage)
        {
            case UIDungeonStage.Dungeon:
                {
                    GetNowDate(MonoSingleton<DungeonSys>.Inst.DungeonDate[index]);
                    ResetDate();
                    SCRsys.RefreshData();
                }
                break;
            case UIDungeonStage.Warrior:
                {
                    GetNowDate(UI_WarriorDate[index]);
                    ResetDate();
                    SCRsys.RefreshData();
                }
                break;
        }
    }

    public void Button_Close()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();

    }

    /// <summary>
    /// Last chosen warrior sort kind; it persists across shows and SetUIStage reuses it.
    /// </summary>
    EWarriorSortKind NowWarriorKind;

    /// <summary>
    /// Warrior stage IDs for the current sort kind, filled by DungeonSys.ChangeKind; rows and
    /// clicks index into it in warrior mode.
    /// </summary>
    List<uint> UI_WarriorDate = new List<uint>();
    /// <summary>
    /// kind is cast through byte to EWarriorSortKind. The refilled list must not be empty because
    /// entry 0 becomes the selection before the list is resized and redrawn.
    /// </summary>
    public void Button_SortWarrior(int kind)
    {
        NowWarriorKind = (EWarriorSortKind)(byte)kind;
        MonoSingleton<DungeonSys>.Inst.ChangeKind(NowWarriorKind, ref UI_WarriorDate);

        GetNowDate(UI_WarriorDate[0]);
        ResetDate();

        SCRsys.CommonExpand(UI_WarriorDate.Count);
        SCRsys.RefreshData();

    }

    public void Button_SeePrize()
    {

        // Passes the full pass-prize list to the shared reward window, not just the slots shown in
        // this panel.
        Singleton<RewardSys>.Inst.SetRewardData(Singleton<GData>.Inst.GetPrize(NowDate.PassPrize).Reward, RewardSys.eSortKind.Sort);
        Singleton<RewardSys>.Inst.OpenRewardUI(GText.Get(20625), RewardSys.eOpenKind.OpenUI, 0);
    }

    public void Button_Reprot()
    {
        Singleton<WarReportSys>.Inst.DungeonSendSocket(NowDate.ID);
    }

    /// <summary>
    /// Clean needs three stars, enough level, remaining attempts and bag space. Any failure shows
    /// the same notice; a full bag also opens CheckBag's message box first.
    /// </summary>
    public void Button_Clean()
    {
        if (CheckCleanQualified() == false)
        {
            D.log("掃蕩資格不符");
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.eMsg_TeamNotice, GText.Get(230196));
            return;
        }

        SendCleanSocket();
    }

    /// <summary>
    /// Order matters. A closed dungeon returns silently, then CheckBeginQualified gives its own
    /// feedback, and only then is the ID stored in DungeonSys for SendDungeonSocket.
    /// </summary>
    public void Button_Begin()
    {
        if (!Singleton<GData>.Inst.CheckDungeonOpenFlag(NowDate.ID))
        {
            return;
        }

        if (!CheckBeginQualified())
        {
            return;
        }

        MonoSingleton<DungeonSys>.Inst.SetDungeonID(NowDate.ID);
        if (NowUIStage == UIDungeonStage.Warrior)      //如果是個人關卡
        {
            MonoSingleton<DungeonSys>.Inst.SendDungeonSocket();
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }
        else//組隊關卡
        {
            // Team dungeons also need isBeTrain and leadership. A failure here shows a notice and
            // sends nothing, though SetDungeonID has already run.
            if (Singleton<TeamMemberSys>.Inst.isBeTrain == false)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.eMsg_TeamNotice, GText.Get(100108));
                return;
            }

            if (Singleton<TeamMemberSys>.Inst.isLeader == false)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.eMsg_TeamNotice, GText.Get(100109)); // 目前非隊長
                return;
            }

            MonoSingleton<DungeonSys>.Inst.SendDungeonSocket();

            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }
    }

    /// <summary>
    /// Its signature fits OnClickEvent3 so CheckBag can use it as the message box callback; both
    /// arguments are ignored.
    /// </summary>
    void OpenBag(GameObject obj, int t)
    {
        Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
    }

    public void BuyStore(GameObject obj, int t)
    {
        Singleton<PurchaseSys>.Inst.OpenPurchase(PurchaseSys.eOpenKind.NextPage);
    }

    public void Button_RewardItemHint(int RewardIdx)
    {
        // RewardIdx 0 is the appraisal prize and 1 to 3 are the pass rewards. A value of 0 or
        // InvalidPrizeID means no item, which covers unfilled slots and warrior rewards.
        if (PrizeID_HintTemp[RewardIdx] == InvalidPrizeID || PrizeID_HintTemp[RewardIdx] == 0)
        {
            return;
        }
        else
        {
            GFunction.ItemHint(PrizeID_HintTemp[RewardIdx]);
        }
    }

    /// <summary>
    /// Bag space is checked first. Without all three stars the prize is only previewed, as an item
    /// hint or warrior view chosen by SeeWarriorIDTemp, together with a notice. With all three
    /// stars, the claim packet is sent unless the appraisal flag shows the prize was already
    /// claimed.
    /// </summary>
    public void Button_ReceivePrize()
    {
        D.log("ReceivePrize");

        if (CheckBag() == false)
        {
            return;
        }

        if (!Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.PassStarFlag) ||
            !Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.TwoStarFlag) ||
            !Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.ThreeStarFlag))
        {
            if (SeeWarriorIDTemp == InvalidPrizeID)
            {
                GFunction.ItemHint(PrizeID_HintTemp[0]);
            }
            else
            {
                Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(SeeWarriorIDTemp);
            }

            Singleton<GMessage>.Inst.ShowMessage(EMessageType.eMsg_TeamNotice, GText.Get(230339));

            return;
        }

        //3星賦評點開，已領取才不能發，如果3星未達成，就還不能領
        if (!Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.AppraisalPrizeFlag))
        {
            SendAchieveReward();
        }

    }

    /// <summary>
    /// Warrior ID of the appraisal prize when that prize is a warrior, otherwise InvalidPrizeID;
    /// set in ShowRewardData.
    /// </summary>
    ushort SeeWarriorIDTemp;
    public void Button_SeeWarriorInfo()
    {
        Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(SeeWarriorIDTemp);
    }

    /// <summary>
    /// Reached when Begin finds no attempts left: registers the dungeon ID with BuyTimeSys, then
    /// sends the cost query.
    /// </summary>
    void BuyTime()
    {
        Singleton<BuyTimeSys>.Inst.SetLevelID(1, NowDate.ID);
        Singleton<BuyTimeSys>.Inst.DungeonInquireCostSocket();
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, so CheckBag's message box appears only
    /// when every earlier condition passes.
    /// </summary>
    public bool CheckCleanQualified()
    {
        if (CheckThreeStar() == false)
        {
            return false;
        }

        if (CheckLv() == false)
        {
            return false;
        }

        if (CheckTime() == false)
        {
            return false;
        }

        if (CheckBag() == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike the clean check, this has no star requirement, and each failure gives its own
    /// feedback: a notice for level, the buy-attempts flow for time and the bag box for space.
    /// </summary>
    bool CheckBeginQualified()
    {
        if (CheckLv() == false)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.eMsg_TeamNotice, GText.Get(28115));
            return false;
        }

        if (CheckTime() == false)
        {
            BuyTime();
            return false;
        }

        if (CheckBag() == false)
        {
            return false;
        }

        return true;
    }

    bool CheckEvaluation()
    {
        if (Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.PassStarFlag) &&
            Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.TwoStarFlag) &&
            Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.ThreeStarFlag))
        {
            return true;
        }
        return false;
    }

    bool CheckThreeStar()
    {
        if (Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.PassStarFlag) &&
            Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.TwoStarFlag) &&
            Singleton<GPlayerData>.Inst.CheckStageAchieve(NowDate.ThreeStarFlag))
        {
            return true;
        }
        return false;
    }

    bool CheckLv()
    {
        // Equal level passes; a requirement of 20 accepts level 20 and rejects 19.
        if (Singleton<GPlayerData>.Inst.Lv < NowDate.Level)
        {
            return false;
        }
        return true;
    }

    bool CheckTime()
    {
        // Zero or negative remaining attempts fail, matching the count ShowTimeData displays.
        if ((NowDate.LimitTimes - Singleton<GPlayerData>.Inst.GetStageAttack(NowDate.LimitTimesIndex, 1)) <= 0)
        {
            return false;
        }
        return true;
    }

    bool CheckBag()
    {
        // Also has a side effect: a full bag opens a one-button box whose button runs OpenBag.
        if (Singleton<ItemSys>.Inst.CheckBagIsFull() == true)
        {
            OnClickEvent3 fun = new OnClickEvent3(OpenBag);
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(28008), GText.Get(28009), null, 0, fun, 0, GText.Get(20004), TextAnchor.MiddleCenter);
            return false;
        }
        return true;
    }

    #endregion Button

    #region Socket

    void SendCleanSocket()
    {
        // The ID must be pushed onto TPacket before SendMsg; both packets carry only NowDate.ID
        // and differ only in the second code.
        TPacket.PushDWord(NowDate.ID);
        GSocket.SendMsg(19, 10, true);      //掃蕩SOCKET
    }

    void SendAchieveReward()
    {
        TPacket.PushDWord(NowDate.ID);
        GSocket.SendMsg(19, 12, true);      //賦評獎勵
    }

    #endregion Socket

    /// <summary>
    /// Builds an Appearance from the NPC data for NowDate.ModelID and waits for render slot 0 to
    /// finish showing it at ModelPosition, so the ready animation plays on the loaded model.
    /// </summary>
    public IEnumerator ShowModel()
    {
        var Apperance = new Appearance(0, Singleton<GData>.Inst.GetNpcBasicData(NowDate.ModelID));

        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(0,
            ModelPosition,
            Apperance,
            null,
            true)).coroutine;

        RenderTextureManager.PlayAni(0, EPlayAniType.Ready);
    }
}
