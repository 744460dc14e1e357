/// <summary>
/// Screen numbers used by chat rows and the MyCard payment flow.
/// </summary>
public static class EUIIndex
{
    /// <summary>Quick loading mask (UI003) shown while waiting for the network.</summary>
    public const int DialogNetwork = 3;
    public const int ChatMain = 103;
}
