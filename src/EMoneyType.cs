/// <summary>
/// Prize item ids that are not items (money kinds).
/// </summary>
public enum EMoneyType
{
    Lv = 7,
}
