/// <summary>
/// Screen numbers (UGUIManager keys) used by the player info popup; compared with the int screen
/// number InfoSys.lastUI.
/// </summary>
public static class EUI_ID
{
    /// <summary>Team (party) information page (UI035).</summary>
    public const int UIPartyInfo = 35;
    public const int UIChat = 103;
    public const int UIFriends = 105;
    /// <summary>The player info popup itself (UI108).</summary>
    public const int UIPersonInfoPopup = 108;
    public const int UI110 = 110;
}
