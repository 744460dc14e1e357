/// <summary>
/// What a touch in the celebration page asks the server for; the VIP prize goes as byte 0.
/// </summary>
public enum ActTouchType
{
    VipPrize_0 = 0,
}
