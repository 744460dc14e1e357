/// <summary>
/// New-hand flags (GPlayerData flag ids).
/// </summary>
public enum ENEWHAND
{
    HUIHEB = 1,
}
