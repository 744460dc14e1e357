/// <summary>
/// Message groups by game function. A constant, not an enum: BagSys passes it straight to
/// GSocket.SendMsg as the message number. Bag requests go in group 3, with the other item requests
/// (CompoundItemSys, EquipGrowSys, StoreSys, CardSys).
/// </summary>
public static class eGameRule
{
    public const byte eGR_FUNC_BAG = 3;
}
