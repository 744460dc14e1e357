/// <summary>
/// Sub numbers of the world-server requests and their replies (world to client).
/// </summary>
public static class MSG_W_C
{
    public const byte B_SeekWarrior_FamousPay = 1;
    public const byte B_SeekWarrior_UseItem = 2;
    public const byte CardCharge = 1;
    public const byte SerialNumber_ChangePrize = 1;
}
