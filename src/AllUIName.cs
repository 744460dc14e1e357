/// <summary>
/// Screen numbers used by the curtain, settings and progress pages.
/// </summary>
public static class AllUIName
{
    public const int UI008 = 8;
    public const int UI052 = 52;
    public const int UI053 = 53;
    public const int UI054 = 54;
    public const int UI057 = 57;
    public const int UI058 = 58;
}
