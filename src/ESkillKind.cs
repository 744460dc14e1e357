/// <summary>
/// Skill kinds (sSkillType.Kind).
/// </summary>
public enum ESkillKind
{
    QTE = 5,
}

/// <summary>
/// Skill kinds (sSkillType.Kind).
/// </summary>
public enum eSkillKind
{
    Spacial = 2,
}
