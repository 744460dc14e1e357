/// <summary>
/// Main page buttons by their index in UI002_Main.mMainBtnAy (main-button table Idx - 1).
/// </summary>
public enum EMainBtnType
{
    EMBT_Purchase = 6,
    EMBT_TeamMember = 20,
}
