/*
 * Builds and recycles an invisible box-collider object for map blocks. MakePrefab creates the
 * inactive, scene-persistent template that a pool clones. SetInfo places the collider in local
 * space and marks terrain. DoClear undoes that before the object goes back to the pool.
 */
using UnityEngine;
using ResourceManagement;
public class BlockColliderController : MonoBehaviourEx, IRecycled
{
    public BoxCollider mCollider;
    
    public static GameObject MakePrefab()
    {
        GameObject obj = new GameObject("EmptyBlockCollider");

        BlockColliderController m = obj.AddComponent<BlockColliderController>();

        m.mCollider = obj.AddComponent<BoxCollider>();

        GameObject.DontDestroyOnLoad(obj);
        obj.SetActive(false);

        return obj;
    }


    public void DoStart(Vector3 pos, Mesh mesh, Material material)
    {
        transform.position = pos;

    }

    public void DoReset()
    {
    }


    public void DoClear()
    {
        transform.localPosition = Vector3.one;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        transform.localScale = Vector3.one;

        gameObject.tag = "Untagged";
        gameObject.layer = 0;
    }

    /// <summary>
    /// Rotation is given as Euler degrees. Only the terrain case touches tag and layer, so a
    /// non-terrain reuse relies on DoClear having restored "Untagged" and layer 0.
    /// </summary>
    public void SetInfo(bool isterrain, Vector3 pos, Vector3 rot, Vector3 scale) {
        transform.localPosition = pos;
        transform.localRotation = Quaternion.Euler(rot);
        transform.localScale = scale;

        if (isterrain) {
            gameObject.tag = "Terrain";
            gameObject.layer = 30;
        }
    }
}
