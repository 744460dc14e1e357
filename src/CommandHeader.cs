/// <summary>
/// Main numbers of account-level requests.
/// </summary>
public enum CommandHeader
{
    HEADER_CG_ACCOUNT = 38,
}
