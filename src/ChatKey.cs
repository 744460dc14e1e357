/// <summary>
/// Chat channel an invitation to a team is posted in (EMessageType numbers).
/// </summary>
public enum ChatKey
{
    Legion = 3,
    Team = 4,
}
