/*
 * Merges up to four skinned part meshes (body, face, hair, right weapon) into one mesh with a
 * single submesh. CalculateRect first assigns each part's atlas rectangle from a fixed layout;
 * CombineMeshes then sums vertex and index counts, copies vertices and normals, remaps UVs into
 * each part's rectangle, offsets triangle indices and renumbers bone indices through a bonedict so
 * the result uses a compact bone list. The returned usedBones gives the skeleton-wide index for
 * each new bone index, in the same order as the bind poses written to the mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UMAUtility;
#pragma warning disable 162

public class TsmCombine
{
	const int mesh_kind=1;
	const int mesh_num=4;
	const int max_bindpos=64;

	/// <summary>
	/// One row per mesh kind, with columns for body, face, hair and weapon, in pixels of a 512 by
	/// 512 layout.
	/// </summary>
	static Rect[,] atlas_region=new Rect[,]{
		{ new Rect(268,0,244,512), new Rect(0,351.5f,268,160.5f), new Rect(0,194,268,157.5f), new Rect(0,0,268,194) }
	};

	internal struct _SlotData
	{
		internal Mesh mesh;
		internal Bounds localBounds;
		internal UVMap uvmap;
		internal int[] boneIndex;
	}
	
	
	public class CombineParams
	{
		byte meshKind=0;
		public int texW,texH;
		public ModelSlot body;
		public ModelSlot face;
		public ModelSlot hair;
		public ModelSlot weaponR;
		void SetInfo(byte kind, int w, int h)
		{
			this.meshKind=kind;
			this.texW=w;
			this.texH=h;
		}
		public void CalculateRect(Appearance appearance, bool onui)
		{
			// Kind and size are fixed here, so only the first row of atlas_region is ever read.
			SetInfo(0,512,512);
			if (this.body)
			{
				this.body.atlasRect=atlas_region[meshKind,0];
			}
			if (this.face)
			{
				this.face.atlasRect=atlas_region[meshKind,1];
			}
			if (this.hair)
			{
				this.hair.atlasRect=atlas_region[meshKind,2];
			}
			if (this.weaponR)
			{
				this.weaponR.atlasRect=atlas_region[meshKind,3];
			}
		}
	}

	public class CombinedMesh
	{
		public Mesh mesh;
		public int[] usedBones;
		public Bounds localBound;
	}
	
	internal class bonedict
	{
		/// <summary>
		/// Stores the new index plus one for each skeleton index, so zero means not yet seen; the
		/// 64 byte entries limit skeleton indices to 0..63 and the compact list to 255 bones.
		/// </summary>
		private byte[] boneInd = new byte[64];
		private List<int> usedBone = new List<int>();

		internal int GetBone(int bind)
		{
			if (bind < 0)
				return -1;
			int ind = boneInd[bind];
			if (ind > 0)
				return ind - 1;
			return -1;
		}
		
		/// <summary>
		/// Example: adding skeleton indices 12 and then 7 stores 1 and 2, returns 0 and 1, and a
		/// later GetBone(7) returns 1.
		/// </summary>
		internal int AddBone(int bind)
		{
			usedBone.Add(bind);
			int ind = usedBone.Count;
			if (bind < 0)
				return -1;
			boneInd[bind] = (byte)ind;
			return ind - 1;
		}

		internal int[] GetUsedBoneArray()
		{
			return usedBone.ToArray();
		}
	}

	public static CombinedMesh CombineMeshes(CombineParams param, ref Mesh dest, bool isPlayer=false)
	{
		var com = new CombinedMesh();
		var mlist = new _SlotData[mesh_num];

		// Rectangle sizes and offsets are divided by the layout size to get 0..1 fractions; the
		// body's 244-pixel width over 512 gives about 0.477, with an offset of about 0.523.
		var invW=1.0f/(float)param.texW;
		var invH=1.0f/(float)param.texH;

		ModelSlot slot;

		slot=param.body;
		if (slot!=null)
		{
			mlist[0].mesh = slot.mesh;
			mlist[0].localBounds = slot.rendererLocalBounds;
			mlist[0].boneIndex = slot.boneIndex;
			mlist[0].uvmap = new UVMap(slot.atlasRect.width*invW, slot.atlasRect.x * invW,
			                          slot.atlasRect.height*invH, slot.atlasRect.y * invH);
		}

		slot=param.face;
		if (slot!=null)
		{
			mlist[1].mesh = slot.mesh;
			mlist[1].localBounds = slot.rendererLocalBounds;
			mlist[1].boneIndex = slot.boneIndex;
			mlist[1].uvmap = new UVMap(slot.atlasRect.width*invW, slot.atlasRect.x * invW,
			                          slot.atlasRect.height*invH, slot.atlasRect.y * invH);
		}

		slot=param.hair;
		if (slot!=null)
		{
			mlist[2].mesh = slot.mesh;
			mlist[2].localBounds = slot.rendererLocalBounds;
			mlist[2].boneIndex = slot.boneIndex;
			mlist[2].uvmap = new UVMap(slot.atlasRect.width*invW, slot.atlasRect.x * invW,
			                          slot.atlasRect.height*invH, slot.atlasRect.y * invH);
		}

		slot=param.hair;
		if (slot!=null)
		{
			mlist[2].mesh = slot.mesh;
			mlist[2].localBounds = slot.rendererLocalBounds;
			mlist[2].boneIndex = slot.boneIndex;
			mlist[2].uvmap = new UVMap(slot.atlasRect.width*invW, slot.atlasRect.x * invW,
			                          slot.atlasRect.height*invH, slot.atlasRect.y * invH);
		}

		slot=param.weaponR;
		if (slot!=null)
		{
			mlist[3].mesh = slot.mesh;
			mlist[3].localBounds = slot.rendererLocalBounds;
			mlist[3].boneIndex = slot.boneIndex;
			mlist[3].uvmap = new UVMap(slot.atlasRect.width*invW, slot.atlasRect.x * invW,
			                          slot.atlasRect.height*invH, slot.atlasRect.y * invH);
		}

		//前処理。各meshのboneアサイン数、バーテックス数等を集計する。
		int vertCount = 0;
		int bindCount = 0;
		int triCount = 0;
		Bounds aabb = new Bounds();
		Bounds newBnd = new Bounds();
		// Iterate over all the meshTemplates and get a total vertex and index counts.
		for(int mcnt=0; mcnt<mlist.Length; ++mcnt)
		{
			if (mlist[mcnt].mesh==null)
			{
				continue;
			}
			var mt=mlist[mcnt].mesh;
			vertCount += mt.vertexCount;
			bindCount += mt.bindposes.Length;
			triCount += mt.triangles.Length;
			// aabb gathers the meshes' own bounds for the combined mesh, while newBnd gathers the
			// stored renderer bounds that are returned as localBound.
			aabb.Encapsulate(mt.bounds);
			newBnd.Encapsulate(mlist[mcnt].localBounds);
		}
		
		// Create and fill vertex arrays
		Vector3[] btVertArray = new Vector3[vertCount];
		BoneWeight[] btWeightArray = new BoneWeight[vertCount];
		Vector3[] btNormalArray = new Vector3[vertCount];
		Vector2[] btUV1Array = new Vector2[vertCount];

		// Here we allocate the arrays that will hold the triangle indexes.
		int[] btTriArray = new int[triCount];

		int vertexPos = 0;
		int trianglePos = 0;
		
		//リバインドのキモ。BoneIndexはorderIndexに読む替える必要あり→BoneMapping配列（logical->physical）
		var dict = new bonedict();
		// bindPosesList grows in step with the bonedict, so bind pose n belongs to new bone n.
		List<Matrix4x4> bindPosesList = new List<Matrix4x4>(max_bindpos);

		for(int mcnt=0; mcnt<mlist.Length; ++mcnt)
		{
			if (mlist[mcnt].mesh==null)
			{
				continue;
			}
			var mt=mlist[mcnt].mesh;
			
			// Convert this SMR's vertex bone indexes to point to our resulting mesh's bone, to handle the re-ordering of the bones
			BuildBoneWeights(mt.boneWeights, 0, btWeightArray, vertexPos, mt.vertexCount, mlist[mcnt].boneIndex, mt.bindposes, dict, bindPosesList);
			
			System.Array.Copy(mt.vertices, 0, btVertArray, vertexPos, mt.vertexCount);
			
			System.Array.Copy(mt.normals, 0, btNormalArray, vertexPos, mt.vertexCount);
			CopyUV(mlist[mcnt].uvmap, mt.uv, vertexPos, mt.vertexCount, btUV1Array);
			
			// triCount is reused as this part's index count; the total was needed only to size
			// btTriArray.
			triCount = mt.triangles.Length;
			// Indices are shifted by the vertices already written: if earlier parts hold 300
			// vertices, index 5 of this part becomes 305.
			CopyIntArrayAdd(mt.triangles, 0, ref btTriArray, trianglePos, triCount, vertexPos);
			
			trianglePos += triCount;
			// Increment the position for adding the next template mesh's verts and tris to the array.
			vertexPos += mt.vertexCount;
		}

		// Assign the arrays we created to the new mesh.
		dest.vertices = btVertArray;
		dest.boneWeights = btWeightArray;
		dest.bindposes = bindPosesList.ToArray();
		dest.normals = btNormalArray;
		dest.uv = btUV1Array;
		
		// Set the mesh subMesh with the template mesh's indexes.
		dest.subMeshCount = 1;
		dest.triangles = btTriArray;
		
		dest.bounds = aabb;
		
		com.mesh=dest;
		com.usedBones=dict.GetUsedBoneArray();

		// Players get fixed local bounds, a 10-unit cube around the origin, in place of the summed
		// part bounds.
		if (isPlayer) {
			newBnd.center=Vector3.zero;
			newBnd.extents=new Vector3(5f,5f,5f);
		}

		com.localBound=newBnd;
		return com;
	}

	/// <summary>
	/// Each source UV is mapped into the part's atlas rectangle through the UVMap operator and
	/// written after the vertices of earlier parts.
	/// </summary>
	static void CopyUV(UVMap map,Vector2[] source, int offset, int vcnt, Vector2[] dest)
	{
		for (int i=0; i<vcnt; ++i)
		{
			dest[i+offset]=map*source[i];
		}
	}
	
	static void CopyIntArrayAdd(int[] source, int sourceIndex, ref int[] dest, int destIndex, int count, int add)
	{
		for(int i = 0; i < count; ++i)
		{
			dest[destIndex++] = source[sourceIndex++] + add;
		}
	}
	
	static void BuildBoneWeights(BoneWeight[] source, int sourceIndex, BoneWeight[] dest, int destIndex, int count, int[] bones, Matrix4x4[] bindPoses, bonedict dict, List<Matrix4x4> bindPosesList)
	{
		// Weights are processed in vertex order, so new bone indices are handed out in the order
		// in which vertices first use them.
		while(count-- > 0)
		{
			processBoneWeight(ref source[sourceIndex++], ref dest[destIndex++], bones,
			                  bindPoses, dict, bindPosesList);
		}
	}

	static void processBoneWeight(ref BoneWeight source, ref BoneWeight dest, int[] bones, Matrix4x4[] bindPoses, bonedict dict, List<Matrix4x4> bindPosesList)
	{
		dest.boneIndex0 = TranslateBoneIndex(source.boneIndex0, bones, bindPoses, dict, bindPosesList);
		dest.boneIndex1 = TranslateBoneIndex(source.boneIndex1, bones, bindPoses, dict, bindPosesList);
		dest.boneIndex2 = TranslateBoneIndex(source.boneIndex2, bones, bindPoses, dict, bindPosesList);
		dest.boneIndex3 = TranslateBoneIndex(source.boneIndex3, bones, bindPoses, dict, bindPosesList);
		dest.weight0 = source.weight0;
		dest.weight1 = source.weight1;
		dest.weight2 = source.weight2;
		dest.weight3 = source.weight3;
	}

	static int TranslateBoneIndex(int index, int[] bones, Matrix4x4[] bindPoses, bonedict dict, List<Matrix4x4> bindPosesList)
	{
		// index is a bone index local to the part, and bones turns it into a skeleton-wide index.
		// On first sight that index is registered and the part's bind pose for the local index is
		// appended, keeping the list aligned with the new numbering.
		int bind = bones[index];
		int bone = dict.GetBone(bind);
		if (bone>=0)
			return bone;
		bone = dict.AddBone(bind);
		bindPosesList.Add (bindPoses [index]);
		return bone;
	}
}
