/*
 * Pooled prize icon that pops up at a target's screen position and returns itself to the BattleUI
 * pool when its scale tween ends.
 */
using DG.Tweening;
using ResourceManagement;
using UnityEngine;
using UnityEngine.UI;

public class BattleIcon : MonoBehaviourEx, IRecycled
{
    private const float PRIZE_HEIGHT = 0;
    private const float PRIZE_SHOW_TIME = 0.5f;

    private Sequence mSeq;
    private Transform mTarget;

    public Image Icon;

    public void ShowPrize(Transform target)
    {
        Vector3 pos = BattleSys.Inst.GetTargetScreenPos(target);

        Icon.sprite = UGUIManager.Inst.GetSprite(string.Format("Item_{0}","01317"));

        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(pos.x, pos.y, -1);
        gameObject.SetActive(true);

        Vector3 scale = transform.localScale;
        // Halving the scale and tweening back with OutBack gives a pop-in over 0.5 seconds; a
        // scale of 1 starts at 0.5.
        transform.localScale /= 2;

        mSeq = DOTween.Sequence().Pause();
        mSeq.Append(transform.DOScale(scale, PRIZE_SHOW_TIME).SetEase(Ease.OutBack));
        mSeq.OnComplete(ShowEnd);
        mSeq.Play();
    }

    public void ReSetRootPos()
    {
        if (mTarget == null) return;

        GetComponent<RectTransform>().anchoredPosition3D = BattleSys.Inst.GetTargetScreenPos(mTarget);
    }

    private void ShowEnd()
    {
        gameObject.SetActive(false);
        BattleSys.Inst .BattleUI.ReturnIconPool(this);
    }

    public void DoClear()
    {
        Icon.sprite = null;
    }

    /// <summary>
    /// Restores the scale to one, so the next ShowPrize halves from a known size.
    /// </summary>
    public void DoReset()
    {
        mTarget = null;
        transform.localScale = Vector3.one;        
    }
}
