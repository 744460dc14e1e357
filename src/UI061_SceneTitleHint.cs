/*
 * Shows a short fading banner with the scene name each time the page is shown, using the PK or the
 * peace variant according to SceneSys.isPKscene. OnLoadComplete records every image's and text's
 * colour with its alpha replaced by FadeOutAlpha. OnShow puts those colours back, then builds a
 * DOTween sequence that fades the chosen banner in, fades it out and hides it. OnLoadComplete must
 * run before OnShow, because ResetImgColor reads the recorded arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class UI061_SceneTitleHint : BaseUGUI
{
    public const string ErrorMesseage = "UI061 init error";

    public float WaitStartTime;   // 等他開始渲染
    public float FadeInTime;    // 淡入的時間
    public float FadeOutTime;    // 淡出的時間
    public float FadeInAlpha;    // 淡入的顏色
    public float FadeOutAlpha;    // 淡出的顏色
    public Ease FadeInEase;    // 淡入的動作
    public Ease FadeOutEase;    // 淡出的動作
    public GameObject PeaceSceneObj;
    public GameObject PKsceneObj;
    public GameObject GetSceneCampObj;
    /// <summary>
    /// Starting colours with alpha set to FadeOutAlpha, so each showing begins from the faded-out
    /// state.
    /// </summary>
    private Color32[] mPeaceImgdefaultColorAy;
    private Color32[] mPkImgdefaultColorAy;
    public Image[] PeaceSceneImgAy;
    public Image[] PKSceneImgAy;
    public Text PeaceScenetxt;
    public Text PKScenetxt;
    public Text GetSceneCamptxt;
    private Color32 mPeaceScenetxtColor;
    private Color32 mPKscenetxtColor;
    private Color32 mGetSceneCamptxtColor;

    protected override void OnLoadComplete()
    {
        if (PeaceSceneImgAy == null || PKSceneImgAy == null)
        {
            D.error(ErrorMesseage);
            PeaceSceneImgAy = new Image[1];
            PeaceSceneImgAy[0].transform.SetParent(this.transform);
            PeaceSceneImgAy[0].rectTransform.sizeDelta = new Vector2(1,1);
            PKSceneImgAy = new Image[1];
            PKSceneImgAy[0].transform.SetParent(this.transform);
            PKSceneImgAy[0].rectTransform.sizeDelta = new Vector2(1, 1);
        }
        mPeaceImgdefaultColorAy = new Color32[PeaceSceneImgAy.Length];
        mPkImgdefaultColorAy = new Color32[PKSceneImgAy.Length];
        for (int i = 0; i < PeaceSceneImgAy.Length; i++)
        {
            // The Color is stored as a Color32, so each channel is clamped to 0–1 and kept as a
            // byte.
            mPeaceImgdefaultColorAy[i] = new Color(PeaceSceneImgAy[i].color.r, PeaceSceneImgAy[i].color.g, PeaceSceneImgAy[i].color.b, FadeOutAlpha);
        }
        for (int i = 0; i < PKSceneImgAy.Length; i++)
        {
            mPkImgdefaultColorAy[i] = new Color(PKSceneImgAy[i].color.r, PKSceneImgAy[i].color.g, PKSceneImgAy[i].color.b, FadeOutAlpha);
        }
        mPeaceScenetxtColor =  new Color(PeaceScenetxt.color.r, PeaceScenetxt.color.g, PeaceScenetxt.color.b, FadeOutAlpha);
        mPKscenetxtColor = new Color(PKScenetxt.color.r, PKScenetxt.color.g, PKScenetxt.color.b, FadeOutAlpha);
        // The camp text's colour is recorded and restored, but no fade here animates it.
        mGetSceneCamptxtColor = new Color(GetSceneCamptxt.color.r, GetSceneCamptxt.color.g, GetSceneCamptxt.color.b, FadeOutAlpha);
    }


    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            PeaceSceneObj.SetActive(false);
            PKsceneObj.SetActive(false);
            ResetImgColor();
            // Calls this class's own DOFade rather than the DOTween extension.
            DOFade(MonoSingleton<SceneSys>.Inst.isPKscene, Singleton<LocalMapSys>.Inst.SceneName);
        }
    }

    #region private function
    public override string ResName
    {
        get
        {
            return "UI061";
        }
    }

    /// <summary>
    /// Kept so that a new showing can kill the running sequence; otherwise the old OnComplete could
    /// hide the newly shown banner.
    /// </summary>
    private Sequence mFadeSeq;

    /// <summary>
    /// Shows the banner of the scene's kind with the scene's name: after WaitStartTime its images
    /// and text fade in to FadeInAlpha, then out to FadeOutAlpha, and the banner is hidden again.
    /// </summary>
    private void DOFade(bool isPK, string sceneName)
    {
        GameObject obj = isPK ? PKsceneObj : PeaceSceneObj;
        Image[] imgAy = isPK ? PKSceneImgAy : PeaceSceneImgAy;
        Text txt = isPK ? PKScenetxt : PeaceScenetxt;
        txt.text = sceneName;
        obj.SetActive(true);

        if (mFadeSeq != null)
            mFadeSeq.Kill();
        mFadeSeq = DOTween.Sequence();
        // Fade-out begins as soon as fade-in ends: with WaitStartTime 0.5 and FadeInTime 1 it
        // starts at 1.5, and the banner hides at 1.5 + FadeOutTime.
        float outTime = WaitStartTime + FadeInTime;
        for (int i = 0; i < imgAy.Length; i++)
        {
            mFadeSeq.Insert(WaitStartTime, imgAy[i].DOFade(FadeInAlpha, FadeInTime).SetEase(FadeInEase));
            mFadeSeq.Insert(outTime, imgAy[i].DOFade(FadeOutAlpha, FadeOutTime).SetEase(FadeOutEase));
        }
        mFadeSeq.Insert(WaitStartTime, txt.DOFade(FadeInAlpha, FadeInTime).SetEase(FadeInEase));
        mFadeSeq.Insert(outTime, txt.DOFade(FadeOutAlpha, FadeOutTime).SetEase(FadeOutEase));
        // The lambda captures the chosen banner, so only that banner is hidden when the sequence
        // completes.
        mFadeSeq.OnComplete(() => obj.SetActive(false));
    }

    private void ResetImgColor()
    {
        // Each array is walked by the length of its recorded colours, which OnLoadComplete sized
        // to match the image arrays.
        for (int i = 0; i < mPeaceImgdefaultColorAy.Length; i++)
        {
            PeaceSceneImgAy[i].color = mPeaceImgdefaultColorAy[i];
        }
        for (int i = 0; i < mPkImgdefaultColorAy.Length; i++)
        {
            PKSceneImgAy[i].color = mPkImgdefaultColorAy[i];
        }
        PeaceScenetxt.color = mPeaceScenetxtColor;
        PKScenetxt.color = mPKscenetxtColor;
        GetSceneCamptxt.color = mGetSceneCamptxtColor;
    }
    #endregion
}
