/// <summary>
/// Client-to-server action codes.
/// </summary>
public enum ECTA
{
    RequestTownPortal = 1,
}
