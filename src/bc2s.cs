/// <summary>
/// Main numbers of scripted-event messages (client to server).
/// </summary>
public enum bc2s
{
    s2bEvent = 25,
}
