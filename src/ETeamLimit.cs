/// <summary>
/// Team join limits UI035_TeamMember shows.
/// </summary>
public enum ETeamLimit
{
    AutoPass = 1,
}
