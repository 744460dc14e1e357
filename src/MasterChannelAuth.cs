/// <summary>
/// Sub numbers under ProtoID.C2M_MasterChannel_Auth.
/// </summary>
public enum MasterChannelAuth
{
    C2M_OFFLINE_UPDATE = 1,    // the player goes off line
}
