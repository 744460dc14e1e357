/// <summary>
/// Screen numbers used by the teaching system.
/// </summary>
public enum EUIDecl
{
    MissionNavigation = 51,
    Teach = 56,
}
