/// <summary>
/// Sub numbers under CG_CMD.ITEM.
/// </summary>
public enum CG_ITEM_CMD : byte
{
    MELT_REQ = 1,
    EXCHANGE_ITEM_INQUIRY_REQ = 2,
}
