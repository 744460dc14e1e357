/// <summary>
/// Screen numbers used by the celebration event system.
/// </summary>
public enum UI_INDEX
{
    UI002_MAIN = 2,
    UI090_CELEBRATIONEVENT = 90,
}
