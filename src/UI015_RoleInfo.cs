/*
 * Drives the role information panel for one warrior at a time, chosen from an infinite scroll
 * list, with three pages (stats, skills, ties) and a row of equipment slots. Opening the panel
 * runs OnShow, which sets mNowManIdx and calls SetRightData; that rebuilds the preview stats in
 * mManTemp through ResetManTemp, loads the model and redraws the current page. Skill raising is a
 * hold-to-repeat loop: DoClickSkillLvUpBtn enters the Doing state, Update adds local steps to
 * mFakeSkillCount while the button is held and sends them in one message on release, and
 * SendSkillUpSucess must be called before a new press is accepted. Quick level-up plans warrior
 * and skill gains in mManLvTemp and mSkillUpTempAy, confirms them in a message box, then sends a
 * warrior level request followed by one skill message per raised slot.
 */
using System;
using System.Collections.Generic;
using GameStructure;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Index 0 of mNowManIdx is treated as the main character throughout: its skills cost skill points
/// through ChangeSkillSys instead of money, quick level-up is refused, its slot colours differ and
/// its level-up button is disabled.
/// </summary>
public class UI015_RoleInfo : BaseUGUI
{
    public const int PAGE_BTN = 3;
    /// <summary>
    /// Channels are written on a 0–255 scale and divided by 255 to get Unity's 0–1 Color range, so
    /// 146 becomes about 0.573 and the alpha of 255 becomes 1.
    /// </summary>
    private readonly Color EQUIP_ADD_COLOR = new Color(146f, 231f, 63f, 255f) / 255f;
    private readonly Color TIES_INFO_GRAY = new Color(86f, 86f, 86f, 255f) / 255f;
    private Color Skill_TextColor;
    private Color Skill_BackGroundColor;
    /// <summary>
    /// Index of the shown warrior in GPlayerData, set from WarriorSys in OnShow and from the scroll
    /// position in SetRightData; a byte, so it holds 0 to 255, and 0 selects the main-character
    /// branches.
    /// </summary>
    private byte mNowManIdx = 0;
    /// <summary>
    /// Working stats of the shown warrior, rebuilt by ResetManTemp from the stored values plus
    /// pending equipment, ties, the local skill steps in mFakeSkillCount and any planned
    /// quick-level gains; the battle point, ties and equipment views read it.
    /// </summary>
    private sManTemp mManTemp;
    public GameObject mSetEffectPoint;
    /// <summary>
    /// Set when equipment was changed from this panel; the next ResetManTemp plays the stat change,
    /// tie and power animations, then clears it.
    /// </summary>
    private bool mIsOpenEquip = false;
    /// <summary>
    /// True until the first show, so mScrollSys.Init runs only once across both OnShow overloads.
    /// </summary>
    private bool mIsShow = true;
    /// <summary>
    /// One-shot flags read and cleared by ResetManTemp: the skill flag plays the icon effect and
    /// power change after a local skill step, the quick flag plays the power change after a quick
    /// level-up is sent.
    /// </summary>
    private bool mIsSkillShow = false;
    private bool mIsQuickLvUpShow = false;
    //左列
    //公用
    public Text mPlayerMoney;
    public Image mPlayerMoneyIcon;
    public MultiGroupManager mTagGroup;
    public Text mExpKindText;
    public Image mJobImage;
    public GameObject mDot;
    public GameObject mSkillDot;
    [System.NonSerialized]
    public ushort mFakeSkillCount = 0;
    /// <summary>
    /// Seconds left before the next repeated step while the skill button is held; reloaded with
    /// SKILLUP_TIMECOUNT only after a step succeeds.
    /// </summary>
    public float mTimeCount = 0;

    [SerializeField]
    public Transform[] mSkillShowPoint;
    //武將模型點
    public Transform[] mModelPoint;

    public Text mNameText;
    public Image mStarImage;
    public RawImage mLight;
    public Text mWeaponName;

    //無限滾動系統
    [SerializeField]
    private InfiniteScrollSys mScrollSys;
    [SerializeField]
    private ScrollRect mScrollRect;

    [NonSerialized]
    private byte mNowPage = 0;
    public GameObject mInfoPageObj;
    public GameObject mSkillPageObj;
    public GameObject mTiesPageObj;

    public RawImage mLightImage;

    public Button[] mPageButton = new Button[3];

    #region 基本屬性
    [SerializeField]
    public ValueText[] mValueTextAy;
    //職業
    public Text mRankText;
    public Text mRankLv;
    //等級
    public Text mLevelText;
    //經驗
    public Text mExpText;
    public Image mExpSpr;
    //戰力
    public Text mBattlePoint;
    //兵種
    public Text mCharText;

    public GameObject mValuePanel;
    private float mValuePanelPosY;
    public Text mInfoTitleLab;
    [NonSerialized]
    public int mUpdateRightFlag = -1;
    [NonSerialized]
    public int mNowChooseSkill = -1;
    #endregion

    #region 羈絆
    [SerializeField]
    public TiesText[] mTiesInfoText;
    public GameObject mTiesInfoObj;
    public GameObject mSoulInfoObj;
    public GameObject mTiesDot;

    /// <summary>
    /// Name background for an active tie in SetTiesTexColor; an inactive tie uses TIES_GRAY for
    /// both its name text and its background.
    /// </summary>
    public static readonly Color TIES_GREEN = new Color(92f, 255f, 113f, 255f) / 255f;
    public static readonly Color TIES_GRAY = new Color(223f, 223f, 223f, 255f) / 255f;
    #endregion

    #region 技能
    public Button mLvUpBtn;
    public Text mManLifeText;
    /// <summary>
    /// Planned extra levels per skill slot from quick level-up. It is emptied while the
    /// confirmation box is open and set again only if the player confirms; ResetManTemp and
    /// UpdateQuickSkillData add it to the skill levels, and SendCanUpSkill empties it after
    /// sending.
    /// </summary>
    public ushort[] mSkillUpTempAy = null;
    /// <summary>
    /// Warrior levels planned by ClickQuickLvUpBtn, counted up from 0 by one per affordable step.
    /// </summary>
    public byte mManLvTemp = 0;
    [NonSerialized]
    private float SKILLUP_TIMECOUNT = 0.25F;        //每0.25秒提升一次

    /// <summary>
    /// State of the hold-to-raise loop run in Update; clicks on skill buttons are ignored unless it
    /// is Idel.
    /// </summary>
    public CountState mState = CountState.Idel;
    /// <summary>
    /// Fresh save data fetched on each repeated step in Update and handed to
    /// WarriorSys.GetSkillDot.
    /// </summary>
    public sSaveMan mSaveManTemp;

    /// <summary>
    /// Money expected to remain after a confirmed quick level-up; kept here because the warrior
    /// level request answers later, in LvUpSucess, which passes it on to SendCanUpSkill.
    /// </summary>
    public uint mBothUpMoneyTemp = 0;

    /// <summary>
    /// Idel accepts a new press, Doing repeats steps while the button is held, WaitSend holds after
    /// release until SendSkillUpSucess sets End, and End clears mFakeSkillCount and returns to Idel
    /// on the next Update.
    /// </summary>
    public enum CountState
    {
        Idel = 0,
        Doing = 1,
        WaitSend = 2,
        End = 3,
    }
    #endregion
    /// <summary>
    /// Creates the three empty model points that SetData fills and records the value panel's
    /// starting height, which ResetValuePanelPos restores on every show.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mModelPoint = new Transform[3];
        mValuePanelPosY = mValuePanel.transform.localPosition.y;
    }

    /// <summary>
    /// Recomputes the shown warrior's stats with GCalculate.CountManTemp from the stored warrior
    /// and its current count info, starting from mManTemp, and passes each stat to D.log as a label
    /// with this result and the matching value from manTemp2, so the two can be compared line by
    /// line.
    /// </summary>
    public void ShowTestValue(sManTemp manTemp2)
    {
        sManTemp temp = mManTemp;
        temp = GCalculate.CountManTemp(Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx), temp, Singleton<GPlayerData>.Inst.GetNowCountInfo(mNowManIdx));
        D.log("武力 : " + temp.BaseValue.STR + " : " + manTemp2.BaseValue.STR);
        D.log("智力 : " + temp.BaseValue.INT + " : " + manTemp2.BaseValue.INT);
        D.log("統御 : " + temp.BaseValue.LED + " : " + manTemp2.BaseValue.LED);
        D.log("內政 : " + temp.BaseValue.POL + " : " + manTemp2.BaseValue.POL);
        D.log("速度 : " + temp.BaseValue.SEP + " : " + manTemp2.BaseValue.SEP);

        D.log("物理攻擊 : " + temp.BatAttr.Attack + " : " + manTemp2.BatAttr.Attack);
        D.log("術法攻擊 : " + temp.BatAttr.MagicAtk + " : " + manTemp2.BatAttr.MagicAtk);
        D.log("治療量 : " + temp.BatAttr.Heal + " : " + manTemp2.BatAttr.Heal);
        D.log("血量 : " + temp.BatAttr.Hp + " : " + manTemp2.BatAttr.Hp);

        D.log("防禦 : " + temp.BatAttr.Defense + " : " + manTemp2.BatAttr.Defense);
        D.log("速度 : " + temp.BatAttr.Speed + " : " + manTemp2.BatAttr.Speed);
        D.log("命中 : " + temp.BatAttr.Hit + " : " + manTemp2.BatAttr.Hit);
        D.log("閃避 : " + temp.BatAttr.Dodge + " : " + manTemp2.BatAttr.Dodge);
        D.log("反擊率 : " + temp.BatAttr.AtkBack + " : " + manTemp2.BatAttr.AtkBack);
        D.log("守護率 : " + temp.BatAttr.Guard + " : " + manTemp2.BatAttr.Guard);
        D.log("守護減傷 : " + temp.BatAttr.GuardValue + " : " + manTemp2.BatAttr.GuardValue);
        D.log("增傷 : " + temp.BatAttr.IncDamage + " : " + manTemp2.BatAttr.IncDamage);
        D.log("減傷 : " + temp.BatAttr.DecDamage + " : " + manTemp2.BatAttr.DecDamage);
        D.log("狀態命中 : " + temp.BatAttr.BuffHit + " : " + manTemp2.BatAttr.BuffHit);
        D.log("狀態抗性 : " + temp.BatAttr.BuffDodge + " : " + manTemp2.BatAttr.BuffDodge);
        D.log("破甲值 : " + temp.BatAttr.BreakValue + " : " + manTemp2.BatAttr.BreakValue);
        D.log("破甲增傷 : " + temp.BatAttr.BreakAdd + " : " + manTemp2.BatAttr.BreakAdd);
        D.log("護甲值 : " + temp.BatAttr.ArmorValue + " : " + manTemp2.BatAttr.ArmorValue);
        D.log("抵擋減傷 : " + temp.BatAttr.ArmorDec + " : " + manTemp2.BatAttr.ArmorDec);
        D.log("士氣累積 : " + temp.BatAttr.SpAdd + " : " + manTemp2.BatAttr.SpAdd);
        D.log("初始行動力 : " + temp.BatAttr.InitAction + " : " + manTemp2.BatAttr.InitAction);
        D.log("戰力值 : " + temp.BattlePoint + " : " + manTemp2.BattlePoint);
    }

    //呼叫面版設定屬性 123 - 1 - 45
    public void SetData(int count, ref RoleInfoUnit.SRoleInfoUnit unit)
    {
        if (count < 0 && count >= 255)
        {
            return;
        }
        // A result of -1 means WarriorSys has no data for this number, and the unit's position is
        // not recorded.
        int idx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx((ushort)count);
        if (idx == -1)
        {
            return;
        }

        //取得點位
        int keyNum = count % 3;
        // Model points are shared modulo 3, so counts 0, 3 and 6 all use slot 0; a slot that
        // already holds a Transform keeps it, because a Unity object tests false only when null or
        // destroyed.
        if (!mModelPoint[keyNum])
            mModelPoint[keyNum] = unit.Position;
    }

    #region 右欄公用

    /// <summary>
    /// Follows the scroll list. The order matters: mNowManIdx is set first, ResetManTemp then
    /// rebuilds mManTemp, and only after that do ShowModel and SetPage draw from it.
    /// mUpdateRightFlag is stored last, so a failed lookup leaves it unchanged and the same item is
    /// tried again on the next call.
    /// </summary>
    private void SetRightData()
    {
        int idx = mScrollSys.NowItemNo();

        //如果下一個點不一致再更新
        if (idx != mUpdateRightFlag)
        {
            // A negative result means the item has no warrior data, and nothing on the right side
            // changes.
            int count = Singleton<WarriorSys>.Inst.GetWarriorDataIdx((byte)idx);
            if (count < 0)
            {
                return;
            }
            mNowManIdx = (byte)count;
            // For the main character ChangeSkillSys is set to selection 0 before its skills are
            // drawn.
            if (mNowManIdx == 0)
            {
                Singleton<ChangeSkillSys>.Inst.SetSelect(0);
            }
            ResetManTemp();

            ShowModel();
            SetPage(mNowPage);
            mUpdateRightFlag = idx;
            Singleton<BagSys>.Inst.SendWearEquip();
        }
    }

    /// <summary>
    /// Rebuilds mManTemp and redraws the current page; used after equipment changes, for example by
    /// ClickQuickEquipBtn.
    /// </summary>
    public void UpdateEquipData()
    {
        ResetManTemp();
        SetPage(mNowPage);
    }

    /// <summary>
    /// Fills the level and experience line. The needed experience comes from the same table row for
    /// the current level: its Prestige field for the player and its Exp field for warriors. With
    /// 150 experience and 600 needed the text reads 150/600 and the bar fills to 0.25.
    /// </summary>
    public void UpdateRoleData()
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);
        sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);

        mLevelText.text = man.Level.Lv.ToString();
        float exp = man.Level.Exp;
        uint nextLvExp = 0;

        if (Singleton<WarriorSys>.Inst.IsPlayer(mNowManIdx))
        {
            //玩家
            nextLvExp = Singleton<GData>.Inst.GetPrestigeExpData(man.Level.Lv).Prestige;
            mExpKindText.text = GText.Get(21464);
        }
        else
        {
            //武將
            nextLvExp = Singleton<GData>.Inst.GetPrestigeExpData(man.Level.Lv).Exp;
            mExpKindText.text = GText.Get(21473);
        }
        mExpText.text = string.Format("{0}/{1}", exp, nextLvExp);
        mExpSpr.fillAmount = exp / (float)nextLvExp;

        Singleton<TrainOverviewSys>.Inst.ClearDotFlag();
        mDot.SetActive(Singleton<WarriorSys>.Inst.GetWarriorDot(mNowManIdx, false));
    }

    /// <summary>
    /// Draws name, rarity colour, rank stars, arms, weapon and job icon. An Officer value above 1
    /// is looked up in the rank table for both the rank level and rank name; 0 or 1 uses two fixed
    /// texts.
    /// </summary>
    private void UpdateWarriorName()
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);
        sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        mNameText.text = GFunction.GetWarName(man.ID);
        mNameText.color = GFunction.GetWarColorLv(manData.Rarity);
        mStarImage.sprite = GFunction.GetRankStarIcon(man.Rank);
        mCharText.text = GFunction.GetArmsStr(manData.Arms);
        mWeaponName.text = GFunction.GetCharacterWeapon(manData.Weapon);

        //職業
        if (man.Officer > 1)
        {
            mRankLv.text = GFunction.GetRankLvStr(Singleton<GData>.Inst.GetRankData(man.Officer).OfficeLevel);
            mRankText.text = GText.Get(Singleton<GData>.Inst.GetRankData(man.Officer).StringNum);
        }
        else
        {
            mRankText.text = GText.Get(69510);
            mRankLv.text = GText.Get(69990);
        }
        mJobImage.gameObject.SetActive(true);
        mJobImage.sprite = GFunction.GetJobIcon(manData.Job);
    }

    /// <summary>
    /// Formats mManTemp.BattlePoint into a text template, so it shows whatever the last
    /// ResetManTemp computed.
    /// </summary>
    private void UpdateBattlePoint()
    {
        mBattlePoint.text = string.Format(GText.Get(20007), mManTemp.BattlePoint);
    }

    /// <summary>
    /// Fills the stat rows on page 0. It first refreshes the equipment and ties held in mManTemp,
    /// then computes a separate result from the stored warrior data and a reset count info, not
    /// from the copy with local skill steps that ResetManTemp uses. Each row takes its label from
    /// GFunction.ItemEffect and its value from the matching stat, with the effect numbers
    /// EquipChangeShow uses; row 0, for example, pairs ItemEffect(9) with Hp.
    /// </summary>
    private void UpdateBaseInfo()
    {
        sManTemp temp = mManTemp;
        UpdateEquipTemp();
        Singleton<TiesSys>.Inst.CheckTies(ref mManTemp.Ties, mNowManIdx, 0, mManTemp.ItemAy, new sBattlePosAy());
        sCountInfo countInfo = Singleton<GPlayerData>.Inst.GetNowCountInfo(mNowManIdx);
        //重置OP拉大計算
        Singleton<GPlayerData>.Inst.ResetCountInfo(mManTemp.ItemAy, ref countInfo);

        temp = GCalculate.CountManTemp(Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx), temp, countInfo);
        mValueTextAy[0].Attr.text = GFunction.ItemEffect(9);
        mValueTextAy[0].Value.text = temp.BatAttr.Hp.ToString();
        mValueTextAy[1].Attr.text = GFunction.ItemEffect(10);
        mValueTextAy[1].Value.text = temp.BatAttr.Defense.ToString();
        mValueTextAy[2].Attr.text = GFunction.ItemEffect(6);
        mValueTextAy[2].Value.text = temp.BatAttr.Attack.ToString();
        mValueTextAy[3].Attr.text = GFunction.ItemEffect(8);
        mValueTextAy[3].Value.text = temp.BatAttr.Heal.ToString();
        mValueTextAy[4].Attr.text = GFunction.ItemEffect(7);
        mValueTextAy[4].Value.text = temp.BatAttr.MagicAtk.ToString();
        mValueTextAy[5].Attr.text = GFunction.ItemEffect(11);
        mValueTextAy[5].Value.text = temp.BatAttr.Speed.ToString();

        // Rows 6 to 10 hold the five base values; rows 11 to 25 carry on with effect numbers 12 to
        // 24, then 26 and 28.
        mValueTextAy[6].Attr.text = GFunction.ItemEffect(1);
        mValueTextAy[6].Value.text = temp.BaseValue.STR.ToString();
        mValueTextAy[7].Attr.text = GFunction.ItemEffect(2);
        mValueTextAy[7].Value.text = temp.BaseValue.INT.ToString();
        mValueTextAy[8].Attr.text = GFunction.ItemEffect(3);
        mValueTextAy[8].Value.text = temp.BaseValue.POL.ToString();
        mValueTextAy[9].Attr.text = GFunction.ItemEffect(4);
        mValueTextAy[9].Value.text = temp.BaseValue.LED.ToString();
        mValueTextAy[10].Attr.text = GFunction.ItemEffect(5);
        mValueTextAy[10].Value.text = temp.BaseValue.SEP.ToString();

        mValueTextAy[11].Attr.text = GFunction.ItemEffect(12);
        mValueTextAy[11].Value.text = temp.BatAttr.Hit.ToString();
        mValueTextAy[12].Attr.text = GFunction.ItemEffect(13);
        mValueTextAy[12].Value.text = temp.BatAttr.Dodge.ToString();
        mValueTextAy[13].Attr.text = GFunction.ItemEffect(14);
        mValueTextAy[13].Value.text = temp.BatAttr.AtkBack.ToString();
        mValueTextAy[14].Attr.text = GFunction.ItemEffect(15);
        mValueTextAy[14].Value.text = temp.BatAttr.Guard.ToString();
        mValueTextAy[15].Attr.text = GFunction.ItemEffect(16);
        mValueTextAy[15].Value.text = temp.BatAttr.GuardValue.ToString();
        mValueTextAy[16].Attr.text = GFunction.ItemEffect(17);
        mValueTextAy[16].Value.text = temp.BatAttr.IncDamage.ToString();
        mValueTextAy[17].Attr.text = GFunction.ItemEffect(18);
        mValueTextAy[17].Value.text = temp.BatAttr.DecDamage.ToString();
        mValueTextAy[18].Attr.text = GFunction.ItemEffect(19);
        mValueTextAy[18].Value.text = temp.BatAttr.BuffHit.ToString();
        mValueTextAy[19].Attr.text = GFunction.ItemEffect(20);
        mValueTextAy[19].Value.text = temp.BatAttr.BuffDodge.ToString();
        mValueTextAy[20].Attr.text = GFunction.ItemEffect(21);
        mValueTextAy[20].Value.text = temp.BatAttr.BreakValue.ToString();
        mValueTextAy[21].Attr.text = GFunction.ItemEffect(22);
        mValueTextAy[21].Value.text = temp.BatAttr.BreakAdd.ToString();
        mValueTextAy[22].Attr.text = GFunction.ItemEffect(23);
        mValueTextAy[22].Value.text = temp.BatAttr.ArmorValue.ToString();
        mValueTextAy[23].Attr.text = GFunction.ItemEffect(24);
        mValueTextAy[23].Value.text = temp.BatAttr.ArmorDec.ToString();
        mValueTextAy[24].Attr.text = GFunction.ItemEffect(26);
        mValueTextAy[24].Value.text = temp.BatAttr.SpAdd.ToString();
        mValueTextAy[25].Attr.text = GFunction.ItemEffect(28);
        mValueTextAy[25].Value.text = temp.BatAttr.InitAction.ToString();
    }

    #endregion
    #region 資訊
    #endregion

    #region 技能

    /// <summary>
    /// Shows the hint for the skill in slot idx if the index is inside the warrior's skill array.
    /// The first argument is 1 only for the main character whose ID is neither 1 nor 2; every other
    /// case passes 0.
    /// </summary>
    public void ClickSkillBtn(int idx)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);
        if (GUtil.CheckIndex(man.SkillAy, idx))
        {
            Singleton<WarriorSys>.Inst.ShowSkillHint(mNowManIdx == 0 ? ((man.ID == 1 || man.ID == 2) ? 0 : 1) : 0, man.SkillAy[idx].Id, man.SkillAy[idx].Lv);
        }
    }

    /// <summary>
    /// mIsOpenEquip is set before the automatic wear so that the ResetManTemp inside
    /// UpdateEquipData plays the stat change and power animations.
    /// </summary>
    public void ClickQuickEquipBtn()
    {
        mIsOpenEquip = true;
        Singleton<BagSys>.Inst.AutoWearEquip(mNowManIdx);
        UpdateEquipData();
    }

    /// <summary>
    /// Plans a quick level-up with local copies of money and experience, in three stages, then
    /// hands the plan to QuickUpMessage. Stage one lifts the lowest skills toward the higher ones,
    /// stage two raises every skill together until skill 0 reaches the warrior's level, and stage
    /// three raises the warrior one level at a time, every skill following, until it reaches the
    /// main character's level. Each step is first tested against nowMoneyTemp and only then
    /// committed. If the first step is already short only a message shows; a later shortfall offers
    /// the plan made so far.
    /// </summary>
    public void ClickQuickLvUpBtn()
    {
        if (mNowManIdx == 0)           //主角
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, GText.Get(69876));
            return;
        }
        uint playerMoney = Singleton<GPlayerData>.Inst.Money;
        uint nowMoneyTemp;
        sSaveMan warriorMan = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);
        sSaveMan tempMan = new sSaveMan();
        tempMan.Rank = warriorMan.Rank;
        tempMan.Level = warriorMan.Level;

        // The copy keeps only the skills before the first slot that is not yet open at this rank;
        // if every slot is open, all are kept. Later slots take no part in the plan.
        for (int i = 0; i < warriorMan.SkillAy.Length; i++)
        {
            if (!Singleton<WarriorSys>.Inst.CheckOffOpenSkill((byte)i, tempMan.Rank))
            {
                tempMan.SkillAy = new sId2nLv[i];
                break;
            }
        }
        if (tempMan.SkillAy == null)
        {
            tempMan.SkillAy = new sId2nLv[warriorMan.SkillAy.Length];
        }
        for (int i = 0; i < tempMan.SkillAy.Length; i++)
        {
            tempMan.SkillAy[i].Id = warriorMan.SkillAy[i].Id;
            tempMan.SkillAy[i].Lv = warriorMan.SkillAy[i].Lv;
        }
        // The plan starts with zero gains for each kept slot; skillLvAy below is only a sorted
        // copy of the current levels, while tempMan keeps the slot order.
        mSkillUpTempAy = new ushort[tempMan.SkillAy.Length];
        ushort[] skillLvAy = new ushort[tempMan.SkillAy.Length];
        for (int i = 0; i < tempMan.SkillAy.Length; i++)
        {
            skillLvAy[i] = tempMan.SkillAy[i].Lv;
        }
        int needMoney = 0;
        // Sorts skillLvAy in ascending order: for every pair it swaps when the first is smaller,
        // which turns [2,1,3] into [1,2,3].
        for (int i = 0; i < skillLvAy.Length; i++)
        {
            for (int j = 0; j < skillLvAy.Length; j++)
            {
                if (skillLvAy[i] < skillLvAy[j])
                {
                    ushort temp = skillLvAy[i];
                    skillLvAy[i] = skillLvAy[j];
                    skillLvAy[j] = temp;
                }
            }
        }
        // Stage one walks each gap between neighbouring sorted levels. For every level j in the
        // gap, each skill whose planned level is j or lower is raised by one, at its planned level
        // times 100. With levels 3 and 5, j=3 raises the level 3 skill for 300 and j=4 raises it
        // again for 400, so both reach 5 for 700.
        for (int i = 0; i < skillLvAy.Length; i++)
        {
            if (i + 1 >= skillLvAy.Length)
            {
                break;
            }
            for (int j = skillLvAy[i]; j < skillLvAy[i + 1]; j++)
            {
                nowMoneyTemp = playerMoney;
                // The first pass only checks that all raises at this j fit in the money left; the
                // second pass spends the same amounts and counts them in mSkillUpTempAy.
                for (int index = 0; index < tempMan.SkillAy.Length; index++)
                {
                    if (tempMan.SkillAy[index].Lv + mSkillUpTempAy[index] <= j)
                    {
                        needMoney = (tempMan.SkillAy[index].Lv + mSkillUpTempAy[index]) * 100;
                        if (nowMoneyTemp < needMoney)
                        {
                            // Comparing with the live balance tells whether anything has been
                            // planned yet: an unchanged balance means the very first step failed.
                            if (playerMoney == Singleton<GPlayerData>.Inst.Money)                //第一筆不足就錢不夠
                            {
                                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, GText.Get(28049));
                            }
                            else
                            {
                                QuickUpMessage(mSkillUpTempAy, 0, playerMoney, 0, (ushort)(tempMan.SkillAy[0].Lv + mSkillUpTempAy[0]));
                            }
                            return;
                        }
                        nowMoneyTemp -= (uint)needMoney;
                    }
                }
                for (int index = 0; index < tempMan.SkillAy.Length; index++)
                {
                    if (tempMan.SkillAy[index].Lv + mSkillUpTempAy[index] <= j)
                    {
                        needMoney = (tempMan.SkillAy[index].Lv + mSkillUpTempAy[index]) * 100;

                        playerMoney -= (uint)needMoney;
                        mSkillUpTempAy[index]++;
                    }
                }
            }
        }
        // Stage two: addLv is the warrior's level minus skill 0's planned level, and each round
        // raises every kept skill by one; if skill 0 is already at or above the warrior's level
        // the stage is skipped. With two skills at 5 and warrior level 6 one round is needed at
        // 500 + 500 = 1000; with only 300 left the plan stops with the stage one gains.
        for (int i = 0, addLv = tempMan.Level.Lv - (tempMan.SkillAy[0].Lv + mSkillUpTempAy[0]); i < addLv; i++)
        {
            nowMoneyTemp = playerMoney;
            for (int index = 0; index < tempMan.SkillAy.Length; index++)
            {
                // The temp level already includes the steps planned so far, so it is the level
                // being paid for.
                needMoney = (tempMan.SkillAy[index].Lv + mSkillUpTempAy[index]) * 100;

                if (nowMoneyTemp < needMoney)
                {
                    if (playerMoney == Singleton<GPlayerData>.Inst.Money)               //第一筆不足就錢不夠
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, GText.Get(28049));
                    }
                    else
                    {
                        QuickUpMessage(mSkillUpTempAy, 0, playerMoney, 0, (ushort)(tempMan.SkillAy[0].Lv + mSkillUpTempAy[0]));
                    }
                    return;
                }
                nowMoneyTemp -= (uint)needMoney;
            }
            for (int indexs = 0; indexs < tempMan.SkillAy.Length; indexs++)
            {
                needMoney = (tempMan.SkillAy[indexs].Lv + mSkillUpTempAy[indexs]) * 100;
                playerMoney -= (uint)needMoney;
                mSkillUpTempAy[indexs]++;
            }
        }

        // Stage three uses a local copy of the experience pool as well, and mManLvTemp counts the
        // warrior levels gained.
        uint exp = Singleton<GPlayerData>.Inst.ExpPoolValue;
        mManLvTemp = 0;
        // Each step at level now first checks that every skill can be raised at now times 100,
        // then that the rest covers WarriorLvUPCost times the planned warrior level and that the
        // experience covers the Exp of row now. A step commits the warrior level, the experience
        // and one more level on every skill.
        for (int now = tempMan.Level.Lv; now <= Singleton<GPlayerData>.Inst.GetWarrior(0).Level.Lv - 1; now++)
        {
            nowMoneyTemp = playerMoney;
            for (int index = 0; index < tempMan.SkillAy.Length; index++)
            {
                needMoney = now * 100;

                if (nowMoneyTemp < needMoney)
                {
                    if (playerMoney == Singleton<GPlayerData>.Inst.Money)
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, GText.Get(28049));
                    }
                    else
                    {
                        QuickUpMessage(mSkillUpTempAy, mManLvTemp, playerMoney, exp, (ushort)(tempMan.SkillAy[0].Lv + mSkillUpTempAy[0]));
                    }
                    return;
                }
                nowMoneyTemp -= (uint)needMoney;
            }
            sPrestigeExpType expNeedData = Singleton<GData>.Inst.GetPrestigeExpData((ushort)now);
            // The planned warrior level is tempMan.Level.Lv plus the levels gained so far, which
            // equals now on every pass.
            needMoney = (int)Singleton<WarriorSys>.Inst.WarriorLvUPCost * (tempMan.Level.Lv + mManLvTemp);
            if (nowMoneyTemp < needMoney || exp < expNeedData.Exp)
            {
                // When nothing has been planned yet, the money and experience shortages each show
                // their own message, and both can show at once.
                if (playerMoney == Singleton<GPlayerData>.Inst.Money)
                {
                    if (nowMoneyTemp < needMoney)                //第一筆不足就錢不夠
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, GText.Get(28049));
                    }
                    if (exp < expNeedData.Exp)
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, GText.Get(28048));
                    }
                }
                else
                {
                    QuickUpMessage(mSkillUpTempAy, mManLvTemp, playerMoney, exp, (ushort)(tempMan.SkillAy[0].Lv + mSkillUpTempAy[0]));
                }
                return;
            }
            else
            {
                playerMoney -= (uint)needMoney;
                exp -= expNeedData.Exp;
                mManLvTemp++;
                for (int indexs = 0; indexs < tempMan.SkillAy.Length; indexs++)
                {
                    needMoney = now * 100;
                    playerMoney -= (uint)needMoney;
                    mSkillUpTempAy[indexs]++;
                }
            }
        }
        // Reaching the main character's level ends the plan with isFinal, which shows a plain
        // notice instead of a box when nothing was spent.
        QuickUpMessage(mSkillUpTempAy, mManLvTemp, playerMoney, exp, (ushort)(tempMan.SkillAy[0].Lv + mSkillUpTempAy[0]), true);
    }

    /// <summary>
    /// Shows the confirmation for a plan. mSkillUpTempAy is emptied first so previews drawn while
    /// the box is open ignore the plan; the confirm callback puts skillLvAy back and sends. Money
    /// shown is the live balance minus moneyTemp, so 1000 with 300 left reads 700, and experience
    /// used is the pool minus expTemp. The final box and any box with warrior levels send through
    /// SendBothLvAndSkill; the skill-only box calls SendCanUpSkill directly.
    /// </summary>
    public void QuickUpMessage(ushort[] skillLvAy, byte lvTemp, uint moneyTemp, uint expTemp, ushort maxLv, bool isFinal = false)
    {
        mSkillUpTempAy = new ushort[0];
        if (isFinal)
        {
            // On the final step an unchanged balance means the plan is empty, so only a notice
            // shows and nothing is sent.
            if (moneyTemp == Singleton<GPlayerData>.Inst.Money)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, GText.Get(21517));
            }
            else
            {
                Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20676), string.Format(GText.Get(69749), maxLv, Singleton<GPlayerData>.Inst.ExpPoolValue - expTemp, Singleton<GPlayerData>.Inst.Money - moneyTemp),
                    null, 0, null, 0, string.Empty, (GameObject go, int num) => { mSkillUpTempAy = skillLvAy; SendBothLvAndSkill(lvTemp, moneyTemp); }, 0, string.Empty, TextAnchor.MiddleCenter);
            }
        }
        else
        {
            if (lvTemp != 0)
            {
                Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20676), string.Format(GText.Get(69748), maxLv, Singleton<GPlayerData>.Inst.ExpPoolValue - expTemp, Singleton<GPlayerData>.Inst.Money - moneyTemp),
                    null, 0, null, 0, string.Empty, (GameObject go, int num) => { mSkillUpTempAy = skillLvAy; SendBothLvAndSkill(lvTemp, moneyTemp); }, 0, string.Empty, TextAnchor.MiddleCenter);
            }
            else
            {
                Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20676), string.Format(GText.Get(69747), maxLv, Singleton<GPlayerData>.Inst.Money - moneyTemp),
                    null, 0, null, 0, string.Empty, (GameObject go, int num) => { mSkillUpTempAy = skillLvAy; SendCanUpSkill(moneyTemp); }, 0, string.Empty, TextAnchor.MiddleCenter);
            }
        }
    }
    /// <summary>
    /// Adds one planned level to every slot of the current plan.
    /// </summary>
    public void AddAllSkillUpTemp()
    {
        for (int i = 0; i < mSkillUpTempAy.Length; i++)
        {
            mSkillUpTempAy[i]++;
        }
    }

    public void ClickShowOffBtn()
    {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, GText.Get(20541));
    }

    public void UpdateSkillInfo()
    {
        UpdateSkillData();
        UpdatePlayerMoney();
    }

    /// <summary>
    /// Redraws every skill slot from a fresh copy of the saved warrior; the local steps in
    /// mFakeSkillCount are added inside UpdateSingleSkillData.
    /// </summary>
    private void UpdateSkillData()
    {
        sSaveMan saveMan = new sSaveMan(true);
        Singleton<GPlayerData>.Inst.GetNewSaveMan(mNowManIdx, ref saveMan);
        for (byte i = 0; i < saveMan.SkillAy.Length; i++)
        {
            UpdateSingleSkillData(i, saveMan.SkillAy[i].Id, saveMan.SkillAy[i].Lv, saveMan.Level.Lv, saveMan);
        }
    }

    /// <summary>
    /// Like UpdateSkillData but adds the planned quick-level gains to each slot first; it walks
    /// only the planned slots, so slots beyond the plan are not redrawn here.
    /// </summary>
    public void UpdateQuickSkillData()
    {
        sSaveMan saveMan = new sSaveMan(true);
        Singleton<GPlayerData>.Inst.GetNewSaveMan(mNowManIdx, ref saveMan);
        for (byte i = 0; i < mSkillUpTempAy.Length; i++)
        {
            saveMan.SkillAy[i].Lv += mSkillUpTempAy[i];
            UpdateSingleSkillData(i, saveMan.SkillAy[i].Id, saveMan.SkillAy[i].Lv, saveMan.Level.Lv, saveMan);
        }
    }

    /// <summary>
    /// Runs the hold-to-raise loop. In Doing, each frame the button stays down the countdown drops
    /// by the frame time, and at zero another step is tried. A successful step reloads the timer,
    /// adds one to mFakeSkillCount and redraws. A failed step redraws and may show a shortage hint,
    /// and since the timer is not reloaded it is tried again on every frame while held. Release
    /// sends the total once and waits in WaitSend.
    /// </summary>
    public void Update()
    {

        switch (mState)
        {
            case CountState.Idel:
                break;
            case CountState.Doing:
                if (Input.GetMouseButton(0))
                {
                    mTimeCount -= Time.deltaTime;
                    if (mTimeCount <= 0)
                    {
                        mSaveManTemp = new sSaveMan(true);
                        for (int i = 0; i < mSaveManTemp.SkillAy.Length; i++)
                        {
                            mSaveManTemp.SkillAy[i] = new sId2nLv();
                        }
                        Singleton<GPlayerData>.Inst.GetNewSaveMan(mNowManIdx, ref mSaveManTemp);
                        byte errorCode = 0;
                        if (Singleton<WarriorSys>.Inst.GetSkillDot(mSaveManTemp, Singleton<WarriorSys>.Inst.NowUpSkillIdx, mFakeSkillCount, ref errorCode))
                        {
                            mTimeCount = SKILLUP_TIMECOUNT;
                            mFakeSkillCount++;
                            mIsSkillShow = true;
                            SkillLvUpSucess(Singleton<WarriorSys>.Inst.NowUpSkillIdx);
                        }
                        else
                        {
                            UpdateSkillData();
                            UpdateSkillDot();
                            UpdateBattlePoint();
                            if (errorCode == 1)             //表示錢不夠
                            {
                                if (mNowManIdx == 0)
                                    GFunction.NotEnoughHint(ItemSys.eItemValueKind.SkillBook_26);      //提示技能書不足
                                else
                                    GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
                            }
                        }
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    SendSkillLvUp();
                    mState = CountState.WaitSend;
                    // The scroll list, locked while the button was held, is unlocked again on
                    // release.
                    mScrollRect.enabled = true;
                }
                break;
            case CountState.End:
                mFakeSkillCount = 0;
                mState = CountState.Idel;
                break;
        }
    }
    /// <summary>
    /// Moves the loop to End; the next Update then clears mFakeSkillCount and returns to Idel, and
    /// until this is called DoClickSkillLvUpBtn refuses new presses.
    /// </summary>
    public void SendSkillUpSucess()
    {
        mState = CountState.End;
    }
    //技能提升成功   
    public void SkillLvUpSucess(byte idx)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);

        UpdateSkillData();
        UpdatePlayerMoney();
        UpdateSkillDot();

        SetSkillUpShow(idx);
        mIsSkillShow = true;
        ResetManTemp();
        UpdatePlayerMoney(true);
        UpdateBattlePoint();
    }

    /// <summary>
    /// Queues the skill's MaxInfo text at the slot's show point and starts ShowSys; mSkillShowPoint
    /// needs an entry for every slot index used.
    /// </summary>
    private void SetSkillUpShow(byte idx)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);
        sSkillType sData = Singleton<GData>.Inst.GetSkillData(man.SkillAy[idx].Id);

        Singleton<ShowSys>.Inst.AddEquipStep(GText.Get(sData.MaxInfo), GColor.Game_Color_42, mSkillShowPoint[idx].localPosition);
        Singleton<ShowSys>.Inst.Show();
    }

    /// <summary>
    /// Widgets for one skill slot; mSkillIconInfo holds five, indexed by slot.
    /// </summary>
    [System.Serializable]
    public struct SkillIconInfo
    {
        public Image IconImg;
        public Image ColorImg;
        public Image ColorImg2;
        public Button IconBtn;
        public Button LvUpBtn;
        public Text NameText;
        public Text KindText;
        public Text NeedMoneyText;
        public GameObject LockObj;
        public Text LockText;
        public Text LvText;
        public Text BtnText;
        public Outline BtnTextLine;
        public Image MoneyIcon;
        public GameObject SpSkillObj;
        public GameObject SpeedObj;
        public GameObject Dot;
    }
    [SerializeField]
    private SkillIconInfo[] mSkillIconInfo = new SkillIconInfo[5];


    /// <summary>
    /// Draws one skill slot. The level shown is the saved level plus mFakeSkillCount, but only for
    /// the slot in NowUpSkillIdx. A skill ID with no data leaves the slot with its dot hidden and
    /// everything else unchanged.
    /// </summary>
    private void UpdateSingleSkillData(byte idx, ushort skillID, ushort skillLv, ushort manlv, sSaveMan man)
    {
        sSkillType skillType = Singleton<GData>.Inst.GetSkillData(skillID);
        ushort trueSkillLv = skillLv;
        if (idx == Singleton<WarriorSys>.Inst.NowUpSkillIdx)
        {
            trueSkillLv += mFakeSkillCount;
        }
        mSkillIconInfo[idx].Dot.SetActive(false);

        if (skillType.ID == 0)
        {
            return;
        }

        //錯誤值      
        byte errorCode = 0;
        mSkillIconInfo[idx].Dot.SetActive(Singleton<WarriorSys>.Inst.GetSkillDot(man, idx, mFakeSkillCount, ref errorCode));
        mSkillIconInfo[idx].LvUpBtn.gameObject.SetActive(true);
        mSkillIconInfo[idx].IconImg.sprite = GFunction.GetSkillIcon(skillType.Icon);
        mSkillIconInfo[idx].NameText.text = GText.Get(skillType.Name);

        //技能顏色切換
        if (mNowManIdx != 0)        //武將
        {
            // For warriors slot 0 keeps its prefab colours, slot 1 gets a fixed label and sprite,
            // and slots 2 and up take colours, kind text and the special mark from the skill.
            if (idx != 0 && idx != 1)
            {
                mSkillIconInfo[idx].ColorImg.color = GColor.GetSkillBGColor(skillType.UseType);
                mSkillIconInfo[idx].KindText.text = GFunction.GetSkillKindWord(skillType.Kind, skillType.UseType);
                mSkillIconInfo[idx].ColorImg2.color = GColor.GetSkillKindColor(skillType.Kind, skillType.UseType);
                mSkillIconInfo[idx].SpSkillObj.SetActive(Singleton<WarriorSys>.Inst.CheckSpSkill(skillType));
            }
            else if (idx == 1)
            {
                mSkillIconInfo[idx].KindText.text = GText.Get(69900);
                mSkillIconInfo[idx].ColorImg2.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk045");
                mSkillIconInfo[idx].ColorImg2.color = GColor.Game_Color_1;
            }
        }
        else
        {
            // For the main character every slot after 0 takes its colours from the skill, slot 1
            // on a different sprite, and only slots 2 and up can show the special mark.
            if (idx != 0)
            {
                if (idx == 1) mSkillIconInfo[idx].ColorImg2.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk030");
                mSkillIconInfo[idx].ColorImg.color = GColor.GetSkillBGColor(skillType.UseType);
                mSkillIconInfo[idx].KindText.text = GFunction.GetSkillKindWord(skillType.Kind, skillType.UseType);
                mSkillIconInfo[idx].ColorImg2.color = GColor.GetSkillKindColor(skillType.Kind, skillType.UseType);
            }
            if (idx != 0 && idx != 1)
            {
                mSkillIconInfo[idx].SpSkillObj.SetActive(Singleton<WarriorSys>.Inst.CheckSpSkill(skillType));
            }
        }
        // The flags are found differently per owner: the main character asks ChangeSkillSys for
        // the cap and whether the skill is usable, while a warrior is capped at
        // GConst.MAX_WARRIOR_SKILL_LV and locked by rank.
        bool isLvMax = false;                               //技能等級已經最大級
        bool isSkillMax = false;                            //是否技能未開啟
        bool isWarLvMax = false;                            //技能等級到達武將等級
        byte skillState = 0;                                //技能狀態 1一般 2金錢不足 3技能等級最大 4未開啟 5已經到等級
        int needMoney = 0;
        uint nowMoney = 0;
        Sprite spriteType = null;
        string str = string.Empty;
        if (mNowManIdx == 0)
        {
            isSkillMax = !Singleton<ChangeSkillSys>.Inst.CheckCanUseSkill(skillID);
            isLvMax = Singleton<ChangeSkillSys>.Inst.CheckSkillLvMax(skillID, trueSkillLv);
        }
        else
        {
            if (trueSkillLv >= GConst.MAX_WARRIOR_SKILL_LV)
            {
                isLvMax = true;
            }
            isSkillMax = !Singleton<WarriorSys>.Inst.CheckOffOpenSkill(idx, man.Rank);
        }

        //武藍主角判斷
        if (mNowManIdx == 0)               //主角
        {
            isWarLvMax = Singleton<ChangeSkillSys>.Inst.CheckSkillLvMax(skillID, trueSkillLv);     //主角要到武藍等級
            needMoney = Singleton<ChangeSkillSys>.Inst.GetSkillSpend(skillID, trueSkillLv);
            // Balance left after the local steps not yet sent: with 500 skill points and 120
            // pending, 380 is compared with the next cost.
            nowMoney = Singleton<GPlayerData>.Inst.SkillPoint - GetNowUseItem(true);

            spriteType = MonoSingleton<UGUIManager>.Inst.GetSprite("bk250");
            str = string.Format(GText.Get(21456), Singleton<ChangeSkillSys>.Inst.GetSkillLvMax(skillID));
        }
        else
        {
            isWarLvMax = trueSkillLv >= manlv;                        //武將要到武將等級
            // Warrior skill costs are level times 100, so raising from level 7 costs 700.
            needMoney = trueSkillLv * 100;
            nowMoney = Singleton<GPlayerData>.Inst.Money - GetNowUseItem(false);

            spriteType = MonoSingleton<UGUIManager>.Inst.GetSprite("bk060");
            str = string.Format(GText.Get(69982), Singleton<WarriorSys>.Inst.GetRankOpenSkill(idx));
        }
        // Later checks overwrite earlier ones, so the state follows the order locked, level cap,
        // warrior level reached, short of money, normal: a locked skill shows 4 even when money is
        // also short.
        skillState = 1;
        if (needMoney > nowMoney)              //錢不足
        {
            skillState = 2;
        }
        if (isWarLvMax)                        //等級到武將等級
        {
            skillState = 5;
        }
        if (isLvMax)
        {
            skillState = 3;
        }
        if (isSkillMax)
        {
            skillState = 4;
        }

        D.log("lv : " + trueSkillLv + "///  manLv : " + manlv + "/// state : " + skillState);

        mSkillIconInfo[idx].LockObj.SetActive(false);
        mSkillIconInfo[idx].LvUpBtn.gameObject.SetActive(true);
        mSkillIconInfo[idx].MoneyIcon.gameObject.SetActive(true);
        mSkillIconInfo[idx].LvText.gameObject.SetActive(true);
        mSkillIconInfo[idx].MoneyIcon.gameObject.SetActive(true);
        mSkillIconInfo[idx].NeedMoneyText.text = needMoney.ToString();
        mSkillIconInfo[idx].IconImg.color = GColor.Game_Color_0;
        mSkillIconInfo[idx].BtnText.text = GText.Get(210134);
        // State 3 disables the button; state 4 hides it and shows the unlock text; states 1, 2 and
        // 5 leave it clickable, 5 on the grey sprite.
        switch (skillState)
        {
            case 1:
                mSkillIconInfo[idx].BtnText.color = GColor.Game_Color_21;
                mSkillIconInfo[idx].BtnTextLine.effectColor = GColor.Game_Color_11;
                mSkillIconInfo[idx].LvUpBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but01");
                mSkillIconInfo[idx].LvUpBtn.interactable = true;
                mSkillIconInfo[idx].NeedMoneyText.color = GColor.Game_Color_11;
                mSkillIconInfo[idx].MoneyIcon.sprite = spriteType;
                mSkillIconInfo[idx].LvText.text = trueSkillLv.ToString();
                break;
            case 2:
                mSkillIconInfo[idx].NeedMoneyText.color = GColor.Game_Color_35;
                mSkillIconInfo[idx].BtnText.color = GColor.Game_Color_21;
                mSkillIconInfo[idx].BtnTextLine.effectColor = GColor.Game_Color_11;
                mSkillIconInfo[idx].LvUpBtn.interactable = true;
                mSkillIconInfo[idx].LvUpBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but01");
                mSkillIconInfo[idx].MoneyIcon.sprite = spriteType;
                mSkillIconInfo[idx].LvText.text = trueSkillLv.ToString();
                break;
            case 3:
                mSkillIconInfo[idx].BtnText.color = GColor.Game_Color_1;
                mSkillIconInfo[idx].BtnTextLine.effectColor = GColor.Game_Color_3;
                mSkillIconInfo[idx].LvUpBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
                mSkillIconInfo[idx].LvUpBtn.interactable = false;
                mSkillIconInfo[idx].NeedMoneyText.color = GColor.Game_Color_35;
                mSkillIconInfo[idx].NeedMoneyText.text = GText.Get(21455);
                mSkillIconInfo[idx].BtnText.text = GText.Get(21474);
                mSkillIconInfo[idx].MoneyIcon.gameObject.SetActive(false);
                mSkillIconInfo[idx].LvText.text = GText.Get(21453);
                break;
            case 4:
                mSkillIconInfo[idx].LockObj.SetActive(true);
                mSkillIconInfo[idx].LvUpBtn.gameObject.SetActive(false);
                mSkillIconInfo[idx].MoneyIcon.gameObject.SetActive(false);
                mSkillIconInfo[idx].LvText.gameObject.SetActive(false);
                mSkillIconInfo[idx].NeedMoneyText.text = str;
                mSkillIconInfo[idx].NeedMoneyText.color = GColor.Game_Color_35;
                mSkillIconInfo[idx].IconImg.color = GColor.Game_Color_4;
                break;
            case 5:
                mSkillIconInfo[idx].BtnText.color = GColor.Game_Color_1;
                mSkillIconInfo[idx].BtnTextLine.effectColor = GColor.Game_Color_3;
                mSkillIconInfo[idx].LvUpBtn.interactable = true;
                mSkillIconInfo[idx].LvUpBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
                mSkillIconInfo[idx].MoneyIcon.sprite = spriteType;
                mSkillIconInfo[idx].LvText.text = trueSkillLv.ToString();
                if (needMoney > nowMoney)                //錢不足
                {
                    mSkillIconInfo[idx].NeedMoneyText.color = GColor.Game_Color_35;
                }
                else
                {
                    mSkillIconInfo[idx].NeedMoneyText.color = GColor.Game_Color_11;
                }
                break;
        }
    }

    /// <summary>
    /// Starts a hold on a skill slot, named S01 to S05 for slots 0 to 4; any other name uses slot
    /// 0. Nothing happens unless the loop is Idel. On success the first step is taken at once: the
    /// slot becomes NowUpSkillIdx, mFakeSkillCount is 1, the timer is loaded and the scroll list is
    /// locked so dragging on the button does not move it.
    /// </summary>
    public void DoClickSkillLvUpBtn(GameObject obj)
    {
        byte idx = 0;
        if (mState != CountState.Idel)
        {
            return;
        }
        switch (obj.name)
        {
            case "S01":
                idx = 0;
                break;
            case "S02":
                idx = 1;
                break;
            case "S03":
                idx = 2;
                break;
            case "S04":
                idx = 3;
                break;
            case "S05":
                idx = 4;
                break;
        }

        //檢查第一個技能是否能昇級
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);
        man.SkillAy[Singleton<WarriorSys>.Inst.NowUpSkillIdx].Lv += mFakeSkillCount;
        byte errorCode = 0;
        if (Singleton<WarriorSys>.Inst.GetSkillDot(man, idx, mFakeSkillCount, ref errorCode))                 //有紅點代表是第第一個可以昇級
        {
            Singleton<WarriorSys>.Inst.NowUpSkillIdx = idx;
            mTimeCount = SKILLUP_TIMECOUNT;
            mFakeSkillCount = 1;
            SkillLvUpSucess(idx);

            mScrollRect.enabled = false;
            mState = CountState.Doing;
        }
        else                //沒有表示第一個不可昇級
        {
            if (errorCode == 1)             //表示錢不夠
            {
                if (mNowManIdx == 0)
                    GFunction.NotEnoughHint(ItemSys.eItemValueKind.SkillBook_26);      //提示技能書不足
                else
                    GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
            }
        }
    }

    /// <summary>
    /// Sends the whole hold as one Skill message: warrior index byte, slot byte, then
    /// mFakeSkillCount as a word, so a hold of three steps sends 3.
    /// </summary>
    public void SendSkillLvUp()
    {
        TPacket.PushByte(mNowManIdx);
        TPacket.PushByte(Singleton<WarriorSys>.Inst.NowUpSkillIdx);
        TPacket.PushWord(mFakeSkillCount);
        GSocket.SendMsg((byte)MsgHeader.MainEnum.GAME, (byte)Game.RoleMsg.KindEnum.Skill, true);
    }
    #region 如果主角等級提升成功
    /// <summary>
    /// mBothUpMoneyTemp is set before the level request so LvUpSucess, or the zero-level path, can
    /// pass it to SendCanUpSkill.
    /// </summary>
    public void SendBothLvAndSkill(byte lv, uint moneyTemp)
    {
        mBothUpMoneyTemp = moneyTemp;
        SendWarLvUP(lv);
    }
    #endregion
    //如果主角等級提升成功
    public void SendCanUpSkill(uint moneyTemp)
    {
        // If the live balance is already below the planned remainder, nothing is applied or sent.
        if (Singleton<GPlayerData>.Inst.Money < moneyTemp)
        {
            return;
        }
        // The balance is set to the planned remainder before any reply arrives, and ResetManTemp
        // runs while mSkillUpTempAy still holds the plan, so stats and skills show the gains
        // straight away.
        Singleton<GPlayerData>.Inst.Money = moneyTemp;
        UpdatePlayerMoney();
        mIsQuickLvUpShow = true;

        UpdatePlayerMoney();
        mScrollSys.RefreshData();
        ResetManTemp();
        SetPage(mNowPage);
        UpdateQuickSkillData();

        // One Skill message per slot with a planned gain, in the same layout as SendSkillLvUp: a
        // plan of [2, 0, 1] sends two messages, for slots 0 and 2.
        for (int i = 0; i < mSkillUpTempAy.Length; i++)
        {
            if (mSkillUpTempAy[i] != 0)
            {
                TPacket.PushByte(mNowManIdx);
                TPacket.PushByte((byte)i);
                TPacket.PushWord(mSkillUpTempAy[i]);
                GSocket.SendMsg((byte)MsgHeader.MainEnum.GAME, (byte)Game.RoleMsg.KindEnum.Skill, true);
            }
        }
        // Emptying the plan stops later ResetManTemp and UpdateQuickSkillData calls from adding it
        // again.
        mSkillUpTempAy = new ushort[0];
        mManLvTemp = 0;
    }
    /// <summary>
    /// With no level planned it goes straight to the skill messages. Otherwise it runs the
    /// WarriorLvUp query and, only on success, builds a buffer of the byte 1, the warrior index and
    /// the level count and sends the consume request; LvUpSucess continues with the skills. If
    /// either step fails no skill message is sent.
    /// </summary>
    public void SendWarLvUP(byte lv)
    {
        if (lv == 0)
        {
            SendCanUpSkill(mBothUpMoneyTemp);
            return;
        }
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.WarriorLvUp, (bool success, EUISell[] id) =>
        {
            if (success)
            {
                TPacket.PushByte((sbyte)1);
                TPacket.PushByte(mNowManIdx);
                TPacket.PushByte(lv);
                TPacket.SendBufToTemp();
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.WarriorLvUp, TPacket.TempBuf, this.LvUpSucess, mNowManIdx);
            }
        }, true, mNowManIdx);
    }
    public void LvUpSucess(bool success, EUISell id)
    {
        if (success)
        {
            SendCanUpSkill(mBothUpMoneyTemp);
        }
    }
    #region 方便重新寫法POOL
    /// <summary>
    /// Shows skill points for the main character and money for warriors, with the matching icon.
    /// With isCal the cost of the local steps is taken off: 1000 money with two pending steps from
    /// level 4 costs 400 + 500, so 100 shows.
    /// </summary>
    public void UpdatePlayerMoney(bool isCal = false)
    {
        uint money = 0;
        uint calMoney = 0;
        sSaveMan saveMan = new sSaveMan(true);
        Singleton<GPlayerData>.Inst.GetNewSaveMan(mNowManIdx, ref saveMan);
        if (mNowManIdx == 0)                //主角技能爲技能
        {
            money = Singleton<GPlayerData>.Inst.SkillPoint;
            if (isCal)
            {
                calMoney = GetNowUseItem(true);
            }
            mPlayerMoneyIcon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk250");
        }
        else
        {
            money = Singleton<GPlayerData>.Inst.Money;
            if (isCal)
            {
                calMoney = GetNowUseItem(false);
            }
            mPlayerMoneyIcon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk060");
        }
        mPlayerMoney.text = (money - calMoney).ToString();
    }
    #endregion
    #region 方便重寫POOL
    /// <summary>
    /// Cost of the local steps on the slot in NowUpSkillIdx, summed level by level from its saved
    /// level. For warriors step i costs (level + i) times 100; for the main character
    /// ChangeSkillSys gives each step's cost. With mFakeSkillCount 0 it returns 0.
    /// </summary>
    public uint GetNowUseItem(bool isPlayer)
    {
        uint calMoney = 0;
        sSaveMan saveMan = new sSaveMan(true);
        Singleton<GPlayerData>.Inst.GetNewSaveMan(mNowManIdx, ref saveMan);

        if (isPlayer)
        {
            for (int i = 0; i < mFakeSkillCount; i++)
            {
                calMoney += Singleton<ChangeSkillSys>.Inst.GetSkillSpend(saveMan.SkillAy[Singleton<WarriorSys>.Inst.NowUpSkillIdx].Id, (ushort)(saveMan.SkillAy[Singleton<WarriorSys>.Inst.NowUpSkillIdx].Lv + i));
            }
        }
        else
        {
            for (int i = 0; i < mFakeSkillCount; i++)
            {
                calMoney += (uint)((saveMan.SkillAy[Singleton<WarriorSys>.Inst.NowUpSkillIdx].Lv + i) * 100);
            }
        }
        return calMoney;
    }
    #endregion
    #region 判斷是否有技能最滿級果業績專用ID
    /// <summary>
    /// Tells whether a goal index is met. Indexes 0 and 1 look for a tie of the warrior's whose
    /// AddID1 is 103 or 102 and whose flag is on in mManTemp.Ties, where tie i uses bit i+1; any
    /// other index checks skill index-2, so index 3 asks whether SkillAy[1] is at level 5 or more.
    /// </summary>
    public bool CheckMaxLvSkill(int index, sSaveMan man)
    {
        sWarriorType warData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        switch (index)
        {
            case 0:
                for (int i = 0; i < warData.Ties.Length; i++)
                {
                    sTiesType tiesData = Singleton<GData>.Inst.GetTiesData(warData.Ties[i]);
                    if (tiesData.AddID1 == 103 && GUtil.GetFlag(mManTemp.Ties, i + 1))
                    {
                        return true;
                    }
                }
                return false;
            case 1:
                for (int i = 0; i < warData.Ties.Length; i++)
                {
                    sTiesType tiesData = Singleton<GData>.Inst.GetTiesData(warData.Ties[i]);
                    if (tiesData.AddID1 == 102 && GUtil.GetFlag(mManTemp.Ties, i + 1))
                    {
                        return true;
                    }
                }
                return false;
            default:
                return man.SkillAy[index - 2].Lv >= 5;
        }
    }
    #endregion
    #endregion

    #region 羈絆

    /// <summary>
    /// Fills the ties page: the biography, then one row per TiesText entry. Each row is coloured by
    /// its flag, bit i+1 of mManTemp.Ties, before the empty checks, so unused rows are still
    /// recoloured; an ID of 0 or a tie with no data blanks the text. manData.Ties needs at least as
    /// many entries as there are rows.
    /// </summary>
    public void UpdateTiesData()
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);
        sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        mManLifeText.text = GText.Get(manData.Biography);
        bool isOpen = false;
        for (int i = 0; i < mTiesInfoText.Length; i++)
        {
            isOpen = GUtil.GetFlag(mManTemp.Ties, i + 1);
            SetTiesTexColor(i, isOpen);
            if (manData.Ties[i] == 0)
            {
                SetNullTiesData(i);
                continue;
            }

            sTiesType data = Singleton<GData>.Inst.GetTiesData(manData.Ties[i]);
            if (data.ID == 0)
            {
                SetNullTiesData(i);
                continue;
            }
            mTiesInfoText[i].Name.text = GText.Get(data.Name);
            mTiesInfoText[i].Info.text = Singleton<TiesSys>.Inst.GetTiesInfoStr(data.ID, man.ID, mManTemp.ItemAy, isOpen);
            mTiesInfoText[i].ColorBack.gameObject.SetActive(isOpen);
            mTiesInfoText[i].AddInfo.text = Singleton<TiesSys>.Inst.GetTiesAddInfoStr(data.ID);
        }
    }

    public void SetNullTiesData(int idx)
    {
        mTiesInfoText[idx].Name.text = string.Empty;
        mTiesInfoText[idx].Info.text = string.Empty;
        mTiesInfoText[idx].AddInfo.text = string.Empty;
    }

    /// <summary>
    /// Active ties get a coloured name on a green back; inactive ones use TIES_GRAY for both.
    /// </summary>
    public void SetTiesTexColor(int idx, bool isOpen)
    {
        mTiesInfoText[idx].Name.color = isOpen ? GColor.Game_Color_21 : TIES_GRAY;
        mTiesInfoText[idx].Info.color = GColor.Game_Color_1;
        mTiesInfoText[idx].NameBack.color = isOpen ? TIES_GREEN : TIES_GRAY;
    }

    #endregion

    #region 切換分頁

    /// <summary>
    /// Switches page and redraws everything for it. mFakeSkillCount is cleared first, so levels and
    /// costs are drawn from saved data.
    /// </summary>
    public void SetPage(byte page)
    {
        mNowPage = page;
        mFakeSkillCount = 0;
        UpdatePageObj();
        UpdatePageBtn();
        UpdatePageInfo();
        UpdateSkillDot();
        UpdateTiesDot();
    }

    /// <summary>
    /// The ties dot shows when any entry of TiesFirstOpen is set; an empty array hides it.
    /// </summary>
    public void UpdateTiesDot()
    {
        bool isOpen = false;
        for (int i = 0; i < mManTemp.TiesFirstOpen.Length; i++)
        {
            if (mManTemp.TiesFirstOpen[i])
            {
                isOpen = true;
                break;
            }
        }
        mTiesDot.SetActive(isOpen);
    }

    /// <summary>
    /// ClickQuickLvUpBtn refuses the main character, so its button is drawn grey and disabled;
    /// warriors get the active sprite.
    /// </summary>
    public void UpdateLvUpBtn()
    {
        if (mNowManIdx == 0)           //主角
        {
            mLvUpBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
            mLvUpBtn.interactable = false;
        }
        else
        {
            mLvUpBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
            mLvUpBtn.interactable = true;
        }
    }

    /// <summary>
    /// Clears the first-open flags in the stored copy held by GPlayerData and writes it back;
    /// mManTemp keeps its own flags until the next ResetManTemp.
    /// </summary>
    public void ClearTiesFlag()
    {
        sManTemp temp = Singleton<GPlayerData>.Inst.GetManTemp(mNowManIdx);
        for (int i = 0; i < mManTemp.TiesFirstOpen.Length; i++)
        {
            temp.TiesFirstOpen[i] = false;
        }
        Singleton<GPlayerData>.Inst.SetManTemp(mNowManIdx, temp);
    }
    //如果有技能可以升級就會顯示紅點
    public void UpdateSkillDot()
    {
        // The dot is computed with mFakeSkillCount, so it reflects steps taken in the current
        // hold.
        sSaveMan saveMan = new sSaveMan(true);
        Singleton<GPlayerData>.Inst.GetNewSaveMan(mNowManIdx, ref saveMan);
        mSkillDot.SetActive(Singleton<WarriorSys>.Inst.GetSkillDot(saveMan, mFakeSkillCount));
    }

    /// <summary>
    /// Tab handler: B01 to B03 select pages 0 to 2, anything else page 0. The switch is skipped
    /// while a hold is in Doing, since SetPage would clear mFakeSkillCount mid hold.
    /// </summary>
    public void SetPage(GameObject obj)
    {
        byte page = 0;
        switch (obj.name)
        {
            case "B01":
                page = 0;
                break;
            case "B02":
                page = 1;
                break;
            case "B03":
                page = 2;
                break;
            default:
                page = 0;
                break;
        }
        if (mState != CountState.Doing)               //防止升技能誤切換
        {
            SetPage(page);
        }
    }

    /// <summary>
    /// Name, equipment and battle point are redrawn on every page before the page's own content.
    /// Opening the skills page forces the loop back to Idel, and opening the ties page clears the
    /// first-open flags after drawing them.
    /// </summary>
    private void UpdatePageInfo()
    {
        UpdateWarriorName();
        UpdateEquip();
        UpdateBattlePoint();
        switch (mNowPage)
        {
            case 0:
                UpdateBaseInfo();
                UpdateRoleData();
                break;
            case 1:
                mState = CountState.Idel;
                UpdateSkillInfo();
                break;
            case 2:
                if (mNowManIdx == 0)       //主角
                {
                    mTiesInfoObj.SetActive(true);
                    mSoulInfoObj.SetActive(false);
                    UpdateTiesData();
                }
                else
                {
                    mTiesInfoObj.SetActive(true);
                    mSoulInfoObj.SetActive(false);
                    UpdateTiesData();
                }
                ClearTiesFlag();
                break;
        }
        UpdatePlayerMoney();
    }

    /// <summary>
    /// Exactly one of the three page objects is active for pages 0 to 2; any other value leaves
    /// them as they were.
    /// </summary>
    private void UpdatePageObj()
    {
        switch (mNowPage)
        {
            case 0:
                mInfoPageObj.SetActive(true);
                mSkillPageObj.SetActive(false);
                mTiesPageObj.SetActive(false);
                break;
            case 1:
                mInfoPageObj.SetActive(false);
                mSkillPageObj.SetActive(true);
                mTiesPageObj.SetActive(false);
                break;
            case 2:
                mInfoPageObj.SetActive(false);
                mSkillPageObj.SetActive(false);
                mTiesPageObj.SetActive(true);
                break;
        }
    }

    private void UpdatePageBtn()
    {
    }
    #endregion

    #region 裝備

    [SerializeField]
    public Image[] mItemIcon = new Image[10];
    [SerializeField]
    public Image[] mItemApt = new Image[10];
    [SerializeField]
    public GameObject[] mItemDot = new GameObject[10];
    [SerializeField]
    public Text[] mItemLv = new Text[10];
    [SerializeField]
    public Image[] mItemStar = new Image[10];

    /// <summary>
    /// Draws each slot of mManTemp.ItemAy into the ten-entry widget arrays. A slot holding 65535 is
    /// drawn empty with the placeholder icon for its kind, at 64 by 64 when GetEquipKind gives a
    /// kind and 40 by 47 when it gives 0; a filled slot shows the item's icon, quality frame,
    /// growth level and stars at 65 by 65. Red dots are checked only for slots 0 to 7.
    /// </summary>
    private void UpdateEquip()
    {
        for (byte i = 0; i < mManTemp.ItemAy.Length; i++)
        {
            ItemInfo itemData = new ItemInfo();
            if (mManTemp.ItemAy[i] == 65535)
            {
                byte equipKind = GetEquipKind((int)(i + 1));
                Sprite nullSprite = GFunction.GetEquipNullIcon(equipKind);
                mItemIcon[i].sprite = nullSprite;
                mItemApt[i].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk044");
                mItemLv[i].gameObject.SetActive(false);
                if (equipKind != 0)
                {
                    mItemIcon[i].rectTransform.sizeDelta = new Vector2(64, 64);
                }
                else
                {
                    mItemIcon[i].rectTransform.sizeDelta = new Vector2(40, 47);
                }
                mItemStar[i].gameObject.SetActive(false);
            }
            else
            {
                itemData = GFunction.GetBagItemInfoData(mManTemp.ItemAy[i]);

                mItemIcon[i].sprite = GFunction.GetItemIcon(itemData.ID);
                mItemApt[i].sprite = GFunction.GetColorLvIcon(itemData.ColorLv);
                mItemLv[i].gameObject.SetActive(true);
                if (itemData.GrowLv > 0)
                {
                    mItemLv[i].text = string.Format(GText.Get(20733), itemData.GrowLv);
                }
                else
                {
                    mItemLv[i].gameObject.SetActive(false);
                }
                if (itemData.Rank != 0)
                {
                    mItemStar[i].gameObject.SetActive(true);
                    mItemStar[i].sprite = GFunction.GetRankStarIcon(itemData.Rank);
                }
                else
                {
                    mItemStar[i].gameObject.SetActive(false);
                }
                mItemIcon[i].rectTransform.sizeDelta = new Vector2(65, 65);
            }
            mItemDot[i].SetActive(false);
            //檢查裝備紅點
            if (i != 8 && i != 9)
            {
                if (Singleton<BagSys>.Inst.CheckWearEquipDotByOne(mNowManIdx, i))
                {
                    mItemDot[i].SetActive(true);
                }
                //檢查此裝備是否可以昇級
                bool isDot = Singleton<ItemSys>.Inst.GetEquipEvolutionDot(itemData.ID, GetEquipKind((int)(i + 1)));
                if (isDot)
                {
                    mItemDot[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Maps a 1-based slot number to an equipment kind code for GetEquipNullIcon and
    /// GetEquipEvolutionDot; slots 7 and 8 share one code and any other number gives 0.
    /// </summary>
    private byte GetEquipKind(int idx)
    {
        switch (idx)
        {
            case 1:
                return 101;
            case 2:
                return 110;
            case 3:
                return 111;
            case 4:
                return 112;
            case 5:
                return 113;
            case 6:
                return 115;
            case 7:
                return 114;
            case 8:
                return 114;
        }
        return 0;
    }

    /// <summary>
    /// Opens the wear screen for the slot named S01 to S10, slots 0 to 9; slots 8 and 9 are ignored
    /// and an unknown name falls back to slot 0. When BagSys opens it, mIsOpenEquip is set so the
    /// next ResetManTemp animates the change.
    /// </summary>
    public void OpenEquipUI(GameObject obj)
    {
        byte idx = TransObjNameToEquipIdx(obj.name);
        if (idx == 8 || idx == 9)
        {
            return;
        }
        ushort itemIdx = mManTemp.ItemAy[idx];
        if (Singleton<BagSys>.Inst.OpenWearEquip(itemIdx, mNowManIdx, idx))
        {
            mIsOpenEquip = true;

            Singleton<WarriorSys>.Inst.SetNowRoleIdx(mNowManIdx);
        }
    }
    #endregion


    #region 關閉開啟
    public void GoTrainUI()
    {
        Singleton<WarriorSys>.Inst.SetNowRoleIdx(mNowManIdx);
        // The training page of this warrior (no screen 21: the upgrade screen's star page, which
        // takes the warrior selected above).
        Singleton<TrainOverviewSys>.Inst.OpenUIPage(TrainOverviewSys.eUIPage.WarriorStar, false);
    }

    private byte TransObjNameToEquipIdx(string name)
    {
        switch (name)
        {
            case "S01":
                return 0;
            case "S02":
                return 1;
            case "S03":
                return 2;
            case "S04":
                return 3;
            case "S05":
                return 4;
            case "S06":
                return 5;
            case "S07":
                return 6;
            case "S08":
                return 7;
            case "S09":
                return 8;
            case "S10":
                return 9;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Before leaving, running shows are stopped and pending wear changes and the formation are
    /// sent; GoLastUI below sends only the equipment and stores the shown warrior in
    /// NowRoleListIdx.
    /// </summary>
    public void CloseUI()
    {
        Singleton<ShowSys>.Inst.StopUnitShow();
        //檢查裝備送出
        Singleton<BagSys>.Inst.SendWearEquip();
        Singleton<FormationSys>.Inst.SendFormation();
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }

    public void GoLastUI()
    {
        Singleton<ShowSys>.Inst.StopUnitShow();
        //檢查裝備送出
        Singleton<BagSys>.Inst.SendWearEquip();
        Singleton<WarriorSys>.Inst.NowRoleListIdx = mNowManIdx;
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }
    #endregion

    public override string ResName
    {
        get { return "UI015"; }
    }

    /// <summary>
    /// Sets the shown warrior without redrawing; OnShow follows it with SetRightData.
    /// </summary>
    public void SetNowManIdx(byte manIdx)
    {
        mNowManIdx = manIdx;
    }

    #region 臨時屬性設定區

    /// <summary>
    /// Rebuilds mManTemp. The old total battle point and a copy of the old mManTemp are taken
    /// first, since both feed the change animations after mManTemp is replaced. The stored values
    /// then get pending equipment and ties, and a fresh save copy gets the local skill steps and
    /// the planned quick-level gains before GCalculate.CountManTemp runs; the one-shot flags decide
    /// which animations play.
    /// </summary>
    public void ResetManTemp()
    {
        uint nowTotalBattlePoint = 0;
        uint newTotalBattlePoint = 0;
        nowTotalBattlePoint = Singleton<GPlayerData>.Inst.GetTotalBattlePoint(mNowManIdx, mManTemp);
        sManTemp tempManTemp = mManTemp;

        mManTemp = Singleton<GPlayerData>.Inst.GetManTemp(mNowManIdx);
        UpdateEquipTemp();
        Singleton<TiesSys>.Inst.CheckTies(ref mManTemp.Ties, mNowManIdx, 0, mManTemp.ItemAy, new sBattlePosAy());
        sCountInfo countInfo = Singleton<GPlayerData>.Inst.GetNowCountInfo(mNowManIdx);
        //重置OP拉大計算
        Singleton<GPlayerData>.Inst.ResetCountInfo(mManTemp.ItemAy, ref countInfo);
        sSaveMan manTemp = new sSaveMan(true);
        for (int i = 0; i < manTemp.SkillAy.Length; i++)
        {
            manTemp.SkillAy[i] = new sId2nLv();
        }
        Singleton<GPlayerData>.Inst.GetNewSaveMan(mNowManIdx, ref manTemp);
        // Only the slot being held gets the local steps, the same slot UpdateSingleSkillData adds
        // them to.
        manTemp.SkillAy[Singleton<WarriorSys>.Inst.NowUpSkillIdx].Lv += mFakeSkillCount;
        for (int i = 0; i < mSkillUpTempAy.Length; i++)
        {
            // Planned quick-level gains are added to each skill's own slot;
            // this affects only the preview stats.
            manTemp.SkillAy[i].Lv += mSkillUpTempAy[i];
        }
        Singleton<GPlayerData>.Inst.ResetCountInfo(mNowManIdx, manTemp, ref countInfo);
        mManTemp = GCalculate.CountManTemp(manTemp, mManTemp, countInfo);
        newTotalBattlePoint = Singleton<GPlayerData>.Inst.GetTotalBattlePoint(mNowManIdx, mManTemp);

        //軍師羈絆
        if (mIsOpenEquip)
        {
            // The two TiesShowCheck calls compare the new and old temps for tie kinds 2 and 8,
            // then EquipChangeShow lists the stat changes; all of this runs only after equipment
            // was changed here.
            mManTemp = Singleton<TiesSys>.Inst.TiesShowCheck(mNowManIdx, mManTemp, tempManTemp, 2);
            //軍師羈絆
            mManTemp = Singleton<TiesSys>.Inst.TiesShowCheck(mNowManIdx, mManTemp, tempManTemp, 8);
            EquipChangeShow(tempManTemp, mManTemp, manTemp.ID);
            Singleton<ShowSys>.Inst.AddPowerStep(nowTotalBattlePoint, newTotalBattlePoint);
            Singleton<ShowSys>.Inst.Show();

            MonoSingleton<PlayerManager>.Inst.Self.UpdateSpeed();

            mIsOpenEquip = false;
            Singleton<WarriorSys>.Inst.UpdateWarriorDot();
        }
        if (mIsSkillShow)
        {
            MonoSingleton<EffectSys>.Inst.Play(EShowParticle.CanvasEffect, 10, false, mSkillIconInfo[Singleton<WarriorSys>.Inst.NowUpSkillIdx].IconBtn.transform);
            Singleton<ShowSys>.Inst.AddPowerStep(nowTotalBattlePoint, newTotalBattlePoint);
            Singleton<ShowSys>.Inst.Show();
            mIsSkillShow = false;
        }
        if (mIsQuickLvUpShow)
        {
            Singleton<ShowSys>.Inst.AddPowerStep(nowTotalBattlePoint, newTotalBattlePoint);
            Singleton<ShowSys>.Inst.Show();
            mIsQuickLvUpShow = false;
        }
    }

    #endregion
    #region 取得模型搬出來最外層會改
    /// <summary>
    /// Picks the model for evolution stage EvoLevel.Lv - 1, so EvoLevel.Lv must be at least 1; a
    /// module of 0 falls back to the player appearance built from the warrior's Sex. It renders at
    /// the model point for the scroll item modulo 3, the same slot SetData fills.
    /// </summary>
    public void ShowModel()
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);
        sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);

        Appearance app;
        //武將的外型
        ushort evoModule = manData.EvoModule[man.EvoLevel.Lv - 1];
        if (evoModule != 0)
        {
            app = new Appearance((uint)evoModule, manData, man.EvoLevel.Lv - 1);
        }
        else//玩家的外型
        {
            app = new Appearance(0, (EGender)manData.Sex, (ECareer)1);
        }
        CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(0, mModelPoint[mScrollSys.NowItemNo() % 3], app, null, true));
    }

    #endregion
    #region 如果剛剛按過裝備請撥放裝備特效
    /// <summary>
    /// Lists stat changes between the two temps, with the effect numbers the stat rows use, and
    /// queues them at mSetEffectPoint; STR rising from 50 to 58 adds the STR label with +8. It then
    /// names each tie of kind 2, 8 or 9 whose flag is on in the new temp but off in the old one,
    /// joined with 、, in one message with the player's or the warrior's name.
    /// </summary>
    public void EquipChangeShow(sManTemp oldManTemp, sManTemp newManTemp, ushort warID)
    {
        mEquipShowList.Clear();
        int val = 0;

        #region 抄分析來的方法RET
        val = newManTemp.BaseValue.STR - oldManTemp.BaseValue.STR;
        SetEquipShowStr(1, val);

        val = newManTemp.BaseValue.INT - oldManTemp.BaseValue.INT;
        SetEquipShowStr(2, val);

        val = newManTemp.BaseValue.POL - oldManTemp.BaseValue.POL;
        SetEquipShowStr(3, val);

        val = newManTemp.BaseValue.LED - oldManTemp.BaseValue.LED;
        SetEquipShowStr(4, val);

        val = newManTemp.BaseValue.SEP - oldManTemp.BaseValue.SEP;
        SetEquipShowStr(5, val);

        val = (int)(newManTemp.BatAttr.Attack - oldManTemp.BatAttr.Attack);
        SetEquipShowStr(6, val);

        val = (int)(newManTemp.BatAttr.MagicAtk - oldManTemp.BatAttr.MagicAtk);
        SetEquipShowStr(7, val);

        val = newManTemp.BatAttr.Heal - oldManTemp.BatAttr.Heal;
        SetEquipShowStr(8, val);

        val = (int)(newManTemp.BatAttr.Hp - oldManTemp.BatAttr.Hp);
        SetEquipShowStr(9, val);

        val = (int)(newManTemp.BatAttr.Defense - oldManTemp.BatAttr.Defense);
        SetEquipShowStr(10, val);

        val = newManTemp.BatAttr.Speed - oldManTemp.BatAttr.Speed;
        SetEquipShowStr(11, val);

        val = newManTemp.BatAttr.Hit - oldManTemp.BatAttr.Hit;
        SetEquipShowStr(12, val);

        val = newManTemp.BatAttr.Dodge - oldManTemp.BatAttr.Dodge;
        SetEquipShowStr(13, val);

        val = newManTemp.BatAttr.AtkBack - oldManTemp.BatAttr.AtkBack;
        SetEquipShowStr(14, val);

        val = newManTemp.BatAttr.Guard - oldManTemp.BatAttr.Guard;
        SetEquipShowStr(15, val);

        val = newManTemp.BatAttr.GuardValue - oldManTemp.BatAttr.GuardValue;
        SetEquipShowStr(16, val);

        val = newManTemp.BatAttr.IncDamage - oldManTemp.BatAttr.IncDamage;
        SetEquipShowStr(17, val);

        val = newManTemp.BatAttr.DecDamage - oldManTemp.BatAttr.DecDamage;
        SetEquipShowStr(18, val);

        val = newManTemp.BatAttr.BuffHit - oldManTemp.BatAttr.BuffHit;
        SetEquipShowStr(19, val);

        val = newManTemp.BatAttr.BuffDodge - oldManTemp.BatAttr.BuffDodge;
        SetEquipShowStr(20, val);

        val = newManTemp.BatAttr.BreakValue - oldManTemp.BatAttr.BreakValue;
        SetEquipShowStr(21, val);

        val = newManTemp.BatAttr.BreakAdd - oldManTemp.BatAttr.BreakAdd;
        SetEquipShowStr(22, val);

        val = newManTemp.BatAttr.ArmorValue - oldManTemp.BatAttr.ArmorValue;
        SetEquipShowStr(23, val);

        val = newManTemp.BatAttr.ArmorDec - oldManTemp.BatAttr.ArmorDec;
        SetEquipShowStr(24, val);

        val = newManTemp.BatAttr.SpAdd - oldManTemp.BatAttr.SpAdd;
        SetEquipShowStr(26, val);

        val = newManTemp.BatAttr.InitAction - oldManTemp.BatAttr.InitAction;
        #endregion

        for (int j = 0; j < mEquipShowList.Count; j++)
        {
            Singleton<ShowSys>.Inst.AddEquipStep(mEquipShowList[j].Str, mEquipShowList[j].Color, mSetEffectPoint.transform.localPosition);
        }
        Singleton<ShowSys>.Inst.Show();

        sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(warID);


        List<ushort> tiesList = new List<ushort>();
        //方便跳訊息程式
        for (int i = 0; i < manData.Ties.Length; i++)
        {
            sTiesType tiesData = Singleton<GData>.Inst.GetTiesData(manData.Ties[i]);
            if (tiesData.ID == 0)
            {
                continue;
            }
            if (tiesData.Kind != 2 && tiesData.Kind != 8 && tiesData.Kind != 9)
            {
                continue;
            }
            if ((GUtil.GetFlag(newManTemp.Ties, i + 1) && !GUtil.GetFlag(oldManTemp.Ties, i + 1)))
            {
                tiesList.Add(tiesData.ID);
            }
        }
        if (tiesList.Count != 0)
        {
            string tieMsg = string.Empty;
            for (int i = 0; i < tiesList.Count; i++)
            {
                if (i != 0)
                {
                    tieMsg += "、";
                }
                sTiesType tiesData = Singleton<GData>.Inst.GetTiesData(tiesList[i]);
                tieMsg += GText.Get(tiesData.Name);
            }
            if (GFunction.CheckIsPlayer(warID))
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, string.Format(GText.Get(65999), Singleton<GPlayerData>.Inst.Name, tieMsg));
            }
            else
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bottom, string.Format(GText.Get(65999), GText.Get(manData.Name), tieMsg));
            }
        }
    }

    /// <summary>
    /// One queued change: its text and colour.
    /// </summary>
    public struct EquipShowUint
    {
        public string Str;
        public Color Color;
    }

    /// <summary>
    /// Reused by EquipChangeShow, which clears it at the start of each call.
    /// </summary>
    public List<EquipShowUint> mEquipShowList = new List<EquipShowUint>();

    /// <summary>
    /// Skips a zero change. A rise gets an explicit plus sign, while a drop keeps the minus of the
    /// number itself: 8 gives label+8 and -3 gives label-3, each in its own colour.
    /// </summary>
    private void SetEquipShowStr(byte effectNum, int val)
    {
        if (val != 0)
        {
            EquipShowUint temp;
            temp = new EquipShowUint();
            Color tempColor;
            if (val > 0)
            {
                temp.Str = GFunction.ItemEffect(effectNum) + "+" + val.ToString();
                tempColor = GColor.Game_Color_62;
            }
            else
            {
                temp.Str = GFunction.ItemEffect(effectNum) + "" + val.ToString();
                tempColor = GColor.Game_Color_33;
            }
            temp.Color = tempColor;
            mEquipShowList.Add(temp);
        }
    }
    #endregion

    /// <summary>
    /// On show the scroll list is set up once, the loop goes to End so the next Update clears local
    /// steps, the shown warrior comes from WarriorSys, mUpdateRightFlag is set to -1 so
    /// SetRightData always rebuilds, and the list is expanded to the warrior count and moved to
    /// that warrior. Page 0 is set before the right side is drawn. On hide every render texture
    /// model is hidden.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            if (mIsShow)
            {
                mScrollSys.Init();
                mIsShow = false;
            }
            mState = CountState.End;
            mFakeSkillCount = 0;
            //滾動初始化
            TextureManager.Load("T_002", mLight, true, null);
            SetNowManIdx(Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx());
            mUpdateRightFlag = -1;
            mScrollSys.CommonExpand(Singleton<WarriorSys>.Inst.GetWarriorDataCount());
            mScrollSys.MoveToSomeOneForOneUnit(Singleton<WarriorSys>.Inst.GetIdxByWarIdx(mNowManIdx));
            mScrollSys.RefreshData();
            mNowPage = 0;                           //對於方向鈕特別換消失可能造成BUG
            mTagGroup.OnTabBtnClickEvent(0, false);

            SetRightData();
            ResetValuePanelPos();
            UpdateTexture();
            UpdateWarriorTalk();
        }
        else
        {
            RenderTextureManager.HideAll();
        }
    }
    /// <summary>
    /// Opens on a given page and warrior: pageAy[0] is the page and pageAy[1] the warrior index, so
    /// the array needs two entries. A warrior with ID 0 ends the method after the one-time scroll
    /// setup; otherwise the warrior list is rebuilt, the warrior becomes the current role and its
    /// voice plays before the same setup as the other overload, keeping page pageAy[0].
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        byte page = (byte)pageAy[0];
        byte heroC = (byte)pageAy[1]; //召喚英雄專用
        if (mIsShow)
        {
            mScrollSys.Init();
            mIsShow = false;
        }

        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(heroC);
        if (man.ID == 0)
        {
            return;
        }
        Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal, false);
        Singleton<WarriorSys>.Inst.SetNowRoleIdx(heroC);


        //播放武將聲音
        MonoSingleton<MultimediaSys>.Inst.PlayWarriorTalking(man.ID, 0);


        mState = CountState.End;
        mFakeSkillCount = 0;
        //滾動初始化
        TextureManager.Load("T_002", mLight, true, null);
        SetNowManIdx(Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx());
        mUpdateRightFlag = -1;
        mScrollSys.CommonExpand(Singleton<WarriorSys>.Inst.GetWarriorDataCount());
        mScrollSys.MoveToSomeOneForOneUnit(Singleton<WarriorSys>.Inst.GetIdxByWarIdx(mNowManIdx));
        mScrollSys.RefreshData();
        mNowPage = page;                             //對於方向鈕特別換消失可能造成BUG
        mTagGroup.OnTabBtnClickEvent(0, false);

        SetRightData();
        ResetValuePanelPos();
        UpdateTexture();
        UpdateWarriorTalk();
    }

    /// <summary>
    /// Plays a random line for the warrior's first evolution module, whatever its current stage.
    /// </summary>
    private void UpdateWarriorTalk()
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(mNowManIdx);
        sWarriorType manData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        sSimpleAppearanceData appData = Singleton<GData>.Inst.GetSimpleAppearanceData(manData.EvoModule[0]);
        MonoSingleton<MultimediaSys>.Inst.PlayRandTalking(appData);
    }

    private void UpdateTexture()
    {
        TextureManager.Load("T_002", mLightImage, true, null);
    }

    private void ResetValuePanelPos()
    {
        TransformUtil.SetLocalPositionY(mValuePanel.transform, mValuePanelPosY);
    }

    #region 人物左右切換
    /// <summary>
    /// Overlays pending wear changes from BagSys onto mManTemp.ItemAy, after pointing
    /// BagSys.WarriorIdx at the shown warrior. Entries with warrior 255 and no removals are
    /// skipped; entries worn by the shown warrior write their item into their own slot.
    /// </summary>
    private void UpdateEquipTemp()
    {
        Singleton<BagSys>.Inst.WarriorIdx = mNowManIdx;

        BagSys.sWarriorEquip[] equip = Singleton<BagSys>.Inst.WarriorEquipAy;

        for (int i = 0; i < equip.Length; i++)
        {
            if (equip[i].NowWear.WarriorIdx == 255 && equip[i].RemoveData.Count == 0)
            {
                continue;
            }
            if (equip[i].NowWear.WarriorIdx == mNowManIdx)
            {
                mManTemp.ItemAy[equip[i].NowWear.EquipIdx] = equip[i].NowWear.ItemRealIdx;
            }
        }
    }

    /// <summary>
    /// Moves the scroll list one warrior on, staying below the warrior count; DoClickMoveToLast
    /// below does the same backward and stops at 0.
    /// </summary>
    public void DoClickMoveToNext()
    {
        int nowIdx = Singleton<WarriorSys>.Inst.GetIdxByWarIdx(mNowManIdx);
        if (nowIdx + 1 < Singleton<WarriorSys>.Inst.GetWarriorDataCount())
        {
            mScrollSys.MoveToSomeOneForOneUnit(nowIdx + 1);
            mScrollSys.RefreshData();
        }
    }

    public void DoClickMoveToLast()
    {
        int nowIdx = Singleton<WarriorSys>.Inst.GetIdxByWarIdx(mNowManIdx);
        if (nowIdx - 1 >= 0)
        {
            mScrollSys.MoveToSomeOneForOneUnit(nowIdx - 1);
            mScrollSys.RefreshData();
        }
    }

    #endregion


    /// <summary>
    /// One stat row: its label and its value.
    /// </summary>
    [Serializable]
    public struct ValueText
    {
        public Text Attr;
        public Text Value;
    }
    /// <summary>
    /// Widgets for one tie row on the ties page.
    /// </summary>
    [Serializable]
    public struct TiesText
    {
        public Text Name;
        public Text Info;
        public Text AddInfo;

        public Image NameBack;
        public Image ColorBack;
    }




}
