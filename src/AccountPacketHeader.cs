/// <summary>
/// Sub numbers under CommandHeader.HEADER_CG_ACCOUNT.
/// </summary>
public enum AccountPacketHeader
{
    HEADER_G_PUSHNOTIFY_INFO = 1,    // push-notification settings of the account
}
