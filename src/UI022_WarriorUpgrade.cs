// UI022，升星突破
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

/// <summary>
/// 改寫統一排序後之函式請記得 <see cref="UI010_BaseActor:sort"/> 裡的判斷方式
/// </summary>
public class UI022_WarriorUpgrade : BaseUGUI
{
    /// <summary>
    /// Fixed resource key that this window's base class override returns.
    /// </summary>
    public override string ResName { get { return "UI022"; } }

    #region 內部結構宣告

    /// <summary>
    /// 界面內容的種類
    /// </summary>
    public enum eUIType
    {
        /// <summary>
        /// The numeric order of these values matters. OnShow converts pageAy[0] into this enum, so
        /// 0 opens the level-up page, 1 the office page and 2 the star page. SetUIGroup also uses
        /// the integer value as an index into SuccessG.
        /// </summary>
        Updategrade,
        Office,
        Star,
    }

    /// <summary>
    /// One of the four requirement slots in mItemObj. The office and star pages both fill these
    /// slots, with either a required item or a warrior chosen as material.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 物品集合
    /// </summary>
    public struct ItemObj
    {
        public Image img;//底框
        public Image itemImg;//icon
        public Image SelectImg;//未選擇狀態用Icon
        public Text Num;//數量
        public Text Name;//名稱

        /// <summary>
        /// 升星用物品表
        /// </summary>
        public GameObject mDot;
        /// <summary>
        /// Star-page only: when a slot holds a chosen warrior, this shows that warrior's rank
        /// sprite ("bk25" plus the rank). Every refresh of either page disables it first.
        /// </summary>
        public Image StarImg;
    }

    /// <summary>
    /// Pairs an attribute label with its number. The shared left column writes both fields. The
    /// sub-pages write only Value.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 右側數值集合
    /// </summary>
    public struct ValueText
    {
        public Text Value;
        public Text Attr;
    }

    /// <summary>
    /// 各界面共用的操作
    /// </summary>
    public interface IMain
    {
        /// <summary>
        /// OnShow stores one implementation in SwitchUI. The outer class then forwards Update to
        /// UpdateFx, close_UI to CloseUI, Last_UI to LastUI and onChage to OnCange. InitData runs
        /// once per OnShow and before restWarriorList, so its auto-selection is already stored when
        /// the list is rebuilt.
        /// </summary>
        void LastUI();
        void CloseUI();
        void InitData();
        void OnCange();
        void UpdateFx();
    }

    /// <summary>
    /// 成功頁關閉
    /// </summary>
    public interface IPnlGet
    {
        /// <summary>
        /// Implemented by the office and star pages, which both open the shared SuccessPage after a
        /// successful request.
        /// </summary>
        void CloseSuccess();
    }

    #endregion

    #region 宣告

    /// <summary>
    /// Set only in OnShow. UIState exposes it read-only.
    /// </summary>
    private eUIType eUI;

    /// <summary>
    /// Infinite scroll list of warriors. NowItemNo() gives the item number under the highlight.
    /// WarriorSys.GetWarriorDataIdx maps that number to a warrior slot, and the number modulo 3
    /// picks one of the three model slots.
    /// </summary>
    [SerializeField]//宣告無限滾輪
    public InfiniteScrollSys mScrollSys;

    public GameObject mPropPage = null; //兩界面共用資訊
    public GameObject ItemGroup = null; //兩界面共用物品
    public GameObject mSlider01 = null; //兩界面共用拉霸

    public GameObject SuccessPage = null;//兩界面共用窗口
    public GameObject[] SuccessG;

    public Text PnlGetText = null;
    public Text mNameText = null;
    public Text mLevelText = null;

    public ValueText[] mLValueTextAy = null; //右側階數

    /// <summary>
    /// Written by both ClickSelectBtn methods just before the warrior picker page 16 is opened.
    /// </summary>
    byte mLastSelectManIdx;//上一個選擇的武將ID
    /// <summary>
    /// Three render anchors reused in rotation. ShowModel picks the anchor by item number modulo 3.
    /// SetData fills any empty entry from a scroll unit's Position.
    /// </summary>
    public Transform[] mModelPoint = new Transform[3];
    public RawImage[] P_T01 = new RawImage[2];

    /// <summary>
    /// Item number whose data the page currently shows. -1 means nothing is shown yet, so the next
    /// onChage treats the current item as new. onChangeLeft and onChangeRight step one item either
    /// way from this value.
    /// </summary>
    private int mUpdateRightFlag;
    /// <summary>
    /// Set to true by a sub-page's ClickSelectBtn before it opens the warrior picker. On return,
    /// that page's InitData sees the flag, clears it, and skips ClearSelectManIdx and
    /// MoveToCanUpWarrior, so the chosen material warriors survive the round trip.
    /// </summary>
    private bool isUI016CallBack = false;
    /// <summary>
    /// Voice clip id stored by PlayWarriorSound. Page switches, left/right moves, closing and going
    /// back all mute this id.
    /// </summary>
    private ushort LastSoundIndex;
    /// <summary>
    /// Player-data slot of the selected warrior. onChage, restWarriorList and MoveToCanUpWarrior
    /// (through WarriorSys) keep it in step with the scroll highlight.
    /// </summary>
    public byte mNowManIdx;
    /// <summary>
    /// Four requirement slots shared by the office and star pages. Their RefreshUI/RefeashUI loops
    /// index 0 to 3, so the inspector array needs four entries.
    /// </summary>
    [SerializeField]
    private ItemObj[] mItemObj = new ItemObj[4];

    [SerializeField]
    public UI022_WarriorUpgrade.WarriorUpgradeUI mWarriorUpgradeUI;
    [SerializeField]
    public UI022_WarriorUpgrade.WarriorOffice mWarriorOffice;
    [SerializeField]
    public UI022_WarriorUpgrade.WarriorStarUI mWarriorStarUI;
    /// <summary>
    /// The page that currently receives forwarded calls. It is chosen in OnShow from eUI.
    /// </summary>
    public UI022_WarriorUpgrade.IMain SwitchUI;
    #endregion

    public eUIType UIState
    {
        get { return eUI; }
    }

    #region Unity

    /// <summary>
    /// Written by ShowModel with the byte index of the warrior last displayed. The 999 start value
    /// cannot be a byte index.
    /// </summary>
    private UInt16 lastApperancIdx = 999;
    private Appearance mNowApperance;
    private bool isMain = false;

    public GameObject[] mEffectObj;

    /// <summary>
    /// Runs every frame and forwards to the active page. Only the level-up page does work in
    /// UpdateFx; the office and star versions are empty.
    /// </summary>
    void Update()
    {
        if (SwitchUI != null)
        {
            SwitchUI.UpdateFx();
        }
    }

    /// <summary>
    /// When the window hides, the cached appearance is dropped and every render-texture model is
    /// hidden, so no model stays on screen.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (!isShow)
        {
            mNowApperance = null;
            RenderTextureManager.HideAll();
        }
    }

    #endregion

    #region 作業
    /// <summary>
    /// Handles of the two success-page effects. Open_Success or OpenSuccess stores them, and
    /// CloseSuccess returns both to EffectSys.
    /// </summary>
    EffectData[] mhEffect = new EffectData[2];
    /// <summary>
    /// Show時的起始值 第一個值是界面種類 第二個值決定是否移到可升級的戰鬥武將
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        // pageAy[0] selects the page and pageAy[1] is converted to isMain, so any nonzero value
        // turns on the auto-jump in MoveToCanUpWarrior. Resetting mUpdateRightFlag first makes the
        // onChage at the end of restWarriorList run a full refresh.
        mUpdateRightFlag = -1;
        TextureManager.Load("T_002", P_T01[0]);
        TextureManager.Load("T_002", P_T01[1]);

        eUI = EnumUtil.ToEnum<eUIType>(pageAy[0]);

        SetUIGroup(eUI);
        isMain = Convert.ToBoolean(pageAy[1]);
        
        switch (eUI)
        {
            case eUIType.Updategrade:
                SwitchUI = mWarriorUpgradeUI;
                break;
            case eUIType.Office:
                SwitchUI = mWarriorOffice;
                break;
            case eUIType.Star:
                SwitchUI = mWarriorStarUI;
                break;
        }
        // Init must come before InitData, because InitData may call MoveToCanUpWarrior, which
        // scrolls this list.
        mScrollSys.Init();
        mNowManIdx = Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx();
        // InitData may move the current role in WarriorSys to an upgradable warrior.
        // restWarriorList, which runs next, reads that index again, so the auto-selected warrior
        // becomes the highlighted one.
        SwitchUI.InitData();
        restWarriorList();
        SuccessPage.SetActive(false);
    }

    /// <summary>
    ///  移動Group高亮位置移到有紅點可升階升星的武將位置
    /// </summary>
    public void MoveToCanUpWarrior()
    {
        //不是戰鬥武將的話Group顯示預設為戰鬥武將位置
        if (isMain)
        {
            // Runs only when isMain is true. It walks the current team's formation and stops at
            // the first warrior that passes the check for the active page. If no warrior passes,
            // nMoveIdx stays 0 and the list scrolls to item 0.
            sBattlePosAy mTeamBattleMan = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
            byte nMoveIdx = 0;
            bool GoodFlag = false;
            for (int i = 0; i < mTeamBattleMan.batMan.Length; i++)
            {
                // A WIdx of 255 marks an empty formation slot.
                if (mTeamBattleMan.batMan[i].WIdx == 255)
                    continue;

                switch (eUI)
                {
                    case eUIType.Office:
                        if (Singleton<WarriorSys>.Inst.GetWarriorRankUpResult(mTeamBattleMan.batMan[i].WIdx, true))
                            GoodFlag = true;
                        break;
                    case eUIType.Updategrade:
                        // On the level-up page, slot 0 is skipped even when its red-dot check
                        // would pass.
                        if (mTeamBattleMan.batMan[i].WIdx != 0 && Singleton<WarriorSys>.Inst.GetWarriorLvUpDot(mTeamBattleMan.batMan[i].WIdx))
                            GoodFlag = true;
                        break;
                    case eUIType.Star:
                        if (Singleton<WarriorSys>.Inst.GetWarriorStarUpDot(mTeamBattleMan.batMan[i].WIdx))
                            GoodFlag = true;
                        break;
                }
                // GoodFlag is never cleared inside the loop. That works because the first true
                // value breaks out at once, after recording the list position and the new current
                // role.
                if (GoodFlag == true)
                {
                    nMoveIdx = (byte)Singleton<WarriorSys>.Inst.GetIdxByWarIdx(mTeamBattleMan.batMan[i].WIdx);//得到當前戰隊第一隻未升階武將 
                    Singleton<WarriorSys>.Inst.SetNowRoleIdx(mTeamBattleMan.batMan[i].WIdx);
                    break;
                }
            }
            // Scrolls whether or not a match was found. With no match this lands on item 0.
            mScrollSys.MoveToSomeOneForOneUnit(nMoveIdx);
        }
    }

    /// <summary>
    /// 決定界面
    /// </summary>
    public void SetUIGroup(eUIType TypeGroup)
    {
        // Exactly one page root is active. For example, Star turns off the level-up and office
        // roots and turns on mWarriorStarUI.mPage.
        mWarriorUpgradeUI.mPage.SetActive(TypeGroup.Equals(eUIType.Updategrade));
        mWarriorOffice.mPage.SetActive(TypeGroup.Equals(eUIType.Office));
        mWarriorStarUI.mPage.SetActive(TypeGroup.Equals(eUIType.Star));

        // Each SuccessG entry is active only when its index equals the page's enum value. Star (2)
        // shows only SuccessG[2].
        for (int i = 0; i < SuccessG.Length; i++)
        {
            int groupIdx = (int)TypeGroup;
            SuccessG[i].SetActive(groupIdx.Equals(i));
        }
    }

    /// <summary>
    /// 顯示模型
    /// </summary>
    /// <param name="Idx">武將座號</param>
    public void ShowModel(byte Idx)
    {
        // Picks a model from the evolve table at index EvoLevel-1, so EvoLevel must be at least 1.
        // A nonzero entry builds the appearance from that model. A zero entry falls back to a
        // generic appearance built from the warrior's sex and career value 1.
        var man = Singleton<GPlayerData>.Inst.GetWarrior(Idx);
        var war = Singleton<GData>.Inst.GetWarriorData(man.ID);

        UInt16 npcModel = war.EvoModule[man.EvoLevel.Lv - 1];

        Appearance app;
        if (npcModel != 0)
            app = new Appearance(npcModel, war, man.EvoLevel.Lv - 1);
        else
            app = new Appearance(0, (EGender)war.Sex, (ECareer)(byte)1);

        //因模型只有3組,取餘數來確定是第0/1/2組
        byte posId = (byte)((mScrollSys.NowItemNo()) % 3);
        // Stores the appearance and remembers which warrior is shown. The model itself loads
        // asynchronously in the coroutine below, which gets no completion callback.
        mNowApperance = app;
        lastApperancIdx = mNowManIdx;
        // The anchor slot comes from the item number, so neighbouring items use different slots.
        // For example, item 7 gives 7 % 3 = 1, so mModelPoint[1] is used.
        CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(posId, mModelPoint[posId], app, null));
    }

    /// <summary>
    /// 設置Last位置是否有Transform
    /// </summary>
    public void SetData(int count, ref RoleInfoUnit.SRoleInfoUnit unit)
    {
        if (count < 0 && count >= 255)
        {
            return;
        }

        // Items that do not map to a warrior (-1) leave the anchors untouched.
        int Idx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx((UInt16)count);

        if (Idx == -1)
        {
            return;
        }

        // Only the first unit reported for each remainder 0, 1 or 2 is kept, because an anchor
        // that is already set is never replaced here.
        int check = count % 3;
        if (mModelPoint[check] == null)
        {
            mModelPoint[check] = unit.Position;
        }
    }

    /// <summary>
    /// 檢查武將是否改變
    /// </summary>
    public void onChage()
    {
        // Refreshes only when the highlighted item differs from the one already shown. Models are
        // hidden first so the old warrior disappears before the new data is filled in.
        int nonChange = mScrollSys.NowItemNo();//取得item唯一ID
        if (nonChange != mUpdateRightFlag)
        {
            RenderTextureManager.HideAll();
            // When the item maps to no warrior, the method returns before mUpdateRightFlag is
            // updated, so the next call tries again.
            int statBuff = Singleton<WarriorSys>.Inst.GetWarriorDataIdx((byte)nonChange);
            if (statBuff < 0)
            {
                return;
            }
            mNowManIdx = (byte)statBuff;
            mUpdateRightFlag = (byte)nonChange;
            Singleton<WarriorSys>.Inst.SetNowRoleIdx(mNowManIdx);
            setData(mNowManIdx);
            SwitchUI.OnCange();
        }
    }

    //刷新武將列表
    public void restWarriorList()
    {
        //取得高亮顯示座號
        mNowManIdx = Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx();
        // Rebuilds the list length from WarriorSys, scrolls to the current warrior's position, and
        // redraws the visible units.
        mScrollSys.CommonExpand(Singleton<WarriorSys>.Inst.GetWarriorDataCount());//刷新個數
        mScrollSys.MoveToSomeOneForOneUnit(Singleton<WarriorSys>.Inst.GetIdxByWarIdx(mNowManIdx));
        mScrollSys.RefreshData();//無限捲動會刷新當前武將
        // Resetting to -1 makes the onChage below refresh even when the highlighted item number
        // did not change.
        mUpdateRightFlag = -1;
        // Fills the shared stats directly from mNowManIdx, so they are correct even if onChage
        // returns early on an unmapped item.
        setData(mNowManIdx);
        onChage();
    }

    /// <summary>
    /// 設置介面數值
    /// </summary>
    /// <param name="Idx">武將座號</param>
    public void setData(byte Idx)
    {
        // Reads the warrior's computed stats from CountManTemp and writes six label/value rows.
        // mLValueTextAy therefore needs at least six entries. Labels come from
        // GFunction.ItemEffect with fixed ids.
        var man = Singleton<GPlayerData>.Inst.GetWarrior(Idx);
        var manBuff = Singleton<GPlayerData>.Inst.CountManTemp(Idx, man);
        var war = Singleton<GData>.Inst.GetWarriorData(man.ID);

        mLValueTextAy[0].Attr.text = GFunction.ItemEffect(9u);
        mLValueTextAy[0].Value.text = manBuff.BatAttr.Hp.ToString();
        mLValueTextAy[1].Attr.text = GFunction.ItemEffect(6u);
        mLValueTextAy[1].Value.text = manBuff.BatAttr.Attack.ToString();
        mLValueTextAy[2].Attr.text = GFunction.ItemEffect(7u);
        mLValueTextAy[2].Value.text = manBuff.BatAttr.MagicAtk.ToString();
        mLValueTextAy[3].Attr.text = GFunction.ItemEffect(8u);
        mLValueTextAy[3].Value.text = manBuff.BatAttr.Heal.ToString();
        mLValueTextAy[4].Attr.text = GFunction.ItemEffect(10u);
        mLValueTextAy[4].Value.text = manBuff.BatAttr.Defense.ToString();
        mLValueTextAy[5].Attr.text = GFunction.ItemEffect(11u);
        mLValueTextAy[5].Value.text = manBuff.BatAttr.Speed.ToString();

        // The name is coloured by the warrior's rarity.
        mNameText.text = GFunction.GetWarName(man.ID);
        mNameText.color = GFunction.GetWarColorLv(war.Rarity);

        mNameText.text = GFunction.GetWarName(man.ID);
        mNameText.color = GFunction.GetWarColorLv(war.Rarity);

        // Shows the warrior's current level, for example "Lv.12".
        mLevelText.text = "Lv." + man.Level.Lv;
    }

    /// <summary>
    /// 依目前捲動位置更新選擇的武將
    /// </summary>
    private void SetModelShow()
    {
        // Updates mNowManIdx and mUpdateRightFlag from the scroll position, the same way onChage
        // does, but without refreshing texts or calling the page. It also clears the cached
        // appearance.
        int nowItem = mScrollSys.NowItemNo();
        if (nowItem != mUpdateRightFlag)
        {
            int dataIdx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx((byte)nowItem);
            if (dataIdx < 0)
            {
                return;
            }
            mNowManIdx = (byte)dataIdx;
            mUpdateRightFlag = nowItem;
            mNowApperance = null;
        }
    }

    /// <summary>
    /// 切換到右邊的武將
    /// </summary>
    public void onChangeRight()
    {
        // Targets the item right after the one shown. Nothing is reselected here: the tween moves
        // the list, and the new warrior is loaded when onChage next sees a different item number.
        int nextItem = mUpdateRightFlag + 1;
        if (Singleton<WarriorSys>.Inst.GetWarriorDataIdx((byte)nextItem) == 255)
        {
            return;
        }
        // Clears the level-up page's victory-animation flag and mutes the previous voice before
        // moving, so the next warrior starts without them.
        mWarriorUpgradeUI.onPlayAin = false;
        MonoSingleton<MultimediaSys>.Inst.MuteSound((int)LastSoundIndex);
        mScrollSys.MoveToSomeOneForOneUnitByDoTween(nextItem);
        mScrollSys.RefreshData();
    }

    /// <summary>
    /// 切換到左邊的武將
    /// </summary>
    public void onChangeLeft()
    {
        // Mirror of onChangeRight, one item to the left.
        int prevItem = mUpdateRightFlag - 1;
        if (Singleton<WarriorSys>.Inst.GetWarriorDataIdx((byte)prevItem) == 255)
        {
            return;
        }
        mWarriorUpgradeUI.onPlayAin = false;
        MonoSingleton<MultimediaSys>.Inst.MuteSound((int)LastSoundIndex);
        mScrollSys.MoveToSomeOneForOneUnitByDoTween(prevItem);
        mScrollSys.RefreshData();
    }
    #endregion

    /// <summary>
    /// Both navigation buttons go to the active page, because each page leaves in its own way (the
    /// level-up page also stops effects and sound).
    /// </summary>
    public void close_UI()
    {
        SwitchUI.CloseUI();
    }

    /// <summary>
    /// On the level-up page this does nothing while the level-up animation runs.
    /// </summary>
    public void Last_UI()
    {
        SwitchUI.LastUI();
    }

    /// <summary>
    /// Rebuilds the list and selection so the changed warrior shows its new data before the success
    /// page closes. Then it hands back both effects stored in mhEffect.
    /// </summary>
    public void CloseSuccess()
    {
        restWarriorList();
        SuccessPage.SetActive(false);
        // mhEffect is filled only by the office and star success pages, so these handles come from
        // the last such success.
        MonoSingleton<EffectSys>.Inst.Return(mhEffect[0]);
        MonoSingleton<EffectSys>.Inst.Return(mhEffect[1]);
    }

    /// <summary>
    /// Slot index of the selected warrior, not the warrior's data ID.
    /// </summary>
    public byte GetNowManID()
    {
        return mNowManIdx;
    }

    /// <summary>
    /// A value of 255 means "no warrior chosen" in each of the four material slots the office and
    /// star pages read.
    /// </summary>
    public void ClearSelectManIdx()
    {
        for (byte i = 0; i < 4; ++i)
        {
            Singleton<WarriorSys>.Inst.ManPack[i] = 255;
        }
    }

    #region Typedef
    /// <summary>
    /// Level-up page. A short tap sends one level. Holding longer than START_PRESS_TIME adds one
    /// more level at each step in UpdateFx until a cost or the player-level cap stops it, and
    /// releasing sends them all. The auto button works out the largest affordable count and asks
    /// for confirmation. Each send goes through UIConsumeSys, and Upgrade_Sucess handles the
    /// result.
    /// </summary>
    [Serializable]
    public class WarriorUpgradeUI : IMain
    {
        public Text mPlayerGold = null;
        public Text mPlayerCoin = null;
        public GameObject mSlider01 = null; //介面三 需要顯示時間與條
        public Image[] ExpIcon;

        public Text[] AddProp;
        public Text mNeedMoney = null;
        public Text mNeedExp = null;

        public ScrollRect mScollRect = null;

        public ValueText[] mRValueTextAy = null; //右側階數

        public GameObject mPage;

        public UnityEngine.UI.Button[] UpdateBtn;

        private UI022_WarriorUpgrade mUI;

        public UI022_WarriorUpgrade UI
        {
            // Finds the window (UI id 22) on first use and caches it, because this serialized
            // object holds no reference to its owner.
            get { if (mUI == null) { mUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(22) as UI022_WarriorUpgrade; } return mUI; }
        }

        /// <summary>
        /// True from PressIng until PressOut. While it is set, UpdateFx runs the hold logic and
        /// Upgrade_Sucess skips its refresh.
        /// </summary>
        private bool isPressing;//是否長壓
        private byte nowPage;
        public GameObject UpdateGroup;//警告紅外框 群體
        public Text TipText;//提示文字
        public GameObject mDot;//紅點
        public GameObject mEffect;
        public EventTrigger mEvent;


        #region 力量計算資訊

        /// <summary>
        /// Running totals for the levels queued in a hold or computed by AutoUpdate. PressIng
        /// resets them to 0 for every hold.
        /// </summary>
        private UInt32 needGold = 0;
        private int needExp = 0;
        private UInt32 newPower;
        private UInt32 oldPower;

        /// <summary>
        /// Number of levels queued. CheackSend sends it as the level count, or 1 when it is 0.
        /// </summary>
        private UInt16 Auto_pos = 0;

        /// <summary>
        /// Gold per level, read from WarriorSys in InitData. One level costs GoldCost times the
        /// warrior's level.
        /// </summary>
        private UInt32 GoldCost = 0;

        /// <summary>
        /// True while the victory animation plays on the model. UpdateFx clears it TIMER_COUNT
        /// seconds after restAnimTime starts counting, and only then can showUpdateAnimation play
        /// the animation again.
        /// </summary>
        public Boolean onPlayAin = false;
        /// <summary>
        /// Starting step interval for a hold. With 0, the first step runs as soon as the hold is
        /// recognised.
        /// </summary>
        private float RATE_FX_TIME = 0;
        private bool isPress = false;
        private bool onShow = false;
        /// <summary>
        /// timer measures how long the button has been held. timer_rate measures time since the
        /// last step. timer_rate_fx is the interval a step must exceed.
        /// </summary>
        private float timer = 0f, timer_rate = 0f, timer_rate_fx = 0f;
        private float stuckTime = 0;
        /// <summary>
        /// Delayed-close timer. When armed, UpdateFx calls closeAnim after TIMER_COUNT seconds.
        /// </summary>
        private bool mVoke = false;
        private float mVokeTime = 0;
        /// <summary>
        /// Warrior snapshot taken when the press starts. Hold steps measure queued levels from its
        /// level.
        /// </summary>
        private sSaveMan mMan;
        private sPrestigeExpType mExpType;
        /// <summary>
        /// Both are one second: the delay before a press counts as a hold, and the length of the
        /// animation and close timers.
        /// </summary>
        private float TIMER_COUNT = 1f;
        private float START_PRESS_TIME = 1f;

        public GameObject AnimParticle;
        /// <summary>
        /// Level-up effects, created on first use and then replayed or hidden, never recreated.
        /// </summary>
        EffectData mLvUpEffect;
        EffectData mLvUpLightEffect;
        private bool mIsShow = true;
        /// <summary>
        /// lvOld and lvNew are the start and target levels of the current request.
        /// </summary>
        int lvOld;
        int lvNew;
        /// <summary>
        /// Set to the start level when the animation begins. Each successful reply received during
        /// a hold adds one.
        /// </summary>
        int countNum;
        bool onAnim = false;
        /// <summary>
        /// True from Send4_5 until Upgrade_Sucess. While it is set, PressIng does not start a new
        /// hold.
        /// </summary>
        bool onSokcet = false;
        private float restAnimTime = 0;
        /// <summary>
        /// False once showUpdateAnimation has run with isfirst. PressIng then cancels any pending
        /// delayed close.
        /// </summary>
        private bool onFirst = true;
        #endregion

        /// <summary>
        /// The block below runs once per instance, because mIsShow starts true and is cleared on
        /// the first call. Later calls skip it, so the pointer listeners are not added to mEvent
        /// again.
        /// </summary>
        public void InitData()
        {
            if (mIsShow)
            {
                mIsShow = false;
                ExpIcon[0].sprite = GFunction.GetItemIcon(16);
                ExpIcon[1].sprite = GFunction.GetItemIcon(16);
                // PointerDown starts a possible hold and PointerUp ends it. These two events drive
                // the tap and hold logic on the same button.
                EventTrigger.Entry mPressOutEntry = new EventTrigger.Entry();
                EventTrigger.Entry mPressEntry = new EventTrigger.Entry();
                mPressOutEntry.callback.AddListener(PressOut);
                mPressOutEntry.eventID = EventTriggerType.PointerUp;
                mPressEntry.callback.AddListener(PressIng);
                mPressEntry.eventID = EventTriggerType.PointerDown;
                mEvent.triggers.Add(mPressOutEntry);
                mEvent.triggers.Add(mPressEntry);
                closeAnim();
            }
            // Removing the listeners before adding one keeps a single AutoUpdate handler, however
            // often InitData runs.
            UpdateBtn[1].onClick.RemoveAllListeners();
            UpdateBtn[1].onClick.AddListener(AutoUpdate);

            // The level-up page uses its own slider and hides the shared property panel and item
            // slots that the other pages show.
            mSlider01.SetActive(true);
            UI.mPropPage.SetActive(false);
            UI.ItemGroup.SetActive(false);

            // Read on every InitData call, so a changed base cost is picked up each time the page
            // is shown.
            GoldCost = Singleton<WarriorSys>.Inst.WarriorLvUPCost;
            UI.MoveToCanUpWarrior();
        }

        /// <summary>
        /// Fills the level-up page for one warrior. It returns for slot 255 or an empty slot (ID
        /// 0). isresult is true after a successful upgrade, so the model already on screen is not
        /// reloaded.
        /// </summary>
        public void setData(byte Idx, bool isresult = false)//生成
        {
            //顯示模型
            onPlayAin = false;
            if (Idx == 255) return;
            var man = Singleton<GPlayerData>.Inst.GetWarrior(Idx);
            var war = Singleton<GData>.Inst.GetWarriorData(man.ID);
            if (man.ID == 0) return;
            sManTemp manBuff = new sManTemp();
            GCalculate.CountTotalBaseValue(ref manBuff, new sAddTemp(), man);

            mRValueTextAy[0].Value.text = manBuff.BaseValue.STR.ToString();
            mRValueTextAy[1].Value.text = manBuff.BaseValue.INT.ToString();
            mRValueTextAy[2].Value.text = manBuff.BaseValue.LED.ToString();
            mRValueTextAy[3].Value.text = manBuff.BaseValue.POL.ToString();
            mRValueTextAy[4].Value.text = manBuff.BaseValue.SEP.ToString();


            // Shows the per-level growth of each base attribute with one decimal. For example, a
            // growth of 2.35 is shown as "+2.4" (rounding follows String.Format).
            AddProp[0].text = "+" + String.Format("{0:0.0}", GFunction.GetWarriorPorpGrow(man.Level.Lv, war, EWarriorPropType.STR));
            AddProp[1].text = "+" + String.Format("{0:0.0}", GFunction.GetWarriorPorpGrow(man.Level.Lv, war, EWarriorPropType.INT));
            AddProp[2].text = "+" + String.Format("{0:0.0}", GFunction.GetWarriorPorpGrow(man.Level.Lv, war, EWarriorPropType.LED));
            AddProp[3].text = "+" + String.Format("{0:0.0}", GFunction.GetWarriorPorpGrow(man.Level.Lv, war, EWarriorPropType.POL));
            AddProp[4].text = "+" + String.Format("{0:0.0}", GFunction.GetWarriorPorpGrow(man.Level.Lv, war, EWarriorPropType.SEP));

            // Cost of the next single level: experience from the table at the current level, and
            // gold equal to GoldCost times the level. With GoldCost 100 at level 12, that is 1200
            // gold.
            sPrestigeExpType notmalData = Singleton<GData>.Inst.GetPrestigeExpData(man.Level.Lv);
            needGold = GoldCost * man.Level.Lv;//武將等級 * 金基數                
            mNeedMoney.text = needGold.ToString();//需要金錢
            mNeedExp.text = notmalData.Exp.ToString();//需要軍功

            mNeedMoney.color = GColor.Game_Color_21;
            mNeedExp.color = GColor.Game_Color_21;
            // If either cost is more than the player has, both buttons are disabled and greyed,
            // the missing resource turns red, and the red dot is hidden.
            if (needGold > Singleton<GPlayerData>.Inst.Money || notmalData.Exp > Singleton<GPlayerData>.Inst.ExpPoolValue)
            {
                UpdateBtn[0].interactable = false;
                UpdateBtn[1].interactable = false;
                UpdateBtn[0].gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
                UpdateBtn[1].gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");

                UpdateBtn[0].transform.FindChild("L01").GetComponent<Text>().color = GColor.Game_Color_94;
                UpdateBtn[1].transform.FindChild("L01").GetComponent<Text>().color = GColor.Game_Color_94;

                if (needGold > Singleton<GPlayerData>.Inst.Money) mNeedMoney.color = new Color(255, 0, 0);
                if (notmalData.Exp > Singleton<GPlayerData>.Inst.ExpPoolValue) mNeedExp.color = new Color(255, 0, 0);
                mDot.SetActive(false);
            }
            else
            {
                UpdateBtn[0].interactable = true;
                UpdateBtn[1].interactable = true;
                UpdateBtn[0].gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but01");
                UpdateBtn[1].gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but01");
                UpdateBtn[0].transform.FindChild("L01").GetComponent<Text>().color = GColor.Game_Color_21;
                UpdateBtn[1].transform.FindChild("L01").GetComponent<Text>().color = GColor.Game_Color_21;

                // When both costs are affordable, the red dot shows only for warriors whose State
                // is 1.
                if (man.State == 1)
                {
                    mDot.SetActive(true);
                }
                else
                {
                    mDot.SetActive(false);
                }
            }

            // The warning group shows when the player's level is above the warrior's, and the tip
            // text shows otherwise.
            if (Singleton<GPlayerData>.Inst.Level.Lv > man.Level.Lv)
            {
                UpdateGroup.SetActive(true);
                TipText.enabled = false;
            }
            else
            {
                UpdateGroup.SetActive(false);
                TipText.enabled = true;
            }

            mPlayerGold.text = Singleton<GPlayerData>.Inst.Money.ToString();
            mPlayerCoin.text = Singleton<GPlayerData>.Inst.ExpPoolValue.ToString();//軍功

            // A normal selection loads the model. A post-upgrade refresh keeps the current one.
            if (!isresult)
            {
                UI.ShowModel(Idx);
            }
        }

        /// <summary>
        /// 自動升級按鈕
        /// </summary>
        private void AutoUpdate()
        {
            // Ignored while the level-up animation runs. Otherwise it asks UIConsumeSys for the
            // price, and the reply callback works out how many levels can be afforded.
            if (!onAnim)
            {
                Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.UI022_WarriorUpgrade, (success, id) =>
                 {
                     if (success)
                     {
                         sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(UI.mNowManIdx);
                         UInt32 money = Singleton<GPlayerData>.Inst.Money;
                         UInt32 expPool = Singleton<GPlayerData>.Inst.ExpPoolValue;
                         // The first level's gold is the price from the consume query, not
                         // GoldCost times the level. Later levels add GoldCost times their level.
                         UInt32 price = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[0]);

                         sPrestigeExpType notmalData = Singleton<GData>.Inst.GetPrestigeExpData(man.Level.Lv);
                         needExp = (int)notmalData.Exp;
                         needGold = price;

                         oldPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
                         UInt16 level = man.Level.Lv;

                         // Example: warrior level 10, player level 13, price 1000, GoldCost 100,
                         // 50 exp per level, pool 500, money 5000. The start is 50 exp and 1000
                         // gold. Level 11 brings the totals to 100 exp and 2100 gold, level 12 to
                         // 150 exp and 3300 gold, and then 13 > 13 fails. So level ends at 12 and
                         // Auto_pos is 12 - 10 + 1 = 3.
                         while (needExp <= expPool && needGold <= money && Singleton<GPlayerData>.Inst.Level.Lv > level + 1)
                         {
                             level++;
                             notmalData = Singleton<GData>.Inst.GetPrestigeExpData(level);
                             // If adding the next level would exceed either resource, the loop
                             // steps back to the last affordable level and stops.
                             if (needExp + notmalData.Exp > expPool || needGold + (GoldCost * level) > money)//大於的話傳回上一個
                             {
                                 level--;
                                 break;
                             }
                             needGold += GoldCost * level;
                             needExp += (int)notmalData.Exp;
                         }
                         // Counts the first level as well as the loop's extra levels. The dialog
                         // shows level + 1 as the target.
                         Auto_pos = (UInt16)(level - man.Level.Lv + 1);
                         D.log("最大升級至:" + Auto_pos + "等");
                         // The confirm button calls CheackSend, which sends Auto_pos levels.
                         // Cancelling sends nothing.
                         Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20676u), string.Format(GText.Get(20869u), (level + 1), needExp, needGold),
                             null,
                             0, null,
                             0, GText.Get(20002u), CheackSend,
                             1, GText.Get(20001u));

                         // These run right after the dialog opens, before any choice, so the old
                         // and target levels are recorded either way.
                         lvOld = man.Level.Lv;
                         lvNew = Auto_pos + man.Level.Lv;
                     }
                 }, true, UI.mNowManIdx);
            }
        }


        /// <summary>
        /// 當排入的等級時執行變更
        /// </summary>
        private void SetWarriorUpLv(UInt16 lv)
        {
            // Preview while holding. Each base attribute is shown as its current value plus the
            // growth at newLv multiplied by Auto_pos. Player data does not change until the server
            // confirms.
            var man = Singleton<GPlayerData>.Inst.GetWarrior(UI.mNowManIdx);
            var manbuff = Singleton<GPlayerData>.Inst.CountManTemp(UI.mNowManIdx, man);
            var war = Singleton<GData>.Inst.GetWarriorData(man.ID);
            UI.mLevelText.text = "Lv." + lv;
            // newLv adds lv to the warrior's stored level minus one, so it depends on how the
            // caller builds lv.
            ushort newLv = (ushort)(man.Level.Lv + lv - 1);
            mRValueTextAy[0].Value.text = (manbuff.BaseValue.STR + (GFunction.GetWarriorPorpGrow(newLv, war, EWarriorPropType.STR) * Auto_pos)).ToString("0.0");
            mRValueTextAy[1].Value.text = (manbuff.BaseValue.INT + (GFunction.GetWarriorPorpGrow(newLv, war, EWarriorPropType.INT) * Auto_pos)).ToString("0.0");
            mRValueTextAy[2].Value.text = (manbuff.BaseValue.LED + (GFunction.GetWarriorPorpGrow(newLv, war, EWarriorPropType.LED) * Auto_pos)).ToString("0.0");
            mRValueTextAy[3].Value.text = (manbuff.BaseValue.POL + (GFunction.GetWarriorPorpGrow(newLv, war, EWarriorPropType.POL) * Auto_pos)).ToString("0.0");
            mRValueTextAy[4].Value.text = (manbuff.BaseValue.SEP + (GFunction.GetWarriorPorpGrow(newLv, war, EWarriorPropType.SEP) * Auto_pos)).ToString("0.0");
        }

        /// <summary>
        /// 武將升級中timer用的 但是加在產生器的項目
        /// </summary>
        public void UpdateFx()
        {
            // Called every frame through Update. A press only becomes a hold once timer passes
            // START_PRESS_TIME. Before that, only timer grows, and releasing earlier counts as a
            // tap.
            if (isPressing)
            {
                // Once the hold is recognised, isPress stays true so PressOut sends the queued
                // count instead of a single level.
                if (timer > START_PRESS_TIME)
                {
                    stuckTime = 0;
                    isPress = true;
                    if (!onAnim)
                        showUpdateAnimation();
                    // onShow is set true by showUpdateAnimation, so steps only run once the
                    // level-up animation shows.
                    if (!onShow)
                        return;

                    // A step runs only after timer_rate exceeds timer_rate_fx. Scrolling is turned
                    // off during the hold so the selected warrior cannot change under it.
                    if (timer_rate > timer_rate_fx)
                    {
                        mScollRect.enabled = false;
                        // Reads the experience needed at the next queued level, measured from the
                        // warrior snapshot taken in PressIng.
                        mExpType = Singleton<GData>.Inst.GetPrestigeExpData((UInt16)(mMan.Level.Lv + Auto_pos));
                        // A level is queued only if both running totals stay within the player's
                        // resources and the target stays below the player's level.
                        if (needExp + mExpType.Exp <= Singleton<GPlayerData>.Inst.ExpPoolValue && needGold + (GoldCost * (mMan.Level.Lv + Auto_pos)) <= Singleton<GPlayerData>.Inst.Money && mMan.Level.Lv + Auto_pos < Singleton<GPlayerData>.Inst.Lv)
                        {
                            needGold += GoldCost * (uint)(mMan.Level.Lv + Auto_pos);
                            needExp += (int)mExpType.Exp;
                            Auto_pos++;
                            SetWarriorUpLv((ushort)(mMan.Level.Lv + Auto_pos - 1)); //變更武將的等級值
                        }
                        else
                        {
                            // These log lines report each reason the hold stopped.
                            if (needExp + mExpType.Exp > Singleton<GPlayerData>.Inst.ExpPoolValue)
                                D.log("軍功不足 - 需要:" + (needExp + mExpType.Exp));
                            if (needGold + mExpType.CoinBase > Singleton<GPlayerData>.Inst.Money)
                                D.log("金錢不足 - 需要:" + (needGold + mExpType.CoinBase));
                            if (mMan.Level.Lv + Auto_pos >= Singleton<GPlayerData>.Inst.Lv)
                                D.log("等級不符 - 目標等級:" + mMan.Level.Lv + Auto_pos);

                            // Only the sprites and label colours are greyed. interactable stays
                            // true, so the PressOut call below passes its guard and sends what was
                            // queued.
                            UpdateBtn[0].gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
                            UpdateBtn[1].gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");

                            UpdateBtn[0].transform.FindChild("L01").GetComponent<Text>().color = GColor.Game_Color_94;
                            UpdateBtn[1].transform.FindChild("L01").GetComponent<Text>().color = GColor.Game_Color_94;

                            // Ends the hold as if the button were released, which sends the queued
                            // levels.
                            PressOut();
                        }
                        // The step timer restarts after every step, whether or not a level was
                        // added.
                        timer_rate = 0;

                        // With RATE_FX_TIME at 0, the first step sets the interval to 0.5 seconds.
                        // The 0.1 increase only applies when the interval is already above 0.5.
                        if (timer_rate_fx > 0.5f)
                        {
                            timer_rate_fx = timer_rate_fx + 0.1f;
                        }
                        else
                        {
                            timer_rate_fx = 0.5f;
                        }
                    }
                    else
                        timer_rate += Time.deltaTime;
                }
                else
                    timer += Time.deltaTime;
            }

            // Clears the victory-animation flag TIMER_COUNT seconds after it was set, so a later
            // level-up can play the animation again.
            if (onPlayAin)
            {
                if (restAnimTime > TIMER_COUNT)
                {
                    restAnimTime = 0;
                    onPlayAin = false;
                }
                else
                    restAnimTime += Time.deltaTime;
            }

            // Counts down an armed delayed close and then calls closeAnim. Re-arming resets the
            // count.
            if (mVoke)
            {
                if (mVokeTime > TIMER_COUNT)
                {
                    mVokeTime = 0f;
                    mVoke = false;
                    closeAnim();
                }
                else
                    mVokeTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Arms (true) or cancels (false) the delayed closeAnim. Each call restarts the count, so
        /// repeated Invoke(true) calls push the close back.
        /// </summary>
        void Invoke(bool open)
        {
            mVoke = open;
            mVokeTime = 0;
        }

        /// <summary>
        /// 升級長按中
        /// </summary>
        public void PressIng(BaseEventData data = null)
        {
            // After an animation has been shown, a new press cancels its pending close so the
            // effects stay visible during the next hold.
            if (!onFirst)
                Invoke(false);

            // Presses on a disabled (unaffordable) button are ignored.
            if (!UpdateBtn[0].interactable || !UpdateBtn[1].interactable)
                return;

            // Auto_pos is cleared on every press, even while a request is in flight.
            Auto_pos = 0;
            stuckTime = 0;
            // A hold is started only when no upgrade request is waiting for its reply. Costs,
            // level snapshot and timers are then reset for the new press.
            if (!onSokcet)
            {
                mMan = Singleton<GPlayerData>.Inst.GetWarrior(UI.mNowManIdx);
                mExpType = Singleton<GData>.Inst.GetPrestigeExpData(mMan.Level.Lv);

                timer_rate_fx = RATE_FX_TIME;
                needGold = 0;
                needExp = 0;
                lvOld = mMan.Level.Lv;
                lvNew = mMan.Level.Lv;
                isPressing = true;
                isPress = false;
            }
        }

        /// <summary>
        /// 放開升級按鈕
        /// </summary>
        public void PressOut(BaseEventData data = null)
        {
            // Disabled buttons ignore release as well, matching PressIng.
            if (!UpdateBtn[0].interactable || !UpdateBtn[1].interactable)
                return;
            isPressing = false;
            timer = 0;
            // isPress is set only once the hold threshold passed in UpdateFx. A hold sends the
            // queued count and stops the animation flag. A tap sends one level.
            if (isPress)
            {
                CheackSend();
                onAnim = false;
                Invoke(true);
                D.log("累計的等級:" + Auto_pos);

                isPress = false;
            }
            else
            {
                isPress = false;
                // A tap always targets one level above the level recorded at press time.
                lvNew = (ushort)(lvOld + 1);
                if (!onAnim)
                    Invoke(false);
                // A tap sends a single level directly, with no confirmation dialog.
                Send4_5(UI.mNowManIdx, 1);
            }
            // Scrolling is turned back on, because hold steps turned it off in UpdateFx.
            mScollRect.enabled = true;
        }

        /// <summary>
        /// 升級時動作
        /// </summary>
        void showUpdateAnimation(bool isfirst = true)
        {
            // Marks the animation as running and shows the particle root. The victory animation
            // plays on the model slot of the current item (item % 3) unless it is already playing.
            onAnim = true;
            onShow = true;
            countNum = lvOld;
            AnimParticle.SetActive(true);
            if (!onPlayAin)
            {
                onPlayAin = true;
                RenderTextureManager.PlayAni((byte)(UI.mScrollSys.NowItemNo() % 3), EPlayAniType.Victory);
            }
            // With isfirst, the current total battle power is taken as the baseline for the later
            // power display, and the two level-up effects are created or replayed.
            if (isfirst)
            {
                onFirst = false;
                oldPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
                // The effects are created on first use and kept. Later calls replay the same
                // objects.
                if (mLvUpEffect == null)
                {
                    mLvUpEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, (ushort)23, true, AnimParticle.transform);
                }
                else mLvUpEffect.Play();

                if (mLvUpLightEffect == null)
                {
                    mLvUpLightEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, (ushort)24, true, AnimParticle.transform);
                }
                else mLvUpLightEffect.Play();
            }
        }
        /// <summary>
        /// 關閉上升數字動作
        /// </summary>
        public void closeAnim()
        {
            // Does anything only while the animation runs. Since onAnim is set only by
            // showUpdateAnimation, which creates both effects, both are present when they are
            // hidden here.
            if (onAnim)
            {
                onFirst = true;
                onAnim = false;
                mLvUpEffect.Hide();
                mLvUpLightEffect.Hide();
            }
        }

        /// <summary>
        /// Sender數值決定
        /// </summary>
        private void CheackSend(GameObject obj = null, int Num = 0)
        {
            // A queued count of 0 (a confirmed auto upgrade or a hold that queued nothing) is sent
            // as one level.
            if (Auto_pos == 0)
            {
                Send4_5(UI.mNowManIdx, 1);
            }
            else
            {
                Send4_5(UI.mNowManIdx, (byte)Auto_pos);
            }
        }

        /// <summary>
        /// Marks a request as in flight, then asks UIConsumeSys before sending. The level count is
        /// a byte.
        /// </summary>
        private void Send4_5(byte Idx, byte lv)
        {
            onSokcet = true;
            // For slots 1 to 254 the request stops here if the slot holds no warrior (ID 0).
            if (UI.mNowManIdx > 0 && UI.mNowManIdx < 255)
            {
                if (Singleton<GPlayerData>.Inst.GetWarrior(UI.mNowManIdx).ID == 0)
                {
                    return;
                }
            }

            // The upgrade is only sent when the consume query succeeds. A failed query sends
            // nothing and shows nothing here.
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.UI022_WarriorUpgrade, (success, id) =>
                {
                    if (success)
                    {
                        // Request layout: the byte 1, the warrior slot, then the number of levels.
                        // Upgrade_Sucess receives the result.
                        TPacket.PushByte((SByte)1);
                        TPacket.PushByte(Idx);
                        TPacket.PushByte(lv);
                        TPacket.SendBufToTemp();
                        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.UI022_WarriorUpgrade, TPacket.TempBuf, Upgrade_Sucess, UI.mNowManIdx);
                    }
                    
                }, true, UI.mNowManIdx);
        }

        /// <summary>
        /// Handles the upgrade result. A reply that arrives while a new hold is running only adds
        /// to countNum. Otherwise the page and the shared stats are refreshed and the power change
        /// is shown.
        /// </summary>
        public void Upgrade_Sucess(bool success, EUISell id)
        {
            // Clears the in-flight flag so the next press can start a hold, and arms the delayed
            // close of the effects.
            onSokcet = false;
            Invoke(true);
            if (success)
            {
                // Refreshing is skipped during a hold, so the hold's preview values are not
                // overwritten.
                if (!isPressing)
                {
                    setData(UI.mNowManIdx, true);
                    UI.setData(UI.mNowManIdx);

                    //武將戰力
                    Singleton<GPlayerData>.Inst.CountAllManTemp();
                    // Compares the new total battle power with the baseline saved by AutoUpdate or
                    // showUpdateAnimation, and shows a power step only when it changed.
                    newPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();

                    if (newPower != oldPower)
                    {
                        //繼續累計
                        Singleton<ShowSys>.Inst.AddPowerStep(oldPower, newPower);
                        Singleton<ShowSys>.Inst.Show();
                    }

                    // While player flag 1360 is not set, the extra effect in FristUpgradeEffect
                    // also plays.
                    if(!Singleton<GPlayerData>.Inst.CheckFlagAy(1360))
                    {
                        FristUpgradeEffect();  
                    }
                    
                    showUpdateAnimation();
                    Invoke(true);
                }
                else
                {
                    // A success received during a hold only advances the counter.
                    countNum++;
                }
            }
            else
            {
                // A failed upgrade shows a warning and leaves the page as it was.
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(68739u));
            }
        }

        void FristUpgradeEffect()
        {
            // Plays the victory animation and an extra UI effect at mEffect. When that effect
            // calls back, EffectCallBack runs the level-up animation and arms the delayed close.
            onPlayAin = true;
            restAnimTime = 0;
            RenderTextureManager.PlayAni((byte)(UI.mScrollSys.NowItemNo() % 3), EPlayAniType.Victory);
            MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, (ushort)60, 0, false, mEffect.transform, EffectCallBack);
        }

        /// <summary>
        /// Completion callback of the effect started in FristUpgradeEffect.
        /// </summary>
        void EffectCallBack(EffectData a)
        {
            D.log("Effect");
            showUpdateAnimation();
            Invoke(true);
        }

        private void PlayWarriorSound()
        {
            // Builds the appearance from the evolve-table model and plays its voice, muting others
            // while it plays.
            var man = Singleton<GPlayerData>.Inst.GetWarrior(UI.mNowManIdx);
            var war = Singleton<GData>.Inst.GetWarriorData(man.ID);
            ushort npcModel = war.EvoModule[man.EvoLevel.Lv - 1];
          
            var app = new Appearance(npcModel, war, man.EvoLevel.Lv - 1);
            // Stored in the window so page switches and closing can mute this clip.
            UI.LastSoundIndex = app.voiceId;
            MonoSingleton<MultimediaSys>.Inst.PlayAudio(app.voiceId, MultimediaSys.PlayMode.MuteOnPlaying);
        }



        /// <summary>
        /// Stops the effects and the animation flag and mutes the voice before returning to the
        /// main UI.
        /// </summary>
        public void CloseUI()
        {
            closeAnim();
            onPlayAin = false;
            MonoSingleton<MultimediaSys>.Inst.MuteSound((int)UI.LastSoundIndex);
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }

        /// <summary>
        /// Going back is blocked while the level-up animation runs.
        /// </summary>
        public void LastUI()
        {
            if (onAnim)
                return;
            onPlayAin = false;
            MonoSingleton<UGUIManager>.Inst.LastPage();
            MonoSingleton<MultimediaSys>.Inst.MuteSound((int)UI.LastSoundIndex);
        }

        /// <summary>
        /// Called by onChage after a new warrior is selected. It mutes the old voice, then refills
        /// the page and loads the model (isresult is false).
        /// </summary>
        public void OnCange()
        {
            MonoSingleton<MultimediaSys>.Inst.MuteSound((int)UI.LastSoundIndex);
            setData(UI.mNowManIdx);
        }
    }

    /// <summary>
    /// Office-rank page. RefreshUI shows the current and next rank, the next rank's bonuses and
    /// four requirement slots, and enables the button only when all four slots are satisfied and
    /// money covers mPayCoin. BUpdate asks for confirmation, Send4_26 checks the level limits and
    /// sends message 4/26, and Rcv_4_26 handles the result code. On success, Open_Success writes
    /// the new rank locally and opens the shared success page.
    /// </summary>
    [Serializable]
    public class WarriorOffice : IMain, IPnlGet
    {
        /// <summary>
        /// The gold cost of one promotion.
        /// </summary>
        public const ushort mPayCoin = 1000;//點一次花的錢
        /// <summary>
        /// Root object of this page, toggled by SetUIGroup.
        /// </summary>
        public GameObject mPage;
        private byte nowID;
        private sSaveMan man;
        private sWarriorType war;

        #region 界面新式2.0
        public Text OfficeName_Left;
        public Text OfficeLevel_Left;
        public Text OfficeName_Right;
        public Text OfficeLevel_Right;//等級
        public Button mUpdateBtn;
        public Button mOfficeVeiwBtn;
        public sRankType NowRank;
        public sRankType NextRank;
        public Text RankName;
        public Text[] RankProp;
        public Text[] UpAtrText;
        public Text[] UpValueNew;
        public Text[] UpValueOld;
        public Text CostCoin;
        public Text OwnCoin;//金錢顯示
        public GameObject mDot;

        #endregion

        /// <summary>
        /// Set in RefreshUI from JobKind and whether the warrior is the main character. KindPos[0]
        /// is added to rank 1 to get the next rank, and KindPos[1] is the rank treated as the last
        /// one. For a JobKind other than 0 or 1, the previous values stay.
        /// </summary>
        private byte[] KindPos = new byte[2]; //得到0為左邊 1為右邊

        /// <summary>
        /// Last warrior shown. It starts at 255 so the first refresh clears any chosen materials.
        /// </summary>
        public byte mNowManIdx = 255;
        /// <summary>
        /// Material bytes for message 4/26, one per slot: 255 for item slots, or the chosen
        /// warrior's slot index.
        /// </summary>
        public byte[] SendPack = new byte[4];
        private UI022_WarriorUpgrade mUI;
        private sManTemp oldManTemp;
        private bool mItemCheak;
        private bool NowIsPlayer;
        private uint oldPower;
        private uint newPower;

        public UI022_WarriorUpgrade UI
        {
            get { if (mUI == null) { mUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(22) as UI022_WarriorUpgrade; } return mUI; }
        }

        private bool mIsShow = false;

        #region Public

        /// <summary>
        /// Binds the two buttons on every call. Removing listeners first keeps one handler each.
        /// </summary>
        public void InitData()//UI.常駐初始化
        {
            if (!mIsShow)
            {
                mIsShow = true;
                UI.ClearSelectManIdx();
            }

            mUpdateBtn.onClick.RemoveAllListeners();
            mUpdateBtn.onClick.AddListener(BUpdate);
            mOfficeVeiwBtn.onClick.RemoveAllListeners();
            mOfficeVeiwBtn.onClick.AddListener(BViewOffice);

            // A normal entry clears chosen materials and jumps to an upgradable warrior. A return
            // from the warrior picker only consumes the flag, so the picks are kept.
            if (!UI.isUI016CallBack)
            {
                UI.ClearSelectManIdx();
                UI.MoveToCanUpWarrior();
            }
            else
            {
                UI.isUI016CallBack = false;
            }


            // The office page shows the shared property panel and item slots and hides the
            // level-up slider.
            UI.mPropPage.SetActive(true);
            UI.ItemGroup.SetActive(true);
            UI.mSlider01.SetActive(false);

        }

        public void OnCange()//檢查武將是否有變化
        {
            RefreshUI();
        }

        /// <summary>
        /// Resets the warrior list filter to show all warriors, then replaces the previous page
        /// with this window opened on the office page (1) for nowID.
        /// </summary>
        public void SetWarriorSelect(byte Idx)//UI16返回回來
        {
            Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal, false);
            MonoSingleton<UGUIManager>.Inst.InsteadOfLast(22, new int[] { 1, nowID });
        }

        #endregion


        #region 事件監聽
        /// <summary>
        /// 武將官職，更新按鈕
        /// </summary>
        private void BUpdate()
        {
            // Builds the confirmation text: the warrior's name in its rarity colour, the current
            // rank and the next rank. Confirming calls Send4_26.
            string txt = string.Empty;
            string text = GText.Get(20844u);
            txt = String.Format(text,
                   GText.ColorText(GFunction.GetWarName(man.ID), GFunction.GetWarColorLv(war.Rarity))) + "\r\n\r\n";

            // For rank 1, the rank-level part of the line is left empty, matching the "--" on the
            // left side of RefreshUI.
            if (man.Officer == 1)
            {
                txt += String.Format(GText.Get(20245u),
                    string.Empty,
                    GText.Get(Singleton<GData>.Inst.GetRankData(man.Officer).StringNum)) + "\r\n";
            }
            else
            {
                txt += String.Format(GText.Get(20245u),
               GetRank(Singleton<GData>.Inst.GetRankData(man.Officer).OfficeLevel),
               GText.Get(Singleton<GData>.Inst.GetRankData(man.Officer).StringNum)) + "\r\n";
            }

            // The next rank comes from NextRank, which the last RefreshUI computed.
            txt += String.Format(GText.Get(28053u), GetRank(NextRank.OfficeLevel),
                GText.Get(NextRank.StringNum)
                ) + "\r\n";

            uint msg = 0;
            if (CheckSkill())
                msg = 20827u;//提示文字

            if (!NowIsPlayer && !CheckSkill())
                txt += GText.ColorText(GText.Get(msg), GColor.Yellow);

            // The confirm button is bound to Send4_26. Cancel does nothing.
            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20249u),
                txt,
                null, 0, null,
                0, GText.Get(20002u), Send4_26,
                0, GText.Get(20001u));
        }

        /// <summary>
        /// 獲得武將官職
        /// </summary>
        private void BViewOffice()
        {
            // Opens UI 24 with the job kind, 0 for the main character or 1 otherwise, and the
            // current warrior slot.
            int needSendIsUse = NowIsPlayer ? 0 : 1;
            MonoSingleton<UGUIManager>.Inst.OpenUI(24, new int[] { war.JobKind, needSendIsUse, nowID });
        }

        /// <summary>
        /// Rebuilds the whole office page from WarriorSys's current warrior: rank range, current
        /// and next rank, bonus rows, four requirement slots, cost colour and button state. It ends
        /// by loading the model.
        /// </summary>
        public void RefreshUI()
        {
            // If the selection changed since the last refresh, chosen materials are cleared so
            // picks made for the previous warrior are not kept.
            nowID = Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx();
            if (mNowManIdx != nowID)
                UI.ClearSelectManIdx();//防止已顯示到再點又要重新加入
            mNowManIdx = nowID;
            man = Singleton<GPlayerData>.Inst.GetWarrior(nowID);
            war = Singleton<GData>.Inst.GetWarriorData(man.ID);

            // Being the main character changes the rank range and skips the main-character rank
            // check in Send4_26.
            NowIsPlayer = Singleton<WarriorSys>.Inst.IsPlayer(nowID);//回傳是不是主角

            OwnCoin.text = Singleton<GPlayerData>.Inst.Money.ToString();

            #region Description:判斷官職範圍宗教,,輔助,武職

            // Example: for JobKind 0, a non-main warrior uses 1 and 28, and the main character
            // uses 100 and 127.
            if (war.JobKind == 0)
            {
                if (NowIsPlayer)
                {
                    KindPos[0] = 100;
                    KindPos[1] = 127;
                }
                else
                {
                    KindPos[0] = 1;
                    KindPos[1] = 28;
                }
            }
            else if (war.JobKind == 1)
            {
                if (NowIsPlayer)
                {
                    KindPos[0] = 127;
                    KindPos[1] = 154;
                }
                else
                {
                    KindPos[0] = 28;
                    KindPos[1] = 55;
                }
            }
            #endregion


            #region 界面2.0

            // NowRank is the stored rank and NextRank the one this page offers next.
            NowRank = Singleton<GData>.Inst.GetRankData(man.Officer);
            ushort nextID;

            // From rank 1 the next rank jumps by KindPos[0]: 1 + 1 = 2 for a non-main JobKind 0
            // warrior, or 1 + 100 = 101 for the main character. Any other rank just adds 1.
            if (man.Officer == 1)
            {
                nextID = (ushort)(man.Officer + KindPos[0]); 
            }
            else
            {
                nextID = (ushort)(man.Officer + 1);  //取得他的官職座號
            }
            //取得下一個官職的數值
            NextRank = Singleton<GData>.Inst.GetRankData(nextID);

            #region 左側階級

            // Rank 1 shows "--" as its level and a fixed name on the left.
            if (man.Officer == 1)
            {
                OfficeLevel_Left.text = "--";
                OfficeName_Left.text = GText.Get(69510u);
            }
            else
            {
                OfficeLevel_Left.text = GetRank(NowRank.OfficeLevel);
                OfficeName_Left.text = GText.Get(NowRank.StringNum);
            }
            #endregion
            #region 右側階級

            // Reaching KindPos[1] means there is no next rank, so the right side and the rank name
            // show placeholders.
            if (man.Officer != KindPos[1])
            {
                OfficeName_Right.text = GText.Get(NextRank.StringNum);
                OfficeLevel_Right.text = GetRank(NextRank.OfficeLevel);
                RankName.text = GText.Get(NextRank.StringNum);
            }
            else
            {
                OfficeName_Right.text = "--";
                OfficeLevel_Right.text = "--";
                RankName.text = GText.Get(28057u);
            }
            #endregion

            // Fills the three bonus rows of the next rank. A kind of 0 leaves the row empty.
            byte CheackNum = 0;

            for (byte j = 0; j < 3; j++)
            {
                if (man.Officer == KindPos[1])
                {
                    RankProp[j].text = "--";
                }
                else
                {
                    CheackNum = NextRank.Prop[j].Kind;
                    if (CheackNum != 0)
                    {
                        RankProp[j].text = GFunction.ItemEffect(CheackNum);
                        string Text = NextRank.Prop[j].Value.ToString();
                        // For kind 37 the stored value is divided by 10 and rounded to one decimal
                        // with a percent sign, so 125 shows as "12.5%". Other kinds show the raw
                        // value.
                        if (CheackNum == 37)
                        {
                            double k = System.Math.Round((double)NextRank.Prop[j].Value / 10, 1);
                            Text = k.ToString() + "%";
                        }

                        RankProp[j].text += "+" + Text.ToString();
                    }
                    else RankProp[j].text = string.Empty;
                }
            }

            #region Description:物品設置,Left下方

            // Counts satisfied requirement slots. The promote button needs all four.
            byte nicknunmber = 0;

            // Each pass clears the slot's old click listener, red dot and star image before
            // filling it again, so nothing is left over from the previous warrior or page.
            for (byte j = 0; j < 4; j++)
            {
                UI.mItemObj[j].mDot.SetActive(false);
                UI.mItemObj[j].StarImg.enabled = false;
                Button But = UI.mItemObj[j].itemImg.gameObject.GetComponent<Button>();
                But.onClick.RemoveAllListeners();
                // At the top rank every slot shows the lock icon and none counts, so the button
                // stays disabled.
                if (man.Officer != KindPos[1])
                {
                    var item = Singleton<GData>.Inst.GetItemType(NextRank.Item[j].ID);
                    // An item id of 65535 makes this slot a warrior slot. Any other id is a
                    // required item, shown with the bag count against the needed count.
                    if (NextRank.Item[j].ID != 65535)
                    {
                        UI.mItemObj[j].Name.text = GText.Get(item.Name);
                        UI.mItemObj[j].Name.color = GColor.GetColorLv(item.ColorLv);
                        UI.mItemObj[j].itemImg.overrideSprite = GFunction.GetItemIcon(item.ID);
                        UI.mItemObj[j].itemImg.rectTransform.sizeDelta = new Vector2(70, 70);
                        UI.mItemObj[j].itemImg.color = Color.white;
                        UI.mItemObj[j].SelectImg.enabled = false;
                        UI.mItemObj[j].img.sprite = GFunction.GetColorLvIcon(item.ColorLv);
                        Color col;
                        //物品是否足夠判定
                        if (GFunction.GetBagItemTotalNum(item.ID) >= NextRank.Item[j].Num)
                        {
                            nicknunmber++;
                            col = GColor.Game_Color_1;
                        }
                        else col = GColor.FontRed;

                        UI.mItemObj[j].Num.text = GText.ColorText(GFunction.GetBagItemTotalNum(item.ID).ToString(), col)
                        + "/" + NextRank.Item[j].Num;

                        // Item slots send 255 in their material byte.
                        SendPack[j] = 255;

                        // Copies the id so each click handler keeps its own value.
                        ushort itemid = NextRank.Item[j].ID;
                        But.onClick.AddListener(() =>
                        {
                            GFunction.ItemHint(itemid);
                        });
                    }
                    else
                    {
                        // The for-loop variable is shared across iterations, so without this copy
                        // every click handler would see the value j has after the loop ends.
                        byte pos = j;
                        But.onClick.AddListener(() =>
                        {
                            ClickSelectBtn(pos);
                        });
                        UI.mItemObj[j].Name.text = GText.Get(war.Name);
                        UI.mItemObj[j].Name.color = GFunction.GetWarColorLv(war.Rarity);
                        UI.mItemObj[j].img.sprite = GFunction.GetColorLvIcon((byte)(war.Rarity + 1));
                        UI.mItemObj[j].itemImg.overrideSprite = GFunction.GetWarriorIcon(war.ID);
                        UI.mItemObj[j].itemImg.rectTransform.sizeDelta = new Vector2(65, 65);
                        UI.mItemObj[j].Num.text = string.Empty;
                        // An empty pick (255) dims the slot and shows the select marker. A pick
                        // counts as satisfied and is recorded in SendPack.
                        if (Singleton<WarriorSys>.Inst.ManPack[j] == 255)
                        {
                            UI.mItemObj[j].SelectImg.enabled = true;
                            UI.mItemObj[j].itemImg.color = GColor.Game_Color_91;
                        }
                        else
                        {
                            nicknunmber++;
                            SendPack[j] = Singleton<WarriorSys>.Inst.ManPack[j];
                            UI.mItemObj[j].itemImg.color = Color.white;
                            UI.mItemObj[j].SelectImg.enabled = false;
                        }
                    }
                }
                else
                {
                    UI.mItemObj[j].SelectImg.enabled = false;
                    UI.mItemObj[j].itemImg.enabled = true;

                    UI.mItemObj[j].img.sprite = GFunction.GetColorLvIcon(0);
                    UI.mItemObj[j].itemImg.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(GConst.ITEM_LOCK_ICON);
                    UI.mItemObj[j].itemImg.rectTransform.sizeDelta = new Vector2(80, 80);
                    UI.mItemObj[j].Name.text = string.Empty;
                    UI.mItemObj[j].Num.text = string.Empty;
                }
            }
            // Cost colour only compares money with the fixed mPayCoin.
            if (mPayCoin <= Singleton<GPlayerData>.Inst.Money)//文字顏色
                CostCoin.color = GColor.Game_Color_21;
            else
                CostCoin.color = GColor.Game_Color_31;

            // The red dot first follows WarriorSys's rank-up check. The else branch below hides it
            // whenever the requirements are not all met.
            mDot.SetActive(Singleton<WarriorSys>.Inst.GetWarriorRankUpResult(nowID, true));

            // All four slots plus enough money enable the button and set mItemCheak, which
            // Send4_26 checks before sending.
            if (nicknunmber == 4
                && mPayCoin <= Singleton<GPlayerData>.Inst.Money)
            {
                mItemCheak = true;
                mUpdateBtn.interactable = true;
                mUpdateBtn.gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
            }
            else
            {
                mDot.SetActive(false);
                mItemCheak = false;
                mUpdateBtn.interactable = false;
                mUpdateBtn.gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
            }
            #endregion

            #endregion


            // Called last, after all texts and slots are filled.
            UI.ShowModel(nowID);
        }
        #endregion

        #region 私有
        /// <summary>
        /// 支援武將中物品的空白按鈕的點擊事件
        /// </summary>
        /// <param name="pos"></param>
        private void ClickSelectBtn(byte pos)
        {
            // Remembers the warrior, then goes back one page before opening the picker (page 16)
            // with mode 4, the warrior slot and the slot position. The flag makes InitData keep
            // the picks on return.
            nowID = UI.GetNowManID();
            UI.mLastSelectManIdx = nowID;
            MonoSingleton<UGUIManager>.Inst.LastPage();
            MonoSingleton<UGUIManager>.Inst.NextPage(16, new int[] { 4, nowID, pos });
            UI.isUI016CallBack = true;
        }

        /// <summary>
        /// 防呆：武將是主角不送禮物、沒主角給禮物不行
        /// </summary>
        private bool CheckSkill()
        {
            sSkillType skilldata;
            sSaveMan human = new sSaveMan();
            bool Use = true;
            for (int i = 0; i < 4; i++)
            {
                human = Singleton<GPlayerData>.Inst.GetWarrior(Singleton<WarriorSys>.Inst.ManPack[i]);
                if (human.SkillAy != null)
                {
                    for (int j = 0; j < human.SkillAy.Length; j++)
                    {
                        if (human.SkillAy[j].Id == 0 || i == 0 || i == 1)
                            Use = true;
                        skilldata = Singleton<GData>.Inst.GetSkillData(human.SkillAy[j].Id);
                        if (skilldata.Kind == 2)
                            Use = false;
                    }
                }
            }
            return Use;
        }

        /// <summary>
        /// 升職功能與條件
        /// </summary>
        private void Send4_26(GameObject obj, int num)
        {
            // Works only when the last RefreshUI found every requirement met. Otherwise it shows a
            // warning.
            if (mItemCheak)
            {
                sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(nowID);

                // The warrior in slot 0 is treated as the main character for the rank limit check
                // below.
                sSaveMan MainMan = Singleton<GPlayerData>.Inst.GetWarrior(0);

                // The rank is read from NextRank, the same rank RefreshUI shows, which from rank 1
                // jumps to KindPos[0].
                sRankType needData = NextRank;

                // Saves the warrior's current stats and power so Open_Success can show
                // before/after values.
                oldManTemp = Singleton<GPlayerData>.Inst.CountManTemp(nowID, man);
                oldPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint(nowID, oldManTemp);

                D.log("武將舊戰力 :" + oldPower);

                // The player's level must reach the next rank's level limit. The warning shows
                // that limit.
                if (needData.Lvlimit > Singleton<GPlayerData>.Inst.Lv)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(68738u) + needData.Lvlimit);
                    return;
                }

                // A non-main warrior cannot be promoted above the main character's office level.
                if (needData.OfficeLevel > Singleton<GData>.Inst.GetRankData(MainMan.Officer).OfficeLevel && !Singleton<WarriorSys>.Inst.IsPlayer(nowID))
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, string.Format(GText.Get(68737u),
                        GFunction.GetRankLvStr(needData.OfficeLevel)));
                    return;
                }

                // Request layout: the warrior slot followed by the four SendPack bytes.
                TPacket.PushByte(UI.GetNowManID());
                for (byte i = 0; i < 4; i++)
                {
                    TPacket.PushByte((byte)SendPack[i]);
                }
                GSocket.SendMsg(4, 26, true, null);
                D.log("協定發送:" + UI.GetNowManID());

            }
            else
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(68722u));
            }
        }

        /// <summary>
        /// Handles result codes from message 4/26. Code 1 is success, codes 2 to 5 show warnings,
        /// and other codes do nothing.
        /// </summary>
        public void Rcv_4_26(byte re)
        {
            D.log("4_26:"+re);
            switch (re)
            {
                // Open_Success must run before RefreshUI. It reads NextRank and writes the new
                // rank into player data, and only then does RefreshUI compute the following rank.
                case 1://升級成功
                    UI.ClearSelectManIdx();
                    Open_Success(nowID);
                    RefreshUI();
                    break;
                case 2://等級不符合
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(68734u));
                    break;

                case 3://身上金錢不足

                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(68735u));
                    break;

                case 4://訂定物品不夠

                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(68736u));
                    break;
                case 5://順位不對
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(68736u));
                    break;
            }
        }


        #region 升級介面
        // 開啟成功頁
        private void Open_Success(byte idx)
        {
            // Applies the promotion locally: sets Officer to NextRank's id and stores the warrior
            // back with SetWarrior before computing the new stats and power.
            sSaveMan human = Singleton<GPlayerData>.Inst.GetWarrior(nowID);
            //修改數值
            human.Officer = NextRank.ID;
            Singleton<GPlayerData>.Inst.SetWarrior(nowID, human, true);
            //Text
            sManTemp newManTemp = Singleton<GPlayerData>.Inst.CountManTemp(nowID, human);
            // newPower is used later by CloseSuccess, together with oldPower from Send4_26.
            newPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint(nowID, newManTemp);
            sRankType needData = Singleton<GData>.Inst.GetRankData(human.Officer);
            UI.PnlGetText.text = String.Format(GText.Get(20845u),
                GText.Get(Singleton<GData>.Inst.GetRankData(human.Officer).StringNum));

            //AddProp
            for (int h = 0; h < 3; h++)
            {
                // For each non-empty bonus of the new rank, shows its old and new totals. For kind
                // 37, the values of kind 9 are shown instead.
                if (needData.Prop[h].Kind != 0)
                {
                    int value = GFunction.GetManKindValue(needData.Prop[h].Kind, newManTemp);
                    if (needData.Prop[h].Kind == 37)
                    {
                        UpAtrText[h].text = GFunction.ItemEffect(9);
                        UpValueOld[h].text = GFunction.GetManKindValue(9, oldManTemp).ToString();
                        UpValueNew[h].text = GFunction.GetManKindValue(9, newManTemp).ToString();
                    }
                    else
                    {
                        UpAtrText[h].text = GFunction.ItemEffect(needData.Prop[h].Kind);
                        UpValueOld[h].text = GFunction.GetManKindValue(needData.Prop[h].Kind, oldManTemp).ToString();
                        UpValueNew[h].text = value.ToString();
                    }
                }
            }
            //SetModel
            Transform test = UI.SuccessPage.transform.FindChild("Unit").FindChild("Model_Position");
            // The model on the success page is loaded into render slot 9, separate from slots 0 to
            // 2 used by the scroll list.
            ShowModel(idx, test);
            UI.SuccessPage.SetActive(true);

            // Both effect handles go to the window's mhEffect, which the window's CloseSuccess
            // returns.
            UI.mhEffect[0] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, (ushort)26, true, UI.mEffectObj[0].transform);
            UI.mhEffect[1] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, (ushort)52, true, UI.mEffectObj[1].transform);
        }

        //顯示模型
        void ShowModel(byte manIdx, Transform trans)
        {
            // Same model choice as the window's ShowModel, but drawn at the success page's anchor.
            // EndLoadModel runs once loading completes.
            sSaveMan human = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
            sWarriorType warrior = Singleton<GData>.Inst.GetWarriorData(human.ID);

            ushort npcModel = warrior.EvoModule[human.EvoLevel.Lv - 1];

            Appearance app;
            if (npcModel != 0)
                app = new Appearance(npcModel, warrior, human.EvoLevel.Lv - 1);
            else
                app = new Appearance(0, (EGender)warrior.Sex, (ECareer)(byte)1);

            CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(9, trans, app, EndLoadModel));
        }

        //動畫
        void EndLoadModel(int idx, GameObject obj = null)
        {
            // Plays the victory animation on the slot the model was loaded into.
            RenderTextureManager.PlayAni(idx, EPlayAniType.Victory);
        }
        #endregion

        #endregion
        /// <summary>
        /// Rank name text id is 69500 plus the rank level, for example 69503 for level 3.
        /// </summary>
        private string GetRank(byte lv)
        {
            return GText.Get((69500u + lv));
        }

        public void CloseUI()
        {
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }

        public void LastUI()
        {
            MonoSingleton<UGUIManager>.Inst.LastPage();
        }

        public void UpdateFx()
        {
        }

        public void Rcv_4_27(byte kind)
        {
            
        }

        /// <summary>
        /// Shows the power change from the value saved in Send4_26 to the value computed in
        /// Open_Success.
        /// </summary>
        public void CloseSuccess()
        {
            Singleton<ShowSys>.Inst.AddPowerStep(oldPower, newPower);
            Singleton<ShowSys>.Inst.Show();
        }
    }

    /// <summary>
    /// Star (rank) page for ranks 1 to 7. RefeashUI compares the current rank's base values with
    /// the next rank's and fills four requirement slots. SendUpdate may ask for confirmation, and
    /// SendUISell sends the request through UIConsumeSys using the EUISell entry for the current
    /// rank. On success, OpenSuccess raises the rank locally and opens the success page.
    /// </summary>
    [Serializable]
    public class WarriorStarUI : IMain, IPnlGet
    {
        public GameObject mPage;
        public Image LStarImg;
        public Image RStarImg;
        public ValueText[] LValue;
        public ValueText[] RValue;
        public Button DoBtn;

        public Image SSkillicon;
        public Text SSkillText;
        public Text SSkillName;
        public GameObject SSkillG;
        public GameObject SHideG;
        public GameObject MaxHideG;
        public Text MaxLvText;
        public Text costCoin;

        /// <summary>
        /// One consume entry per starting rank 1 to 6, indexed by Rank - 1.
        /// </summary>
        private EUISell[] mEuisell ={
                                     EUISell.UI022_WarriorStarUI_0,
                                     EUISell.UI022_WarriorStarUI_1,
                                     EUISell.UI022_WarriorStarUI_2,
                                     EUISell.UI022_WarriorStarUI_3,
                                     EUISell.UI022_WarriorStarUI_4,
                                     EUISell.UI022_WarriorStarUI_5
                                 };

        /// <summary>
        /// Next prices for the six entries, filled asynchronously by InitData. They stay 0 until
        /// the reply arrives.
        /// </summary>
        private UInt32[] CostVaule = new UInt32[6];

        /// <summary>
        /// Number of satisfied slots in the current refresh. Four enables DoBtn.
        /// </summary>
        private byte ckeck;
        private UI022_WarriorUpgrade mUI;
        /// <summary>
        /// Makes the first InitData clear any picks left from another page.
        /// </summary>
        private bool firstShow = true;
        public byte mNowManIdx;
        /// <summary>
        /// Chosen material slots copied from WarriorSys.ManPack during refresh.
        /// </summary>
        public byte[] SendPack = new byte[4];


        public UI022_WarriorUpgrade UI
        {
            get { if (mUI == null) { mUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(22) as UI022_WarriorUpgrade; } return mUI; }
        }

        #region Public

        /// <summary>
        /// Binds DoBtn on every call. Removing listeners first keeps one handler.
        /// </summary>
        public void InitData()//UI通用階段初始化
        {
            if (firstShow)
            {
                firstShow = false;
                UI.ClearSelectManIdx();
            }
            UI.mPropPage.SetActive(true);
            UI.ItemGroup.SetActive(true);
            DoBtn.onClick.RemoveAllListeners();

            DoBtn.onClick.AddListener(()=>
            {
                SendUpdate();
            });

            //改為界面切換,一進來時的狀態
            //武將UI回傳後的狀態
            if (!UI.isUI016CallBack)
            {
                // A normal entry clears chosen materials and jumps to an upgradable warrior. A
                // return from the picker only consumes the flag.
                UI.ClearSelectManIdx();
                UI.MoveToCanUpWarrior();
            }
            else
            {
                UI.isUI016CallBack = false;
            }

            // Queries all six prices without waiting for them. If the query fails, only a warning
            // is logged.
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(mEuisell, (success, id) =>
                {
                    if (!success)
                    {
                        D.warn("獲取介消失敗");
                        return;
                    }

                    for (int i = 0; i < id.Length;i++)
                    {
                        CostVaule[i] = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[i]);
                    }
                }, false);
        }

        public void OnCange()//有在做改變的時候,刷新界面
        {
            RefeashUI();
        }

        #endregion

        #region Private

        /// <summary>
        /// 新版界面
        /// </summary>
        private void RefeashUI()
        {
            // Rebuilds the star page for WarriorSys's current warrior. If the selection changed,
            // chosen materials are cleared first.
            byte statsNum = Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx();
            if (mNowManIdx != statsNum)
                UI.ClearSelectManIdx();//防止已顯示到再點又要重新加入
            mNowManIdx = statsNum;

            // The satisfied-slot counter restarts each refresh.
            ckeck = 0;
            sSaveMan human = Singleton<GPlayerData>.Inst.GetWarrior(UI.mNowManIdx);
            sWarriorType warrior = Singleton<GData>.Inst.GetWarriorData(human.ID);

            // Star sprites are named "bk25" followed by the rank, so rank 3 uses "bk253".
            string str = "bk25{0}";

            string lastStr = String.Format(str, human.Rank);
            LStarImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(lastStr);

            //計算加成值
            sManTemp mTemp = new sManTemp();
            sAddTemp aTemp = new sAddTemp();
            GCalculate.CountTotalBaseValue(ref mTemp, aTemp, human);
            LValue[0].Value.text = mTemp.BaseValue.STR.ToString();
            LValue[1].Value.text = mTemp.BaseValue.INT.ToString();
            LValue[2].Value.text = mTemp.BaseValue.LED.ToString();
            LValue[3].Value.text = mTemp.BaseValue.POL.ToString();
            LValue[4].Value.text = mTemp.BaseValue.SEP.ToString();

            // The cost text is updated only below rank 7, using the price of entry Rank - 1.
            if (human.Rank < 7)
            {
                costCoin.text = CostVaule[human.Rank - 1].ToString();           
            }

            // The right side uses the rank plus one, so rank 3 previews rank 4 values with sprite
            // "bk254". At rank 7 both sides show the same rank.
            sManTemp mTemp1 = new sManTemp();
            sSaveMan hunmanScrt = human;
            if (hunmanScrt.Rank < 7)
            {
                hunmanScrt.Rank = (byte)(hunmanScrt.Rank + 1); //如果武將階級<7，則讀取下一個等級的數值
            }
            GCalculate.CountTotalBaseValue(ref mTemp1, aTemp, hunmanScrt);
            RValue[0].Value.text = mTemp1.BaseValue.STR.ToString();
            RValue[1].Value.text = mTemp1.BaseValue.INT.ToString();
            RValue[2].Value.text = mTemp1.BaseValue.LED.ToString();
            RValue[3].Value.text = mTemp1.BaseValue.POL.ToString();
            RValue[4].Value.text = mTemp1.BaseValue.SEP.ToString();

            string lastStr1 = String.Format(str, hunmanScrt.Rank);

            RStarImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(lastStr1);
            // The next star's requirements drive the four slots below.
            sWarriorStar starData = Singleton<GData>.Inst.GetNextStarData(human);

            //按鈕設定
            for (byte i = 0; i < 4; i++)
            {
                // Old click listeners, red dots and star images are cleared before the slot is
                // filled.
                Button button = UI.mItemObj[i].itemImg.gameObject.GetComponent<Button>();
                button.onClick.RemoveAllListeners();

                UI.mItemObj[i].mDot.SetActive(false);
                UI.mItemObj[i].StarImg.enabled = false;

                // A slot is shown blank and counts as satisfied at rank 7, when its item id is
                // 65535, or when the selection is slot 0 holding warrior ID 1 or 2.
                if(human.Rank == 7 || starData.Item[i].ID == 65535
                    || ((UI.mNowManIdx == 0) && ((human.ID == 1) || (human.ID == 2))))
                {
                    UI.mItemObj[i].Name.text = String.Empty;
                    UI.mItemObj[i].Num.text = string.Empty;
                    UI.mItemObj[i].SelectImg.enabled = false;
                    UI.mItemObj[i].itemImg.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_65532");
                    UI.mItemObj[i].img.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk044");
                    UI.mItemObj[i].itemImg.rectTransform.sizeDelta = new Vector2(70, 70);
                    UI.mItemObj[i].itemImg.color = GColor.Game_Color_0;

                    ckeck++;
                }

                else if (starData.Item[i].ID == 0)
                {
                    // An item id of 0 makes this a warrior slot. The copied index gives each click
                    // handler its own position.
                    byte pos = i;
                    button.onClick.AddListener(() =>
                    {
                        ClickSelectBtn(pos);
                    });
                    UI.mItemObj[i].Name.text = GText.Get(warrior.Name);
                    UI.mItemObj[i].Name.color = GFunction.GetWarColorLv(warrior.Rarity);
                    UI.mItemObj[i].img.sprite = GFunction.GetColorLvIcon((byte)(warrior.Rarity + 1));
                    UI.mItemObj[i].itemImg.overrideSprite = GFunction.GetWarriorIcon(warrior.ID);
                    UI.mItemObj[i].itemImg.rectTransform.sizeDelta = new Vector2(65, 65);



                    UI.mItemObj[i].Num.text = string.Empty;

                    // With no pick yet, the red dot shows if at least one unused copy of this
                    // warrior ID exists. A chosen pick counts, is copied into SendPack, and shows
                    // its rank sprite.
                    if (Singleton<WarriorSys>.Inst.ManPack[i] == 255)
                    {
                        if (Singleton<WarriorSys>.Inst.GetWariiorNum(human.ID, WarriorSys.ShowKind.NoUse) >= 1)
                        {
                            UI.mItemObj[i].mDot.SetActive(true);
                        }
                        UI.mItemObj[i].SelectImg.enabled = true;
                        UI.mItemObj[i].itemImg.color = GColor.Game_Color_91;
                    }
                    else
                    {
                        ckeck++;
                        SendPack[i] = Singleton<WarriorSys>.Inst.ManPack[i];
                        UI.mItemObj[i].itemImg.color = Color.white;
                        UI.mItemObj[i].SelectImg.enabled = false;

                        UI.mItemObj[i].StarImg.enabled = true;
                        UI.mItemObj[i].StarImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk25" + Singleton<GPlayerData>.Inst.GetWarrior(SendPack[i]).Rank);
                    }
                }
                else
                {
                    // Item slots count only when the bag holds enough. The count turns red
                    // otherwise.
                    var item = Singleton<GData>.Inst.GetItemType(starData.Item[i].ID);
                    Color col;

                    if (GFunction.GetBagItemTotalNum(item.ID) >= starData.Item[i].Num)
                    {
                        col = GColor.Game_Color_1;
                        ckeck++;
                    }
                    else
                    {
                        col = GColor.FontRed;
                    }
                    UI.mItemObj[i].Name.text = GText.Get(item.Name);
                    UI.mItemObj[i].Name.color = GColor.GetColorLv(item.ColorLv);
                    UI.mItemObj[i].itemImg.overrideSprite = GFunction.GetItemIcon(item.ID);
                    UI.mItemObj[i].itemImg.rectTransform.sizeDelta = new Vector2(70, 70);
                    UI.mItemObj[i].itemImg.color = Color.white;
                    UI.mItemObj[i].SelectImg.enabled = false;

                    UI.mItemObj[i].img.sprite = GFunction.GetColorLvIcon(item.ColorLv);
                    UI.mItemObj[i].Num.text = GText.ColorText(GFunction.GetBagItemTotalNum(item.ID).ToString(), col)
                    + "/" + starData.Item[i].Num;
                }
            }
            //按鈕是否亮顯

            if (ckeck < 4)
            {
                // Fewer than four satisfied slots greys and disables the button.
                DoBtn.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
                DoBtn.interactable = false;
            }

            else
            {
                DoBtn.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
                DoBtn.interactable = true;
            }

            #region 升星界面

            // Rank 7, and slot 0 with warrior ID 1 or 2, swap the normal group for the max-level
            // text.
            if (human.Rank == 7 || ((UI.mNowManIdx == 0) && ((human.ID == 1) || (human.ID == 2))))
            {
                MaxHideG.SetActive(false);
                MaxLvText.gameObject.SetActive(true);
            }
            else
            {
                MaxHideG.SetActive(true);
                MaxLvText.gameObject.SetActive(false);
            }

            UI.ShowModel(UI.mNowManIdx);
            #endregion
        }

        /// <summary>
        /// 支援武將中物品的空白按鈕的點擊事件
        /// </summary>
        private void ClickSelectBtn(byte pos)
        {
            // Filters the warrior list to candidates for this warrior before opening the picker.
            UI.mLastSelectManIdx = UI.mNowManIdx;
            Singleton<WarriorSys>.Inst.UpdateWarriorList(UI.mNowManIdx, WarriorSys.ShowAptKind.All);
            // With no candidates, it shows a warning and restores the full list instead of opening
            // the picker.
            if (Singleton<WarriorSys>.Inst.GetWarriorDataCount() == 0)//武將為空
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(21604u));
                //改回原設置
                Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal, false);
            }
            else
            {
                // Opens page 16 in mode 6 with the warrior slot and the slot position. The flag
                // keeps the picks when this page initialises again.
                MonoSingleton<UGUIManager>.Inst.NextPage(16, new int[] { 6, UI.mNowManIdx, pos });//打開武將王列表

                UI.isUI016CallBack = true;
            }
        }

        /// <summary>
        /// 由UI016得到的武將資訊
        /// </summary>
        public void SetWarriorSelect(byte Idx)
        {
            // Restores the full warrior list, then returns to this window.
            Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal, false);
            MonoSingleton<UGUIManager>.Inst.LastPage();
        }

        private void SendUpdate()
        {
            // Looks at the material warrior at ManPackPos. If its rank is above its rarity plus
            // one (for example rarity 2 with rank 4), a confirmation dialog appears first and
            // confirming sends. Otherwise the request is sent directly.
            sSaveMan mManPosData = Singleton<GPlayerData>.Inst.GetWarrior(Singleton<WarriorSys>.Inst.ManPack[Singleton<WarriorSys>.Inst.ManPackPos]);
            sSaveMan mNowManData = Singleton<GPlayerData>.Inst.GetWarrior(UI.mNowManIdx);
            sWarriorType mWarData = Singleton<GData>.Inst.GetWarriorData(mManPosData.ID);
            if (mManPosData.Rank > mWarData.Rarity + 1)
            {
                string mWarEvent = string.Empty;
                mWarEvent += GText.Get(69746u);
                Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(69745u),
                    mWarEvent, null, 0, null,
                    0, string.Empty, (obj, num) => { SendUISell(mNowManData); }, 
                    0, string.Empty);
            }
            else
            {
                SendUISell(mNowManData);
            }
        }

        private void SendUISell(sSaveMan man)
        {
            // Uses the consume entry for the current rank: rank 3 uses index 2.
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(mEuisell[man.Rank - 1], (success, id) =>
                {
                    if (success)
                    {
                        // Request layout: the warrior slot followed by the four ManPack bytes.
                        // Rcv_Update receives the result.
                        TPacket.PushByte((byte)(UI.mNowManIdx));
                        for (byte i = 0; i < 4; i++)
                        {
                            TPacket.PushByte((byte)(Singleton<WarriorSys>.Inst.ManPack[i]));
                        }
                        TPacket.SendBufToTemp();
                        Singleton<UIConsumeSys>.Inst.Send_UIConsume(id[0], TPacket.TempBuf, Rcv_Update, 0);
                    }
                }, true, 0);
        }

        #endregion

        #region 升星控制

        private void Rcv_Update(bool success, EUISell id)
        {
            // OpenSuccess runs before the picks are cleared and RefeashUI runs, so the refresh
            // already sees the raised rank.
            if (success)
            {
                D.log("成功");
                OpenSuccess();
                UI.ClearSelectManIdx();
                RefeashUI();
            }
            else
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(980068u));
            }
        }
        #endregion

        #region 升級界面

        // 開啟成功頁
        public void OpenSuccess()
        {
            // Raises the rank by one locally and stores it with SetWarrior, then shows the success
            // text, model and two effects.
            sSaveMan human = Singleton<GPlayerData>.Inst.GetWarrior(UI.mNowManIdx);
            sWarriorType warrior = Singleton<GData>.Inst.GetWarriorData(human.ID);
            human.Rank++;
            Singleton<GPlayerData>.Inst.SetWarrior(UI.mNowManIdx, human, true);
            UI.PnlGetText.text = String.Format(GText.Get(21582u),GText.Get(warrior.Name),human.Rank);

            Transform test = UI.SuccessPage.transform.FindChild("Unit").FindChild("Model_Position");
            ShowModel(UI.mNowManIdx, test);
            UI.SuccessPage.SetActive(true);

            // Both effect handles go to mhEffect, which the window's CloseSuccess returns.
            UI.mhEffect[0] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, (ushort)51, true, UI.mEffectObj[0].transform);
            UI.mhEffect[1] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, (ushort)52, true, UI.mEffectObj[1].transform);
            //檢查
            if ((human.Rank == 4 || human.Rank == 5 || human.Rank == 6) && UI.mNowManIdx != 0)
            {
                // Reaching rank 4, 5 or 6 on a warrior outside slot 0 shows the skill at
                // SkillAy[Rank - 2]: new rank 5 reads SkillAy[3]. Otherwise the skill area is
                // hidden and a fixed text is shown.
                SHideG.SetActive(true);
                sSkillType skillData = Singleton<GData>.Inst.GetSkillData(human.SkillAy[human.Rank-2].Id);
                SSkillicon.sprite = GFunction.GetSkillIcon(skillData.Icon);
                SSkillName.text = GText.Get(skillData.Name);
                SSkillText.text = Singleton<WarriorSys>.Inst.GetSkillInfoStr(skillData.ID,1);
            }
            else  //無效果直接隱藏
            {
                SHideG.SetActive(false);
                SSkillicon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_65532");
                SSkillText.text = GText.Get(21603u);
            }
        }

        //顯示模型
        void ShowModel(byte manIdx, Transform trans)
        {
            // Same model choice as the window's ShowModel, loaded into render slot 9 at the
            // success page's anchor.
            sSaveMan human = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
            sWarriorType warrior = Singleton<GData>.Inst.GetWarriorData(human.ID);
            ushort npcModel = warrior.EvoModule[human.EvoLevel.Lv - 1];

            Appearance app;

            if (npcModel != 0)
                app = new Appearance(npcModel, warrior, human.EvoLevel.Lv - 1);
            else
                app = new Appearance(0, (EGender)warrior.Sex, (ECareer)(byte)1);

            CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(9, trans, app, EndLoadModel));
        }

        //動畫
        void EndLoadModel(int idx, GameObject obj = null)
        {
            // Plays the victory animation once the success-page model has loaded.
            RenderTextureManager.PlayAni(idx, EPlayAniType.Victory);
        }
        #endregion
        public void CloseSuccess()
        {

        }
        public void LastUI()
        {
            MonoSingleton<UGUIManager>.Inst.LastPage();
        }

        public void CloseUI()
        {
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }

        public void UpdateFx()
        {

        }
    }
    #endregion
}
