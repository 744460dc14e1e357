/// <summary>
/// Main numbers of the world-server requests (client to world).
/// </summary>
public static class MSG_C_W
{
    public const byte SeekWarror = 26;
    public const byte Cash = 27;
    public const byte SerialNumber = 28;
}
