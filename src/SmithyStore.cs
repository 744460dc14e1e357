/// <summary>
/// The blacksmith: a Buy page listing StoreSys.StoreList two items a row for copper money, and a Sold
/// page where items picked in the bag are sold through StoreSys.SoldOut.
/// </summary>
public class SmithyStore : BuySellStore<StoreSys.eSmithyNum>
{
    public SmithyStore() : base(StoreSys.eSmithyNum.Buy, StoreSys.eSmithyNum.Sold)
    {
    }
}
