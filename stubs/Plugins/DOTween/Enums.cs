// Stand-in for the DOTween plug-in: its enums and callback delegate (DG.Tweening), as the scripts name them.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Easing curves; numbered as the plug-in numbers them (serialized fields hold these values).</summary>
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
    }

    public enum LoopType { Restart, Yoyo }

    /// <summary>Fast: the shortest way to the end rotation; FastBeyond360: the euler values as given, past 360.</summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public enum PathType { Linear }

    public enum PathMode { Ignore, Full3D }

    public enum AxisConstraint { None = 0 }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
}
