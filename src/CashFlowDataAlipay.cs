using MyIails.Plugin;

/// <summary>
/// Alipay settings of a region: the partner (app) id, the signing key, the name the orders carry
/// and the seller account, with the region's game type.
/// </summary>
public abstract class CashFlowDataAlipay : CashFlowDataBase, IAlipayData
{
    public abstract override string GameType { get; }

    public abstract string APPID { get; }

    public abstract string Key { get; }

    public abstract string ProjectName { get; }

    public abstract string Seller { get; }
}
