/// <summary>
/// Sub numbers under PacketCMDType.
/// </summary>
public enum PacketCMD
{
    PCMD_USE = 1,    // PCMD_TYPE_UI_USE: pay for a UI feature
    PCMD_UI_USE_TIMES = 2,    // PCMD_TYPE_UI_USE: prices and use counts
    PCMD_UPDATE_MONEY = 3,    // PCMD_TYPE_UI_USE, server: a price changed
    PCMD_OTHER_VIP_RANGE = 1,    // PCMD_TYPE_OTHER
    PCMD_OTHER_VIP_FLAG = 2,    // PCMD_TYPE_OTHER, server: vip flags
    PCMD_WATCH_WAR_THE_LEVEL = 1,    // PCMD_TYPE_WATCH_WAR_*
    PCMD_WATCH_WAR_THE_DUNGEON = 2,    // PCMD_TYPE_WATCH_WAR_*
}
