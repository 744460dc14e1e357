/// <summary>
/// sSaveMan.State of a warrior: 0 free, 1 in the battle formation, 2 in formation training,
/// 3 resting is not allowed (busy).
/// </summary>
public enum WarriorsState
{
    Free = 0,
    InTeam = 1,
    OnWork = 2,
    NoRest = 3,
}
