/*
 * Pooled mesh object for one map block, which also holds a water block reference and lists of
 * child blocks, colliders and effects. DoStart assigns the shared mesh and material. DoClear
 * strips everything the block picked up while in use, so the next user gets a plain renderer.
 */
using UnityEngine;
using System.Collections.Generic;
using ResourceManagement;
using DG.Tweening;
public class BlockController : MonoBehaviourEx, IRecycled
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public BlockController Water;
    public List<BlockController> ObjList;
    public List<BlockColliderController> ColliderList;
    public List<BlockEffectController> EffectList;

    public static GameObject MakePrefab()
    {
        GameObject obj = new GameObject("EmptyBlock");


        BlockController m = obj.AddComponent<BlockController>();

        m.MeshFilter = obj.AddComponent<MeshFilter>();
        m.MeshRenderer = obj.AddComponent<MeshRenderer>();

        GameObject.DontDestroyOnLoad(obj);
        obj.SetActive(false);

        return obj;
    }


    public void DoReset()
    {
    }


    public void DoClear()
    {
        // BoxCollider and MapBlock components are added to the block from outside while it is in
        // use; Destroy removes them at the end of the frame, not at once.
        BoxCollider col = GetComponent<BoxCollider>();
        if (col)
        {
            GameObject.Destroy(col);
        }

        MapBlock map = GetComponent<MapBlock>();
        if (map)
        {
            GameObject.Destroy(map);
        }

        gameObject.tag = "Untagged";

        MeshFilter.sharedMesh = null;
        MeshRenderer.sharedMaterial = null;
        // DoStart turns shadows off for isvp blocks, so the default is restored here.
        MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        Water = null;

        ObjList.Clear();
        ColliderList.Clear();
        EffectList.Clear();

        transform.position = Vector3.zero;
    }

    public void DoStart(Mesh mesh, Material material, bool isvp = false)
    {
        MeshFilter.sharedMesh = mesh;
        MeshRenderer.sharedMaterial = material;

        if (isvp)
        {
            MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }
}
