/// <summary>
/// How the simple role info page (UI017) opens; the values are its UIState (Simple, Detail).
/// </summary>
public enum EUISimRoleOpenType
{
    PlayerInfoSimple = 0,
    PlayerInfo = 1,
}
