/// <summary>
/// Screen numbers used by the formation upgrade page.
/// </summary>
public static class UGUIState
{
    /// <summary>Role list (UI016) used to pick a warrior.</summary>
    public const int MessageSelect = 16;
}
