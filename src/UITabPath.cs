/// <summary>
/// Resource names (ResName) of the curtain, settings and progress pages.
/// </summary>
public static class UITabPath
{
    public const string UI052 = "UI052";
    public const string UI053 = "UI053";
    public const string UI054 = "UI054";
}
