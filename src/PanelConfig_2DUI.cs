/// <summary>
/// Screen numbers of the 2D panels that scenario events open.
/// </summary>
public static class PanelConfig_2DUI
{
    /// <summary>Progress bar in the scene (UI054).</summary>
    public const int ProgressEvent = 54;
}
