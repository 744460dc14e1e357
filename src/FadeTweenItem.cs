/// <summary>
/// Screen fade tween: param slot 0 holds the UI layer the fade is drawn on (EFadeType), slots 1 and
/// 2 the start and end alpha, as TweenedItemSys reads them.
/// </summary>
public class FadeTweenItem
{
    /// <summary>
    /// Values are EUILayer indices: Scene is the lowest layer, UI the fade page's layer (Layer_5),
    /// Max the number of screen layers.
    /// </summary>
    public enum EFadeType : byte
    {
        Scene = 0,
        UI = 4,
        Max = 10,
    }

    public static class EParamIndex
    {
        public const int Start = 1;
        public const int End = 2;
    }
}
