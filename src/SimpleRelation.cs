/// <summary>
/// How a simple team is related to the player (sSimpleTeam.Relation); as TeamMemberSys' eSimpleTeamRelation.
/// </summary>
public enum SimpleRelation
{
    None = 0,
    Friend = 1,
    Guild = 2,
}
