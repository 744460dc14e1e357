/*
 * Applies and removes skill buff effects on a BattleManData by passing each effect column of a
 * skill effect record to a handler chosen by that column's ID. Initialization must run first: it
 * fills the static mBuffFunc table, and ID slots it leaves empty are skipped. Each handler takes
 * isClear. When false it adds the effect's contribution to the target's BuffValueAy slots or
 * attributes; when true it recomputes the same amount and takes it away, or resets a slot to 0 for
 * a few effects. SetSkillBuff drives this for an active buff, DoSceneBuffFunc for scene effects,
 * and SelfBuffProcess later turns the accumulated per-round heal and damage into HP changes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// 技能buff計算式
/// </summary>
public static class BuffCalculate
{
    /// <summary>
    /// Size of the handler table, so valid effect IDs run from 0 to 37.
    /// </summary>
    const byte BUFF_EFFECT_NUM = 38;

    /// <summary>
    /// Every handler shares this signature so it can be stored in the table; most use only some of
    /// the arguments.
    /// </summary>
    public delegate void BuffFunc(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID,
                                    sTotalInfo total, BattleManData target, bool isClear);
    private static BuffFunc[] mBuffFunc;

    public static void Initialization()
    {
        // Only IDs 1 to 13, 36 and 37 get handlers; the other slots stay null and are skipped by
        // the callers.
        mBuffFunc = new BuffFunc[BUFF_EFFECT_NUM];
        mBuffFunc[1] = BuffFunc_1;
        mBuffFunc[2] = BuffFunc_2;
        mBuffFunc[3] = BuffFunc_3;
        mBuffFunc[4] = BuffFunc_4;
        mBuffFunc[5] = BuffFunc_5;
        mBuffFunc[6] = BuffFunc_6;
        mBuffFunc[7] = BuffFunc_7;
        mBuffFunc[8] = BuffFunc_8;
        mBuffFunc[9] = BuffFunc_9;
        mBuffFunc[10] = BuffFunc_10;
        mBuffFunc[11] = BuffFunc_11;
        mBuffFunc[12] = BuffFunc_12;
        mBuffFunc[13] = BuffFunc_13;
        mBuffFunc[36] = BuffFunc_36;
        mBuffFunc[37] = BuffFunc_37;
    }

    #region 技 能 buff

    private static void BuffFunc_1(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID,
                                    sTotalInfo total, BattleManData target, bool isClear)
    {
        // Base plus per-level growth, e.g. Column2 100, Column3 20 at lv 5 gives 200.
        int realValue = effect.Column2 + lv * effect.Column3;

        switch (effect.Column1)
        {
            case (int)EEffectValueType.FixedHP:
                // For FixedHP the value is a ratio in ten-thousandths of the target's max HP: 1000
                // with Hp 5000 gives 0.1 × 5000 = 500.
                float scale = 0.0001f * realValue;
                sBattleManInfo info = target.WarriorTemp;
                realValue = Mathf.FloorToInt(scale * info.ManAtrr.Atrr.Hp);
                break;
            case (int)EEffectValueType.FixedReHeal:
                float fscale = 0.0001f * realValue;
                sBattleManInfo tinfo = target.WarriorTemp;
                realValue = Mathf.FloorToInt(fscale * tinfo.ManAtrr.Atrr.Heal);
                break;
        }

        // Clamped to at least 1 before the sign flip, so a heal buff always adds and later removes
        // a nonzero amount.
        realValue = Math.Max(1, realValue);
        if (isClear) realValue *= -1;
        target.BuffValueAy[(int)EBattleBuffValue.PerRoundHeal] += realValue;
    }

    private static void BuffFunc_2(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID,
                                    sTotalInfo total, BattleManData target, bool isClear)
    {
        int realValue = effect.Column2 + lv * effect.Column3;

        switch (effect.Column1)
        {
            case (int)EEffectValueType.FixedHP:
                float scale = 0.0001f * realValue;
                sBattleManInfo info = target.WarriorTemp;
                realValue = Mathf.FloorToInt(scale * info.ManAtrr.Atrr.Hp);
                break;
            case (int)EEffectValueType.FixedDmg:
                // Ratio in ten-thousandths of the damage stored in total, floored; unlike the heal
                // handler there is no minimum of 1.
                realValue = Mathf.FloorToInt(0.0001f * realValue * total.Dmg);
                break;
        }

        if (isClear) realValue *= -1;
        target.BuffValueAy[(int)EBattleBuffValue.PerRoundDot] += realValue;
    }

    private static void BuffFunc_3(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, 
                                    sTotalInfo total, BattleManData target, bool isClear)
    {
        // 封印
        int realValue = effect.Column1 + lv * effect.Column2;
        // Counter slot: each seal adds its value and its clear subtracts the same value, so
        // overlapping seals stack.
        if (isClear) realValue *= -1;
        target.BuffValueAy[(int)EBattleBuffValue.SealSkill] += realValue;
    }

    private static void BuffFunc_4(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID,
                                    sTotalInfo total, BattleManData target, bool isClear)
    {
        int realValue = effect.Column2 + lv * effect.Column3;

        if (isClear) realValue *= -1;
        // Column1 picks the extra attribute and the signed amount is added on apply, then removed
        // on clear.
        target.SetExAttr((byte)effect.Column1, realValue);
    }

    private static void BuffFunc_5(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, 
                                    sTotalInfo total, BattleManData target, bool isClear)
    {
        int realValue = effect.Column2 + lv * effect.Column3;

        // Mirror of BuffFunc_4: the attribute goes down on apply and is restored on clear.
        if (!isClear) realValue *= -1;
        target.SetExAttr((byte)effect.Column1, realValue);
    }

    private static void BuffFunc_6(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, 
                                    sTotalInfo total, BattleManData target, bool isClear)
    {
        int realValue = 1;
        if (isClear)
            realValue = -1;
        // Reference count: each active buff adds 1, so the slot stays above zero until every such
        // buff is cleared.
        target.BuffValueAy[(int)EBattleBuffValue.JudgeBuffHit] += realValue;
    }

    private static void BuffFunc_7(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, 
                                    sTotalInfo total, BattleManData target, bool isClear)
    {
        // 感電状態
        int realValue = effect.Column1 + lv * effect.Column2;
        if (isClear) realValue *= -1;
        target.BuffValueAy[(int)EBattleBuffValue.ElectricDamage] += realValue;
    }

    private static void BuffFunc_8(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, 
                                    sTotalInfo total, BattleManData target, bool isClear)
    {
        // Packs attacker IDs into one number, e.g. CID 1 and WID 2 give 13; the +1 keeps even CID
        // 0 and WID 0 nonzero, while clearing stores 0. This slot is overwritten, not counted.
        int realValue = atkCID * 10 + atkWID+1;
        if (isClear) realValue = 0;
        target.BuffValueAy[(int)EBattleBuffValue.LockAtkCWID] = realValue;
    }

    private static void BuffFunc_9(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, sTotalInfo total, BattleManData target, bool isClear)
    { // MoveexclusionBuff
        int realValue = 1;
        if (isClear)
            realValue = -1;
        target.BuffValueAy[(int)EBattleBuffValue.JudgeMoveBuff] += realValue;
    }

    private static void BuffFunc_10(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, 
                                    sTotalInfo total, BattleManData target, bool isClear)  // AtkValveexclusionBuff
    {
        int realValue = 1;
        if (isClear)
            realValue = -1;
        target.BuffValueAy[(int)EBattleBuffValue.JudgeAtkBuff] += realValue;
    }

    private static void BuffFunc_11(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, sTotalInfo total, BattleManData target, bool isClear)  // DefValveexclusionBuff
    {
        int realValue = 1;
        if (isClear)
            realValue = -1;
        target.BuffValueAy[(int)EBattleBuffValue.JudgeDefBuff] += realValue;
        // Runs on both apply and clear, after the counter has changed.
        target.ClearControlBuff();
    }

    private static void BuffFunc_12(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, sTotalInfo total, BattleManData target, bool isClear) // 可防御技能
    {
        // 0 無設定
        // 1 依攻擊力防禦
        // 2 依攻魔力防禦
        // 3 依生命力防禦
        // 4 依技能防禦
        if (isClear)
        {
            // Clear resets both slots outright instead of subtracting, so every barrier stacked on
            // the target is removed at once.
            target.BuffValueAy[(int)EBattleBuffValue.DefenseBurrier] = 0;
            target.BuffValueAy[(int)EBattleBuffValue.DefenseType] = 0; //防御類型
            return;
        }
        // The barrier size comes from the caster, looked up by CID and WID, not from the target.
        BattleManData attteacher = MonoSingleton<BattleSys>.Inst.GetBattleManData(atkCID, atkWID); // 取得施術者
        int realValue = 1;
        switch(effect.Column1)
        {
            case 1:
                sBattleManInfo info = attteacher.WarriorTemp;
                // Ten-thousandths of the caster's stat, e.g. Attack 1200 with Column2 5000 gives
                // 600.
                realValue = Mathf.FloorToInt(info.ManAtrr.Atrr.Attack* effect.Column2 * 0.0001f);
                break;
            case 2:
                sBattleManInfo magicinfo = attteacher.WarriorTemp;
                realValue = Mathf.FloorToInt(magicinfo.ManAtrr.Atrr.MagicAtk* effect.Column2 * 0.0001f);
                break;
            case 3:
                sBattleManInfo healthinfo = attteacher.WarriorTemp;
                realValue = Mathf.FloorToInt(healthinfo.ManAtrr.Atrr.Hp*effect.Column2* 0.0001f);
                break;
            case 4:
                // Type 4 only records the defence type and adds no barrier. A Column1 outside 1 to
                // 4, including 0, adds a barrier of 1.
                target.BuffValueAy[(int)EBattleBuffValue.DefenseType] = effect.Column2;
                return;
        }
        target.BuffValueAy[(int)EBattleBuffValue.DefenseBurrier] += realValue;
    }

    private static void BuffFunc_13(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, sTotalInfo total, BattleManData target, bool isClear) // 不可反擊技能
    {
        int realValue = 1;
        if (isClear) 
            realValue = -1;
        // Column1 picks which counter is bumped; both use +1 on apply and -1 on clear.
        if (effect.Column1 == 0)
            target.BuffValueAy[(int)EBattleBuffValue.CouldCounterFlag] += realValue;
        else
            target.BuffValueAy[(int)EBattleBuffValue.CouldCounterType] += realValue;
    }
    private static void BuffFunc_36(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, sTotalInfo total, BattleManData target, bool isClear)
    {
        int realValue = effect.Column2 + lv * effect.Column3;
        if (isClear) realValue *= -1;
        // Same as BuffFunc_4 but through SetAttr instead of SetExAttr.
        target.SetAttr((byte)effect.Column1, realValue);
    }
    private static void BuffFunc_37(sEffectColumn effect, ushort lv, byte atkCID, byte atkWID, sTotalInfo total, BattleManData target, bool isClear)
    {
        int realValue = effect.Column2 + lv * effect.Column3;
        // Same as BuffFunc_5 but through SetAttr: lowered on apply, restored on clear.
        if (!isClear) realValue *= -1;
        target.SetAttr((byte)effect.Column1, realValue);
    }


    /// <summary>
    /// Lv, attacker IDs and the Total snapshot all come from buffInfo, so the clear call recomputes
    /// from the same inputs as the apply call.
    /// </summary>
    public static void SetSkillBuff(sBuffInfo buffInfo, bool isClear, BattleManData target)
    {
        sShareEffect effectInfo = Singleton<GData>.Inst.GetSkillEffectData(buffInfo.Buff.EffectID);
        for (var i = 0; i < effectInfo.Column.Length; i++)
        {
            // Skips column IDs that CheckIndex rejects for the table, then skips IDs with no
            // registered handler.
            if (!GUtil.CheckIndex(mBuffFunc, (int)effectInfo.Column[i].ID))
                continue; 

            if (mBuffFunc[effectInfo.Column[i].ID] == null)
                continue;

            mBuffFunc[effectInfo.Column[i].ID](effectInfo.Column[i], buffInfo.Lv, buffInfo.AtkCID, buffInfo.AtkWID, 
                                        buffInfo.Total, target, isClear);
        }
    }

    #endregion

    #region 狀態列處理

    // 依據戰鬥中角色身上的buff影響角色
    public static void SelfBuffProcess(BattleManData man, ref List<EffectInfo> effectList)
    {
        // Runs each round: heal is applied before damage over time, and each one that fires also
        // adds an EffectInfo to effectList for display.
        if (man.BuffValueAy[(int)EBattleBuffValue.PerRoundHeal] > 0)
        { // 持續回復
            var info = new EffectInfo();
            info.EffectType = EEffectType.Healthy;
            info.HurtType = EHurtType.Heal;
            info.BattleValue = man.BuffValueAy[(int)EBattleBuffValue.PerRoundHeal];
            effectList.Add(info);
            // The cast to uint happens only after the > 0 check, so a negative total never reaches
            // the heal.
            man.DoHealCalculate((uint)man.BuffValueAy[(int)EBattleBuffValue.PerRoundHeal]);
        }

        // An active DmgNull blocks the per-round damage entirely, and no EffectInfo is added for
        // it.
        if (man.BuffValueAy[(int)EBattleBuffValue.PerRoundDot] > 0 && 
            !man.CheckBuffValue(EBattleBuffValue.DmgNull))
        { // 持續傷害
            var info = new EffectInfo();
            info.EffectType = EEffectType.Attack;
            info.HurtType = EHurtType.Common;
            info.BattleValue = man.BuffValueAy[(int)EBattleBuffValue.PerRoundDot];
            effectList.Add(info);
            man.DoDamageCalculate((uint)man.BuffValueAy[(int)EBattleBuffValue.PerRoundDot]);
        }
    }

    public static void DoSceneBuffFunc(ushort effectID, byte cid, byte wid, BattleManData target)
    {
        // Effect ID 0 means no scene effect.
        if (effectID == 0) return;
        sShareEffect effectInfo = Singleton<GData>.Inst.GetSkillEffectData(effectID);
        sTotalInfo total;
        // Scene effects have no triggering hit, so the handlers get a freshly constructed total
        // and level 1.
        total = new sTotalInfo();
        for (int i = 0; i < effectInfo.Column.Length; i++)
        {
            if (!GUtil.CheckIndex(mBuffFunc, (int)effectInfo.Column[i].ID))
                continue;
                
            if (mBuffFunc[effectInfo.Column[i].ID] == null)
                continue;
            // Only applies, with isClear always false; nothing in this method removes a scene
            // effect.
            mBuffFunc[effectInfo.Column[i].ID](effectInfo.Column[i], 1, cid, wid, total, target, false);
        }
    }

    #endregion

}
