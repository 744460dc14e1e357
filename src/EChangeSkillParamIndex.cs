/// <summary>
/// Script value indices of the change-skill effect: groups 1..4, their skill ids at i + 6 and levels at i + 11.
/// </summary>
public enum EChangeSkillParamIndex
{
    Group1ID = 1,
    Group4ID = 4,
}
