/*
 * Base for UGUI panels loaded as assets: once the asset exists, ReSetTransform resets the
 * transform, translates every child Text, runs the subclass hooks, reads the panel number from
 * ResName, hides the panel and marks it loaded. Show calls made while mIsLoading is true are
 * deferred by a coroutine and replayed once it turns false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BaseUGUI : UIComponent
{
  // 이 UI의 ResManager 키 ( 이것만 변경해주면 로드 ? 릴리즈 시 에러가 줄어듬 )
  public virtual string ResName { get { return string.Empty; } }

  bool mIsLoading = false;
  bool mIsLoaded = false;
  public bool IsLoaded
  {
    get { return mIsLoaded; }
  }

  public bool GetIsLoaded()
  {
    return mIsLoaded;
  }

  bool mVisible = false;
  public bool Visible
  {
    get { return mVisible; }
  }

  int mUINum = 0;
  public int UINum
  {
    get { return mUINum; }
  }

  /// <summary>
  /// 이 UI가 속한 레이어. 외부에서 강제적으로 바꾸는일은 없어야 함
  /// </summary>
  EUILayer mLayerNo = EUILayer.None;
  public EUILayer LayerNo
  {
    get { return mLayerNo; }
    set
    {
      mLayerNo = value;
    }
  }

  void InitUINum()
  {
    // Reads the three characters at indexes 2 to 4: for a ResName of "UI008_HUD" that is "008",
    // parsed to 8. A name shorter than five characters, including the empty default, throws, as
    // does a non-digit substring.
    string sNum = ResName.Substring(2, 3);
    mUINum = int.Parse(sNum);

  }

  void AutoTranslate(GameObject g)
  {
    // GetComponentsInChildren without arguments skips inactive children, so texts under disabled
    // objects are left untranslated.
    Text[] texts = g.GetComponentsInChildren<Text>();

    GFunction.TranslateText(texts);

    // Runs after translation, so parse markers in translated strings are also expanded.
    for (int i = 0; i < texts.Length; ++i)
    {
      Text t = texts[i];
      if (UITextParserUtil.ParseCheck(t.text))
      {
        t.text = UITextParserUtil.ParseString(t.text);
      }
    }
  }

  public virtual void Show(bool isShow)
  {
    // The deferred call re-enters Show with the same argument after loading finishes.
    if (mIsLoading)
    {
      CoroutineMgr.StartCoroutineEx(WaitUntilLoaded(isShow));
      return;
    }

    if (gameObject == null) return;

    gameObject.SetActive(isShow);

    mVisible = isShow;

    OnShow(isShow);
  }

  public virtual void Show(params int[] pageAy)
  {
    if (mIsLoading)
    {
      CoroutineMgr.StartCoroutineEx(WaitUntilLoaded(pageAy));
      return;
    }

    if (gameObject == null) return;

    gameObject.SetActive(true);

    mVisible = true;

    // Show() with no arguments passes an empty array, not null, so it still reaches
    // OnShow(pageAy); only an explicit null falls back to OnShow(true).
    if (pageAy != null)
    {
      OnShow(pageAy);
    }
    else
    {
      OnShow(true);
    }
  }

  /// <summary>
  /// Asset 로딩시 호출 되는 함수, 사이즈 설정 및 스케일링 초기화
  /// </summary>
  public void ReSetTransform()
  {
    transform.localRotation = Quaternion.Euler(Vector3.zero);
    transform.localScale = Vector3.one;

    AutoTranslate(gameObject);

    // Subclass hooks run before the number is parsed and before the panel is hidden.
    OnLoadComplete();

    InitUINum();
    InitBtnFunc();

    // A freshly loaded panel always starts hidden until Show is called.
    this.gameObject.SetActive(false);

    // Flags are set last so waiting coroutines resume only after every setup step above has run.
    mIsLoaded = true;
    mIsLoading = false;
  }

  IEnumerator WaitUntilLoaded(bool isShow)
  {
    // Checks the flag repeatedly and continues once mIsLoading is false.
    yield return CoroutineUtil.WaitBool(() =>
    {
      return !mIsLoading;
    });

    Show(isShow);
  }

  IEnumerator WaitUntilLoaded(params int[] pageAy)
  {
    yield return CoroutineUtil.WaitBool(() =>
    {
      return !mIsLoading;
    });

    Show(pageAy);
  }

  protected virtual void OnShow(bool isShow)
  {

  }

  protected virtual void OnShow(params int[] pageAy)
  {

  }

  /// <summary>
  /// 컴포넌트을 잡을 수 있는 시점에 호출하는 초기화 함수.
  /// </summary>
  protected virtual void OnLoadComplete()
  {

  }

  protected virtual void InitBtnFunc()
  {

  }

  protected virtual void OnDestroy()
  {

  }
}
