/// <summary>
/// Indices of role counts (RoleCountSys), each within the table it is kept in. Constants, since
/// callers use them as byte indices and as int keys alike.
/// </summary>
public static class ERoleCountType
{
    public const byte ContestATK = 1;       // byte counts: contest attacks today
    public const byte TourneyAtk = 2;       // byte counts: tourney attacks today
    public const byte BuyPlayerBag = 1;     // word counts: bag slots bought
}
