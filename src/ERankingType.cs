/// <summary>
/// Ranking types.
/// </summary>
public enum ERankingType
{
    Arena = 1,
}
