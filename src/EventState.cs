/// <summary>
/// How an event is being triggered, passed as the trigger kind when code (not a trigger object)
/// starts an event.
/// </summary>
public enum EventState : byte
{
    None = 0,
    HasActDone = 1,     // the role has already played its action (new-hand start)
}
