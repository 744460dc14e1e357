using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shared materials of models and scenes, one per EMaterial. LoadMaterial loads each once
/// from the resources by its kind's name; a kind with no material asset gets a material of the
/// player's built-in shader "Custom/&lt;kind&gt;". GetMaterial hands out the shared material, which
/// callers copy before changing it.
/// </summary>
public class MaterialSys : Singleton<MaterialSys>
{
    public enum EMaterial
    {
        ModelToony = 0,
        ModelToonyEx = 1,
        SceneVp2 = 2,
        SceneVp3 = 3,
        SceneVp4 = 4,
        SceneObj = 5,
        SceneWater = 6,
    }

    private const string SHADER_PATH = "Custom/";

    private Dictionary<EMaterial, Material> mMaterialDic = new Dictionary<EMaterial, Material>();

    public IEnumerator LoadMaterial()
    {
        foreach (EMaterial kind in System.Enum.GetValues(typeof(EMaterial)))
        {
            if (mMaterialDic.ContainsKey(kind))
            {
                continue;
            }
            RMSUnityObject rmsobj = new RMSUnityObject();
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<Material>(kind.ToString(), rmsobj)).coroutine;
            Material material = rmsobj.data as Material;
            if (material == null)
            {
                material = new Material(Shader.Find(SHADER_PATH + kind.ToString()));
                material.name = kind.ToString();
            }
            // Another LoadMaterial running at the same time may have stored it meanwhile.
            mMaterialDic[kind] = material;
            rmsobj.DelObj();
        }
    }

    /// <summary>
    /// Null until LoadMaterial has loaded that kind.
    /// </summary>
    public Material GetMaterial(EMaterial kind)
    {
        Material material;
        mMaterialDic.TryGetValue(kind, out material);
        return material;
    }
}
