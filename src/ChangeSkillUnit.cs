/*
 * Renders row count of the class skill list, and hides the row when count falls outside
 * GetSkillCount. A normal row shows level, cost or lock state and wires level-up and select
 * buttons. Any other UnitType shows a replacement candidate whose button asks to swap the selected
 * equipped skill for this one. Both paths then fill the shared name, icon, level and kind widgets,
 * and may play a gain effect with a before/after battle-power step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

public class ChangeSkillUnit : UIBehaviour, IUnitSetup 
{
	[System.SerializableAttribute]
	public struct sChangeSkillUnit
	{
		public EChangeSkillUnitType	UnitType;
		public Image	BG;
		public Image	SkillBG;
		public Image	SkillItem;
		public Text		SkillLv;
		public Image	SkillKind;
		public Text 	SkillKindName;
		public Text		SkillName;
		public Text		SpendNum;
		public Text		LockMsg;
		public Button	LvUpBtn;
		public Button	SelectBtn;
		public Text		SelectBtnText;
		public Outline	SelectBtnTextLine;
		public Image	SelectBtnImage;
		public GameObject Select;
		public GameObject SpeedObj;
		public GameObject LockObj;
		public GameObject IsUseObj;	
		public GameObject self;
	}
	[SerializeField]
	private sChangeSkillUnit	mItem = new sChangeSkillUnit();
	/// <summary>
	/// Refreshed on every UpdateUnit. They carry the row's class skill, skill data and level into
	/// the shared display code after the branch.
	/// </summary>
	private sClassSkill			mClassSkill = new sClassSkill();
	private sSkillType			mSkill = new sSkillType();
	private bool				mCanUp;
	private bool				mIsEquip;
	private byte				mSkillLv;
	private bool				mHavePoint;

	public GameObject Unit
	{
		get
		{
			return this.gameObject;
		}
	}

	public void UpdateUnit(int count)
	{
		// Any index below 0 or at or above GetSkillCount() hides the whole row and returns, for
		// both unit types.
		if (count < 0 || count >= (Singleton<ChangeSkillSys>.Inst.GetSkillCount()))
		{
			mItem.self.SetActive(false);
			return;
		}
		var skillpoint = Singleton<GPlayerData>.Inst.SkillPoint;
		mItem.self.SetActive(true);
		if (mItem.UnitType == EChangeSkillUnitType.normal)
		{
			mClassSkill = Singleton<ChangeSkillSys>.Inst.GetClassSkill(count);
			mSkill = Singleton<GData>.Inst.GetSkillData(mClassSkill.SkillNo);
			mSkillLv = Singleton<ChangeSkillSys>.Inst.GetClassSkillLv(mClassSkill.Sort);
			// A skill below its maximum level can still be raised. At maximum, the row shows the
			// maxed state instead.
			mCanUp = mSkillLv < mClassSkill.SkillMaxLv;
			mIsEquip = Singleton<ChangeSkillSys>.Inst.IsEquipSkill(mSkill.ID);
			mItem.BG.color = mIsEquip ? GColor.Game_Color_0 : GColor.Game_Color_21;
			mItem.IsUseObj.SetActive(mIsEquip);
			mItem.Select.SetActive(count == Singleton<ChangeSkillSys>.Inst.SelectSkillIdx);
			mItem.SelectBtnText.text = GText.Get((uint)210134);
			mItem.SelectBtnTextLine.effectColor = GColor.Game_Color_3;
			int SendSkillUp = mClassSkill.Sort;
			if (mCanUp)
			{
				if (Singleton<ChangeSkillSys>.Inst.GetManLv() >= mClassSkill.LockLv)
				{
					mItem.SpeedObj.SetActive(true);
					mItem.LockObj.SetActive(false);
					mItem.LockMsg.gameObject.SetActive(false);
					// Cost is looked up by current level minus one, so a level-1 skill pays
					// SpendAy[0]. Having enough points changes only the cost colour; the button
					// stays interactable either way.
					mHavePoint = Singleton<GPlayerData>.Inst.SkillPoint >= mClassSkill.SpendAy[mSkillLv - 1];
					
					mItem.SpendNum.color = mHavePoint ? GColor.Game_Color_11 : GColor.Game_Color_35;
					mItem.SpendNum.text = mClassSkill.SpendAy[mSkillLv - 1].ToString();
					mItem.LvUpBtn.gameObject.SetActive(true);
					mItem.SelectBtnText.color =GColor.Game_Color_21;
					mItem.SelectBtnTextLine.effectColor = GColor.Game_Color_11;
					mItem.SelectBtnImage.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but01");
					mItem.LvUpBtn.interactable = true;
					// Old listeners are removed first so that repeated UpdateUnit calls leave one
					// handler. The lambda captures this call's count and SendSkillUp.
					mItem.LvUpBtn.onClick.RemoveAllListeners();
					mItem.LvUpBtn.onClick.AddListener(()=>{
						Singleton<ChangeSkillSys>.Inst.SetSelectSkill((byte)count);
						Singleton<ChangeSkillSys>.Inst.Protocol_SendSkillUp(SendSkillUp);
					});
				}
				else
				{
					// Level-locked case: LockLv is formatted into text 21456 and the level-up
					// button is hidden.
					mItem.SpeedObj.SetActive(false);
					mItem.LockObj.SetActive(true);
					mItem.LockMsg.gameObject.SetActive(true);
					mItem.LockMsg.text = string.Format(GText.Get(21456), mClassSkill.LockLv);
					mItem.LvUpBtn.gameObject.SetActive(false);
				}
			}else 
			{
				mItem.SpeedObj.SetActive(false);
				mItem.LockObj.SetActive(false);
				// Maxed case: the level-up button is made non-interactable rather than hidden.
				mItem.SelectBtnImage.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
				mItem.SelectBtnText.text = GText.Get(21474);
				mItem.SelectBtnText.color = GColor.Game_Color_1;
				mItem.SelectBtnTextLine.effectColor = GColor.Game_Color_3;
				mItem.LvUpBtn.interactable = false;
				mItem.LockMsg.gameObject.SetActive(true);
				mItem.LockMsg.text = GText.Get(21455);
			}
			mItem.SelectBtn.onClick.RemoveAllListeners();
			mItem.SelectBtn.onClick.AddListener(()=>{
				Singleton<ChangeSkillSys>.Inst.SetSelectSkill((byte)count);
			});

		}else
		{
			// Replacement mode: the row is never highlighted or selectable.
			mClassSkill = Singleton<ChangeSkillSys>.Inst.GetClassChangeSkill(count);
			mSkill = Singleton<GData>.Inst.GetSkillData(mClassSkill.SkillNo);
			mSkillLv = Singleton<ChangeSkillSys>.Inst.GetClassSkillLv(mClassSkill.Sort);
			mItem.BG.color = GColor.Game_Color_0;
			mItem.SelectBtn.enabled = false;
			mItem.Select.SetActive(false);
			mItem.SpeedObj.SetActive(false);
			mItem.LockObj.SetActive(false);
			mItem.IsUseObj.SetActive(false);
			// Read now and captured, so a later change of the selected equipped slot reaches this
			// handler only after UpdateUnit runs again.
			int oldskill = Singleton<ChangeSkillSys>.Inst.GetSelectInEquipIdx();
			int newskill = mClassSkill.Sort;
			mItem.LvUpBtn.gameObject.SetActive(true);
			mItem.LvUpBtn.onClick.RemoveAllListeners();
			mItem.LvUpBtn.onClick.AddListener(()=>{
				Singleton<ChangeSkillSys>.Inst.Protocol_SendSkillChange(oldskill, newskill);
			});
		}
		mItem.SkillName.text = GText.Get(mSkill.Name);
		mItem.SkillBG.color  = GColor.GetSkillBGColor(mSkill.UseType);
		mItem.SkillItem.sprite = GFunction.GetSkillIcon(mSkill.Icon);
		// Shows text 21453 at or above the maximum level, and the level number otherwise.
		mItem.SkillLv.text = mSkillLv >= mClassSkill.SkillMaxLv ? GText.Get(21453) :mSkillLv.ToString();
		mItem.SkillKind.sprite = GFunction.GetSkillKind(mSkill.Kind);
		mItem.SkillKind.color = GColor.GetSkillKindColor(mSkill.Kind,mSkill.UseType);
		mItem.SkillKindName.text = GFunction.GetSkillKindWord(mSkill.Kind, mSkill.UseType);
		// When flagged, plays a particle on the icon, passes ShowSys the battle power of the
		// stored snapshot and of current man template 0, then shows the step.
		if (Singleton<ChangeSkillSys>.Inst.GetShowEffct(mSkill.ID))
		{
			MonoSingleton<EffectSys>.Inst.Play(EShowParticle.cpp, 10, false, mItem.SkillItem.transform);
			sManTemp starPlayer = Singleton<ChangeSkillSys>.Inst.GetShowEffManTemp(0);
			sManTemp endPlayer = Singleton<GPlayerData>.Inst.GetManTemp(0);
			//计算出战力
			//starPlayer
			var battlePointBeforMix = Singleton<GPlayerData>.Inst.GetTotalBattlePoint(0, starPlayer);
			//endPlayer
			var battlePointAferMix = Singleton<GPlayerData>.Inst.GetTotalBattlePoint(0, endPlayer);

			Singleton<ShowSys>.Inst.AddPowerStep(battlePointBeforMix, battlePointAferMix);
			Singleton<ShowSys>.Inst.Show();
		}
	}

}
