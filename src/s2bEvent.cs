/// <summary>
/// Sub numbers under bc2s.s2bEvent.
/// </summary>
public enum s2bEvent : byte
{
    s2bEvent_ServerCall = 1,
    s2bEvent_SendEvent = 2,
    s2bEvent_SendSelEvent = 3,
    s2bEvent_ClientEnd = 4,
}
