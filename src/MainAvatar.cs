/*
 * Records a base avatar's skeleton as a local position, rotation and scale per bone, in two
 * depth-first lists. boneInfo covers the subtree under Bip001, and globalInfo covers the whole
 * hierarchy from the avatar root. Unity does not serialize these arrays, so Init captures them and
 * packs them into serializedChunk. Lookups call DeSerialize to rebuild them from those bytes when
 * boneInfo is null. The GetBoneArray and GetGlobalArray methods match a live avatar's transforms
 * to the stored order by name, so callers can index bones by stored position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class MainAvatar : ScriptableObject
{
    /// <summary>
    /// Looked up by Transform.Find on the avatar root, so these must be direct children.
    /// </summary>
    public const string RootBoneName = "Bip001";
    public const string RenderBoneName = "Render";

    [System.NonSerialized]
    private Dictionary<string, int> _dict;
    [System.NonSerialized]
    private Dictionary<string, int> _gdict;

    [System.NonSerialized]
    public SkeletonBone[] boneInfo;
    [System.NonSerialized]
    public SkeletonBone[] globalInfo;

    /// <summary>
    /// Written by Serialize and read by DeSerialize in the same order: an int32 count and that many
    /// bones for boneInfo, then the same for globalInfo. Each bone holds a length-prefixed string
    /// name, position x y z, rotation x y z w and scale x y z as floats, and an int32
    /// transformModified. A bone named Bip001 takes 1 + 6 + 40 + 4 = 51 bytes.
    /// </summary>
    public byte[] serializedChunk;

    /// <summary>
    /// Pre-order walk, so each parent comes before its children. Example: root A with children B
    /// (which has child C) and D gives A, B, C, D. A null start adds nothing.
    /// </summary>
    private static void AddChilds(Transform tm, List<Transform> lst)
    {
        if (!tm)
            return;
        lst.Add(tm);
        for (int i = 0; i < tm.childCount; i++)
        {
            AddChilds(tm.GetChild(i), lst);
        }
    }

    /// <summary>
    /// transformModified is always written as 1, and a null root gives an empty array.
    /// </summary>
    private static SkeletonBone[] GetInfo(Transform root)
    {
        List<Transform> lst = new List<Transform>();
        AddChilds(root, lst);
        Transform[] bonearray = lst.ToArray();
        SkeletonBone[] boneInfo = new SkeletonBone[bonearray.Length];
        for (int i = 0; i < bonearray.Length; i++)
        {
            Transform boneTm = bonearray[i];
            boneInfo[i] = new SkeletonBone()
            {
                name = boneTm.name,
                position = boneTm.localPosition,
                rotation = boneTm.localRotation,
                scale = boneTm.localScale,
                transformModified = 1,
            };
        }
        return boneInfo;
    }

    /// <summary>
    /// Each bind pose maps the Render child's space into that bone's local space using the current
    /// world matrices, so it reflects whatever pose the prefab is in. Both children must exist or
    /// this throws. GetComponentsInChildren skips inactive children and includes Bip001 itself,
    /// which is also the returned Transform.
    /// </summary>
    public static Transform ComputeBindPose(GameObject prefab, out Transform[] bones, out Matrix4x4[] bindpose)
    {
        Transform boneroot = prefab.transform.Find(RootBoneName);
        Transform renderroot = prefab.transform.Find(RenderBoneName);
        bones = boneroot.gameObject.GetComponentsInChildren<Transform>();
        bindpose = new Matrix4x4[bones.Length];
        for (int i = 0; i < bones.Length; i++)
        {
            Matrix4x4 mat = bones[i].worldToLocalMatrix * renderroot.localToWorldMatrix;
            bindpose[i] = mat;
        }
        return boneroot;
    }

    public void Serialize()
    {
        // Both arrays must be set; a null one throws at its Length.
        MemoryStream stream = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(stream);
        bw.Write(boneInfo.Length);
        foreach (var bone in boneInfo)
        {
            Serialize(bw, bone);
        }
        bw.Write(globalInfo.Length);
        foreach (var bone in globalInfo)
        {
            Serialize(bw, bone);
        }
        serializedChunk = stream.ToArray();
    }

    public void DeSerialize()
    {
        // Decoding checks boneInfo alone and fills globalInfo in the same pass, so it does nothing
        // after Init or a first decode. A null serializedChunk makes the MemoryStream constructor
        // throw.
        if (boneInfo == null)
        {
            MemoryStream stream = new MemoryStream(serializedChunk);
            BinaryReader br = new BinaryReader(stream);
            int boneInfoLen = br.ReadInt32();
            boneInfo = new SkeletonBone[boneInfoLen];
            for (int i = 0; i < boneInfoLen; i++)
            {
                boneInfo[i] = DeSerializeSkeletonBone(br);
            }
            boneInfoLen = br.ReadInt32();
            globalInfo = new SkeletonBone[boneInfoLen];
            for (int i = 0; i < boneInfoLen; i++)
            {
                globalInfo[i] = DeSerializeSkeletonBone(br);
            }
        }
    }

    private SkeletonBone DeSerializeSkeletonBone(BinaryReader br)
    {
        // The reads must follow the field order written by Serialize(BinaryWriter, SkeletonBone).
        return new SkeletonBone()
        {
            name = br.ReadString(),
            position = DeserializeVector3(br),
            rotation = DeSerializeQuaternion(br),
            scale = DeserializeVector3(br),
            transformModified = br.ReadInt32()
        };
    }

    private Quaternion DeSerializeQuaternion(BinaryReader br)
    {
        return new Quaternion
        {
            x = br.ReadSingle(),
            y = br.ReadSingle(),
            z = br.ReadSingle(),
            w = br.ReadSingle()
        };
    }

    private Vector3 DeserializeVector3(BinaryReader br)
    {
        return new Vector3
        {
            x = br.ReadSingle(),
            y = br.ReadSingle(),
            z = br.ReadSingle()
        };
    }

    private void Serialize(BinaryWriter bn, SkeletonBone bone)
    {
        bn.Write(bone.name);
        Serialize(bn, bone.position);
        Serialize(bn, bone.rotation);
        Serialize(bn, bone.scale);
        bn.Write(bone.transformModified);
    }

    private void Serialize(BinaryWriter bn, Quaternion value)
    {
        bn.Write(value.x);
        bn.Write(value.y);
        bn.Write(value.z);
        bn.Write(value.w);
    }

    private void Serialize(BinaryWriter bn, Vector3 value)
    {
        bn.Write(value.x);
        bn.Write(value.y);
        bn.Write(value.z);
    }

    /// <summary>
    /// 初始化骨骼节点信息
    /// </summary>
    public void Init(GameObject baseAvatar)
    {
        // globalInfo starts at the avatar root itself. boneInfo starts at Bip001 and is empty if
        // there is no such child. Serializing straight away keeps serializedChunk in step with
        // both arrays.
        var tmpRoot = baseAvatar.transform;
        globalInfo = GetInfo(tmpRoot);
        var root = baseAvatar.transform.FindChild(RootBoneName);
        boneInfo = GetInfo(root);
        Serialize();
    }

    /// <summary>
    /// 通过骨骼节点名字获取其在GetBoneArray中的下标
    /// </summary>
    public int GetBoneArrayIndex(string bname)
    {
        // The name-to-index map is built once on first use and then kept. A repeated bone name
        // makes Dictionary.Add throw, and an unknown name returns -1.
        if (this._dict == null)
        {
            this.DeSerialize();
            if (this.boneInfo == null)
                return -1;

            this._dict = new Dictionary<string, int>(boneInfo.Length);
            for (int i = 0; i < boneInfo.Length; i++)
            {
                this._dict.Add(boneInfo[i].name, i);
            }
        }
        int ind;
        if (this._dict.TryGetValue(bname, out ind))
        {
            return ind;
        }
        return -1;
    }

    public string GetBoneName(int ind)
    {
        if (boneInfo == null)
        {
            DeSerialize();
        }
        // Out-of-range indices, including -1 from GetBoneArrayIndex, give an empty string.
        if (boneInfo != null && ind >= 0 && ind < boneInfo.Length)
        {
            return boneInfo[ind].name;
        }
        return string.Empty;
    }

    /// <summary>
    /// The fast path needs the same count and the same name at every position, and returns the live
    /// transforms as they are. With equal counts but a different order, each transform is placed at
    /// its stored index by name; a count difference or an unknown name returns null. Example:
    /// stored Bip001, Spine, Head with live Bip001, Head, Spine warns and returns Bip001, Spine,
    /// Head.
    /// </summary>
    public Transform[] GetBoneArray(GameObject baseAvatar)
    {
        if (boneInfo == null)
        {
            DeSerialize();
        }
        var root = baseAvatar.transform.FindChild(RootBoneName);
        var lst = new List<Transform>(boneInfo.Length);
        AddChilds(root, lst);
        var tmpbones = lst.ToArray();
        var findbone = tmpbones.Length == boneInfo.Length;
        if (findbone)
        {
            for (int i = 0; i < tmpbones.Length; i++)
            {
                if (tmpbones[i].name != boneInfo[i].name)
                {
                    findbone = false;
                    break;
                }
            }
            if (!findbone)
            {
                D.warn("baseAvatar and boneNames order not match");
                findbone = true;
                var tmpbones2 = new Transform[tmpbones.Length];
                for (int i = 0; i < tmpbones.Length; i++)
                {
                    var ind = this.GetBoneArrayIndex(tmpbones[i].name);
                    if (ind >= 0)
                        tmpbones2[ind] = tmpbones[i];
                    else
                    {
                        findbone = false;
                        break;
                    }
                }
                if (findbone)
                {
                    tmpbones = tmpbones2;
                }
            }
        }
        if (findbone)
            return tmpbones;
        D.error("baseAvatar and boneNames not match");
        return null;
    }

    /// <summary>
    /// 获取指定骨骼节点
    /// </summary>
    public Transform[] GetBoneArray(GameObject baseAvatar, int[] boneInds)
    {
        // The result follows boneInds order: {0, 2} against stored Bip001, Spine, Head gives
        // Bip001 and Head. Only the requested positions are checked by name. On a mismatch, the
        // full list is reordered by name as in the other overload and checked again. An index
        // outside the bone count throws.
        if (boneInfo == null)
        {
            DeSerialize();
        }
        if (!baseAvatar)
        {
            return null;
        }
        var root = baseAvatar.transform.FindChild(RootBoneName);
        var lst = new List<Transform>(boneInfo.Length);
        AddChilds(root, lst);
        var tmpbonesall = lst.ToArray();
        var tmpbones = new Transform[boneInds.Length];
        var findbone = tmpbonesall.Length == boneInfo.Length;
        if (findbone)
        {
            for (int i = 0; i < boneInds.Length; i++)
            {
                var bi = boneInds[i];
                if (tmpbonesall[bi].name != boneInfo[bi].name)
                {
                    findbone = false;
                    break;
                }
                else
                {
                    tmpbones[i] = tmpbonesall[bi];
                }
            }
            if (!findbone)
            {
                D.warn("baseAvatar and boneNames order not match");
                findbone = true;
                var tmpbones2 = new Transform[tmpbonesall.Length];
                for (int i = 0; i < tmpbonesall.Length; i++)
                {
                    var ind = this.GetBoneArrayIndex(tmpbonesall[i].name);
                    if (ind >= 0)
                        tmpbones2[ind] = tmpbonesall[i];
                    else
                    {
                        findbone = false;
                        break;
                    }
                }
                if (findbone)
                {
                    tmpbonesall = tmpbones2;
                    for (int i = 0; i < boneInds.Length; i++)
                    {
                        var bi = boneInds[i];
                        if (tmpbonesall[bi].name != boneInfo[bi].name)
                        {
                            findbone = false;
                            break;
                        }
                        else
                        {
                            tmpbones[i] = tmpbonesall[bi];
                        }
                    }
                }
            }
        }
        if (findbone)
            return tmpbones;
        D.error("baseAvatar and boneNames not match");
        return null;
    }

    /// <summary>
    /// Works like GetBoneArrayIndex, over globalInfo and with its own map.
    /// </summary>
    public int GetGlobalArrayIndex(string bname)
    {
        if (this._gdict == null)
        {
            this.DeSerialize();
            if (this.globalInfo == null)
                return -1;

            this._gdict = new Dictionary<string, int>(globalInfo.Length);
            for (int i = 0; i < globalInfo.Length; i++)
            {
                this._gdict.Add(globalInfo[i].name, i);
            }
        }
        int ind;
        if (this._gdict.TryGetValue(bname, out ind))
        {
            return ind;
        }
        return -1;
    }

    public string GetGlobalName(int ind)
    {
        if (globalInfo == null)
        {
            DeSerialize();
        }
        if (globalInfo != null && ind >= 0 && ind < globalInfo.Length)
        {
            return globalInfo[ind].name;
        }
        return string.Empty;
    }

    /// <summary>
    /// Matches like GetBoneArray, but the walk starts at the avatar root and is checked against
    /// globalInfo, so the root object itself is the first entry.
    /// </summary>
    public Transform[] GetGlobalArray(GameObject baseAvatar)
    {
        if (globalInfo == null)
        {
            DeSerialize();
        }
        var root = baseAvatar.transform;
        var lst = new List<Transform>(globalInfo.Length);
        AddChilds(root, lst);
        var tmpbones = lst.ToArray();
        var findbone = tmpbones.Length == globalInfo.Length;
        if (findbone)
        {
            for (int i = 0; i < tmpbones.Length; i++)
            {
                if (tmpbones[i].name != globalInfo[i].name)
                {
                    findbone = false;
                    break;
                }
            }
            if (!findbone)
            {
                D.warn("baseAvatar and globalNames order not match");
                findbone = true;
                var tmpbones2 = new Transform[tmpbones.Length];
                for (int i = 0; i < tmpbones.Length; i++)
                {
                    var ind = this.GetGlobalArrayIndex(tmpbones[i].name);
                    if (ind >= 0)
                        tmpbones2[ind] = tmpbones[i];
                    else
                    {
                        findbone = false;
                        break;
                    }
                }
                if (findbone)
                {
                    tmpbones = tmpbones2;
                }
            }
        }
        if (findbone)
            return tmpbones;
        D.error("baseAvatar and globalNames not match");
        return null;
    }

    /// <summary>
    /// 设置TPos状态的骨骼节点信息
    /// </summary>
    public void SetAvatarTPos(Transform[] bonearray)
    {
        // bonearray must hold at least as many entries as boneInfo, in stored order, such as the
        // result of GetBoneArray. The values are written as local scale, rotation and position.
        if (boneInfo == null)
        {
            DeSerialize();
        }
        for (int i = 0; i < boneInfo.Length; i++)
        {
            bonearray[i].localScale = boneInfo[i].scale;
            bonearray[i].localRotation = boneInfo[i].rotation;
            bonearray[i].localPosition = boneInfo[i].position;
        }
    }

    /// <summary>
    /// 获取指定骨骼节点的信息
    /// </summary>
    public SkeletonBone GetBoneSkeleton(int boneInd)
    {
        // The index is not range-checked, so one outside boneInfo throws.
        if (boneInfo == null)
        {
            DeSerialize();
        }
        return boneInfo[boneInd];
    }
}
