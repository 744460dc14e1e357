/// <summary>
/// Simple team menus (TeamMemberSys.SimpleTeamType; 0 when none is open): NoneTeam, the teams a
/// role without one may join (TeamMenu_Chief), is the 1 the main screen's team button asks for;
/// Recruit, the roles a team may invite, is TeamMenu_Member.
/// </summary>
public enum eSimpleTeamMenu
{
    NoneTeam = 1,
    Recruit = 2,
}
