/// <summary>
/// Sub numbers of the faction-activity requests and their replies.
/// </summary>
public enum EMsgSC
{
    RequestFightActTime = 1,
    RequestSummonList = 2,
    RoleActivePeizeChangeInfo = 3,
}
