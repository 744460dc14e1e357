/*
 * Plays a short picture animation whose sprite, start position, target kind, move time and end
 * callback all come from ViewShowSys. On show the picture is placed, a particle effect is attached
 * to it, and a DOTween sequence shakes it, pauses, then moves it. When the sequence is killed, the
 * effect is returned, the end callback runs once and is cleared, and the window closes itself.
 */
using System;
using DG.Tweening;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.UI;

public class UI139_ViewShow : BaseUGUI
{
    public Image Image_pic;
    public Vector2 Dungeon;
    private Sequence Seq;
    private Vector2 Target;
    private EffectData mEffectData;
    /// <summary>
    /// 移动时间
    /// </summary>
    private float MoveTime
    {
        get { return Singleton<ViewShowSys>.Inst.MoveTime; }
    }

    public Action EndCall
    {
        get { return Singleton<ViewShowSys>.Inst.Call; }
        set { Singleton<ViewShowSys>.Inst.Call = value; }
    }

    protected override void OnLoadComplete()
    {

    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            SetPic();
            ShowPic();
        }
    }

    public override string ResName
    {
        get { return "UI139"; }
    }

    private void SetPic()
    {
        Image_pic.sprite = Singleton<ViewShowSys>.Inst.Spriet;
        // Only the Dungeon kind sets Target; any other kind keeps the previous Target.
        Image_pic.rectTransform.anchoredPosition = Singleton<ViewShowSys>.Inst.Begin;
        EndTargetKind(Singleton<ViewShowSys>.Inst.ShowKind);
        mEffectData = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.ScreenParticle, (ushort)34, true, Image_pic.transform);
    }

    private void ShowPic()
    {
        RectTransform rec = Image_pic.gameObject.GetComponent<RectTransform>();
        // Seq is cleared before the old sequence is killed, so the old OnKill sees a different Seq
        // and only returns its own effect, without closing the window.
        if (Seq!=null)
        {
            Sequence oldSeq = Seq;
            Seq = null;
            oldSeq.Kill();
        }
        Seq = DOTween.Sequence();
        Sequence seq = Seq;
        EffectData effect = mEffectData;

        Vector2 GoVector = Target - rec.anchoredPosition;

        Seq.Append(Image_pic.rectTransform.DOShakeRotation(1f, new Vector3(0, 0, 90f), 10, 90f));
        Seq.AppendInterval(0.3f);
        // Moves the picture to the offset from its start to Target, used as a local position, over
        // MoveTime seconds.
        Seq.Append(Image_pic.rectTransform.DOLocalMove(GoVector, MoveTime));
        // DOTween kills a sequence when it finishes by default, so this runs both on normal
        // completion and on an early kill.
        Seq.OnKill(() =>
        {
            if (Seq != seq)
            {
                MonoSingleton<EffectSys>.Inst.Return(effect);
                return;
            }
            Seq = null;
            MonoSingleton<EffectSys>.Inst.Return(mEffectData);
            if (EndCall!=null)
            {
                EndCall();
                EndCall = null;
            }
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUIID.UI139_ViewShow,true);
        });
    }

    /// <summary>
    /// 通过类型给终点坐标赋值
    /// </summary>
    private void EndTargetKind(EShowPosKind kind)
    {
        switch (kind)
        {
            case EShowPosKind.Dungeon:
                Target = Dungeon;
                break;
        }
    }
}
