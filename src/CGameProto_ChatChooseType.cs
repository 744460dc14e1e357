/// <summary>
/// Chat channels as the server numbers them (same numbers as EMessageType).
/// </summary>
public enum CGameProto_ChatChooseType
{
    eChatChooseType_System = 6,
}
