/*
 * Sets up and drives the battle stage. Init runs as a coroutine: it builds a BattleObject under
 * BattleSys that holds a loaded position marker and a BattleStage root, preloads two effects and
 * sets the loaded flag. InitBattleScene then lays terrain blocks under that root, ShowPosEffect
 * and HidePosEffect toggle two marker effects, and BattleSceneMove slides the root backwards one
 * step per call. Init must finish before the other methods run, since they use the objects it
 * creates.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class BattleCour
{
    private GameObject mBattleObject;
    private GameObject mBattleSceneRoot;
    private BattlePositionControl mBattlePosition;

    private EffectData mRPosEffect;
    private EffectData mLPosEffect;

    private bool isLoaded;
    private bool isMoveEnd;

    public BattleCour() { }

    public IEnumerator Init()
    {
        // A second Init skips all loading and only rewinds the stage root to its start, undoing
        // the offsets added by BattleSceneMove.
        if (isLoaded)
        {
            mBattleSceneRoot.transform.localPosition = Vector3.zero;
            yield break;
        }

        if (!mBattleObject)
        {
            mBattleObject = new GameObject("BattleObject");
            mBattleObject.transform.SetParent(BattleSys.Inst.transform);
        }

        if (!mBattlePosition)
        {
            RMSUnityObject rmsobj = new RMSUnityObject();
            GameObject go = null;
            // Waits for the resource load to finish before rmsobj.data is read; the handle is
            // released right after the instance is made.
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<UnityEngine.Object>("BtlPoint", rmsobj)).coroutine;
            go = Object.Instantiate(rmsobj.data) as GameObject;
            go.name = "BattlePoint";         
			go.transform.SetParent(mBattleObject.transform);            
			mBattlePosition = go.AddMissingComponent<BattlePositionControl>();
            rmsobj.DelObj();
            rmsobj = null;
            go = null;
        }

        mBattleObject.transform.position = BattleSys.Inst.BattleScenePos;

        if (mBattleSceneRoot == null)
        {
            mBattleSceneRoot = new GameObject();
            mBattleSceneRoot.name = "BattleStage";
            mBattleSceneRoot.transform.SetParent(mBattleObject.transform);
            mBattleSceneRoot.transform.localPosition = Vector3.zero;
        }

        // Both effects that ShowPosEffect plays are preloaded here, before isLoaded is set.
        yield return CoroutineMgr.StartCoroutineEx(EffectSys.PreLoad(EShowParticle.Model, 4036)).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(EffectSys.PreLoad(EShowParticle.Model, 4037)).coroutine;
        isLoaded = true;
        yield return null;
    }

    public bool Loaded { get { return isLoaded; } }
    public BattlePositionControl BattlePos { get { return mBattlePosition; } set { mBattlePosition = value; } }

    public void SetObjectActive(bool isActive)
    {
        if (mBattlePosition)
            mBattlePosition.gameObject.SetActive(isActive);
        if (mBattleSceneRoot)
            mBattleSceneRoot.SetActive(isActive);
    }

    public void HidePosEffect()
    {
        if (mLPosEffect != null && mLPosEffect.gameObject)
        {
            mLPosEffect.gameObject.SetActive(false);
        }

        if (mRPosEffect != null && mRPosEffect.gameObject)
        {
            mRPosEffect.gameObject.SetActive(false);
        }
    }

    public void ShowPosEffect()
    {
        // Each effect is created on the first call and only reactivated afterwards; mRPosEffect
        // sits 5 units ahead and mLPosEffect 5 units behind BattleObject along z.
        if (mRPosEffect == null)
        {
            mRPosEffect = EffectSys.Inst.Play(EShowParticle.Model, 4036, true, mBattleObject.transform, false, new Vector3(0, 0, 5));
        }
        else
        {
            if (mRPosEffect.gameObject)
                mRPosEffect.gameObject.SetActive(true);
        }

        if (mLPosEffect == null)
        {
            mLPosEffect = EffectSys.Inst.Play(EShowParticle.Model, 4037, true, mBattleObject.transform, false, new Vector3(0, 0, -5));
        }
        else
        {
            if (mLPosEffect.gameObject)
                mLPosEffect.gameObject.SetActive(true);
        }

    }

    public void InitBattleScene()
    {
        GameObject[] objarray = MergeTerrainSys.Inst.GetBattleBlock();
        
        // Blocks are spaced 90 units apart along z in array order: block 0 at z 0, block 1 at 90,
        // block 2 at 180.
        for (int i = 0; i < objarray.Length; i++)
        {
            objarray[i].transform.SetParent(mBattleSceneRoot.transform);
            objarray[i].transform.localPosition = new Vector3(0, 0, i * 90);
			objarray[ i ].SetActive( true );
		}
    }

    public IEnumerator BattleSceneMove()
    {
        isMoveEnd = false;
        // Each call moves the root 22.5 units back, so four calls cross one 90-unit block; the
        // duration scales with BattleSpeed, so a speed of 0.5 gives 1 second.
        Vector3 target = mBattleSceneRoot.transform.localPosition + new Vector3(0, 0, -22.5f);
        DOTween.To(() => { return mBattleSceneRoot.transform.localPosition; },
        x => { mBattleSceneRoot.transform.localPosition = x; },
        target,
        2.0f * BattleActShow.Inst.BattleSpeed).SetEase(Ease.Linear).OnComplete(() => { isMoveEnd = true; });

        // The coroutine resumes only after the tween's OnComplete sets isMoveEnd, so callers can
        // yield on the whole move.
        yield return CoroutineUtil.WaitBool(() => { return isMoveEnd; });
    }
}
