/// <summary>
/// Team member slots: the player and the other members (TeamMemberSys keeps TMN_Other of them).
/// </summary>
public enum eTeamMemberNumber
{
    TMN_Self = 0,
    TMN_Other = 4,
}
