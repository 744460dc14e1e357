/*
 * Drives the mission navigation HUD: it shows the title and description of the selected mission
 * track, starts auto-pathing to the current step's NPC, and swaps button sets for activity,
 * dungeon and ordinary scenes. The tab buttons point current at one of MissionNavInfoSys's tracks,
 * then refresh the text with ExplainUpData. Navigation needs the player level to reach the
 * mission's condition level; otherwise a dialog offers to open the chapter page. NotifyManager
 * callbacks hide the walking mask on role actions, rebuild the button layout after a scene load,
 * and refresh the activity item cooldown on countdown ticks. Update recomputes the mask each
 * frame, and a coroutine cycles its dots.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class UI051_MissionNavigation : BaseUGUI, IWatcher<EMainRoleAction>, IWatcher<ESceneStatus>, IWatcher<sCountTime>
{
	[Serializable]
	public struct Button_ChangeStage
	{
		public Button Btn;

		public Text Text;

		public Image ImageBg;
	}

	[Serializable]
	public struct sExplain
	{
		public RectTransform MissionGroup;

		public RectTransform ActiveFroup;

		public Button Btn_Go;

		public Text Text_Tag;

		public Text Text_Title;

		public Text Text_Explain;

		public Text Text_Active;
	}

	/// <summary>
	/// Selected track, read by ExplainUpData, UpdateNowStage, CheckMissionLv and OpenHelperUI; set
	/// to the main mission on load.
	/// </summary>
	public UI_Mission current;

	/// <summary>
	/// Set by UpdateNowStage; a SceneID of 0 makes StartNavigation stop early.
	/// </summary>
	private sPathFindNpc NowNavigationTarget;

	private EnumerateDelegate<EMission, System.Action<sDynamicFlag, bool, bool, Mission>> mMissionFunc;

	/// <summary>
	/// Level-requirement suffix, appended to the description only while the player is below the
	/// mission level.
	/// </summary>
	private string ExplainStringPS = string.Empty;

	/// <summary>
	/// Lets Update start a dots coroutine only when no other is waiting, so at most one runs at a
	/// time.
	/// </summary>
	private bool TimeToNextAni = true;

	/// <summary>
	/// Current dot count, cycled 1, 2, 3, 1 by ShowMaskAni.
	/// </summary>
	private byte Temp = 1;

	[SerializeField]
	public sExplain MissionExplain;

	public GameObject Obj_PanelMask;

	public Text Text_PanelMask;

	public Text Text_Animat;

	public Text Text_OpenHelp;

	public Text Text_AutoAtk;

	public Text Text_UseActiveItemName;

	public Text Text_UseActiveItemTime;

	public Image Image_AutoButtonAnimat;

	public Image Image_OpenHelp;

	public Image Image_OpenHelpMark;

	public Image Image_UseActiveItemSprite;

	public Button Button_AutoAtk;

	public Button Button_OpenHelp;

	public Button Button_OpenGuide;

	public Button Button_OpenLeaderboard;

	public Button Button_UseActiveItem;

	/// <summary>
	/// Set when navigation starts from the button and cleared by battle or by a role action; the
	/// mask shows only while this flag and MaskOpen are both true.
	/// </summary>
	private bool NavigationMask;

	public Sequence AutoButtonSeq;

	/// <summary>
	/// Original colour of the auto button image, restored whenever its fade animation is stopped.
	/// </summary>
	private Color TempColor;

	/// <summary>
	/// Remaining item cooldown from ActiveSys; 0 means the item button is usable.
	/// </summary>
	private int mActiveCDTime;

	/// <summary>
	/// Holds no state of its own; reads and writes AutoDungeonSys.AutoSwitch.
	/// </summary>
	public bool Auto
	{
		get
		{
			return MonoSingleton<AutoDungeonSys>.Inst.AutoSwitch;
		}
		set
		{
			MonoSingleton<AutoDungeonSys>.Inst.AutoSwitch = value;
		}
	}

	public override string ResName
	{
		get
		{
			return "UI051";
		}
	}

	protected override void OnLoadComplete()
	{
		this.current = Singleton<MissionNavInfoSys>.Inst.MainMission;
		// Captured before any fade has changed the image's alpha.
		this.TempColor = this.Image_AutoButtonAnimat.color;
		this.Text_AutoAtk.text = GText.Get(20636u);
		// sCountTime is registered later, when HideUseActiveItemButton(true) shows the item
		// button.
		Singleton<NotifyManager>.Inst.Register<EMainRoleAction>(this);
		Singleton<NotifyManager>.Inst.Register<ESceneStatus>(this);
	}

	protected override void OnShow(bool isShow)
	{
		// The auto animation is stopped on both show and hide.
		this.ResetAutoAni(this.AutoButtonSeq);
		if (isShow)
		{
			// The navigation system is initialised only when both the held track and the system's
			// main mission are empty.
			if (this.current.isEmpty && Singleton<MissionNavInfoSys>.Inst.MainMission.Mission == null)
			{
				Singleton<MissionNavInfoSys>.Inst.MissionNavInfoSysInit();
			}
			this.ExplainUpData();
		}
		else
		{
			// A cooldown of 0 makes ResetActiveCDTime turn the timer off and re-enable the item
			// button if its timer text was showing.
			this.mActiveCDTime = 0;
			this.ResetActiveCDTime();
		}
	}

	protected override void OnDestroy()
	{
		// sCountTime is unregistered too, whether or not the item button ever registered it.
		Singleton<NotifyManager>.Inst.UnRegister<EMainRoleAction>(this);
		Singleton<NotifyManager>.Inst.UnRegister<ESceneStatus>(this);
		Singleton<NotifyManager>.Inst.UnRegister<sCountTime>(this);
	}

	private void ResetUIShow()
	{
		// Activity scenes hide the mission group and the auto and guide buttons, show the help
		// button with its activity look, and let ActiveSys decide the leaderboard and item
		// buttons.
		if (MonoSingleton<SceneSys>.Inst.isActivityScene)
		{
			this.MissionExplain.MissionGroup.gameObject.SetActive(false);
			this.MissionExplain.ActiveFroup.gameObject.SetActive(true);
			this.HideAtkButton(false);
			this.HideGuideButton(false);
			this.HideHelpButton(true);
			this.HideLeaderboardButton(Singleton<ActiveSys>.Inst.IsShowActiveLeaderboard());
			this.HideUseActiveItemButton(Singleton<ActiveSys>.Inst.IsShowUseActiveItem());
			this.UpdateActiveText();
		}
		else
		{
			this.MissionExplain.MissionGroup.gameObject.SetActive(true);
			this.MissionExplain.ActiveFroup.gameObject.SetActive(false);
			this.MissionExplain.Text_Active.text = string.Empty;
			// Outside activities, a dungeon shows the auto button and hides guide and help;
			// elsewhere it is the reverse.
			this.HideAtkButton(MonoSingleton<DungeonSys>.Inst.InDungeon);
			this.HideGuideButton(!MonoSingleton<DungeonSys>.Inst.InDungeon);
			this.HideHelpButton(!MonoSingleton<DungeonSys>.Inst.InDungeon);
			this.HideLeaderboardButton(false);
			this.HideUseActiveItemButton(false);
			this.UpdateActiveText();
		}
	}

	public void UpdateActiveText()
	{
		// Btn_Go is shown first, then in activity scenes made non-clickable, and hidden when
		// ActiveSys gives no message.
		this.MissionExplain.Btn_Go.gameObject.SetActive(true);
		if (MonoSingleton<SceneSys>.Inst.isActivityScene)
		{
			this.MissionExplain.Btn_Go.enabled = false;
			string text = Singleton<ActiveSys>.Inst.ShowActiveMessage();
			if (string.IsNullOrEmpty(text))
			{
				this.MissionExplain.Btn_Go.gameObject.SetActive(false);
			}
			else
			{
				this.MissionExplain.Text_Active.text = text;
			}
		}
		else
		{
			this.MissionExplain.Btn_Go.enabled = true;
		}
	}

	public void NewButton_Main()
	{
		// The three mission tabs also refresh the navigation target; the dungeon and warrior tabs
		// do not, but Button_NavigationOnClick refreshes it before moving.
		this.current = Singleton<MissionNavInfoSys>.Inst.MainMission;
		this.ChangeNav_BtnColorAndStr(GText.Get(20365u), GColor.Game_Color_51);
		this.ExplainUpData();
		this.UpdateNowStage();
	}

	public void NewButton_Country()
	{
		this.current = Singleton<MissionNavInfoSys>.Inst.CountryMission;
		this.ChangeNav_BtnColorAndStr(GText.Get(20366u), GColor.Game_Color_51);
		this.ExplainUpData();
		this.UpdateNowStage();
	}

	public void NewButton_Wish()
	{
		this.current = Singleton<MissionNavInfoSys>.Inst.WishMission;
		this.ChangeNav_BtnColorAndStr(GText.Get(20367u), GColor.Game_Color_51);
		this.ExplainUpData();
		this.UpdateNowStage();
	}

	public void Button_Dungeon()
	{
		this.current = Singleton<MissionNavInfoSys>.Inst.Dungeon;
		this.ChangeNav_BtnColorAndStr(GText.Get(20784u), GColor.Game_Color_42);
		// The dungeon and warrior tabs also hide the help, leaderboard and item buttons.
		this.HideHelpButton(false);
		this.HideLeaderboardButton(false);
		this.HideUseActiveItemButton(false);
		this.ExplainUpData();
	}

	public void Button_Warrior()
	{
		this.current = Singleton<MissionNavInfoSys>.Inst.Warrior;
		this.ChangeNav_BtnColorAndStr(GText.Get(161751u), GColor.Game_Color_32);
		this.HideHelpButton(false);
		this.HideLeaderboardButton(false);
		this.HideUseActiveItemButton(false);
		this.ExplainUpData();
	}

	public void Button_NavigationOnClick()
	{
		// Below the mission level, the player gets the chapter dialog instead of navigation.
		if (this.CheckMissionLv())
		{
			this.GoChapterToUpLevel();
		}
		else
		{
			this.UpdateNowStage();
			this.StartNavigation();
			// Update shows the mask only once this is set and the player is both navigating and
			// moving.
			this.NavigationMask = true;
			this.Text_PanelMask.text = ((!this.Auto) ? GText.Get(21478u) : GText.Get(230231u));
		}
	}

	public void Button_AutoAtkOnClick()
	{
		// The flag is toggled first, so AutoSysSwitchOn receives the new value.
		this.Auto = !this.Auto;
		D.log("Button_AutoAtkOnClick =" + this.Auto);
		MonoSingleton<AutoDungeonSys>.Inst.AutoSysSwitchOn(this.Auto);
	}

	public void Button_OpenMissionUI()
	{
		// The same button opens activity help in activity scenes and page 44 elsewhere.
		if (MonoSingleton<SceneSys>.Inst.isActivityScene)
		{
			Singleton<ActiveSys>.Inst.ClickActiveHelp();
		}
		else
		{
			MonoSingleton<UGUIManager>.Inst.NextPage(44, new int[0]);
		}
	}

	public void Button_OpenGuideUI()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage(134, new int[0]);
	}

	public void Button_OpenLeaderboardUI()
	{
		if (MonoSingleton<SceneSys>.Inst.isActivityScene)
		{
			Singleton<ActiveSys>.Inst.ClickActiveLeaderboard();
		}
	}

	public void Button_UseActiveItemUI()
	{
		if (MonoSingleton<SceneSys>.Inst.isActivityScene)
		{
			Singleton<ActiveSys>.Inst.ClickUseActiveItem();
		}
	}

	/// <summary>
	/// Despite the Hide names, passing true shows the button and false hides it.
	/// </summary>
	public void HideAtkButton(bool bol)
	{
		this.Button_AutoAtk.gameObject.SetActive(bol);
	}

	public void HideGuideButton(bool bol)
	{
		this.Button_OpenGuide.gameObject.SetActive(bol);
	}

	public void HideHelpButton(bool bol)
	{
		this.Button_OpenHelp.gameObject.SetActive(bol);
		// Only a shown button gets its text and sprite, chosen by scene kind.
		if (bol)
		{
			if (MonoSingleton<SceneSys>.Inst.isActivityScene)
			{
				this.Text_OpenHelp.text = string.Empty;
				this.Image_OpenHelp.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk006");
				this.Image_OpenHelpMark.gameObject.SetActive(true);
			}
			else
			{
				this.Text_OpenHelp.text = GText.Get(20421u);
				this.Image_OpenHelp.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk172");
				this.Image_OpenHelpMark.gameObject.SetActive(false);
			}
		}
	}

	public void HideLeaderboardButton(bool bol)
	{
		this.Button_OpenLeaderboard.gameObject.SetActive(bol);
	}

	public void HideUseActiveItemButton(bool bol)
	{
		this.Button_UseActiveItem.gameObject.SetActive(bol);
		// Showing loads the item's name, sprite and cooldown and subscribes to countdown ticks;
		// hiding unsubscribes.
		if (bol)
		{
			this.Text_UseActiveItemName.text = Singleton<ActiveSys>.Inst.GetUseActiveItemName();
			this.Image_UseActiveItemSprite.sprite = Singleton<ActiveSys>.Inst.GetUseActiveItemSprite();
			this.mActiveCDTime = Singleton<ActiveSys>.Inst.GetUseActiveItemTime();
			this.ResetActiveCDTime();
			Singleton<NotifyManager>.Inst.Register<sCountTime>(this);
		}
		else
		{
			Singleton<NotifyManager>.Inst.UnRegister<sCountTime>(this);
		}
	}

	private void ChangeNav_BtnColorAndStr(string str, Color color)
	{
		this.MissionExplain.Text_Tag.color = color;
		// The label is wrapped in brackets, "[" + str + "]"; title and description are cleared
		// until ExplainUpData refills them.
		this.MissionExplain.Text_Tag.text = string.Format("[{0}]", str);
		this.MissionExplain.Text_Title.text = string.Empty;
		this.MissionExplain.Text_Explain.text = string.Empty;
	}

	public void Button_CloseMask()
	{
		this.Obj_PanelMask.SetActive(false);
		// Closing the mask also stops the player's movement.
		MonoSingleton<PlayerManager>.Inst.Self.StopMove();
	}

	private void Update()
	{
		// During loading the mask keeps its last state.
		if (MonoSingleton<SceneSys>.Inst.IsLoadingComplete)
		{
			this.Obj_PanelMask.SetActive(this.MaskOpen() && this.NavigationMask);
		}
		if (this.Obj_PanelMask.activeSelf && this.TimeToNextAni)
		{
			CoroutineMgr.StartCoroutineEx(this.ShowMaskAni((int)this.Temp));
		}
	}

	/// <summary>
	/// Battle clears NavigationMask, so the mask stays off afterwards; an event only hides it while
	/// it lasts.
	/// </summary>
	private bool MaskOpen()
	{
		if (MonoSingleton<BattleSys>.Inst.IsInBattle)
		{
			this.OffNavigationMask();
			return false;
		}
		if (Singleton<TSM_EventManager>.Inst.InEvent)
		{
			return false;
		}
		if (MonoSingleton<PlayerManager>.Inst.Self.isNavigation && MonoSingleton<PlayerManager>.Inst.Self.isMoving)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns Quantity dots; for example, 3 gives "...", and 0 gives an empty string.
	/// </summary>
	private string StringAnimate(int Quantity)
	{
		string empty = string.Empty;
		for (byte b = 0; b < Quantity; b += 1)
		{
			empty += ".";
		}
		return empty;
	}

	private IEnumerator ShowMaskAni(int Quantity)
	{
		this.TimeToNextAni = false;
		yield return new WaitForSeconds(1f);
		this.Text_Animat.text = this.StringAnimate(Quantity);
		this.TimeToNextAni = true;
		// Temp cycles 1 to 2 to 3, then back to 1 because 3 > 2.
		if (this.Temp > 2)
		{
			this.Temp = 1;
		}
		else
		{
			this.Temp += 1;
		}
		yield break;
	}

	/// <summary>
	/// Passes the mission's condition kind as the page argument, so current.Mission must be
	/// non-null.
	/// </summary>
	private void OpenHelperUI()
	{
		MonoSingleton<UGUIManager>.Inst.NextPage(43, new int[]
		{
			(int)this.current.Mission.conditionData.Kind
		});
	}

	public void ExplainUpData()
	{
		// In this branch CheckMissionLv has already proved current.Mission non-null.
		if (this.CheckMissionLv())
		{
			this.ExplainStringPS = string.Format(GText.Get(160383u), this.current.Mission.conditionData.Lv);
			this.MissionExplain.Text_Title.text = GText.Get((uint)this.current.Mission.conditionData.TitleID);
			this.MissionExplain.Text_Explain.text = this.current.ExplainString + this.ExplainStringPS;
		}
		else
		{
			if (this.current.Mission != null)
			{
				this.MissionExplain.Text_Title.text = GText.Get((uint)this.current.Mission.conditionData.TitleID);
			}
			else
			{
				this.MissionExplain.Text_Title.text = string.Empty;
			}
			this.MissionExplain.Text_Explain.text = this.current.ExplainString;
		}
	}

	public void UpdateNowStage()
	{
		if (this.current.isEmpty)
		{
			D.log("無任務");
			sPathFindNpc target = new sPathFindNpc();
			target.Clear();
			this.SetNowNavTarget(target);
		}
		else
		{
			// If Step is past the last step, for example Step 3 with three steps, the previous
			// target is kept.
			if (this.current.Step > this.current.Mission.StepAy.Length - 1)
			{
				return;
			}
			if (this.current.Mission.StepAy[this.current.Step].PathFindNpcAy != null)
			{
				// Only the first NPC listed for the step is used.
				this.SetNowNavTarget(this.current.Mission.StepAy[this.current.Step].PathFindNpcAy[0]);
			}
		}
	}

	private void SetNowNavTarget(sPathFindNpc target)
	{
		this.NowNavigationTarget = target;
	}

	public void StartNavigation()
	{
		if (this.NowNavigationTarget.SceneID == 0)
		{
			D.log("No Target");
			return;
		}
		// The move runs only when CanSceneMove allows it; the log line runs either way.
		if (GFunction.CanSceneMove())
		{
			Singleton<GPlayerData>.Inst.MoveToTarget(ref this.NowNavigationTarget, null, true);
		}
		D.log("StartNavigation");
	}

	private void OffNavigationMask()
	{
		this.NavigationMask = false;
	}

	private void GoChapterToUpLevel()
	{
		// The confirm button's callback is OpenChapter.
		Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(161493u), GText.Get(161494u), null, 0, null, 0, GText.Get(20002u), new OnClickEvent3(this.OpenChapter), 0, GText.Get(20004u), TextAnchor.MiddleCenter);
	}

	private void OpenChapter(GameObject obj, int tagIndex)
	{
		MonoSingleton<UGUIManager>.Inst.NextPage(42, new int[0]);
	}

	public void SetAutoShow(bool bol)
	{
		if (bol)
		{
			this.AutoShow();
		}
		else
		{
			this.ResetAutoAni(this.AutoButtonSeq);
			this.Image_AutoButtonAnimat.color = this.TempColor;
		}
	}

	private void AutoShow()
	{
		// Kills any earlier sequence, then builds a paused sequence that loops forever: fade out
		// for 0.5 s, fade back for 0.5 s, then starts it.
		this.ResetAutoAni(this.AutoButtonSeq);
		this.AutoButtonSeq = DOTween.Sequence().Pause<Sequence>();
		this.AutoButtonSeq.SetLoops(-1, LoopType.Restart);
		this.AutoButtonSeq.Append(this.Image_AutoButtonAnimat.DOFade(0f, 0.5f));
		this.AutoButtonSeq.Append(this.Image_AutoButtonAnimat.DOFade(255f, 0.5f));
		this.AutoButtonSeq.Play<Sequence>();
	}

	public void ResetAutoAni(Sequence Sequence)
	{
		// Kill(false) stops the tween without completing it, and the colour is restored to
		// TempColor.
		Sequence.Kill(false);
		Sequence = null;
		this.Image_AutoButtonAnimat.color = this.TempColor;
	}

	private Tween DoAnchorPos(Vector2 MovePos, RectTransform Explain, bool open = false)
	{
		return Explain.DOAnchorPos(MovePos, 1f, false);
	}

	/// <summary>
	/// Tweens only its own captured copy of EmptyValue toward 0, so nothing on screen changes; it
	/// is returned paused.
	/// </summary>
	private Tween AddEmptyDoAnchor(float EmptyValue, float duration)
	{
		return DOTween.To(() => EmptyValue, delegate(float value)
		{
			EmptyValue = value;
		}, 0f, duration).Pause<DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions>>();
	}

	private Tween ImageFade(Image img, float Color)
	{
		return img.DOFade(Color, 1f);
	}

	private Tween TextFade(Text text, float Color)
	{
		return text.DOFade(Color, 1f);
	}

	/// <summary>
	/// True only when a mission exists and the player is below its level, for example level 10
	/// against a requirement of 15.
	/// </summary>
	public bool CheckMissionLv()
	{
		return this.current.Mission != null && Singleton<GPlayerData>.Inst.Lv < this.current.Mission.conditionData.Lv;
	}

	public void OnStateChange(EMainRoleAction state)
	{
		// After loading, any role action except StartNavigation and LoadingComplete hides the mask
		// and lets the dots animation start again.
		if (state != EMainRoleAction.StartNavigation && state != EMainRoleAction.LoadingComplete && this.NavigationMask && MonoSingleton<SceneSys>.Inst.IsLoadingComplete)
		{
			this.OffNavigationMask();
			this.Obj_PanelMask.SetActive(false);
			this.TimeToNextAni = true;
		}
	}

	public void OnStateChange(ESceneStatus state)
	{
		if (state == ESceneStatus.FinishLoadingScene)
		{
			this.ResetUIShow();
		}
	}

	public void OnStateChange(sCountTime state)
	{
		// Each tick reads the remaining time again from ActiveSys instead of counting down
		// locally.
		this.mActiveCDTime = Singleton<ActiveSys>.Inst.GetUseActiveItemTime();
		this.ResetActiveCDTime();
	}

	private void ResetActiveCDTime()
	{
		// The button and colours change only on a transition, which is detected through the timer
		// text's active state; the number is rewritten on every non-zero call, for example 5 shows
		// "5" and disables the button.
		if (this.mActiveCDTime == 0)
		{
			if (this.Text_UseActiveItemTime.isActiveAndEnabled)
			{
				this.Button_UseActiveItem.enabled = true;
				this.Text_UseActiveItemTime.gameObject.SetActive(false);
				this.Text_UseActiveItemTime.text = string.Empty;
				this.Text_UseActiveItemName.color = GColor.Game_Color_0;
				this.Image_UseActiveItemSprite.color = GColor.Game_Color_0;
			}
		}
		else
		{
			if (!this.Text_UseActiveItemTime.isActiveAndEnabled)
			{
				this.Button_UseActiveItem.enabled = false;
				this.Text_UseActiveItemTime.gameObject.SetActive(true);
				this.Text_UseActiveItemName.color = GColor.Game_Color_92;
				this.Image_UseActiveItemSprite.color = GColor.Game_Color_92;
			}
			this.Text_UseActiveItemTime.text = this.mActiveCDTime.ToString();
		}
	}
}
