/// <summary>
/// What triggered an event (sEvent.TriggerType).
/// </summary>
public enum ETriggerType
{
    None = 0,
    Server,
    ServerForceEvent,
    EventForceEvent,
}
