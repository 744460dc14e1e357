/*
 * A full-screen overlay for scene fades. It listens for sFade requests and scene-status changes
 * only while shown. A fade tweens FadeImg from a start colour to an end colour with DOTween. Fades
 * with autoClear, and any ExitScene status, close the overlay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public struct sFade
{
    public Color32 start;
    public Color32 end;
    public float duration;
    /// <summary>
    /// When true, the overlay closes itself once the tween is killed.
    /// </summary>
    public bool autoClear;
    public sFade(Color32 Start, Color32 End, float Duration,bool AutoClear)
    {
        start = Start;
        end=End;
        duration = Duration;
        autoClear = AutoClear;
    }
}
//一个ui，用来进行游戏过场，场景淡入淡出切换的层
public class UI065_FadeInOut : BaseUGUI ,
                               IWatcher<ESceneStatus>,
                                   IWatcher<sFade>
{
    #region ===== UI Member =====
    #region ========= → Images ← =========
    public Image FadeImg;

    #endregion
    #endregion

    #region ===== Override =====

    public override string ResName { get { return "UI065"; } }

    #endregion

    #region ===== Implementation =====

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            Singleton<NotifyManager>.Inst.Register((IWatcher<sFade>)this);
            Singleton<NotifyManager>.Inst.Register((IWatcher<ESceneStatus>)this);
            // The image stays hidden until a fade request arrives.
            FadeImg.enabled = false;
        }
        else
        {
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<ESceneStatus>)this);
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<sFade>)this);
        }
    }

    private void Fade(Color32 start,Color32 end,float duration,bool autoClear)
    {
        FadeImg.color = start;
        FadeImg.enabled = true;
        if (autoClear)
        {
            // DOTween calls OnKill when the tween is killed, which by default also happens when it
            // finishes. The overlay therefore closes at the end of the fade or if the fade is cut
            // short.
            FadeImg.DOColor(end, duration).OnKill(()=> { MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.FadeInOut, true); });
        }           
        else
            FadeImg.DOColor(end, duration);
    }

    #endregion

    #region==== iWatcher  ===  
    public void OnStateChange(sFade state)
    {
        Fade(state.start,state.end,state.duration,state.autoClear);        
    }

    public void OnStateChange(ESceneStatus state)
    {
     // Every status other than ExitScene is ignored.
     if(state== ESceneStatus.ExitScene)
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.FadeInOut, true);
    }
    #endregion
}
