using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MyIails;

public class UI011_Battle : BaseUGUI
{
    #region structs
    [System.Serializable]
    public struct sCharacterInfo
    {
        public GameObject   RootObj;
        public Text         Name;
        public Text         NoBuffText;

        public Image        Icon;
        public Image        CampBg;

        public Image        HpBar;
        
        public sAttrBuff[]  AttrBuff;
        public sComBuff[]   ComBuff;

        public sCharacterInfo(bool flag)
        {
            RootObj    = null;
            Name       = null;
            NoBuffText = null;

            Icon   = null;
            CampBg = null;

            HpBar  = null;

            AttrBuff = new sAttrBuff[BUFF_ATTR_NUM];
            ComBuff = new sComBuff[BUFF_COMMON_NUM];
        }
    }
    [System.Serializable]
    public struct sAttrBuff
    {
        public Image   BG;
        public Text    Attr;
        public Outline Line;
    }
    [System.Serializable]
    public struct sComBuff
    {
        public GameObject RootObj;
        public Image      Icon;
        public Text       Round;

        public ushort     IconID;
    }
    [System.Serializable]
    public struct sSKillBtn
    {
        public GameObject RootObj;
        public Image      BG;
        public Image      Icon;
        public Text       Name;
        public Button     Click;

        public BattleSys.ESkillStatus Status;
    }
    [System.Serializable]
    public struct sSKillHintUI
    {
        public GameObject RootObj;

        public Image Icon;
        public Image Back;
        public Text  Name;
        public Text  TypeStr;
        public Text  Explan;
    }
    [System.Serializable]
    public struct sPauseUI
    {
        public GameObject RootObj;

        public Text Title;
        public Text WinCon;
        public Text LoseCon;
    }
    [System.Serializable]
    public struct sBattleCentralMsg
    {
        public GameObject RootObj;
        public GameObject IconGroup;
        public Image      BG;
        public Image      Mask;
        public Text       Msg;
        public Text       Value;
    }
    public struct sTextData
    {
        public EHurtType HurtType;
        public string StatusStr;
        public string DataValue;
    }
    #endregion

    private const byte BUFF_ATTR_NUM = 5;
    private const byte BUFF_COMMON_NUM = 6;

    private const byte BATTLE_TEXT_POOL_NUM = 30;
    private const byte BATTLE_ICON_POOL_NUM = 9;

    private readonly Vector3 WARRIOR_BTN_BASE_POS = new Vector3(50f, -70f, 0f);
    private readonly Vector3 WARRIOR_BTN_GAP = new Vector3(112f, 0f, 0f);

    private readonly Vector2 SKILL_BTN_COMMON_SIZE = new Vector2(178f, 46f);
    private readonly Vector2 SKILL_BTN_SELECT_SIZE = new Vector2(200f, 60f);

    private const float DAMAGE_GAP_TIME = 0.15f;

    private const float SKILL_CHANGE_TIME = 0.15f;

    public int InfoID { get { return mChInfoID; } }
    private int mChInfoID;

    [SerializeField]
    public sBattleCentralMsg CentralMsg = new sBattleCentralMsg();
    [SerializeField]
    public sCharacterInfo    CharacterInfo = new sCharacterInfo(true);
    [SerializeField]
    public sSKillHintUI     SkillHintUI = new sSKillHintUI();
    [SerializeField]
    public sPauseUI         PauseUI = new sPauseUI();
    public sSKillBtn[]      SkillBtns = new sSKillBtn[6];

    private Dictionary<int, WarriorBtn> mUsingWarriorBtnDic = new Dictionary<int, WarriorBtn>();
    private List<BattleText> mUsingBattleTextList = new List<BattleText>();
    private List<BattleIcon> mUsingBattleIconList = new List<BattleIcon>();

    private ResourceManagement.MonoBehaviourPool<BattleText> mBattleTextPool;
    private ResourceManagement.MonoBehaviourPool<WarriorBtn> mWarriorBtnPool;
    private ResourceManagement.MonoBehaviourPool<BattleIcon> mBattleIconPool;

    [SerializeField]
    private Text mRoundText = null;
    [SerializeField]
    private Text mAIText = null;
    [SerializeField]
    private Text mAITextUse = null;
    [SerializeField]
    private Text mChangeSpeedText = null;
    [SerializeField]
    private Text mTestLogText = null;

    [SerializeField]
    private Image mAIIconUse = null;

    [SerializeField]
    private GameObject mMainGroup = null;

    [SerializeField]
    private GameObject mTestLogObj = null;

    private GameObject   mEmptyWarBtn;
    private GameObject   mEmptyText;
    private GameObject   mEmptyIcon;

    private EffectData  mSkillBtnEffect;

    public GameObject RightSettingObj;
    public GameObject WarriorBtnObj;
    public GameObject BattleTextObj;
    public GameObject BattleIconObj;
    public GameObject SkillGroup;
    public RectTransform ArrowRt;

    public int SkillSelectIdx;
    public bool IsSkillScrollLock;

    public DG.Tweening.Sequence SelectSkillSeq;
    public DG.Tweening.Sequence AiSeq;

    public override string ResName { get { return "UI011"; } }

    private void ShowBattleView()
    {
        if (Singleton<TeachSys>.Inst.HaveTeachFlag == true)
            RightSettingObj.SetActive(true);
        else
            RightSettingObj.SetActive(false);

        CloseCharacterInfo();

        mRoundText.text = MonoSingleton<BattleActShow>.Inst.Round.ToString();

        SkillGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000f, 145f);

        ShowAuto(MonoSingleton<BattleActShow>.Inst.IsAuto);

        ClosePauseUI();
    }
    public void SetRoundText(ushort value)
    {
        mRoundText.text = value.ToString();
    }

    //按键
#region Pause
    public void OpenPauseUI()
    {
        MonoSingleton<BattleActShow>.Inst.Pause();

        ShowWinCon();
        ShowLoseCon();
        ShowTitle();

        PauseUI.RootObj.SetActive(true);

        MonoSingleton<UGUIManager>.Inst.OpenUI(103);

        if (MonoSingleton<BattleActShow>.Inst.IsSelectSkill)
            HideSelectSkillUI();
    }
    public void EndBattle()
    {
        if (MonoSingleton<BattleSys>.Inst.EndKind == EBattleEndKind.Skip
            && MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.End)
            return;

        byte limitKind = MonoSingleton<BattleSys>.Inst.BattleLimit.Skip;
        switch (limitKind)
        {
            case 0:
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21115));
                }
                return;
            case 2:
                {
                    if (Singleton<VipSys>.Inst.CheckVipFlag(EVipLimit.SkipBattle) == false
                        && MonoSingleton<BattleActShow>.Inst.Round < 2)
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21116));
                        return;
                    }
                } break;
            case 3:
                {
                    if (Singleton<VipSys>.Inst.CheckVipFlag(EVipLimit.SkipBattle) == false)
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21728));
                        return;
                    }
                    else if (Singleton<ChapterLevelSys>.Inst.CheckStagePass(MonoSingleton<BattleSys>.Inst.StageID) == false)
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21117));
                        return;
                    }
                } break;
            case 4:
                {
                    if (Singleton<VipSys>.Inst.CheckVipFlag(EVipLimit.SkipBattle) == false)
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21728));
                        return;
                    }
                    else if (MonoSingleton<BattleActShow>.Inst.Round < 2)
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21116));
                        return;
                    }
                } break;
            case 5:
                {
                    if (Singleton<VipSys>.Inst.CheckVipFlag(EVipLimit.SkipBattle) == false)
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21728));
                        return;
                    }
                } break;
            default:
                break;
        }

        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21114));

        MonoSingleton<BattleSys>.Inst.EndKind = EBattleEndKind.Skip;
        MonoSingleton<BattleSys>.Inst.WaveEndProcess();
    }
    public void BattleGiveUP()
    {
        if (MonoSingleton<BattleSys>.Inst.EndKind == EBattleEndKind.GiveUp
            || MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.End)
            return;

        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21114u));

        MonoSingleton<BattleSys>.Inst.EndKind = EBattleEndKind.GiveUp;
        MonoSingleton<BattleSys>.Inst.WaveEndProcess();
    }
    public void ChangeBattleSpeed()
    {
        if (MonoSingleton<BattleSys>.Inst.BattleLimit.SpeedUp != 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21596));
            return;
        }

        if (MonoSingleton<BattleActShow>.Inst.BattleSpeed == 0.8f)
            SetSpeed(2);
        else if (MonoSingleton<BattleActShow>.Inst.BattleSpeed == 0.66f)
            SetSpeed(3);
        else
            SetSpeed(1);
    }
    public void ChangeAutoBattle()
    {
        bool isAuto = !MonoSingleton<BattleActShow>.Inst.IsAuto;

        if (isAuto == true)
        {
            if (MonoSingleton<BattleSys>.Inst.BattleLimit.AutoKind == 0)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21595));
                return;
            }
        }
        else
        {
            if (MonoSingleton<BattleSys>.Inst.BattleLimit.AutoKind == 2)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(21118));
                return;
            }
        }

        if (!isAuto)
        {
            MonoSingleton<AutoDungeonSys>.Inst.CloseCurrentAutoBattale();
        }

        SetAuto(isAuto);
        ShowAuto(isAuto);
    }
#endregion

    public void SetSpeed(byte speed)
    {
        switch (speed)
        {
            case 1:
                MonoSingleton<BattleActShow>.Inst.SetBattleSpeed(0.8f);
                break;
            case 2:
                MonoSingleton<BattleActShow>.Inst.SetBattleSpeed(0.66f);
                break;
            case 3:
                MonoSingleton<BattleActShow>.Inst.SetBattleSpeed(0.50f);
                break;
            default:
                return;
        }

        mChangeSpeedText.text = string.Format(GText.Get(20555), speed);
    }
    public void SetAuto(bool isAuto)
    {
        MonoSingleton<BattleActShow>.Inst.IsAuto = isAuto;

        if (MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.SelectSkill)
            MonoSingleton<BattleSys>.Inst.SkillSelectEnd();

        ShowAuto(isAuto);
    }
    public void ShowAuto(bool isAuto)
    {
        if (isAuto)
        {
            if (!MonoSingleton<BattleSys>.Inst.IsSeverBattle)
                OpentAutoMsg();
            mAIText.gameObject.SetActive(false);
            mAITextUse.gameObject.SetActive(true);
            mAIIconUse.gameObject.SetActive(true);

            ClearSequence(AiSeq);
            mAIIconUse.color = new Color(255, 255, 255, 0) / 255;
            AiSeq = DOTween.Sequence().Pause().SetLoops(-1);
            AiSeq.Append(mAIIconUse.DOFade(0f, 0.5f));
            AiSeq.Append(mAIIconUse.DOFade(255f, 0.5f));
            AiSeq.Play();
        }
        else
        {
            if (!MonoSingleton<BattleSys>.Inst.IsSeverBattle)
                CloseCentralMsg();
            ClearSequence(AiSeq);
            mAIIconUse.DOFade(0f, 0.1f);
            mAIText.gameObject.SetActive(true);
            mAITextUse.gameObject.SetActive(false);
        }
    }
    public void HideSelectSkillUI()
    {
        HideArrowUI();

        ClearSequence(SelectSkillSeq);

        SelectSkillSeq = DOTween.Sequence()
            .Pause()
            .OnComplete(() => { 
                ClearSequence(SelectSkillSeq); 
            })
            .Append(SkillGroup.GetComponent<RectTransform>().DOAnchorPos(MonoSingleton<BattleSys>.Inst.SkillUIHidePos, 0.2f, false).OnComplete(() =>
            {
                SkillSelectIdx = -1;
                SelectSkillSeq.Kill(false);
            }));

        SelectSkillSeq.Play();
    }
    public void ShowSkillHint(sSkillInfo info)
    {
        sSkillType skillDT = Singleton<GData>.Inst.GetSkillData(info.ID);

        SkillHintUI.Name.text = GText.Get(skillDT.Name);
        SkillHintUI.Icon.sprite = GFunction.GetSkillIcon(skillDT.Icon);
        SkillHintUI.Back.color = GColor.GetSkillBGColor(skillDT.UseType);
        SkillHintUI.TypeStr.text = string.Format(GText.Get(21166), GText.Get((ushort)(21294 + skillDT.Range)), GText.Get((ushort)(21289 + skillDT.UseType)));
        SkillHintUI.Explan.text = Singleton<WarriorSys>.Inst.GetSkillInfoStr(skillDT.ID, info.Lv);

        SkillHintUI.RootObj.SetActive(true);
    }
    public void HideSkillHint()
    {
        SkillHintUI.RootObj.SetActive(false);
    }
    public void SetSkillBtn(BattleManData man, bool isSkill = true)
    {
        BattleSys.sSelectSkill select = new BattleSys.sSelectSkill();
        List<ushort> skillIdList = new List<ushort>(3);

        select.WID = man.WID;

        int showBtnNum = 0;
        for (int i = 0; i < SkillBtns.Length; i++)
        {
            SkillBtns[i].Icon.gameObject.SetActive(true);
            SkillBtns[i].Name.rectTransform.anchoredPosition = new Vector2(11.4f, 0f);
            SkillBtns[i].BG.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but15");
            SkillBtns[i].BG.color = GColor.Game_Color_91;

            select.Skill = new sSkillInfo();
            select.Status = BattleSys.ESkillStatus.Common;

            if (isSkill)
            {
                if (skillIdList.Contains(man.WarriorTemp.BattleInfo.UltSkill.ID) == false)
                {
                    select.Skill = man.WarriorTemp.BattleInfo.UltSkill;
                    if (man.NowSp < 10000)
                        select.Status = BattleSys.ESkillStatus.Unable;
                }
                if (select.Skill.ID == 0)
                {
                    for (int j = 0; j < man.WarriorTemp.BattleInfo.SkillAy.Length; j++)
                    {
                        if (man.WarriorTemp.BattleInfo.SkillAy[j].ID == 0)
                            continue;
                        if (skillIdList.Contains(man.WarriorTemp.BattleInfo.SkillAy[j].ID))
                            continue;
                        if (man.WarriorTemp.BattleInfo.SkillAy[j].UseType > 5)
                            continue;

                        select.Skill = man.WarriorTemp.BattleInfo.SkillAy[j];
                        break;
                    }
                }

                if (select.Skill.ID != 0)
                    skillIdList.Add(select.Skill.ID);
            }
            else
            {
                switch (i)
                {
                    case 0:
                        select.Skill = man.WarriorTemp.BattleInfo.CommonAtk;
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(844) == false)
                            select.Status = BattleSys.ESkillStatus.NewHandLock;
                        break;
                    case 1:
                        select.Skill = man.WarriorTemp.BattleInfo.IdleSkill;
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(806) == false)
                            select.Status = BattleSys.ESkillStatus.NewHandLock;
                        break;
                    case 2:
                        select.Skill = man.WarriorTemp.BattleInfo.CatchSkill;
                        break;
                }
            }
            if (select.Skill.ID == 0)
            {
                SkillBtns[i].RootObj.SetActive(false);
                continue;
            }

            if (select.Status == BattleSys.ESkillStatus.Common)
            {
                select.Status = BattleCalculate.CheckSelectSkill(man, select.Skill);
                if(select.Skill.ID != man.WarriorTemp.BattleInfo.CommonAtk.ID
                    && select.Skill.ID != man.WarriorTemp.BattleInfo.IdleSkill.ID)
                {
                    if(man.CheckBuffValue(EBattleBuffValue.Mum))
                    {
                        select.Status = BattleSys.ESkillStatus.Unable;
                    }
                }
            }

            sSkillType skillDT = Singleton<GData>.Inst.GetSkillData(select.Skill.ID);
            SkillBtns[i].Name.text = GText.Get(skillDT.Name);

            switch (skillDT.UseType)
            {
                case 1:
                    SkillBtns[i].Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk074");
                    break;
                case 2:
                    SkillBtns[i].Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk073");
                    break;
                case 3:
                    SkillBtns[i].Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk201");
                    break;
                case 4:
                    SkillBtns[i].Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk075");
                    break;
                default:
                    SkillBtns[i].Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk076");
                    break;
            }

            SkillBtns[i].Status = select.Status;
            SetSelectBtnEvent(SkillBtns[i].Click, i, select);
            
            if (select.Status != BattleSys.ESkillStatus.Common)
            {
                SkillBtns[i].Name.color = GColor.Game_Color_93;
            }
            else
            {
                SkillBtns[i].Name.color = GColor.Game_Color_21;
            }

            if (select.Skill.ID == MonoSingleton<BattleSys>.Inst.CurrentSelect.Skill.ID)
                SkillBtns[i].BG.color = GColor.Game_Color_0;

            SkillBtns[i].RootObj.SetActive(true);

            if (i == 0)
            {
                if (GFunction.CheckIsUltSkill(skillDT.Kind) == true
                    && select.Status == BattleSys.ESkillStatus.Common)
                {
                    if (mSkillBtnEffect == null)
                        mSkillBtnEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 42, true, SkillBtns[i].RootObj.transform);
                }
                else
                {
                    MonoSingleton<EffectSys>.Inst.Return(mSkillBtnEffect);
                    mSkillBtnEffect = null;
                }
            }

            showBtnNum++;
        }

        if (GUtil.CheckIndex(SkillBtns, showBtnNum))
        {
            SkillBtns[showBtnNum].RootObj.SetActive(true);

            SkillBtns[showBtnNum].Icon.gameObject.SetActive(false);
            SkillBtns[showBtnNum].Name.rectTransform.anchoredPosition = new Vector2(0f, 0f);

            SkillBtns[showBtnNum].Name.color = GColor.Game_Color_21;

            SkillBtns[showBtnNum].Click.onClick.RemoveAllListeners();
            SkillBtns[showBtnNum].Click.onClick.AddListener(()=> 
            {
                SetSkillBtn(man, !isSkill);
            });

            if (isSkill)
            {
                SkillBtns[showBtnNum].Name.text = GText.Get(21711);
                SkillBtns[showBtnNum].BG.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but20");
            }
            else
            {
                SkillBtns[showBtnNum].Name.text = GText.Get(21712);
                SkillBtns[showBtnNum].BG.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but19");
            }
        }

        IsSkillScrollLock = false;
    }
    public void SetSelectBtnEvent(Button btn, int idx, BattleSys.sSelectSkill select)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(()=> 
        {
            if (select.Status == BattleSys.ESkillStatus.NewHandLock)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify, GText.Get(100455));
                return;
            }
            if (select.Status != BattleSys.ESkillStatus.Common)
                return;

            if (IsSkillScrollLock)
                return;

            if (MonoSingleton<BattleSys>.Inst.ShowTargetSelcet(select) == false)
                return;

            IsSkillScrollLock = true;

            SetWarriorBtnFocus(MonoSingleton<BattleSys>.Inst.GetBattleManData(0, (int)select.WID).DataID);
            SetCentralMask(false);
            if(select.Skill.ID == 251)
            {
                SetCentralMsgText(GText.Get(21674));
            }
            else
            {
                sBattleManInfo warrorInfo = MonoSingleton<BattleSys>.Inst.GetBattleManData(0, (int)select.WID).WarriorTemp;
                if (warrorInfo.BattleInfo.CommonAtk.ID == 251)
                {
                    SetCentralMsgText(GText.Get(21673));
                }
                else
                {
                    SetCentralMsgText(GText.Get(21675));
                }
            }

            for (int i = 0; i < SkillBtns.Length; i++)
            {
                if (i != idx)
                    SkillBtns[i].BG.color = GColor.Game_Color_91;
                else
                    SkillBtns[i].BG.color = GColor.Game_Color_0;
            }

            ShowNextSkill(MonoSingleton<BattleSys>.Inst.GetBattleManData(0, (int)select.WID).DataID, Singleton<GData>.Inst.GetSkillData(select.Skill.ID), true);

            MonoSingleton<BattleSys>.Inst.CurrentSelect = select;

            ShowSkillHint(select.Skill);

            btn.GetComponent<RectTransform>().DOSizeDelta(SKILL_BTN_SELECT_SIZE, SKILL_CHANGE_TIME).OnComplete(() => 
            {
                btn.GetComponent<RectTransform>().DOSizeDelta(SKILL_BTN_COMMON_SIZE, SKILL_CHANGE_TIME);
            });

            MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 38, 5, false, SkillBtns[idx].RootObj.transform, (a) => 
            {
                IsSkillScrollLock = false;
            });
        });

        if (NewHandBattle.isNewHand)
            btn.onClick.AddListener(Singleton<TeachSys>.Inst.NextStep);
    }
    public void ClosePauseUI()
    {
        MonoSingleton<BattleActShow>.Inst.ReStart();

        PauseUI.RootObj.SetActive(false);

        if (MonoSingleton<BattleActShow>.Inst.IsSelectSkill == true
            && MonoSingleton<BattleActShow>.Inst.IsAuto == false
            && MonoSingleton<BattleSys>.Inst.IsInBattle)
            MonoSingleton<BattleSys>.Inst.ResetSkillSelect();
    }
    public void ShowWinCon()
    {
        PauseUI.WinCon.text = MonoSingleton<BattleSys>.Inst.GetWinConStr();
    }
    public void ShowLoseCon()
    {
        PauseUI.LoseCon.text = MonoSingleton<BattleSys>.Inst.GetLoseConStr();
    }
    public void ShowTitle()
    {
        PauseUI.Title.text = string.Format(GText.Get(20170), MonoSingleton<BattleSys>.Inst.BattleName, MonoSingleton<BattleSys>.Inst.NowWave, MonoSingleton<BattleSys>.Inst.MaxWave);
    }

#region Info
    public void ShowCharacterInfo(int id)
    {
        BattleManData man = MonoSingleton<BattleSys>.Inst.GetBattleManData(id);
        if (man == null)
            return;

        mChInfoID = id;

        CheckBuffInfo();

        CharacterInfo.HpBar.fillAmount = man.Body.HpRatio;
        CheckHpColor();

        CharacterInfo.RootObj.SetActive(true);
        if ((bool)Singleton<ChatRoomSys>.Inst.ChatRoomUI && MonoSingleton<BattleSys>.Inst.IsInBattle == true)
            Singleton<ChatRoomSys>.Inst.ChatRoomUI.InBattleSimpleUI();

        if (man.CID == 0)
            CharacterInfo.CampBg.color = GColor.EmeraldGreen;
        else
            CharacterInfo.CampBg.color = GColor.LightRed;

        SetCharacterName(man.WarriorTemp.Name, man.Body.HpRatio);
        sSimpleAppearanceData apprDT = Singleton<GData>.Inst.GetSimpleAppearanceData(man.WarriorTemp.ModelAppr);
        CharacterInfo.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("H_{0:0000}", apprDT.HeadIcon));
    }
    public void CheckBuffInfo()
    {
        BattleManData man = MonoSingleton<BattleSys>.Inst.GetBattleManData(mChInfoID);
        if (man == null)
            return;

        for (int i = 1; i < man.BuffAy.Length; i++)
        {
            if (i < 6)
            {
                if (man.BuffAy[i].Buff.ID == 0)
                    ShowCharacterAttrBuff(i, 0);
                else if(man.BuffAy[i].Buff.IsBAD == false)
                    ShowCharacterAttrBuff(i, 1);
                else
                    ShowCharacterAttrBuff(i, 2);
            }
            else if (i < 12)
                ShowCharacterComBuff(i, man.BuffAy[i]);
        }
        CheckComBuffNum();
    }
    public void ShowCharacterAttrBuff(int group, byte kind)
    {
        if (group == 0 || group > BUFF_ATTR_NUM)
            return;

        group = group - 1;
        switch (kind)
        {
            case 0:
                CharacterInfo.AttrBuff[group].BG.color = GColor.INFO_ATTR_BG_COM;
                CharacterInfo.AttrBuff[group].Attr.color = GColor.INFO_ATTR_TEXT_COM;
                CharacterInfo.AttrBuff[group].Line.effectColor = GColor.INFO_ATTR_LINE_COM;
                break;

            case 1:
                CharacterInfo.AttrBuff[group].BG.color = GColor.INFO_ATTR_BG_UP;
                CharacterInfo.AttrBuff[group].Attr.color = GColor.INFO_ATTR_TEXT_UP;
                CharacterInfo.AttrBuff[group].Line.effectColor = GColor.INFO_ATTR_LINE_UP;
                break;

            case 2:
                CharacterInfo.AttrBuff[group].BG.color = GColor.INFO_ATTR_BG_DOWN;
                CharacterInfo.AttrBuff[group].Attr.color = GColor.INFO_ATTR_TEXT_DOWN;
                CharacterInfo.AttrBuff[group].Line.effectColor = GColor.INFO_ATTR_LINE_DOWN;
                break;
            default:
                break;
        }
    }
    public void ShowCharacterComBuff(int group, sBuffInfo buff)
    {
        if (group < 6 || group > 12)
            return;

        group = group - 6;

        if(buff.Buff.ID == 0 || buff.Buff.Icon == 0)
        {
            CharacterInfo.ComBuff[group].RootObj.SetActive(false);
            return;
        }

        if (buff.Buff.Icon != CharacterInfo.ComBuff[group].IconID)
        {
            CharacterInfo.ComBuff[group].Icon.sprite = GFunction.GetSkillIcon(buff.Buff.Icon);
            CharacterInfo.ComBuff[group].IconID = buff.Buff.Icon;
        }
        CharacterInfo.ComBuff[group].Round.text = buff.CD.ToString();
        CharacterInfo.ComBuff[group].RootObj.SetActive(true);
    }
    public void ReFreshCharacterInfo()
    {
        if (CharacterInfo.RootObj.activeSelf == false)
            return;

        CheckBuffInfo();
    }
    public void CheckComBuffNum()
    {
        for (int i = 0; i < CharacterInfo.ComBuff.Length; i++)
        {
            if(CharacterInfo.ComBuff[i].RootObj.activeSelf == true)
            {
                CharacterInfo.NoBuffText.text = string.Empty;
                return;
            }
        }

        CharacterInfo.NoBuffText.text = GText.Get(20981);
    }

    public void InfoHpBarShow(int dataID, string name, float ratio)
    {
        if (dataID != mChInfoID)
            return;

        if (CharacterInfo.RootObj.activeSelf == false)
            return;

        DOTween.To(() => { return CharacterInfo.HpBar.fillAmount; }, value => { CharacterInfo.HpBar.fillAmount = value; }, ratio, MonoSingleton<BattleActShow>.Inst.BattleSpeed * 0.8f).SetEase(Ease.Linear).OnComplete(() => 
        {
            CheckHpColor();
            
            SetCharacterName(name, ratio);
        });
    }

#region Private
    private void CheckHpColor()
    {
        if (CharacterInfo.HpBar.fillAmount >= 0.5f)
        {
            CharacterInfo.HpBar.color = GColor.HP_COMMON_COLOR;
        }
        else if (CharacterInfo.HpBar.fillAmount < 0.3f)
        {
            CharacterInfo.HpBar.color = GColor.HP_DANGER_COLOR;
        }
        else
        {
            CharacterInfo.HpBar.color = GColor.HP_LESS_COLOR;
        }
    }
    private void SetCharacterName(string name, float ratio)
    {
        byte ratioBy = (byte)(ratio * 100f);
        if (ratioBy > 100)
        {
            ratioBy = 100;
        }

        CharacterInfo.Name.text = name + string.Format(GText.Get(20980), ratioBy);
    }
#endregion

    public void CloseCharacterInfo()
    {
        mChInfoID = 0;

        CharacterInfo.RootObj.SetActive(false);
        if ((bool)Singleton<ChatRoomSys>.Inst.ChatRoomUI && MonoSingleton<BattleSys>.Inst.IsInBattle == true)
            Singleton<ChatRoomSys>.Inst.ChatRoomUI.InBattleSimpleUI();
    }

#endregion

#region WarriorBtn
    public void InitWarriorBtn(BattleManData man)
    {
        WarriorBtn btn = mWarriorBtnPool.GetObject();

        btn.Init(man.DataID, 1f, 0f, man.ModelAppr);
        btn.transform.localPosition = WARRIOR_BTN_BASE_POS + WARRIOR_BTN_GAP * mUsingWarriorBtnDic.Count;

        mUsingWarriorBtnDic.Add(man.DataID, btn);
        mUsingWarriorBtnDic[man.DataID].transform.SetSiblingIndex(mUsingWarriorBtnDic.Count);
    }

    public WarriorBtn GetWarriorBtn(int dataID)
    {
        if (mUsingWarriorBtnDic.ContainsKey(dataID) == true)
            return mUsingWarriorBtnDic[dataID];

        return null;
    }

    public void SetWarriorBtnFocus(int dataID)
    {
        foreach (KeyValuePair<int, WarriorBtn> one in mUsingWarriorBtnDic)
        {
            one.Value.SetBtnCanClick(one.Key == dataID);
            one.Value.gameObject.SetActive(one.Key == dataID);
        }
    }

    public void ShowAllWarriorBtn()
    {
        foreach (KeyValuePair<int, WarriorBtn> one in mUsingWarriorBtnDic)
        {
            one.Value.gameObject.SetActive(true);
        }
    }

    public void SetWarriorHp(int dataID, float value)
    {
        if (mUsingWarriorBtnDic.ContainsKey(dataID) == false)
            return;

        mUsingWarriorBtnDic[dataID].SetHp(value);
    }
    public void SetWarriorSp(int dataID, float value)
    {
        if (mUsingWarriorBtnDic.ContainsKey(dataID) == false)
            return;

        mUsingWarriorBtnDic[dataID].SetSp(value);
    }
    public void ShowUltClick(int dataID)
    {
        if (mUsingWarriorBtnDic.ContainsKey(dataID) == false)
            return;

        mUsingWarriorBtnDic[dataID].ShowUltEffect(1);
    }

    public void ShowNextSkill(int dataID, sSkillType skill, bool isRotate = false)
    {
        if (mUsingWarriorBtnDic.ContainsKey(dataID) == false)
            return;

        mUsingWarriorBtnDic[dataID].SetSkill(GText.Get(skill.Name), skill.UseType, isRotate);
    }

    public void ShowAllNextSkill(bool isRotate = false)
    {
        sSkillType nextSkill = new sSkillType();
        
        List<BattleSys.sSkillUse> useList = null;
        if (MonoSingleton<BattleSys>.Inst.RoundSkillDic.ContainsKey(MonoSingleton<BattleActShow>.Inst.Round) == true)
            useList = MonoSingleton<BattleSys>.Inst.RoundSkillDic[MonoSingleton<BattleActShow>.Inst.Round].SkillUseList;

        foreach (KeyValuePair<int, WarriorBtn> one in mUsingWarriorBtnDic)
        {
            if (useList != null)
            {
                for (int i = 0; i < useList.Count; i++)
                {
                    if (useList[i].ACID != 0)
                        continue;

                    if (useList[i].AWID == MonoSingleton<BattleSys>.Inst.GetBattleManData(one.Key).WID)
                    {
                        nextSkill = Singleton<GData>.Inst.GetSkillData(useList[i].SkillID);
                        break;
                    }
                }
            }

            if(nextSkill.ID == 0)
            {
                if (MonoSingleton<BattleSys>.Inst.GetBattleManData(one.Key).IsAvailable == true)
                    nextSkill = Singleton<GData>.Inst.GetSkillData(BattleCalculate.GetNextSkill(MonoSingleton<BattleSys>.Inst.PlayerOrder, MonoSingleton<BattleSys>.Inst.GetBattleManData(one.Key)).ID);
            }

            if (nextSkill.ID != 0)
                ShowNextSkill(one.Key, nextSkill, isRotate);

            nextSkill.ID = 0;
        }
    }
    public void ClearAllNextSkill()
    {
        foreach (KeyValuePair<int, WarriorBtn> one in mUsingWarriorBtnDic)
        {
            one.Value.SetSkill(string.Empty, 0, false);
        }
    }

    public void SetWarriorBtnDead(int dataID)
    {
        if (mUsingWarriorBtnDic.ContainsKey(dataID) == false)
            return;

        mUsingWarriorBtnDic[dataID].DieHandle();
    }

    public void ClearUseWarriorBtn()
    {
        foreach (KeyValuePair<int, WarriorBtn> one in mUsingWarriorBtnDic)
        {
            mWarriorBtnPool.PoolObject(one.Value);
        }

        mUsingWarriorBtnDic.Clear();
    }
    public void ReturnWarriorBtnPool(WarriorBtn btn)
    {
        if (mUsingWarriorBtnDic.ContainsValue(btn) == false)
            return;

        mUsingWarriorBtnDic.Remove(btn.DataId);
        mWarriorBtnPool.PoolObject(btn);
    }
#endregion

#region BattleText
    public static sTextData CreateData(EHurtType type, string status, string avalue)
    {
        return new sTextData
        {
            HurtType = type,
            StatusStr = status,
            DataValue = avalue
        };
    }

    public IEnumerator ShowDamageText(BatBody body, sTextData[] dataAy)
    {
        float height = 0f;
        for (int i = 0; i < dataAy.Length; i++)
        {
            BattleText txt = mBattleTextPool.GetObject();
            if (txt != null && body != null && body.ModelCtrl != null)
            {
                height += txt.ShowDamage(body.ModelCtrl.transform, height, dataAy[i]);
            }

            mUsingBattleTextList.Add(txt);

            yield return new WaitForSeconds(DAMAGE_GAP_TIME);
        }
    }

    public void ReSetAllBattleTextPos()
    {
        for (int i = 0; i < mUsingBattleTextList.Count; i++)
        {
            if (mUsingBattleTextList[i] != null)
                mUsingBattleTextList[i].ReSetRootPos();
        }

        for (int i = 0; i < mUsingBattleIconList.Count; i++)
        {
            if (mUsingBattleIconList[i] != null)
                mUsingBattleIconList[i].ReSetRootPos();
        }
    }

    public void ShowSkillMsgText(string msg)
    {
        BattleText txt = mBattleTextPool.GetObject();
        mUsingBattleTextList.Add(txt);

        txt.ShowMiddleMsg(msg);
    }

    public void ShowUltSkillText(uint nameNo)
    {
        BattleText txt = mBattleTextPool.GetObject();
        mUsingBattleTextList.Add(txt);

        txt.ShowUltSkillName(GText.Get(nameNo));
    }

    public void ClearUseBattleText()
    {
        for (int i = 0; i < mUsingBattleTextList.Count; i++)
        {
            mBattleTextPool.PoolObject(mUsingBattleTextList[i]);
        }

        mUsingBattleTextList.Clear();
    }
    public void ReturnTextPool(BattleText txt)
    {
        BattleText findText = mUsingBattleTextList.Find(x => { return x == txt; });
        if(findText)
        {
            mUsingBattleTextList.Remove(findText);
            mBattleTextPool.PoolObject(txt);
        }
    }
#endregion

#region BattleIcon
    public void ShowPrizeAppr(BatBody body)
    {
        BattleIcon icon = mBattleIconPool.GetObject();

        Transform parent = MonoSingleton<BattleSys>.Inst.BattleCour.BattlePos.CharacterPointAy[body.CID, body.WID].transform;

        icon.ShowPrize(parent);
        mUsingBattleIconList.Add(icon);
    }

    public void ClearUseBattleIcon()
    {
        for (int i = 0; i < mUsingBattleIconList.Count; i++)
        {
            mBattleIconPool.PoolObject(mUsingBattleIconList[i]);
        }

        mUsingBattleIconList.Clear();
    }

    public void ReturnIconPool(BattleIcon icon)
    {
        BattleIcon findIcon = mUsingBattleIconList.Find(x => { return x == icon; });
        if (findIcon)
        {
            mUsingBattleIconList.Remove(findIcon);
            mBattleIconPool.PoolObject(icon);
        }
    }
#endregion

#region CentralMsg
    public void OpenWaveMessageShow()
    {
        CentralMsg.Msg.text = string.Format(GText.Get(20170), MonoSingleton<BattleSys>.Inst.BattleName, MonoSingleton<BattleSys>.Inst.NowWave, MonoSingleton<BattleSys>.Inst.MaxWave);
        CentralMsg.Msg.rectTransform.anchoredPosition = new Vector2(0f, 247f);
        CentralMsg.Msg.fontSize = 22;

        CentralMsg.Value.text = string.Empty;

        CentralMsg.Mask.gameObject.SetActive(false);
        CentralMsg.Value.gameObject.SetActive(true);

        CentralMsg.IconGroup.SetActive(true);

        CentralMsg.RootObj.SetActive(true);
    }
    public void OpentAutoMsg()
    {
        CentralMsg.Msg.text = GText.Get(20979);
        CentralMsg.Msg.rectTransform.anchoredPosition = new Vector2(0f, 250f);
        CentralMsg.Msg.fontSize = 20;

        CentralMsg.Value.gameObject.SetActive(false);
        CentralMsg.Mask.gameObject.SetActive(false);

        CentralMsg.IconGroup.SetActive(false);
        CentralMsg.RootObj.SetActive(true);
    }
    public void OpenWaitOtherMsg()
    {
        CentralMsg.Msg.text = GText.Get(100006);
        CentralMsg.Msg.rectTransform.anchoredPosition = new Vector2(0f, 247f);
        CentralMsg.Msg.fontSize = 22;

        CentralMsg.Value.text = string.Empty;

        CentralMsg.Mask.gameObject.SetActive(false);
        CentralMsg.IconGroup.SetActive(true);
        CentralMsg.Value.gameObject.SetActive(false);
        CentralMsg.RootObj.SetActive(true);
    }
    public void OpenTimeCount()
    {
        CentralMsg.Msg.text = GText.Get(20273);
        CentralMsg.Msg.rectTransform.anchoredPosition = new Vector2(0f, 247f);
        CentralMsg.Msg.fontSize = 22;

        CentralMsg.Value.text = string.Empty;

        CentralMsg.Value.gameObject.SetActive(true);
        CentralMsg.Mask.gameObject.SetActive(false);

        CentralMsg.IconGroup.SetActive(true);
        CentralMsg.RootObj.SetActive(true);
    }

    public void SetCentralMsgText(string str)
    {
        CentralMsg.Msg.text = str;
    }

    public void SetCentralMask(bool isOpen)
    {
        CentralMsg.Mask.gameObject.SetActive(isOpen);
    }

    public void CloseCentralMsg()
    {
        CentralMsg.RootObj.SetActive(false);
    }
#endregion

    public void HideSet()
    {
        mMainGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(10000f, 0f);
    }
    public void ReSet()
    {
        mMainGroup.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    public void ClearSequence(DG.Tweening.Sequence seq)
    {
        if (seq != null)
        {
            seq.OnKill(() => 
            {
                seq = null;
            }).Kill(false);
        }
    }

    public void HideArrowUI()
    {
        ArrowRt.SetParent(transform);
        ArrowRt.gameObject.SetActive(false);
    }

    //处理点击角色（头像）显示属性与Buff
#region MonoBehavior
    void Update()
    {
        if(UI103_ChatRoom.Now_UIStatus == EChatroom_UIStatus.HasOpen)
            return;

#if UNITY_EDITOR
        MouseInput();
#else
        MobileInput();
#endif
    }
    private void MouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 screenPoint = Input.mousePosition;
            Ray ray = MonoSingleton<SceneSys>.Inst.MainCamera.ScreenPointToRay(screenPoint);
            RaycastHit[] hitAy = Physics.RaycastAll(ray).OrderBy(h => h.distance).ToArray();

            for (int i = 0; i < hitAy.Length; i++)
            {
                int id;
                if (hitAy[i].transform.GetComponent<RoleController>() != null &&
                    int.TryParse(hitAy[i].transform.name, out id) == true)
                {
                    if (MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.SelectSkill)
                        MonoSingleton<BattleSys>.Inst.SelectTarget(id);
                    else
                        ShowCharacterInfo(id);

                    return;
                }
            }
            if(CharacterInfo.RootObj.activeSelf == true)
            {
                CloseCharacterInfo();
            }
        }
    }
    private void MobileInput()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                Vector3 screenPoint = Input.mousePosition;
                Ray ray = MonoSingleton<SceneSys>.Inst.MainCamera.ScreenPointToRay(screenPoint);
                RaycastHit[] hitAy = Physics.RaycastAll(ray).OrderBy(h => h.distance).ToArray();

                for (int i = 0; i < hitAy.Length; i++)
                {
                    int id;
                    if (hitAy[i].transform.GetComponent<RoleController>() != null &&
                        int.TryParse(hitAy[i].transform.name, out id) == true)
                    {
                        if (MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.SelectSkill)
                            MonoSingleton<BattleSys>.Inst.SelectTarget(id);
                        else
                            ShowCharacterInfo(id);

                        return;
                    }
                }

                if (CharacterInfo.RootObj.activeSelf == true)
                {
                    CloseCharacterInfo();
                }
            }
        }
    }
    
    protected override void OnLoadComplete()
    {
        MonoSingleton<BattleSys>.Inst.BattleUI = this;

        BattleTextObj.SetActive(false);
        mEmptyText = Instantiate(BattleTextObj);
        mEmptyText.name = "EmptyText";
        mEmptyText.transform.SetParent(transform);
        mBattleTextPool = new ResourceManagement.MonoBehaviourPool<BattleText>(transform, BATTLE_TEXT_POOL_NUM, mEmptyText, Vector3.zero, Quaternion.identity);

        WarriorBtnObj.SetActive(false);
        mEmptyWarBtn = Instantiate(WarriorBtnObj);
        mEmptyWarBtn.name = "EmptyWarBtn";
        mEmptyWarBtn.transform.SetParent(WarriorBtnObj.transform.parent);
        mWarriorBtnPool = new ResourceManagement.MonoBehaviourPool<WarriorBtn>(WarriorBtnObj.transform.parent, 6, mEmptyWarBtn, Vector3.zero, Quaternion.identity);

        BattleIconObj.SetActive(false);
        mEmptyIcon = Instantiate(BattleIconObj);
        mEmptyIcon.name = "EmptyIcon";
        mEmptyIcon.transform.SetParent(BattleIconObj.transform.parent);
        mBattleIconPool = new ResourceManagement.MonoBehaviourPool<BattleIcon>(BattleIconObj.transform.parent, BATTLE_ICON_POOL_NUM, mEmptyIcon, Vector3.zero, Quaternion.identity);

        CentralMsg.RootObj.SetActive(false);

        HideArrowUI();
        SetAuto(false);

        mTestLogObj.SetActive(false);
    }
    protected override void OnShow(bool show)
    {
        if(show)
        {
            ShowBattleView();
            MonoSingleton<UGUIManager>.Inst.OpenUI(8);

            if (!MonoSingleton<BattleSys>.Inst.IsBattleEditor)
                MonoSingleton<UGUIManager>.Inst.OpenUI(103);
        }
        else
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(8, true);
            MonoSingleton<UGUIManager>.Inst.CloseUI(103, true);

            ClosePauseUI();
            ClearSequence(AiSeq);
            ClearSequence(SelectSkillSeq);
        }

        int siblingIdx = transform.GetSiblingIndex();

        if((bool)Singleton<ChatRoomSys>.Inst.ChatRoomUI)
            Singleton<ChatRoomSys>.Inst.ChatRoomUI.SetSimpleUIPos(show, siblingIdx);
    }
#endregion
}
