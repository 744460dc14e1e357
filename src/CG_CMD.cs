/// <summary>
/// Main numbers of the melting and item-exchange requests.
/// </summary>
public enum CG_CMD : byte
{
    MELT = 21,
    ITEM = 22,
}
