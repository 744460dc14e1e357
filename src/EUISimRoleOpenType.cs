/// <summary>
/// How the simple role info page (UI017) opens; the values are its UIState: by a warrior id alone
/// (PlayerInfo, Simple 0) or with a given warrior's values and equipment (PlayerInfoSimple, Detail 1).
/// </summary>
public enum EUISimRoleOpenType
{
    PlayerInfo = 0,
    PlayerInfoSimple = 1,
}
