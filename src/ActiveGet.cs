/// <summary>
/// 活动接收
/// </summary>
public class ActiveGet
{
    public ushort UpdateId;
    public ActiveUpdateCallback CallBack;

    public ActiveGet()
    {
    }

    /// <summary>
    /// Puts UpdateId back to 0 and drops the callback reference.
    /// </summary>
    public void Clear()
    {
        UpdateId = 0;
        CallBack = null;
    }

}
