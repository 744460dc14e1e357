/// <summary>
/// Game server types of a server list row.
/// </summary>
public enum EGSGameType
{
    Test = 0,
    PvP = 1,
}
