/// <summary>
/// Main numbers of the UI-consume, other and war-report requests.
/// </summary>
public enum PacketCMDType
{
    PCMD_TYPE_UI_USE = 40,
    PCMD_TYPE_UI_USE_TIMES = 40,
    PCMD_TYPE_OTHER = 41,
    PCMD_TYPE_WATCH_WAR_THE_LEVEL = 42,
    PCMD_TYPE_WATCH_WAR_THE_DUNGEON = 42,
}
