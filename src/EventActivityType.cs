/// <summary>
/// Activity data ids of the event activity pages.
/// </summary>
public enum EventActivityType
{
    EATYPE_SCHEDULEMARK = 1,
    EATYPE_POINTGIFTMARK = 2,
}
