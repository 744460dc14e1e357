/// <summary>
/// Chat channel an invitation to a team is posted in, as SendInviteTeamChatMSG puts it on the wire (the other senders
/// swap the screen's team 4 / private 5 to the wire's 5 / 4).
/// </summary>
public enum ChatKey
{
    Legion = 3,
    Team = 5,
}
