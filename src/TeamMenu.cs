/// <summary>
/// Simple team menu states (TeamMemberSys.SimpleTeamType).
/// </summary>
public enum TeamMenu
{
    TeamMenu_Member = 1,
    TeamMenu_Chief = 2,
}
