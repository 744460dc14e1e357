/*
 * Assembles a skinned character at runtime from a ModelSlot: it creates an NPC root with an
 * Animator, rebuilds the bone hierarchy as empty GameObjects named by the slot, and binds a
 * SkinnedMeshRenderer in a Render child to the slot's mesh and bones. It can also attach an effect
 * to a named bone. The renderer gets its own copy of the material, carrying the given texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadModelAppear : MonoBehaviourEx
{
    /// <summary>
	/// Creates the role model.
	/// </summary>
	/// <returns>The role model.</returns>
	/// <param name="_slot">Slot.</param>
	/// <param name="_texture">Texture.</param>
	/// <param name="_controller">Animator controller.</param>
	/// <param name="_material">Material.</param>
	/// <param name="modelSlot">Effect slot.</param>
	public static GameObject CreateRoleModel(ModelSlot _slot,Texture _texture,RuntimeAnimatorController _controller, Material _material,EffectSlot modelSlot=null)
    {
        // Missing arguments only log warnings; construction goes on.
        if (!_slot) Debug.LogWarning("Not exist ModelSlot");
        if (!_texture) Debug.LogWarning("Not exist Texture");
        if (!_controller) Debug.LogWarning("Not exist RuntimeAnimatorController");
        if (!_material) Debug.LogWarning("Not exist Material");
        GameObject rModel = null;
        SkinnedMeshRenderer tSkinned = null;
        Animator tAnimator=null;
        rModel = new GameObject("NPC");
        rModel.transform.localPosition = Vector3.zero;
        rModel.transform.localRotation = Quaternion.identity;
        rModel.transform.localScale = Vector3.one;
        tAnimator= rModel.AddComponent<Animator>();
        Dictionary<string, GameObject> tNodeList = new Dictionary<string, GameObject>();
        // First pass makes one node per bone name, all under the root; a duplicate name makes
        // Dictionary.Add throw.
        foreach (string tNodeName in _slot.prefabBones)
        {
            GameObject tNode = new GameObject(tNodeName);
            tNode.transform.SetParent(rModel.transform);
            tNodeList.Add(tNode.name, tNode);
        }
        int tIndex = 0;
        // Second pass parents node i under the node named prefabBonesParent[i]; a parent name not
        // found leaves it under the root. Running this after all nodes exist lets a parent come
        // later in the list.
        foreach (string tParentBone in _slot.prefabBonesParent)
        {
            string tNodeName = _slot.prefabBones[tIndex];
            if (tNodeList.ContainsKey(tNodeName))
            {
                Transform tNodeParent = rModel.transform;
                if (tNodeList.ContainsKey(tParentBone))
                    tNodeParent = tNodeList[tParentBone].transform;
                tNodeList[tNodeName].transform.SetParent(tNodeParent);
            }
            tIndex++;
        }
        GameObject tBody = new GameObject("Render");
        tBody.transform.SetParent(rModel.transform);
        tBody.transform.localPosition = Vector3.zero;
        tBody.transform.localRotation = Quaternion.identity;
        tBody.transform.localScale = Vector3.one;
        tSkinned = tBody.AddComponent<SkinnedMeshRenderer>();

        MainAvatar tMainAvatar = ScriptableObject.CreateInstance<MainAvatar>();
        tMainAvatar.Init(rModel);
        List<Transform> tBones = new List<Transform>();
        tIndex = 0;
        int tCount = _slot.boneIndex.Length;
        // The bone array takes the first boneIndex.Length names of prefabBones, in order; for
        // example, 30 names and a boneIndex of length 25 give the first 25.
        foreach (string tNodeName in _slot.prefabBones)
        {
            if (tIndex < tCount)
            {
                if (tNodeList.ContainsKey(tNodeName))
                {
                    Transform tBone = tNodeList[tNodeName].transform;
                    tBones.Add(tBone);
                }
                tIndex++;
            }
        }
        //添加特效
        if (modelSlot != null)
        {
            // The effect is instantiated even if no bone has its name, and is then left
            // unparented.
            GameObject effectModel = GameObject.Instantiate(modelSlot.effect);
            if (tNodeList.ContainsKey(modelSlot.name))
            {
                Transform parentTran = tNodeList[modelSlot.name].transform;
                effectModel.transform.SetParent(parentTran);
                effectModel.transform.localPosition = Vector3.zero;
                effectModel.transform.localRotation = Quaternion.identity;
                effectModel.transform.localScale = Vector3.one;
            }
        }
        
        tAnimator.runtimeAnimatorController = _controller;
        tSkinned.bones = tBones.ToArray() ;
        tSkinned.sharedMesh = _slot.mesh ;
        tSkinned.localBounds= _slot.rendererLocalBounds;
        // Transform.FindChild looks only at direct children of the root, so Bip001 is found only
        // if it stayed under the root; otherwise this is null.
        tSkinned.rootBone = rModel.transform.FindChild("Bip001");
        // A copy of the material is assigned, so sharedMaterial refers to that copy and setting
        // its texture leaves _material unchanged.
        tSkinned.material=GameObject.Instantiate<Material>(_material);
        tSkinned.sharedMaterial.mainTexture = _texture;
        return rModel;
    }
}
