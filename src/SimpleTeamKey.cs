/// <summary>
/// Click keys of the simple-team page.
/// </summary>
public enum SimpleTeamKey
{
    Close = 0,
}
