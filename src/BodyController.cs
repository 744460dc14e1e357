/*
 * Builds and tears down a character body in one of two forms. A combined body is made of pooled
 * empty bone objects arranged from a ModelSlot and skinned by the base renderer and animator that
 * are reused on every start. A complete body is a prefab instance placed under this object.
 * DoStart sets up one form, and DoClear undoes whichever is active, telling them apart by whether
 * CompleteBody is set.
 */
using UnityEngine;
using System.Collections.Generic;
using ResourceManagement;

public class BodyController : MonoBehaviourEx , IRecycled
{
    /// <summary>
    /// Set only by the prefab-based DoStart. While it is non-null, DoClear treats the body as
    /// complete and destroys this instance.
    /// </summary>
    public GameObject CompleteBody;

    public Animator Animator;
    public MeshRenderer MeshRenderer;
    public SkinnedMeshRenderer SkinnedMeshRenderer;
    public RoleVisibleNotify RoleVisibleNotify;
    /// <summary>
    /// Bones taken from the pool by the combined DoStart, unique by name and in first-seen order;
    /// ModelSlot.boneIndex values count from one over this list.
    /// </summary>
    public List<GameObject> BoneList;

    public EffectData BaseEffectdata;

    /// <summary>
    /// Permanent components made by MakePrefab; the combined DoStart points Animator and
    /// SkinnedMeshRenderer at them, so each reuse overwrites their setup.
    /// </summary>
    public Animator baseAnimator;
    public SkinnedMeshRenderer baseSkinnedMeshRenderer;

    /// <summary>
    /// Template for pooled bodies: an inactive root with a disabled Animator, plus a child named
    /// Render with a disabled SkinnedMeshRenderer and a RoleVisibleNotify.
    /// </summary>
    public static GameObject MakePrefab()
    {
        GameObject entityObj = new GameObject("EmptyBody");
        BodyController entityController = entityObj.AddComponent<BodyController>();

        GameObject render = new GameObject("Render");
        render.transform.SetParent(entityObj.transform);

        entityController.baseAnimator = entityObj.AddComponent<Animator>();
        entityController.baseAnimator.enabled = false;

        entityController.baseSkinnedMeshRenderer = render.AddComponent<SkinnedMeshRenderer>();
        entityController.baseSkinnedMeshRenderer.enabled = false;
        
        entityController.RoleVisibleNotify = render.AddComponent<RoleVisibleNotify>();

        GameObject.DontDestroyOnLoad(entityObj);
        entityObj.SetActive(false);
        return entityObj;
    }

    public void DoReset()
    {
    }

    /// <summary>
    /// A complete body only drops its references, since its components go with the destroyed
    /// instance. A combined body also strips controller, texture, material, mesh and bones, so the
    /// base components keep nothing from the last model.
    /// </summary>
    public void DoClear()
    {
        if (Animator)
        {
            if (CompleteBody)
            {
                Animator.Stop();
                Animator.enabled = false;
                Animator = null;
            }
            else
            {
                Animator.Stop();
                Animator.runtimeAnimatorController = null;
                Animator.enabled = false;
                Animator = null;
            }
        }

        if (MeshRenderer)
        {
            MeshRenderer = null;
        }

        if (SkinnedMeshRenderer)
        {
            if (CompleteBody)
            {
                SkinnedMeshRenderer = null;
            }
            else
            {
                if (SkinnedMeshRenderer.sharedMaterial)
                {
                    // This material is the per-body copy made in DoStart, so clearing its texture
                    // touches no other body.
                    SkinnedMeshRenderer.sharedMaterial.mainTexture = null;
                }
                SkinnedMeshRenderer.material = null;
                SkinnedMeshRenderer.sharedMesh = null;
                SkinnedMeshRenderer.bones = null;
                SkinnedMeshRenderer.enabled = false;
                SkinnedMeshRenderer = null;
            }
        }
        if (BaseEffectdata != null)
        {
            EffectSys.Inst.Return(BaseEffectdata);
        }
        BaseEffectdata = null;

        if (CompleteBody)
        {
            GameObject.Destroy(CompleteBody);
            CompleteBody = null;
        }
        // Only the list is emptied here; the bone objects are stored back into the collider pool
        // by CombineBodySys.ReturnBody.
        BoneList.Clear();
    }

    public void DoStart(GameObjectPool objpool ,
        ModelSlot modelSlot ,
        Texture texture ,
        AnimatorSlot animatorSlot ,
        Material material , Appearance appearance)
    {
        // This check only logs, and setup continues with whatever inputs were given.
        if (!modelSlot || !texture || !animatorSlot || !material)
        {
            D.log("CreatBodyError");
        }
        CompleteBody = null;
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = Quaternion.identity;
        this.transform.localScale = Vector3.one;

        GameObject tempObj;
        Transform parentObj;
        Dictionary<string, GameObject> boneDic = new Dictionary<string, GameObject>();
        string bname = string.Empty;
        // The arrays are parallel: prefabBonesParent[i] names the parent of prefabBones[i]. A
        // length mismatch aborts before any bone is taken from the pool.
        if (modelSlot.prefabBones.Length != modelSlot.prefabBonesParent.Length)
        {
            D.error(string.Format("Body Start Error : {0}", modelSlot.name));
            return;
        }
        if (BoneList == null) BoneList = new List<GameObject>();

        for (int i = 0; i < modelSlot.prefabBones.Length; i++)
        {
            bname = modelSlot.prefabBones[i];
            tempObj = objpool.New();
            tempObj.name = bname;
            tempObj.layer = appearance.layer;

            tempObj.transform.SetParent(this.transform);
            TransformUtil.ReSetLocalAll(tempObj.transform);

            // A repeated name keeps the first bone; the extra pooled object goes straight back and
            // is left out of BoneList.
            if (!boneDic.ContainsKey(bname))
            {
                boneDic.Add(bname, tempObj);
                BoneList.Add(tempObj);
            }
            else
            {
                D.error(string.Format("Bone Name Error ShowID : {0} BoneName : {1}", modelSlot.name , bname));
                objpool.Store(tempObj);
            }
        }

        // A bone whose parent name is not a bone keeps the body as its parent. Example:
        // prefabBones {Bip001, Spine} with parents {Body, Bip001}, where no bone is named Body,
        // moves Spine under Bip001 and leaves Bip001 under the body.
        for (int i = 0; i < modelSlot.prefabBonesParent.Length; i++)
        {
            bname = modelSlot.prefabBonesParent[i];
            if (boneDic.ContainsKey(bname))
            {
                parentObj = boneDic[bname].transform;
                boneDic[modelSlot.prefabBones[i]].transform.SetParent(parentObj);
            }
        }
        // effectName must be a bone name that contains an underscore: the whole name picks the
        // parent bone, and the second underscore-separated part is the effect id. Example: "Fx_12"
        // attaches effect 12 to bone Fx_12; a missing bone or no underscore throws.
        if (!string.IsNullOrEmpty(modelSlot.effectName))
        {
            var items = modelSlot.effectName.Split('_');
            var parent = boneDic[modelSlot.effectName].transform;
            BaseEffectdata = EffectSys.Inst.Play((EShowParticle)(byte)2,
                (ushort)StringUtil.ToInt(items[1]),
                appearance.layer,
                true ,
                parent);
        }

        List<Transform> boneArray = new List<Transform>();
        int index = 0;
        // Indices count from one. Example: boneIndex {1, 3} binds BoneList[0] and BoneList[2], in
        // that order, as the renderer's bones.
        for (int i = 0; i < modelSlot.boneIndex.Length; i++)
        {
            index = modelSlot.boneIndex[i];
            boneArray.Add(BoneList[index - 1].transform);
        }

        SkinnedMeshRenderer = baseSkinnedMeshRenderer;
        SkinnedMeshRenderer.gameObject.layer = appearance.layer;
        SkinnedMeshRenderer.bones = boneArray.ToArray();
        SkinnedMeshRenderer.sharedMesh = modelSlot.mesh;
        SkinnedMeshRenderer.localBounds = modelSlot.rendererLocalBounds;
        // The material is copied per body so that setting mainTexture on the next line changes
        // only this body, not the material the caller passed in.
        SkinnedMeshRenderer.material = new Material(material);
        SkinnedMeshRenderer.sharedMaterial.mainTexture = texture;
        SkinnedMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        SkinnedMeshRenderer.receiveShadows = false;
        SkinnedMeshRenderer.enabled = false;

        Animator = baseAnimator;
        Animator.enabled = true;

        Animator.gameObject.layer = appearance.layer;
        Animator.runtimeAnimatorController = animatorSlot.animator;

        RoleVisibleNotify.enabled = true;
    }

    /// <summary>
    /// Sets up a complete body from a prefab; objpool is instantiated here, not used as a pool. If
    /// it is null, CompleteBody stays null and the lookups below throw.
    /// </summary>
    public void DoStart(Object objpool , int layer = 0)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        if (objpool)
        {
            CompleteBody = GameObject.Instantiate(objpool) as GameObject;
            CompleteBody.transform.SetParent(this.transform);
        }
        // The notifier on the base Render object is switched off, and a new one is added to the
        // renderer found inside the instance, trying the skinned renderer first and then a plain
        // MeshRenderer.
        RoleVisibleNotify.enabled = false;
        Animator = CompleteBody.transform.GetComponentInChildren<Animator>();
        SkinnedMeshRenderer = CompleteBody.transform.GetComponentInChildren<SkinnedMeshRenderer>();

        if (SkinnedMeshRenderer)
        {
            SkinnedMeshRenderer.gameObject.AddComponent<RoleVisibleNotify>();
        }
        else
        {
            MeshRenderer = CompleteBody.transform.GetComponentInChildren<MeshRenderer>();
            if (MeshRenderer)
            {
                MeshRenderer.gameObject.AddComponent<RoleVisibleNotify>();
            }
        }
    }
}
