using UnityEngine;

/// <summary>
/// One after-image copy of a role's model and its skinned mesh.
/// </summary>
public class CopyedModel
{
	public GameObject modelObj;
	public SkinnedMeshRenderer mesh;
}
