/// <summary>
/// Simple team states (TeamMemberSys.SimpleTeamType); 1 and 2 are TeamMenu's member and chief.
/// </summary>
public enum eSimpleTeamMenu
{
    NoneTeam = 0,
    Recruit = 3,
}
