/*
 * Runs the main in-game HUD. It lays out the function buttons in placement groups from GData's
 * button table, and keeps player stats, currencies, experience and buff icons current. It switches
 * layout between normal, dungeon and activity modes through the static NowKind. OnShow registers
 * the watchers, refreshes every panel and restores the bottom bar, while hiding unregisters them
 * and drops queued messages. Update runs a half-second throttled tick for red dots, timers and
 * countdowns, and folds the bottom and top panels away while the player walks. The flags
 * nowDownUIStatus, hideByPlayer, curMoving and showRightUI are shared by click handlers, tutorial
 * hooks and that movement logic.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using MyIails;

public partial class UI002_Main : BaseUGUI, IWatcher<ESceneStatus>
{

	#region 通用变量

	private const float MOVE_TIME = 0.3f;

	private const string VIP_ICON_NAME = "bk163";

	/// <summary>
	/// Spacing between consecutive visible buttons in a group. It is the horizontal step in the
	/// top-right row, both steps in the right grid, and the amount the bottom bar's shown position
	/// shrinks per top-right button.
	/// </summary>
	public float mMainBtnOffset = 66;

	/// <summary>
	/// Buttons per column in the right grid. With 4, the fifth visible button (count 4) wraps to
	/// the next column: y offset 0, x offset -66.
	/// </summary>
	public int mRightBtnShowCount = 4;

	/// <summary>
	/// 主界面主按钮gameobject
	/// </summary>
	public GameObject[] mMainBtnAy;
	/// <summary>
	/// Parallel to mMainBtnAy; it caches each button's "L01" label. Entries are filled lazily the
	/// first time a button is shown, so a non-null entry also means that button has been visible at
	/// least once.
	/// </summary>
	public Text[] mMainBtnNameAy;

	/// <summary>
	/// Indexed by the position of a placement kind in Enum.GetValues(EMainBtnPlaceKind), as is
	/// mMainBtnBasePosAy, so both arrays must follow the enum's value order.
	/// </summary>
	public Transform[] mMainBtnParentAy;

	/// <summary>
	/// 主界面主按钮坐标位置
	/// </summary>
	public Vector3[] mMainBtnBasePosAy;

	/// <summary>
	/// Fixed slots for the minimap group, taken by how many buttons in that group are already
	/// visible.
	/// </summary>
	public Vector3[] mMinMapPosAy;

	/// <summary>
	/// 新手指引按钮
	/// </summary>
	public GameObject mNextTeach;
	public Image mNextImage;
	public Text mNextMsg;

	/// <summary>
	/// 顶部界面
	/// 0战力
	/// 1VIP
	/// 2玩家信息
	/// </summary>
	public GameObject[] mTopValueAy;

	/// <summary>
	/// Set again by OnLoadComplete and consumed by the first Set_G_Down_UI after a load.
	/// </summary>
	private bool initUI = true;

	/// <summary>
	/// 章节选关
	/// </summary>
	public GameObject Button_ChapterSelect;

	/// <summary>
	/// 底部功能按钮
	/// </summary>
	public GameObject pnl_G_Down;

	/// <summary>
	/// 右侧功能按钮
	/// </summary>
	public GameObject pnl_G_Right;

	/// <summary>
	/// 顶部其他信息，滑出
	/// </summary>
	public GameObject pnl_G_Top;

	/// <summary>
	/// 右侧功能显示切换按钮
	/// </summary>
	public Button btn_Ctrl_G_right;
	public Image image_Ctrl_G_right;
	public Image image_BG_right;

	//底部功能排列方式
	public GridLayoutGroup grid_G_down;

	//文本
	public Text mNameText;
	public Text mLvText;
	public Text mFightText;
	public Text mMoneyText;
    public Text mGoldMoneyText;//钻石
    public Text mFakeMoneyText;  // 奇币
    public Text mPowerText;
	public Text mPowerRegenerationText;
	public Text mMagicBoxStatus;
	public Text mChangeBranchText;
	public Text LimitedProductText;

	//界面收缩按钮
	public enum ENowDownUI : byte
	{
		Show = 0,     //展开中的UI
		Hide = 1,     //收缩中的UI  
	}

    public Button btnCtrlG_Down;

    public Image imageCtrlG_Down;

    public Animator aniCtrlG_Down;

    /// <summary>
    /// When a caller sets this before the HUD shows, OnShow clears it and goes through ShowDownUI
    /// instead of the default restore.
    /// </summary>
    public static bool isShowDownUI = false;

    /// <summary>
    /// Static and chosen only by ResetMainKind. Layout, countdowns, achievement colours and the
    /// exit button all read it.
    /// </summary>
    public static MainUIKind NowKind = MainUIKind.Normal;

	/// <summary>
	///  玩家手动点击收缩/舒张，则自动寻路移动时，不展开
	/// </summary>
	public static bool hideByPlayer = false;

	/// <summary>
	/// Anchored position that slides the bottom bar off-screen. POS_SHOW_G_DOWN is derived from it.
	/// </summary>
	private static readonly Vector2 POS_HIDE_G_DOWN = new Vector2(530, 0);
	/// <summary>
	/// Recomputed in ResetMainUIBtn. With 3 visible top-right buttons and offset 66 it becomes
	/// max(530 - 198, 0) = 332, and it never goes below 0.
	/// </summary>
	private Vector2 POS_SHOW_G_DOWN = new Vector2(0, 0);

	public Button btnTeamInformation;
	public Button btnDisCount;
	public Sprite spritePlayerIcon;
	public Image imagePlayerIcon;
	public Image imageEXP;
	public Image imageVIP;
	public Text lblVIP;

	//红点					
	public GameObject mBagDot;
	public GameObject mDailyEventDot;
	public GameObject mDailySignDot;
	public GameObject mG_RightDot;
	public GameObject mCelebrationDot;
	public GameObject mCelebrationFirst7DayEventDot;
	public GameObject mCelebrationActiveEventDot;
	public GameObject mArchDot;
	public GameObject mFriendsDot;
	public GameObject FirstPurchase;
	public GameObject FirstPurchaseDot;
	public GameObject mMailDot;
	public GameObject mSwornDot;
	public GameObject mWarriorDot;
	public GameObject mTrainDot;
	public GameObject StoreDot;
	public GameObject mFormationDot;
	public GameObject mSeekDot;
	public GameObject mActiveDoorDot;

	/// <summary>
	/// 关卡选择
	/// </summary>
	public GameObject mChapterLevelDot;
	public GameObject mFactionDot;
    public GameObject LimitedProductSelf;


    //魔盒背景
    public Image mMagicBoxAniBg;

    //迷你地图背景图
    public Image mMiniMapBG;

    //buf
    public Button btnBuf;
    public GridLayoutGroup gridBuf;  // 容器
    public Image[] imageBufAy;

    /// <summary>
    /// UI007的Mono引用，需要掉用UI007的方法，但又不想建UI007的类对象
    /// </summary>
    public UI007_Buf BufUI;

    /// <summary>
    /// Most Open* handlers return early while this is Hide, so clicks on a folded bar are ignored.
    /// </summary>
    public ENowDownUI nowDownUIStatus = ENowDownUI.Show;
	/// <summary>
	/// Whether the right panel should be open. ShowRightPnl reads this field, not its argument, for
	/// the arrow rotation.
	/// </summary>
	bool showRightUI;

	/// <summary>
	/// Last movement state seen by Update. It lets SetMovingUI and the stop branch in Update act
	/// only on a change.
	/// </summary>
	bool curMoving = false;



    //副本信息面板
    public Text Text_EndTime;
    public Text Text_Shrink;
	public GameObject Panel_Dungeon;
	public GameObject Panel_DungeonMsg;
    public RectTransform Rect_ImageShrinkBG;
	public GameObject Panel_Achieve;
    public Text Text_Achieve0;
    public Text Text_Achieve1;
    public Text Text_Achieve2;
    public Image Image_Reward;
    public Text Text_Reward;
    public Button btnExitDungeon;
    public Text Text_ExitDungeon;
    /// <summary>
    /// True while a red blink tween runs, so UpdateTime does not start overlapping ones.
    /// </summary>
    bool showFlicker;
    /// <summary>
    /// One-shot flag for the last-minute warning, re-armed each time a dungeon or activity layout
    /// is applied.
    /// </summary>
    bool showTimeUPMsg;
    #endregion

    public Button btnPub;

    /// <summary>
    /// Accumulates deltaTime so the body of Update runs roughly every half second.
    /// </summary>
    float mTimeCount;//时间计时
    /// <summary>
    /// True only while the local map is embedded in the minimap background, which makes Update
    /// redraw it as the player moves.
    /// </summary>
    bool bMoveMiniMap;

    float resolution;//分辨率

    TimeSpan mTimeSpan;

    #region 属性
    /// <summary>
    /// Looked up on every access and may be null while the map UI isn't loaded; callers test it
    /// with Unity's bool conversion.
    /// </summary>
    public UI041_WordMap UI041
	{
		get
		{
			return MonoSingleton<UGUIManager>.Inst.GetUIComponent((ushort)EUINum.MapUI) as UI041_WordMap;
		}
	}

	public UI004_Loading UI004
	{
		get
		{
			return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.UI004_Loading) as UI004_Loading;
		}
	}
	#endregion


	#region 控制UI界面显示

	const byte Max_ShowMsg = 5;//最多缓存数量

	/// <summary>
	/// The constructor argument is only the initial capacity, so the queue still grows past five
	/// entries.
	/// </summary>
	public Queue<UnityEngine.Events.UnityAction> ShowMsgQueue = new Queue<UnityEngine.Events.UnityAction>( Max_ShowMsg );

	/// <summary>
	/// 当在主界面时可以即时显示已关闭的提示推送/否则缓存到队列中
	/// </summary>
	private void ShowMsg()
	{
		while ( ShowMsgQueue.Count > 0 )
		{
			var action = ShowMsgQueue.Dequeue();
			action.Invoke();
		}
	}

	//战斗/副本中、展开右侧UI
	public void ChangeMainStage()
	{
		// ResetMainKind must run first because ResetMainUi switches on the NowKind it sets.
		ResetMainKind();
		ResetMainUi();
	}

	void ResetMainKind()
	{
		// An activity scene wins over the dungeon flag, so a dungeon inside an activity scene uses
		// the Active layout.
		if ( MonoSingleton<SceneSys>.Inst.isActivityScene )
			NowKind = MainUIKind.Active;
		else
			NowKind = MonoSingleton<DungeonSys>.Inst.InDungeon ? MainUIKind.Dungeon : MainUIKind.Normal;
	}

	void ResetMainUi()
	{
		// Dungeon and Active both fold the top and right panels and show the exit button. Only
		// Dungeon shows the reward-box count and starts the auto-dungeon system; Normal and Active
		// switch it off.
		switch( NowKind )
		{
			case MainUIKind.Normal:
				SetImageVIP( true );
				
				btn_Ctrl_G_right.gameObject.SetActive( true );
				btnExitDungeon.gameObject.SetActive( false );
				Image_Reward.gameObject.SetActive( false );

				ResetMainUIBtn();
				SetAchieveDate( false );
				MonoSingleton<AutoDungeonSys>.Inst.AutoSysSwitchOn( false );
			break;

		    case MainUIKind.Dungeon:
				Set_G_Top_UI( false );
				Set_G_Right_UI( false );

				btn_Ctrl_G_right.gameObject.SetActive( false );
				btnExitDungeon.gameObject.SetActive( true );
				Text_ExitDungeon.text = GText.Get( 20699 );//"退出副本";
				Image_Reward.gameObject.SetActive( true );

				ResetMainUIBtn();
				SetAchieveDate( true );

				Text_Reward.text = MonoSingleton<DungeonSys>.Inst.GetRewardBoxSum().ToString();
				MonoSingleton<AutoDungeonSys>.Inst.AutoSysInit();
				showTimeUPMsg = true;
				break;

		    case MainUIKind.Active:
				Set_G_Top_UI( false );
		        Set_G_Right_UI( false );

		        btn_Ctrl_G_right.gameObject.SetActive( false );
				btnExitDungeon.gameObject.SetActive( true );
				Image_Reward.gameObject.SetActive( false );
                Text_ExitDungeon.text = GText.Get( 20699 );//"退出副本";

				ResetMainUIBtn();
				SetAchieveDate( true );
				MonoSingleton<AutoDungeonSys>.Inst.AutoSysSwitchOn( false );
				showTimeUPMsg = true;
		    break;
		}
		// Cleared so a fresh countdown can start blinking at once.
		showFlicker = false;
	}

	//右侧界面展开/收起
	public void ShowRightPnl( bool show )
	{
		// The arrow follows the field showRightUI, so callers update the field before calling. An
		// open panel turns the arrow 90 degrees.
		pnl_G_Right.gameObject.SetActive( show );

		if ( showRightUI )
		{
			image_Ctrl_G_right.rectTransform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 90 ) );
		}
		else
		{
			image_Ctrl_G_right.rectTransform.localRotation = Quaternion.Euler( Vector3.zero );
		}
	}

	public void ResetMainUIBtn()
	{
	    // The label cache is allocated on first use with one slot per button.
	    if ( mMainBtnNameAy == null || mMainBtnNameAy.Length == 0 )
	    {
	        mMainBtnNameAy = new UnityEngine.UI.Text[mMainBtnAy.Length];
	    }

        bool btnShow = false;
		int btnIdx = 0;
		int count = 0;
        Vector3 pos = Vector3.zero;
	    GameObject _go;

        // Index h follows Enum.GetValues order, which sorts by underlying value; mMainBtnParentAy
        // and mMainBtnBasePosAy are read with the same h.
        Array placeAy = Enum.GetValues(typeof(EMainBtnPlaceKind));
		for ( int h = 0; h < placeAy.Length; h++ )
		{
			var place = (EMainBtnPlaceKind)placeAy.GetValue( h );
			// count is the number of visible buttons placed so far in this group, reset per group.
			count = 0;

		    var list = Singleton<GData>.Inst.GetMainBtnList( (byte) place );
			for ( int j = 0; j < list.Count; j++ )
			{
				// Table Idx is 1-based, so Idx 1 maps to slot 0. Rows pointing outside mMainBtnAy
				// are skipped entirely.
				btnIdx = (int)( list[j].Idx - 1 );
				//通过新手引导的
				if ( GUtil.CheckIndex( mMainBtnAy, btnIdx ) )
					btnShow = GFunction.CheckMainUIShow( list[j], NowKind );
				else
					continue;

				// Hidden buttons are still reparented and positioned, but count only advances for
				// shown ones, so a hidden button sits where the next visible one will go.
				mMainBtnAy[btnIdx].SetActive( btnShow );
                mMainBtnAy[btnIdx].transform.SetParent( mMainBtnParentAy[h] );
                switch ( place )
                {
                    case EMainBtnPlaceKind.EMBPK_G_Top_Right:
                        pos = mMainBtnBasePosAy[h];
                        // For example, the third visible button (count 2) with offset 66 sits 132
                        // right of the group's base position.
                        pos.x += count * mMainBtnOffset;
                        break;
                    case EMainBtnPlaceKind.EMBPK_G_MINI_Other:
                        pos = mMinMapPosAy[count];
                        break;
                    case EMainBtnPlaceKind.EMBPK_G_Right:
                        pos = mMainBtnBasePosAy[h];
                        // Row is count modulo per-column and column is count divided by it. With 4
                        // per column, count 6 gives y -= 2*66 and x -= 1*66.
                        pos.y -= count % mRightBtnShowCount * mMainBtnOffset;
                        pos.x -= count / mRightBtnShowCount * mMainBtnOffset;
                        break;
                }
                // Bottom-group buttons are only reparented; their position is not set here.
                if ( place != EMainBtnPlaceKind.EMBPK_G_Down )
                {
                    mMainBtnAy[btnIdx].transform.localPosition = pos;
                }

                if ( btnShow )
                {
                    // The label text is written only when the Text is first found, so later title
                    // changes must be written directly, as the Purchase title is below.
                    if ( mMainBtnNameAy[btnIdx] == null )
                    {
                        _go = GameObjectUtil.FindChildGameObjectByName( mMainBtnAy[btnIdx], "L01" );
                        if ( _go )
                        {
                            mMainBtnNameAy[btnIdx] = _go.GetComponent<Text>();
                            mMainBtnNameAy[btnIdx].text = GText.Get( list[j].Name );
                        }
                    }
                    count++;
                }
            }

		    switch ( place )
		    {
                case EMainBtnPlaceKind.EMBPK_G_Top_Right:
		            // The bottom bar's shown position depends on how many top-right buttons are
		            // visible, so it is recomputed once that group's count is final.
		            POS_SHOW_G_DOWN = new Vector2( Math.Max(POS_HIDE_G_DOWN.x - count * mMainBtnOffset, 0), 0 );
                    // The bar is snapped only when already shown. When hidden, the next
                    // MoveDownUI(Show) slides to the new value.
                    if ( nowDownUIStatus == ENowDownUI.Show )
                    {
                        RectTransform anchor = pnl_G_Down.GetComponent<RectTransform>();
                        anchor.anchoredPosition = POS_SHOW_G_DOWN;
                    }
		            break;
                case EMainBtnPlaceKind.EMBPK_G_Right:
                    // Turns the visible count into a column count for the background width. 5
                    // visible with 4 per column gives 5/4+1 = 2 columns and width 90+2*66 = 222;
                    // exactly 4 visible also gives 2.
                    count = count / mRightBtnShowCount + 1;
                    image_BG_right.rectTransform.anchoredPosition = new Vector2( 168, -2 );
                    image_BG_right.rectTransform.sizeDelta = new Vector2( 90 + count * 66f, 280 );
                    break;
            }


		}

		// Stats and the dependent systems are refreshed only after every group is laid out.
		RefreshMainUIShowInfo( true );
		Singleton<PurchaseSys>.Inst.InitData();

		Singleton<CelebrationEventSys>.Inst.CheckMainBtnShow();

        // A cached label means the button was visible at some point, which gates the team-count
        // check and the purchase title update.
        if ( mMainBtnNameAy[(int)EMainBtnType.EMBT_TeamMember] != null )
        {
            Singleton<TeamMemberSys>.Inst.CheckTeamMemberNum();
        }

        if ( mMainBtnNameAy[(int) EMainBtnType.EMBT_Purchase] != null )
        {
            mMainBtnNameAy[(int) EMainBtnType.EMBT_Purchase].text = Singleton<PurchaseSys>.Inst.ActPurchaseTitle;
        }
	}

	public void ResetMainUIDot()
	{
		mActiveDoorDot.SetActive(Singleton<ActiveDoorSys>.Inst.GetRedDot());
    }
    public void RefreshMainUIShowInfo( bool resetall = true)
	{
		if(resetall)
		{
			Singleton<GPlayerData>.Inst.CountAllManTemp();
			Singleton<GPlayerData>.Inst.CountFormationManTemp();

			if(mFightText.text != Singleton<GPlayerData>.Inst.GetTotalBattlePoint().ToString())
				Singleton<ArchSys>.Inst.ConditionCheck(ArchSys.EArchType.FightTotal,Singleton<GPlayerData>.Inst.GetTotalBattlePoint());
		}
		mNameText.text = Singleton<GPlayerData>.Inst.Name;
		mLvText.text = Singleton<GPlayerData>.Inst.Lv.ToString();
		mFightText.text = Singleton<GPlayerData>.Inst.GetTotalBattlePoint().ToString();
        mMoneyText.text = GFunction.GetShortenerNumber(Singleton<GPlayerData>.Inst.Money, false);
        mGoldMoneyText.text = GFunction.GetShortenerNumber(Singleton<GPlayerData>.Inst.GoldMoney, false);
        mFakeMoneyText.text = GFunction.GetShortenerNumber(Singleton<GPlayerData>.Inst.FakeMoney, false);
        mPowerText.text = string.Format( GText.Get( 20146 ), Singleton<PowerSys>.Inst.NowPower, Singleton<PowerSys>.Inst.MaxPower );
		// Cleared here; PowerSys writes the regeneration text on the Update tick.
		mPowerRegenerationText.text = string.Empty;
        lblVIP.text = Singleton<GPlayerData>.Inst.VipLv.ToString();
        mMagicBoxStatus.text = Singleton<MagicBoxSys>.Inst.IsOpen? GText.Get( 21371 ) : GText.Get( 21073 );
        mMagicBoxAniBg.gameObject.SetActive( Singleton<MagicBoxSys>.Inst.IsOpen );
		// A non-empty SpecificSceneParam picks the scene-plus-parameter label; otherwise the
		// scene-plus-branch label is used.
		mChangeBranchText.text = MonoSingleton<SceneSys>.Inst.SpecificSceneParam != string.Empty ? GFunction.GetSceneNameAndSpecificParam( MonoSingleton<SceneSys>.Inst.SceneID, MonoSingleton<SceneSys>.Inst.SpecificSceneParam ) : GFunction.GetSceneNameAndBranch( MonoSingleton<SceneSys>.Inst.SceneID, MonoSingleton<SceneSys>.Inst.Branch );
		mChangeBranchText.color = GFunction.GetSceneBranchColor( MonoSingleton<SceneSys>.Inst.SceneID );

		SetEXP();
		SetOtherUI();
	}

	public void SetPlayerIcon()
	{
		// The portrait comes from the warrior in slot 0.
		ushort warrior_id = Singleton<GPlayerData>.Inst.GetWarrior((byte)0).ID;
		spritePlayerIcon = GFunction.GetWarriorIcon( warrior_id );
		imagePlayerIcon.overrideSprite = spritePlayerIcon;
	}
	//get exp
	public void SetEXP()
	{
		sLv2nExp4 levelData = Singleton<GPlayerData>.Inst.Level;

		float _value = 0;
		float _exp = levelData.Exp;
		float _prestige = Singleton<GData>.Inst.GetPrestigeExpData(levelData.Lv).Prestige;
		// Fill ratio is current exp over the current level's requirement, e.g. 250 of 1000 gives
		// 0.25.
		_value = _exp / _prestige;

		imageEXP.fillAmount = _value;

		sMainBtnType data = Singleton<LvUpGuideSys>.Inst.GetNextFunction();
		// Idx 0 means there is no upcoming function to unlock, so the hint is hidden and the
		// formation red dot is refreshed instead.
		if ( data.Idx == 0 )
		{
			mNextTeach.SetActive( false );
			mFormationDot.SetActive(Singleton<WarriorSys>.Inst.GetFormationDot());
		}
		else
		{
			mNextTeach.SetActive( true );
			// The sprite name is PicNo padded to three digits, e.g. PicNo 7 gives "bk007".
			mNextImage.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite( string.Format( "bk{0:000}", data.PicNo ) );
			mNextMsg.text = string.Format( GText.Get( 21485 ), data.OpenLv, GText.Get( data.Name ) );
		}
	}

	public void SetOtherUI()
	{
		if(MonoSingleton<SceneSys>.Inst.isActivityScene)
		{
			Singleton<ActiveSys>.Inst.ResetActiveMainUI();
		}
	}

	/// <summary>
	///  set vip image state: show or hide
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void SetImageVIP( bool show )
	{
		// The sprite is assigned whether or not the image is shown.
		imageVIP.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(VIP_ICON_NAME);
		imageVIP.gameObject.SetActive( show );
    }

    /// <summary>
	/// 展开左上角的界面
	/// </summary>
    public void Set_G_Top_UI( bool show )
	{
		// Only the VIP image depends on show; buff icons, portrait and experience bar are
		// refreshed every time.
		CreateBufIcon();
	    SetPlayerIcon();
		SetEXP();
		SetImageVIP( show );
    }

	/// <summary>
	/// 组队按钮点击事件
	/// </summary>
	public void OnTeamInformationClickEvent()
	{
		// With a team it opens the team info page. Otherwise it writes a payload byte of 1 and
		// sends socket message (7, 6).
		if( Singleton<TeamMemberSys>.Inst.HaveTeam )
		{
			MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.TeamInformation );
		}
		else
		{
			TPacket.PushByte( 1 );
			GSocket.SendMsg( 7, 6, true, null );
		}
	}

	public void Set_G_Right_UI( bool show )
	{
		showRightUI = show;
		// The arrow is reset to zero rotation even when show is true, unlike ShowRightPnl.
		image_Ctrl_G_right.rectTransform.localRotation = Quaternion.Euler( Vector3.zero );
		
		pnl_G_Right.gameObject.SetActive( show );
	}

	/// <summary>
	/// 门派点击事件
	/// </summary>
	public void OnFactionClickEvent()
	{
		Singleton<FactionSys>.Inst.ObtainFactionData(true);
    }


    public void Set_BufInfo_UI( bool show)
    {
		MonoSingleton<UGUIManager>.Inst.OpenUI( (ushort)EUINum.BufUI );
	}

    /// <summary>
    /// 地图移动时调用，收起主UI
    /// </summary>
    public void SetMovingUI( bool isMoving )
    {
		// Reacts only to a change from curMoving. Update calls it only while moving, so in
		// practice it folds the panels. It leaves hideByPlayer alone, which is how Update later
		// knows to restore them.
		if ( isMoving != curMoving )
		{
			if ( pnl_G_Right.gameObject.activeInHierarchy )
			{
				showRightUI = !isMoving;
				ShowRightPnl(showRightUI);
			}
			if ( nowDownUIStatus == ENowDownUI.Show )
			{
				nowDownUIStatus = ENowDownUI.Hide;
				MoveDownUI( nowDownUIStatus );
				ShowTopUI( nowDownUIStatus );
			}
		}
	}





	public void SetBufIcon()
	{
		// A slot is hidden when it has no buff ID or server time has reached its end time
		// (converted from Delphi format). Any live buff shows btnBuf; this method never hides it.
		for ( int i = 0; i < Singleton<BufSys>.Inst.buffInfoAy.Length; i++ )
		{
			if ( Singleton<BufSys>.Inst.buffInfoAy[i].Buff.ID <= 0 
				|| DateTime.Compare( Singleton<GData>.Inst.ServerDateTime, GFunction.DelphiTimeToServerDateTime( Singleton<BufSys>.Inst.buffInfoAy[i].EndingTime ) ) >= 0 )
			{
				imageBufAy[i].gameObject.SetActive( false );
			}
			else
			{
				btnBuf.gameObject.SetActive( true );

				imageBufAy[i].gameObject.SetActive( true );
				imageBufAy[i].overrideSprite = GFunction.GetBuffIcon( Singleton<BufSys>.Inst.buffInfoAy[i].Buff.ID );
			}
		}
	}

	public void CreateBufIcon()
	{
		// Once the icon array exists, the call only hides the buff button, so the creation loop
		// runs only while the array is null.
		if(imageBufAy != null )
		{
			btnBuf.gameObject.SetActive( false );
            return;
        }

		imageBufAy = new Image[ 20 ];
		for ( int i = 0; i < Singleton<BufSys>.Inst.buffInfoAy.Length; i++ )
		{
			var go = Instantiate( imageBufAy[ i ].gameObject, imageBufAy[ i ].gameObject.transform.position, imageBufAy[ i ].gameObject.transform.rotation );
			go.gameObject.transform.localScale = Vector3.one;
			go.transform.SetParent( gridBuf.transform);
			// Child names run from buf1 upward, matching slot i+1.
			go.transform.name = string.Format( "buf{0}", (i + 1).ToString() );
			gridBuf.transform.SetParent( gridBuf.transform, true);
			go.transform.localScale = Vector3.one;
			go.gameObject.SetActive( false );
		}
		btnBuf.gameObject.SetActive( false );
	}


	public void SetAchieveDate( bool isshow )
	{
		// With isshow false the panel is hidden and nothing else is touched.
		Panel_Dungeon.SetActive( isshow );

		if ( !isshow )
			return;

		if( NowKind == MainUIKind.Active )
		{
			// The activity system can refuse the panel even when isshow is true.
			if( Singleton<ActiveSys>.Inst.IsShowActiveType() == false )
			{
				Panel_Dungeon.SetActive(false);
				return;
            }

			// Scene 1999 shows three rank lines. LimitID 23 shows two info lines with the third
			// blanked. Any other activity keeps the panel but hides the message block.
			if ( MonoSingleton<SceneSys>.Inst.SceneID == 1999 )//跨服军团赛
			{
				SetPanel_Achieve();
				Panel_DungeonMsg.gameObject.SetActive( true );
				// Activity panels sit at x 34 and dungeon panels at x 84, matching the wider
				// activity background set in SetPanel_Achieve.
				Panel_Achieve.transform.SetLocalPositionX( 34 );
				Text_Shrink.text = GText.Get( 210494 );
				Text_Achieve0.text = Singleton<ActiveSys>.Inst.GetGuildWarRank(1);
				Text_Achieve1.text = Singleton<ActiveSys>.Inst.GetGuildWarRank(2);
				Text_Achieve2.text = Singleton<ActiveSys>.Inst.GetGuildWarRank(3);
				ChangeAchieveColor();
			}
			else if ( MonoSingleton<SceneSys>.Inst.LimitID == 23 )// 攻城战
			{
				SetPanel_Achieve();
				Panel_DungeonMsg.gameObject.SetActive( true );
				Panel_Achieve.transform.SetLocalPositionX( 34 );
				Text_Shrink.text = GText.Get( 100521 );
				Text_Achieve0.text = Singleton<AttackCitySys>.Inst.BossInfo;
				Text_Achieve1.text = Singleton<AttackCitySys>.Inst.GetCampInfo;
				Text_Achieve2.text = string.Empty;
				ChangeAchieveColor();
			}
			else
			{
				Panel_DungeonMsg.gameObject.SetActive( false );
			}
		}
		else
		{
			// Dungeon mode lists the star conditions, the second and third taken from the current
			// dungeon's data.
			SetPanel_Achieve();
			Panel_DungeonMsg.gameObject.SetActive( true );
			Panel_Achieve.transform.SetLocalPositionX( 84 );
			Text_Shrink.text = GText.Get( 20635 );
			Text_Achieve0.text = GText.Get( 20616 );
			Text_Achieve1.text = GText.Get( Singleton<GData>.Inst.GetDungeon( MonoSingleton<DungeonSys>.Inst.DungeonID ).TwoStarName );
			Text_Achieve2.text = GText.Get( Singleton<GData>.Inst.GetDungeon( MonoSingleton<DungeonSys>.Inst.DungeonID ).ThreeStarName );
			ChangeAchieveColor();
		}
	}

    public void ChangeAchieveColor()
    {
		if ( NowKind == MainUIKind.Active )
		{
			Text_Achieve0.color = GColor.Game_Color_1;
			Text_Achieve1.color = GColor.Game_Color_1;
			Text_Achieve2.color = GColor.Game_Color_1;
		}
		else
		{
			// Each line lights up when its DungeonAchieveTemp entry is non-zero and is dimmed
			// otherwise; activity lines are always lit.
			Text_Achieve0.color = MonoSingleton<DungeonSys>.Inst.DungeonAchieveTemp[0] != 0 ? GColor.Game_Color_1 : GColor.Game_Color_91;
			Text_Achieve1.color = MonoSingleton<DungeonSys>.Inst.DungeonAchieveTemp[1] != 0 ? GColor.Game_Color_1 : GColor.Game_Color_91;
			Text_Achieve2.color = MonoSingleton<DungeonSys>.Inst.DungeonAchieveTemp[2] != 0 ? GColor.Game_Color_1 : GColor.Game_Color_91;
		}

    }

    /// <summary>
    /// 副本宝箱出现时更新界面
    /// </summary>
    public void UpdateRewardBox()
	{
		Text_Reward.text = MonoSingleton<DungeonSys>.Inst.GetRewardBoxSum().ToString();
        // Refreshes the count and plays the chest item pop-up at the dungeon show position.
        Singleton<ViewShowSys>.Inst.SetData("Item_01439", Vector3.zero, EShowPosKind.Dungeon, 1, null);
    }

	/// <summary>
	/// 即将超时，闪烁提示
	/// </summary>
	public void Flicker()
	{
		// Fades to red over 1 s, then back over 1 s. showFlicker drops as the red fade ends, so
		// while under 60 s the next tick starts another blink, giving a repeated pulse.
		showFlicker = true;
		Text_EndTime.DOBlendableColor( GColor.LightRed, 1f ).OnComplete( () => 
	    {
			Text_EndTime.DOBlendableColor( GColor.Game_Color_1, 1f );
			showFlicker = false;
		} );
	}

	public void UpdateTime()
	{
	    if ( NowKind == MainUIKind.Dungeon )
	    {
	        if ( !MonoSingleton<DungeonSys>.Inst.DungeonTimeUP )
	        {
                mTimeSpan = MonoSingleton<DungeonSys>.Inst.ExcessTime;
                // Only the Minutes and Seconds parts are shown, so 1:05:30 would display as
                // "05:30".
                Text_EndTime.text = string.Format( "{0:00}:{1:00}", mTimeSpan.Minutes, mTimeSpan.Seconds );

                if ( mTimeSpan.TotalSeconds < 60 && !showFlicker )
                {
                    Flicker();
                }
                // The warning shows once per dungeon layout because showTimeUPMsg is cleared here
                // and re-armed only by ResetMainUi.
                if ( mTimeSpan.TotalSeconds < 60 && showTimeUPMsg )
                {
                    Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 210554 ) );
                    showTimeUPMsg = false;
                }
            }
	    }
		else if ( NowKind == MainUIKind.Active )
		{
			// The activity system decides whether its countdown is live; when it isn't, the label
			// keeps its last text.
			if(Singleton<ActiveSys>.Inst.IsUpdateActiveTime() == false)
			{
				return;
			}

			mTimeSpan = Singleton<ActiveSys>.Inst.GetActiveExcessTime();
			Text_EndTime.text = string.Format( "{0:00}:{1:00}", mTimeSpan.Minutes, mTimeSpan.Seconds );

			// Activities also require more than 1 s left, so nothing blinks or warns once the
			// timer sits at zero.
			if ( mTimeSpan.TotalSeconds > 1 && mTimeSpan.TotalSeconds < 60 && !showFlicker )
			{
				Flicker();
			}
			if ( mTimeSpan.TotalSeconds > 1 && mTimeSpan.TotalSeconds < 60 && showTimeUPMsg )
			{
				Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 210554 ) );
				showTimeUPMsg=false;
			}
		}
	}

    #endregion

    #region 右侧UI
    public void OnClickRightPnl()
	{
		showRightUI = !showRightUI;
		ShowRightPnl( showRightUI );
	}
	public void TeachMoveRightUI()
	{
		// The tutorial hook only opens the panel and never closes it.
		if (showRightUI)
		{
			return;
		}
		showRightUI = true;
		ShowRightPnl(showRightUI);
	}

	#endregion

	#region 底部UI
	void OnDownUIHidden()
	{
		// A 180-degree Y flip turns the arrow to the collapsed look. The animator is stopped while
		// hidden and re-enabled when shown.
		imageCtrlG_Down.rectTransform.localRotation = Quaternion.Euler( new Vector3( 0, 180, 0 ) );
		var anima = aniCtrlG_Down.GetComponent<Animator>();
		anima.StopPlayback();
		anima.enabled = false;
	}

	void OnDownUIShown()
	{
		imageCtrlG_Down.rectTransform.localRotation = Quaternion.Euler( Vector3.zero );
		var anima = aniCtrlG_Down.GetComponent<Animator>();
		anima.enabled = true;
	}

	public void OnClickDownPnl()
	{
		// A manual toggle records the player's choice in hideByPlayer, except during the tutorial
		// battle.
		if ( nowDownUIStatus == ENowDownUI.Hide )
		{
			nowDownUIStatus = ENowDownUI.Show;
			if(!NewHandBattle.isNewHand)
				hideByPlayer = false;
		}
		else
		{
			nowDownUIStatus = ENowDownUI.Hide;
			if ( !NewHandBattle.isNewHand )
				hideByPlayer = true;
		}
		MoveDownUI( nowDownUIStatus );
	}

	public void TeachMoveDownUI()
	{
		// Opens only, and leaves hideByPlayer unchanged.
		if ( nowDownUIStatus == ENowDownUI.Show )
			return;

		nowDownUIStatus = ENowDownUI.Show;
		MoveDownUI( nowDownUIStatus );
	}

	//底部UI滑入/滑出
	void MoveDownUI( ENowDownUI status )
	{
		RectTransform anchor = pnl_G_Down.GetComponent<RectTransform>();
		// Killing running tweens first stops a rapid second click from fighting the slide already
		// in progress.
		anchor.DOKill();
		if ( status == ENowDownUI.Show )
			anchor.DOAnchorPos( POS_SHOW_G_DOWN, 0.3f ).OnComplete( OnDownUIShown );
		else
			anchor.DOAnchorPos( POS_HIDE_G_DOWN, 0.3f ).OnComplete( OnDownUIHidden );
	}

    public void Set_G_Down_UI()
	{
	    // The first show after a load gives the arrow the collapsed look but marks the bar Show.
	    // OnShow's slide then calls OnDownUIShown, which resets the arrow.
	    if ( initUI )
	    {
	        imageCtrlG_Down.rectTransform.localRotation = Quaternion.Euler( new Vector3( 0, 180, 0 ) );
            initUI = false;
	        nowDownUIStatus = ENowDownUI.Show;
        }
	    else
	    {
	        // On later shows only the right panel flag is reset.
	        showRightUI = false;
	    }
	}

	/// <summary>
    /// 展开底部UI,战斗后展开
    /// </summary>
	public void ShowDownUI()
	{
		// Skipped during the tutorial. If the player folded the bar, status stays Hide and the
		// slide just re-settles it off-screen.
		if ( NewHandBattle.isNewHand )
			return;
        if ( nowDownUIStatus == ENowDownUI.Hide )
		{
			if ( !hideByPlayer )
				nowDownUIStatus = ENowDownUI.Show;

			MoveDownUI( nowDownUIStatus );
		}
	}

    public void ShowTopUI( ENowDownUI ShowStatus )
    {
		if ( ShowStatus == ENowDownUI.Show )
            pnl_G_Top.gameObject.SetActive( true );
        else
            pnl_G_Top.gameObject.SetActive( false );
    }

    //bagui
    public void OpenBagUI()
	{
		if ( nowDownUIStatus == ENowDownUI.Hide )
			return;

		Singleton<BagSys>.Inst.OpenBagUI( BagSys.eBagKind.Bag );
    }
	void OpenBagEvent( GameObject Obj, int Num )
	{
		OpenBagUI();
	}
	//战士
	public void OpenWarriorUI()
	{
		if ( nowDownUIStatus == ENowDownUI.Hide )
			return;

	    // The warrior list index is reset so the info page opens on the first role.
	    Singleton<WarriorSys>.Inst.NowRoleListIdx = 0;
        MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.WarriorInfoUI,1,0 );
    }
	//角色属性
	public void OpenPlayerInfoUI()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage((ushort)EUINum.PlayerInfoUI);
	}
	public void OpenVIPUI()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.VIPView );
	}
	void OpenWarriorEvent( GameObject Obj, int Num )
	{
		OpenWarriorUI();
	}
	//编队
	public void OpenFormationUI()
	{
		if ( nowDownUIStatus == ENowDownUI.Hide )
			return;

		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.WarriorFormationUI, 1, 0 );
	}
	//章节选关
	public void OpenChapterSelect()
	{
		if ( nowDownUIStatus == ENowDownUI.Hide )
			return;

		// The lock message names stage 101011, the same stage EnterBattle starts.
		if ( GFunction.CheckOpenChapter())
			MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.ChapterSelect );
		else
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, string.Format( GText.Get( 20543 ), GText.Get( Singleton<GData>.Inst.GetsChapterStage(101011).StageName ) ) );

	}

	public void OpenArchUI()
	{
        MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.ArchUI, 0);

    }

    public void OpenDailyEventUI()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.DailyEventUI );
	}

    public void OpenDailySignIn()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.DailySignUI );
    }

    public void OpenOnlinePrize()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.OnlinePrizeUI );
    }

    public void OpenDiary()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.DiaryUI );
    }

    public void OpenCardUI()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.CardUI );
    }

    public void OpenWorldMap()
    {
		// The local map needs a middle or big map, while OpenPubMap needs a big map. Both open
		// only after Send003_021 invokes its callback.
		if (!MonoSingleton<SceneSys>.Inst.isHaveMiddleMap && ! MonoSingleton<SceneSys>.Inst.isHaveBigMap )
		{
			Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 21727 ) );
			return;
		}
		Singleton<PubSys>.Inst.Send003_021(() => { Singleton<WorldMapSys>.Inst.OnOpenUI(EMapAssist.EM_Local); });
    }
    public void OpenPubMap()
    {
	    if ( !MonoSingleton<SceneSys>.Inst.isHaveBigMap )
	    {
		    Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 21727 ) );
		    return;
	    }
	    Singleton<PubSys>.Inst.Send003_021( () => { Singleton<WorldMapSys>.Inst.OnOpenUI( EMapAssist.EM_World ); } );
    }

	//新的求贤若渴系统
	public void OpenSeekWrriorUI()
	{
		if ( nowDownUIStatus == ENowDownUI.Hide )
			return;

		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.SeekWarriorUI );
	}

	void OpenSeekWrriorEvent( GameObject Obj, int Num )
	{
		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.SeekWarriorUI );
	}

	public void OpenActiveDoor()
	{
		Singleton<ActiveDoorSys>.Inst.ActiveDoorKind = EActiveDoorKind.Welfare;
		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.ActiveDoor );
	}

	public void OpenPurchase()
	{
		if ( nowDownUIStatus == ENowDownUI.Hide )
			return;

		Singleton<PurchaseSys>.Inst.OpenPurchase( PurchaseSys.eOpenKind.NextPage );
	}

    public void OpenFirstPurchase()
    {
		if ( nowDownUIStatus == ENowDownUI.Hide )
			return;
		
		Singleton<PurchaseSys>.Inst.OpenFirstPurchase(PurchaseSys.eOpenKind.NextPage);
    }

    //商店--元宝商店
    public void OpenGoldIngotStore()
	{
		Singleton<StoreSys>.Inst.OpenStoreUI<StoreSys.eGoldIngotNum>( StoreSys.eStoreUI.GoldIngot, StoreSys.eGoldIngotNum.Product );
	}

	//商店--珍宝阁
	public void OpenComplexStore()
	{
		Singleton<StoreSys>.Inst.OpenStoreUI<StoreSys.eRichPavilionNum>( StoreSys.eStoreUI.ComplexStore, StoreSys.eRichPavilionNum.Product );
	}

	public void OpenAddMoney()
	{
		Singleton<MidasTouchSys>.Inst.OpenUI();
	}

	public void OpenAuction()
	{
		// A locked function returns at once; CheckFunctionLock is assumed to give its own
		// feedback.
		if (GFunction.CheckFunctionLock(EFunctionNum.Auction))
			return;
		Singleton<AuctionSys>.Inst.OpenUI(AuctionSys.eAuction.Fair);
	}

	public void OpenBuyPower()
	{
		Singleton<PowerSys>.Inst.AddPowerFunction();
    }

    public void OpenSysSetting()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.SystemSettingUI );
	}


	public void OpenMail()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.Mail );
	}

	public void OpenFriends()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.Friends );
	}

    public void OpenSworn()
    {
	    MonoSingleton<UGUIManager>.Inst.NextPage((ushort)EUINum.SwornUI, 0);
    }
	public void OpenLimitedProduct()
	{
		Singleton<LimitedProductSys>.Inst.OpenUI( LimitedProductSys.eLimitedKind.LimitedProdcut );
	}

    /// <summary>
    /// 退出/副本
    /// </summary>
	public void ExitBtn()
	{
		// Activities leave through ActiveSys; any other mode asks DungeonSys to confirm leaving
		// the dungeon.
		if ( NowKind == MainUIKind.Active )
			Singleton<ActiveSys>.Inst.ClickActiveExit();
		else
		MonoSingleton<DungeonSys>.Inst.QueryExitDungeon();
    }

	public void OpenNotYet()
	{
		Singleton<GMessage>.Inst.ShowMessage( EMessageType.Warning, GText.Get( 20541 ) );
	}

    //招财猫活动
	public void OpenCelebration()
	{
		Singleton<CelebrationActiveSys>.Inst.OpenUI( CelID.None );
	}

    // 周年庆系列
    public void OpenCelebrationFirst7DayEvents()
    {
        Singleton<CelebrationEventSys>.Inst.OpenUIReday(CelebrationEventSys.EReDayRankType.sevenAct);
    }

    public void OpenCelebrationActiveEvents()
    {
		Singleton<CelebrationEventSys>.Inst.OpenUIReday( CelebrationEventSys.EReDayRankType.eventAct );
    }

    public void OpenCompound()
    {
		Singleton<CompoundItemSys>.Inst.OpenUI(CompoundItemSys.eUIKind.Compound);
    }

	public void OpenPanel_Achieve()
	{
		// Toggles first, so SetPanel_Achieve sizes the background from the new active state.
		Panel_Achieve.gameObject.SetActive( !Panel_Achieve.gameObject.activeSelf );
		SetPanel_Achieve();
	}

	void SetPanel_Achieve()
	{
		if ( NowKind == MainUIKind.Dungeon )
		{
			// Dungeon panels are 164 wide and activity panels 210; height is 158 expanded and 55
			// collapsed.
			Rect_ImageShrinkBG.sizeDelta = Panel_Achieve.activeSelf  ?  new Vector2( 164, 158 )  :  new Vector2( 164, 55 );
		}
		else
		{
			Rect_ImageShrinkBG.sizeDelta = Panel_Achieve.activeSelf  ?  new Vector2( 210, 158 )  :  new Vector2( 210, 55 );
		}
    }

	/// <summary>
	/// 打开魔盒界面
	/// </summary>
	public void OpenMagicBox()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.MagicBox );
	}

	/// <summary>
	/// 进入培养（训练）界面
	/// </summary>
	public void OpenTrainPage()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage( (ushort)EUINum.TrainUI, 1, 0 );
	}

	public void OpenMelting()
	{
		if ( nowDownUIStatus == ENowDownUI.Hide )
			return;

		Singleton<MeltingSys>.Inst.OpenUI( MeltingSys.eMeltingKind.Warrior );
	}

	public void OpenLeaderBoard()
	{
		Singleton<LeaderboardSys>.Inst.OpenLeaderBoardUI( LeaderboardSys.EBoardKind.All );
	}

	public void ChangeBranch()
	{
		MonoSingleton<SceneSys>.Inst.SendGetBranchInfo();
	}
	#endregion


	void Update()
	{
		// At 60 fps about 30 frames pass before a tick. The counter then resets to 0, dropping any
		// overshoot.
		if ( mTimeCount < 0.5f )
		{
			mTimeCount += Time.deltaTime;
			return;
		}
		else
		{
			mTimeCount = 0;
        }

		ResetMainUIDot();
		Singleton<OnLinePrizzeSys>.Inst.CheckOnlineTime();
		Singleton<PowerSys>.Inst.CheckPowerTime(mPowerRegenerationText);
		Singleton<LimitedProductSys>.Inst.ProcessShowState(ref LimitedProductSelf,ref LimitedProductText);
		UpdateTime();

        // On the move-to-stop change, the bottom bar is restored to Show unless the player folded
        // it, and the top panel follows the same status. The method then returns, so the minimap
        // isn't redrawn while standing still.
        if ( MonoSingleton<PlayerManager>.Inst.Self.isMoving == false )
		{
			if ( MonoSingleton<PlayerManager>.Inst.Self.isMoving != curMoving )
			{
				curMoving = false;

				nowDownUIStatus = ENowDownUI.Show;
				if ( hideByPlayer )
					nowDownUIStatus = ENowDownUI.Hide;
				MoveDownUI( nowDownUIStatus );
				ShowTopUI( nowDownUIStatus );
			}
			return;
		}

        // SetMovingUI compares against the old curMoving, so the field is updated only after it
        // runs.
        SetMovingUI(MonoSingleton<PlayerManager>.Inst.Self.isMoving);
		curMoving = MonoSingleton<PlayerManager>.Inst.Self.isMoving;

		if ( bMoveMiniMap )
        {
            var map = UI041;

            if ( map )
            {
                map.UpdateLocalMap();
                map.AdjustLocalMapPosition();
            }
        }
    }

	#region IUIBehavior
	public void SetMiniMapShow( bool Show )
	{
		// The map UI is closed without animation and its town and block panels are borrowed into
		// the minimap background at scale 0.6. Passing false returns them to the map's own roots
		// at scale 1.
		var map = UI041;
		if ( map )
		{
			map.CloseUI( false );
			if ( Show )
			{
				Singleton<LocalMapSys>.Inst.MapScale = 0.6f;
				map.TownMapRect.SetParent( mMiniMapBG.transform );
				map.TownMapRect.localPosition = Vector3.zero;
				map.TownMapRect.localScale = Singleton<LocalMapSys>.Inst.GetMapScale();
				map.TownMapRect.gameObject.SetActive( false );

				map.mBlockPanelRect.SetParent( mMiniMapBG.transform );
				map.mBlockPanelRect.localPosition = new Vector3( -318, -236 );
				map.mBlockRootRect.localScale = Singleton<LocalMapSys>.Inst.GetMapScale();

				bMoveMiniMap = true;
				map.PlayerHeadSprite.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite( GFunction.GetPlayerHeadIcon( Singleton<GPlayerData>.Inst.Sex, (EJobKind)Singleton<GPlayerData>.Inst.Job ) );
				map.RefreshWarrior();

				// The minimap's ratio is its image width over 200.
				map.resolution = map.localImg.rectTransform.sizeDelta.x / 200;

				sSceneType sceneData = Singleton<GData>.Inst.GetSceneData(Singleton<GPlayerData>.Inst.LocalSceneID);
				map.mCurrentSceneKind = MonoSingleton<SceneSys>.Inst.SceneKind;
				map.LoadLocalMap(ref sceneData);

				// Only the panel matching the scene kind is shown: town map in towns, block panel
				// in outskirts.
				map.TownMapRect.gameObject.SetActive( map.mCurrentSceneKind == EScene.Town );
				map.mBlockPanelRect.gameObject.SetActive( map.mCurrentSceneKind == EScene.Outskirt);

				map.TownSelectEffect.gameObject.SetActive( false );
				map.OutSkirtSelectEffect.gameObject.SetActive( false );
			}
			else
			{
				MonoSingleton<UGUIManager>.Inst.SetPixelPerfect( true );
				Singleton<LocalMapSys>.Inst.MapScale = 1f;

				map.TownMapRect.SetParent(map.TownRootRect);
				map.TownMapRect.localPosition = Vector3.zero;
				map.TownMapRect.localScale = Singleton<LocalMapSys>.Inst.GetMapScale();
				map.TownMapRect.gameObject.SetActive( false );

				map.mBlockPanelRect.SetParent( map.OutSkirtMapRect );
				map.mBlockPanelRect.localPosition = new Vector3( 30, 32 );
				map.mBlockRootRect.localScale = Singleton<LocalMapSys>.Inst.GetMapScale();

				bMoveMiniMap = false;
			}
		}
	}

	protected override void OnShow( bool show )
	{
		if ( show )
		{
			// Registers for both role actions and scene status, matching the unregistering on
			// hide.
			Singleton<NotifyManager>.Inst.Register( this as IWatcher<EMainRoleAction> );
            Singleton<NotifyManager>.Inst.Register(this as IWatcher<ESceneStatus>);

            RefreshMainUIShowInfo();

			Set_G_Down_UI();
			Set_G_Top_UI( true );
			Set_G_Right_UI( false );
			MonoSingleton<UGUIManager>.Inst.OpenMainControlUI( true );
			ShowMsg();

			Singleton<HintSys>.Inst.Refresh_G_DownDot();
			Singleton<HintSys>.Inst.Refresh_G_RightDot();

			Singleton<BufSys>.Inst.GetPlayerBufInfo();
			Singleton<StoreSys>.Inst.SetDot( StoreDot );
			Singleton<PurchaseSys>.Inst.InitData();

		    Singleton<LeaderboardSys>.Inst.Clear();

            // 碎片红点筛选
            Singleton<FormationSys>.Inst.StartFormaUpFlag();
            
            curMoving = false;
			// There are three restore paths: a pending isShowDownUI request, an early return
			// during the tutorial, or a slide to Show unless the player folded the bar.
			if ( isShowDownUI )
            {
                isShowDownUI = false;
                ShowDownUI();
            }
			else if(NewHandBattle.isNewHand)
			{
				return;
			}
			else
			{
				if ( hideByPlayer == false )
				{
					nowDownUIStatus = ENowDownUI.Show;
					MoveDownUI( nowDownUIStatus );
				}
			}
		}
		else
		{
			Singleton<NotifyManager>.Inst.UnRegister(this as IWatcher<ESceneStatus>);
            Singleton<NotifyManager>.Inst.UnRegister( this as IWatcher<EMainRoleAction> );

			MonoSingleton<UGUIManager>.Inst.CloseMainControlUI( true );

			// Queued messages are dropped rather than replayed at the next show.
			ShowMsgQueue.Clear();
		}

		// The minimap isn't touched while the loading screen is active.
		if(!UI004.IsInLoad)
		{
			SetMiniMapShow( show );
		}
	}

	protected override void OnLoadComplete()
	{
		initUI = true;
		isShowDownUI = false;
		// The first top value is hidden after every load.
		mTopValueAy[0].SetActive(false);
	}
	#endregion

	public override string ResName { get { return "UI002"; } }



	public void EnterBattle()
	{
		MonoSingleton<BattleSys>.Inst.SendBattleStart( 101011 );
	}

	public void ExitBattle()
	{
		MonoSingleton<BattleSys>.Inst.SendBattleEnd();
	}

	public Transform GetFunctionBtn(int idx)
	{
		// Takes the same 1-based index as the button table and returns null outside the array.
		int _idx = idx - 1;
        if (GUtil.CheckIndex(mMainBtnAy, _idx))
            return mMainBtnAy[_idx].transform;
        return null;
	}

	public void OnStateChange(ESceneStatus state)
	{
		// Scene events matter here only during the tutorial battle.
		if ( !NewHandBattle.isNewHand )
			return;

		switch ( state )
		{
			case ESceneStatus.EnterEvent:
				// Entering an event marks the bar Show and clears the manual fold without sliding
				// it; a later MoveDownUI call uses the new status.
				nowDownUIStatus = ENowDownUI.Show;
				hideByPlayer = false;
			break;

			case ESceneStatus.LeaveEvent:
			ShowDownUI();
			break;
		}
	}
}
