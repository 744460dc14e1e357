/// <summary>
/// Where a saved item is held (sSaveItem.UseIdx) when no warrior wears it: 254
/// kept aside for a warrior being changed (the temporary slot), 253 with the equipment master.
/// </summary>
public enum ItemDefine : byte
{
    PEOPLE_INFOSAVE_AT_EQUIPMASTER = 253,
    PEOPLE_INFOSAVE_AT_TEMPNO = 254,
}
