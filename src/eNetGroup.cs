/// <summary>
/// Main numbers of group (team) messages.
/// </summary>
public enum eNetGroup
{
    Team = 39,
}
