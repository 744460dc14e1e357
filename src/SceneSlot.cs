/*
 * Asset of vp, water and object meshes with transform arrays, cached by slot number in SceneInfo,
 * which reads none of its fields.
 */
using UnityEngine;

[System.Serializable]
public class SceneSlot : ScriptableObject {

	public Mesh vp_mesh;
	public Mesh wat_mesh;
	public Mesh[] obj_meshAy;
	public bool[] isTerrainAy;
	public Vector3[] posAy;
	public Vector3[] rotAy;
	public Vector3[] scaleAy;
	public string[] es_NameAy;
	public Vector3[] es_posAy;
	public Vector3[] es_rotAy;
	public Vector3[] es_scaleAy;

	public SceneSlot() {
	}
}
