using System;
using UnityEngine;
using MyIails;

/// <summary>
/// Warriors, skills, ranks and animation.
/// </summary>
public static partial class GFunction
{
    #region Warrior
    /// <summary>
    /// Warrior IDs from 1 to GConst.MAX_PLAYER_WARRIOR_ID are player characters.
    /// </summary>
    public static bool CheckIsPlayer(ushort warriorID)
    {
        return warriorID != 0 && warriorID <= GConst.MAX_PLAYER_WARRIOR_ID;
    }

    /// <summary>
    /// Name of a warrior; a player character is named after the player.
    /// </summary>
    public static string GetWarName(ushort warriorID)
    {
        if (CheckIsPlayer(warriorID))
            return Singleton<GPlayerData>.Inst.Name;
        return GText.Get(Singleton<GData>.Inst.GetWarriorData(warriorID).Name);
    }

    public static Color GetWarColorLv(this byte rarity)
    {
        return GColor.GetColorLv((byte)(rarity + 1));
    }

    /// <summary>
    /// Head picture of a warrior ("H_" and its ID).
    /// </summary>
    public static Sprite GetWarriorIcon(ushort warriorID)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(CombinePrefix(1, warriorID));
    }

    /// <summary>
    /// Head picture of a warrior at an evolution (index into its EvoModule): that model's head
    /// icon, else the warrior's own.
    /// </summary>
    public static Sprite GetWarriorIcon(ushort warriorID, ushort evo)
    {
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(warriorID);
        if (war.EvoModule != null && evo < war.EvoModule.Length)
        {
            sSimpleAppearanceData app = Singleton<GData>.Inst.GetSimpleAppearanceData(war.EvoModule[evo]);
            if (app.ID > 0)
                return MonoSingleton<UGUIManager>.Inst.GetSprite(CombinePrefix(1, app.HeadIcon));
        }
        return GetWarriorIcon(warriorID);
    }

    /// <summary>
    /// Head picture name of the player's character by sex and job.
    /// </summary>
    public static string GetPlayerHeadIcon(byte sex, EJobKind job)
    {
        return string.Format("H_{0}{1:000}", sex, (int)job);
    }

    public static Sprite GetJobIcon(byte job)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("Job_{0}", job));
    }

    public static Sprite GetLvRankIcon(byte rank)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("Rank_{0}", rank));
    }

    public static Sprite GetFormationIcon(byte iconNo)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("Formation_{0:00}", iconNo));
    }

    public static string GetJobStr(byte job) { return GText.Get((uint)(TEXT_JOB_BASE + job)); }

    public static string GetNationStr(byte nation) { return GText.Get((uint)(TEXT_NATION_BASE + nation)); }

    /// <summary>
    /// Nation name of two characters (as shown beside a warrior).
    /// </summary>
    public static string GetTwoNationStr(byte nation) { return GText.Get((uint)(TEXT_TWO_NATION_BASE + nation)); }

    public static string GetArmsStr(byte arms) { return GText.Get((uint)(TEXT_ARMS_BASE + arms)); }

    public static string GetStateStr(byte state) { return GText.Get((uint)(TEXT_STATE_BASE + state)); }

    /// <summary>
    /// Names of the weapon kinds a warrior can use (bit i of weapon is weapon kind i).
    /// </summary>
    public static string GetCharacterWeapon(ushort weapon)
    {
        string text = string.Empty;
        for (int i = 1; i <= GConst.MAX_WEAPON_KIND; ++i)
        {
            if (!GUtil.GetFlag(weapon, i))
                continue;
            if (text.Length > 0)
                text += "、";
            text += GText.Get((uint)(TEXT_WEAPON_BASE + i));
        }
        return text;
    }

    /// <summary>
    /// Name of an office rank level.
    /// </summary>
    public static string GetRankLvStr(byte officeLevel) { return GText.Get((uint)(TEXT_RANK_LV_BASE + officeLevel)); }

    /// <summary>
    /// Full office title of a rank: its level and its name.
    /// </summary>
    public static string GetRankStr(byte officer)
    {
        sRankType rank = Singleton<GData>.Inst.GetRankData(officer);
        return GetRankLvStr(rank.OfficeLevel) + GText.Get(rank.StringNum);
    }

    /// <summary>
    /// Text ID of the name of a feature's rank.
    /// </summary>
    public static uint GetRankIdx(byte kind) { return (uint)(TEXT_RANK_KIND_BASE + kind); }

    /// <summary>
    /// Aptitude grade of a formation book by colour level: the short name, and the long one.
    /// </summary>
    public static string GetFormationAptStr(byte colorLv) { return GText.Get((uint)(TEXT_FORMATION_APT_BASE + colorLv)); }

    public static string GetFormationAptStr2(byte colorLv) { return GText.Get((uint)(TEXT_FORMATION_APT2_BASE + colorLv)); }

    public static string GetGuildRankStr(int rank) { return GText.Get((uint)(TEXT_GUILD_RANK_BASE + rank)); }

    /// <summary>
    /// A warrior's property gain per level: the growth value (tenths) of the property.
    /// </summary>
    public static float GetWarriorPorpGrow(ushort lv, sWarriorType war, EWarriorPropType type)
    {
        ushort grow = 0;
        switch (type)
        {
            case EWarriorPropType.STR: grow = war.GrowProp.STR; break;
            case EWarriorPropType.INT: grow = war.GrowProp.INT; break;
            case EWarriorPropType.LED: grow = war.GrowProp.LED; break;
            case EWarriorPropType.POL: grow = war.GrowProp.POL; break;
            case EWarriorPropType.SEP: grow = war.GrowProp.SEP; break;
        }
        return grow / 10f;
    }

    /// <summary>
    /// A value of a man's property kind.
    /// </summary>
    public static int GetManKindValue(int kind, sManTemp temp)
    {
        return GCalculate.GetTempValue((byte)kind, temp);
    }

    /// <summary>
    /// Whether a warrior meets a stage's special condition (kind 1 rarity, 2 nation, 3 job,
    /// 4 arms must equal value); no condition (kind 0) always holds.
    /// </summary>
    public static bool CheckSpecialKind(sWarriorType war, ESpecialStintKind kind, byte value)
    {
        switch ((int)kind)
        {
            case 0: return true;
            case 1: return war.Rarity == value;
            case 2: return war.Nation == value;
            case 3: return war.Job == value;
            case 4: return war.Arms == value;
        }
        return false;
    }

    /// <summary>
    /// Shows a warrior someone shared (chat): its save, template and equipment.
    /// </summary>
    public static void OpenSimpleWarriorUI(sWarShowInfo warShow)
    {
        Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(warShow);
    }

    /// <summary>
    /// The appearance of the feeding game's character.
    /// </summary>
    public static Appearance GetBaDoYaoAppearance()
    {
        return new Appearance(0, 50001, Singleton<GData>.Inst.GetSimpleAppearanceData(GConst.FEEDBOBO_ID[0]));
    }

    /// <summary>
    /// Name of a model prefab by appearance ID.
    /// </summary>
    public static string GetModelPrefabName(uint showID)
    {
        return string.Format("M_{0:00000}", showID);
    }
    #endregion

    #region Skill
    /// <summary>
    /// Whether a skill kind (sSkillType.Kind, an EAttackType) is the ultimate's; the battle
    /// passes the kind of the skill an attack uses.
    /// </summary>
    public static bool CheckIsUltSkill(byte kind)
    {
        return kind == (byte)EAttackType.Ult;
    }

    /// <summary>
    /// Whether the skill with this id is an ultimate (the battle's skill selection asks by id).
    /// </summary>
    public static bool CheckIsUltSkill(ushort skillID)
    {
        return CheckIsUltSkill(Singleton<GData>.Inst.GetSkillData(skillID).Kind);
    }

    public static Sprite GetSkillIcon(ushort icon)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(CombinePrefix(2, icon));
    }

    public static Sprite GetBuffIcon(ushort buffID)
    {
        return GetSkillIcon(Singleton<GData>.Inst.GetBuffData(buffID).Icon);
    }

    public static Sprite GetSkillKind(byte kind)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("SkillKind_{0}", kind));
    }

    /// <summary>
    /// Short name of a skill's kind and use (active or passive).
    /// </summary>
    public static string GetSkillKindWord(byte kind, byte useType)
    {
        return GText.Get((uint)(TEXT_SKILL_KIND_BASE + kind * 10 + useType));
    }

    /// <summary>
    /// The skill's kind word in its kind colour.
    /// </summary>
    public static string GetSkillKindText(byte kind, byte useType)
    {
        return GText.ColorText(GetSkillKindWord(kind, useType), GColor.GetSkillKindColor(kind, useType));
    }
    #endregion

    #region Animation
    /// <summary>
    /// Plays an animation through the animator's parameters (see GConst): moves by speed, idles,
    /// triggers and the down flag; other kinds play their state by name.
    /// </summary>
    public static void PlayAnimator(Animator animator, EPlayAniType type)
    {
        if (animator == null)
            return;

        switch (type)
        {
            case EPlayAniType.Idle:
                animator.SetBool(GConst.Animator_Boolean_Down, false);
                animator.SetFloat(GConst.Animator_Float_Speed, 0f);
                animator.SetFloat(GConst.Animator_Float_IdleStatus, 0f);
                break;
            case EPlayAniType.Ready: animator.SetFloat(GConst.Animator_Float_IdleStatus, 1f); break;
            case EPlayAniType.Weak: animator.SetFloat(GConst.Animator_Float_IdleStatus, 2f); break;
            case EPlayAniType.Walk: animator.SetFloat(GConst.Animator_Float_Speed, 0.5f); break;
            case EPlayAniType.Run: animator.SetFloat(GConst.Animator_Float_Speed, 1f); break;
            case EPlayAniType.Jump: animator.SetTrigger(GConst.Animator_Trigger_Jump); break;
            case EPlayAniType.Hit: animator.SetTrigger(GConst.Animator_Trigger_Hit); break;
            case EPlayAniType.Die: animator.SetTrigger(GConst.Animator_Trigger_Dead); break;
            case EPlayAniType.LieDown: animator.SetBool(GConst.Animator_Boolean_Down, true); break;
            case EPlayAniType.Invalid: break;
            default: animator.Play(type.ToString(), 0, 0f); break;
        }
    }

    /// <summary>
    /// A scene device's animation states are named after EDeviceState.
    /// </summary>
    public static void DevicePlayAnimator(Animator animator, EDeviceState state)
    {
        if (animator == null)
            return;
        animator.Play(state.ToString(), 0, 0f);
    }

    /// <summary>
    /// The animation an event's act number plays.
    /// </summary>
    public static EPlayAniType TransActToPlayAni(EActNumber act)
    {
        switch (act)
        {
            case EActNumber.Idle: return EPlayAniType.Idle;
            case EActNumber.Ready: return EPlayAniType.Ready;
            case EActNumber.Run: return EPlayAniType.Run;
            case EActNumber.Chant: return EPlayAniType.Chant;
            case EActNumber.Cast: return EPlayAniType.Cast;
            case EActNumber.Jump: return EPlayAniType.Jump;
            case EActNumber.Hit: return EPlayAniType.Hit;
            case EActNumber.Dead: return EPlayAniType.Die;
            case EActNumber.Attack1: return EPlayAniType.Attack1;
            case EActNumber.Vitory: return EPlayAniType.Victory;
            case EActNumber.Weak: return EPlayAniType.Weak;
            case EActNumber.Walk: return EPlayAniType.Walk;
            case EActNumber.Attack2: return EPlayAniType.Attack2;
            case EActNumber.Attack3: return EPlayAniType.Attack3;
            case EActNumber.MoveAttack: return EPlayAniType.Attack1;
            case EActNumber.Ultimate: return EPlayAniType.Skill;
            case EActNumber.LieDown: return EPlayAniType.LieDown;
        }
        return EPlayAniType.Invalid;
    }
    #endregion
}
