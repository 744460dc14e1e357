/// <summary>
/// Main numbers of the social (Facebook) requests.
/// </summary>
public enum ECommand
{
    Social = 37,
}
