/// <summary>
/// Main numbers of server-side modules.
/// </summary>
public enum EServerMessage
{
    ChapterCmd = 33,
}
