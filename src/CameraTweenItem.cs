/// <summary>
/// Slots of sTweenedItem.param used by camera tweens, as TweenedItemSys reads them (DOShake:
/// slots 0 and 1; slot 6 set to 1 restores the camera first).
/// </summary>
public static class CameraTweenItem
{
    public static class EParamIndex
    {
        public const int Strength = 0;
        public const int Vibrato = 1;
        public const int DashOffset = 3;
        public const int IgnoreScenarioSpeedScale = 6;
    }
}
