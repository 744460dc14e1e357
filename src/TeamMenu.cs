/// <summary>
/// Simple team menu states (TeamMemberSys.SimpleTeamType), the same menus as eSimpleTeamMenu:
/// the chiefs to join (NoneTeam) and the members to invite (Recruit).
/// </summary>
public enum TeamMenu
{
    TeamMenu_Chief = 1,
    TeamMenu_Member = 2,
}
