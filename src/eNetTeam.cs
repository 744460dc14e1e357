/// <summary>
/// Sub numbers under eNetGroup.Team, and the answer codes of team requests. SimpleTeamRequest is 6:
/// the main screen's team button sends it as 007-006 with one byte, the menu (SendSimpleTeamMenu's
/// form), for a role without a team.
/// </summary>
public enum eNetTeam
{
    InviteAnswer = 1,
    TeamMemberUpdate = 2,
    ChangeConditionReqest = 3,
    SimpleTeamAdd = 4,
    SearchLeaderPosition = 5,
    SimpleTeamRequest = 6,
    RequestAnswer = 7,
    ChangeLeaderRequest = 8,
    SpecializeTrain = 9,
    SimpleTeamReject = 20,
    SimpleTeamDone = 21,
    InviteFail_Map = 22,
    InviteFail_No = 23,
    InviteFail_CantJoin = 24,
    InviteFail_AlreadyJoin = 25,
    InviteReject_DontAccept = 26,
    InviteFail_DontSameMap = 27,
    InviteFail_DontSameChannel = 28,
    InviteFail_DontSameLegend = 29,
    InviteFail_DontError = 30,
    WorldTeamAdd = 31,
    WorldTeamReject = 32,
    WorldTeamAlreadyGroup = 33,
}
