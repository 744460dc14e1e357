/// <summary>
/// How a skill is used (sSkillType.UseType, numbered as ESKillUseType): a passive skill is one that
/// works all the time (ESKillUseType.AllTime); 1 is an attack skill.
/// </summary>
public enum eUseType
{
    Active = 0,
    Passive = ESKillUseType.AllTime,
}
