/*
 * Holds one combatant's battle state: HP, SP, base attributes with temporary bonuses, skill
 * cooldowns and a fixed table of status-effect slots. It reports HP changes and deaths to the
 * BattleSys singleton. SetData loads a combatant by wiping any earlier state, taking a fresh
 * DataID from BattleSys, setting starting HP and binding the BatBody. ActionInitialize ticks skill
 * and buff cooldowns before each action, and buffs whose count reaches zero expire. Buffs enter
 * through SetBattleBuff, which settles conflicts within a group, and every install or removal
 * passes through BuffCalculate.SetSkillBuff so its effect is applied or undone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

public class BattleManData {
    /// <summary>
    /// Size of BuffAy, which is indexed directly by a buff's Group. SetBattleBuff accepts only
    /// groups 1 to 20, so it never fills slot 0, and ClearBuffs treats a group of 0 as "any group"
    /// rather than a slot.
    /// </summary>
    const byte BATTLE_BUFF_GROUP_NUM = 21;

    int mDataID;
    sBattleManInfo mBatInfo = new sBattleManInfo(true);
    BatBody mBody = new BatBody();
    /// <summary>
    /// Indexed by the slot order of the array that BattleSys.GetOneTeamManDataAy returns for this
    /// team. SetGuardMeRateAy fills it from mRelationAy, so it depends on SetRelation having run
    /// first.
    /// </summary>
    int[] mGuardMeRateAy = new int[9];
    /// <summary>
    /// Per-teammate relation values, indexed like mGuardMeRateAy. Empty slots and this combatant's
    /// own slot hold 0.
    /// </summary>
    int[] mRelationAy = new int[9];
    public sBuffInfo[] BuffAy = new sBuffInfo[BATTLE_BUFF_GROUP_NUM];
    public int[] BuffValueAy = new int[27]; // one slot per EBattleBuffValue (0..26)
    /// <summary>
    /// Signed bonuses added on top of the base attributes by the T-prefixed getters. SetExAttr only
    /// accumulates into it, and negative totals are allowed here because the getters floor the sum
    /// at zero.
    /// </summary>
    public sExAtrr ExAttr;

    /// <summary>
    /// 行動順序值
    /// </summary>
    public byte NowSpeedIdx;

    /// <summary>
    /// 是否為玩家隊伍
    /// </summary>
    public bool IsOwn;

    public BattleManData()
    {
    }

    public bool IsAvailable
    {
        get {
            // Requires a body with both Role and ModelCtrl, so a combatant whose model has not
            // been bound counts as unavailable even if it has HP.
            if (mBody == null || Body.Role == null || Body.ModelCtrl == null) return false;
            if (IsDie || NowHp == 0)return false;
            return true;
        }
    }

    public int DataID{
        get{ return mDataID; }
    }

    /// <summary>
    /// 最大HP
    /// </summary>
    public uint FullHp {
        get {return mBatInfo.ManAtrr.Atrr.Hp;}
    }

    /// <summary>
    /// 當前HP
    /// </summary>
    public uint NowHp {
        get {return mBatInfo.BattleInfo.NowHp; }
        set {
            // Writes straight into the battle info, then clamps to FullHp. Example: FullHp 100
            // with an assigned value of 130 stores 100.
            mBatInfo.BattleInfo.NowHp = value;

            if (mBatInfo.BattleInfo.NowHp > FullHp)
                mBatInfo.BattleInfo.NowHp = FullHp;

            // Runs on every assignment that leaves HP at 0. It triggers the death event and tells
            // BattleSys that a member of team CID is no longer alive.
            if (NowHp == 0) {
                SetDeath();
                MonoSingleton<BattleSys>.Inst.SetTeamLive(CID, false, 1);
            }
        }
    }

    /// <summary>
    /// 當前hp百分比
    /// </summary>
    public byte HpPercent {
        get {
            if (FullHp == 0)return 0;
            // The value is computed as a float and capped at 100 before the byte cast. Example:
            // NowHp 50 with FullHp 200 gives 25, and any overshoot above full HP reports 100. A
            // FullHp of 0 returns 0 before any division takes place.
            if ((float)NowHp / FullHp * 100 > 100) return 100;
            return (byte)((float)NowHp / FullHp * 100);
        }
    }

    /// <summary>
    /// 當前SP值
    /// </summary>
    public ushort NowSp {
        get {return mBatInfo.BattleInfo.NowSp; }
        set {
            // SP is capped at 10000, and this setter is the only cap. The SP-gain methods rely on
            // it.
            if (value > 10000)
                mBatInfo.BattleInfo.NowSp = 10000;
            else
                mBatInfo.BattleInfo.NowSp = value;
        }
    }

    /// <summary>
    /// 捕獲機率
    /// </summary>
    public ushort CatchRate {
        get {return mBatInfo.BattleInfo.CatchRate;}
    }

    /// <summary>
    /// 判斷是否死亡
    /// </summary>
    public bool IsDie
    {
        // Same test as HP being zero, so it agrees with the death handling in the NowHp setter.
        get { return NowHp == 0; }
    }

    /// <summary>
    /// 武將站位
    /// </summary>
    public byte WID {
        get {return mBatInfo.WID; }
        set {mBatInfo.WID = value; }
    }

    /// <summary>
    /// 武將陣營
    /// </summary>
    public byte CID {
        get {return mBatInfo.CID; }
        set {mBatInfo.CID = value; }
    }

    /// <summary>
    /// 武將ID
    /// </summary>
    public ushort WarrorID {
        get {return mBatInfo.WarriorID;}
    }

    public ushort ModelAppr
    {
        get { return mBatInfo.ModelAppr; }
    }

    public int[] GuardMeRateAy {
        get {return mGuardMeRateAy; }
        set {mGuardMeRateAy = value; }
    }

    public int[] RelationAy {
        get {return mRelationAy;}
        set {mRelationAy = value; }
    }

    public BatBody Body {
        get {return mBody; }
        set {mBody = value;}
    }

    /// <summary>
    /// 戰鬥武將資訊
    /// </summary>
    public sBattleManInfo WarriorTemp {
        get {return mBatInfo; }
        set {mBatInfo = value; }
    }

    /// <summary>
    /// 設置戰鬥武將數據
    /// </summary>
    /// <param name="manInfo"></param>
    public void SetData(sBattleManInfo manInfo, uint initHp=0) {
        // Clear runs while the previous combatant's info is still in mBatInfo, so its buffs are
        // undone against the old data before manInfo replaces it.
        Clear();
        // Each SetData draws the next value from BattleSys's shared counter and increments it. A
        // reloaded slot therefore gets a new id, even though Clear just reset it to 0.
        mDataID = MonoSingleton<BattleSys>.Inst.DataIDCount++;
        mBatInfo = manInfo;

        // Sets the field directly instead of going through the NowHp setter, so no clamp to FullHp
        // and no death handling happen here. An initHp of 0 means start at full HP.
        if(initHp != 0)
            mBatInfo.BattleInfo.NowHp = initHp;
        else
            mBatInfo.BattleInfo.NowHp = FullHp;
        
        // The body gets the new DataID and info only after HP is set, so it sees the starting HP.
        mBody.SetBodyData(mDataID, mBatInfo);

        // Preloads only the particles of the idle skill. See PreLoadSkillEffect.
        PreLoadSkillEffect();
    }

    /// <summary>
    /// 每次行動前行動值初始化
    /// </summary>
    public void ActionInitialize() {
        // Skill cooldowns tick before buff cooldowns, and each is reduced by one per call.
        DoSkillCDCalculate();
        DoBuffCDCalculate();
    }

    /// <summary>
    /// 造成傷害時扣除hp
    /// </summary>
    /// <param name="damage"></param>
    public void DoDamageCalculate(uint damage) {
        // Damage at or above the remaining HP is reported as the HP actually lost, not the raw
        // damage. Example: NowHp 30 and damage 50 report 30 to BattleSys and then set HP to 0,
        // which fires the death path in the setter.
        if (damage >= NowHp) {
            // The team report reads NowHp, so it must come before HP is changed.
            MonoSingleton<BattleSys>.Inst.SetTeamNowHp(CID, false, NowHp);
            NowHp = 0;
        }
        else {
            // Non-lethal hits report the full damage and lower HP through the setter.
            MonoSingleton<BattleSys>.Inst.SetTeamNowHp(CID, false, damage);
            NowHp -= damage;
        }
    }

    /// <summary>
    /// 被補血時補血hp
    /// </summary>
    /// <param name="heal"></param>
    public void DoHealCalculate(uint heal) {
        uint oldHp = NowHp;
        // The setter already clamps to FullHp. The report then sends only the HP actually gained.
        // Example: FullHp 100, NowHp 90 and heal 25 end at 100 and report 10.
        NowHp += heal;
        if (NowHp > FullHp) NowHp = FullHp;
        MonoSingleton<BattleSys>.Inst.SetTeamNowHp(CID, true, NowHp - oldHp);
    }

    /// <summary>
    /// 普攻時sp+方法
    /// </summary>
    public void DoAtkSPCalculate(bool isUnite) {
        float multiple = 1;
        // Combined attacks earn 10% more SP. Example: TotalSpAdd 500 gives 550, floored, and the
        // NowSp setter then caps the total at 10000.
        if (isUnite) multiple = 1.1f;
        NowSp += (ushort)Mathf.Floor(multiple * TotalSpAdd);
        // Keeps the body's displayed SP in step with the stored value after the cap.
        Body.CurrentSP = NowSp;
    }

    /// <summary>
    /// 被攻擊時sp+方法
    /// </summary>
    public void DoHitSPCalculate() {
        // Being hit earns 30% of the normal gain, floored. Example: TotalSpAdd 500 gives 150.
        NowSp += (ushort)Mathf.Floor(0.3f * TotalSpAdd);
        Body.CurrentSP = NowSp;
    }

    /// <summary>
    /// 技能cd計算
    /// </summary>
    public void DoSkillCDCalculate() {
        // Each cooldown drops by one per action and stops at 0. A skill whose NowCD is 0 stays at
        // 0.
        if (mBatInfo.BattleInfo.UltSkill.NowCD > 0)
            mBatInfo.BattleInfo.UltSkill.NowCD--;

        for (int i = 0; i < mBatInfo.BattleInfo.SkillAy.Length; i++) {
            if (mBatInfo.BattleInfo.SkillAy[i].NowCD > 0)
                mBatInfo.BattleInfo.SkillAy[i].NowCD--;
        }
    }

    public void DoBuffCDCalculate() {
        for (int i = 0; i < BuffAy.Length; i++) {
            // Only buffs with a positive count tick down, so a slot whose CD is already 0 is never
            // expired here. A buff installed with CD 1 is removed at the next ActionInitialize.
            if (BuffAy[i].CD > 0) {
                BuffAy[i].CD--;
                //時間到解除狀態
                if (BuffAy[i].CD == 0) {
                    // Expiry goes through ClearBuff, which undoes the buff's effect and empties
                    // the slot.
                    ClearBuff(ref BuffAy[i]);
                }
            }
        }
    }

    public uint TAttack {
        get {
            // Casts to long so a uint base and an int bonus can be compared and added without
            // unsigned wraparound. If the negative bonus exceeds the base the total is 0. Example:
            // Attack 100 with bonus -150 gives 0, and with bonus -30 gives 70.
            if ((long)mBatInfo.ManAtrr.Atrr.Attack < ExAttr.Attack * -1) return 0;
            return (uint)((long)mBatInfo.ManAtrr.Atrr.Attack + ExAttr.Attack);
        }
    }

    public uint TMagic {
        get {
            if ((long)mBatInfo.ManAtrr.Atrr.MagicAtk < ExAttr.MagicAtk * -1) return 0;
            return (uint)((long)mBatInfo.ManAtrr.Atrr.MagicAtk + ExAttr.MagicAtk);
        }
    }

    public ushort THeal {
        get {
            // The ushort and byte attributes take part in int arithmetic, so they need no long
            // cast. The same floor-at-zero check then narrows the sum back to the field's type.
            if (mBatInfo.ManAtrr.Atrr.Heal < ExAttr.Heal * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.Heal + ExAttr.Heal);
        }
    }

    public uint TDef {
        get {
            if ((long)mBatInfo.ManAtrr.Atrr.Defense < ExAttr.Defense * -1) return 0;
            return (uint)((long)mBatInfo.ManAtrr.Atrr.Defense + ExAttr.Defense);
        }
    }

    public ushort TSpeed {
        get {
            if (mBatInfo.ManAtrr.Atrr.Speed < ExAttr.Speed * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.Speed + ExAttr.Speed);
        }
    }

    public ushort THit {
        get {
            if (mBatInfo.ManAtrr.Atrr.Hit < ExAttr.Hit * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.Hit + ExAttr.Hit);
        }
    }

    public ushort TDodge {
        get {
            if (mBatInfo.ManAtrr.Atrr.Dodge < ExAttr.Dodge * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.Dodge + ExAttr.Dodge);
        }
    }

    public byte TAtkBack {
        get {
            if (mBatInfo.ManAtrr.Atrr.AtkBack < ExAttr.AtkBack * -1) return 0;
            // The sum is narrowed to byte, so a total above 255 wraps to a smaller value during
            // the cast.
            return (byte)(mBatInfo.ManAtrr.Atrr.AtkBack + ExAttr.AtkBack);
        }
    }

    public ushort TGuard {
        get {
            if (mBatInfo.ManAtrr.Atrr.Guard < ExAttr.Guard * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.Guard + ExAttr.Guard);
        }
    }

    public ushort TGuardValue {
        get {
            if (mBatInfo.ManAtrr.Atrr.GuardValue < ExAttr.GuardValue * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.GuardValue + ExAttr.GuardValue);
        }
    }

    public ushort TIncDmg {
        get {
            if (mBatInfo.ManAtrr.Atrr.IncDamage < ExAttr.IncDamage * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.IncDamage + ExAttr.IncDamage);
        }
    }

    public ushort TDecDmg {
        get {
            if (mBatInfo.ManAtrr.Atrr.DecDamage < ExAttr.DecDamage * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.DecDamage + ExAttr.DecDamage);
        }
    }

    public ushort TBuffHit {
        get {
            if (mBatInfo.ManAtrr.Atrr.BuffHit < ExAttr.BuffHit * -1) return 0;
            return(ushort)(mBatInfo.ManAtrr.Atrr.BuffHit + ExAttr.BuffHit);
        }
    }

    public ushort TBuffDodge {
        get {
            if (mBatInfo.ManAtrr.Atrr.BuffDodge < ExAttr.BuffDodge * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.BuffDodge + ExAttr.BuffDodge);
        }
    }

    public ushort TBreakValue {
        get {
            if (mBatInfo.ManAtrr.Atrr.BreakValue < ExAttr.BreakValue * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.BreakValue + ExAttr.BreakValue);
        }
    }

    public ushort TBreakAdd {
        get {
            if (mBatInfo.ManAtrr.Atrr.BreakAdd < ExAttr.BreakAdd * -1) return 0;
            return(ushort)(mBatInfo.ManAtrr.Atrr.BreakAdd + ExAttr.BreakAdd);
        }
    }

    public ushort TArmorValue {
        get {
            if (mBatInfo.ManAtrr.Atrr.ArmorValue < ExAttr.ArmorValue * -1) return 0;
            return(ushort)(mBatInfo.ManAtrr.Atrr.ArmorValue + ExAttr.ArmorValue);
        }
    }

    public ushort TArmorDec {
        get {
            if (mBatInfo.ManAtrr.Atrr.ArmorDec < ExAttr.ArmorDec * -1) return 0;
            return (ushort)(mBatInfo.ManAtrr.Atrr.ArmorDec + ExAttr.ArmorDec);
        }
    }

    ushort TotalSpAdd {
        get {
            // The SP gain per action is base plus bonus, floored at zero. This property is read
            // only by the SP-gain methods.
            if (ExAttr.SpAdd + mBatInfo.ManAtrr.Atrr.SpAdd < 0) return 0;
            return (ushort)(ExAttr.SpAdd + mBatInfo.ManAtrr.Atrr.SpAdd);
        }
    }

    /// <summary>
    /// 設定加乘值
    /// </summary>
    /// <param name="itemEffectId">物品ID</param>
    /// <param name="value">數值</param>
    public void SetExAttr(byte itemEffectId, int value) {
        // Adds to the temporary ExAttr bonuses; the base attributes are left unchanged. Flat cases
        // add value as given, and percent cases add value thousandths of the current base stat. An
        // id that matches no case does nothing.
        switch ((EItemEffect)itemEffectId) {
        case EItemEffect.攻擊:
            ExAttr.Attack += value;
            break;
        case EItemEffect.魔攻:
            ExAttr.MagicAtk += value;
            break;
        case EItemEffect.治療:
            ExAttr.Heal += value;
            break;
        case EItemEffect.防禦:
            ExAttr.Defense += value;
            break;
        case EItemEffect.速度:
            ExAttr.Speed += value;
            break;
        case EItemEffect.命中:
            ExAttr.Hit += value;
            break;
        case EItemEffect.閃避:
            ExAttr.Dodge += value;
            break;
        case EItemEffect.吸血:
            ExAttr.AtkBack += value;
            break;
        case EItemEffect.護衛力:
            ExAttr.Guard += value;
            break;
        case EItemEffect.護衛值:
            ExAttr.GuardValue += value;
            break;
        case EItemEffect.增傷:
            ExAttr.IncDamage += value;
            break;
        case EItemEffect.減傷:
            ExAttr.DecDamage += value;
            break;
        case EItemEffect.加狀態命中率:
            ExAttr.BuffHit += value;
            break;
        case EItemEffect.減狀態閃避率:
            ExAttr.BuffDodge += value;
            break;
        case EItemEffect.破防值:
            ExAttr.BreakValue += value;
            break;
        case EItemEffect.減破防:
            ExAttr.BreakAdd += value;
            break;
        case EItemEffect.加護甲:
            ExAttr.ArmorValue += value;
            break;
        case EItemEffect.減護甲:
            ExAttr.ArmorDec += value;
            break;
        case EItemEffect.加SP值:
            ExAttr.SpAdd += value;
            break;
        case EItemEffect.攻擊百分比:
            // Percent values are per mille. Example: value 150 with base Attack 1000 adds 150. The
            // (int) cast truncates toward zero, so a result of -0.5 adds nothing, whereas SetAttr
            // floors it to -1.
            ExAttr.Attack += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.Attack);
            break;
        case EItemEffect.魔攻百分比:
            ExAttr.MagicAtk += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.MagicAtk);
            break;
        case EItemEffect.治療百分比:
            ExAttr.Heal += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.Heal);
            break;
        case EItemEffect.防禦百分比:
            ExAttr.Defense += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.Defense);
            break;
        case EItemEffect.速度百分比:
            ExAttr.Speed += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.Speed);
            break;
        case EItemEffect.命中百分比:
            ExAttr.Hit += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.Hit);
            break;
        case EItemEffect.閃避百分比:
            ExAttr.Dodge += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.Dodge);
            break;
        case EItemEffect.吸血百分比:
            ExAttr.AtkBack += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.AtkBack);
            break;
        case EItemEffect.護衛力百分比:
            ExAttr.Guard += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.Guard);
            break;
        case EItemEffect.護衛值百分比:
            ExAttr.GuardValue += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.GuardValue);
            break;
        case EItemEffect.增傷百分比:
            ExAttr.IncDamage += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.IncDamage);
            break;
        case EItemEffect.減傷百分比:
            ExAttr.DecDamage += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.DecDamage);
            break;
        case EItemEffect.加狀態命中率百分比:
            ExAttr.BuffHit += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.BuffHit);
            break;
        case EItemEffect.減狀態閃避率百分比:
            ExAttr.BuffDodge += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.BuffDodge);
            break;
        case EItemEffect.破防值百分比:
            ExAttr.BreakValue += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.BreakValue);
            break;
        case EItemEffect.減破防百分比:
            ExAttr.BreakAdd += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.BreakAdd);
            break;
        case EItemEffect.加護甲百分比:
            ExAttr.ArmorValue += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.ArmorValue);
            break;
        case EItemEffect.減護甲百分比:
            ExAttr.ArmorDec += (int)(0.001f * value * mBatInfo.ManAtrr.Atrr.ArmorDec);
            break;
        case EItemEffect.加SP值百分比:
            // Unlike the other percent cases, this result is narrowed to short.
            ExAttr.SpAdd += (short)(0.001f * value * mBatInfo.ManAtrr.Atrr.SpAdd);
            break;
        case EItemEffect.全能力提升:
            // Applies the same flat bonus to Attack, MagicAtk, Heal, Defense and Speed by
            // re-entering the flat cases.
            SetExAttr((byte)EItemEffect.攻擊, value);
            SetExAttr((byte)EItemEffect.魔攻, value);
            SetExAttr((byte)EItemEffect.治療, value);
            SetExAttr((byte)EItemEffect.防禦, value);
            SetExAttr((byte)EItemEffect.速度, value);
            break;
        case EItemEffect.全百分比能力提升:
            // Re-enters the five percent cases, so each bonus is a share of its own base stat.
            SetExAttr((byte)EItemEffect.攻擊百分比, value);
            SetExAttr((byte)EItemEffect.魔攻百分比, value);
            SetExAttr((byte)EItemEffect.治療百分比, value);
            SetExAttr((byte)EItemEffect.防禦百分比, value);
            SetExAttr((byte)EItemEffect.速度百分比, value);
            break;
        }
    }

    /// <summary>
    /// 永久修改屬性
    /// </summary>
    /// <param name="itemEffectId">屬性ID</param>
    /// <param name="value">數值</param>
    public void SetAttr(byte itemEffectId, int value) {
        // Changes the base attributes in mBatInfo for the rest of the battle. Every getter that
        // reads them sees the change, including the base used by later percent bonuses.
        switch ((EItemEffect)itemEffectId) {
        case EItemEffect.攻擊:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.Attack += (uint)value;
            else {
                // Negative changes are clamped so the unsigned field stops at 0 instead of
                // wrapping. Example: Attack 40 with value -100 becomes 0, and with value -30
                // becomes 10.
                if (value * -1 > mBatInfo.ManAtrr.Atrr.Attack)
                    mBatInfo.ManAtrr.Atrr.Attack = 0;
                else
                    mBatInfo.ManAtrr.Atrr.Attack = (uint)(mBatInfo.ManAtrr.Atrr.Attack + value);
            }
            break;
        case EItemEffect.魔攻:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.MagicAtk += (uint)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.MagicAtk)
                    mBatInfo.ManAtrr.Atrr.MagicAtk = 0;
                else
                    mBatInfo.ManAtrr.Atrr.MagicAtk = (uint)(mBatInfo.ManAtrr.Atrr.MagicAtk + value);
            }
            break;
        case  EItemEffect.治療:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.Heal += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.Heal)
                    mBatInfo.ManAtrr.Atrr.Heal = 0;
                else
                    mBatInfo.ManAtrr.Atrr.Heal = (ushort)(mBatInfo.ManAtrr.Atrr.Heal + value);
            }
            break;
        case EItemEffect.防禦:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.Defense += (uint)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.Defense)
                    mBatInfo.ManAtrr.Atrr.Defense = 0;
                else
                    mBatInfo.ManAtrr.Atrr.Defense = (uint)(mBatInfo.ManAtrr.Atrr.Defense + value);
            }
            break;
        case EItemEffect.速度:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.Speed += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.Speed)
                    mBatInfo.ManAtrr.Atrr.Speed = 0;
                else
                    mBatInfo.ManAtrr.Atrr.Speed = (ushort)(mBatInfo.ManAtrr.Atrr.Speed + value);
            }
            break;
        case EItemEffect.命中:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.Hit += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.Hit)
                    mBatInfo.ManAtrr.Atrr.Hit = 0;
                else
                    mBatInfo.ManAtrr.Atrr.Hit = (ushort)(mBatInfo.ManAtrr.Atrr.Hit + value);
            }
            break;
        case EItemEffect.閃避:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.Dodge += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.Dodge)
                    mBatInfo.ManAtrr.Atrr.Dodge = 0;
                else
                    mBatInfo.ManAtrr.Atrr.Dodge = (ushort)(mBatInfo.ManAtrr.Atrr.Dodge + value);
            }
            break;
        case EItemEffect.吸血:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.AtkBack += (byte)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.AtkBack)
                    mBatInfo.ManAtrr.Atrr.AtkBack = 0;
                else
                    mBatInfo.ManAtrr.Atrr.AtkBack = (byte)(mBatInfo.ManAtrr.Atrr.AtkBack + value);
            }
            break;
        case EItemEffect.護衛力:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.Guard += (byte)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.Guard)
                    mBatInfo.ManAtrr.Atrr.Guard = 0;
                else
                    mBatInfo.ManAtrr.Atrr.Guard = (byte)(mBatInfo.ManAtrr.Atrr.Guard + value);
            }
            break;
        case EItemEffect.護衛值:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.GuardValue += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.GuardValue)
                    mBatInfo.ManAtrr.Atrr.GuardValue = 0;
                else
                    mBatInfo.ManAtrr.Atrr.GuardValue = (ushort)(mBatInfo.ManAtrr.Atrr.GuardValue + value);
            }
            break;
        case EItemEffect.增傷:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.IncDamage += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.IncDamage)
                    mBatInfo.ManAtrr.Atrr.IncDamage = 0;
                else
                    mBatInfo.ManAtrr.Atrr.IncDamage = (ushort)(mBatInfo.ManAtrr.Atrr.IncDamage + value);
            }
            break;
        case EItemEffect.減傷:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.DecDamage += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.DecDamage)
                    mBatInfo.ManAtrr.Atrr.DecDamage = 0;
                else
                    mBatInfo.ManAtrr.Atrr.DecDamage = (ushort)(mBatInfo.ManAtrr.Atrr.DecDamage + value);
            }
            break;
        case EItemEffect.加狀態命中率:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.BuffHit += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.BuffHit)
                    mBatInfo.ManAtrr.Atrr.BuffHit = 0;
                else
                    mBatInfo.ManAtrr.Atrr.BuffHit = (ushort)(mBatInfo.ManAtrr.Atrr.BuffHit + value);
            }
            break;
        case EItemEffect.減狀態閃避率:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.BuffDodge += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.BuffDodge)
                    mBatInfo.ManAtrr.Atrr.BuffDodge = 0;
                else
                    mBatInfo.ManAtrr.Atrr.BuffDodge = (ushort)(mBatInfo.ManAtrr.Atrr.BuffDodge + value);
            }
            break;
        case EItemEffect.破防值:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.BreakValue += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.BreakValue)
                    mBatInfo.ManAtrr.Atrr.BreakValue = 0;
                else
                    mBatInfo.ManAtrr.Atrr.BreakValue = (ushort)(mBatInfo.ManAtrr.Atrr.BreakValue + value);
            }
            break;
        case EItemEffect.減破防:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.BreakAdd += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.BreakAdd)
                    mBatInfo.ManAtrr.Atrr.BreakAdd = 0;
                else
                    mBatInfo.ManAtrr.Atrr.BreakAdd = (ushort)(mBatInfo.ManAtrr.Atrr.BreakAdd + value);
            }
            break;
        case EItemEffect.加護甲:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.ArmorValue += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.ArmorValue)
                    mBatInfo.ManAtrr.Atrr.ArmorValue = 0;
                else
                    mBatInfo.ManAtrr.Atrr.ArmorValue = (ushort)(mBatInfo.ManAtrr.Atrr.ArmorValue + value);
            }
            break;
        case EItemEffect.減護甲:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.ArmorDec += (ushort)value;
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.ArmorDec)
                    mBatInfo.ManAtrr.Atrr.ArmorDec = 0;
                else
                    mBatInfo.ManAtrr.Atrr.ArmorDec = (ushort)(mBatInfo.ManAtrr.Atrr.ArmorDec + value);
            }
            break;
        case EItemEffect.加SP值:
            if (value > 0)
                mBatInfo.ManAtrr.Atrr.SpAdd += (ushort)(value);
            else {
                if (value * -1 > mBatInfo.ManAtrr.Atrr.SpAdd)
                    mBatInfo.ManAtrr.Atrr.SpAdd = 0;
                else
                    mBatInfo.ManAtrr.Atrr.SpAdd = (ushort)(mBatInfo.ManAtrr.Atrr.SpAdd + value);
            }
            break;
        case EItemEffect.攻擊百分比:
            // Percent cases turn value thousandths of the current base into a flat amount with
            // FloorToInt, then reuse the flat case and its clamp. Example: value 200 on Defense
            // 500 adds 100. Value -1 on Defense 500 gives -0.5, which floors to -1.
            SetAttr((byte)EItemEffect.攻擊, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Attack));
            break;
        case EItemEffect.魔攻百分比:
            SetAttr((byte)EItemEffect.魔攻, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.MagicAtk));
            break;
        case EItemEffect.治療百分比:
            SetAttr((byte)EItemEffect.治療, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Heal));
            break;
        case EItemEffect.防禦百分比:
            SetAttr((byte)EItemEffect.防禦, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Defense));
            break;
        case EItemEffect.速度百分比:
            SetAttr((byte)EItemEffect.速度, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Speed));
            break;
        case EItemEffect.命中百分比:
            SetAttr((byte)EItemEffect.命中, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Hit));
            break;
        case EItemEffect.閃避百分比:
            SetAttr((byte)EItemEffect.閃避, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Dodge));
            break;
        case EItemEffect.吸血百分比:
            SetAttr((byte)EItemEffect.吸血, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.AtkBack));
            break;
        case EItemEffect.護衛力百分比:
            SetAttr((byte)EItemEffect.護衛力, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Guard));
            break;
        case EItemEffect.護衛值百分比:
            SetAttr((byte)EItemEffect.護衛值, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.GuardValue));
            break;
        case EItemEffect.增傷百分比:
            SetAttr((byte)EItemEffect.增傷, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.IncDamage));
            break;
        case EItemEffect.減傷百分比:
            SetAttr((byte)EItemEffect.減傷, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.DecDamage));
            break;
        case EItemEffect.加狀態命中率百分比:
            SetAttr((byte)EItemEffect.加狀態命中率, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.BuffHit));
            break;
        case EItemEffect.減狀態閃避率百分比:
            SetAttr((byte)EItemEffect.減狀態閃避率, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.BuffDodge));
            break;
        case EItemEffect.破防值百分比:
            SetAttr((byte)EItemEffect.破防值, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.BreakValue));
            break;
        case EItemEffect.減破防百分比:
            SetAttr((byte)EItemEffect.減破防, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.BreakAdd));
            break;
        case EItemEffect.加護甲百分比:
            SetAttr((byte)EItemEffect.加護甲, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.ArmorValue));
            break;
        case EItemEffect.減護甲百分比:
            SetAttr((byte)EItemEffect.減護甲, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.ArmorDec));
            break;
        case EItemEffect.加SP值百分比:
            SetAttr((byte)EItemEffect.加SP值, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.SpAdd));
            break;
        case EItemEffect.全能力提升:
            // Applies the flat change to the same five base stats, one after another.
            SetAttr((byte)EItemEffect.攻擊, value);
            SetAttr((byte)EItemEffect.魔攻, value);
            SetAttr((byte)EItemEffect.治療, value);
            SetAttr((byte)EItemEffect.防禦, value);
            SetAttr((byte)EItemEffect.速度, value);
            break;
        case EItemEffect.全百分比能力提升:
            // Each of the five percent changes is a share of its own base stat.
            SetAttr((byte)EItemEffect.攻擊百分比, value);
            SetAttr((byte)EItemEffect.魔攻百分比, value);
            SetAttr((byte)EItemEffect.治療百分比, value);
            SetAttr((byte)EItemEffect.防禦百分比, value);
            SetAttr((byte)EItemEffect.速度百分比, value);
            break;
        }
    }

    /// <summary>
    /// 增加戰鬥中能力數值
    /// </summary>
    /// <param name="value"></param>
    public void SetAllAttr(int value) {
        // Each amount is a per-mille share of the base stat, read just before that stat changes.
        // Example: value 100 on Attack 2000 adds 200. This matches the 全百分比能力提升 case of SetAttr.
        SetAttr((byte)EItemEffect.攻擊, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Attack));
        SetAttr((byte)EItemEffect.魔攻, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.MagicAtk));
        SetAttr((byte)EItemEffect.治療, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Heal));
        SetAttr((byte)EItemEffect.防禦, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Defense));
        SetAttr((byte)EItemEffect.速度, Mathf.FloorToInt(0.001f * value * mBatInfo.ManAtrr.Atrr.Speed));
    }

    public void SetRelation() {
        // Reads mRelationAy.Length entries from the team array, so that array must have at least
        // nine entries.
        BattleManData[] manAy = MonoSingleton<BattleSys>.Inst.GetOneTeamManDataAy(CID);

        for (int i = 0; i < mRelationAy.Length; i++) {
            // A slot with ModelAppr 0, or the slot holding this combatant's own WID, gets 0.
            if (manAy[i].ModelAppr != 0 && manAy[i].WID != WID) {
                // NPCs take the teammate's own UniteRate. Other combatants get a pairwise value
                // from BattleCalculate.GetRelation using both battle infos.
                if (mBatInfo.IsNpc)
                    mRelationAy[i] = manAy[i].WarriorTemp.ManAtrr.Atrr.UniteRate;
                else
                    mRelationAy[i] = BattleCalculate.GetRelation(mBatInfo, manAy[i].WarriorTemp);
            }
            else
                mRelationAy[i] = 0;
        }
    }

    public void SetGuardMeRateAy() {
        // Same slot rules as SetRelation. Non-NPC entries copy mRelationAy, so SetRelation must
        // run first or stale values are copied.
        BattleManData[] manAy = MonoSingleton<BattleSys>.Inst.GetOneTeamManDataAy(CID);

        for (int i = 0; i < mGuardMeRateAy.Length; i++) {
            if (manAy[i].ModelAppr != 0 && manAy[i].WID != WID) {
                // NPC combatants get 0 in every slot.
                if (mBatInfo.IsNpc)
                    mGuardMeRateAy[i] = 0;
                else
                    mGuardMeRateAy[i] = mRelationAy[i];
            }
            else
                mGuardMeRateAy[i] = 0;
        }
    }

    public void SetDeath() {
        // Passes the role's GameObject, so the body must already have a Role when HP reaches 0.
        MonoSingleton<BattleActShow>.Inst.CheckDeathEvent(mBody.Role.gameObject, mBatInfo.DeathEvent, WID);
    }

    /// <summary>
    /// 設置狀態
    /// </summary>
    public bool SetBattleBuff(sBuffType newBuff, ushort lv, byte atkCID, byte atkWID, sTotalInfo total) {
        // Rejects group 0 and groups beyond the table with a warning, so BuffAy indexing below
        // stays in range.
        if (newBuff.Group == 0 || newBuff.Group >= BATTLE_BUFF_GROUP_NUM) {
            D.warn("非戰鬥狀態群組編號");
            return false;
        }
        // An empty slot, with buff ID 0, always accepts the new buff.
        if (BuffAy[newBuff.Group].Buff.ID == 0) {
            SetBuff(newBuff, lv, atkCID, atkWID, total);
            return true;
        }
        if (BuffAy[newBuff.Group].Buff.ID == newBuff.ID) {
            // Same buff ID: 1 reinstalls it with the new level, attacker and duration; 2 refuses
            // it. Any other handle value falls through to return false.
            switch (newBuff.SameHandle) {
            case 1:
                SetBuff(newBuff, lv, atkCID, atkWID, total);
                return true;
            case 2:
                return false;
            case 3:
                // Stacks the new duration onto the remaining one without calling SetSkillBuff
                // again, so the effect is not reapplied. Example: 2 left plus a new CD of 3 gives
                // 5.
                BuffAy[newBuff.Group].CD += newBuff.CD;
                return true;
            }
        }
        else {
            // Different buff in the same group: 1 replaces it, and 2 refuses. Any other value
            // falls through to return false.
            switch (newBuff.DiffHandle) {
            case 1:
                SetBuff(newBuff, lv, atkCID, atkWID, total);
                return true;
            case 2:
                return false;
            case 3:
                // Replaces only on strictly higher Priority; equal priority keeps the existing
                // buff.
                if (BuffAy[newBuff.Group].Buff.Priority < newBuff.Priority) {
                    SetBuff(newBuff, lv, atkCID, atkWID, total);
                    return true;
                }
                return false;
            case 4:
                // Replaces only if the new duration is longer than what remains. Example: 2 left
                // against a new CD of 3 replaces, while 3 against 3 keeps the old buff.
                if (BuffAy[newBuff.Group].CD < newBuff.CD) {
                    SetBuff(newBuff, lv, atkCID, atkWID, total);
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// 安置技能修正值狀態
    /// </summary>
    /// <param name="newBuff"></param>
    /// <param name="lv"></param>
    /// <param name="atkCID"></param>
    /// <param name="atkWID"></param>
    /// <param name="total"></param>
    void SetBuff(sBuffType newBuff, ushort lv, byte atkCID, byte atkWID, sTotalInfo total) {
        // Clearing first undoes the old buff's effect before the new one is applied, so effects in
        // one group never add up.
        ClearBuff(ref BuffAy[newBuff.Group]);
        BuffAy[newBuff.Group].Buff = newBuff;
        BuffAy[newBuff.Group].Lv = lv;
        BuffAy[newBuff.Group].AtkCID = atkCID;
        BuffAy[newBuff.Group].AtkWID = atkWID;
        BuffAy[newBuff.Group].Total = total;
        BuffAy[newBuff.Group].CD = newBuff.CD;

        // Applies the buff's effect to this combatant. ClearBuff later calls the same method with
        // true to undo it.
        BuffCalculate.SetSkillBuff(BuffAy[newBuff.Group], false, this);
    }

    /// <summary>
    /// 判斷負面數值
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool CheckBuffValue(EBattleBuffValue value) {
        // Any positive value counts as active; zero or negative counts as inactive. This class
        // only reads BuffValueAy and zeroes it in Clear, and SetSkillBuff receives this instance.
        if (BuffValueAy[(byte)value] > 0)
            return true;
        return false;
    }

    public int GetBuffValue(EBattleBuffValue value) {
        // Returns the raw value, which may be 0 or negative.
        return BuffValueAy[(byte)value];
    }

    /// <summary>
    /// 是否可以使用技能
    /// </summary>
    /// <returns></returns>
    public bool CanUseSkill() {
        // Blocked by Stop, Taunt or Mum. Chaos and Betray do not block this check, although they
        // do block CanUseMan.
        if (CheckBuffValue(EBattleBuffValue.Stop))
            return false;
        if (CheckBuffValue(EBattleBuffValue.Taunt))
            return false;
        if (CheckBuffValue(EBattleBuffValue.Mum))
            return false;
        return true;
    }

    /// <summary>
    /// 是否可以使用人物本身的技能
    /// </summary>
    /// <returns></returns>
    public bool CanUseMan() {
        // Blocked by Stop, Taunt, Chaos or Betray. Mum does not block it.
        if (CheckBuffValue(EBattleBuffValue.Stop))
            return false;
        if (CheckBuffValue(EBattleBuffValue.Taunt))
            return false;
        if (CheckBuffValue(EBattleBuffValue.Chaos))
            return false;
        if (CheckBuffValue(EBattleBuffValue.Betray))
            return false;
        return true;
    }

    public bool CanSelectSkill() {
        if (!IsAvailable) return false;
        // Team 1 can never select, whatever its state.
        if (CID == 1) return false;
        if (!CanUseMan()) return false;
        return true;
    }

    /// <summary>
    /// Skill清除Buff的方法
    /// </summary>
    /// <param name="group"></param>
    /// <param name="kind"></param>
    /// <param name="num"></param>
    public void ClearBuffs(ushort group, ushort kind, ushort num) {
        // Groups beyond the table are ignored.
        if (group >= BATTLE_BUFF_GROUP_NUM)return;

        //清指定ID
        if (group != 0) {
            // For a specific group: kind 1 clears only a non-bad buff, kind 2 only a bad one, and
            // any other kind clears whatever is there. ClearBuff does nothing on an empty slot.
            if (kind == 1) {
                //只清益
                if (BuffAy[group].Buff.IsBAD)return;
            }
            else if (kind == 2) {
                //只清負
                if (!BuffAy[group].Buff.IsBAD)return;
            }
            ClearBuff(ref BuffAy[group]);
        }
        else {
            // With group 0, candidates are all occupied slots matching kind, using the same 0/1/2
            // meaning as GetBuffGroupAy.
            List<byte> buffGroupAy = GetBuffGroupAy((byte)kind);
            // A num of 0 means "all": 21 is at least the largest possible list size.
            if (num == 0)num = BATTLE_BUFF_GROUP_NUM;
            //清數量比較大時清空
            if (num >= buffGroupAy.Count) {
                for (int i = 0; i < buffGroupAy.Count; i++) {
                    ClearBuff(ref BuffAy[buffGroupAy[i]]);
                }
            }
            else {
                // The byte cast is safe here because this branch runs only when num is below the
                // list count, which is at most 21.
                RandClearBuff(buffGroupAy, (byte)num);
            }
        }
    }

    /// <summary>
    /// 一次清除一隨機buff，num是清除數量
    /// </summary>
    public void RandClearBuff(List<byte> groupAy, byte num) {
        // Does nothing when num is 0 or larger than the remaining list. ClearBuffs calls it only
        // with num below the count.
        if (num == 0 || num > groupAy.Count)
            return;
        // The result of RD is used directly as a list index.
        int rand = Singleton<GPlayerData>.Inst.RD(groupAy.Count);
        ClearBuff(ref BuffAy[groupAy[rand]]);
        // Removes the chosen entry so the recursive call cannot pick it again. This changes the
        // caller's list.
        groupAy.RemoveAt(rand);
        num--;
        // Each call clears one buff and recurses with num one lower, ending at num 0.
        RandClearBuff(groupAy, num);
    }

    /// <summary>
    /// 清除控制狀態
    /// </summary>
    public void ClearControlBuff() {
        // Checks every slot, including empty ones, whose IsControl is then whatever the cleared
        // Buff holds. ClearBuff returns at once on ID 0.
        for (int i = 0; i < BuffAy.Length; i++) {
            if (BuffAy[i].Buff.IsControl)
                ClearBuff(ref BuffAy[i]);
        }
    }

    /// <summary>
    /// 取得正在使用中的狀態
    /// </summary>
    /// <param name="kind">0：全部，1：正面，2：負面</param>
    /// <returns></returns>
    public List<byte> GetBuffGroupAy(byte kind) {
        // Returns slot indices, which are also buff group numbers, of occupied slots. A new list
        // is built on each call, so callers may change it.
        List<byte> buffGroupAy = new List<byte>();
        for (byte i = 0; i < BuffAy.Length; i++) {
            if (BuffAy[i].Buff.ID == 0) continue;
            // Kind 1 keeps non-bad buffs, kind 2 keeps bad ones, and any other kind keeps all.
            if (kind == 1) {
                if (!BuffAy[i].Buff.IsBAD)
                    buffGroupAy.Add(i);
            }
            else if (kind == 2) {
                if (BuffAy[i].Buff.IsBAD)
                    buffGroupAy.Add(i);
            }
            else
                buffGroupAy.Add(i);
        }
        return buffGroupAy;
    }

    /// <summary>
    /// 清除狀態
    /// </summary>
    /// <param name="info">技能的狀態</param>
    public void ClearBuff(ref sBuffInfo info) {
        // An empty slot is left untouched, so clearing twice is harmless.
        if (info.Buff.ID == 0) return;

        // Undoes the buff's effect on this combatant while the slot still holds the buff's data.
        BuffCalculate.SetSkillBuff(info, true, this);

        // The lingering model effect is removed only when the body, role and model controller all
        // exist, so clearing works without a loaded model.
        if (info.Buff.IsKeepLight && Body != null && Body.Role != null && Body.ModelCtrl != null)
            Body.ModelCtrl.ClearModelEffect(info.Buff.LightID);

        info.Buff.Clear();
        // Attacker camp and position reset to byte.MaxValue, not 0.
        info.AtkCID = byte.MaxValue;
        info.AtkWID = byte.MaxValue;
        info.Total.Clear();
        info.CD = 0;
        info.Lv = 0;
    }

    /// <summary>
    /// 預先載入技能特效
    /// </summary>
    public void PreLoadSkillEffect() {
        // Looks up the idle skill's data and starts one preload coroutine per entry in its
        // SkillLights, using the Model particle kind.
        sSkillType skill = Singleton<GData>.Inst.GetSkillData(mBatInfo.BattleInfo.IdleSkill.ID);
        for (int i = 0; i < skill.SkillLights.Length; i++)
            CoroutineMgr.StartCoroutineEx(EffectSys.PreLoad(EShowParticle.Model, skill.SkillLights[i].ID));
    }

    /// <summary>
    /// 清除戰鬥人物資料
    /// </summary>
    public void Clear() {
        // Clearing every slot through ClearBuff undoes each buff's effect before the info is
        // replaced.
        for (int i = 0; i < BuffAy.Length; i++)
            ClearBuff(ref BuffAy[i]);

        // Zeroes all buff values after the undo step, so none are left over.
        for (int i = 0; i < BuffValueAy.Length; i++)
            BuffValueAy[i] = 0;

        mDataID = 0;
        IsOwn = false;
        // The info is reset with the parameterless constructor, unlike the field initializer,
        // which passes true.
        mBatInfo = new sBattleManInfo();
        mBody.Clear();
    }

    public void initialize() {
        // Resets info and body like Clear, but does not zero DataID, IsOwn or BuffValueAy.
        mBatInfo = new sBattleManInfo();
        mBody.Clear();
        // Replaces each slot with a fresh sBuffInfo without calling ClearBuff, so no buff effect
        // is undone here.
        for (int i = 0; i < BuffAy.Length; i++)
            BuffAy[i] = new sBuffInfo();
    }
}
