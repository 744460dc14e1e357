/// <summary>
/// sSaveMan.State values read by the calculations: Party (1) is a warrior placed in the formation.
/// </summary>
public enum eWarriorState : byte
{
    Free = 0,
    Party = 1,
}
