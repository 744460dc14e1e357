/// <summary>
/// Ranking types.
/// </summary>
public enum ERankingType
{
    Arena = 18,  // the arena places (0x12), as CelebrationActiveSys and RoleCountInfo ask for them
}
