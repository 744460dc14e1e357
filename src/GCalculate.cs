/*
 * Computes a character's final base stats, battle attributes and battle point from saved character
 * data, game data tables and a caller-supplied sCountInfo. CountManTemp and CountWarSupManTemp run
 * the same ordered pipeline: each Count* step adds into a working sExManTemp (direct values) or
 * into an sAddTemp accumulator (flat and per-mille bonuses). CountTotalBaseValue then folds the
 * level growth, star rate and accumulated bonuses into the five base stats. CountManAddTemp turns
 * those base stats into battle attributes through class rates and caps, and CountBattlePoint
 * scores the result. The SetTempValue, SetAddTempValue and AddTempValue helpers route a numeric
 * kind code to the matching field, and SetExManTempValue narrows the working values back into
 * sManTemp.
 */
using System.Collections.Generic;

using UnityEngine;
using MyIails;
using eItemKind = ItemSys.eItemKind;

/// <summary>
/// Holds no state of its own; every member is static, and all data comes from the caller's
/// arguments and from lookups on Singleton&lt;GData&gt;.
/// </summary>
public class GCalculate
{
    #region Property Count
    /// <summary>
    /// 분대원 성장치 계산
    /// </summary>
    /// <param name="saveManTemp">저장 캐릭터</param>
    /// <param name="man">계산할 캐릭터</param>
    /// <param name="countInfo">계산 정보</param>
    public static sManTemp CountManTemp(sSaveMan saveManTemp, sManTemp man, sCountInfo countInfo)
    {
        // Working copy with wider fields used during the pass; the item array and ties-open data
        // are carried over from man so that later steps can read them.
        sExManTemp manTemp = new sExManTemp();
        sSaveMan saveMan = saveManTemp;

        manTemp.ItemAy = man.ItemAy;

        // The caller's BaseValue and BatAttr are replaced with fresh values before the pass; the
        // final numbers are written back into them by SetExManTempValue at the end.
        man.BaseValue = new sProperty();
        man.BatAttr = new sBattleAtrr();

        manTemp.TiesFirstOpen = man.TiesFirstOpen;

        // addTemp collects bonuses that are only applied later, in CountTotalBaseValue and
        // CountManAddTemp; equipSp collects the armor feature totals from CountEquipValue, which
        // CountManAddTemp reads.
        sAddTemp addTemp = new sAddTemp();
        sEquipSpValue equipSp = new sEquipSpValue();

        // 캐릭터 기본값
        CountAttrValue(saveMan, ref manTemp);

        // 클래스 보너스
        CountClassValue(saveMan, ref manTemp, ref addTemp, countInfo);

        // 스킬 (주패시브)
        CountSkillValue(saveMan, ref manTemp, ref addTemp);

        // 변신 스탯
        CountTransformation(saveMan, ref manTemp, ref addTemp);

        // 진화 보너스
        CountEvoValue(saveMan, ref manTemp);

        // 장비 (방어구만)
        CountEquipValue(saveMan, ref manTemp, ref addTemp, countInfo, ref equipSp);

        // 양성 보너스
        CountTrainValue(saveMan, ref manTemp);

        // 계급 보너스
        CountOffRankValue(saveMan, ref manTemp, ref addTemp);

        // 칭호 갯수만큼
        CountCollectionValue(ref addTemp, countInfo);

        // Formation bonuses apply only while the saved character is in the party state, because
        // they depend on the slot in countInfo.BattlePos.
        if (saveManTemp.State == (byte)eWarriorState.Party)
            CountFormationValue(saveMan, ref addTemp, countInfo);

        CountUnitsClass(ref addTemp);

        CountTiesValue(saveMan, man, ref addTemp);

        CountRuneValue(ref addTemp);
        CountStateValue(ref addTemp);
        CountCardValue(ref addTemp, countInfo);
        CountWarSupValue(ref addTemp, countInfo);

        // Must come after every step that adds to manTemp.BaseValue or addTemp, since it reads
        // both once to produce the final five base stats.
        CountTotalBaseValue(ref manTemp, addTemp, saveManTemp);

        // Runs after the base stats are final, because every derived battle attribute is computed
        // from manTemp.BaseValue.
        CountManAddTemp(saveMan, ref manTemp, addTemp, countInfo, equipSp);

        // Scores the finished values; the player flag raises the weight of the total skill level
        // term from 1 to 30.
        CountBattlePoint(ref manTemp, countInfo, GFunction.CheckIsPlayer(saveManTemp.ID));
        // BattlePoint is copied on its own line because SetExManTempValue only transfers BaseValue
        // and BatAttr.
        SetExManTempValue(ref man, manTemp);
        man.BattlePoint = manTemp.BattlePoint;
        return man;
    }

    /// <summary>
    /// 분대원 성장치 계산
    /// </summary>
    /// <param name="saveManTemp">저장 캐릭터</param>
    /// <param name="man">계산할 캐릭터</param>
    /// <param name="countInfo">계산 정보</param>
    public static void CountWarSupManTemp(sSaveMan saveManTemp, ref sManTemp man, sCountInfo countInfo)
    {
        // Runs the CountManTemp pipeline without transformation, evolution, formation, rune, state
        // and war-support steps, and writes the result back through the ref parameter instead of
        // returning it.
        sExManTemp manTemp = new sExManTemp();
        sSaveMan saveMan = saveManTemp;

        manTemp.ItemAy = man.ItemAy;

        man.BaseValue = new sProperty();
        man.BatAttr = new sBattleAtrr();

        manTemp.TiesFirstOpen = man.TiesFirstOpen;

        // The same accumulator roles as in CountManTemp: addTemp holds deferred bonuses and
        // equipSp the armor feature totals.
        sAddTemp addTemp = new sAddTemp();
        sEquipSpValue equipSp = new sEquipSpValue();

        // 캐릭터 기본값
        CountAttrValue(saveMan, ref manTemp);

        // 클래스 보너스
        CountClassValue(saveMan, ref manTemp, ref addTemp, countInfo);

        // 스킬 (주패시브)
        CountSkillValue(saveMan, ref manTemp, ref addTemp);

        // 장비 (방어구만)
        CountEquipValue(saveMan, ref manTemp, ref addTemp, countInfo, ref equipSp);

        // 양성 보너스
        CountTrainValue(saveMan, ref manTemp);

        // 계급 보너스
        CountOffRankValue(saveMan, ref manTemp, ref addTemp);

        // 칭호 갯수만큼
        CountCollectionValue(ref addTemp, countInfo);

        CountUnitsClass(ref addTemp);

        // man is passed by value here; only its Ties flags are read.
        CountTiesValue(saveMan, man, ref addTemp);

        CountCardValue(ref addTemp, countInfo);

        // Must run after all accumulating steps above, since it reads BaseValue and addTemp once.
        CountTotalBaseValue(ref manTemp, addTemp, saveManTemp);

        CountManAddTemp(saveMan, ref manTemp, addTemp, countInfo, equipSp);

        // Battle point is computed last from the finished working values.
        CountBattlePoint(ref manTemp, countInfo, GFunction.CheckIsPlayer(saveManTemp.ID));

        SetExManTempValue(ref man, manTemp);
        man.BattlePoint = manTemp.BattlePoint;
    }
    #endregion Property Count

    #region Each Part Count
    /// <summary>
    /// 기본 속성 계산
    /// </summary>
    /// <param name="saveMan"></param>
    /// <param name="manTemp"></param>
    public static void CountAttrValue(sSaveMan saveMan, ref sExManTemp manTemp)
    {
        // Adds the growth-kind attribute record to the battle attributes only, not the base stats;
        // because it runs first, every later step adds on top of these values.
        sSaveMan man = saveMan;
        // 예외 처리
        if (man.ID == 0)
            return;
        // The warrior record supplies GrowKind, which selects the attribute row; a row whose ID is
        // 0 means nothing is added.
        sWarriorType warTy = Singleton<GData>.Inst.GetWarriorData(man.ID);
        sAttrValue attr = Singleton<GData>.Inst.GetAttrValueData(warTy.GrowKind);
        if (attr.ID != 0)
        {
            manTemp.BatAttr.Attack += (int)attr.Attack;
            manTemp.BatAttr.MagicAtk += (int)attr.MagicAtk;
            manTemp.BatAttr.Heal += (ushort)attr.Heal;
            manTemp.BatAttr.Hp += (int)attr.Hp;
            manTemp.BatAttr.Defense += (int)attr.Defense;
            manTemp.BatAttr.Speed += (ushort)attr.Speed;
            manTemp.BatAttr.Hit += (ushort)attr.Hit;
            manTemp.BatAttr.Dodge += (ushort)attr.Dodge;
            manTemp.BatAttr.AtkBack += (byte)attr.AtkBack;
            manTemp.BatAttr.Guard += (byte)attr.Guard;
            manTemp.BatAttr.GuardValue += (ushort)attr.GuardValue;
            manTemp.BatAttr.IncDamage += (ushort)attr.IncDamage;
            manTemp.BatAttr.DecDamage += (ushort)attr.DecDamage;
            manTemp.BatAttr.BuffHit += (ushort)attr.BuffHit;
            manTemp.BatAttr.BuffDodge += (ushort)attr.BuffDodge;
            manTemp.BatAttr.BreakAdd += (ushort)attr.BreakAdd;
            manTemp.BatAttr.BreakValue += (ushort)attr.BreakValue;
            manTemp.BatAttr.ArmorValue += (ushort)attr.ArmorValue;
            manTemp.BatAttr.ArmorDec += (ushort)attr.ArmorDec;
            manTemp.BatAttr.SpAdd += (ushort)attr.SpAdd;
            manTemp.BatAttr.InitAction += (ushort)attr.InitAction;
        }
    }
    /// <summary>
    /// 기본 클래스 보너스 계산
    /// </summary>
    /// <param name="saveMan">저장 캐릭터</param>
    /// <param name="man">성장치</param>
    private static void CountClassValue(sSaveMan saveMan, ref sExManTemp manTemp, ref sAddTemp addTemp, sCountInfo info)
    {
        // JobSkill1 is added directly to the working values, and only its flat fields reach them
        // (AddManTempValue ignores the per-mille fields); JobSkill2 goes into the deferred
        // accumulator with every field kept.
        AddManTempValue(ref manTemp, info.JobSkill1);
        AddTempValue(ref addTemp, info.JobSkill2);
    }
    /// <summary>
    /// 스킬 성장치 계산
    /// </summary>
    /// <param name="saveMan"></param>
    /// <param name="manTemp"></param>
    /// <param name="addTemp"></param>
    private static void CountSkillValue(sSaveMan saveMan, ref sExManTemp manTemp, ref sAddTemp addTemp)
    {
        // An empty character (ID 0) or a null skill array contributes nothing.
        if (saveMan.ID == 0)
            return;
        if (saveMan.SkillAy == null)
            return;
        // The index i is also the skill slot number passed to CheckOffOpenSkill, so slots that the
        // rank has not opened are skipped.
        for (byte i = 0; i < saveMan.SkillAy.Length; i++)
        {
            // The skill record is fetched before the slot and passive checks; only passive skills
            // that pass both contribute.
            sSkillType skill = Singleton<GData>.Inst.GetSkillData(saveMan.SkillAy[i].Id);

            if (!Singleton<WarriorSys>.Inst.CheckOffOpenSkill(i, saveMan.Rank))
                continue; /*오피서 스킬은 장성에서만*/
            // 주패시브 아니면 제낌
            if (skill.UseType != (byte)eUseType.Passive)
                continue;

            sShareEffect sEffect = Singleton<GData>.Inst.GetSkillEffectData(skill.EffectID);
            // Each effect column with ID 13 adds and ID 14 subtracts Column3 + Column4 × (level −
            // 1) to the kind in Column2. For example, Column3 10, Column4 2, level 5 gives 18 (or
            // −18 for ID 14). Kinds below 29 go straight into manTemp; higher kinds go into
            // addTemp.
            for (int j = 0; j < sEffect.Column.Length; j++)
            {
                if (sEffect.Column[j].ID == 13)
                {
                    // Level 1 yields only Column3, because the per-level term is multiplied by
                    // zero.
                    if (sEffect.Column[j].Column2 < 29)
                        SetTempValue((byte)sEffect.Column[j].Column2, (sEffect.Column[j].Column3 + (sEffect.Column[j].Column4 * (saveMan.SkillAy[i].Lv - 1))), ref manTemp);
                    else
                        SetAddTempValue((byte)sEffect.Column[j].Column2, (sEffect.Column[j].Column3 + (sEffect.Column[j].Column4 * (saveMan.SkillAy[i].Lv - 1))), ref addTemp);
                }
                // 패시브 감소 효과
                else if (sEffect.Column[j].ID == 14)
                {
                    if (sEffect.Column[j].Column2 < 29)
                        SetTempValue((byte)sEffect.Column[j].Column2, -(sEffect.Column[j].Column3 + (sEffect.Column[j].Column4 * (saveMan.SkillAy[i].Lv - 1))), ref manTemp);
                    else
                        SetAddTempValue((byte)sEffect.Column[j].Column2, -(sEffect.Column[j].Column3 + (sEffect.Column[j].Column4 * (saveMan.SkillAy[i].Lv - 1))), ref addTemp);
                }
            }
        }
    }

    /// <summary>
    /// 변신 성장치 계산 (현재 없음)
    /// </summary>
    /// <param name="saveMan"></param>
    /// <param name="manTemp"></param>
    /// <param name="addTemp"></param>
    private static void CountTransformation(sSaveMan saveMan, ref sExManTemp manTemp, ref sAddTemp addTemp)
    {
    }

    /// <summary>
    /// 진화 성장치 계산 (현재 없음)
    /// </summary>
    /// <param name="saveMan"></param>
    /// <param name="manTemp"></param>
    private static void CountEvoValue(sSaveMan saveMan, ref sExManTemp manTemp)
    {
    }
    /// <summary>
    /// 장비 성장치 계산 
    /// 1.무기 스킬
    /// 2.무기 방어구 성장치
    /// 3.무기 방어구 추가
    /// 4.무기 방어구 유니트 특성 값
    /// 5.무기 방어구 유니트 색상
    /// </summary>
    /// <param name="saveMan">저장 캐릭터</param>
    /// <param name="man">성장치</param>
    /// <param name="eItemTempAy">장비 계산치</param>
    private static void CountEquipValue(sSaveMan saveMan, ref sExManTemp manTemp, ref sAddTemp addTemp, sCountInfo countInfo, ref sEquipSpValue equipSp)
    {
        // Tracks how many equipped pieces belong to each set ID, so that set bonuses can be
        // applied after all slots are read.
        List<sEquipSetTemp> setCheckList = new List<sEquipSetTemp>();
        // 예외 처리
        if (countInfo.EquipAy == null || manTemp.ItemAy == null || countInfo.EquipAy == null)
            return;

        // Each slot index is also the equip position compared against eEquipPos below, so the
        // order of the equipment array decides which rules a piece gets.
        for (int i = 0; i < manTemp.ItemAy.Length; i++)
        {
            // Empty slots and items missing from the item table are skipped.
            if (countInfo.EquipAy[i].ID == 0)
                continue;
            // 아이템 아이디에 맞는 장비 정보를 찾음
            sItemType item = Singleton<GData>.Inst.GetItemType(countInfo.EquipAy[i].ID);

            if (item.ID == 0)
                continue;

            // 세트 아이템인지 확인
            bool flag = false;
            sEquipSetTemp setTemp = new sEquipSetTemp();
            // The first piece of a set adds an entry with count 1; later pieces of the same set
            // raise that entry's count. The entry is read, changed and stored back so that the
            // list holds the new count.
            if (item.SetOfEquip != 0)
            {
                flag = false;
                for (int j = 0; j < setCheckList.Count; j++)
                {
                    if (setCheckList[j].ID == item.SetOfEquip)
                    {
                        flag = true;
                        setTemp = setCheckList[j];
                        setTemp.Count++;
                        setCheckList[j] = setTemp;
                        break;
                    }
                }
                if (!flag)
                {
                    setTemp = new sEquipSetTemp();
                    setTemp.ID = item.SetOfEquip;
                    setTemp.Count = 1;
                    setCheckList.Add(setTemp);
                }
            }

            // GetGrowUpLevel turns a raw value into its grown value from the growth level, color
            // level and rank of the piece; every equipment value below passes through it except
            // the effect entries.
            int val = 0;

            sGrowItem itemGrow = Singleton<GData>.Inst.GetGrowItem(countInfo.EquipAy[i].GrowLv);

            // 병기 제외
            if (i != (int)eEquipPos.Weapon && i != (int)eEquipPos.Ornament && i != (int)eEquipPos.Medal)
            {
                // 기본값 계산
                val = countInfo.EquipAy[i].AttrAy[0];
                val = GFunction.GetGrowUpLevel(val, countInfo.EquipAy[i].GrowLv,
                                item.ColorLv, countInfo.EquipAy[i].Rank);
                // The kind of each base attribute comes from the item record, while its raw amount
                // comes from the saved piece's AttrAy, so two copies of an item can differ in
                // value.
                SetTempValue(item.BaseValueAy[0].Kind, Mathf.FloorToInt(val), ref manTemp);

                val = countInfo.EquipAy[i].AttrAy[1];
                val = GFunction.GetGrowUpLevel(val, countInfo.EquipAy[i].GrowLv,
                                item.ColorLv, countInfo.EquipAy[i].Rank);
                SetTempValue(item.BaseValueAy[1].Kind, Mathf.FloorToInt(val), ref manTemp);
                // 스플릿
                if (i == (int)eEquipPos.Armor)
                {
                    // 취약
                    val = item.Feature.Value;
                    if (countInfo.EquipAy[i].GrowLv > 0)
                    {
                        val = GFunction.GetGrowUpLevel(val, countInfo.EquipAy[i].GrowLv, item.ColorLv, countInfo.EquipAy[i].Rank);
                    }
                    equipSp.ABreak += (ushort)Mathf.FloorToInt(val);
                }
                else
                {
                    // 약점
                    val = item.Feature.Value;
                    if (countInfo.EquipAy[i].GrowLv > 0)
                    {
                        val = GFunction.GetGrowUpLevel(val, countInfo.EquipAy[i].GrowLv, item.ColorLv, countInfo.EquipAy[i].Rank);
                    }
                    equipSp.APoint += (ushort)Mathf.FloorToInt(val);
                }
            }

            // Added attributes from the item record are always grown and go to the deferred
            // accumulator, including for weapon, ornament and medal.
            for (int j = 0; j < item.AddAttrAy.Length; j++)
            {
                val = item.AddAttrAy[j].Value;
                val = GFunction.GetGrowUpLevel(val, countInfo.EquipAy[i].GrowLv, item.ColorLv, countInfo.EquipAy[i].Rank);
                SetAddTempValue(item.AddAttrAy[j].Kind, Mathf.FloorToInt(val), ref addTemp);
            }

            // 추가 된 것
            for (int j = 0; j < countInfo.EquipAy[i].EffectAy.Length; j++)
            {
                SetAddTempValue(countInfo.EquipAy[i].EffectAy[j].Kind, countInfo.EquipAy[i].EffectAy[j].Value, ref addTemp);
            }

        }
        // 세트 아이템에 대한 계산


        sEquipmentSet setEquip = new sEquipmentSet();
        int count = 0;
        // A set gives bonuses only with at least two pieces, and applies its first count − 1
        // tiers. For example, three pieces apply tiers 0 and 1, and each tier adds two kind/value
        // pairs.
        for (int i = 0; i < setCheckList.Count; i++)
        {
            if (setCheckList[i].ID == 0)
                continue;
            if (setCheckList[i].Count >= 2)
            {
                // setEquip is filled by reference; an ID of 0 after the lookup means the set was
                // not found, and it is skipped.
                Singleton<GData>.Inst.GetEquipmentSet(setCheckList[i].ID, ref setEquip);

                if (setEquip.ID == 0)
                    continue;
                count = setCheckList[i].Count - 1;
                for (int j = 0; j < count; j++)
                {
                    SetAddTempValue(setEquip.EquipSetValueAy[j].Kind01, setEquip.EquipSetValueAy[j].Value01, ref addTemp);
                    SetAddTempValue(setEquip.EquipSetValueAy[j].Kind02, setEquip.EquipSetValueAy[j].Value02, ref addTemp);
                }
            }
        }
    }
    /// <summary>
    /// 양성소 능력치 계산
    /// 1.양성치 성장치
    /// </summary>
    /// <param name="saveMan">저장 캐릭터</param>
    /// <param name="man">성장치</param>
    private static void CountTrainValue(sSaveMan saveMan, ref sExManTemp manTemp)
    {
        // 양성치
        SetTempValue((byte)eValueKind.STR, saveMan.TransProp.STR, ref manTemp);
        SetTempValue((byte)eValueKind.INT, saveMan.TransProp.INT, ref manTemp);
        SetTempValue((byte)eValueKind.POL, saveMan.TransProp.POL, ref manTemp);
        SetTempValue((byte)eValueKind.LED, saveMan.TransProp.LED, ref manTemp);
        SetTempValue((byte)eValueKind.SEP, saveMan.TransProp.SEP, ref manTemp);
    }
    /// <summary>
    /// 계급 계산
    /// 1.기본공식
    /// 계급 * 성장치 / 100
    /// 계급 * 성장치 증가
    /// </summary>
    /// <param name="saveMan">저장 캐릭터</param>
    /// <param name="man">성장치</param>
    private static void CountOffRankValue(sSaveMan saveMan, ref sExManTemp manTemp, ref sAddTemp addTemp)
    {
        // The first rank row depends on two flags, whether CheckIsPlayer holds for the ID and
        // whether JobKind is not Military, giving four start rows: 101, 128, 2 or 29.
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(saveMan.ID);
        bool isSoldier = GFunction.CheckIsPlayer(saveMan.ID);
        bool isCounsel = war.JobKind != (byte)eClassKind.Military;
        byte offRank = 0;
        int dirRankloop = 0;
        // 부사관
        if (isSoldier)
        {
            if (isCounsel)
                offRank = 101;
            else
                offRank = 128;
        }
        // 성향관
        else
        {
            if (isCounsel)
                offRank = 2;
            else
                offRank = 29;
        }
        // At most 28 rank rows are read, from offRank to offRank + 27, and the loop also stops at
        // the saved Officer rank. For example, start 128 with Officer 130 applies rows 128, 129
        // and 130; an Officer below the start row applies none.
        dirRankloop = offRank + 27;

        for (byte i = offRank; i <= saveMan.Officer; i++)
        {
            // 병과 장성까지만 계급표 루프 + 앞의 for문 조건을 둘중 작은거로 해줌
            if ((i > saveMan.Officer) || i > dirRankloop)
                return;
            // Every row up to the current rank is applied, so rank bonuses build up over all lower
            // ranks; rows with ID 0 are skipped.
            sRankType rank = Singleton<GData>.Inst.GetRankData(i);

            if (rank.ID == 0)
                continue;

            for (int j = 0; j < rank.Prop.Length; j++)
            {
                // As with skill effects, kinds below 29 go directly into manTemp and the rest into
                // addTemp.
                if (rank.Prop[j].Kind < 29)
                    SetTempValue(rank.Prop[j].Kind, rank.Prop[j].Value, ref manTemp);
                else
                    SetAddTempValue(rank.Prop[j].Kind, rank.Prop[j].Value, ref addTemp);
            }
        }
    }
    /// <summary>
    /// Adds the precomputed title bonus from countInfo to the deferred accumulator.
    /// </summary>
    private static void CountCollectionValue(ref sAddTemp addTemp, sCountInfo countInfo)
    {
        AddTempValue(ref addTemp, countInfo.Appellation);
    }
    /// <summary>
    /// Decides whether a formation effect target kind covers a character. Positions 0 to 8 form
    /// three rows of three: 0–2 front, 3–5 middle, 6–8 back. Kinds past Outermost compare the
    /// warrior's nation, job kind or job against the offset from an enum base.
    /// </summary>
    public static bool CheckIsFormationTarget(byte kind, sWarriorType war, byte pos)
    {
        switch (kind)
        {
            case (byte)eFormationEffectTarget.Army:
                return true;
            case (byte)eFormationEffectTarget.Front:
                // Flank covers the first two rows, Rear the last two, and Outermost the first and
                // last rows.
                return pos == 0 || pos == 1 || pos == 2;
            case (byte)eFormationEffectTarget.Common:
                return pos == 3 || pos == 4 || pos == 5;
            case (byte)eFormationEffectTarget.Back:
                return pos == 6 || pos == 7 || pos == 8;
            case (byte)eFormationEffectTarget.Flank:
                return pos == 0 || pos == 1 || pos == 2 || pos == 3 || pos == 4 || pos == 5;
            case (byte)eFormationEffectTarget.Rear:
                return pos == 3 || pos == 4 || pos == 5 || pos == 6 || pos == 7 || pos == 8;
            case (byte)eFormationEffectTarget.Outermost:
                return pos == 0 || pos == 1 || pos == 2 || pos == 6 || pos == 7 || pos == 8;
            default:
                // For a kind in the nation range, kind = Nation11 + k matches a warrior whose
                // Nation is k; the job kind and job ranges work the same way from Kind21 and
                // Class31. Any other kind matches no one.
                if (kind > (byte)eFormationEffectTarget.Outermost && kind <= (byte)eFormationEffectTarget.Nation21)
                    return war.Nation == kind - (byte)eFormationEffectTarget.Nation11; // eNation 11~21
                else if (kind > (byte)eFormationEffectTarget.Nation21 && kind <= (byte)eFormationEffectTarget.Kind31)
                    return war.JobKind == kind - (byte)eFormationEffectTarget.Kind21; // eClassKind 11~21
                else if (kind > (byte)eFormationEffectTarget.Kind31 && kind <= (byte)eFormationEffectTarget.Class41)
                    return war.Job == kind - (byte)eFormationEffectTarget.Class31; // eUnitClass 11 ~ 41
                else
                    return false;
        }
    }
    /// <summary>
    /// 진법 계산
    /// </summary>
    /// <param name="man">저장 캐릭터</param>
    /// <param name="addTemp">추가 성장치</param>
    private static void CountFormationValue(sSaveMan man, ref sAddTemp addTemp, sCountInfo countInfo)
    {
        // Leaves when no formation item is set, when the item is not a formation kind, or when its
        // formation record is missing; the item's SetOfEquip field holds the formation ID.
        if (countInfo.FormationUse.ID == 0)
            return;
        sItemType itemType = Singleton<GData>.Inst.GetItemType(countInfo.FormationUse.ID);
        if (itemType.ID == 0 || itemType.Kind != (byte)eItemKind.Formation)
            return;

        sFormationType addForm = Singleton<GData>.Inst.GetFormationData((byte)itemType.SetOfEquip);
        if (addForm.ID == 0)
            return;
        int val = 0;
        // The loop is inclusive, so AttrAy[0] = 2 reads effects 0, 1 and 2; the array must hold at
        // least AttrAy[0] + 1 entries.
        for (int index = 0; index <= countInfo.FormationUse.AttrAy[0]; index++)
        {
            // Only effects with Target 0 whose target kind covers this character at
            // countInfo.BattlePos apply; the warrior record is fetched again for each effect
            // checked.
            if (addForm.EffectAy[index].Target == 0 &&
            CheckIsFormationTarget(
                addForm.EffectAy[index].TargetKind,
                Singleton<GData>.Inst.GetWarriorData(man.ID),
                countInfo.BattlePos))
            {
                // The value grows with the formation's growth level, for example base 50, step 5,
                // level 4 gives 70. A nonzero IsInc applies it as −70.
                val = addForm.EffectAy[index].BaseValue + (addForm.EffectAy[index].UpValue * countInfo.FormationUse.GrowLv);

                if (addForm.EffectAy[index].IsInc == 0)
                {
                    SetAddTempValue(addForm.EffectAy[index].ValueKind, val, ref addTemp);
                }
                else
                {
                    SetAddTempValue(addForm.EffectAy[index].ValueKind, val * -1, ref addTemp);
                }
            }
        }
    }
    private static void CountUnitsClass(ref sAddTemp addTemp)
    {
    }
    /// <summary>
    /// 관계에 의한 성장치 계산
    /// </summary>
    /// <param name="saveMan">저장 캐릭터</param>
    /// <param name="man">성장치</param>
    private static void CountTiesValue(sSaveMan saveMan, sManTemp man, ref sAddTemp addTemp)
    {
        // Ties come from the warrior data record, while which of them are open comes from the
        // man.Ties flags.
        sWarriorType saveMantype = Singleton<GData>.Inst.GetWarriorData(saveMan.ID);

        // 기본 특성 예외 처리
        if (saveMantype.Ties == null)
            return;

        for (int i = 0; i < saveMantype.Ties.Length; i++)
        {
            // A zero entry is an empty slot. Slot i is tested with flag i + 1, so the flags are
            // numbered from 1.
            if (saveMantype.Ties[i] == 0)
                continue;

            // 특성이 오픈되어 있는지 확인함
            if (GUtil.GetFlag(man.Ties, (i + 1)))
            {
                sTiesType ties = Singleton<GData>.Inst.GetTiesData(saveMantype.Ties[i]);

                if (ties.ID == 0)
                    continue;

                // Each open tie with a valid record adds two kind/value pairs to the deferred
                // accumulator.
                SetAddTempValue(ties.AddID1, ties.AddValue1, ref addTemp);

                SetAddTempValue(ties.AddID2, ties.AddValue2, ref addTemp);
            }
        }
    }
    /// <summary>
    /// 내정 계산
    /// </summary>
    /// <param name="addTemp"></param>
    private static void CountRuneValue(ref sAddTemp addTemp)
    {
    }
    /// <summary>
    /// 상태에 의한 계산
    /// </summary>
    /// <param name="addTemp"></param>
    private static void CountStateValue(ref sAddTemp addTemp)
    {
    }
    /// <summary>
    /// 카드 계산
    /// </summary>
    /// <param name="addTemp">추가 성장치</param>
    /// <param name="countInfo">계산 정보</param>
    private static void CountCardValue(ref sAddTemp addTemp, sCountInfo countInfo)
    {
        // Three precomputed card bonus blocks from countInfo are merged into the accumulator.
        AddTempValue(ref addTemp, countInfo.CardPointValue);
        AddTempValue(ref addTemp, countInfo.CardLvValue);
        AddTempValue(ref addTemp, countInfo.CardEquipValue);
    }
    /// <summary>
    /// 진영 성장치 계산
    /// </summary>
    /// <param name="addTemp">추가 성장치</param>
    private static void CountWarSupValue(ref sAddTemp addTemp, sCountInfo countInfo)
    {
        // Adds the precomputed war-support block; only CountManTemp calls this step.
        AddTempValue(ref addTemp, countInfo.WarSupValue);
    }

    /// <summary>
    /// 총 성장치 계산
    /// </summary>
    /// <param name="manTemp"></param>
    /// <param name="addTemp"></param>
    /// <param name="man"></param>
    public static void CountTotalBaseValue(ref sManTemp manTemp, sAddTemp addTemp, sSaveMan man)
    {
        // Base stat = floor((BaseProp + floor(grow × Lv) + accumulated) × star × (1 + P × 0.001))
        // + flat, where grow = GrowProp × (0.5 + 0.5 × levelValue) × 0.1. This overload works on
        // sManTemp.
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(man.ID);
        // levelValue rises by 0.1 for every 10 levels and is 1.0 from level 100 on. Level 37 gives
        // floor(3.7) × 0.1 = 0.3, and levels 0–9 give 0, so the growth factor then starts at half.
        float levelValue = man.Level.Lv > 100 ? 1.0f : Mathf.FloorToInt(man.Level.Lv * 0.1f) * 0.1f;
        float grow1 = war.GrowProp.STR * (0.5f + 0.5f * levelValue) * 0.1f;
        float star = Singleton<GData>.Inst.GetStarData(man).Addition / 100f;
        // Example: GrowProp 20 at level 37 gives 20 × 0.65 × 0.1 = 1.3 per level, floor(48.1) =
        // 48. With BaseProp 50, accumulated 10, star rate 1.2 and PStr 100: floor(108 × 1.2 × 1.1)
        // = 142, plus a flat 5 gives 147.
        manTemp.BaseValue.STR = (ushort)(Mathf.FloorToInt((war.BaseProp.STR + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.STR)) * star
            * (1.0f + addTemp.PStr * 0.001f)
        ) + addTemp.Str);

        grow1 = war.GrowProp.INT * (0.5f + 0.5f * levelValue) * 0.1f;
        manTemp.BaseValue.INT = (ushort)(Mathf.FloorToInt((war.BaseProp.INT + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.INT)) * star
            * (1.0f + addTemp.PInt * 0.001f)
        ) + addTemp.Int);

        grow1 = war.GrowProp.LED * (0.5f + 0.5f * levelValue) * 0.1f;
        manTemp.BaseValue.LED = (ushort)(Mathf.FloorToInt((war.BaseProp.LED + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.LED)) * star
            * (1.0f + addTemp.PLead * 0.001f)
        ) + addTemp.Lead);

        grow1 = war.GrowProp.POL * (0.5f + 0.5f * levelValue) * 0.1f;
        manTemp.BaseValue.POL = (ushort)(Mathf.FloorToInt((war.BaseProp.POL + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.POL)) * star
            * (1.0f + addTemp.PPol * 0.001f)
        ) + addTemp.Pol);

        grow1 = war.GrowProp.SEP * (0.5f + 0.5f * levelValue) * 0.1f;
        manTemp.BaseValue.SEP = (ushort)(Mathf.FloorToInt((war.BaseProp.SEP + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.SEP)) * star
            * (1.0f + addTemp.PAgi * 0.001f)
        ) + addTemp.Agi);
    }
    /// <summary>
    /// 총 성장치 계산
    /// </summary>
    /// <param name="manTemp"></param>
    /// <param name="addTemp"></param>
    /// <param name="man"></param>
    public static void CountTotalBaseValue(ref sExManTemp manTemp, sAddTemp addTemp, sSaveMan man)
    {
        // Same formula as the overload above, for the working sExManTemp; CountManTemp and
        // CountWarSupManTemp call this one.
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(man.ID);
        float levelValue = man.Level.Lv > 100 ? 1.0f : Mathf.FloorToInt(man.Level.Lv * 0.1f) * 0.1f;
        float grow1 = war.GrowProp.STR * (0.5f + 0.5f * levelValue) * 0.1f;
        // The star rate is a percentage from the star table, so an Addition of 120 multiplies the
        // whole pre-bonus stat by 1.2.
        float star = Singleton<GData>.Inst.GetStarData(man).Addition / 100f;
        manTemp.BaseValue.STR = (ushort)(Mathf.FloorToInt((war.BaseProp.STR + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.STR)) * star
            * (1.0f + addTemp.PStr * 0.001f)
        ) + addTemp.Str);

        grow1 = war.GrowProp.INT * (0.5f + 0.5f * levelValue) * 0.1f;
        manTemp.BaseValue.INT = (ushort)(Mathf.FloorToInt((war.BaseProp.INT + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.INT)) * star
            * (1.0f + addTemp.PInt * 0.001f)
        ) + addTemp.Int);

        grow1 = war.GrowProp.LED * (0.5f + 0.5f * levelValue) * 0.1f;
        manTemp.BaseValue.LED = (ushort)(Mathf.FloorToInt((war.BaseProp.LED + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.LED)) * star
            * (1.0f + addTemp.PLead * 0.001f)
        ) + addTemp.Lead);

        grow1 = war.GrowProp.POL * (0.5f + 0.5f * levelValue) * 0.1f;
        manTemp.BaseValue.POL = (ushort)(Mathf.FloorToInt((war.BaseProp.POL + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.POL)) * star
            * (1.0f + addTemp.PPol * 0.001f)
        ) + addTemp.Pol);

        grow1 = war.GrowProp.SEP * (0.5f + 0.5f * levelValue) * 0.1f;
        manTemp.BaseValue.SEP = (ushort)(Mathf.FloorToInt((war.BaseProp.SEP + (Mathf.FloorToInt((grow1 * man.Level.Lv)) + manTemp.BaseValue.SEP)) * star
            * (1.0f + addTemp.PAgi * 0.001f)
        ) + addTemp.Agi);
    }
    /// <summary>
    /// 최종 계산 연산 함수
    /// </summary>
    /// <param name="saveMan">캐릭터 정보</param>
    /// <param name="manTemp">계산 과정 임시 성장치</param>
    /// <param name="addTemp">추가성장치</param>
    /// <param name="equipSp"></param>
    public static void CountManAddTemp(sSaveMan saveMan, ref sExManTemp manTemp, sAddTemp addTemp, sCountInfo countInfo, sEquipSpValue equipSp)
    {
        // Turns the final base stats into battle attributes: each attribute adds
        // class-rate-weighted base stats to the value built up so far, scales by per-mille
        // bonuses, adds flat bonuses, and is capped where noted.
        sSaveMan man = saveMan;
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(man.ID);
        sClassRate cls = Singleton<GData>.Inst.GetClassRateData(war.Job);
        sSaveItem str = new sSaveItem();
        // Without an equipment array the armor slot stays empty, so the item lookup uses ID 0 and
        // the speed multiplier below falls back to 1.
        if (countInfo.EquipAy != null)
            str = countInfo.EquipAy[(int)eEquipPos.Armor];

        sItemType item = Singleton<GData>.Inst.GetItemType(str.ID);

        // lv shrinks as level grows: level 10 gives 1/20 = 0.05. Speed, hit, dodge and skill gauge
        // gain scale by it.
        float lv = 1.0f / (man.Level.Lv + 10);
        float value = 0;
        float value2 = 0;
        float value3 = 0;
        float value4 = 0;
        // 공격력
        value = cls.Atk1;
        value2 = cls.Atk2;
        // Example: Attack 100, STR 200 at rate 50 and LED 100 at rate 20 gives 100 + 100 + 20 =
        // 220; PAtk 50 makes it 231, before the flat Atk and AllValue are added. PAllValue and
        // AllValue apply to attack, magic attack, heal, HP and defense.
        manTemp.BatAttr.Attack = Mathf.FloorToInt((manTemp.BatAttr.Attack + manTemp.BaseValue.STR * value * 0.01f + manTemp.BaseValue.LED * value2 * 0.01f)
            * (1.0f + (addTemp.PAtk + addTemp.PAllValue) * 0.001f) + addTemp.Atk + addTemp.AllValue);
        // 법술공격력
        value = cls.Matk1;
        value2 = cls.Matk2;
        manTemp.BatAttr.MagicAtk = Mathf.FloorToInt((manTemp.BatAttr.MagicAtk + manTemp.BaseValue.INT * value * 0.01f + manTemp.BaseValue.POL * value2 * 0.01f)
            * (1.0f + (addTemp.PMatk + addTemp.PAllValue) * 0.001f) + addTemp.Matk + addTemp.AllValue);
        // 치유력
        value = cls.Heal;
        value2 = 3.0f;
        // Heal weighs POL three times as much as INT before the class rate is applied.
        manTemp.BatAttr.Heal = (ushort)(Mathf.FloorToInt(manTemp.BatAttr.Heal + (manTemp.BaseValue.POL * value2 + manTemp.BaseValue.INT) * value * 0.01f * (1.0f + (addTemp.PHeal + addTemp.PAllValue) * 0.001f)
        ) + addTemp.Heal + addTemp.AllValue);
        // 체력
        value = cls.Hp1;
        value2 = cls.Hp2;
        value3 = 50.0f;
        // HP adds 50 per level to the LED term, and the class Hp2 rate scales both.
        manTemp.BatAttr.Hp = Mathf.FloorToInt((manTemp.BatAttr.Hp + ((manTemp.BaseValue.LED * value * 0.01f) + (man.Level.Lv * value3)) * value2 * 0.01f)
            * (1.0f + (addTemp.PHp + addTemp.PAllValue) * 0.001f) + addTemp.Hp + addTemp.AllValue);
        // 방어력
        value = cls.Def;
        manTemp.BatAttr.Defense = Mathf.FloorToInt((manTemp.BatAttr.Defense + (manTemp.BaseValue.LED * value * 0.01f))
            * (1.0f + (addTemp.PDef + addTemp.PAllValue) * 0.001f) + addTemp.Def + addTemp.AllValue);
        // 속도
        value = cls.Spd;
        value2 = 7.0f;
        // The armor's Speed value is per mille; an armor with 0 speed, or no armor, leaves the
        // multiplier at 1 instead of zeroing speed.
        value3 = item.Speed * 0.001f;
        if (value3 == 0)
            value3 = 1.0f;

        // The SEP-based gain is floored before the armor and per-mille multipliers are applied,
        // and floored again at the end.
        manTemp.BatAttr.Speed = (ushort)Mathf.FloorToInt(manTemp.BatAttr.Speed + Mathf.FloorToInt(manTemp.BaseValue.SEP * lv * value2 * value * 0.01f)
         * value3 * (1.0f + (addTemp.PSpd + addTemp.PAllValue) * 0.001f) + addTemp.Spd + addTemp.AllValue);
        // 명중
        value = manTemp.BaseValue.SEP * lv;
        value2 = cls.Hit;
        // Hit and dodge take only flat bonuses; their per-mille kinds are not stored by
        // SetAddTempValue.
        manTemp.BatAttr.Hit = (ushort)(Mathf.FloorToInt(manTemp.BatAttr.Hit + value * value2 * 0.01f) + addTemp.Hit);
        // 회피
        value = manTemp.BaseValue.SEP * lv;
        value2 = cls.Dodge;
        manTemp.BatAttr.Dodge = (ushort)(Mathf.FloorToInt(manTemp.BatAttr.Dodge + value * value2 * 0.01f) + addTemp.Dodge);
        // 반격
        value = 30;
        value2 = cls.AtkBack;
        // Counter gets a fixed 30 scaled by the class rate plus the flat bonus, capped at 50.
        manTemp.BatAttr.AtkBack = (byte)(Mathf.FloorToInt(manTemp.BatAttr.AtkBack + (value * value2 * 0.01f)) + addTemp.Counter);
        if (manTemp.BatAttr.AtkBack > 50)
        {
            manTemp.BatAttr.AtkBack = 50;
        }
        // 경계
        value = 10;
        value2 = cls.Guard;
        // Guard is (10 + class Guard) times (1 + Protect), so a Protect of 1 doubles it; the
        // result is capped at 70.
        manTemp.BatAttr.Guard = (byte)Mathf.FloorToInt(manTemp.BatAttr.Guard + (value + value2) * (1 + addTemp.Protect));
        if (manTemp.BatAttr.Guard > 70)
        {
            manTemp.BatAttr.Guard = 70;
        }
        // 경계력
        value = 300;
        value2 = cls.GuardValue / 100.0f;
        // Guard value is 300 scaled by the class rate as a percentage plus ProDef, capped at 500.
        manTemp.BatAttr.GuardValue = (ushort)Mathf.FloorToInt(manTemp.BatAttr.GuardValue + (value * value2) + addTemp.ProDef);
        if (manTemp.BatAttr.GuardValue > 500)
        {
            manTemp.BatAttr.GuardValue = 500;
        }
        //피해증가
        manTemp.BatAttr.IncDamage = (ushort)(manTemp.BatAttr.IncDamage + addTemp.IncDmg);
        //피해감소
        manTemp.BatAttr.DecDamage = (ushort)(manTemp.BatAttr.DecDamage + addTemp.DecDmg);
        //효과 적중
        value = cls.BuffHit;
        manTemp.BatAttr.BuffHit = (ushort)Mathf.FloorToInt(manTemp.BatAttr.BuffHit + (value) + addTemp.Accuracy);
        //효과 저항
        value = cls.BuffDodge;
        manTemp.BatAttr.BuffDodge = (ushort)Mathf.FloorToInt(manTemp.BatAttr.BuffDodge + (value) + addTemp.Res);

        // 방어력 파괴
        value = equipSp.ABreak;
        value4 = addTemp.PArmorBreak;
        if (value > 2000)
            value = 2000;
        if (value4 > 4000)
            value4 = 4000;
        manTemp.BatAttr.BreakValue = (ushort)(Mathf.FloorToInt((manTemp.BatAttr.BreakValue + value) * (1.0f + (value4) / 1000.0f)));
        if (manTemp.BatAttr.BreakValue == 0)
            manTemp.BatAttr.BreakValue = 1;

        // 방깍
        value = 0.05f;
        value2 = cls.BreakAdd;
        // Break add grows with 5% of the break value, raised by the class rate: break 1000 with
        // rate 20 gives 50 × 1.2 = 60. This part is capped at 3000 and the flat ABIncDmg at 7000
        // before they are summed.
        value3 = manTemp.BatAttr.BreakAdd + (manTemp.BatAttr.BreakValue * value) * (1.0f + (value2 * 0.01f));
        if (value3 > 3000)
            value3 = 3000;
        if (addTemp.ABIncDmg > 7000)
            addTemp.ABIncDmg = 7000;
        manTemp.BatAttr.BreakAdd = (ushort)(Mathf.FloorToInt(value3) + addTemp.ABIncDmg);
        // 방어포인트
        value = equipSp.APoint;
        if (value > 2000)
            value = 2000;
        if (addTemp.ArmorPoint > 4000)
            addTemp.ArmorPoint = 4000;
        manTemp.BatAttr.ArmorValue = (ushort)Mathf.FloorToInt((manTemp.BatAttr.ArmorValue + value)
             * (1.0f + addTemp.PArmorPoint * 0.001f));
        // 방무
        value = 0.0125f;
        value2 = cls.ArmorDec;
        // Armor decrease grows with 1.25% of the armor value: 800 points with class rate 0 gives
        // 10. This part is capped at 350 and the flat APDecDmg at 300.
        value3 = manTemp.BatAttr.ArmorDec + (manTemp.BatAttr.ArmorValue * value) * (1.0f + (value2 * 0.01f));
        if (value3 > 350)
            value3 = 350;
        if (addTemp.APDecDmg > 300)
            addTemp.APDecDmg = 300;
        manTemp.BatAttr.ArmorDec = (ushort)(Mathf.FloorToInt(value3) + addTemp.APDecDmg);

        // 스킬게이지 소모 보정
        value = cls.SpAdd;
        value2 = 10;
        // Skill gauge gain is class rate × 0.05 × POL × lv, for example 100 × 0.05 × 200 × 0.05 =
        // 50, raised by MPRec as a percentage. The later × 10 × 0.1 keeps the value the same apart
        // from float rounding.
        value3 = ((value * 0.05f) * manTemp.BaseValue.POL * lv);

        manTemp.BatAttr.SpAdd = (ushort)(Mathf.FloorToInt(Mathf.FloorToInt(manTemp.BatAttr.SpAdd + value3 * (1.0f + addTemp.MPRec * 0.01f)) * value2 * 0.1f));

        // 초기 행동력
        manTemp.BatAttr.InitAction = (ushort)(manTemp.BatAttr.InitAction + addTemp.StartAP);
        // Initial action is the built-up value plus StartAP, capped at 10000.
        if (manTemp.BatAttr.InitAction > 10000)
            manTemp.BatAttr.InitAction = 10000;

        //이동 속도
        manTemp.RunSpd = manTemp.RunSpd + addTemp.RunSpd;
    }

    /// <summary>
    /// Battle point sums weighted groups of base stats and battle attributes, keeps a tenth of the
    /// sum (floored), then adds the total skill level times 30 for players or 1 otherwise. This
    /// overload scores the working sExManTemp.
    /// </summary>
    public static void CountBattlePoint(ref sExManTemp manTemp, sCountInfo countInfo, bool isPlayer = false)
    {
        sExProperty baseV = manTemp.BaseValue;
        sExAtrr atrr = manTemp.BatAttr;

        uint point = 0;

        manTemp.BattlePoint = 0;

        // 기본 스탯 (기본 1배)
        point = (uint)((100 + (baseV.STR + baseV.INT + baseV.LED + baseV.POL + baseV.SEP) * 3));
        manTemp.BattlePoint += point;

        // 자원소모 (1.8배)
        point = (uint)((((atrr.Attack + atrr.MagicAtk) * 2) + atrr.Heal + Mathf.FloorToInt(atrr.Hp * 1.8f)));
        manTemp.BattlePoint += point;

        // 특성 (1.3배)
        point = (uint)((Mathf.FloorToInt((atrr.Defense * 1.5f)) + (atrr.Speed * 2) + Mathf.FloorToInt((atrr.Hit + atrr.Dodge) * 1.3f)));
        manTemp.BattlePoint += point;

        // 버프 (1.2배)
        point = (uint)((Mathf.FloorToInt((atrr.AtkBack + atrr.Guard + atrr.BuffHit + atrr.BuffDodge) * 1.2f)));
        manTemp.BattlePoint += point;

        // 피해 (2.5배)
        point = (uint)(atrr.GuardValue * 1 + Mathf.FloorToInt((atrr.IncDamage + atrr.DecDamage) * 2.5f));
        manTemp.BattlePoint += point;

        // 방관 (1.5배)
        point = (uint)((Mathf.FloorToInt((atrr.BreakValue + atrr.ArmorValue) * 1.5f)));
        manTemp.BattlePoint += point;

        // 방깍 (1.3배)
        point = (uint)((Mathf.FloorToInt((atrr.BreakAdd + atrr.ArmorDec) * 1.3f)));
        manTemp.BattlePoint += point;

        // 행동 (1.1배)
        point = (uint)((Mathf.FloorToInt(atrr.SpAdd * 1.1f) + Mathf.FloorToInt(atrr.InitAction * 1.4f)));
        manTemp.BattlePoint += point;

        byte psv = 0;
        if (isPlayer)
            psv = 30;
        else psv = 1;

        // 총 보정치 0.1배                   스킬 레벨 * 패시브 레벨 * 보정치
        manTemp.BattlePoint = (uint)(Mathf.FloorToInt(manTemp.BattlePoint * 0.1f) + (countInfo.TotalSkillLv * psv));

    }
    /// <summary>
    /// Same scoring as the overload above, for sManTemp values after narrowing.
    /// </summary>
    public static void CountBattlePoint(ref sManTemp manTemp, sCountInfo countInfo, bool isPlayer = false)
    {
        sProperty baseV = manTemp.BaseValue;
        sBattleAtrr atrr = manTemp.BatAttr;

        uint point = 0;

        manTemp.BattlePoint = 0;

        // 기본 스탯 (기본 1배)
        point = (uint)((100 + (baseV.STR + baseV.INT + baseV.LED + baseV.POL + baseV.SEP) * 3));
        manTemp.BattlePoint += point;

        // 자원소모 (1.8배)
        point = (uint)(((atrr.Attack + atrr.MagicAtk) * 2) + atrr.Heal + Mathf.FloorToInt(atrr.Hp * 1.8f));
        manTemp.BattlePoint += point;

        // 특성 (1.3배)
        point = (uint)(Mathf.FloorToInt(atrr.Defense * 1.5f) + (atrr.Speed * 2) + Mathf.FloorToInt((atrr.Hit + atrr.Dodge) * 1.3f));
        manTemp.BattlePoint += point;

        // 버프 (1.2배)
        point = (uint)(Mathf.FloorToInt((atrr.AtkBack + atrr.Guard + atrr.BuffHit + atrr.BuffDodge) * 1.2f));
        manTemp.BattlePoint += point;

        // 피해 (2.5배)
        point = (uint)(atrr.GuardValue * 1 + Mathf.FloorToInt((atrr.IncDamage + atrr.DecDamage) * 2.5f));
        manTemp.BattlePoint += point;

        // 방관 (1.5배)
        point = (uint)(Mathf.FloorToInt((atrr.BreakValue + atrr.ArmorValue) * 1.5f));
        manTemp.BattlePoint += point;

        // 방깍 (1.3배)
        point = (uint)(Mathf.FloorToInt((atrr.BreakAdd + atrr.ArmorDec) * 1.3f));
        manTemp.BattlePoint += point;

        // 행동 (1.1배)
        point = (uint)((Mathf.FloorToInt(atrr.SpAdd * 1.1f) + Mathf.FloorToInt(atrr.InitAction * 1.4f)));
        manTemp.BattlePoint += point;

        byte psv = 0;
        if (isPlayer)
            psv = 30;
        else psv = 1;

        // 총 보정치 0.1배                   스킬 레벨 * 패시브 레벨 * 보정치
        manTemp.BattlePoint = (uint)(Mathf.FloorToInt(manTemp.BattlePoint * 0.1f) + (countInfo.TotalSkillLv * psv));
    }
    #endregion

    #region Temp Value
    /// <summary>
    /// sManTemp에 추가 외부값 set
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="avalue"></param>
    /// <param name="temp"></param>
    public static void SetTempValue(byte kind, int avalue, ref sManTemp temp)
    {
        // Shorthand that forwards to the four-argument overload with value1 set to 0.
        SetTempValue(kind, avalue, 0, ref temp);
    }
    /// <summary>
    /// sExManTemp에 추가 외부값 set
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="avalue"></param>
    /// <param name="temp"></param>
    public static void SetTempValue(byte kind, int avalue, ref sExManTemp temp)
    {
        SetTempValue(kind, avalue, 0, ref temp);
    }
    /// <summary>
    /// sAddTemp에 추가 외부값 set
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="avalue"></param>
    /// <param name="temp"></param>
    public static void SetAddTempValue(byte kind, int avalue, ref sAddTemp temp)
    {
        // Shorthand that forwards to the four-argument overload with value1 set to 0.
        SetAddTempValue(kind, avalue, 0, ref temp);
    }
    /// <summary>
    /// sManTemp에 추가 외부값 set
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="avalue"></param>
    /// <param name="value1"></param>
    /// <param name="temp"></param>
    public static void SetTempValue(byte kind, int avalue, int value1, ref sManTemp temp)
    {
        // Adds avalue to the field that matches an eValueKind code, cast to that field's width; a
        // kind with no case changes nothing. Only flat kinds are handled, since sManTemp has no
        // per-mille fields.
        switch (kind)
        {
            case (byte)eValueKind.STR:
                temp.BaseValue.STR += (ushort)avalue;
                break;
            case (byte)eValueKind.INT:
                temp.BaseValue.INT += (ushort)avalue;
                break;
            case (byte)eValueKind.POL:
                temp.BaseValue.POL += (ushort)avalue;
                break;
            case (byte)eValueKind.LED:
                temp.BaseValue.LED += (ushort)avalue;
                break;
            case (byte)eValueKind.SEP:
                temp.BaseValue.SEP += (ushort)avalue;
                break;
            case (byte)eValueKind.Atk:
                temp.BatAttr.Attack += (uint)avalue;
                break;
            case (byte)eValueKind.Matk:
                temp.BatAttr.MagicAtk += (uint)avalue;
                break;
            case (byte)eValueKind.Heal:
                temp.BatAttr.Heal += (ushort)avalue;
                break;
            case (byte)eValueKind.Hp:
                temp.BatAttr.Hp += (uint)avalue;
                break;
            case (byte)eValueKind.Def:
                temp.BatAttr.Defense += (ushort)avalue;
                break;
            case (byte)eValueKind.Spd:
                temp.BatAttr.Speed += (ushort)avalue;
                break;
            case (byte)eValueKind.Hit:
                temp.BatAttr.Hit += (ushort)avalue;
                break;
            case (byte)eValueKind.Dodge:
                temp.BatAttr.Dodge += (ushort)avalue;
                break;
            case (byte)eValueKind.Counter:
                temp.BatAttr.AtkBack += (byte)avalue;
                break;
            case (byte)eValueKind.Protect:
                temp.BatAttr.Guard += (byte)avalue;
                break;
            case (byte)eValueKind.ProDef:
                temp.BatAttr.GuardValue += (ushort)avalue;
                break;
            case (byte)eValueKind.IncDmg:
                temp.BatAttr.IncDamage += (ushort)avalue;
                break;
            case (byte)eValueKind.DecDmg:
                temp.BatAttr.DecDamage += (ushort)avalue;
                break;
            case (byte)eValueKind.Accuracy:
                temp.BatAttr.BuffHit += (ushort)avalue;
                break;
            case (byte)eValueKind.Res:
                temp.BatAttr.BuffDodge += (ushort)avalue;
                break;
            case (byte)eValueKind.ArmorBreak:
                temp.BatAttr.BreakValue += (ushort)avalue;
                break;
            case (byte)eValueKind.ABIncDmg:
                temp.BatAttr.BreakAdd += (ushort)avalue;
                break;
            case (byte)eValueKind.ArmorPoint:
                temp.BatAttr.ArmorValue += (ushort)avalue;
                break;
            case (byte)eValueKind.APDecDmg:
                temp.BatAttr.ArmorDec += (ushort)avalue;
                break;
            case (byte)eValueKind.MPRec:
                temp.BatAttr.SpAdd += (ushort)avalue;
                break;
            case (byte)eValueKind.StartAP:
                temp.BatAttr.InitAction += (ushort)avalue;
                break;
        }
    }
    /// <summary>
    /// sExManTemp에 추가 외부값 set
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="avalue"></param>
    /// <param name="value1"></param>
    /// <param name="temp"></param>
    public static void SetTempValue(byte kind, int avalue, int value1, ref sExManTemp temp)
    {
        // Same routing as the sManTemp overload. Base stats, attack, magic attack and HP take
        // avalue without a cast, while the rest are cast to ushort or byte as they are added.
        switch (kind)
        {
            case (byte)eValueKind.STR:
                temp.BaseValue.STR += avalue;
                break;
            case (byte)eValueKind.INT:
                temp.BaseValue.INT += avalue;
                break;
            case (byte)eValueKind.POL:
                temp.BaseValue.POL += avalue;
                break;
            case (byte)eValueKind.LED:
                temp.BaseValue.LED += avalue;
                break;
            case (byte)eValueKind.SEP:
                temp.BaseValue.SEP += avalue;
                break;
            case (byte)eValueKind.Atk:
                temp.BatAttr.Attack += avalue;
                break;
            case (byte)eValueKind.Matk:
                temp.BatAttr.MagicAtk += avalue;
                break;
            case (byte)eValueKind.Heal:
                temp.BatAttr.Heal += (ushort)avalue;
                break;
            case (byte)eValueKind.Hp:
                temp.BatAttr.Hp += avalue;
                break;
            case (byte)eValueKind.Def:
                temp.BatAttr.Defense += (ushort)avalue;
                break;
            case (byte)eValueKind.Spd:
                temp.BatAttr.Speed += (ushort)avalue;
                break;
            case (byte)eValueKind.Hit:
                temp.BatAttr.Hit += (ushort)avalue;
                break;
            case (byte)eValueKind.Dodge:
                temp.BatAttr.Dodge += (ushort)avalue;
                break;
            case (byte)eValueKind.Counter:
                temp.BatAttr.AtkBack += (byte)avalue;
                break;
            case (byte)eValueKind.Protect:
                temp.BatAttr.Guard += (byte)avalue;
                break;
            case (byte)eValueKind.ProDef:
                temp.BatAttr.GuardValue += (ushort)avalue;
                break;
            case (byte)eValueKind.IncDmg:
                temp.BatAttr.IncDamage += (ushort)avalue;
                break;
            case (byte)eValueKind.DecDmg:
                temp.BatAttr.DecDamage += (ushort)avalue;
                break;
            case (byte)eValueKind.Accuracy:
                temp.BatAttr.BuffHit += (ushort)avalue;
                break;
            case (byte)eValueKind.Res:
                temp.BatAttr.BuffDodge += (ushort)avalue;
                break;
            case (byte)eValueKind.ArmorBreak:
                temp.BatAttr.BreakValue += (ushort)avalue;
                break;
            case (byte)eValueKind.ABIncDmg:
                temp.BatAttr.BreakAdd += (ushort)avalue;
                break;
            case (byte)eValueKind.ArmorPoint:
                temp.BatAttr.ArmorValue += (ushort)avalue;
                break;
            case (byte)eValueKind.APDecDmg:
                temp.BatAttr.ArmorDec += (ushort)avalue;
                break;
            case (byte)eValueKind.MPRec:
                temp.BatAttr.SpAdd += (ushort)avalue;
                break;
            case (byte)eValueKind.StartAP:
                temp.BatAttr.InitAction += (ushort)avalue;
                break;
        }
    }
    /// <summary>
    /// 템프를 들고와서 외부에서 수정하기 위한 함수
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="temp"></param>
    /// <returns></returns>
    public static int GetTempValue(byte kind, sManTemp temp)
    {
        // Reads a field by ePropertyKind code rather than eValueKind, widening it to int; a kind
        // with no case returns 0.
        int value = 0;
        switch (kind)
        {
            case (byte)ePropertyKind.STR:
                value = temp.BaseValue.STR;
                break;
            case (byte)ePropertyKind.INT:
                value = temp.BaseValue.INT;
                break;
            case (byte)ePropertyKind.POL:
                value = temp.BaseValue.POL;
                break;
            case (byte)ePropertyKind.LED:
                value = temp.BaseValue.LED;
                break;
            case (byte)ePropertyKind.SEP:
                value = temp.BaseValue.SEP;
                break;
            case (byte)ePropertyKind.Atk:
                value = (int)temp.BatAttr.Attack;
                break;
            case (byte)ePropertyKind.Matk:
                value = (int)temp.BatAttr.MagicAtk;
                break;
            case (byte)ePropertyKind.Heal:
                value = (int)temp.BatAttr.Heal;
                break;
            case (byte)ePropertyKind.Hp:
                value = (int)temp.BatAttr.Hp;
                break;
            case (byte)ePropertyKind.Def:
                value = (int)temp.BatAttr.Defense;
                break;
            case (byte)ePropertyKind.Spd:
                value = temp.BatAttr.Speed;
                break;
            case (byte)ePropertyKind.Hit:
                value = (int)temp.BatAttr.Hit;
                break;
            case (byte)ePropertyKind.Dodge:
                value = (int)temp.BatAttr.Dodge;
                break;
            case (byte)ePropertyKind.Counter:
                value = (int)temp.BatAttr.AtkBack;
                break;
            case (byte)ePropertyKind.Protect:
                value = (int)temp.BatAttr.Guard;
                break;
            case (byte)ePropertyKind.ProDef:
                value = (int)temp.BatAttr.GuardValue;
                break;
            case (byte)ePropertyKind.IncDmg:
                value = (int)temp.BatAttr.IncDamage;
                break;
            case (byte)ePropertyKind.DecDmg:
                value = (int)temp.BatAttr.DecDamage;
                break;
            case (byte)ePropertyKind.Accuracy:
                value = (int)temp.BatAttr.BuffHit;
                break;
            case (byte)ePropertyKind.Res:
                value = (int)temp.BatAttr.BuffDodge;
                break;
            case (byte)ePropertyKind.ArmorBreak:
                value = (int)temp.BatAttr.BreakValue;
                break;
            case (byte)ePropertyKind.ABIncDmg:
                value = (int)temp.BatAttr.BreakAdd;
                break;
            case (byte)ePropertyKind.ArmorPoint:
                value = (int)temp.BatAttr.ArmorValue;
                break;
            case (byte)ePropertyKind.APDecDmg:
                value = (int)temp.BatAttr.ArmorDec;
                break;
            case (byte)ePropertyKind.MPRec:
                value = (int)temp.BatAttr.SpAdd;
                break;
            case (byte)ePropertyKind.StartAP:
                value = (int)temp.BatAttr.InitAction;
                break;
        }
        return value;
    }
    /// <summary>
    /// 퍼센트 값일때 소모치를 리턴
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    public static byte GetPToValue(byte kind)
    {
        // Kinds up to and including InitAP return 0 after logging. Higher kinds return their
        // offset above InitAP, for example InitAP + 3 gives 3.
        if (kind <= (byte)ePropertyKind.InitAP)
        {
            D.log("itemEffect Error");
            return 0;
        }
        else
        {
            return (byte)(kind - (int)ePropertyKind.InitAP);
        }
    }
    /// <summary>
    /// sAddTemp에 추가 외부값 set
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="avalue"></param>
    /// <param name="value1"></param>
    /// <param name="temp"></param>
    public static void SetAddTempValue(byte kind, int avalue, int value1, ref sAddTemp temp)
    {
        // Routes a kind code into the deferred accumulator: flat kinds, the per-mille P kinds and
        // RunSpd, AllValue and PAllValue. Several P kinds have cases that store nothing, and any
        // kind without a case is ignored, so their values never reach the final totals.
        switch (kind)
        {
            case (byte)eValueKind.STR:
                temp.Str += (ushort)avalue;
                break;
            case (byte)eValueKind.INT:
                temp.Int += (ushort)avalue;
                break;
            case (byte)eValueKind.POL:
                temp.Pol += (ushort)avalue;
                break;
            case (byte)eValueKind.LED:
                temp.Lead += (ushort)avalue;
                break;
            case (byte)eValueKind.SEP:
                temp.Agi += (ushort)avalue;
                break;
            case (byte)eValueKind.Atk:
                temp.Atk += (uint)avalue;
                break;
            case (byte)eValueKind.Matk:
                temp.Matk += (uint)avalue;
                break;
            case (byte)eValueKind.Heal:
                temp.Heal += (ushort)avalue;
                break;
            case (byte)eValueKind.Hp:
                temp.Hp += (uint)avalue;
                break;
            case (byte)eValueKind.Def:
                temp.Def += (ushort)avalue;
                break;
            case (byte)eValueKind.Spd:
                temp.Spd += (ushort)avalue;
                break;
            case (byte)eValueKind.Hit:
                temp.Hit += (ushort)avalue;
                break;
            case (byte)eValueKind.Dodge:
                temp.Dodge += (ushort)avalue;
                break;
            case (byte)eValueKind.Counter:
                temp.Counter += (byte)avalue;
                break;
            case (byte)eValueKind.Protect:
                temp.Protect += (byte)avalue;
                break;
            case (byte)eValueKind.ProDef:
                temp.ProDef += (ushort)avalue;
                break;
            case (byte)eValueKind.IncDmg:
                temp.IncDmg += (ushort)avalue;
                break;
            case (byte)eValueKind.DecDmg:
                temp.DecDmg += (ushort)avalue;
                break;
            case (byte)eValueKind.Accuracy:
                temp.Accuracy += (ushort)avalue;
                break;
            case (byte)eValueKind.Res:
                temp.Res += (ushort)avalue;
                break;
            case (byte)eValueKind.ArmorBreak:
                temp.ArmorBreak += (ushort)avalue;
                break;
            case (byte)eValueKind.ABIncDmg:
                temp.ABIncDmg += (ushort)avalue;
                break;
            case (byte)eValueKind.ArmorPoint:
                temp.ArmorPoint += (ushort)avalue;
                break;
            case (byte)eValueKind.APDecDmg:
                temp.APDecDmg += (ushort)avalue;
                break;
            case (byte)eValueKind.MPRec:
                temp.MPRec += (ushort)avalue;
                break;
            case (byte)eValueKind.StartAP:
                temp.StartAP += (ushort)avalue;
                break;
            case (byte)eValueKind.PSTR:
                temp.PStr += (ushort)avalue;
                break;
            case (byte)eValueKind.PINT:
                temp.PInt += (ushort)avalue;
                break;
            case (byte)eValueKind.PPOL:
                temp.PPol += (ushort)avalue;
                break;
            case (byte)eValueKind.PLED:
                temp.PLead += (ushort)avalue;
                break;
            case (byte)eValueKind.PSEP:
                temp.PAgi += (ushort)avalue;
                break;
            case (byte)eValueKind.PAtk:
                temp.PAtk += (ushort)avalue;
                break;
            case (byte)eValueKind.PMatk:
                temp.PMatk += (ushort)avalue;
                break;
            case (byte)eValueKind.Pheal:
                temp.PHeal += (ushort)avalue;
                break;
            case (byte)eValueKind.PHp:
                temp.PHp += (ushort)avalue;
                break;
            case (byte)eValueKind.PDef:
                temp.PDef += (ushort)avalue;
                break;
            case (byte)eValueKind.PSpd:
                temp.PSpd += (ushort)avalue;
                break;
            case (byte)eValueKind.PHit:
                break;
            case (byte)eValueKind.PDodge:
                break;
            case (byte)eValueKind.PCounter:
                break;
            case (byte)eValueKind.PProtect:
                break;
            case (byte)eValueKind.PProDef:
                break;
            case (byte)eValueKind.PIncDmg:
                break;
            case (byte)eValueKind.PDecDmg:
                break;
            case (byte)eValueKind.PAccuracy:
                break;
            case (byte)eValueKind.PRes:
                break;
            case (byte)eValueKind.PArmorBreak:
                temp.PArmorBreak += (ushort)avalue;
                break;
            case (byte)eValueKind.PABIncDmg:
                break;
            case (byte)eValueKind.PArmorPoint:
                temp.PArmorPoint += (ushort)avalue;
                break;
            case (byte)eValueKind.PAPDecDmg:
                break;
            case (byte)eValueKind.PMPRec:
                break;
            case (byte)eValueKind.PStartAP:
                break;
            case (byte)eValueKind.RunSpd:
                temp.RunSpd += (ushort)avalue;
                break;
            case (byte)eValueKind.AllValue:
                temp.AllValue += (ushort)avalue;
                break;
            case (byte)eValueKind.PAllValue:
                temp.PAllValue += (ushort)avalue;
                break;
        }
    }
    /// <summary>
    /// temp2를 함쳐줌
    /// </summary>
    /// <param name="temp"></param>
    /// <param name="temp2"></param>
    public static void AddTempValue(ref sAddTemp temp, sAddTemp temp2)
    {
        // Adds temp2 into temp field by field, the flat and per-mille parts alike, so merging
        // several blocks in any order gives the same sum.
        temp.Str += temp2.Str;
        temp.Int += temp2.Int;
        temp.Pol += temp2.Pol;
        temp.Lead += temp2.Lead;
        temp.Agi += temp2.Agi;
        temp.Atk += temp2.Atk;
        temp.Matk += temp2.Matk;
        temp.Heal += temp2.Heal;
        temp.Hp += temp2.Hp;
        temp.Def += temp2.Def;
        temp.Spd += temp2.Spd;
        temp.Hit += temp2.Hit;
        temp.Dodge += temp2.Dodge;
        temp.Counter += temp2.Counter;
        temp.Protect += temp2.Protect;
        temp.ProDef += temp2.ProDef;
        temp.IncDmg += temp2.IncDmg;
        temp.DecDmg += temp2.DecDmg;
        temp.Accuracy += temp2.Accuracy;
        temp.Res += temp2.Res;
        temp.ArmorBreak += temp2.ArmorBreak;
        temp.ABIncDmg += temp2.ABIncDmg;
        temp.ArmorPoint += temp2.ArmorPoint;
        temp.APDecDmg += temp2.APDecDmg;
        temp.MPRec += temp2.MPRec;
        temp.StartAP += temp2.StartAP;

        temp.PStr += temp2.PStr;
        temp.PInt += temp2.PInt;
        temp.PPol += temp2.PPol;
        temp.PLead += temp2.PLead;
        temp.PAgi += temp2.PAgi;
        temp.PAtk += temp2.PAtk;
        temp.PMatk += temp2.PMatk;
        temp.PHeal += temp2.PHeal;
        temp.PHp += temp2.PHp;
        temp.PDef += temp2.PDef;
        temp.PSpd += temp2.PSpd;
        temp.RunSpd += temp2.RunSpd;
        temp.PArmorBreak += temp2.PArmorBreak;
        temp.PArmorPoint += temp2.PArmorPoint;
        temp.AllValue += temp2.AllValue;
        temp.PAllValue += temp2.PAllValue;
    }
    /// <summary>
    /// temp2를 함쳐줌
    /// </summary>
    /// <param name="temp"></param>
    /// <param name="temp2"></param>
    public static void AddManTempValue(ref sManTemp temp, sAddTemp temp2)
    {
        // Adds only the flat fields of temp2 to the direct values; per-mille fields, RunSpd,
        // AllValue and PAllValue are not carried.
        temp.BaseValue.STR += temp2.Str;
        temp.BaseValue.INT += temp2.Int;
        temp.BaseValue.POL += temp2.Pol;
        temp.BaseValue.LED += temp2.Lead;
        temp.BaseValue.SEP += temp2.Agi;
        temp.BatAttr.Attack += temp2.Atk;
        temp.BatAttr.MagicAtk += temp2.Matk;
        temp.BatAttr.Heal += temp2.Heal;
        temp.BatAttr.Hp += temp2.Hp;
        temp.BatAttr.Defense += temp2.Def;
        temp.BatAttr.Speed += temp2.Spd;
        temp.BatAttr.Hit += temp2.Hit;
        temp.BatAttr.Dodge += temp2.Dodge;
        temp.BatAttr.AtkBack += temp2.Counter;
        temp.BatAttr.Guard += temp2.Protect;
        temp.BatAttr.GuardValue += temp2.ProDef;
        temp.BatAttr.IncDamage += temp2.IncDmg;
        temp.BatAttr.DecDamage += temp2.DecDmg;
        temp.BatAttr.BuffHit += temp2.Accuracy;
        temp.BatAttr.BuffDodge += temp2.Res;
        temp.BatAttr.BreakValue += temp2.ArmorBreak;
        temp.BatAttr.BreakAdd += temp2.ABIncDmg;
        temp.BatAttr.ArmorValue += temp2.ArmorPoint;
        temp.BatAttr.ArmorDec += temp2.APDecDmg;
        temp.BatAttr.SpAdd += temp2.MPRec;
        temp.BatAttr.InitAction += temp2.StartAP;
    }
    /// <summary>
    /// temp2를 함쳐줌
    /// </summary>
    /// <param name="temp"></param>
    /// <param name="temp2"></param>
    public static void AddManTempValue(ref sExManTemp temp, sAddTemp temp2)
    {
        // Same flat-only merge for the working sExManTemp; attack, magic attack, HP and defense
        // are cast to int for the wider fields.
        temp.BaseValue.STR += temp2.Str;
        temp.BaseValue.INT += temp2.Int;
        temp.BaseValue.POL += temp2.Pol;
        temp.BaseValue.LED += temp2.Lead;
        temp.BaseValue.SEP += temp2.Agi;
        temp.BatAttr.Attack += (int)temp2.Atk;
        temp.BatAttr.MagicAtk += (int)temp2.Matk;
        temp.BatAttr.Heal += temp2.Heal;
        temp.BatAttr.Hp += (int)temp2.Hp;
        temp.BatAttr.Defense += (int)temp2.Def;
        temp.BatAttr.Speed += temp2.Spd;
        temp.BatAttr.Hit += temp2.Hit;
        temp.BatAttr.Dodge += temp2.Dodge;
        temp.BatAttr.AtkBack += temp2.Counter;
        temp.BatAttr.Guard += temp2.Protect;
        temp.BatAttr.GuardValue += temp2.ProDef;
        temp.BatAttr.IncDamage += temp2.IncDmg;
        temp.BatAttr.DecDamage += temp2.DecDmg;
        temp.BatAttr.BuffHit += temp2.Accuracy;
        temp.BatAttr.BuffDodge += temp2.Res;
        temp.BatAttr.BreakValue += temp2.ArmorBreak;
        temp.BatAttr.BreakAdd += temp2.ABIncDmg;
        temp.BatAttr.ArmorValue += temp2.ArmorPoint;
        temp.BatAttr.ArmorDec += temp2.APDecDmg;
        temp.BatAttr.SpAdd += temp2.MPRec;
        temp.BatAttr.InitAction += temp2.StartAP;
    }
    /// <summary>
    /// sExManTemp -> sManTemp로 변환
    /// </summary>
    /// <param name="temp"></param>
    /// <param name="temp2"></param>
    public static void SetExManTempValue(ref sManTemp temp, sExManTemp temp2)
    {
        // Narrows every working base stat and battle attribute to the field width of sManTemp by a
        // plain cast, after the caps in CountManAddTemp have already been applied.
        temp.BaseValue.STR = (ushort)temp2.BaseValue.STR;
        temp.BaseValue.INT = (ushort)temp2.BaseValue.INT;
        temp.BaseValue.POL = (ushort)temp2.BaseValue.POL;
        temp.BaseValue.LED = (ushort)temp2.BaseValue.LED;
        temp.BaseValue.SEP = (ushort)temp2.BaseValue.SEP;
        temp.BatAttr.Attack = (uint)temp2.BatAttr.Attack;
        temp.BatAttr.MagicAtk = (uint)temp2.BatAttr.MagicAtk;
        temp.BatAttr.Heal = (ushort)temp2.BatAttr.Heal;
        temp.BatAttr.Hp = (uint)temp2.BatAttr.Hp;
        temp.BatAttr.Defense = (ushort)temp2.BatAttr.Defense;
        temp.BatAttr.Speed = (ushort)temp2.BatAttr.Speed;
        temp.BatAttr.Hit = (ushort)temp2.BatAttr.Hit;
        temp.BatAttr.Dodge = (ushort)temp2.BatAttr.Dodge;
        temp.BatAttr.AtkBack = (byte)temp2.BatAttr.AtkBack;
        temp.BatAttr.Guard = (byte)temp2.BatAttr.Guard;
        temp.BatAttr.GuardValue = (ushort)temp2.BatAttr.GuardValue;
        temp.BatAttr.IncDamage = (ushort)temp2.BatAttr.IncDamage;
        temp.BatAttr.DecDamage = (ushort)temp2.BatAttr.DecDamage;
        temp.BatAttr.BuffHit = (ushort)temp2.BatAttr.BuffHit;
        temp.BatAttr.BuffDodge = (ushort)temp2.BatAttr.BuffDodge;
        temp.BatAttr.BreakValue = (ushort)temp2.BatAttr.BreakValue;
        temp.BatAttr.BreakAdd = (ushort)temp2.BatAttr.BreakAdd;
        temp.BatAttr.ArmorValue = (ushort)temp2.BatAttr.ArmorValue;
        temp.BatAttr.ArmorDec = (ushort)temp2.BatAttr.ArmorDec;
        temp.BatAttr.SpAdd = (ushort)temp2.BatAttr.SpAdd;
        temp.BatAttr.InitAction = (ushort)temp2.BatAttr.InitAction;
    }
    #endregion
}
