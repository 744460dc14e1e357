/// <summary>
/// Sub numbers under ECallSsjjType.Active.
/// </summary>
public enum EActiveMsgCode
{
    GetPrize = 4,    // claim a prize (same number as ActiveSys 015-004)
}
