/// <summary>
/// Mail bound to the account rather than to its role; GPlayerData holds one per login and
/// nothing is kept in it yet.
/// </summary>
public class AccountMailData
{
}
