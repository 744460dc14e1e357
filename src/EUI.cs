/// <summary>
/// Screen numbers (UGUIManager keys) used by activities, missions, login and shop links.
/// </summary>
public static class EUI
{
    public const int Main = 2;
    public const int UI002_Main = 2;
    /// <summary>Chapter select (UI042), where talent points are earned.</summary>
    public const int UI042_ShopSubPage = 42;
    public const int MissionNavigationUI = 51;
    public const int UI051_MissionNavigation = 51;
    public const int UI057_NewHandBook = 57;
    /// <summary>Notice page (UI058) showing a whole text.</summary>
    public const int FullTextUI = 58;
    public const int UI078_ShopTab = 78;
    public const int Login = 101;
    /// <summary>Online gift page (UI112).</summary>
    public const int PurchasePackageUI = 112;
}
