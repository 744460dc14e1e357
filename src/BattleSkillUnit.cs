/*
 * Draws one skill button in the battle skill list and animates it while it is selected. UpdateUnit
 * sets the icon from the skill's use type, the name and its colour, and a button effect for
 * ultimate skills. Each frame, Update compares the stored index with BattleUI.SkillSelectIdx. It
 * widens the selected button's background and swaps the ultimate effect, then restores both when
 * the button is deselected.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class BattleSkillUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct sBattleSkillUnit
	{
		public Image BG;

		public Image Icon;

		public Text Name;

		public Button Click;
	}

	private int mIndex;

	/// <summary>
	/// Normal background size; the selected width starts from the larger vector below.
	/// </summary>
	private readonly Vector2 mComon = new Vector2(156f, 50f);

	private readonly Vector2 mLagre = new Vector2(205f, 50f);

	[SerializeField]
	private sBattleSkillUnit mUnit;

	private bool mIsLock;

	private bool mIsUlt;

	private EffectData mBtnEffect;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int Count)
	{
		mIndex = Count;
		// A Skill.ID of 0 hides the whole unit and stops before any effect or text is touched.
		BattleSys.sSelectSkill skillStatus = new BattleSys.sSelectSkill();
		if (skillStatus.Skill.ID == 0)
		{
			Unit.SetActive(value: false);
			return;
		}
		sSkillType skillData = Singleton<GData>.Inst.GetSkillData(skillStatus.Skill.ID);
		// Ultimate skills show effect 42 at rest; other skills have any existing effect removed.
		if (GFunction.CheckIsUltSkill(skillData.Kind))
		{
			mIsUlt = true;
			ChangeEffect(42);
		}
		else
		{
			mIsUlt = false;
			ClearEffect();
		}
		// Use types 1 to 4 each map to their own frame sprite; any other value uses "bk076".
		switch (skillData.UseType)
		{
		case 1:
			mUnit.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk074");
			break;
		case 2:
			mUnit.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk073");
			break;
		case 3:
			mUnit.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk201");
			break;
		case 4:
			mUnit.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk075");
			break;
		default:
			mUnit.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk076");
			break;
		}
		mUnit.Name.text = GText.Get(skillData.Name);
		mUnit.Click.onClick.RemoveAllListeners();
		mUnit.Click.onClick.AddListener(delegate
		{
		});
		// Common status uses the normal text colour; every other status uses the alternate colour.
		if (skillStatus.Status == BattleSys.ESkillStatus.Common)
		{
			mUnit.Name.color = GColor.Game_Color_1;
		}
		else
		{
			mUnit.Name.color = GColor.Game_Color_93;
		}
		Unit.SetActive(value: true);
	}

	private void Update()
	{
		if (mIndex == MonoSingleton<BattleSys>.Inst.BattleUI.SkillSelectIdx)
		{
			// Width shrinks as the button moves sideways. Example: anchored x of -30 gives 205 -
			// 30 = 175. The size is rewritten every frame while selected.
			mUnit.BG.rectTransform.sizeDelta = new Vector2(mLagre.x - Mathf.Abs(GetComponent<RectTransform>().anchoredPosition.x), mLagre.y);
			if (mIsUlt)
			{
				ChangeEffect(43);
			}
		}
		else if (mUnit.BG.rectTransform.sizeDelta != mComon)
		{
			mUnit.BG.rectTransform.sizeDelta = mComon;
			if (mIsUlt)
			{
				ChangeEffect(42);
			}
		}
	}

	private void ChangeEffect(ushort id)
	{
		// Replays only when the effect id changes, so calling this every frame from Update does
		// not restart the particle.
		if (mBtnEffect == null || mBtnEffect.useID != id)
		{
			ClearEffect();
			mBtnEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI_Resident, id, true, Unit.transform);
		}
	}

	private void ClearEffect()
	{
		// Returns the effect to EffectSys and drops the reference, so a later ChangeEffect always
		// plays a new one.
		if (mBtnEffect != null)
		{
			MonoSingleton<EffectSys>.Inst.Return(mBtnEffect);
			mBtnEffect = null;
		}
	}
}
