/// <summary>
/// Screen numbers (UGUIManager keys) used by the loading and level-up guide systems; compared with
/// the int sUIEvent.UID.
/// </summary>
public static class UIID
{
    public const int Main = 2;
    /// <summary>Quick loading mask (UI003) that locks input while waiting.</summary>
    public const int UILock = 3;
    public const int Loading = 4;
    /// <summary>Gain and level-up notices (UI009).</summary>
    public const int LvUp = 9;
    public const int LvUpGuide = 10;
    public const int CreateRole = 102;
}
