/// <summary>
/// Where a saved item is held (sSaveItem.UseIdx) when no warrior wears it: 255 in the bag (the
/// value a new item and a taken-off one get), 254 with the equipment master - the two values
/// ItemInfo, BagSys and the grow screen read as "not worn".
/// </summary>
public enum ItemDefine : byte
{
    PEOPLE_INFOSAVE_AT_EQUIPMASTER = 254,
    PEOPLE_INFOSAVE_AT_TEMPNO = 255,
}
