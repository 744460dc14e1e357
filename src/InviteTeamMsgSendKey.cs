/// <summary>
/// Whether a team invitation posted in chat comes from the team leader.
/// </summary>
public enum InviteTeamMsgSendKey
{
    NotLeader = 0,
    TeamLeader = 1,
}
