/*
 * Resolves one battle action on a 3x3 grid of positions per camp: it picks the acting skill and
 * main target, spreads the skill to nearby cells, rolls hits, break/armor and per-column effects,
 * and packs the outcome into an sFightInfo the caller replays. FightCalculate drives the flow
 * through GetMainAtk or RandTargetSkill, CheckUnite and CheckGuard for joining or covering
 * teammates, EffectCalculate per target, and AtkBackCalculate/GetAtkBackInfo for a counter. Effect
 * handlers are looked up by effect ID in mEffectFunc, which stays null until Initialization runs,
 * so that call must come first. Handlers for one target share running totals through a sShareInfo
 * passed by ref, and randomness comes from GPlayerData.RD, mostly via RandomRD. The Set*Man
 * methods build sBattleManInfo records for own, PvP and NPC fighters before battle.
 */
using System.Collections.Generic;
using UnityEngine;
using MyIails;

public static class BattleCalculate
{
	/// <summary>
	/// Shared signature of every skill effect handler; the bool reports whether the effect took
	/// hold, and EffectCalculate only reads it for the main target (index 0) to set firstHit.
	/// </summary>
	public delegate bool EffectFunc (
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share);

	/// <summary>
	/// Length of mEffectFunc; Initialization fills indexes 1 to 19 and leaves index 0 null, and
	/// EffectCalculate skips column ID 0 before indexing.
	/// </summary>
	private const byte SKILL_EFFECT_NUM = 20;
	
	/// <summary>
	/// Dispatch table from effect column ID to handler; it is null until Initialization runs, so
	/// resolving any skill earlier fails on the null array.
	/// </summary>
	private static EffectFunc[] mEffectFunc = null;

	public static byte[,] mTempWID = new byte[2, 9];

	/// <summary>
	/// Scratch state for one skill on one target. The handlers run in column order and read what
	/// earlier columns left here, so Total.Dmg from a damage column feeds later lifesteal, recoil
	/// or bonus-damage columns.
	/// </summary>
	public struct sShareInfo
	{
		/// <summary>
		/// Skill level minus one (0 for level 0 or 1), used as the multiplier of every per-level
		/// column, as in Column1 + Column2*SkillLV.
		/// </summary>
		public ushort SkillLV;
		public byte DmgType;
		/// <summary>
		/// Multiplier from BreakArmorCalculate: 1 when nothing triggered, above 1 on a crit, below
		/// 1 on a resist.
		/// </summary>
		public double BreakArmor;
		public double Ratio;
		/// <summary>
		/// Base damage from RegularDamage before FinalDamage applies power, BreakArmor and Ratio;
		/// handler 11 can replace it mid-skill.
		/// </summary>
		public uint RegularDmg;
		public int DmgNum;
		public int HealNum;
		/// <summary>
		/// Running damage and heal totals, copied into the target's sDefInfo after all columns have
		/// run.
		/// </summary>
		public sTotalInfo Total;
		public EHurtType HurtType;
		public ECatchKind CatchKind;
		
		/// <summary>
		/// The bool only gives the struct a constructor with parameters and is ignored; each field
		/// starts at zero, Common or None so no state carries from one target to the next.
		/// </summary>
		public sShareInfo(bool flag)
		{
			SkillLV = 0;
			DmgType = 0;
			Ratio = 0;
			BreakArmor = 0;
			RegularDmg = 0;
			DmgNum = 0;
			HealNum = 0;
			Total = new sTotalInfo();
			HurtType = EHurtType.Common;
			CatchKind = ECatchKind.None;
		}
	}

	/// <summary>
	/// Must run once before FightCalculate or GetAtkBackInfo; rebuilding the array simply replaces
	/// the previous table.
	/// </summary>
	public static void Initialization()
	{
		mEffectFunc = new EffectFunc[SKILL_EFFECT_NUM];
		mEffectFunc[1] = EffectFunc_1;
		mEffectFunc[2] = EffectFunc_2;
		mEffectFunc[3] = EffectFunc_3;
		mEffectFunc[4] = EffectFunc_4;
		mEffectFunc[5] = EffectFunc_5;
		mEffectFunc[6] = EffectFunc_6;
		mEffectFunc[7] = EffectFunc_7;
		mEffectFunc[8] = EffectFunc_8;
		mEffectFunc[9] = EffectFunc_9;
		mEffectFunc[10] = EffectFunc_10;
		mEffectFunc[11] = EffectFunc_11;
		mEffectFunc[12] = EffectFunc_12;
		mEffectFunc[13] = EffectFunc_13;
		mEffectFunc[14] = EffectFunc_14;
		mEffectFunc[15] = EffectFunc_15;
		mEffectFunc[16] = EffectFunc_16;
		mEffectFunc[17] = EffectFunc_17;
		mEffectFunc[18] = EffectFunc_18;
		mEffectFunc[19] = EffectFunc_19;
	}

	#region SkillEffectFunc
	/// <summary>
	/// Direct damage. Checks run in a fixed order: DmgNull cancels the hit outright, Parry spends
	/// one charge to block it, then the damage is computed, then Shield soaks it; each block
	/// returns true so the column still counts as landed.
	/// </summary>
	private static bool EffectFunc_1(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;

		uint value = 0;
		dInfo.HurtType = EHurtType.Common;
		// DmgNum is raised before the block checks, so hits that are nullified or parried still
		// count toward the hit number shown for the target.
		share.DmgNum += effect.Column4;
		if (defData.CheckBuffValue(EBattleBuffValue.DmgNull)) {
			dInfo.HurtType = EHurtType.DmgNull;
			share.HurtType = EHurtType.DmgNull;
			return true;
		}

		if (defData.CheckBuffValue(EBattleBuffValue.Parry)) {
			// One Parry charge is used per blocked hit, so a value of 2 blocks the next two damage
			// columns that reach this point.
			defData.BuffValueAy[(byte)EBattleBuffValue.Parry]--;
			dInfo.HurtType = EHurtType.Sheild;
			share.HurtType = EHurtType.Sheild;
			return true;
		}

		// With IsOneKill set the damage formula is skipped and a fixed 100000 is dealt, still
		// subject to the shield below.
		if (!Singleton<GPlayerData>.Inst.IsOneKill) {
			// Power is Column1 + Column2*SkillLV, e.g. 12000 + 500*2 = 13000 at skill level 3;
			// Column3 is the splash factor used only off the main target.
			value = FinalDamage(
				(ushort)(effect.Column1 + effect.Column2 * share.SkillLV), 
				effect.Column3, 
				share.RegularDmg, share.BreakArmor, share.Ratio, 
				isMainDmg);
		} else {
			value = 100000;
		}

		// Shield soaks damage first: with 300 shield a 250 hit leaves 50 shield and no damage,
		// while a 500 hit empties the shield and lets 200 through.
		if (defData.CheckBuffValue(EBattleBuffValue.Shield)) {
			if (value <= defData.BuffValueAy[(byte)EBattleBuffValue.Shield]) {
				defData.BuffValueAy[(byte)EBattleBuffValue.Shield] -= (int)value;
				dInfo.HurtType = EHurtType.Sheild;
				share.HurtType = EHurtType.Sheild;
				return true;
			} else {
				value -= (uint)defData.BuffValueAy[(byte)EBattleBuffValue.Shield];
				defData.BuffValueAy[(byte)EBattleBuffValue.Shield] = 0;
			}
		}

		// Only the part past the shield reaches Total.Dmg, so later columns that scale off
		// Total.Dmg see the absorbed amount removed.
		share.Total.Dmg += value;
		defData.DoDamageCalculate(value);
		return true;
	}

	/// <summary>
	/// Applies the buff whose ID is in Column1 to the target, with Column2 + SkillLV*Column3 as the
	/// chance out of 10000 rolled by BuffHitCalculate.
	/// </summary>
	private static bool EffectFunc_2(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;

		sBuffType buffData = Singleton<GData>.Inst.GetBuffData(effect.Column1);
		dInfo.EffectType = EEffectType.Buff;

		if (BuffHitCalculate(effect, share.SkillLV, atkData, defData)) {
			// BuffNull only stops buffs flagged IsControl; other buffs still go through, and a
			// blocked control buff still returns true.
			if (defData.CheckBuffValue(EBattleBuffValue.BuffNull) && buffData.IsControl) {
				dInfo.HurtType = EHurtType.BuffNull;
				return true;
			}

			// SetBattleBuff refusing the buff is shown as a dodge but, unlike a failed roll,
			// returns true and uses a different text entry.
			if (defData.SetBattleBuff(buffData, share.SkillLV, atkData.CID, atkData.WID, share.Total)) {
				dInfo.HurtType = EHurtType.BuffHit;
				dInfo.BattleValue = buffData.ID;
				dInfo.StatusStr = GText.Get(buffData.NameNo);
			} else {
				dInfo.HurtType = EHurtType.BuffDodge;
				dInfo.StatusStr = GText.Get(21597u);
			}
		} else {
			// Only a failed chance roll returns false, which is what keeps a buff-only main hit
			// from setting firstHit.
			dInfo.HurtType = EHurtType.BuffDodge;
			dInfo.StatusStr = GText.Get(20834u);
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Clears target buffs with a Column1 chance out of 10000, passing Column2 to Column4 unchanged
	/// to ClearBuffs.
	/// </summary>
	private static bool EffectFunc_3(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.Buff;
		dInfo.HurtType = EHurtType.Common;
		
		if (RandomRD(effect.Column1, 10000)) {
			defData.ClearBuffs(effect.Column2, effect.Column3, effect.Column4);
		} else
			return false;
		return true;
	}
	
	/// <summary>
	/// Heals the target. Column1 of 0 uses the healer-based HealthValue; any other value heals a
	/// share of the target's Hp attribute, with Column2 + Column3*SkillLV read per 10000.
	/// </summary>
	private static bool EffectFunc_4(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;

		dInfo.HurtType = EHurtType.Common;
		
		uint value = 0;
		if (effect.Column1 == 0) {
			value = HealthValue(
				(ushort)(effect.Column2 + effect.Column3*share.SkillLV), 
				atkData, 
				defData);
		} else {
			// Example: Hp 8000, Column2 1500, Column3 100, SkillLV 2 gives floor(0.0001*8000*1700)
			// = 1360.
			const double percentBase = 0.0001;
			sBattleManInfo defTarget = defData.WarriorTemp;
			
			value = (uint)System.Math.Floor(percentBase * defTarget.ManAtrr.Atrr.Hp * 
			               (effect.Column2 + effect.Column3*share.SkillLV));
		}
		
		share.HealNum += 1;
		// Total.Heal is assigned, not added, so a second heal column in the same skill replaces
		// the earlier figure while HealNum still counts both.
		share.Total.Heal = value;
		defData.DoHealCalculate(value);
		return true;
	}
	
	/// <summary>
	/// Handler with no effect; it clears both effect types and reports failure.
	/// </summary>
	private static bool EffectFunc_5(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;
		return false;
	}
	
	/// <summary>
	/// Changes the target's SP with a Column1 chance out of 10000; Column2 of 0 raises it, any
	/// other value lowers it.
	/// </summary>
	private static bool EffectFunc_6(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.ValueChange;

		if (RandomRD(effect.Column1, 10000)) {
			// 10000 * x * 0.0001 comes back to x as an int, so the amount is Column3 +
			// Column4*SkillLV, e.g. 300 + 50*2 = 400.
			int value = (int)(10000*(effect.Column3 + effect.Column4*share.SkillLV)*0.0001);
			if (effect.Column2 == 0) {
				dInfo.HurtType = EHurtType.SpUp;
				defData.NowSp += (ushort)value;
				dInfo.BattleValue = value;
			} else {
				dInfo.HurtType = EHurtType.SpDown;
				// Lowering SP stops at 0 instead of wrapping the unsigned value; BattleValue
				// carries the amount as a negative number for display.
				defData.NowSp =  defData.NowSp > value ? (ushort)(defData.NowSp - value) : (ushort)0;
				dInfo.BattleValue = value*-1;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Recoil: with a Column1 chance the attacker takes a share of the damage dealt so far to this
	/// target, and the share shrinks as skill level rises.
	/// </summary>
	private static bool EffectFunc_7(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.Attack;
		dInfo.EffectType = EEffectType.None;

		if (RandomRD(effect.Column1, 10000)) {
			aInfo.HurtType = EHurtType.Common;
			// Percent per 10000 is Column2 - Column3*SkillLV, floored at 0; e.g. 1000 - 100*2 =
			// 800.
			int percent = effect.Column2 - effect.Column3*share.SkillLV;
			percent = percent < 0 ?  0 : percent;

			// Uses Total.Dmg from earlier columns only; with 2000 dealt and percent 800 the
			// attacker takes floor(2000*800*0.0001) = 160.
			aInfo.BattleValue = (int)System.Math.Floor(share.Total.Dmg*percent*0.0001);
			atkData.DoDamageCalculate((uint)aInfo.BattleValue);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Lifesteal: with a Column1 chance the attacker heals by (Column2 + Column3*SkillLV) per 10000
	/// of Total.Dmg, e.g. 2000 * 600 * 0.0001 = 120, so it must follow the damage columns.
	/// </summary>
	private static bool EffectFunc_8(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.Healthy;
		dInfo.EffectType = EEffectType.None;

		if (RandomRD(effect.Column1, 10000)) {
			aInfo.HurtType = EHurtType.Heal;
			aInfo.BattleValue = (int)System.Math.Floor(share.Total.Dmg*
			                       (effect.Column2 + effect.Column3*share.SkillLV)*0.0001);
			atkData.DoHealCalculate((uint)aInfo.BattleValue);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Execute: deals the target's whole current HP when its HpPercent is under 0.01*(Column2 +
	/// Column3*SkillLV) and the Column1 roll passes.
	/// </summary>
	private static bool EffectFunc_9(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.Attack;

		// The HP test is evaluated first, so the random draw is only taken when the target is
		// already low; moving the roll ahead would change which later rolls come out of the shared
		// generator.
		if ((defData.HpPercent < 0.01*(effect.Column2 + effect.Column3*share.SkillLV)) && 
			RandomRD(effect.Column1, 10000)) {
			uint value = 0;

			dInfo.HurtType = EHurtType.Common;
			value = defData.NowHp; 
			share.Total.Dmg += value;
			defData.DoDamageCalculate(value);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Handler with no effect; it clears both effect types and reports failure.
	/// </summary>
	private static bool EffectFunc_10(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;
		return false;
	}
	
	/// <summary>
	/// With a Column1 chance, recomputes RegularDmg ignoring the target's defense for the skill's
	/// damage type, so only damage columns placed after this one in the effect set get the higher
	/// base.
	/// </summary>
	private static bool EffectFunc_11(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;

		if (RandomRD(effect.Column1, 10000)) {
			dInfo.EffectType = EEffectType.Buff;
			dInfo.HurtType = EHurtType.Common;
			share.RegularDmg = RegularDamage(share.DmgType, atkData, defData, true);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Handler with no effect; it clears both effect types and reports failure.
	/// </summary>
	private static bool EffectFunc_12(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;
		return false;
	}
	
	/// <summary>
	/// Raises one extra attribute of the target: Column2 is the attribute index given to SetExAttr
	/// and to GFunction.ItemEffect for the label, the amount is Column3 + Column4*SkillLV.
	/// </summary>
	private static bool EffectFunc_13(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;
		
		if (RandomRD(effect.Column1, 10000)) {
			dInfo.EffectType = EEffectType.ValueChange;
			dInfo.HurtType = EHurtType.AttrUp;
			dInfo.StatusStr = GFunction.ItemEffect((byte)effect.Column2);
			dInfo.BattleValue = effect.Column3 + effect.Column4*share.SkillLV;
			defData.SetExAttr((byte)effect.Column2, dInfo.BattleValue);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Same as handler 13 but the amount is negated before SetExAttr, so it lowers the attribute.
	/// </summary>
	private static bool EffectFunc_14(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;
		
		if (RandomRD(effect.Column1, 10000)) {
			dInfo.EffectType = EEffectType.ValueChange;
			dInfo.HurtType = EHurtType.AttrDown;
			dInfo.StatusStr = GFunction.ItemEffect((byte)effect.Column2);
			dInfo.BattleValue = (effect.Column3 + effect.Column4*share.SkillLV)*-1;
			defData.SetExAttr((byte)effect.Column2, dInfo.BattleValue);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Catch attempt on the target; every outcome is reported through share.CatchKind, and only a
	/// successful catch returns true.
	/// </summary>
	private static bool EffectFunc_15(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;
		dInfo.HurtType = EHurtType.Common;
		
		// No catches left in BattleSys ends the attempt before CatchRate is read.
		if (MonoSingleton<BattleSys>.Inst.CatchNum < 1) {
			share.CatchKind = ECatchKind.CatchNoNum;
			return false;
		}
		
		sBattleManInfo man = defData.WarriorTemp;
		// A CatchRate of 0 marks the target as uncatchable without a roll; SetNpcMan forces 0 for
		// NPCs with no WarriorID.
		if (man.BattleInfo.CatchRate == 0) {
			share.CatchKind = ECatchKind.CatchUnable;
		} else if (RandomRD(defData.WarriorTemp.BattleInfo.CatchRate, 100)) {
			share.CatchKind = ECatchKind.CatchSuccess;
			// A caught target is removed by dealing its full current HP, and one catch is spent
			// only on success.
			defData.DoDamageCalculate(defData.NowHp);
			MonoSingleton<BattleSys>.Inst.CatchNum--;
			return true;
		} else {
			
			share.CatchKind = ECatchKind.CatchFail;
		}
		return false;
	}
	
	/// <summary>
	/// Applies the Column1 buff to the attacker itself. The chance Column2 + SkillLV*Column3 out of
	/// 10000 is rolled directly, so unlike handler 2 it is not adjusted by BuffHit or BuffDodge.
	/// </summary>
	private static bool EffectFunc_16(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.Buff;
		dInfo.EffectType = EEffectType.None;

		sBuffType buffData = Singleton<GData>.Inst.GetBuffData(effect.Column1);

		// A passed roll returns true even when BuffNull blocks a control buff or SetBattleBuff
		// refuses it; only a failed roll returns false.
		if (RandomRD(effect.Column2 + share.SkillLV*effect.Column3, 10000)) {
			if (atkData.CheckBuffValue(EBattleBuffValue.BuffNull) && buffData.IsControl) {
				aInfo.HurtType = EHurtType.BuffNull;
				return true;
			}

			if (atkData.SetBattleBuff(buffData, share.SkillLV, atkData.CID, atkData.WID, share.Total)) {
				aInfo.HurtType = EHurtType.BuffHit;
				aInfo.BattleValue = buffData.ID;
				aInfo.StatusStr = GText.Get(buffData.NameNo);
			} else {
				aInfo.HurtType = EHurtType.BuffDodge;
				aInfo.StatusStr = GText.Get(21597u);
			}
			return true;
		}
		aInfo.HurtType = EHurtType.BuffDodge;
		aInfo.StatusStr = GText.Get(20834u);
		return false;
	}
	
	/// <summary>
	/// Clears the attacker's own buffs with a Column1 chance out of 10000, passing Column2 to
	/// Column4 to ClearBuffs as handler 3 does for the target.
	/// </summary>
	private static bool EffectFunc_17(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		dInfo.EffectType = EEffectType.None;
		aInfo.EffectType = EEffectType.Buff;
		aInfo.HurtType = EHurtType.Common;
		
		if (RandomRD(effect.Column1, 10000)) {
			atkData.ClearBuffs(effect.Column2, effect.Column3, effect.Column4);
		} else
			return false;
		return true;
	}
	
	/// <summary>
	/// Attacker-side twin of handler 6: raises (Column2 of 0) or lowers the attacker's SP by
	/// Column3 + Column4*SkillLV, stopping at 0 when lowering.
	/// </summary>
	private static bool EffectFunc_18(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		dInfo.EffectType = EEffectType.None;
		aInfo.EffectType = EEffectType.ValueChange;
		
		if (RandomRD(effect.Column1, 10000)) {
			int value = (int)(10000*(effect.Column3 + effect.Column4*share.SkillLV)*0.0001);
			if (effect.Column2 == 0) {
				aInfo.HurtType = EHurtType.SpUp;
				atkData.NowSp += (ushort)value;
				aInfo.BattleValue = value;
			} else {
				aInfo.HurtType = EHurtType.SpDown;
				atkData.NowSp = atkData.NowSp > value ? (ushort)(atkData.NowSp - value) : (ushort)0;
				aInfo.BattleValue = value*-1;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Bonus damage that depends on the target's HP: Column2 of 0 needs HpPercent above Column3,
	/// any other value needs it below, and Column1 is the chance out of 10000.
	/// </summary>
	private static bool EffectFunc_19(
		sEffectColumn effect, 
		BattleManData atkData, 
		BattleManData defData,
		bool isMainDmg,
		ref EffectInfo aInfo,
		ref EffectInfo dInfo,
		ref BattleCalculate.sShareInfo share)
	{
		aInfo.EffectType = EEffectType.None;
		dInfo.EffectType = EEffectType.None;

		bool more = false;
		// Column3 is compared with HpPercent as stored, without the 0.01 scaling that handler 9
		// applies to its threshold.
		if (effect.Column2 == 0) {
			if (defData.HpPercent > effect.Column3) more = true;
		} else {
			if (defData.HpPercent < effect.Column3) more = true;
		}

		if (more && RandomRD(effect.Column1, 10000)) {
			uint value = 0;
			// Adds (Column4 + Column5*SkillLV) per 10000 of the damage so far, e.g. 1000 * 2000 *
			// 0.0001 = 200, raising Total.Dmg to 1200.
			value = (uint)(share.Total.Dmg*(effect.Column4+effect.Column5*share.SkillLV)*0.0001);
			share.Total.Dmg += value;
			defData.DoDamageCalculate(value);
			return true;
		}
		return false;
	}
	#endregion
	
	#region Calculate
	/// <summary>
	/// Turns a base damage into the dealt value: power per 10000, times the splash factor off the
	/// main target, times base damage, BreakArmor and Ratio, flooring after each product and never
	/// returning less than 1.
	/// </summary>
	public static uint FinalDamage(ushort power, ushort rangeSup, uint regular, 
	                                    double breakArmor, double ratio, bool isMain)
	{
		const double percent = 0.0001;
		double per = 0;
		
		// Example: power 13000, base 500, BreakArmor 1.2, Ratio 1.0 gives 650 then 780 on the main
		// target; with rangeSup 5000 a splash target gets 325 then 390.
		if (isMain) {
			per = power * percent;
		} else {
			per = power * percent * (rangeSup * percent);
		}

		// Flooring after each multiply makes the result differ slightly from a single floor of the
		// full product.
		uint finalValue = (uint)System.Math.Floor(System.Math.Floor(System.Math.Floor(
			per * regular) * breakArmor) * ratio);

		if (finalValue < 1) {
			finalValue = 1;
		}
		return finalValue;
	}

	/// <summary>
	/// Base damage before skill power. Type 0 uses physical attack with rate 0.4, other types magic
	/// attack with rate 0.8; defense is subtracted unless isIgnoreDef, then IncDmg and DecDmg per
	/// mille are applied.
	/// </summary>
	public static uint RegularDamage(byte dmgType, BattleManData atkMan, BattleManData defMan, bool isIgnoreDef = false) {
		int atk, df, damage, value;
		float rate;
		if (dmgType == 0) {
			rate = 0.4f;
			atk = GUtil.ToInt(atkMan.TAttack);
		} else {
			rate = 0.8f;
			atk = GUtil.ToInt(atkMan.TMagic);
		}

		// Ignoring defense gives (1 + rate) * attack, e.g. 1.4 * 1000 = 1400 for type 0.
		if (isIgnoreDef) {
			damage = Mathf.FloorToInt((1 + rate) * atk);

		} else {
			df = GUtil.ToInt(defMan.TDef);
			// Example type 0, attack 1000, defense 600: 400 + 0.4*(1000 - 240) = 704. When attack
			// does not exceed defense only the rate term remains, which can be negative and is
			// clamped to 0 below.
			if (atk > df) {
				damage = Mathf.FloorToInt(atk - df + rate * (atk - rate * df));
			} else {
				damage = Mathf.FloorToInt(rate * (atk - rate * df));
			}
		}

		float percentInc = atkMan.TIncDmg;
		float percentDec = defMan.TDecDmg;
		
		// Per mille bonuses capped at 4x and 0.3x: IncDmg 100 and DecDmg 200 give 1.1 * 0.8 =
		// 0.88, so 704 becomes 619.
		percentInc = 1 + percentInc*0.001f;
		percentDec = 1 - percentDec*0.001f;

		if (percentInc > 4f) percentInc = 4f;
		if (percentDec < 0.3f) percentDec = 0.3f;

		if (damage <= 0) damage = 0;

		float normal = percentInc * percentDec;
		value = Mathf.FloorToInt((float)normal * damage);
		if (value < 1)
			value = 1;
		return (uint)value;
	}
	
	/// <summary>
	/// Extra multiplier: 1.2 for a joined attack, a guard reduction when a teammate covers the
	/// target, and the level penalty from GetLvEffect.
	/// </summary>
	public static double ExtraRatio(BattleManData atkMan, BattleManData defMan, bool isUnite, bool isGuard)
	{
		double finalRatio;
		double normal = 1.0;
		double guard = 1.0;

		if (isUnite) normal = 1.2;

		if (isGuard) {
			// Guard cuts 30 percent plus GuardValue per mille, never below half: GuardValue 100
			// gives 0.6.
			guard = 1 - (300 + defMan.TGuardValue)*0.001;
			if (guard < 0.5)
				guard = 0.5;
		}

		finalRatio = normal * guard * GetLvEffect(atkMan.WarriorTemp, defMan.WarriorTemp);

		return finalRatio;
	}

	/// <summary>
	/// Crit multiplier of 1.2 plus BreakAdd per mille, with the added part capped at 3.0; BreakAdd
	/// 300 gives 1.5.
	/// </summary>
	public static double BreakAddD(BattleManData atkMan) {
		double addValue = (200.0 + atkMan.TBreakAdd)*0.001;
		if (addValue > 3.0) 
			addValue = 3.0;
		return addValue + 1;
	}
	
	/// <summary>
	/// Resist multiplier of 0.8 minus ArmorDec per mille, never below 0.2; ArmorDec 100 gives 0.7.
	/// </summary>
	public static double ArmorDecE(BattleManData defMan) {
		double decValue = (200.0 + defMan.TArmorDec)*0.001;
		if (decValue > 0.8)
			decValue = 0.8;
		return 1 - decValue;
	}
	
	/// <summary>
	/// Heal amount: heal per 10000 times the healer's heal stat plus a tenth of the target's, e.g.
	/// 15000 with 400 and 200 gives floor(1.5*420) = 630.
	/// </summary>
	public static uint HealthValue(ushort heal, BattleManData atkMan, BattleManData defMan) {
		return (uint)System.Math.Floor(0.0001*heal*
		                               (atkMan.THeal + 0.1*defMan.THeal));
	}

	/// <summary>
	/// Reflects backRatio per 10000 of damage onto target and returns the record to show it; 1000
	/// damage at 2000 reflects 200.
	/// </summary>
	public static EffectInfo DmgBackEffect(BattleManData target, uint damage, int backRatio)
	{
		EffectInfo info = new EffectInfo();

		int more = Mathf.FloorToInt(damage*backRatio*0.0001f);
		info.EffectType = EEffectType.Attack;
		info.HurtType = EHurtType.Common;
		info.BattleValue = more;
		target.DoDamageCalculate((uint)more);
		return info;
	}

	/// <summary>
	/// Decides crit or resist for one hit. The side with the higher value gets a chance of (1 -
	/// lower/higher)*100 percent; e.g. break 200 against armor 150 gives a 25 percent crit chance.
	/// </summary>
	public static void BreakArmorCalculate(BattleManData atkMan, BattleManData defMan, 
	                                       ref double value, ref EHurtType type)
	{
		double atkValue, defValue;
		int per = 0;
		byte key = 0;
		
		bool isRise = false;
		
		// Both outputs are reset first, so a failed roll leaves the neutral multiplier 1 and
		// Common.
		type = EHurtType.Common;
		value = 1;
		
		atkValue = atkMan.TBreakValue;
		defValue = defMan.TArmorValue;

		// Ties fall into the armor branch with a chance of 0, and a zero value on the higher side
		// skips the division and leaves the chance at 0.
		if (atkValue - defValue > 0) {
			if (atkValue > 0)
				per = (int)System.Math.Floor((1 - (defValue/atkValue))*100);
			key = 1;
		} else {
			if (defValue > 0)
				per = (int)System.Math.Floor((1 - (atkValue/defValue))*100);
			key = 2;
		}

		// The result type goes into share.HurtType, which handler 1 may later overwrite with
		// DmgNull or Sheild.
		isRise = RandomRD(per, 100);

		if (isRise) {
			if (key == 1) {
				value = BreakAddD(atkMan);
				type = EHurtType.Crit;
			} else if (key == 2) {
				value = ArmorDecE(defMan);
				type = EHurtType.Resist;
			}
		}
	}
	#endregion
	
	#region Rate
	/// <summary>
	/// Chance that a teammate joins the attack, clamped to 5..100 percent; e.g. 60 + 20 + 30 = 110
	/// gives 100.
	/// </summary>
	public static byte GetUniteRate(byte skillRate, int relation, int unityEx)
	{
		int finalRate = skillRate + relation + unityEx;
		if (finalRate > 100)
			finalRate = 100;
		if (finalRate < 5)
			finalRate = 5;
		return (byte)finalRate;
	}
	
	/// <summary>
	/// Chance that a teammate guards, clamped to 10..100 percent; values of exactly 10 fall to the
	/// return below, which still gives 10.
	/// </summary>
	public static int GetGuardRate(int baseValue, BattleManData guardMan)
	{
		int rate = guardMan.TGuard + baseValue;

		if (100 > rate && rate > 10)
			return rate;
		return rate >= 100 ? 100 : 10;
	}
	/// <summary>
	/// Converts the difference of two Relation values into a bonus by distance on a ring of 256.
	/// </summary>
	public static int GetRelation(sBattleManInfo man1, sBattleManInfo man2)
	{
		// Adding 256 before the modulo keeps the result in 0..255 for Relation values in that
		// range; distances over 128 are folded so 250 against 5 counts as 11.
		int relation = (256 + man1.ManAtrr.Atrr.Relation - man2.ManAtrr.Atrr.Relation)%256;
		
		if (relation > 128)
			relation = 256 - relation;
		
		// Distances 0..9 give +20, 10..19 give +10, 20..39 give 0, 40..59 give -10, down to -50 at
		// 120..128.
		if (relation < 20) {
			return ((20 - (relation + 1))/10 + 1)*10;
		} else {
			return ((relation - 20)/20)*(-10);
		}
	}
	
	/// <summary>
	/// Counter chance of 10 percent plus the target's AtkBack stat, capped at 100.
	/// </summary>
	public static bool CheckAtkBack(BattleManData defMan)
	{
		int rate = 10 + defMan.TAtkBack;
		if (rate > 100)
			rate = 100;
		return RandomRD(rate, 100);
	}

	/// <summary>
	/// Hit roll for one target. Guarded hits and skills with HitRate 0xFF always get 100; otherwise
	/// the chance is skill hit plus hit minus dodge, scaled by the level penalty and clamped to
	/// 20..100.
	/// </summary>
	public static bool HitCalculate(bool isGuard, byte skillHit, BattleManData atkMan, BattleManData defMan)
	{
		int finalHit;
		// Example: skill hit 90, hit 20, dodge 30, level effect 0.9 gives floor(80 * 0.9) = 72.
		if (skillHit != 0xFF && !isGuard) {
			double lvEffect = GetLvEffect(atkMan.WarriorTemp, defMan.WarriorTemp);
			int attrHit = atkMan.THit - defMan.TDodge;
			finalHit = (int)System.Math.Floor(
				(skillHit*0.01 + attrHit*0.01)*lvEffect * 100);
			if (finalHit > 100)
				finalHit = 100;
			if (finalHit < 20)
				finalHit = 20;
		} else {
			finalHit = 100;
		}
		return RandomRD(finalHit, 100);
	}
	
	/// <summary>
	/// Buff landing chance out of 10000: Column2 + lv*Column3, adjusted by BuffHit minus BuffDodge
	/// only between different camps, then clamped to 0..10000.
	/// </summary>
	public static bool BuffHitCalculate(sEffectColumn buff, ushort lv, BattleManData atkMan, BattleManData defMan)
	{
		int rate = buff.Column2 + lv*buff.Column3;

		// Buffs on one's own camp ignore these stats, so a same-camp buff lands exactly at the
		// table chance.
		if (atkMan.CID != defMan.CID)
			rate = rate + atkMan.TBuffHit - defMan.TBuffDodge;
		if (rate > 10000)
			rate = 10000;
		if (rate < 0)
			rate = 0;

		return RandomRD(rate, 10000);
	}
	#endregion

	#region AI
	/// <summary>
	/// Looks for a teammate to join the attack, scanning the wait list then the action list. Each
	/// live teammate other than the attacker that can use skills gets at most one roll with its
	/// first Unite skill in order priority; success pays SP, starts the cooldown and writes its WID
	/// into unite.
	/// </summary>
	private static void CheckUnite(sBattleOrder order,
		byte skillRate, BattleManData atkData,
		ref byte unite, ref sSkillInfo manSkill)
	{
		List<BattleManData> manList;
		// unite is left untouched when nobody joins, so the caller's 0xFF start value means no
		// join; manSkill may still hold a candidate from a failed roll.
		for (byte teamKind = 0; teamKind < 2; teamKind++) {
			if (teamKind == 0)
				manList = MonoSingleton<BattleActShow>.Inst.GetWaitList();
			else
				manList = MonoSingleton<BattleActShow>.Inst.GetActionList();

			for (int i = 0; i < manList.Count; i++) {
				if (manList[i].CID == atkData.CID && manList[i].WID != atkData.WID &&
					manList[i].NowHp > 0){

					if (!manList[i].CanUseSkill()) {
						continue;
					}
				
					for (int skillIndex = 0; skillIndex < order.Types.Length; skillIndex++) {
						for (int k = 0; k < manList[i].WarriorTemp.BattleInfo.SkillAy.Length; k++) {
							// Order types are tried in the order's priority, and within one type
							// the skill slots in array order.
							if (!CheckSkill(ESKillUseType.Unite, 
							                order.Types[skillIndex], 
							                manList[i].WarriorTemp.BattleInfo.SkillAy[k],
							                manList[i].NowSp)) continue;
							
							manSkill = manList[i].WarriorTemp.BattleInfo.SkillAy[k];
							if (RandomRD(GetUniteRate(skillRate, 
						                     atkData.RelationAy[manList[i].WID],
							                 manList[i].ExAttr.UniteRate), 100)) {
								// The SP cost is taken from the joining teammate, whose SP was
								// checked.
								manList[i].NowSp -= 
									Singleton<GData>.Inst.GetSkillData(manSkill.ID).SpExpend;
								sBattleManInfo man = manList[i].WarriorTemp;
								// The cooldown is set on a copy of WarriorTemp that is then
								// assigned back.
								man.BattleInfo.SkillAy[k].NowCD = manList[i].WarriorTemp.BattleInfo.SkillAy[k].MaxCD;
								manList[i].WarriorTemp = man;

								unite = manList[i].WID;
								return;
							} else {
								// A failed roll pushes skillIndex to the last type and breaks,
								// which ends both loops for this teammate, so one miss moves
								// straight on to the next teammate.
								skillIndex = order.Types.Length - 1;
								break;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Guard counterpart of CheckUnite: the target's live teammates that have a guard skill get one
	/// roll each with GetGuardRate, using the target's per-position rate plus their Guard stat;
	/// success pays SP, starts the cooldown and sets guard to that WID.
	/// </summary>
	private static void CheckGuard(sBattleOrder order, 
		BattleManData defMain, ref byte guard, ref sSkillInfo manSkill)
	{
		List<BattleManData> manList;
		for (byte teamKind = 0; teamKind < 2; teamKind++) {
			if (teamKind == 0)
				manList = MonoSingleton<BattleActShow>.Inst.GetWaitList();
			else
				manList = MonoSingleton<BattleActShow>.Inst.GetActionList();

			for (int i = 0; i < manList.Count; i++) {
				if (manList[i].CID == defMain.CID && manList[i].WID != defMain.WID &&
					manList[i].NowHp > 0){
					
					if (manList[i].WarriorTemp.HaveGuard) {
						if (!manList[i].CanUseSkill()) {
							continue;
						}
						
						for (int skillIndex = 0; skillIndex < order.Types.Length; skillIndex++) {
							for (int k = 0; k < manList[i].WarriorTemp.BattleInfo.SkillAy.Length; k++) {
								if (!CheckSkill(ESKillUseType.Guard, 
								                order.Types[skillIndex],
								                manList[i].WarriorTemp.BattleInfo.SkillAy[k],
								                manList[i].NowSp)) continue;

								manSkill = manList[i].WarriorTemp.BattleInfo.SkillAy[k];
								// As in CheckUnite, a failed roll ends the search for this
								// teammate only.
								if (RandomRD(GetGuardRate(defMain.GuardMeRateAy[manList[i].WID], manList[i]), 100)) {
									manList[i].NowSp -= 
										Singleton<GData>.Inst.GetSkillData(manSkill.ID).SpExpend;
									sBattleManInfo man = manList[i].WarriorTemp;
									man.BattleInfo.SkillAy[k].NowCD = 
										manList[i].WarriorTemp.BattleInfo.SkillAy[k].MaxCD;
									manList[i].WarriorTemp = man;
									guard = manList[i].WID;
									return;
								} else {
									skillIndex = order.Types.Length - 1;
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Usable check for a slot: it needs an ID, no cooldown and level 1 or more, a matching use
	/// type, a flag set for orderType in the skill's Order, and enough SP.
	/// </summary>
	private static bool CheckSkill(ESKillUseType useType, byte orderType, sSkillInfo skillInf, ushort atkSp)
	{
		if (skillInf.ID == 0 || skillInf.NowCD > 0 || skillInf.Lv < 1)
			return false;
		sSkillType skill = Singleton<GData>.Inst.GetSkillData(skillInf.ID);
		// Attack matches any use type up to 5; every other use type must match exactly.
		if (useType == ESKillUseType.Attack) {
			if (skill.UseType > 5)
				return false;
		} else {
			if (skill.UseType != (byte)useType)
				return false;
		}

		if (!CheckOrder(skill.Order, orderType) || !CheckSp(atkSp, skill.SpExpend))
			return false;

		return true;
	}

	/// <summary>
	/// Lighter check for previewing the next skill: no SP test, and only use types above None up to
	/// Attack pass.
	/// </summary>
	private static bool CheckNextSkill(byte orderType, sSkillInfo skillInf)
	{
		if (skillInf.ID == 0 || skillInf.NowCD > 0 || skillInf.Lv < 1)
			return false;
		sSkillType skill = Singleton<GData>.Inst.GetSkillData(skillInf.ID);

		if (skill.UseType == (byte)ESKillUseType.None || 
			skill.UseType > (byte)ESKillUseType.Attack ||
			!CheckOrder(skill.Order, orderType))
			return false;
		return true;
	}
	
	/// <summary>
	/// True when the orderType bit is set in the skill's Order flags.
	/// </summary>
	private static bool CheckOrder(byte skillOrder, byte orderType)
	{
		return GUtil.GetFlag(skillOrder, (int)orderType);
	}

	/// <summary>
	/// Status for a chosen skill: empty ID or lack of SP or no reachable target give Unable, an
	/// active cooldown gives CD, otherwise Common.
	/// </summary>
	public static BattleSys.ESkillStatus CheckSelectSkill(BattleManData man, sSkillInfo select)
	{
		if (select.ID == 0) {
			return BattleSys.ESkillStatus.Unable;
		}
		
		if (select.NowCD > 0) {
			
			return BattleSys.ESkillStatus.CD;
		}
		sSkillType skill = Singleton<GData>.Inst.GetSkillData(select.ID);
		
		if (!CheckSp(man.NowSp, skill.SpExpend)) {
			return BattleSys.ESkillStatus.Unable;
		}
		if (GetMainTarget(man, skill) == null) {
			return BattleSys.ESkillStatus.Unable;
		}
		return BattleSys.ESkillStatus.Common;
	}
	
	/// <summary>
	/// True when SP covers the cost; equal values pass.
	/// </summary>
	public static bool CheckSp(ushort manSp, ushort skillSp)
	{
		if (manSp < skillSp) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// True when the skill is blocked: the Mum buff is active and the skill is neither the common
	/// attack nor the idle skill, which stay usable under Mum.
	/// </summary>
	public static bool CheckMumSkill(BattleManData man, ushort skill)
	{
		if (skill == man.WarriorTemp.BattleInfo.CommonAtk.ID || 
			skill == man.WarriorTemp.BattleInfo.IdleSkill.ID)
			return false;
		
		if (!man.CheckBuffValue(EBattleBuffValue.Mum))
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Rolls r as a chance out of rBase: RandomRD(2500, 10000) succeeds when the draw RD(10000) is
	/// below 2500.
	/// </summary>
	public static bool RandomRD(int r, int rBase)
	{
		if (Singleton<GPlayerData>.Inst.RD(rBase) < r)
			return true;
		return false;
	}
	#endregion
	
	#region Attack
	/// <summary>
	/// Builds one full action. Status buffs decide the skill and main target; if a target exists,
	/// splash targets, joined attack, guard, effects and counter follow; self buffs are processed
	/// last and the attacker's final HP and SP are recorded.
	/// </summary>
	public static sFightInfo FightCalculate(sBattleOrder atkOrder, 
	                                        BattleManData atkData, 
	                                        BattleManData defMain = null,
	                                        sSkillInfo aManSkill = new sSkillInfo()) 
	{
		sFightInfo info = new sFightInfo(true);
		info.Atk.CID = atkData.CID;
		info.Atk.WID = atkData.WID;
		info.Atk.Order = atkOrder.ID;
		
		// Stop leaves no target, so the action records only self buffs and current HP and SP.
		if (!atkData.CheckBuffValue(EBattleBuffValue.Stop)) {
			bool palsy = false;
			// Palsy is a roll of its buff value out of 100; a success drops the target and skips
			// skill choice.
			if (atkData.CheckBuffValue(EBattleBuffValue.Palsy) && 
			    RandomRD(atkData.GetBuffValue(EBattleBuffValue.Palsy), 100)) {
				palsy = true;
				defMain = null;
			}
			
			if (!palsy) {
				if (atkData.CheckBuffValue(EBattleBuffValue.Chaos)) {
					RandTargetSkill(EBattleBuffValue.Chaos, atkData, ref defMain, ref aManSkill);
					info.Atk.Skill = Singleton<GData>.Inst.GetSkillData(aManSkill.ID);
				} else if (atkData.CheckBuffValue(EBattleBuffValue.Betray)) {
					RandTargetSkill(EBattleBuffValue.Betray, atkData, ref defMain, ref aManSkill);
					info.Atk.Skill = Singleton<GData>.Inst.GetSkillData(aManSkill.ID);
				} else {
					if (atkData.CheckBuffValue(EBattleBuffValue.Taunt)) {
						// The Taunt value packs the taunter's position as CID*10 + WID + 1: a
						// value of 14 gives CID 1 and WID 3.
						BattleManData taunter = 
							MonoSingleton<BattleSys>.Inst.GetBattleManData(
								(byte)(atkData.GetBuffValue(EBattleBuffValue.Taunt) / 10),
								(byte)(atkData.GetBuffValue(EBattleBuffValue.Taunt) % 10 - 1));
						aManSkill = atkData.WarriorTemp.BattleInfo.CommonAtk;
						if (taunter != null && taunter.IsAvailable) {
							defMain = taunter;
						}
					}
					// A preselected skill is used unless Mum blocks it; its given target is kept
					// while available, otherwise a new one is picked. The common attack forced by
					// Taunt also comes through here.
					if (aManSkill.ID != 0 && !CheckMumSkill(atkData, aManSkill.ID)) {
						info.Atk.Skill = Singleton<GData>.Inst.GetSkillData(aManSkill.ID);
						if (defMain == null || !defMain.IsAvailable) {
							defMain = GetMainTarget(atkData, info.Atk.Skill);
						}
						// SP is paid here only for a preselected skill; GetMainAtk and
						// RandTargetSkill take SP themselves.
						atkData.NowSp -= info.Atk.Skill.SpExpend;
					} else {
						GetMainAtk(atkOrder, atkData, ref defMain, ref aManSkill);
						info.Atk.Skill = Singleton<GData>.Inst.GetSkillData(aManSkill.ID);
					}
				}
			}
		} else {
			defMain = null;
		}

		// A null target from Stop, Palsy or an empty search skips the whole combat block.
		if (defMain != null) {
			bool isUnite = false;
			bool isGuard = false;
			bool isControlled = false;
			bool canUnite = false;
			bool canGuard = false;
			byte unite = 0xFF, guard = 0xFF;
			sSkillInfo uniteSkill = new sSkillInfo();
			sSkillInfo guardSkill = new sSkillInfo();
					
			sBattleOrder defOrder = MonoSingleton<BattleSys>.Inst.GetCampOrder(defMain.CID);
			List<BattleManData> targets = new List<BattleManData>();
			List<BattleManData> unitTarget = new List<BattleManData>();
			BattleManData[] allDefs = MonoSingleton<BattleSys>.Inst.GetOneTeamManDataAy(defMain.CID);

			info.Atk.MsgNo = aManSkill.MsgNo;
			info.Atk.MsgTime = aManSkill.MsgTime;

			// Splash targets come first and the main target is then put at index 0, which
			// EffectCalculate treats as the main hit and the counter logic reads as the struck
			// fighter.
			targets = GetDiffuseTarget(defMain, allDefs, info.Atk.Skill.Range);
			// Under Chaos, skills of use type 1 or 4 drop the attacker from the splash list so the
			// area does not reach it.
			if (atkData.CheckBuffValue(EBattleBuffValue.Chaos)) {
				if (info.Atk.Skill.UseType == 1 || info.Atk.Skill.UseType == 4) {
					for (int i = 0; i < targets.Count; i++) {
						if (targets[i].CID == atkData.CID && targets[i].WID == atkData.WID) {
							targets.RemoveAt(i);
							break;
						}
					}
				}
			}
			// A main target that also lies in the splash area is not removed from the list, so it
			// can appear twice.
			targets.Insert(0, defMain);

			//합공 처리
			if (info.Atk.Skill.UniteRate != 0 && defMain.CID != atkData.CID) {
				CheckUnite(atkOrder, info.Atk.Skill.UniteRate,
				           atkData, ref unite, ref uniteSkill);
			}
			if (unite != 0xFF) { 
				info.UniteAtk.Skill = Singleton<GData>.Inst.GetSkillData(uniteSkill.ID);
				isUnite = true;
				unitTarget = GetDiffuseTarget(defMain, allDefs, info.UniteAtk.Skill.Range);
				unitTarget.Insert(0, defMain);
			}
			//호위 처리
			if (info.Atk.Skill.CanGuard && defMain.CID != atkData.CID) {
				CheckGuard(defOrder, defMain, ref guard, ref guardSkill);
			}
			// When a guard answers, index 0 becomes the guard, and a StepBack record for the
			// original target is added with its current HP and SP before any hit record.
			if (guard != 0xFF && guardSkill.ID != 0) {
				isGuard = true;
				targets[0] = MonoSingleton<BattleSys>.Inst.GetBattleManData(defMain.CID, guard);
				// The same StepBack record is also put in the joined attack, whose main target is
				// swapped the same way.
				sDefInfo def = new sDefInfo();
				def.CID = defMain.CID;
				def.WID = defMain.WID;
				def.DefHp = defMain.NowHp;
				def.DefSp = defMain.NowSp;
				def.DefType = EDefType.StepBack;
				def.EffectAy = new List<EffectInfo>();
				info.Atk.DefAy.Add(def);

				if (isUnite) {
					unitTarget[0] = MonoSingleton<BattleSys>.Inst.GetBattleManData(defMain.CID, guard);
					info.UniteAtk.DefAy.Add(def);
				}
			}
			// The main attack is resolved before the joined one, so the joined hit sees HP already
			// reduced by the first.
			EffectCalculate(ref info.Atk, ref canUnite, aManSkill.Lv,
			                isGuard, false, isControlled,
			                atkData, targets);

			if (isUnite) {
				BattleManData uniteMan = MonoSingleton<BattleSys>.Inst.GetBattleManData(atkData.CID, unite);
				// The joined attack uses the joiner's skill level and, through isUnite, the 1.2
				// ratio from ExtraRatio.
				EffectCalculate(ref info.UniteAtk, ref canGuard, uniteSkill.Lv, 
			                    isGuard, isUnite, isControlled,
			                    uniteMan, unitTarget);
				info.UniteAtk.CID = uniteMan.CID;
				info.UniteAtk.WID = uniteMan.WID;
				info.UniteAtk.Order = atkOrder.ID;
				info.UniteAtk.MsgNo = uniteSkill.MsgNo;
				info.UniteAtk.MsgTime = uniteSkill.MsgTime;
				// A joined action gives both fighters the unite form of the attack SP gain; a lone
				// action uses the plain form.
				uniteMan.DoAtkSPCalculate(true);
				atkData.DoAtkSPCalculate(true);

				info.UniteAtk.AtkHp = uniteMan.NowHp;
				info.UniteAtk.AtkSp = uniteMan.NowSp;
			} else {
				atkData.DoAtkSPCalculate(false);
			}

			// A counter needs both the attacker and the fighter at index 0, the guard when
			// guarding, to still be alive.
			if (atkData.NowHp > 0 && targets[0].NowHp > 0) {
				if (isGuard) {
					// A guard counters with its own guard skill, aimed at itself when the skill's
					// TargetType is 1 and at the attacker otherwise.
					if (Singleton<GData>.Inst.GetSkillData(guardSkill.ID).TargetType == 1) {
						info.AtkBack = GetAtkBackInfo(guardSkill, targets[0], targets[0]);
					} else {
						info.AtkBack = GetAtkBackInfo(guardSkill, targets[0], atkData);
					}
				} else if (info.Atk.Skill.CanAtkBack && targets[0].CanUseSkill() && defMain.CID != atkData.CID) {
					// canUnite holds whether any effect landed on the main target; when one did,
					// the dodge skill is not tried.
					if (!canUnite){
						if (targets[0].WarriorTemp.HaveDodge) {
							AtkBackCalculate(ref info.AtkBack, 
	        	                 ESKillUseType.Dodge, defOrder, atkData, targets[0]);
						}
					}
					// The ordinary counter is tried only when no dodge skill was found, and only
					// after the CheckAtkBack roll passes.
					if (info.AtkBack.Skill.ID == 0) {
						if (targets[0].WarriorTemp.HaveAtkback && CheckAtkBack(targets[0])) {
							AtkBackCalculate(ref info.AtkBack, 
	        	                 ESKillUseType.AtkBack, defOrder, atkData, targets[0]);
						}
					}
				}
			}
			if (info.AtkBack.Skill.ID != 0) {
				info.AtkBack.Order = defOrder.ID;
			}
		}
		
		// Self buffs run only while the attacker is still available, after all damage including
		// the counter.
		if (atkData.IsAvailable) {
			BuffCalculate.SelfBuffProcess(atkData, ref info.Atk.BuffEffectAy);
		}

		// HP and SP are read last, so they include joined SP gain and counter damage.
		info.Atk.AtkHp = atkData.NowHp;
		info.Atk.AtkSp = atkData.NowSp;

		return info;
	}

	/// <summary>
	/// Resolves one attack against each fighter in defList, index 0 being the main target. Each
	/// target gets a fresh sShareInfo and its own hit roll; on a hit base damage, ratio and break
	/// are computed once and then every effect column runs in order.
	/// </summary>
	private static void EffectCalculate(ref sAtkInfo atkInfo, ref bool firstHit, ushort lv, 
	                                    bool isGuard, bool isUnite, bool isAtkBack, 
	                                    BattleManData atkData, List<BattleManData> defList)
	{
		firstHit = false;

		for (int i = 0; i < defList.Count; i++) {
			List<EffectInfo> aInfo = new List<EffectInfo>();
			List<EffectInfo> dInfo = new List<EffectInfo>();
			// A new share per target keeps totals and SkillLV from leaking between targets.
			sShareInfo share = new sShareInfo(true);
			sDefInfo def;
			def = new sDefInfo();
			def.CID = defList[i].CID;
			def.WID = defList[i].WID;
			def.DefType = EDefType.None;

			bool hit = HitCalculate(isGuard, atkInfo.Skill.HitRate, atkData, defList[i]);
			if (hit) {
				sShareEffect effectSet = Singleton<GData>.Inst.GetSkillEffectData(atkInfo.Skill.EffectID);
				// SkillLV is level minus one so a level 1 skill uses only the base columns.
				share.SkillLV = lv < 1 ? (ushort)0 : (ushort)(lv - 1);
				share.RegularDmg = RegularDamage(atkInfo.Skill.DamageType, atkData, defList[i]);
				share.Ratio = ExtraRatio(atkData, defList[i], isUnite, isGuard);
				BreakArmorCalculate(atkData, defList[i], ref share.BreakArmor, ref share.HurtType);

				// Column order in the effect set is the order handlers run in, which decides what
				// Total.Dmg and RegularDmg later columns see.
				for (int j = 0; j < effectSet.Column.Length; j++) {
					if (effectSet.Column[j].ID == 0 || effectSet.Column[j].ID > SKILL_EFFECT_NUM) continue;
					
					EffectInfo a = new EffectInfo();
					EffectInfo d = new EffectInfo();
					share.DmgType = atkInfo.Skill.DamageType;

					// Only the main target gets isMainDmg true and can set firstHit; splash
					// targets take FinalDamage's range factor.
					if (i == 0) {
						// Each handler gets d in its aInfo slot and a in its dInfo slot, so a
						// holds what it wrote for the target and d what it wrote for the actor; a
						// goes to the target's EffectAy and d to EffectAys, where reflected damage
						// also lands.
						if (mEffectFunc[effectSet.Column[j].ID](
							effectSet.Column[j], atkData, defList[i], 
							true, ref d, ref a, ref share))
							firstHit = true;
					} else {
						mEffectFunc[effectSet.Column[j].ID](
							effectSet.Column[j], atkData, defList[i], 
							false, ref d, ref a, ref share);
					}
					aInfo.Add(a);
					dInfo.Add(d);
				}
				
				def.Dmg = share.Total.Dmg;
				def.Heal = share.Total.Heal;
				def.DmgNum = share.DmgNum;
				def.HealNum = share.HealNum;
				def.HurtType = share.HurtType;
				def.DefType = EDefType.Hit;
				def.CatchKind = share.CatchKind;
				
				// DmgBack reflects a share of the total damage after all columns, not of each hit.
				if (defList[i].CheckBuffValue(EBattleBuffValue.DmgBack)) {
					EffectInfo damage = 
						DmgBackEffect(atkData, 
									  def.Dmg, 
									  defList[i].GetBuffValue(EBattleBuffValue.DmgBack));
					dInfo.Add(damage);
				}
			} else {
				def.DefType = EDefType.Dodge;
			}
			// When guarding, the main record is marked Guard whether the hit landed or missed.
			if (i == 0 && isGuard) {
				def.DefType = EDefType.Guard;
			}
			// Hit SP is granted only across camps, and on misses too.
			if (defList[i].CID != atkData.CID) {
				defList[i].DoHitSPCalculate();
			}
			def.EffectAy = aInfo;
			def.DefHp = defList[i].NowHp;
			def.DefSp = defList[i].NowSp;
			atkInfo.DefAy.Add(def);
			atkInfo.EffectAys.Add(dInfo);
			// RD is overwritten per target, so the record ends up with the generator state after
			// the last target.
			atkInfo.RD = Singleton<GPlayerData>.Inst.PlayerRD;
		}
	}

	/// <summary>
	/// Picks the counter skill of backData: the first slot, by order priority, that passes
	/// CheckSkill for backType; its action is built with GetAtkBackInfo and its cooldown started.
	/// If none passes, atkBack is left as it was.
	/// </summary>
	public static void AtkBackCalculate(ref sAtkInfo atkBack, 
		ESKillUseType backType, sBattleOrder order, BattleManData atkData, BattleManData backData)
	{
		for (int i = 0; i < order.Types.Length; i++) {
			for (int j = 0; j < backData.WarriorTemp.BattleInfo.SkillAy.Length; j++) {
				if (CheckSkill(backType,
				               order.Types[i],
				               backData.WarriorTemp.BattleInfo.SkillAy[j],
				               backData.NowSp)) {
					if (Singleton<GData>.Inst.GetSkillData(backData.WarriorTemp.BattleInfo.SkillAy[j].ID).TargetType == 1) {
						atkBack = GetAtkBackInfo(backData.WarriorTemp.BattleInfo.SkillAy[j],
						                         backData, backData);
					} else {
						atkBack = GetAtkBackInfo(backData.WarriorTemp.BattleInfo.SkillAy[j],
						                         backData, atkData);
					}
					sBattleManInfo man = backData.WarriorTemp;
					man.BattleInfo.SkillAy[j].NowCD = backData.WarriorTemp.BattleInfo.SkillAy[j].MaxCD;
					backData.WarriorTemp = man;
					break;
				}
			}
			// Stops scanning order types once a counter was built, so lower-priority types are not
			// tried.
			if (atkBack.Skill.ID != 0)
				break;
		}
	}

	/// <summary>
	/// Builds a single-target action for a counter or guard skill. SP is paid before the hit roll,
	/// every column runs as a main hit, and the record starts as Dodge and turns to Hit once any
	/// handler writes a target-side HurtType.
	/// </summary>
	public static sAtkInfo GetAtkBackInfo(sSkillInfo manSkill, BattleManData atkData, BattleManData defData)
	{
		List<EffectInfo> aInfo = new List<EffectInfo>();
		List<EffectInfo> dInfo = new List<EffectInfo>();
		List<List<EffectInfo>> eInfo = new List<List<EffectInfo>>();
		List<sDefInfo> defAy = new List<sDefInfo>();
		sAtkInfo atkInfo = new sAtkInfo(true);
		sDefInfo def;
		def = new sDefInfo();
		sSkillType defaultAtkSkill = Singleton<GData>.Inst.GetSkillData(manSkill.ID);
		sShareInfo share = new sShareInfo(true);

		def.CID = defData.CID;
		def.WID = defData.WID;
		def.DefType = EDefType.Dodge;
		// The skill's SP cost is taken even when the counter misses.
		atkData.NowSp -= defaultAtkSkill.SpExpend;

		if (HitCalculate(false, defaultAtkSkill.HitRate, atkData, defData)) {
			sShareEffect effectSet = Singleton<GData>.Inst.GetSkillEffectData(defaultAtkSkill.EffectID);
			share.SkillLV = manSkill.Lv < 1 ? (ushort)0 : (ushort)(manSkill.Lv - 1);
			share.RegularDmg = RegularDamage(defaultAtkSkill.DamageType, atkData, defData);
			share.Ratio = ExtraRatio(atkData, defData, false, false);
			BreakArmorCalculate(atkData, defData, ref share.BreakArmor, ref share.HurtType);
			for (int j = 0; j < effectSet.Column.Length; j++) {
				if (effectSet.Column[j].ID == 0) continue;
				EffectInfo a = new EffectInfo();
				EffectInfo d = new EffectInfo();
				share.DmgType = defaultAtkSkill.DamageType;
				// The same swapped slots as in EffectCalculate: a gets the target-side output and
				// d the actor-side output.
				mEffectFunc[effectSet.Column[j].ID](
										effectSet.Column[j], 
										atkData, 
										defData,
										true,
										ref d,
										ref a, 
										ref share);
				// Only the target-side HurtType marks a hit, so effects on the actor alone leave
				// the record as Dodge.
				if (a.HurtType != EHurtType.None) {
					def.DefType = EDefType.Hit;
				}
				aInfo.Add(a);
				dInfo.Add(d);
			}
			
			def.Dmg = share.Total.Dmg;
			def.Heal = share.Total.Heal;
			def.DmgNum = share.DmgNum;
			def.HealNum = share.HealNum;
			def.HurtType = share.HurtType;
			def.CatchKind = share.CatchKind;

			if (defData.CheckBuffValue(EBattleBuffValue.DmgBack)) {
				EffectInfo damage = 
					DmgBackEffect(atkData, def.Dmg, 
					              defData.GetBuffValue(EBattleBuffValue.DmgBack));
				dInfo.Add(damage);
			}
		}
		atkData.DoAtkSPCalculate(false);
		if (defData.CID != atkData.CID) {
			defData.DoHitSPCalculate();
		}
		def.EffectAy = aInfo;
		def.DefHp = defData.NowHp;
		def.DefSp = defData.NowSp;
		defAy.Add(def);
		eInfo.Add(dInfo);

		atkInfo.CID = atkData.CID;
		atkInfo.WID = atkData.WID;
		atkInfo.AtkHp = atkData.NowHp;
		atkInfo.AtkSp = atkData.NowSp;
		atkInfo.DefAy = defAy;
		atkInfo.EffectAys = eInfo;
		atkInfo.Skill = defaultAtkSkill;
		atkInfo.MsgNo = manSkill.MsgNo;
		atkInfo.MsgTime = manSkill.MsgTime;
		atkInfo.RD = Singleton<GPlayerData>.Inst.PlayerRD;
		return atkInfo;
	}

	/// <summary>
	/// Main target for a skill: the candidate list from GetMainTargets narrowed by SelectTarget
	/// with the skill's Target rule; null when no candidate exists.
	/// </summary>
	public static BattleManData GetMainTarget(BattleManData atkData, sSkillType skill) 
	{
		BattleManData mainTarget = null;
		mainTarget = SelectTarget(GetMainTargets(atkData, skill), atkData.WID, skill.Target);
		return mainTarget;
	}

	/// <summary>
	/// Candidate targets by TargetType. Cases 3 to 8 use the actor's own camp and 9 to 14 the other
	/// camp (both in enemyCID); WID ranges 0-3, 3-6 and 6-9 are grid columns 0, 1 and 2. Range
	/// cases set startWID and endWID for the loop below; other cases fill the list directly and
	/// leave the range empty.
	/// </summary>
	public static List<BattleManData> GetMainTargets(BattleManData atkData, sSkillType skill) 
	{
		List<BattleManData> targets = new List<BattleManData>();
		byte atkCID;
		byte enemyCID = 0, startWID = 0, endWID = 0, sameIndex = 0;
		atkCID = atkData.CID;

		BattleManData[,] manList = MonoSingleton<BattleSys>.Inst.GetBattleManDataAy();

		switch (skill.TargetType) {
		case 1:
			targets.Add(atkData);
			break;
		// One random available enemy; an empty camp gives an empty list.
		case 2:
			enemyCID = (atkCID == 0 ? (byte)1 : (byte)0);

			List<byte> availableWID = new List<byte>();
			for (byte wid = 0; wid < 9; wid++) {
				if (manList[enemyCID, wid] != null && 
				    manList[enemyCID, wid].IsAvailable) {

					availableWID.Add(wid);
				}
			}
			if (availableWID.Count > 0) {
				targets.Add(manList[enemyCID, availableWID[Singleton<GPlayerData>.Inst.RD(availableWID.Count)]]);
			}
			availableWID = null;
			break;
		// Own camp: 3 all, 4 column 0, 6 column 1, 7 column 2; 9, 10, 12 and 13 do the same for
		// the other camp.
		case 3:
			startWID = 0;
			endWID = 9;
			enemyCID = atkCID;
			break;
		case 4:
			startWID = 0;
			endWID = 3;
			enemyCID = atkCID;
			break;
		// First occupied column from the front: cells are scanned from WID 0 and the scan stops at
		// the end of the first group of three that yielded anyone; with 0 to 2 empty and 4
		// available the result is the fighters in 3 to 5.
		case 5:
			enemyCID = atkCID;
			sameIndex = 0;
			for (byte enemyWID = 0; enemyWID < 9; enemyWID++) {
				sameIndex++;
				if (manList[enemyCID, enemyWID] != null && 
				    manList[enemyCID, enemyWID].IsAvailable) {
					targets.Add(manList[enemyCID, enemyWID]);
				}
				// sameIndex counts cells scanned, so the check fires after WIDs 2, 5 and 8.
				if (sameIndex % 3 == 0 && targets.Count > 0)
					break;
			}
			break;
		case 6:
			startWID = 3;
			endWID = 6;
			enemyCID = atkCID;
			break;
		case 7:
			startWID = 6;
			endWID = 9;
			enemyCID = atkCID;
			break;
		// Same as case 5 but scanning from WID 8 down, so it finds the rear-most occupied column;
		// 14 does this for the other camp.
		case 8:
			enemyCID = atkCID;
			sameIndex = 0;
			for (int enemyWID = 8; enemyWID >= 0; enemyWID--) {
				sameIndex++;
				if (manList[enemyCID, enemyWID] != null && 
				    manList[enemyCID, enemyWID].IsAvailable) {
					targets.Add(manList[enemyCID, enemyWID]);
				}
				if (sameIndex % 3 == 0 && targets.Count > 0)
					break;
			}
			break;
		// Unknown TargetType values fall to default and return an empty list.
		case 9:
			startWID = 0;
			endWID = 9;
			enemyCID = (atkCID == 0 ? (byte)1 : (byte)0);
			break;
		case 10:
			startWID = 0;
			endWID = 3;
			enemyCID = (atkCID == 0 ? (byte)1 : (byte)0);
			break;
		case 11:
			enemyCID = (atkCID == 0 ? (byte)1 : (byte)0);
			sameIndex = 0;
			for (byte enemyWID = 0; enemyWID < 9; enemyWID++) {
				sameIndex++;
				if (manList[enemyCID, enemyWID] != null && 
				    manList[enemyCID, enemyWID].IsAvailable) {
					targets.Add(manList[enemyCID, enemyWID]);
				}
				if (sameIndex % 3 == 0 && targets.Count > 0)
					break;
			}
			break;
		case 12:
			startWID = 3;
			endWID = 6;
			enemyCID = (atkCID == 0 ? (byte)1 : (byte)0);
			break;
		case 13:
			startWID = 6;
			endWID = 9;
			enemyCID = (atkCID == 0 ? (byte)1 : (byte)0);
			break;
		case 14:
			enemyCID = (atkCID == 0 ? (byte)1 : (byte)0);
			sameIndex = 0;
			for (int enemyWID = 8; enemyWID >= 0; enemyWID--) {
				sameIndex++;
				if (manList[enemyCID, enemyWID] != null && 
				    manList[enemyCID, enemyWID].IsAvailable) {
					targets.Add(manList[enemyCID, enemyWID]);
				}
				if (sameIndex % 3 == 0 && targets.Count > 0)
					break;
			}
			break;
		default:
			break;
		}

		// Fills range cases; for other cases start and end are both 0 and nothing is added.
		for (byte wid = startWID; wid < endWID; wid++) {
			if (manList[enemyCID, wid] != null && 
			    manList[enemyCID, wid].IsAvailable) {
				targets.Add(manList[enemyCID, wid]);
			}
		}
		return targets;
	}

	/// <summary>
	/// Picks one target: kind 1 lowest HpPercent, 2 highest speed, 3 lowest speed, 4 highest
	/// HpPercent; ties go through a second call with kind 0. Kind 0 and unknown kinds prefer the
	/// cell with the actor's own WID, then the guide order. The caller's list is reordered in
	/// place.
	/// </summary>
	private static BattleManData SelectTarget(List<BattleManData> targets, byte atkWID, byte kind)
	{
		if (targets.Count == 0)
			return null;

		// Preference order per actor row: columns 2, 1, 0 of the actor's row first, then the next
		// row, then the remaining one; an actor in row 1 tries 7, 4, 1 before 8, 5, 2.
		byte[,] guide = {
			{6, 3, 0, 7, 4, 1, 8, 5, 2},
			{7, 4, 1, 8, 5, 2, 6, 3, 0},
			{8, 5, 2, 6, 3, 0, 7, 4, 1}
		};

		List<BattleManData> sameValue = new List<BattleManData>();

		BattleManData result = null;
		byte atkRow = GetRow(atkWID);

		switch (kind) {
		// Selection sort that moves the lowest HpPercent to index 0; only index 0 and its ties
		// matter afterward.
		case 1:
			byte maxIndex;
			for (byte i = 0; i < targets.Count; i++) {
				maxIndex = i;
				for (byte j = (byte)(i+1); j < targets.Count; j++) {
					if (targets[maxIndex].HpPercent > targets[j].HpPercent)
						maxIndex = j;
				}
				if (maxIndex != i) {
					BattleManData manAlt = targets[i];
					targets[i] = targets[maxIndex];
					targets[maxIndex] = manAlt;
				}
			}
			// Collects every target equal to the best value, e.g. two targets at the same
			// HpPercent.
			sameValue.Add(targets[0]);
			for (byte i = 1; i < targets.Count; i++) {
				if (targets[i].HpPercent == sameValue[0].HpPercent) {
					sameValue.Add(targets[i]);
				}
			}
			if (sameValue.Count > 1) {
				// Ties are broken by position, not by list order.
				result = SelectTarget(sameValue, atkWID, 0);
			} else {
				result = sameValue[0];
			}
			break;
		case 2:
			for (byte i = 0; i < targets.Count; i++) {
				maxIndex = i;
				for (byte j = (byte)(i+1); j < targets.Count; j++) {
					if (targets[maxIndex].TSpeed < targets[j].TSpeed)
						maxIndex = j;
				}
				if (maxIndex != i) {
					BattleManData manAlt = targets[i];
					targets[i] = targets[maxIndex];
					targets[maxIndex] = manAlt;
				}
			}
			sameValue.Add(targets[0]);
			for (byte i = 1; i < targets.Count; i++) {
				if (targets[i].TSpeed == sameValue[0].TSpeed) {
					sameValue.Add(targets[i]);
				}
			}
			if (sameValue.Count > 1) {
				result = SelectTarget(sameValue, atkWID, 0);
			} else {
				result = sameValue[0];
			}
			break;
		case 3:
			for (byte i = 0; i < targets.Count; i++) {
				maxIndex = i;
				for (byte j = (byte)(i+1); j < targets.Count; j++) {
					if (targets[maxIndex].TSpeed > targets[j].TSpeed)
						maxIndex = j;
				}
				if (maxIndex != i) {
					BattleManData manAlt = targets[i];
					targets[i] = targets[maxIndex];
					targets[maxIndex] = manAlt;
				}
			}
			sameValue.Add(targets[0]);
			for (byte i = 1; i < targets.Count; i++) {
				if (targets[i].TSpeed == sameValue[0].TSpeed) {
					sameValue.Add(targets[i]);
				}
			}
			if (sameValue.Count > 1) {
				result = SelectTarget(sameValue, atkWID, 0);
			} else {
				result = sameValue[0];
			}
			break;
		case 4:
			for (byte i = 0; i < targets.Count; i++) {
				maxIndex = i;
				for (byte j = (byte)(i+1); j < targets.Count; j++) {
					if (targets[maxIndex].HpPercent < targets[j].HpPercent)
						maxIndex = j;
				}
				if (maxIndex != i) {
					BattleManData manAlt = targets[i];
					targets[i] = targets[maxIndex];
					targets[maxIndex] = manAlt;
				}
			}
			sameValue.Add(targets[0]);
			for (byte i = 1; i < targets.Count; i++) {
				if (targets[i].HpPercent == sameValue[0].HpPercent) {
					sameValue.Add(targets[i]);
				}
			}
			if (sameValue.Count > 1) {
				result = SelectTarget(sameValue, atkWID, 0);
			} else {
				result = sameValue[0];
			}
			break;
		// A target standing at the actor's own WID wins outright.
		default:
			for (byte i = 0; i < targets.Count; i++) {
				if (targets[i].WID == atkWID)
					return targets[i];
			}
			// With no guide match the loop ends and null is returned; WIDs 0 to 8 always match one
			// guide entry.
			for (byte k = 0; k < 9; k++) {
				for (byte getTargetIndex = 0; getTargetIndex < targets.Count; getTargetIndex++) {
					if (targets[getTargetIndex].WID == guide[atkRow, k])
						return targets[getTargetIndex];
				}
			}

			break;
		}
		sameValue = null;
		return result;
	}
	
	/// <summary>
	/// Splash targets around the main target by area kind, all from the main target's camp and
	/// never including it. allDefs must hold one non-null entry per WID 0 to 8, since IsAvailable
	/// is called on entries directly.
	/// </summary>
	private static List<BattleManData> GetDiffuseTarget(BattleManData defMain, 
	                                                    BattleManData[] allDefs, byte kind)
	{
		// sameRow[r] lists the cells with GetRow r and sameCol[c] the cells with GetCol c.
		byte[,] sameRow = {
			{0, 3, 6},
			{1, 4, 7},
			{2, 5, 8}
		};
		byte[,] sameCol = {
			{0, 1, 2},
			{3, 4, 5},
			{6, 7, 8}
		};
		List<BattleManData> targets = new List<BattleManData>();
		byte mainRow = GetRow(defMain.WID);
		byte mainCol = GetCol(defMain.WID);
		switch (kind) {
		case 1 :
			break;
		// Kind 2: the neighbours above and below in the same column; the GetCol test rejects WID 2
		// + 1 = 3, which is in the next column.
		case 2 :
			if (defMain.WID < 8 && GetCol((byte)(defMain.WID + 1)) == mainCol && allDefs[defMain.WID + 1].IsAvailable) {
				targets.Add(allDefs[defMain.WID + 1]);
			}
			if (defMain.WID > 0 && GetCol((byte)(defMain.WID - 1)) == mainCol && allDefs[defMain.WID - 1].IsAvailable) {
				targets.Add(allDefs[defMain.WID - 1]);
			}
			break;
		// Kind 3: the rest of the main target's column.
		case 3 :
			for (byte i = 0; i < sameCol.GetLength(1); i++) {
				if (sameCol[mainCol, i] != defMain.WID && allDefs[sameCol[mainCol, i]].IsAvailable) {
					targets.Add(allDefs[sameCol[mainCol, i]]);
				}
			}
			break;
		// Kind 4: the cell behind (WID + 3) in the same row.
		case 4 :
			if (defMain.WID < 6 && GetRow((byte)(defMain.WID + 3)) == mainRow && allDefs[defMain.WID + 3].IsAvailable) {
				targets.Add(allDefs[defMain.WID + 3]);
			}
			break;
		// Kind 5: the rest of the main target's row.
		case 5 :
			for (byte i = 0; i < sameRow.GetLength(1); i++) {
				if (sameRow[mainRow, i] != defMain.WID && allDefs[sameRow[mainRow, i]].IsAvailable) {
					targets.Add(allDefs[sameRow[mainRow, i]]);
				}
			}
			break;
		// Kind 6: a cross of the column neighbours and the cells in front and behind.
		case 6 :
			if (defMain.WID < 8 && GetCol((byte)(defMain.WID + 1)) == mainCol && allDefs[defMain.WID + 1].IsAvailable) {
				targets.Add(allDefs[defMain.WID + 1]);
			}
			if (defMain.WID > 0 && GetCol((byte)(defMain.WID - 1)) == mainCol && allDefs[defMain.WID - 1].IsAvailable) {
				targets.Add(allDefs[defMain.WID - 1]);
			}
			if (defMain.WID < 6 && GetRow((byte)(defMain.WID + 3)) == mainRow && allDefs[defMain.WID + 3].IsAvailable) {
				targets.Add(allDefs[defMain.WID + 3]);
			}
			if (defMain.WID > 2 && GetRow((byte)(defMain.WID - 3)) == mainRow && allDefs[defMain.WID - 3].IsAvailable) {
				targets.Add(allDefs[defMain.WID - 3]);
			}
			break;
		// Kind 7: column neighbours, the cell behind and that cell's column neighbours; for WID 1
		// this adds 2, 0, 4, 5 and 3.
		case 7 :
			if (defMain.WID < 8 && GetCol((byte)(defMain.WID + 1)) == mainCol && allDefs[defMain.WID + 1].IsAvailable) {
				targets.Add(allDefs[defMain.WID + 1]);
			}
			if (defMain.WID > 0 && GetCol((byte)(defMain.WID - 1)) == mainCol && allDefs[defMain.WID - 1].IsAvailable) {
				targets.Add(allDefs[defMain.WID - 1]);
			}
			if (defMain.WID < 6) {
				byte rearWID = (byte)(defMain.WID + 3);
				if (GetRow(rearWID) == mainRow && allDefs[rearWID].IsAvailable) {
					targets.Add(allDefs[defMain.WID + 3]);
				}
				if (rearWID < 8 && GetCol((byte)(rearWID + 1)) == GetCol(rearWID) && allDefs[rearWID + 1].IsAvailable) {
					targets.Add(allDefs[rearWID + 1]);
				}
				if (rearWID > 0 && GetCol((byte)(rearWID - 1)) == GetCol(rearWID) && allDefs[rearWID - 1].IsAvailable) {
					targets.Add(allDefs[rearWID - 1]);
				}
			}
			break;
		// Kind 8: every other available fighter of the camp.
		case 8 :
			for (byte i = 0; i < allDefs.Length; i++) {
				if (i != defMain.WID && allDefs[i].IsAvailable) {
					targets.Add(allDefs[i]);
				}
			}
			break;
		}
		return targets;
	}

	/// <summary>
	/// Level penalty, applied only when BattleLimit.LvEffect is on, an NPC is involved and the
	/// defender has the higher level.
	/// </summary>
	private static double GetLvEffect(sBattleManInfo atkInfo, sBattleManInfo defInfo)
	{
		double effect = 1.0;
		if (MonoSingleton<BattleSys>.Inst.BattleLimit.LvEffect != 0) {
			if (defInfo.IsNpc || atkInfo.IsNpc) {
				if (defInfo.ManAtrr.LV > atkInfo.ManAtrr.LV) {
					int value = defInfo.ManAtrr.LV - atkInfo.ManAtrr.LV;
					if (value > 50) {
						value = 50;
					}
					// 2 percent per level, capped at 50 levels: 10 levels gives 0.8 and 50 or more
					// gives 0, where HitCalculate still floors at 20 and FinalDamage at 1.
					effect = 1 - value*0.02;
				}
			}
		}
		return effect;
	}
	
	/// <summary>
	/// Row of a grid cell, equal to wid % 3; values outside 0 to 8 are logged and return 0xFF.
	/// </summary>
	public static byte GetRow(byte wid) {
		switch (wid) {
		case 0:
		case 3:
		case 6:
			return 0;
		case 1:
		case 4:
		case 7:
			return 1;
		case 2:
		case 5:
		case 8:
			return 2;
		default:
			D.log("AtkWID ERROR!!!");
			return 0xFF;
		}
	}
	
	/// <summary>
	/// Column of a grid cell, equal to wid / 3; values outside 0 to 8 are logged and return 0xFF.
	/// </summary>
	public static byte GetCol(byte wid) {
		switch (wid) {
		case 0:
		case 1:
		case 2:
			return 0;
		case 3:
		case 4:
		case 5:
			return 1;
		case 6:
		case 7:
		case 8:
			return 2;
		default:
			D.log("AtkWID ERROR!!!");
			return 0xFF;
		}
	}
	
	/// <summary>
	/// Chooses skill and main target for a normal action. Unless Mum is active: the ultimate when
	/// SP is at least 10000 and it is usable, then skills in order priority that pass CheckSkill
	/// and have a target. Otherwise the common attack, then for the player during a catch order the
	/// catch skill, and finally the idle skill.
	/// </summary>
	private static void GetMainAtk(sBattleOrder order, BattleManData atkData,
		ref BattleManData defMain, ref sSkillInfo manSkill)
	{
		if (!atkData.CheckBuffValue(EBattleBuffValue.Mum)) {
			// The ultimate is paid and its cooldown started only once a target is found; without
			// one, normal skills are tried.
			if (atkData.NowSp >= 10000) {
				if (CheckSelectSkill(atkData, atkData.WarriorTemp.BattleInfo.UltSkill) == 
					BattleSys.ESkillStatus.Common) {
					
					manSkill = atkData.WarriorTemp.BattleInfo.UltSkill;
					defMain = 
						GetMainTarget(atkData, Singleton<GData>.Inst.GetSkillData(manSkill.ID));
					
					if (defMain != null) {
						atkData.NowSp -= 
							Singleton<GData>.Inst.GetSkillData(manSkill.ID).SpExpend;
						sBattleManInfo man = atkData.WarriorTemp;
						man.BattleInfo.UltSkill.NowCD = manSkill.MaxCD;
						atkData.WarriorTemp = man;
						return;
					} 
				}
			}
			
			// A skill without a reachable target is skipped and the next slot tried.
			if (atkData.WarriorTemp.BattleInfo.SkillAy != null) {
				for (int i = 0; i < order.Types.Length; i++) {
					for (int j = 0; j < atkData.WarriorTemp.BattleInfo.SkillAy.Length; j++) {
						if (!CheckSkill(ESKillUseType.Skill,
						                order.Types[i],
						                atkData.WarriorTemp.BattleInfo.SkillAy[j],
						                atkData.NowSp)) continue;

						manSkill = 
							atkData.WarriorTemp.BattleInfo.SkillAy[j];

						defMain = GetMainTarget(atkData, Singleton<GData>.Inst.GetSkillData(manSkill.ID));
						if (defMain == null) {
							continue;
						}
						atkData.NowSp -= 
							Singleton<GData>.Inst.GetSkillData(manSkill.ID).SpExpend;
						sBattleManInfo man = atkData.WarriorTemp;
						man.BattleInfo.SkillAy[j].NowCD = 
							manSkill.MaxCD;
						return;
					}
				}
			}
		} 

		// The common attack gets a target only if an order type matches its Order flags; when none
		// does, defMain keeps the value it had before this point.
		manSkill = atkData.WarriorTemp.BattleInfo.CommonAtk;
		for (int k = 0; k < order.Types.Length; k++) {
			if (
				CheckOrder(
					Singleton<GData>.Inst.GetSkillData(manSkill.ID).Order,
					order.Types[k])) {
				
				defMain = GetMainTarget(atkData, Singleton<GData>.Inst.GetSkillData(manSkill.ID));
			}
		}
		// Without a common-attack target, only a player in a catch order tries the catch skill
		// before falling back to the idle skill.
		if (defMain == null) {
			if (atkData.WarriorTemp.IsPlayer && MonoSingleton<BattleSys>.Inst.IsCatchOrder) {
				manSkill = atkData.WarriorTemp.BattleInfo.CatchSkill;
				defMain = GetMainTarget(atkData, Singleton<GData>.Inst.GetSkillData(manSkill.ID));
				if (defMain != null)  {
					return;
				}
			}
			manSkill = atkData.WarriorTemp.BattleInfo.IdleSkill;
			defMain = GetMainTarget(atkData, Singleton<GData>.Inst.GetSkillData(manSkill.ID));
		}

	}

	/// <summary>
	/// Chooses skill and target for a Chaos or Betray actor. defMain is cleared first, so it stays
	/// null when the chosen camp has no one to hit; manSkill and SP are only changed when a target
	/// is found.
	/// </summary>
	public static void RandTargetSkill(EBattleBuffValue type, BattleManData atkData, 
	                                   ref BattleManData defMain, ref sSkillInfo manSkill)
	{
		List<ushort> canUseSkillList = new List<ushort>{};
		
		defMain = null;

		for (int i = 0; i < atkData.WarriorTemp.BattleInfo.SkillAy.Length; i++) {
			sSkillType skillInfo = 
				Singleton<GData>.Inst.GetSkillData(atkData.WarriorTemp.BattleInfo.SkillAy[i].ID);
			if (skillInfo.ID == 0) continue;
			// Candidates are off cooldown with Kind under 3 and UseType under 6; level and SP are
			// not checked here, and SkillUse rechecks the pick.
			if (atkData.WarriorTemp.BattleInfo.SkillAy[i].NowCD == 0 &&
			    skillInfo.Kind < 3 &&
			    skillInfo.UseType < 6)
				canUseSkillList.Add(atkData.WarriorTemp.BattleInfo.SkillAy[i].ID);
		}

		sSkillType select;
		// Mum or Taunt limits the choice to the common attack; otherwise the common attack joins
		// the list and one entry is drawn at random.
		if (atkData.BuffValueAy[GUtil.ToByte(EBattleBuffValue.Mum)] > 0 ||
		    atkData.BuffValueAy[GUtil.ToByte(EBattleBuffValue.Taunt)] > 0) {
			select = Singleton<GData>.Inst.GetSkillData(atkData.WarriorTemp.BattleInfo.CommonAtk.ID);
		} else {
			canUseSkillList.Add(atkData.WarriorTemp.BattleInfo.CommonAtk.ID);
			select = Singleton<GData>.Inst.GetSkillData(canUseSkillList[Singleton<GPlayerData>.Inst.RD(canUseSkillList.Count)]);
		}
		byte targetCID;
		// Chaos picks a camp at random; the flip for a non-attacking side is a mapping of the draw
		// and leaves both camps equally likely.
		if (type == EBattleBuffValue.Chaos) {
			targetCID = (byte)Singleton<GPlayerData>.Inst.RD(2);
			if (!MonoSingleton<BattleSys>.Inst.IsAttacker) {
				if (targetCID == 1) {
					targetCID = 0;
				} else {
					targetCID = 1;
				}
			}
		} else {
			// Betray sends use types 2, 3 and 5 at the other camp and any other use type at the
			// own camp.
			switch (select.UseType) {
			case 2:
			case 3:
			case 5:
				targetCID = (atkData.CID == 0 ? (byte)1 : (byte)0);
				break;
			default:
				targetCID = atkData.CID;
				break;		
			}
		}
		
		List<BattleManData> list = 
			MonoSingleton<BattleSys>.Inst.GetOneTeamManAvailableAy(targetCID);

		if (list == null) {
			return;
		}
		
		// Use types 1 and 4 cannot pick the actor itself.
		if (select.UseType == 1 || select.UseType == 4) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i].CID == atkData.CID && list[i].WID == atkData.WID) {
					list.RemoveAt(i);
					break;
				}
			}
		}

		// The target is drawn uniformly from the remaining available fighters.
		if (list.Count > 0)	{
			defMain = list[Singleton<GPlayerData>.Inst.RD(list.Count)];
			manSkill = SkillUse(atkData, select.ID);
			atkData.NowSp -= select.SpExpend;
		}	
	}
	
	/// <summary>
	/// Previews the skill a fighter would use next without paying SP or starting cooldowns: the
	/// ultimate at 10000 SP or more, then skills by order priority, then the common attack, then
	/// the idle skill.
	/// </summary>
	public static sSkillInfo GetNextSkill(sBattleOrder order, BattleManData man) 
	{
		if (man.CanUseSkill()) {	
			if (man.NowSp >= 10000) {
				if (CheckSelectSkill(man, man.WarriorTemp.BattleInfo.UltSkill) == 
					BattleSys.ESkillStatus.Common) {
					return man.WarriorTemp.BattleInfo.UltSkill;
				}
			}
			
			for (int i = 0; i < order.Types.Length; i++) {
				for (int j = 0; j < man.WarriorTemp.BattleInfo.SkillAy.Length; j++) {
					if (CheckNextSkill(order.Types[i], 
					                   man.WarriorTemp.BattleInfo.SkillAy[j])) {
						return man.WarriorTemp.BattleInfo.SkillAy[j];
					}
				}
			}
		}
		// Fighters that cannot use skills still get the common attack when an order type allows
		// it.
		for (int i = 0; i < order.Types.Length; i++) {
			if (CheckOrder(Singleton<GData>.Inst.GetSkillData(man.WarriorTemp.BattleInfo.CommonAtk.ID).Order, order.Types[i])) {
				return man.WarriorTemp.BattleInfo.CommonAtk;
			}
		}
		return man.WarriorTemp.BattleInfo.IdleSkill;
	}

	/// <summary>
	/// Applies a skill recorded for this round: the first entry matching the fighter's CID and WID
	/// is resolved through SkillUse, and the target is set only when that returns a skill; with no
	/// entry for the round nothing changes.
	/// </summary>
	public static void CheckSkillUse(BattleManData man, ref sSkillInfo skillInf, ref BattleManData target)
	{
		if (!MonoSingleton<BattleSys>.Inst.RoundSkillDic.ContainsKey(MonoSingleton<BattleActShow>.Inst.Round)) 
			return; 
		List<BattleSys.sSkillUse> list = 
			MonoSingleton<BattleSys>.Inst.RoundSkillDic[MonoSingleton<BattleActShow>.Inst.Round].SkillUseList;
		
		for (int i = 0; i < list.Count; i++) {
			if (list[i].ACID == man.CID) {
				if (list[i].AWID == man.WID) {
					skillInf = SkillUse(man, list[i].SkillID);
					if (skillInf.ID != 0) {
						target = MonoSingleton<BattleSys>.Inst.GetBattleManData(list[i].DCID, list[i].DWID);
					}
					break;
				}
			}	
		}
	}

	/// <summary>
	/// Maps a requested skill ID to the fighter's slot and starts its cooldown. Normal, ultimate
	/// and catch skills need CanUseSkill; the common attack and idle skill are returned even when
	/// skills are blocked. Unmatched IDs return an empty sSkillInfo.
	/// </summary>
	private static sSkillInfo SkillUse(BattleManData man, ushort skillID)
	{
		if (man.CanUseSkill()) {
			for (int i = 0; i < man.WarriorTemp.BattleInfo.SkillAy.Length; i++) {
				if (man.WarriorTemp.BattleInfo.SkillAy[i].ID == skillID) {
					if (CheckSelectSkill(man, man.WarriorTemp.BattleInfo.SkillAy[i]) == 
					    BattleSys.ESkillStatus.Common) {
						sBattleManInfo man2 = man.WarriorTemp;
						man2.BattleInfo.SkillAy[i].NowCD = man.WarriorTemp.BattleInfo.SkillAy[i].MaxCD;
						return man.WarriorTemp.BattleInfo.SkillAy[i];
					}
				}
			}
			// The ultimate additionally needs at least 10000 SP and a Common status from
			// CheckSelectSkill; the catch skill needs no check beyond CanUseSkill.
			if (skillID == man.WarriorTemp.BattleInfo.UltSkill.ID && man.NowSp >= 10000) {
				if (CheckSelectSkill(man, man.WarriorTemp.BattleInfo.UltSkill) == 
					BattleSys.ESkillStatus.Common) {
					sBattleManInfo man2 = man.WarriorTemp;
					man2.BattleInfo.UltSkill.NowCD = man.WarriorTemp.BattleInfo.UltSkill.MaxCD;
					man.WarriorTemp = man2;
					return man.WarriorTemp.BattleInfo.UltSkill;
				}
			} else if (skillID == man.WarriorTemp.BattleInfo.CatchSkill.ID) {
				sBattleManInfo man2 = man.WarriorTemp;
				man2.BattleInfo.CatchSkill.NowCD = man.WarriorTemp.BattleInfo.CatchSkill.MaxCD;
				man.WarriorTemp = man2;
				return man.WarriorTemp.BattleInfo.CatchSkill;
			} 
			
		}
		// The common attack has no cooldown update, while the idle skill starts its cooldown.
		if (skillID == man.WarriorTemp.BattleInfo.CommonAtk.ID) {
			return man.WarriorTemp.BattleInfo.CommonAtk;
		} else if (skillID == man.WarriorTemp.BattleInfo.IdleSkill.ID) {
			sBattleManInfo man2 = man.WarriorTemp;
			man2.BattleInfo.IdleSkill.NowCD = man.WarriorTemp.BattleInfo.IdleSkill.MaxCD;
			man.WarriorTemp = man2;
			return man.WarriorTemp.BattleInfo.IdleSkill;
		}	
		return new sSkillInfo();
	}
	#endregion

	/// <summary>
	/// Common attack ID from the kind of the equipped item; kinds not listed here, including 0 for
	/// no item, give 6.
	/// </summary>
	public static ushort GetCommonAtkID(byte itemKind)
	{
		switch (itemKind) {
		case 101:
			return 1;
		case 102:
			return 2;
		case 103:
			return 3;
		case 105:
			return 4;
		case 106:
			return 5;
		case 108:
			return 7;
		case 109:
			return 8;
		default :
			return 6;
		}
	}

	/// <summary>
	/// Builds a record for a fighter of the own camp (CID 0) from saved data; an empty ID returns
	/// the default record. WIdx 0 marks the player fighter, whose skills are filtered by
	/// ChangeSkillSys, while others are filtered by rank.
	/// </summary>
	public static sBattleManInfo SetMyTeamMan(sBattlePosMan PosMan, sSaveMan man, sManTemp manTemp)
	{
		sBattleManInfo info = new sBattleManInfo(true);
		if (man.ID != 0) {
			sId2nLv[] skillArray = new sId2nLv[man.SkillAy.Length];

			sWarriorType warriorTable = 
				Singleton<GData>.Inst.GetWarriorData(man.ID);

			info.CID = 0;
			info.WID = PosMan.TeamPos;
			info.EquipLv = manTemp.EquipLv;
			info.WarriorID = warriorTable.ID;
			if (PosMan.WIdx == 0) {	
				info.IsPlayer = true;
			}

			info.ManAtrr.LV = man.Level.Lv;
			info.ManAtrr.Arms = warriorTable.Arms;
			// Evolution levels 1 to 3 pick the matching model; anything else falls back to the
			// first.
			if(man.EvoLevel.Lv < 1 || man.EvoLevel.Lv > 3) {
				info.ModelAppr = warriorTable.EvoModule[0];
			} else {
				info.ModelAppr = warriorTable.EvoModule[man.EvoLevel.Lv - 1];
			}
			info.ModelAni = warriorTable.Skeleton;
			info.ManAtrr.Atrr = manTemp.BatAttr;
			info.ManAtrr.Atrr.Relation = warriorTable.Idea;
			for (int i = 0; i < skillArray.Length; i++) {
				skillArray[i].Id = man.SkillAy[i].Id;
				skillArray[i].Lv = man.SkillAy[i].Lv;
			}
			// Slots 0 and 1 are replaced by TiesSys base skills, so man.SkillAy needs at least two
			// entries; SetWarriorSkill later uses slot 0 as the ultimate.
			skillArray[0].Id = Singleton<TiesSys>.Inst.GetBaseSkill(0, man, manTemp);
			skillArray[1].Id = Singleton<TiesSys>.Inst.GetBaseSkill(1, man, manTemp);
			// The player takes Arms and name from GPlayerData instead of the warrior table.
			if (info.IsPlayer) {
				info.ManAtrr.Arms = Singleton<GPlayerData>.Inst.Arms;
				info.Name = Singleton<GPlayerData>.Inst.Name;
				for (byte k = 0; k < skillArray.Length; k++) {
					if (!Singleton<ChangeSkillSys>.Inst.CheckCanUseSkill(skillArray[k].Id)) {
						skillArray[k] = new sId2nLv();
					}
				}
			} else {
				info.Name = GText.Get(warriorTable.Name);
				for (byte k = 0; k < skillArray.Length; k++) {
					if (!Singleton<WarriorSys>.Inst.CheckOffOpenSkill(k, man.Rank)) {
						skillArray[k] = new sId2nLv();
					}
				}

			}
			// The common attack follows the item in ItemAy[0]; a null item lookup counts as kind
			// 0.
			ItemInfo equipInf = GFunction.GetBagItemInfoData(manTemp.ItemAy[0]);
			SetWarriorSkill(ref info, GetCommonAtkID(equipInf == null ? (byte)0 : equipInf.Kind), skillArray);
		}
		return info;
	}

	/// <summary>
	/// Builds a record for a fighter from PvP data at the given camp and position; warriors with
	/// IDs up to MAX_PLAYER_WARRIOR_ID count as player fighters and take their name from
	/// GPlayerData.
	/// </summary>
	public static sBattleManInfo SetPlayerMan(byte cid, byte wid, sPVPMan man) 
	{
		sBattleManInfo info = new sBattleManInfo(true);
		if (man.ID != 0) {
			sWarriorType warrior = 
				Singleton<GData>.Inst.GetWarriorData(man.ID);

			info.CID = cid;
			info.WID = wid;

			info.EquipLv = man.EquipLv;

			info.WarriorID = warrior.ID;
			// A WarriorID of 0 from the table lookup never counts as a player fighter.
			if (info.WarriorID != 0) {
				if (info.WarriorID <= GConst.MAX_PLAYER_WARRIOR_ID) {
					info.IsPlayer = true;
				}
			}
			info.ManAtrr.LV = man.Lv;
			info.ManAtrr.Arms = man.Arms;

			if (man.EvoLv < 1 || man.EvoLv > 3) {
				info.ModelAppr = warrior.EvoModule[0];
			} else {
				info.ModelAppr = warrior.EvoModule[man.EvoLv - 1];
			}
			info.ModelAni = warrior.Skeleton;
			info.ManAtrr.Atrr = man.Attr;
			info.ManAtrr.Atrr.Relation = warrior.Idea;
			if (info.IsPlayer) {
				info.Name = Singleton<GPlayerData>.Inst.Name;
			} else {
				info.Name = GText.Get(warrior.Name);
			}
			SetWarriorSkill(ref info, man.CommonAtk, man.SkillAy);
		}
		return info;
	}
	
	/// <summary>
	/// Builds an NPC record. Each stat is the table value times an extra table value times a level
	/// rate; a missing ID, AttrID or ExtraAttr, or a zero expNeed or Hp, returns the default
	/// record.
	/// </summary>
	public static sBattleManInfo SetNpcMan(byte cid, byte wid, sStageNpc stageNpc)
	{
		sNpcValue npcValue = Singleton<GData>.Inst.GetNpcValueData(stageNpc.NpcValueID);
		sBattleManInfo info = new sBattleManInfo(true);
		if (npcValue.ID != 0 && npcValue.AttrID != 0 && npcValue.ExtraAttr != 0) {
			uint expNeed = Singleton<GData>.Inst.GetPrestigeExpData(npcValue.Level).Grow;
			sAttrValue attr = Singleton<GData>.Inst.GetAttrValueData(npcValue.AttrID);
			sAttrValue extraAttr = Singleton<GData>.Inst.GetAttrValueData(npcValue.ExtraAttr);
			const float middleAttr = 2762;
			// Rate is 0.01 * expNeed / 2762: expNeed 5524 gives 0.02, so attack 100 with extra 50
			// becomes 100.
			float rate = 0.01f * ((float)expNeed/middleAttr);
			
			// The zero checks come after rate is computed, so a zero expNeed only yields a rate of
			// 0 before the early return.
			if (expNeed == 0 || attr.Hp == 0 || extraAttr.Hp == 0) return info;

			info.ModelAppr = Singleton<GData>.Inst.GetNpcBasicData(stageNpc.ID).ModelAppear;
			info.ModelAni = Singleton<GData>.Inst.GetNpcBasicData(stageNpc.ID).ActGroup;
			info.Name = GText.Get(Singleton<GData>.Inst.GetNpcBasicData(stageNpc.ID).NpcNameNo);
			info.CID = cid;
			info.WID = wid;
			info.NpcID = stageNpc.ID;
			info.NpcValueID = npcValue.ID;
			info.WarriorID = npcValue.WarriorID;

			info.ManAtrr.LV = npcValue.Level;
			info.ManAtrr.Job = npcValue.Job;
			info.ManAtrr.Arms = npcValue.Arms;

			// Each stat is floored and cast to its field type; values too large for byte or ushort
			// fields do not fit the cast.
			info.ManAtrr.Atrr.Attack = (uint)Mathf.FloorToInt(rate*attr.Attack*extraAttr.Attack);
			info.ManAtrr.Atrr.MagicAtk = (uint)Mathf.FloorToInt(rate*attr.MagicAtk*extraAttr.MagicAtk);
			info.ManAtrr.Atrr.Heal = (ushort)Mathf.FloorToInt(rate*attr.Heal*extraAttr.Heal);
			info.ManAtrr.Atrr.Hp = (uint)Mathf.FloorToInt(rate*attr.Hp*extraAttr.Hp);
			info.ManAtrr.Atrr.Defense = (uint)Mathf.FloorToInt(rate*attr.Defense*extraAttr.Defense);
			info.ManAtrr.Atrr.Speed = (ushort)Mathf.FloorToInt(rate*attr.Speed*extraAttr.Speed);
			info.ManAtrr.Atrr.Hit = (ushort)Mathf.FloorToInt(rate*attr.Hit*extraAttr.Hit);
			info.ManAtrr.Atrr.Dodge = (ushort)Mathf.FloorToInt(rate*attr.Dodge*extraAttr.Dodge);
			info.ManAtrr.Atrr.AtkBack = (byte)Mathf.FloorToInt(rate*attr.AtkBack*extraAttr.AtkBack);
			info.ManAtrr.Atrr.Guard = (byte)Mathf.FloorToInt(rate*attr.Guard*extraAttr.Guard);
			info.ManAtrr.Atrr.GuardValue = (ushort)Mathf.FloorToInt(rate*attr.GuardValue*extraAttr.GuardValue);
			info.ManAtrr.Atrr.IncDamage = (ushort)Mathf.FloorToInt(rate*attr.IncDamage*extraAttr.IncDamage);
			info.ManAtrr.Atrr.DecDamage = (ushort)Mathf.FloorToInt(rate*attr.DecDamage*extraAttr.DecDamage);
			info.ManAtrr.Atrr.BuffHit = (ushort)Mathf.FloorToInt(rate*attr.BuffHit*extraAttr.BuffHit);
			info.ManAtrr.Atrr.BuffDodge = (ushort)Mathf.FloorToInt(rate*attr.BuffDodge*extraAttr.BuffDodge);
			info.ManAtrr.Atrr.BreakValue = (ushort)Mathf.FloorToInt(rate*attr.BreakValue*extraAttr.BreakValue);
			info.ManAtrr.Atrr.BreakAdd = (ushort)Mathf.FloorToInt(rate*attr.BreakAdd*extraAttr.BreakAdd);
			info.ManAtrr.Atrr.ArmorValue = (ushort)Mathf.FloorToInt(rate*attr.ArmorValue*extraAttr.ArmorValue);
			info.ManAtrr.Atrr.ArmorDec = (ushort)Mathf.FloorToInt(rate*attr.ArmorDec*extraAttr.ArmorDec);
			info.ManAtrr.Atrr.SpAdd = (ushort)Mathf.FloorToInt(rate*attr.SpAdd*extraAttr.SpAdd);
			info.ManAtrr.Atrr.InitAction = (ushort)Mathf.FloorToInt(rate*attr.InitAction*extraAttr.InitAction);
			info.ManAtrr.Atrr.UniteRate = (byte)Mathf.FloorToInt(rate*attr.UniteRate*extraAttr.UniteRate);

			info.BattleInfo.CatchRate = npcValue.CatchRate;
			// NPCs with no WarriorID get CatchRate 0, which handler 15 reports as CatchUnable.
			if (npcValue.WarriorID == 0) {
				info.BattleInfo.CatchRate = 0;
			}
			info.BattleInfo.CommonAtk.ID = npcValue.ComonAtk;
			info.BattleInfo.CommonAtk.Lv = 1;
			info.BattleInfo.CommonAtk.MaxCD = 0;
			info.BattleInfo.IdleSkill.ID = 128;
			info.BattleInfo.IdleSkill.Lv = 1;
			info.BattleInfo.IdleSkill.MaxCD = 
				Singleton<GData>.Inst.GetSkillData(128).CountDown;
			info.BattleInfo.IdleSkill.NowCD = 0;
			info.BattleInfo.IdleSkill.UseType = 
				Singleton<GData>.Inst.GetSkillData(128).UseType;
			// NPC skill slots all start at level 1 with no cooldown; empty table entries leave the
			// slot at its default.
			for (int i = 0; i < info.BattleInfo.SkillAy.Length; i++) {
				if (npcValue.SkillAy[i].ID == 0) continue;
				info.BattleInfo.SkillAy[i].ID = npcValue.SkillAy[i].ID;
				info.BattleInfo.SkillAy[i].Lv = 1;
				info.BattleInfo.SkillAy[i].MsgTime = npcValue.SkillAy[i].MsgTime;
				info.BattleInfo.SkillAy[i].MsgNo = npcValue.SkillAy[i].MsgNo;
				info.BattleInfo.SkillAy[i].MaxCD = 
					Singleton<GData>.Inst.GetSkillData(npcValue.SkillAy[i].ID).CountDown;
				info.BattleInfo.SkillAy[i].NowCD = 0;
				info.BattleInfo.SkillAy[i].UseType = 
					Singleton<GData>.Inst.GetSkillData(npcValue.SkillAy[i].ID).UseType;
				// Use types 6, 10 and 8 set HaveGuard, HaveDodge and HaveAtkback, the flags
				// CheckGuard and FightCalculate test before searching for such skills.
				if (info.BattleInfo.SkillAy[i].UseType == 6) {
					info.HaveGuard = true;
				}
				if (info.BattleInfo.SkillAy[i].UseType == 10) {
					info.HaveDodge = true;
				}
				if (info.BattleInfo.SkillAy[i].UseType == 8) {
					info.HaveAtkback = true;
				}
			}
		}
		return info;
	}
	
	/// <summary>
	/// Fills a record's skills: common attack, the fixed idle skill 128, the catch skill 251 for
	/// the player when the battle allows catching, then skillAy[0] as the ultimate and skillAy[1..]
	/// into SkillAy[0..]. The SkillAy array must hold at least skillAy.Length - 1 slots.
	/// </summary>
	public static void SetWarriorSkill(ref sBattleManInfo man, ushort commonAtk, sId2nLv[] skillAy)
	{
		man.BattleInfo.CommonAtk.ID = commonAtk;
		man.BattleInfo.CommonAtk.Lv = 1;
		man.BattleInfo.IdleSkill.ID = 128;
		man.BattleInfo.IdleSkill.Lv = 1;
		man.BattleInfo.IdleSkill.MaxCD = Singleton<GData>.Inst.GetSkillData(128).CountDown;
		man.BattleInfo.IdleSkill.NowCD = 0;
		man.BattleInfo.IdleSkill.UseType = Singleton<GData>.Inst.GetSkillData(128).UseType;
		// Besides filling the catch skill, this sets BattleSys.CanCatch, so building a player
		// record changes battle state.
		if (man.IsPlayer && MonoSingleton<BattleSys>.Inst.BattleLimit.NoCatch == 0) {
			MonoSingleton<BattleSys>.Inst.CanCatch = true;
			man.BattleInfo.CatchSkill.ID = 251;
			man.BattleInfo.CatchSkill.Lv = 1;
			man.BattleInfo.CatchSkill.MaxCD = Singleton<GData>.Inst.GetSkillData(251).CountDown;
			man.BattleInfo.CatchSkill.NowCD = 0;
			man.BattleInfo.CatchSkill.UseType = Singleton<GData>.Inst.GetSkillData(251).UseType;
		}
		if (skillAy == null) return;
		// A null skillAy stops after the fixed skills, leaving the ultimate and skill slots at
		// their defaults.
		man.BattleInfo.UltSkill.ID = Singleton<GData>.Inst.GetSkillData(skillAy[0].Id).ID;
		man.BattleInfo.UltSkill.Lv = skillAy[0].Lv;
		man.BattleInfo.UltSkill.MaxCD = Singleton<GData>.Inst.GetSkillData(skillAy[0].Id).CountDown;
		man.BattleInfo.UltSkill.NowCD = 0;
		man.BattleInfo.UltSkill.UseType = Singleton<GData>.Inst.GetSkillData(skillAy[0].Id).UseType;
		// Zero IDs and NotBattle skills leave their slot empty, so later slots keep their
		// positions instead of shifting down.
		for (int i = 1; i < skillAy.Length; i++) {
			if (skillAy[i].Id == 0 || Singleton<GData>.Inst.GetSkillData(skillAy[i].Id).NotBattle) continue;
			man.BattleInfo.SkillAy[i - 1].ID = skillAy[i].Id;
			man.BattleInfo.SkillAy[i - 1].Lv = skillAy[i].Lv;
			man.BattleInfo.SkillAy[i - 1].MaxCD = Singleton<GData>.Inst.GetSkillData(skillAy[i].Id).CountDown;
			man.BattleInfo.SkillAy[i - 1].NowCD = 0;
			man.BattleInfo.SkillAy[i - 1].UseType = Singleton<GData>.Inst.GetSkillData(skillAy[i].Id).UseType;
			if (man.BattleInfo.SkillAy[i - 1].UseType == 6) {
				man.HaveGuard = true;
			}
			if (man.BattleInfo.SkillAy[i - 1].UseType == 10) {
				man.HaveDodge = true;
			}
			if (man.BattleInfo.SkillAy[i - 1].UseType == 8) {
				man.HaveAtkback = true;
			}
		}
	}
}
