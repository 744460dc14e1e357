/// <summary>
/// Main number of the faction-activity requests (client to server).
/// </summary>
public enum EMsgCM
{
    RequestActTime = 23,
    RequestSummonList = 23,
    ReceiveActivePrize = 23,
}
