/// <summary>
/// Main numbers of group (team) messages. Team is 7: the main screen's team button sends the team
/// list request as GSocket.SendMsg(7, 6) (UI002_Main.OnTeamInformationClickEvent).
/// </summary>
public enum eNetGroup
{
    Team = 7,
}
