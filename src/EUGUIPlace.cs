/// <summary>
/// Screen numbers used by the level-up guide page.
/// </summary>
public enum EUGUIPlace : byte
{
    Main = 2,
    LvUpGuide = 10,
}
