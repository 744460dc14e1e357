/// <summary>
/// Activity ids of the event activity pages: the first-days schedule (its day pages are acts
/// 23-27) and the point gifts (acts 66-70), whose final rewards ActiveSys answers as 22 and 65.
/// </summary>
public enum EventActivityType
{
    EATYPE_SCHEDULEMARK = 22,
    EATYPE_POINTGIFTMARK = 65,
}
