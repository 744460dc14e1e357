/// <summary>
/// Click keys of the team-member page.
/// </summary>
public enum TeamMemberClickKey
{
    Close = 0,
    ShowLimitSetting = 1,
    ExitTeamInfo = 2,
}
