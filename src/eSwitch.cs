/// <summary>
/// Script on/off switch.
/// </summary>
public enum eSwitch
{
    OFF = 0,
    ON = 1,
}
