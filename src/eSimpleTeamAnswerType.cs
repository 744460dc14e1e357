/// <summary>
/// Answer to a simple team invitation, sent as a byte.
/// </summary>
public enum eSimpleTeamAnswerType
{
    Reject = 0,
    Accpet = 1,
}
