/// <summary>
/// Screen numbers used by push notifications.
/// </summary>
public enum UIDefine
{
    ExID_UI134 = 134,
}
