/// <summary>
/// Special battle modes set by event scripts.
/// </summary>
public enum eBattleSpecMode
{
    None = 0,
    FadeOutToWin = 1,
}
