/*
 * Loads and caches character model assets and hands out pooled BodyController instances built from
 * them. The LoadCombineModel coroutine must finish first. It fetches a complete prefab for the OB
 * and MOB genders, and a slot, texture, animator and material for all others, storing each asset
 * in a static dictionary keyed by asset name. CreateBody reads only those dictionaries and returns
 * null if anything is missing. ReturnBody sends a body's bones and the body back to their pools. A
 * static set of in-progress names keeps two LoadCombineModel calls from loading the same model at
 * once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ResourceManagement;

public class CombineBodySys : Singleton<CombineBodySys>
{
    const int INIT_BODYPOOL_NUM = 60;
    
    /// <summary>
    /// Static caches keyed by asset name, such as "C00042_slot" for showID 42; entries stay until
    /// UnloadAllCombineModel runs.
    /// </summary>
    public static Dictionary<string , UnityEngine.Object> slotResources = new Dictionary<string , UnityEngine.Object>();
    public static Dictionary<string , UnityEngine.Object> textureResources = new Dictionary<string , UnityEngine.Object>();
    public static Dictionary<string , UnityEngine.Object> animatorResources = new Dictionary<string , UnityEngine.Object>();
    public static Dictionary<string, UnityEngine.Object> completeResources = new Dictionary<string, UnityEngine.Object>();
    
    // entity
    private GameObject mEmptyBody;
    private GameObject mBodyRoot;
    private MonoBehaviourPool<BodyController> mBodyPool;

    private GameObject mEmptyBodyCollider;
    private GameObject mBodyColliderRoot;
    private GameObjectPool mBodyColliderPool;

    /// <summary>
    /// Model names being loaded right now; LoadCombineModel waits while its name is in this set.
    /// </summary>
    private static HashSet<string> combiningResources = new HashSet<string>();
    
    /// <summary>
    /// A name that is already cached returns at once. A failed load adds nothing, so CreateBody
    /// later finds no entry. The second ContainsKey check covers another coroutine adding the same
    /// name during the wait, for example when two models share one animator id.
    /// </summary>
    private static IEnumerator GetSlot(string assetName)
    {
        if (slotResources.ContainsKey(assetName))
        {
            yield break;
        }
        RMSUnityObject tempObject = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<ModelSlot>(assetName, tempObject)).coroutine;
        if (!tempObject.data)
        {
            tempObject.DelObj();
            yield break;
        }
        if (!slotResources.ContainsKey(assetName))
        {
            slotResources.Add(assetName, tempObject.data);
        }
        tempObject.DelObj();
    }

    /// <summary>
    /// Same steps as GetSlot, for a Texture.
    /// </summary>
    private static IEnumerator GetTexture(string assetName)
    {
        if (textureResources.ContainsKey(assetName))
        {
            yield break;
        }
        RMSUnityObject tempObject = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<Texture>(assetName, tempObject)).coroutine;
        if (!tempObject.data)
        {
            tempObject.DelObj();
            yield break;
        }

        if (!textureResources.ContainsKey(assetName))
        {
            textureResources.Add(assetName, tempObject.data);
        }
        tempObject.DelObj();
    }

    /// <summary>
    /// Same steps as GetSlot, for an AnimatorSlot.
    /// </summary>
    private static IEnumerator GetAnimator(string assetName)
    {
        if (animatorResources.ContainsKey(assetName))
        {
            yield break;
        }
        RMSUnityObject tempObject = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<AnimatorSlot>(assetName , tempObject)).coroutine;
        if (!tempObject.data)
        {
            tempObject.DelObj();
            yield break;
        }

        if (!animatorResources.ContainsKey(assetName))
        {
            animatorResources.Add(assetName, tempObject.data);
        }
        tempObject.DelObj();
    }

    /// <summary>
    /// Same steps as GetSlot, for a complete prefab GameObject.
    /// </summary>
    private static IEnumerator GetComplete(string assetName)
    {
        if (completeResources.ContainsKey(assetName))
        {
            yield break;
        }
        RMSUnityObject tempObject = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(assetName, tempObject)).coroutine;
        if (!tempObject.data)
        {
            tempObject.DelObj();
            yield break;
        }
        if (!completeResources.ContainsKey(assetName))
        {
            completeResources.Add(assetName, tempObject.data);
        }
        tempObject.DelObj();
    }
    
    public IEnumerator LoadCombineModel(Appearance appearance , bool iscomplete = false)
    {
        // Only OB and MOB appearances may ask for a complete load; any other appearance with
        // iscomplete set logs and stops before taking the name lock.
        if (iscomplete && !GUtil.In(appearance.gender , EGender.OB , EGender.MOB))
        {
            D.error(string.Format("Loadcombine Error : {0}", appearance.showID));
            yield break;
        }
        string loadname = GFunction.GetModelPrefabName(appearance.showID);
        // Yields one frame at a time until no other call holds this model name, then holds the
        // name until every load below has finished.
        while (combiningResources.Contains(loadname))
        {
            yield return null;
        }
        combiningResources.Add(loadname);

        // Names pad the id to five digits: showID 42 and animatorID 7 give C00042_Prefab, or
        // C00042_slot, C00042_Texture and A00007.
        if (GUtil.In(appearance.gender , EGender.OB , EGender.MOB))
        {
		    yield return CoroutineMgr.StartCoroutineEx(GetComplete(string.Format("C{0:00000}_Prefab", appearance.showID))).coroutine;
        }
        else
        {
            // CreateBody takes its material from MaterialSys, so its materials are loaded along
            // with the other assets.
            yield return CoroutineMgr.StartCoroutineEx(MaterialSys.Inst.LoadMaterial()).coroutine;
            yield return CoroutineMgr.StartCoroutineEx(GetSlot(string.Format("C{0:00000}_slot", appearance.showID))).coroutine;
            yield return CoroutineMgr.StartCoroutineEx(GetTexture(string.Format("C{0:00000}_Texture", appearance.showID))).coroutine;
		    yield return CoroutineMgr.StartCoroutineEx(GetAnimator(string.Format("A{0:00000}", appearance.animatorID))).coroutine;
        }
        combiningResources.Remove(loadname);
    }

    /// <summary>
    /// Builds a body only from assets that are already cached, and returns null when any needed
    /// entry is missing, so callers must run LoadCombineModel for the same appearance first.
    /// Combined bodies take their bone objects from the collider pool, and isPlayer picks
    /// ModelToonyEx over ModelToony.
    /// </summary>
    public BodyController CreateBody(Appearance appearance,bool isPlayer = false)
    {
        BodyController body = null;
        Material material = null;
        UnityEngine.Object cachedslot = null;
        UnityEngine.Object cachedtexture = null;
        UnityEngine.Object cachedanimator = null;
        UnityEngine.Object cachedComplete = null;
        
        if (GUtil.In(appearance.gender , EGender.OB , EGender.MOB))
        {
            if (completeResources.TryGetValue(string.Format("C{0:00000}_Prefab", appearance.showID), out cachedComplete))
            {
                body = mBodyPool.GetObject();
                body.DoStart(cachedComplete, 0);
            }
        }
        else
        {
            if (slotResources.TryGetValue(string.Format("C{0:00000}_slot", appearance.showID), out cachedslot)
                && textureResources.TryGetValue(string.Format("C{0:00000}_Texture", appearance.showID), out cachedtexture)
                && animatorResources.TryGetValue(string.Format("A{0:00000}", appearance.animatorID), out cachedanimator))
            {
                material = isPlayer ? MaterialSys.Inst.GetMaterial(MaterialSys.EMaterial.ModelToonyEx) : MaterialSys.Inst.GetMaterial(MaterialSys.EMaterial.ModelToony);
                body = mBodyPool.GetObject();
                body.DoStart(mBodyColliderPool, cachedslot as ModelSlot, cachedtexture as Texture, cachedanimator as AnimatorSlot, material, appearance);
            }
        }
        return body;
    }

    public void ReturnBody(BodyController body)
    {
        // Bones go back to the collider pool before the body itself is pooled.
        if (!body) return;
        List<GameObject> boneList = body.BoneList;
        if(boneList != null)
        {
            for(int i = 0; i < boneList.Count;++i)
            {
                mBodyColliderPool.Store(boneList[i]);
            }
        }
        mBodyPool.PoolObject(body);
    }


    private IEnumerator GetCompleteBody<T>(Appearance appearance , T Data , Action<UnityEngine.Object, T> EndFunc)
    {
        // The cache lookup below uses GetModelPrefabName plus "_Prefab". It hits only when that
        // name equals the C-plus-five-digit key LoadCombineModel stores; otherwise, or when the
        // load failed, EndFunc receives null. Data is passed through unchanged.
        string combinedName = GFunction.GetModelPrefabName(appearance.showID) + "_Prefab";
        yield return CoroutineMgr.StartCoroutineEx(LoadCombineModel(appearance , true)).coroutine;

        UnityEngine.Object cachedModel = null;
        if (!completeResources.TryGetValue(combinedName, out cachedModel))
        {
            cachedModel = null;
        }
        if (EndFunc != null)
            EndFunc(cachedModel , Data);
    }

    /// <summary>
    /// Returns at once; EndFunc runs later, when the coroutine finishes.
    /// </summary>
    public void CreatCompleteBody<T>(Appearance appearance , T Data , Action<UnityEngine.Object, T> EndFunc)
    {
        CoroutineMgr.StartCoroutineEx(this.GetCompleteBody<T>(appearance, Data, EndFunc));
    }

    private void UnloadCombineModel(string name)
    {
    }

    /// <summary>
    /// Clearing the in-progress set also lets any coroutine waiting in LoadCombineModel go ahead.
    /// Bodies already built keep the assets they were given.
    /// </summary>
    public void UnloadAllCombineModel()
    {
        slotResources.Clear();
        textureResources.Clear();
        animatorResources.Clear();
        completeResources.Clear();
        combiningResources.Clear();
    }

    /// <summary>
    /// Both roots sit under the RoleFactory singleton. The body pool is given the MakePrefab
    /// template and an initial count of 60. The collider pool uses EmptyBodyCollider as its
    /// template for the bone objects that combined bodies arrange into skeletons.
    /// </summary>
    protected override void Init()
    {
        mBodyRoot = new GameObject("BodyRoot");
        mBodyRoot.transform.SetParent(MonoSingleton<RoleFactory>.Inst.transform);
        mBodyRoot.transform.localPosition = Vector3.zero;
        mBodyRoot.transform.localRotation = Quaternion.identity;
        mBodyRoot.transform.localScale = Vector3.one;
        mEmptyBody = BodyController.MakePrefab();
        mEmptyBody.transform.SetParent(mBodyRoot.transform);
        mEmptyBody.transform.localPosition = Vector3.zero;
        mEmptyBody.transform.localRotation = Quaternion.identity;
        mEmptyBody.transform.localScale = Vector3.one;
        mBodyPool = new MonoBehaviourPool<BodyController>(mBodyRoot.transform,
            INIT_BODYPOOL_NUM,
            mEmptyBody,
            Vector3.zero,
            Quaternion.identity);

        mBodyColliderRoot = new GameObject("BodyColliderRoot");
        mBodyColliderRoot.transform.SetParent(MonoSingleton<RoleFactory>.Inst.transform);
        mBodyColliderRoot.transform.localPosition = Vector3.zero;
        mBodyColliderRoot.transform.localRotation = Quaternion.identity;
        mBodyColliderRoot.transform.localScale = Vector3.one;
        mEmptyBodyCollider = new GameObject("EmptyBodyCollider");
        mEmptyBodyCollider.transform.SetParent(mBodyColliderRoot.transform);
        mEmptyBodyCollider.transform.localPosition = Vector3.zero;
        mEmptyBodyCollider.transform.localRotation = Quaternion.identity;
        mEmptyBodyCollider.transform.localScale = Vector3.one;
        mBodyColliderPool = new GameObjectPool(mEmptyBodyCollider, Vector3.zero, Quaternion.identity, mBodyColliderRoot.transform);
    }

    protected override void OnDestroyInst()
    {
    }
}
