/// <summary>
/// The grocery: a Buy page listing StoreSys.StoreList two items a row for copper money, and a Sold
/// page where items picked in the bag are sold through StoreSys.SoldOut.
/// </summary>
public class GroceryStore : BuySellStore<StoreSys.eGroceryNum>
{
    public GroceryStore() : base(StoreSys.eGroceryNum.Buy, StoreSys.eGroceryNum.Sold)
    {
    }
}
