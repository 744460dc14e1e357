/*
 * Drives a mission diary screen: a row of stage tabs picks a mission category, a scroll list shows
 * that category's diary entries, and picking one fills a right-hand panel with its navigation
 * text, description, item rewards and summed currency rewards. OnShow always resets to the Main
 * stage and rebuilds the list, and Button_ChangeStage does the same for other stages. The panel
 * stores the chosen mission, its step and its reward slots in fields that Button_Teleport and
 * Button_Hint read later. Teleporting runs as a chain of callbacks: request a portal command, show
 * a price dialog, then check currency and invoke the stored command.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using MyIails;

public class UI044_MissionDiary : BaseUGUI
{
    public override string ResName { get { return "UI044"; } }

    #region property

    /// <summary>
    /// Set by CheckNowChoose only when the chosen entry is the category's current navigation
    /// mission, and cleared otherwise; Button_Teleport does nothing while it is null.
    /// </summary>
    private Mission mMission;
    /// <summary>
    /// Index into mMission.StepAy, used by TeleportSocket to pick the step whose first path-find
    /// NPC is the teleport target.
    /// </summary>
    private int mMissionStep;


    [Serializable]
    public struct TopButton
    {
        public Image ButtonBg;
        public GameObject SelectMark;
    }

    private EMission NowStage = EMission.Main;
    /// <summary>
    /// Only read by ChangeDragPanelPos: -1 places the drag panel at y 32, any other value at y -32.
    /// </summary>
    private int ChpaterOpen = -1;

    [SerializeField]
    public TopButton[] TopButtonAy;

    public RectTransform DragPanel;

    public Text Text_UIName;
    public Text Text_Content;


    public Text Text_DescriptionTitle;
    public Text Text_Description;


    public Text Text_RewardTitle;
    public Text Text_EXP;
    public Text Text_Merit;
    public Text Text_Money;
    public Text Text_Goldingots;

    public GameObject Obj_Text_EXP;
    public GameObject Obj_Text_Merit;
    public GameObject Obj_Text_Money;
    public GameObject Obj_Text_Goldingots;

    [Serializable]
    public struct UI_Reward
    {
        public GameObject Obj_Rewrd;

        public Image Image_Reward;
        public Image Image_RewardBG;

    }

    public UI_Reward[] Image_Reward;

    public sItemIcon[] Item_Reward;



    public Text Text_ButtonTP;

    public GameObject obj_ButtonTp;
    public Image Image_ButtonTP;

    public Text Text_ButtonMain;
    public Text Text_ButtonCountry;

    public InfiniteScrollSys DiarySCRsys;

    private bool CanTeleport;


    public System.Collections.Generic.List<ushort> NowId = new System.Collections.Generic.List<ushort>();
    /// <summary>
    /// Parallel to the item reward icons; each slot holds the prize behind that icon, or ItemID
    /// 65535 when the slot is empty, so Button_Hint can tell which icon was clicked.
    /// </summary>
    private sMissionPrize[] RewardIdAyTemp = new sMissionPrize[4];

    #endregion







    #region BaseUI function Override

    protected override void OnLoadComplete()
    {
        DiarySCRsys.Init();


        SetUIText();
    }


    /// <summary>
    /// Showing the screen always returns to the Main stage, whichever stage was open before; the
    /// tab highlight is refreshed after the list is rebuilt.
    /// </summary>
    protected override void OnShow(bool isShow)
    {

        if (isShow)
        {
            NowStage = EMission.Main;
            Singleton<MissionDiarySys>.Inst.DataInit(EMission.Main);
            DiarySCRsys.CommonExpand(Singleton<MissionDiarySys>.Inst.TitleNum);
            DiarySCRsys.RefreshData();
            SelectMarkAndColorChange();

        }



    }



    #endregion


    void SetUIText()
    {
        Text_DescriptionTitle.text = GText.Get(20368);
        Text_RewardTitle.text = GText.Get(20369);

        Text_ButtonTP.text = GText.Get(20371);
        Text_UIName.text = GText.Get(160725);

        Text_ButtonMain.text = GText.Get(20365);
        Text_ButtonCountry.text = GText.Get(20366);
    }

    /// <summary>
    /// Appends only the leading run of completed missions: checking stops at the first mission with
    /// neither its complete flag nor its dynamic flag set, so for ids [A, B, C] where B is
    /// unfinished, only A is added.
    /// </summary>
    void CheckMissionComplete(System.Collections.Generic.List<ushort> DiaryList)
    {
        for (int i = 0; DiaryList.Count > i; i++)
        {

            if (Singleton<GPlayerData>.Inst.CheckFlagAy(Singleton<GData>.Inst.GetMissionData(DiaryList[i]).conditionData.CompleteFlag) ||
               Singleton<GPlayerData>.Inst.CheckDynamicFlag(Singleton<GData>.Inst.GetMissionData(DiaryList[i]).conditionData.FlagID))
            {
                NowId.Add(DiaryList[i]);

            }
            else
            {
                break;
            }
        }
    }
    /// <summary>
    /// Order matters: SetNavContent sets mMission and the teleport button's visibility before
    /// CanTeleport is worked out from the mission's level requirement against the player's level.
    /// </summary>
    public void SetRightPanelDate(Mission Mission)
    {
        SetNavContent(Mission.conditionData.FlagID);
        Text_Description.text = GText.Get((uint)Mission.conditionData.TaskID);
        SetRewardDate(Mission);
        SetValueDate(Mission);
        CanTeleport = Mission.conditionData.Lv <= Singleton<GPlayerData>.Inst.Lv;
        Image_ButtonTP.sprite = CanTeleport ? MonoSingleton<UGUIManager>.Inst.GetSprite("but02") : MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
    }

    /// <summary>
    /// Each stage compares the chosen flag against its own navigation entry; any stage value not
    /// listed here leaves the content text, the button and mMission unchanged.
    /// </summary>
    void SetNavContent(ushort nowFlagID)
    {
        switch (NowStage)
        {
            case EMission.Main: CheckNowChoose(nowFlagID, Singleton<MissionNavInfoSys>.Inst.MainMission); break;
            case EMission.Country: CheckNowChoose(nowFlagID, Singleton<MissionNavInfoSys>.Inst.CountryMission); break;
            case EMission.Wish: CheckNowChoose(nowFlagID, Singleton<MissionNavInfoSys>.Inst.WishMission); break;
            case EMission.Dungeon: CheckNowChoose(nowFlagID, Singleton<MissionNavInfoSys>.Inst.Dungeon); break;
            case EMission.Warrior: CheckNowChoose(nowFlagID, Singleton<MissionNavInfoSys>.Inst.Warrior); break;
        }
    }

    /// <summary>
    /// If the category has no navigation mission, nothing is changed, so the text and mMission from
    /// an earlier selection stay.
    /// </summary>
    void CheckNowChoose(ushort nowFlagID, UI_Mission NavMission)
    {
        if (NavMission.Mission != null)
        {
            if (nowFlagID == NavMission.Mission.conditionData.FlagID)
            {
                Text_Content.text = NavMission.ExplainString;
                obj_ButtonTp.SetActive(true);
                mMission = NavMission.Mission;
                mMissionStep = NavMission.Step;
            }
            else
            {
                obj_ButtonTp.SetActive(false);
                Text_Content.text = GText.Get(21311);
                mMission = null;
            }
        }
    }

    /// <summary>
    /// Packs the mission's non-empty prizes (ItemID not 65535) into the first slots, in order, and
    /// stops once every reward image slot is filled; slots left over keep the default ItemID of 0.
    /// </summary>
    void SetRewardDate(Mission mMission)
    {
        sMissionPrize[] fillData = new sMissionPrize[Image_Reward.Length];
        int tempSort = 0;

        for (int i = 0; i != mMission.PrizeAy.Length; i++)
        {
            if (mMission.PrizeAy[i].ItemID != 65535)
            {
                if (tempSort < fillData.Length)
                {
                    fillData[tempSort] = mMission.PrizeAy[i];
                    tempSort++;
                }
                else
                {
                    break;
                }
            }
        }

        if(RewardIdAyTemp.Length != fillData.Length)
        {
            RewardIdAyTemp = new sMissionPrize[fillData.Length];
        }

        // Slots filled above have a non-zero ItemID and are copied; default slots are turned into
        // the 65535 marker. For example, two prizes in four slots give [p1, p2, empty, empty].
        for (int j = 0; j != Item_Reward.Length; j++)
        {
           
            if (fillData[j].ItemID != 0)
            {
                RewardIdAyTemp[j] = fillData[j];
            }
            else
            {
                RewardIdAyTemp[j].ItemID = 65535;
            }
        }


        sPrizeReward[] temp = ChangeToPrizeReward(fillData);
        RewardSys.sRewardInfo[] data = ItemIconManager.GetRewardDataNoSort(temp);
        RewardSys.sRewardInfo tempData = new RewardSys.sRewardInfo();


        // Icons with matching reward data are drawn and the rest are closed, so a mission with
        // fewer prizes than icons hides the extra ones.
        for (int k = 0; k < Item_Reward.Length; k++)
        {
            if (GUtil.CheckIndex<RewardSys.sRewardInfo>(data, k, ref tempData))
            {
                ItemIconManager.ProcessReward(ref Item_Reward[k], data[k], false, false);
            }
            else
            {
                ItemIconManager.ProcessClose(ref Item_Reward[k]);
            }
        }

    }

    /// <summary>
    /// Currency prizes are summed per kind rather than shown as icons; for example, two Gold prizes
    /// of 100 and 50 show "150". A total of zero hides that row, and prizes of any other kind add
    /// nothing here.
    /// </summary>
    void SetValueDate(Mission Mission)
    {
        uint gold = 0;
        uint exp = 0;
        uint merit = 0;
        uint goldingots = 0;
        for (int i = 0; i < Mission.PrizeAy.Length; i++)
        {
            switch (Mission.PrizeAy[i].Kind)
            {
                case (byte)sPrize.EKind.Goldingot:
                    goldingots += Mission.PrizeAy[i].Num;
                    break;
                case (byte)sPrize.EKind.Gold:
                    gold += Mission.PrizeAy[i].Num;
                    break;
                case (byte)sPrize.EKind.Exp:
                    exp += Mission.PrizeAy[i].Num;
                    break;
                case (byte)sPrize.EKind.Meritorious:
                    merit += Mission.PrizeAy[i].Num;
                    break;
                default:
                    break;
            }
        }

        Text_EXP.text = exp.ToString();
        Text_Merit.text = merit.ToString();
        Text_Money.text = gold.ToString();
        Text_Goldingots.text = goldingots.ToString();

        Obj_Text_EXP.SetActive(exp == 0 ? false : true);
        Obj_Text_Merit.SetActive(merit == 0 ? false : true);
        Obj_Text_Money.SetActive(gold == 0 ? false : true);
        Obj_Text_Goldingots.SetActive(goldingots == 0 ? false : true);
    }

    /// <summary>
    /// Removing old listeners first keeps a reused button from firing several callbacks per click;
    /// the index is captured as a parameter, so each button keeps its own value.
    /// </summary>
    void SetButtonListen(ref Button btn, Action<int> CallBtnFun, int index)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => { CallBtnFun(index); });
    }



    /// <summary>
    /// TopButtonAy[i] stands for the stage whose enum value is i + 1; that tab gets Game_Color_1
    /// and its mark, and all others are greyed and unmarked.
    /// </summary>
    void SelectMarkAndColorChange()
    {
        for (int i = 0; i < TopButtonAy.Length; i++)
        {
            if (NowStage == (EMission)(i + 1))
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

    void ChangeDragPanelPos()
    {
        DragPanel.anchoredPosition = (ChpaterOpen == -1) ? new Vector2(0, 32) : new Vector2(0, -32);

    }



    /// <summary>
    /// Clicking the tab that is already open does nothing; otherwise the highlight is updated, then
    /// the diary data is reset for the new stage and the scroll list is expanded and redrawn.
    /// </summary>
    public void Button_ChangeStage(int stage)
    {
        if (stage == (int)NowStage)
        {
            return;
        }
        else
        {
            NowStage = (EMission)stage;
            SelectMarkAndColorChange();
            Singleton<MissionDiarySys>.Inst.Reset((EMission)stage);
            DiarySCRsys.CommonExpand(Singleton<MissionDiarySys>.Inst.TitleNum);
            DiarySCRsys.RefreshData();
        }
    }

    public void Button_Close()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// The index is a position in NowId, so clicks beyond the entries gathered there only log and
    /// return.
    /// </summary>
    public void Button_Mission(int index)
    {
        if (index >= NowId.Count)
        {
            D.log("任務不在列表之中，請確認永標添加");
            return;
        }

        SetRightPanelDate(Singleton<GData>.Inst.GetMissionData(NowId[index]));
        DiarySCRsys.RefreshData();
    }

    /// <summary>
    /// A level that is too low shows a warning instead of teleporting; the level check happened
    /// when the mission was chosen.
    /// </summary>
    public void Button_Teleport()
    {
        if (mMission == null)
        {
            return;
        }

        if (CanTeleport)
        {
            TeleportSocket();
        }
        else
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(160379));
        }

    }

    /// <summary>
    /// Out-of-range and empty slots are ignored; Job prizes open a role preview, and any other
    /// prize shows an item hint.
    /// </summary>
    public void Button_Hint(int index)
    {

        if(index >= RewardIdAyTemp.Length)
        {
            return;
        }

        if(RewardIdAyTemp[index].ItemID == 65535)
        {
            return;
        }

        if (CheckPrizeKindIsWarrior(RewardIdAyTemp[index]))
        {
            Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(RewardIdAyTemp[index].ItemID, null);
        }
        else
        {
            GFunction.ItemHint(RewardIdAyTemp[index].ItemID);
        }
    }

    bool CheckPrizeKindIsWarrior(sMissionPrize Pirze)
    {
        return Pirze.Kind == (byte)sPrize.EKind.Job;
    }



    #region spareFunction


    bool CheckchapterCompleter(ref Diary data)
    {
        return Singleton<GPlayerData>.Inst.CheckFlagAy(data.GetCompleteFlag(NowStage)) ||
               Singleton<GPlayerData>.Inst.CheckDynamicFlag(data.GetFirstDyFlagID(NowStage));
    }

    /// <summary>
    /// Job prizes are reshaped for the reward display: the kind byte goes into ItemID and the
    /// prize's ItemID into Num; all other prizes copy ItemID and Num unchanged.
    /// </summary>
    sPrizeReward[] ChangeToPrizeReward(sMissionPrize[] data)
    {
        sPrizeReward[] tempPrize = new sPrizeReward[data.Length];

        for (int i = 0; i < tempPrize.Length; ++i)
        {
            if (CheckPrizeKindIsWarrior(data[i]))
            {
                tempPrize[i].ItemID = data[i].Kind;
                tempPrize[i].Num = data[i].ItemID;
            }
            else
            {
                tempPrize[i].ItemID = data[i].ItemID;
                tempPrize[i].Num = data[i].Num;
            }
        }

        return tempPrize;
    }

    /// <summary>
    /// Stops the player before the request; the target is the first path-find NPC of the stored
    /// step, and GetMissionTeleportCommand receives the answer.
    /// </summary>
    void TeleportSocket()
    {
        MonoSingleton<PlayerManager>.Inst.Self.StopMove();
        sMissionPortalConsume cmd = new sMissionPortalConsume(mMission.StepAy[mMissionStep].PathFindNpcAy[0]);
        Singleton<GPlayerData>.Inst.GetPortalCommand(cmd, GetMissionTeleportCommand);
    }

    MissionPortalConsume MPC_Temp;


    /// <summary>
    /// Keeps the returned command so the dialog's confirm callback can run it later; the command's
    /// Prize is passed as the number that UseTeleport checks.
    /// </summary>
    public void GetMissionTeleportCommand(MissionPortalConsume cmd)
    {
        MPC_Temp = cmd;
        Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(21702), GText.Get(161511),
            GText.Get(21699), MonoSingleton<UGUIManager>.Inst.GetSprite("bk061"),
            Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.MissionTeleport).ToString(),
            string.Empty, null, string.Empty, null, 0, null, 0, string.Empty,
            UseTeleport, (int)cmd.Prize, GText.Get(20674));
    }

    /// <summary>
    /// Num is the teleport price from the dialog; the stored command only runs, and the screen only
    /// closes back to the main UI, if the player has at least that much GoldMoney_1.
    /// </summary>
    void UseTeleport(GameObject Obj, int Num)
    {
        if (!GFunction.CheckItemValueEnough((byte)ItemSys.eItemValueKind.GoldMoney_1, (uint)Num))
        {
            GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1);
            return;
        }
        MPC_Temp.Invoke(null);
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }
    #endregion



}
