using MyIails.Plugin.GooglePlayAndIOS;

/// <summary>
/// Google Play settings of a region: the store's product codes, in the order of the cash-flow
/// table's rows, and the public key the store's receipts are checked with.
/// </summary>
public abstract class CashFlowDataGoogle : CashFlowDataBase, IGoogleCashFlowData
{
    public abstract string[] ProductIDAy { get; }

    public abstract string PublicKey { get; }
}
