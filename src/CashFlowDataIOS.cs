/// <summary>
/// App Store settings of a region: the store's product codes, in the order of the cash-flow
/// table's rows.
/// </summary>
public abstract class CashFlowDataIOS : CashFlowDataBase
{
    public abstract string[] ProductIDAy { get; }
}
