/// <summary>
/// Carries the previous and new VIP level to UpdateVipLvEvent watchers.
/// </summary>
public class UpdateVipLvEvent
{
    public uint oldLv;
    public uint newLv;

    public UpdateVipLvEvent(uint oldLv , uint newLv)
    {
        this.oldLv = oldLv;
        this.newLv = newLv;
    }
}
