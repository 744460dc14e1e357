/// <summary>
/// Team member slots: the player and the other members (TeamMemberSys keeps TMN_Other of them).
/// A team is at most 3: the team screen has three member slots (UI035_TeamMember.m_tmuInfo) and
/// the event conditions ask for teams of 2 or 3.
/// </summary>
public enum eTeamMemberNumber
{
    TMN_Self = 0,
    TMN_Other = 3,
}
