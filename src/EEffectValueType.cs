/// <summary>
/// How a buff effect's amount is based (sEffectColumn.Column1).
/// </summary>
public enum EEffectValueType
{
    FixedHP = 1,
    FixedReHeal = 2,
    FixedDmg = 3,
}
