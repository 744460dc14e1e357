/// <summary>
/// Sub numbers under GSocket.GAME_MSG.
/// </summary>
public enum RegisterID
{
    PK_Check_TeamInfo_CS = 1,
}
