/// <summary>
/// The portable (carried) shop: a Buy page listing StoreSys.StoreList two items a row for copper money, and a Sold
/// page where items picked in the bag are sold through StoreSys.SoldOut.
/// </summary>
public class PortableStore : BuySellStore<StoreSys.ePortableNum>
{
    public PortableStore() : base(StoreSys.ePortableNum.Buy, StoreSys.ePortableNum.Sold)
    {
    }
}
