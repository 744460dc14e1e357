/// <summary>
/// Item kinds as sign-in rows compare them with sItemType.Kind (a byte), hence constants.
/// RewardMuit, an item that gives several rewards, is the gift pack kind (ItemSys.eItemKind.礼包).
/// </summary>
public static class ItemKind
{
    public const byte RewardMuit = (byte)ItemSys.eItemKind.礼包;
}
