/// <summary>
/// Slots of sTweenedItem.param used by NPC and player tweens, as TweenedItemSys reads them
/// (DOPath: slot 0 run flag, slot 5 speed in thousandths).
/// </summary>
public static class NpcTweenItem
{
    public static class EParamIndex
    {
        public const int PathType = 0;
        public const int PathTurnAngle = 1;
        public const int Speed = 5;
    }
}
