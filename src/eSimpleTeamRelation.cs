/// <summary>
/// How a simple team is related to the player (sSimpleTeam.Relation).
/// </summary>
public enum eSimpleTeamRelation
{
    None = 0,
    Friend = 1,
    Faction = 2,
}
