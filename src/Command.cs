/// <summary>
/// Main numbers of the contest and dungeon (continuous battle) requests.
/// </summary>
public enum Command
{
    Contest = 35,
    Dungeon = 36,
}
