/// <summary>
/// Screen numbers (UGUIManager keys) named by the daily-event system and the view-show page.
/// </summary>
public static class EUIID
{
    /// <summary>Daily event page (UI109).</summary>
    public const int UIData = 109;
    public const int UI139_ViewShow = 139;
}
