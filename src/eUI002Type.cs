/// <summary>
/// Main page (UI002) buttons by their index in mMainBtnNameAy.
/// </summary>
public enum eUI002Type
{
    UI002_TEAM_MANAGE = EMainBtnType.EMBT_TeamMember,
}
