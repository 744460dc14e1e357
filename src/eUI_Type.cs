/// <summary>
/// Screen numbers used by the office preview page.
/// </summary>
public enum eUI_Type
{
    UI024_OfficePreveiw = 24,
}
