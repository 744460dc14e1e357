/// <summary>
/// sSaveMan.State of a warrior in the support slots: Alive is free for use, BeSupported is
/// assigned as a supporter (the values 1-3 are the WarriorsState team/training states).
/// </summary>
public enum PlayerManState : byte
{
    Alive = 0,
    BeSupported = 4,
}
