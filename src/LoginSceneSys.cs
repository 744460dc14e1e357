/*
 * Loads the login scene prefab once under this object, then plays a tween that pops in the login
 * page. Later loads only replay the tween, until Clear destroys the instance and resets the loaded
 * flag.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class LoginSceneSys : MonoSingleton<LoginSceneSys>
{
    bool mIsLoad;
    GameObject mMainGO;
	UI101_Login mLoginPage;
    Sequence mySequence;

    public void LoadLoginScene()
    {
        CoroutineMgr.StartCoroutineEx(Load());
    }

    public void Clear()
    {
        if(mySequence!=null)
        {
            mySequence.Kill(false);
        }
        if (mMainGO)
        {
            GameObject.Destroy(mMainGO);
        }
        mIsLoad = false;
        mMainGO = null;
    }

	// 播放登录界面
	void PlayLogin()
	{
		if(mySequence!=null)
			mySequence.Kill(false);
		mySequence = DOTween.Sequence();
		// Timeline: wait 3 s, scale the login page to full size over 0.2 s with OutBack, wait 0.8
		// s, then run the callback, about 4 s in total.
		mySequence.AppendInterval(3f);
		mySequence.Append(mLoginPage.transform.DOScale(Vector3.one,0.2f).SetEase(Ease.OutBack));
		mySequence.AppendInterval(0.8f);
		mySequence.AppendCallback(delegate {
			// The login UI is unlocked and page 58 opened only when a notice list is present.
			if(Singleton<GData>.Inst.NoticeList != null)
			{
                UI101_Login l_cActionGUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)BaseUIGuide.UI_LOGIN) as UI101_Login;

                if(l_cActionGUI)
                    l_cActionGUI.UnLock();

				MonoSingleton<UGUIManager>.Inst.NextPage(58);
			}
		});	
	}

    // 加载场景
    IEnumerator Load()
    {
        if (!mLoginPage)
        {
            mLoginPage = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)BaseUIGuide.UI_LOGIN) as UI101_Login;
        }

        // 如果已加载 播放动画
        if (mIsLoad)
        {
            PlayLogin();
            yield break;
        }

        // The flag is set before the load yields, so a second call that arrives during loading
        // takes the replay branch straight away.
        mIsLoad = true;

        RMSUnityObject rmsobj = new RMSUnityObject();

        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>("LoginScene", rmsobj)).coroutine;

        if (rmsobj.data)
        {
            mMainGO = GameObject.Instantiate(rmsobj.data) as GameObject;
            mMainGO.transform.SetParent(this.transform);
        }

        // DelObj runs whether or not the asset loaded.
        rmsobj.DelObj();

        // 播放登录效果
        PlayLogin();
    }
}
