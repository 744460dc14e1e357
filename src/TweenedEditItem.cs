using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of the debug page's tween list (UI999): one edited tween step and the tween built from it.
/// </summary>
public class TweenedEditItem : MonoBehaviour
{
    public Text Label;

    public Tween MyTween;

    sTweenedItem mTweenData;
    public sTweenedItem TweenData
    {
        get { return mTweenData; }
        set
        {
            mTweenData = value;
            if (Label != null)
                Label.text = string.Format("{0} {1} {2} {3}ms", value.RoleKind, value.TweenActionKind, value.TweenActionCustomKind, value.duration);
        }
    }
}
