/*
 * Runs the character-creation scene: it loads the scene, swaps between the male and female models
 * with a tween sequence, and plays their animations. SetValue must supply positions, eases and
 * timings before a swap, because those fields otherwise stay at zero. Load fills the scene and
 * animators once, and Clear tears them down so a later load can run again. sexAnimatorIsPlaying
 * blocks new swaps from the start of ChangeModel until WaterShow runs.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using ResourceManagement;

public class CreateSceneSys : MonoSingleton<CreateSceneSys>
{
    /// <summary>
    /// byte.MaxValue means no model has been chosen yet, so the first ChangeSex always switches.
    /// </summary>
    byte mSex = byte.MaxValue;
    /// <summary>
    /// When this is not byte.MaxValue, WaterShow passes it to ChangeSex once the current swap
    /// reaches its water callback.
    /// </summary>
    public byte showSex = byte.MaxValue;

    bool mIsLoad;

    GameObject mMainGO;
    Animator mSceneAni;
    public Animator mMaleAni;//男
    public Animator mFemaleAni;//女

    private Vector3 mTopPos;
    private Vector3 mDownPos;
    private Ease mExitEase;
    private Ease mInEase;
    private float mSpendTimne;//人物切换时间
    private float mShowWaterTime;//切换水波时间
    private Sequence mSequence;

    public const float PLAY_ANI_TIME = 0.9f;//人物释放动作时间
    public const float PLAY_CHANGE_SEX_ANI_TIME = 4.5f;//人物性别切换动作时间

    /// <summary>
    /// Set to server time plus 4.5 seconds at each swap.
    /// </summary>
    public DateTime LockTime = Singleton<GData>.Inst.mServerDateTime;//人物性别界面CD时间

    public bool sexAnimatorIsPlaying;
    public UI102_CreateRole  UI102;

	public int[] BoySoundAy = new int[]{ 
		2003,2004,2007,2008,2011,2012
	};
	public int[] GirlSoundAy = new int[]{ 
		2001,2002,2005,2006,2009,2010
	};

    public void CreateRole()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI((int)EUINum.Login);
        Handheld.PlayFullScreenMovie("Story.mp4", Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        MonoSingleton<UGUIManager>.Inst.OpenUI(UIID.CreateRole);
        D.log("開始創角");
    }

    public void SetValue(Vector3 toppos,Vector3 downpos,Ease exitease,Ease inease, float time, float watertime)
    {
        mTopPos = toppos;
        mDownPos = downpos;
        mExitEase = exitease;
        mInEase = inease;
        mSpendTimne = time;
        mShowWaterTime = watertime;
    }

    public void LoadCreateScene()
    {
        CoroutineMgr.StartCoroutineEx(Load());
    }

    public void Clear()
    {
        if (mMainGO)
            Destroy(mMainGO);

        if (mSequence!=null)
        {
            mSequence.Complete();
        }

        mIsLoad = false;
        mMainGO = null;
        mSceneAni = null;
        mMaleAni = null;
        mFemaleAni = null;
        mSex = byte.MaxValue;
    }

    public void ChangeSex(byte type)
    {
        // Swaps are ignored before the scene loads, while a swap is running, or when the requested
        // sex is already shown.
        if (!mMainGO)
            return;

        if (sexAnimatorIsPlaying)
            return;

        if (mSex == type)
            return;
        mSex = type;
        if (type == (byte)HeroEntity.SEX.MALE)
        {
            ChangeModel(mFemaleAni, mMaleAni);
        }
        else
        {
            ChangeModel(mMaleAni, mFemaleAni);
        }
    }

	public void ChangeArms()
	{
		if (!mMainGO)
			return;
	}

    public void PlayAni(EPlayAniType type)
    {
        // Any value other than male, including the unset byte.MaxValue, picks the female animator.
        GFunction.PlayAnimator(mSex == (byte)HeroEntity.SEX.MALE ? mMaleAni : mFemaleAni, type);
    }
    public void RefreshQuickLoginInfo()
    {
        // The UI lookup is cached on first use; quick-login info is shown only while that screen
        // is active and enabled.
        if (MonoSingleton<CreateSceneSys>.Inst.UI102 == null) MonoSingleton<CreateSceneSys>.Inst.UI102 = MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIID.CreateRole) as UI102_CreateRole;
        if (MonoSingleton<CreateSceneSys>.Inst.UI102 != null && MonoSingleton<CreateSceneSys>.Inst.UI102.isActiveAndEnabled) 
        {
            MonoSingleton<CreateSceneSys>.Inst.UI102.ShowQuickLoginInfo(Singleton<SettingSys>.Inst.isSend001_080);
        }
    }
    private void WaterShow()
    {

        // Runs as the sequence's timed callback: it triggers the scene's JumpIn state and unlocks
        // swaps, then ChangeSex applies any pending showSex.
        if (sexAnimatorIsPlaying)
        {
            mSceneAni.SetTrigger("JumpIn");
            sexAnimatorIsPlaying = false;
        }

        if (showSex != byte.MaxValue)
            ChangeSex(showSex);
    }

    private void InEnd()
    {
        PlayAni(EPlayAniType.Victory);
    }

    private void ExitEnd()
    {
        PlayAni(EPlayAniType.Fall);
    }

	public bool isShowAni;
    private void ChangeModel(Animator oldmodel, Animator newmodel)
    {
        sexAnimatorIsPlaying = true;
        LockTime = Singleton<GData>.Inst.ServerDateTime.AddSeconds(PLAY_CHANGE_SEX_ANI_TIME);
		MonoSingleton<CreateSceneSys>.Inst.isShowAni = true;
		GFunction.PlayAnimator(oldmodel, EPlayAniType.Jump);


        // The old model rises to mTopPos, then the new one drops to mDownPos, each over
        // mSpendTimne. With 1 second each, for example, the sequence lasts 2 seconds, while the
        // water callback fires at mShowWaterTime regardless of that order.
        mSequence = DOTween.Sequence().OnKill(delegate () { mSequence = null; });
        mSequence.Append(oldmodel.transform.DOLocalMove(mTopPos, mSpendTimne).SetEase(mExitEase).OnComplete(delegate()
        {
            ExitEnd();
        }));
        mSequence.Append(newmodel.transform.DOLocalMove(mDownPos, mSpendTimne).SetEase(mInEase).OnComplete(delegate()
        {
            InEnd();
        }));

        mSequence.InsertCallback(mShowWaterTime, delegate() { WaterShow(); });
    }


    IEnumerator Load()
    {
        // mIsLoad blocks a second load until Clear resets it.
        if (mIsLoad)
            yield break;
        mIsLoad = true;
        RMSUnityObject rmsobj = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>("CreateScene",rmsobj)).coroutine;
        if (rmsobj.data)
        {
            mMainGO = GameObject.Instantiate(rmsobj.data) as GameObject;
            mMainGO.transform.SetParent(transform);

            // Children are found by name under this object, which now contains the instantiated
            // scene; both models play at half speed.
            mSceneAni = GameObjectUtil.FindChildGameObjectByName(gameObject, "CCS").GetComponent<Animator>();
            mMaleAni = GameObjectUtil.FindChildGameObjectByName(gameObject, "PB_001").GetComponent<Animator>();
            mMaleAni.speed = 0.5f;
            mMaleAni.gameObject.AddComponent<AniControl>();
            mFemaleAni = GameObjectUtil.FindChildGameObjectByName(gameObject, "PG_001").GetComponent<Animator>();
            mFemaleAni.speed = 0.5f;
            mFemaleAni.gameObject.AddComponent<AniControl>();
        }
        rmsobj.DelObj();

        sexAnimatorIsPlaying = false;

        // Starting from no choice, this runs ChangeModel(female, male), so the male drops in. If
        // loading failed, mMainGO is null and nothing happens.
        ChangeSex((byte)HeroEntity.SEX.MALE);
    }
}
