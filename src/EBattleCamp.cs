/// <summary>
/// Battle sides as event scripts name them (TSM_EventEffect clamps to Mine..Enemy); the same order as BattleSys' own (0) and rival (1) rows.
/// </summary>
public enum EBattleCamp
{
    Mine = 0,
    Enemy = 1,
}
