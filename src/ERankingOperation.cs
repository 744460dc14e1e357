/// <summary>
/// Ranking request sub-commands.
/// </summary>
public enum ERankingOperation
{
    QueryMyself = 1,
}
