/// <summary>
/// Whom a formation effect applies to (sFormationType).
/// </summary>
public enum eFormationEffectTarget
{
    Army = 0,
    Front,
    Common,
    Back,
    Flank,
    Rear,
    Outermost,
    Nation11,
    Nation21,
    Kind21,
    Kind31,
    Class31,
    Class41,
}
