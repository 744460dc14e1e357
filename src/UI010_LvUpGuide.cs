/*
 * Runs the level-up guide. It first shows the new level with messages, an effect and a sound. It
 * then flies the icon of a newly opened skill, then that of a newly opened main-menu function,
 * toward its place, and finally hands over to a function tutorial. showMoveKind steps from skill
 * (0) to function (1), and isLock blocks clicks while an icon is moving. ShowMoveGroup decides
 * whether an icon step applies, MoveEffectEnd animates it, and GetEffect and ShowTeach close this
 * UI and start TeachSys. TeachEnd reopens the guide with ShowKind 1 while LvUpGuideSys reports
 * another function.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI010_LvUpGuide : BaseUGUI
{
	public Vector3 ItemBasePos;
	public float WaitMoveTime = 0.5f;
	public GameObject LvGroup;
	public GameObject MoveGroup;
	public GameObject MoveBG;
	public Text Lv;
	public Text Msg1;
	public Text Msg2;
	public Text Msg3;
	public Image BG;
	public Image MoveItem;
	public Text MoveMsg;
	public Text MoveBGMsg;
	public RectTransform[] MoveAy;

	private float DODGE_MOVE_TIME = 1f;
	/// <summary>
	/// tempBtn and tempSkill hold what ShowMoveGroup found for the later steps; a tempBtn Idx of 0
	/// counts as no button.
	/// </summary>
	private sMainBtnType tempBtn = new sMainBtnType();
	private sSkillType tempSkill = new sSkillType();
	/// <summary>
	/// Set once GetEffect has reset the main buttons, so hiding does not reset them again.
	/// </summary>
	private bool isResetMainUI = false;
	//0 = Skill, 1 = Function
	private byte showMoveKind = 0;
	private bool isLock = false;
	private EffectData effectData;
	private Sequence useSequence = null;

	/// <summary>
	/// Ignored while locked; when no icon step applies, goes straight to the tutorial.
	/// </summary>
	public void Click_CloseUI()
	{
		if (isLock)
		{
			return;
		}
		if (!ShowMoveGroup())
		{
			ShowTeach();
		}
	}

	private void ShowLvGroup()
	{
		isLock = false;
		BG.color = new Color32(0, 0, 0, 160);
		// A ShowKind other than 0 skips the level panel and goes straight to the icon steps, as
		// TeachEnd requests when it reopens with ShowKind 1.
		if (Singleton<LvUpGuideSys>.Inst.ShowKind == 0)
		{
			LvGroup.SetActive(true);
			MoveGroup.SetActive(false);
			Lv.text = string.Format(GText.Get(20008), Singleton<LvUpGuideSys>.Inst.GetLv());
			Msg1.text = Singleton<LvUpGuideSys>.Inst.GetMsg1();
			Msg2.text = Singleton<LvUpGuideSys>.Inst.GetMsg2();
			Msg3.text = Singleton<LvUpGuideSys>.Inst.GetMsg3();
			effectData = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.ActionScene, 23, true, transform);
			MonoSingleton<MultimediaSys>.Inst.PlayAudio(1011);
		}
		else
		{
			Click_CloseUI();
		}
	}

	/// <summary>
	/// Returns true when an icon flight has started or the guide closed because the main UI is
	/// hidden; false means there is nothing to move and the caller runs ShowTeach.
	/// </summary>
	private bool ShowMoveGroup()
	{
		isLock = true;
		if (false == MonoSingleton<UGUIManager>.Inst.IsUIVisible((byte)EUGUIPlace.Main))
		{
			Singleton<LvUpGuideSys>.Inst.AddShowTeach(false);
			MonoSingleton<UGUIManager>.Inst.CloseUI((int)EUGUIPlace.LvUpGuide);
			return true;
		}
		var openKind = showMoveKind == 0 ? Singleton<LvUpGuideSys>.Inst.GetOpenSkill() : Singleton<LvUpGuideSys>.Inst.GetOpenFunction();
		// In the skill step, a login tutorial ends the move steps; when no skill opened or its
		// data has ID 0, the method recurses once in the function step.
		if (showMoveKind == 0)
		{
			if (Singleton<LvUpGuideSys>.Inst.GetIsLoginTeach())
			{
				return false;
			}
			if (openKind == 0)
			{
				showMoveKind = 1;
				return ShowMoveGroup();
			}
			var warrior = Singleton<GData>.Inst.GetWarriorData(Singleton<GPlayerData>.Inst.GetWarrior(0).ID);
			// The skill is looked up by the job of warrior 0 and the opened skill number.
			var classSkill = Singleton<GData>.Inst.GetClassSkill(warrior.Job, Singleton<LvUpGuideSys>.Inst.GetOpenSkill());
			tempSkill = Singleton<GData>.Inst.GetSkillData(classSkill.SkillNo);
			if (tempSkill.ID == 0)
			{
				showMoveKind = 1;
				return ShowMoveGroup();
			}
		}
		else
		{
			if (openKind == 0)
			{
				return false;
			}
			tempBtn = Singleton<GData>.Inst.GetMainBtn(openKind);
			if (tempBtn.Idx == 0)
			{
				return false;
			}
		}
		if (effectData != null)
		{
			MonoSingleton<EffectSys>.Inst.Return(effectData);
			effectData = null;
		}
		LvGroup.SetActive(false);
		MoveGroup.SetActive(true);
		MoveBG.SetActive(true);
		MoveBGMsg.text = showMoveKind == 0 ? GText.Get(21530) + string.Format(GText.Get(21531), GText.Get(tempSkill.Name)) : string.Format(GText.Get(21472), tempBtn.OpenLv, GText.Get(tempBtn.Name));
		MoveItem.gameObject.SetActive(true);
		MoveItem.rectTransform.localPosition = ItemBasePos;
		// Function sprite names are zero-padded to three digits: PicNo 7 gives "bk007".
		MoveItem.overrideSprite = showMoveKind == 0 ? GFunction.GetSkillIcon(tempSkill.Icon) : MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("bk{0:000}", (int)tempBtn.PicNo));
		MoveMsg.text = showMoveKind == 0 ? string.Empty : GText.Get(tempBtn.Name);
		// MoveEffectEnd is passed as the callback and starts the flight.
		MonoSingleton<EffectSys>.Inst.Play(EShowParticle.ActionScene, 32, 0, false, MoveItem.transform, MoveEffectEnd);
		return true;
	}

	private void MoveEffectEnd(EffectData data)
	{
		// The skill icon flies to MoveAy[4], and function icons to MoveAy[PlaceKind mod 4];
		// PlaceKind 6 gives MoveAy[2]. MoveAy needs at least five entries.
		var endV = showMoveKind == 0 ? MoveAy[4].localPosition : MoveAy[(int)tempBtn.PlaceKind % 4].localPosition;
		// Any earlier flight is killed first so only one sequence runs.
		if (useSequence != null)
		{
			useSequence.Kill(false);
			useSequence = null;
		}
		useSequence = DOTween.Sequence().OnKill(() =>
			{
				useSequence = null;
			});
		useSequence.AppendInterval(WaitMoveTime);
		useSequence.AppendCallback(() =>
			{
				MoveBG.SetActive(false);
			});
		useSequence.Append(MoveItem.transform.DOLocalMove(endV, DODGE_MOVE_TIME, false));
		useSequence.AppendCallback(() =>
			{
				// After the skill flight, unlock and re-enter Click_CloseUI to run the function
				// step.
				if (showMoveKind == 0)
				{
					showMoveKind = 1;
					isLock = false;
					Click_CloseUI();
				}
				else
				{
					GetEffect();
				}
			});
	}

	private void GetEffect()
	{
		MoveItem.gameObject.SetActive(false);
		// The background becomes almost transparent, with alpha 1 of 255.
		BG.color = new Color32(0, 0, 0, 1);
		var mainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)EUGUIPlace.Main) as UI002_Main;
		if (mainUI)
		{
			isResetMainUI = true;
			mainUI.ResetMainUIBtn();
			// PlaceKind mod 4 values of 2 and 3 call the main UI's right and down teach moves;
			// other values call neither.
			switch ((int)tempBtn.PlaceKind % 4)
			{
			case 2:
				mainUI.TeachMoveRightUI();
				break;
			case 3:
				mainUI.TeachMoveDownUI();
				break;
			}
			var btn = mainUI.GetFunctionBtn(tempBtn.Idx);
			if (btn)
			{
				MonoSingleton<EffectSys>.Inst.Play(EShowParticle.ActionScene, 34, 0, false, btn, GetEffectEnd);
				return;
			}
		}
		// Without the main UI or the button, the effect is skipped and ShowTeach runs at once.
		GetEffectEnd(null);
	}

	private void GetEffectEnd(EffectData data)
	{
		ShowTeach();
	}

	private void ShowTeach()
	{
		MonoSingleton<UGUIManager>.Inst.CloseUI((byte)EUGUIPlace.LvUpGuide);
		var teachNo = Singleton<LvUpGuideSys>.Inst.GetTeachNo();
		// Teach number 0 means no tutorial, so TeachEnd runs at once.
		if (teachNo == 0)
		{
			TeachEnd();
			return;
		}
		if (false == MonoSingleton<UGUIManager>.Inst.IsUIVisible((byte)EUGUIPlace.Main))
		{
			//무조건 기능 가이드만 나옴, 스킬 가이드 있을리 없음
			Singleton<LvUpGuideSys>.Inst.AddShowTeach(false);
			return;
		}
		// tempBtn is still empty when the icon steps were skipped, so it is filled from the opened
		// function for the layout switch below.
		if (tempBtn.Idx == 0)
		{
			var openFunction = Singleton<LvUpGuideSys>.Inst.GetOpenFunction();
			tempBtn = Singleton<GData>.Inst.GetMainBtn(openFunction);
		}
		var mainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)EUGUIPlace.Main) as UI002_Main;
		if (mainUI)
		{
			switch ((int)tempBtn.PlaceKind % 4)
			{
			case 2:
				mainUI.TeachMoveRightUI();
				break;
			case 3:
				mainUI.TeachMoveDownUI();
				break;
			}
		}
		Singleton<TeachSys>.Inst.RunTeach(ETeachKind.Funtion, teachNo, TeachEnd);
	}

	private void TeachEnd()
	{
		if (Singleton<LvUpGuideSys>.Inst.NextFunction())
		{
			Singleton<LvUpGuideSys>.Inst.ShowKind = 1;
			MonoSingleton<UGUIManager>.Inst.OpenUI((byte)EUGUIPlace.LvUpGuide);
		}
		else
		{
			// Pending level-up data or a reopened guide prevents the level condition from being
			// passed yet.
			if (Singleton<LvUpGuideSys>.Inst.LvUpDataListCount > 0)
			{
				return;
			}
			if (MonoSingleton<UGUIManager>.Inst.IsUIVisible((byte)EUGUIPlace.LvUpGuide))
			{
				return;
			}
			Singleton<CelebrationActiveSys>.Inst.mLevelLimitedUIData.LvConditionPass();
		}
	}

	protected override void OnLoadComplete()
	{
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			ShowLvGroup();
		}
		else
		{
			// On hide, resets the main buttons unless GetEffect already did, returns the level
			// effect and restores state for the next opening.
			if (false == isResetMainUI)
			{
				var mainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)EUGUIPlace.Main) as UI002_Main;
				if (mainUI)
				{
					mainUI.ResetMainUIBtn();
				}
			}
			if (effectData != null)
			{
				MonoSingleton<EffectSys>.Inst.Return(effectData);
				effectData = null;
			}
			isLock = false;
			isResetMainUI = false;
			showMoveKind = 0;
		}
	}

	protected override void OnShow(int[] pageAy)
	{
		// Opening with pages takes the same path as a plain show.
		ShowLvGroup();
	}

	public override string ResName
	{
		get
		{
			return "UI010";
		}
	}
}
