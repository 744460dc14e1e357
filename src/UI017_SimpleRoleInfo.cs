/*
 * A Unity UI panel that shows one warrior in one of two modes. In Simple mode it builds a level-1
 * preview from the warrior id that WarriorSys supplies; in Detail mode it shows a saved warrior's
 * precomputed stats, equipment and ties, also taken from WarriorSys. OnShow(Int32[]) picks the
 * mode, resets to page 0, loads the data, starts the 3D model coroutine, then refreshes the page
 * and plays a voice line. The page buttons set mNowPage, and UpdatePage then refreshes only the
 * visible page. GetManID, GetSkillID and GetSkillLv choose between the Simple and Detail sources,
 * so the rest of the code reads one value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class UI017_SimpleRoleInfo : BaseUGUI
{
    //模型
    public Transform mShowModel;

    //透视图
    public RawImage mRawImage;

    //--------INFO--------//
    public Text mName;
    public Text mLv;
    public Text mNation;
    public Text mChar;
    public Image mLvRankIcon;
    public Text mLife;
    public Text mBattlePoint;
    public Image mJobIcon;
    public Text mIsRandSkillTxt;

    //皮肤&评论
    public GameObject mInfoPageObj;

    //装备
    public GameObject mEquipPageObj;

    //羁绊
    public GameObject mTiesPageObj;

    //头部资料框架
    public GameObject mInfoAttrObj;

    //头部框
    public GameObject mInfoTopObj;

    //进阶技能
    public Image mExSkillIcon;
    public Image mExSkill2Icon;

    //星级
    public Image mStarIcon;

    //技能
    [SerializeField]
    public SkillIcon[] mSkillIcon;


    //装备
    [SerializeField]
    public AptIcon[] mEquipIcon;

    //数值
    [SerializeField]
    public Text[] mValueTextAy;

    //羁绊资料
    [SerializeField]
    public TiesText[] mTiesInfoText;

    //羁绊资料框架
    public GameObject mTiesInfoObj;

    //按钮
    [SerializeField]
    public Button[] mPageBtn;

    //页籤標籤
    public MultiGroupManager mPageManager;

    //武將
    private UInt16 mWarID;
    /// <summary>
    /// Only Detail mode fills mMan and mManTemp, through GetSimpleDetailData in OnShow; mManTemp
    /// carries the battle stats, the ties flags and the items that the ties text uses.
    /// </summary>
    private sSaveMan mMan;
    private sManTemp mManTemp;
    /// <summary>
    /// Only Detail mode fills this array; UpdatePageBtn shows the third tab button only in Detail
    /// mode.
    /// </summary>
    private sSaveItem[] mEquipAy;

    //頁數
    private byte mNowPage;
    /// <summary>
    /// Set from the first element of the array passed to OnShow(Int32[]); it decides which source
    /// every getter reads.
    /// </summary>
    private UIState mNowState;

    public enum UIState
    {
        Simple,
        Detail
    }

    /// <summary>
    /// Icon shows the item picture or an empty-slot picture; Apt shows the color-level frame, or
    /// "bk044" when the slot is empty.
    /// </summary>
    [Serializable]
    public struct AptIcon
    {
        public Image Icon;
        public Image Apt;
    }

    /// <summary>
    /// SpSkillObj is active only when WarriorSys.CheckSpSkill accepts the slot's skill.
    /// </summary>
    [Serializable]
    public struct SkillIcon
    {
        public Image Icon;
        public GameObject SpSkillObj;
    }

    /// <summary>
    /// NameBack turns green or gray with the tie's open state; ColorBack is shown only for open
    /// ties.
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

    //AssetBundle資源名稱
    public override string ResName
    {
        get { return "UI017"; }
    }

    /// <summary>
    ///更新頁籤標籤
    /// </summary>
    private void UpdatePageBtn()
    {
        mPageManager.OnTabBtnClickEvent(mNowPage);

        // The third page button is visible only in Detail mode, because only that mode loads
        // mEquipAy.
        mPageBtn[2].gameObject.SetActive(mNowState == UIState.Detail);
    }

    /// <summary>
    /// 取得ManID
    /// </summary>
    private UInt16 GetManID()
    {
        // Stays 0 only if mNowState is neither Simple nor Detail.
        UInt16 _id = 0;

        switch (mNowState)
        {
            case UIState.Simple:
                _id = mWarID;
                break;
            case UIState.Detail:
                _id = mMan.ID;
                break;
        }

        return _id;
    }

    /// <summary>
    /// 取得技能ID
    /// </summary>
    private UInt16 GetSkillID(int idx, sWarriorType war)
    {
        UInt16 _id = 0;

        // The three regular slots map differently per mode. Simple reads element [2] of
        // SkillAy_1/2/3 from the static warrior data; Detail reads saved entry idx+2. For idx 1,
        // Simple gives SkillAy_2[2] and Detail gives mMan.SkillAy[3]. In Simple mode any idx
        // outside 0–2 returns 0.
        switch (mNowState)
        {
            case UIState.Simple:
                switch (idx)
                {
                    case 0://強化主動技能
                        _id = war.SkillAy_1[2];
                        break;
                    case 1:
                        _id = war.SkillAy_2[2];
                        break;
                    case 2:
                        _id = war.SkillAy_3[2];
                        break;
                }
                break;
            case UIState.Detail:
                _id = mMan.SkillAy[idx + 2].Id;
                break;
        }

        return _id;
    }
    private UInt16 GetSkillLv(int idx)
    {
        UInt16 _lv = 0;

        switch (mNowState)
        {
            case UIState.Simple:
                // The Simple preview is always level 1, matching the level-1 warrior built in
                // UpdateInfo.
                _lv = 1;
                break;
            case UIState.Detail:
                // Like GetSkillID, the level here is read at idx with the +2 offset, so for idx 0
                // it comes from SkillAy[2], the same entry as the id.
                _lv = mMan.SkillAy[idx + 2].Lv;
                break;
        }

        return _lv;
    }

    /// <summary>
    /// 更新資訊
    /// </summary>
    private void UpdateInfo()
    {
        //資訊頁
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(GetManID());

        mName.text = GText.Get(war.Name);
        mName.color  = GFunction.GetWarColorLv(war.Rarity);
        mLife.text = GText.Get(war.Biography);
        mNation.text = GFunction.GetTwoNationStr(war.Nation);
        mChar.text = GFunction.GetArmsStr(war.Arms);
        mJobIcon.sprite = GFunction.GetJobIcon(war.Job);
        mLvRankIcon.sprite = GFunction.GetLvRankIcon(war.Rank);

        // These start empty; in Simple mode extem collects the computed values, and in Detail mode
        // manTemp only receives a copy of mManTemp.
        sExManTemp extem = new sExManTemp();
        sManTemp manTemp = new sManTemp();
        sAddTemp addTemp = new sAddTemp();

        switch (mNowState)
        {
            case UIState.Simple:
                // Builds a temporary saved warrior at level 1 with Rank = Rarity + 1, then runs
                // the four GCalculate steps in order, passing extem by ref through each. For
                // rarity 2 the rank and the star icon are both 3.
                sSaveMan man = new sSaveMan();

                man.ID = mWarID;
                man.Level.Lv = 1;
                man.Rank = (byte)(war.Rarity + 1);

                GCalculate.CountAttrValue(man, ref extem);
                GCalculate.CountTotalBaseValue(ref extem, addTemp, man);
                GCalculate.CountManAddTemp(man, ref extem, addTemp, new sCountInfo(true), new sEquipSpValue());
                GCalculate.CountBattlePoint(ref extem, new sCountInfo(true));

                //數值
                mLv.text = string.Format(GText.Get(20008), man.Level.Lv);
                mStarIcon.sprite = GFunction.GetRankStarIcon((byte)(war.Rarity + 1));

                // The six value slots hold HP, attack, magic attack, heal, defense and speed, in
                // that order; the Detail branch fills them the same way.
                mValueTextAy[0].text = extem.BatAttr.Hp.ToString();
                mValueTextAy[1].text = extem.BatAttr.Attack.ToString();
                mValueTextAy[2].text = extem.BatAttr.MagicAtk.ToString();
                mValueTextAy[3].text = extem.BatAttr.Heal.ToString();
                mValueTextAy[4].text = extem.BatAttr.Defense.ToString();
                mValueTextAy[5].text = extem.BatAttr.Speed.ToString();

                //戰力
                mBattlePoint.text = string.Format(GText.Get(20007), extem.BattlePoint);
                break;
            case UIState.Detail:
                // Detail mode shows the stats already computed in mManTemp and does not recompute
                // them.
                manTemp = mManTemp;

                //數值
                mLv.text = string.Format(GText.Get(20008), mMan.Level.Lv);
                mStarIcon.sprite = GFunction.GetRankStarIcon(mMan.Rank);

                mValueTextAy[0].text = manTemp.BatAttr.Hp.ToString();
                mValueTextAy[1].text = manTemp.BatAttr.Attack.ToString();
                mValueTextAy[2].text = manTemp.BatAttr.MagicAtk.ToString();
                mValueTextAy[3].text = manTemp.BatAttr.Heal.ToString();
                mValueTextAy[4].text = manTemp.BatAttr.Defense.ToString();
                mValueTextAy[5].text = manTemp.BatAttr.Speed.ToString();

                //戰力
                mBattlePoint.text = string.Format(GText.Get(20007), manTemp.BattlePoint);
                break;
        }

        //技能
        if (war.SkillAy != null)
        {
            // Entries 0 and 1 of the warrior's SkillAy feed the two advanced-skill icons. A lookup
            // that returns ID 0 shows the placeholder "bk_035".
            sSkillType skill = Singleton<GData>.Inst.GetSkillData(war.SkillAy[0]);

            //進階技能icon
            if (skill.ID != 0)
            {
                mExSkillIcon.sprite = GFunction.GetSkillIcon(skill.Icon);
            }
            else
            {
                mExSkillIcon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk_035");
            }

            skill = Singleton<GData>.Inst.GetSkillData(war.SkillAy[1]);

            if (skill.ID != 0)
            {
                mExSkill2Icon.sprite = GFunction.GetSkillIcon(skill.Icon);
            }
            else
            {
                mExSkill2Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk_035");
            }

            // For the three regular slots, an id of 0 shows the placeholder and hides the
            // special-skill marker.
            for (int i = 0; i < 3; i++)
            {
                UInt16 id = GetSkillID(i, war);

                if (id > 0)
                {
                    skill = Singleton<GData>.Inst.GetSkillData(id);
                    mSkillIcon[i].Icon.sprite = GFunction.GetSkillIcon(skill.Icon);
                    mSkillIcon[i].SpSkillObj.SetActive(Singleton<WarriorSys>.Inst.CheckSpSkill(skill));
                }
                else
                {
                    mSkillIcon[i].Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk_035");
                    mSkillIcon[i].SpSkillObj.SetActive(false);
                }
            }
        }

        // The voice line always uses the base appearance EvoModule[0], whatever the evolution
        // level; UpdateWarriorTalk uses the same lookup.
        sSimpleAppearanceData appearanceData = Singleton<GData>.Inst.GetSimpleAppearanceData(war.EvoModule[0]);

        MonoSingleton<MultimediaSys>.Inst.PlayRandTalking(appearanceData);

        //招募提示
        if (Singleton<WarriorSys>.Inst.mNotMoneyOpen) 
        {
            mIsRandSkillTxt.text = GText.Get(69874);
        }
        else 
        {
            mIsRandSkillTxt.text = GText.Get(20225);
        }
    }

    /// <summary>
    ///更新裝備
    /// </summary>
    private void UpdateEquip()
    {
        //裝備頁
        for (int i = 0; i < mEquipAy.Length; i++)
        {
            //頁面處理
            if (mEquipAy[i].ID == 0)//空
            {
                // Slot numbers passed to GetEquipKind are 1-based (i + 1). An empty slot's icon is
                // sized to 40x47, while a filled slot gets 65x65.
                byte kind = GFunction.GetEquipKind(i + 1);
                mEquipIcon[i].Icon.sprite = GFunction.GetEquipNullIcon(kind);
                mEquipIcon[i].Apt.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk044");

                mEquipIcon[i].Icon.rectTransform.sizeDelta = new Vector2(40, 47);
            }
            else
            {
                sItemType item = Singleton<GData>.Inst.GetItemType(mEquipAy[i].ID);
                // PicNo is padded to five digits, so PicNo 123 gives the sprite name "Item_00123".
                mEquipIcon[i].Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("Item_{0}", item.PicNo.ToString("00000")));
                mEquipIcon[i].Apt.sprite = GFunction.GetColorLvIcon(item.ColorLv);

                //有裝備時,要把另一個圖片大小設大
                mEquipIcon[i].Icon.rectTransform.sizeDelta = new Vector2(65, 65);
            }
        }
    }

    /// <summary>
    /// Each row's open state comes from bit i + 1 of mManTemp.Ties. A row is blanked when the
    /// warrior's Ties[i] is 0 or when the lookup returns ID 0. Colors are set before the content
    /// check, so blank rows still get colored.
    /// </summary>
    private void UpdateTiesData()
    {
        UInt16 warID = GetManID();
        sWarriorType warType = Singleton<GData>.Inst.GetWarriorData(warID);  

        bool isOpen = false;

        //羈絆頁
        for (int i = 0; i < mTiesInfoText.Length; i++)
        {
            //文字設置
            isOpen = GUtil.GetFlag(mManTemp.Ties, i + 1);

            SetTiesTexColor(i, isOpen);

            //頁面處理
            if (warType.Ties[i] == 0)
            {
                //無羈絆資料
                SetNullTiesData(i);
            }
            else
            {
                sTiesType ties = Singleton<GData>.Inst.GetTiesData(warType.Ties[i]);

                if (ties.ID == 0)
                {
                    SetNullTiesData(i);
                }
                else
                {
                    mTiesInfoText[i].Name.text = GText.Get(ties.Name);
                    mTiesInfoText[i].Info.text = Singleton<TiesSys>.Inst.GetTiesInfoStr(ties.ID, warID, mManTemp.ItemAy, isOpen);
                    mTiesInfoText[i].ColorBack.gameObject.SetActive(isOpen);
                    mTiesInfoText[i].AddInfo.text = Singleton<TiesSys>.Inst.GetTiesAddInfoStr(ties.ID);
                }
            }
        }
    }

    /// <summary>
    /// The name is Game_Color_21 when open and gray when not; the info text is always Game_Color_1.
    /// The green and gray values are shared from UI015_RoleInfo.
    /// </summary>
    private void SetTiesTexColor(int idx, bool isOpen)
    {
        mTiesInfoText[idx].Name.color = isOpen ? GColor.Game_Color_21 : UI015_RoleInfo.TIES_GRAY;
        mTiesInfoText[idx].Info.color = GColor.Game_Color_1;
        mTiesInfoText[idx].NameBack.color = isOpen ? UI015_RoleInfo.TIES_GREEN : UI015_RoleInfo.TIES_GRAY;
    }

    /// <summary>
    /// Clears only the three texts; colors and the ColorBack object are left as they were.
    /// </summary>
    private void SetNullTiesData(int idx)
    {
        mTiesInfoText[idx].Name.text = string.Empty;
        mTiesInfoText[idx].Info.text = string.Empty;
        mTiesInfoText[idx].AddInfo.text = string.Empty;
    }
    /// <summary>
    /// 更新畫面
    /// </summary>
    private void UpdatePage()
    {
        //更新按鈕
        UpdatePageBtn();

        //更新畫面
        mInfoPageObj.SetActive(mNowPage == 0);
        // mInfoAttrObj is hidden only on the ties page.
        mTiesPageObj.SetActive(mNowPage == 1);
        mEquipPageObj.SetActive(mNowPage == 2);
        mInfoAttrObj.SetActive(mNowPage != 1);

        // Only the visible page is rebuilt, so each tab switch recomputes that page's content.
        if (mNowPage == 0)
        {
            UpdateInfo();
        }
        else if (mNowPage == 1)
        {
            UpdateTiesData();
        }
        else if (mNowPage == 2)
        {
            UpdateEquip();
        }
    }
    /// <summary>
    /// 顯示3D模型
    /// </summary>
    private IEnumerator ShowModel(Int32 index)
    {
        // Simple mode uses evolution index 0. Detail mode uses EvoLevel.Lv - 1 as the index into
        // EvoModule, so Lv 2 gives EvoModule[1]; it stops early if no saved warrior is loaded.
        UInt16 warID = 0;
        Byte evoLv = 0;
        switch (mNowState)
        {
            case UIState.Simple:
                warID = mWarID;
                evoLv = 0;
                break;
            case UIState.Detail:
                if (mMan.ID == 0)
                {
                    yield break;
                }
                warID = mMan.ID;
                evoLv = (byte)(mMan.EvoLevel.Lv - 1);
                break;

        }
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(warID);
        UInt16 ID = war.EvoModule[evoLv];

        //非空武將
        Appearance apperance;
        // A non-zero module id builds the appearance from the warrior data; id 0 falls back to an
        // appearance from the warrior's gender with ECareer 1.
        if (ID != 0)
        {
            apperance = new Appearance((UInt32)ID, war, evoLv);
        }
        //空武將
        else
        {
            apperance = new Appearance(0, (EGender)war.Sex, (ECareer)1);
        }

        // Waits until the model has rendered into slot index before playing an attack; PlayAttack
        // targets slot 7, the index OnShow passes.
        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(index, mShowModel, apperance)).coroutine;
        PlayAttack();
    }

    //BUTTON====================================================================
    /// <summary>
    /// 點擊關閉
    /// </summary>
    public void CloseUI()
    {
        // OpenKind 0 closes panel 17 and runs WarriorSys's callback; any other value returns to
        // the previous page.
        if (Singleton<WarriorSys>.Inst.OpenKind == 0)
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(17);
            Singleton<WarriorSys>.Inst.SimRoleUICallBack();
        }
        else
        {
            MonoSingleton<UGUIManager>.Inst.LastPage();
        }
    }

    /// <summary>
    /// 點擊頁面
    /// </summary>
    public void ClickPage(GameObject obj)
    {
        // An unrecognized button name keeps the current page but still refreshes it.
        switch (obj.name)
        {
            case "B01":
                mNowPage = 0;
                break;

            case "B02":
                mNowPage = 1;
                break;

            case "B03":
                mNowPage = 2;
                break;
        }
        UpdatePage();
    }

    /// <summary>
    /// 點擊技能圖示
    /// </summary>
    public void ClickSkillIcon(GameObject obj)
    {
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(GetManID());

        Int32 index = 0;
        UInt16 lv = 0;
        // S07 and S08 open the two advanced skills at level 1, and S09–S11 open regular slots 0–2.
        // Any other name sends index 0 and level 0.
        switch (obj.name)
        {
            case "S07"://強化
                index = war.SkillAy[0]; 
                lv = 1;
                break;
            case "S08"://強化
                index = war.SkillAy[1]; 
                lv = 1;
                break;
                
            case "S09":
                 index = GetSkillID(0, war); 
                 lv = GetSkillLv(0);
                break;
            case "S10":
                 index = GetSkillID(1, war); 
                 lv = GetSkillLv(1);
                break;
            case "S11":
                 index = GetSkillID(2, war); 
                 lv = GetSkillLv(2);
                break;
        }
        Singleton<WarriorSys>.Inst.ShowSkillHint(0, index, lv);
    }

    /// <summary>
    /// 點擊裝備圖示
    /// </summary>
    public void CilckEquipIcon(GameObject obj)
    {
        Byte index = 0;
        // S01–S10 map to equipment slots 0–9; any other name falls back to slot 0.
        switch (obj.name)
        {
            case "S01": index = 0; break;
            case "S02": index = 1; break;
            case "S03": index = 2; break;
            case "S04": index = 3; break;
            case "S05": index = 4; break;
            case "S06": index = 5; break;
            case "S07": index = 6; break;
            case "S08": index = 7; break;
            case "S09": index = 8; break;
            case "S10": index = 9; break;
        }

        sSaveItem item = mEquipAy[index];
        //空的
        if (item.ID == 0)
        {
            return;
        }
        GFunction.ItemHint(item);
    }

    /// <summary>
    /// A click on the model plays a random attack and a new voice line.
    /// </summary>
    public void DoClickModel()
    {
        PlayAttack();
        UpdateWarriorTalk();
    }

    private void PlayAttack()
    {
        // The int overload's upper bound is exclusive, so idx is 0, 1 or 2, one per attack
        // animation on render slot 7.
        int idx = UnityEngine.Random.Range(0, 3);
        switch (idx)
        {
            case 0: RenderTextureManager.PlayAni(7, EPlayAniType.Attack1); break;
            case 1: RenderTextureManager.PlayAni(7, EPlayAniType.Attack2); break;
            case 2: RenderTextureManager.PlayAni(7, EPlayAniType.Attack3); break;
        }
    }

    /// <summary>
    /// 顯示
    /// </summary>
    protected override void OnShow(Boolean isShow)
    {
        // Showing the panel again reloads the background and voice but keeps the loaded data.
        if (isShow)
        {
            TextureManager.Load("T_002", mRawImage, true);
            UpdateWarriorTalk();
        }
    }

    /// <summary>
    /// 顯示
    /// </summary>
    protected override void OnShow(Int32[] pageAy)
    {
        // The first element picks the mode, and the page is always reset to the info page.
        mNowState = EnumUtil.ToEnum<UIState>(pageAy[0]);
        mNowPage = 0;

        //設置背景
        TextureManager.Load("T_002", mRawImage, true);

        switch (mNowState)
        {
            case UIState.Simple:
                // Simple mode discards an mManTemp left from an earlier Detail view, so the ties
                // page, which reads mManTemp, does not show that warrior's flags.
                if (mManTemp.BattlePoint > 0)
                {
                    mManTemp = new sManTemp();
                }

                //武將
                mWarID = Singleton<WarriorSys>.Inst.GetSimpleWarID();
                break;
            case UIState.Detail:
                Singleton<WarriorSys>.Inst.GetSimpleDetailData(ref mMan, ref mManTemp, ref mEquipAy);
                break;
        }

        // The model coroutine is started without waiting, so UpdatePage runs while the model is
        // still loading.
        CoroutineMgr.StartCoroutineEx(ShowModel(7));
        UpdatePage();
        UpdateWarriorTalk();
    }

    /// <summary>
    /// Uses the base appearance EvoModule[0] of the warrior that GetManID picks for the current
    /// mode.
    /// </summary>
    private void UpdateWarriorTalk()
    {
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(GetManID());
        sSimpleAppearanceData appearanceData = Singleton<GData>.Inst.GetSimpleAppearanceData(war.EvoModule[0]);
        MonoSingleton<MultimediaSys>.Inst.PlayRandTalking(appearanceData);
    }
}
