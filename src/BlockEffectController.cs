/*
 * Pooled anchor that plays a particle effect through EffectSys and hands that effect back when the
 * anchor is recycled.
 */
using UnityEngine;
using ResourceManagement;
public class BlockEffectController : MonoBehaviourEx, IRecycled
{
    private EffectData effectData;

    public static GameObject MakePrefab()
    {
        GameObject obj = new GameObject("EmptyBlockEffectCollider");
        obj.AddComponent<BlockEffectController>();

        GameObject.DontDestroyOnLoad(obj);
        obj.SetActive(false);

        return obj;
    }


    public void DoStart(string Effect, Vector3 pos, Vector3 rot, Vector3 scale)
    {
        TransformUtil.ReSetLocalAll(transform);
        ushort result = 0;
        // The name must be "es_" plus a number, e.g. "es_120" gives id 120. Text that does not
        // parse as a ushort, such as non-digits or values above 65535, plays nothing and leaves
        // effectData unchanged.
        if (ushort.TryParse(Effect.Replace("es_", string.Empty), out result))
            effectData = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.Default, result, true, transform, true, pos, rot, scale);
    }

    public void DoReset()
    {

    }

    public void DoClear()
    {
        // effectData is nulled afterwards, so a later clear with no new effect returns nothing.
        if (effectData != null)
        {
            MonoSingleton<EffectSys>.Inst.Return(effectData);
            effectData = null;
        }
        TransformUtil.ReSetLocalAll(transform);
    }
}
