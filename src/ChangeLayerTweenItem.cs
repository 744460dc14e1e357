/// <summary>
/// Slot of sTweenedItem.param holding the layer for layer-change tweens.
/// </summary>
public static class ChangeLayerTweenItem
{
    public static class EParamIndex
    {
        public const int LayerType = 0;
    }
}
