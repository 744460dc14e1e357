/// <summary>
/// Ranking list kinds.
/// </summary>
public enum ERankListKind
{
    Arena = 1,
}
