/// <summary>
/// Main numbers of the master-channel messages.
/// </summary>
public enum ProtoID
{
    C2M_MasterChannel_Auth = 11,
}
