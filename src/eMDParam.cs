/// <summary>
/// Screens event scripts open or watch, numbered as the screens.
/// </summary>
public enum eMDParam
{
    UI_2 = 2,
    UI_8 = 8,
    UI_46 = 46,
    UI_52 = 52,
    UI_65 = 65,
}
