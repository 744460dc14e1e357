/// <summary>
/// Navigation shortcuts ClickUINavigateForActive reports back.
/// </summary>
public enum EMoveShortcut
{
    CHARACTER = 1,
}
