/// <summary>
/// Screen numbers used by the player data.
/// </summary>
public static class UIType
{
    public const int HUD_Main = 2;
    /// <summary>Scene title banner (UI061) that shows on entering a scene and fades out.</summary>
    public const int DIS024_TimeOut = 61;
    /// <summary>The bag (UI071), whose slot count grows when the bag is extended.</summary>
    public const int BagExtend = 71;
}
