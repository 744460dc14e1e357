/// <summary>
/// How a skill is used (sSkillType.UseType).
/// </summary>
public enum eUseType
{
    Active = 0,
    Passive = 1,
}
