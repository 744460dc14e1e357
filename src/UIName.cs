/// <summary>
/// Screen numbers (UGUIManager keys) used by the chat, faction and formation pages.
/// </summary>
public static class UIName
{
    public const int MainUI = 2;
    public const int UI013_Formation = 13;
    public const int UI015_RoleInfo = 15;
    public const int UI016_RoleList = 16;
    /// <summary>Formation list page (UI029) where a warrior's formation is chosen.</summary>
    public const int UI029_ChooseWarrior = 29;
    public const int UI103_ChatRoom = 103;
    public const int UI108_Info = 108;
    public const int InfoUI = 108;
    public const int FactionUI = 137;
}
