/// <summary>
/// Ranking list kinds.
/// </summary>
public enum ERankListKind
{
    Arena = 2,   // the arena's list, as CelebrationActiveSys and RoleCountInfo ask for it
}
