/// <summary>
/// The guild-activity system a request is for; it is the first byte of the request.
/// </summary>
public enum ESys : byte
{
    None = 0,
    Summon = 1,     // the summon (celebrity) ranking list
}
