/// <summary>
/// Value a message box passes to its close button.
/// </summary>
public static class MessageType
{
    public const byte Type_ChkOne = 1;
}
