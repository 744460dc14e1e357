/// <summary>
/// Screen numbers by window, the same numbers as EUINum.
/// </summary>
public enum eWindow
{
    eWnd_Pub = EUINum.PubAndJailUI,
}
