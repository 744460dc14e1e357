/// <summary>
/// Ranking request sub-commands (under ECallSsjjType.Active).
/// </summary>
public enum ERankingOperation
{
    QueryMyself = 101,   // 015-101 the role's own place on a list, as CelebrationActiveSys sends it
}
