/// <summary>
/// Unit job types (JobKind).
/// </summary>
public enum eUnitJobtype
{
    Soldier = 1,
}
