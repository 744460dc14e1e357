/// <summary>
/// Message group of the activity (celebration event) requests: 15, the group ActiveSys, DailySignInSys and OnLinePrizzeSys send in.
/// </summary>
public enum ECallSsjjType
{
    Active = 15,
}
