/*
 * Holds one mesh part of a character as an asset: its mesh, renderer-space bounds, bone index
 * table and the atlas rectangle that the combining code assigns and later reads. TransformBounds
 * re-expresses a box in another transform's space; ShowInfos logs which vertex channels the mesh
 * carries.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ModelSlot : ScriptableObject
{
	public Mesh mesh;
	public Bounds rendererLocalBounds;
	public int rootBoneIndex;
	/// <summary>
	/// Maps each local bone index of the mesh to a skeleton-wide index; TsmCombine looks this table
	/// up for every vertex weight.
	/// </summary>
	public int[] boneIndex;
	public string[] prefabBones;
	public string[] prefabBonesParent;
	public Rect atlasRect;
	public string effectName;

	public static Bounds TransformBounds(Bounds srcbnd, Transform srctm, Transform destm)
	{
		var pmin = srcbnd.min;
		var pmax = srcbnd.max;
		// All eight corners are moved because the extent of a rotated box depends on every corner,
		// not only on min and max.
		var bpos = new Vector3[8] {pmin,
			new Vector3(pmin.x, pmin.y, pmax.z),
			new Vector3(pmin.x, pmax.y, pmin.z),
			new Vector3(pmin.x, pmax.y, pmax.z),
			new Vector3(pmax.x, pmin.y, pmin.z),
			new Vector3(pmax.x, pmin.y, pmax.z),
			new Vector3(pmax.x, pmax.y, pmin.z),
			pmax};
		//src to destination
		for (int i=0; i<8; ++i)
		{
			var wpos = srctm.TransformPoint(bpos[i]);
			bpos[i] = destm.InverseTransformPoint(wpos);
		}
		// Encapsulate grows from a default Bounds centered at the origin, so the result also
		// contains the destination origin.
		var newbnd = new Bounds();
		for (int i=0; i<8; ++i)
		{
			newbnd.Encapsulate(bpos[i]);
		}
		return newbnd;
	}

	public void ShowInfos()
	{
		D.log("sub " + mesh.subMeshCount);
		if (mesh.normals!=null && mesh.normals.Length>0)
		{
			D.log("has normal");
		}
		if (mesh.tangents!=null && mesh.tangents.Length>0)
		{
			D.log("has tangent");
		}
		if (mesh.colors!=null && mesh.colors.Length>0)
		{
			D.log("has color");
		}
		if (mesh.uv!=null && mesh.uv.Length>0)
		{
			D.log("has uv");
		}
		if (mesh.uv2!=null && mesh.uv2.Length>0)
		{
			D.log("has uv1");
		}
		if (mesh.uv2!=null && mesh.uv2.Length>0)
		{
			D.log("has uv2");
		}
	}
}
