/*
 * Draws trailing ghost copies of a role. Start clones the role's animated model once per copy,
 * disables the clone's Animator and gives it a transparent untextured material tinted with
 * StartColor. Each Update then places copy i behind the role by (i + 1) times distance along its
 * forward axis and copies the live bone pose onto it, so the ghosts follow the current animation.
 * OnDestroy destroys each copy's material and object.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleAfterImage : MonoBehaviourEx {

	public RoleController role;
	private Material transMat;
	public int		copiedCount = 2;
	public float	distance = 0.5f;
	public Color	StartColor = Color.white;
	
	/// <summary>
	/// The fields are set here, before Start runs, because Start reads copiedCount and StartColor
	/// to build the copies.
	/// </summary>
	public static RoleAfterImage Create(RoleController rolecontroller, int count, float distance, Color color)
	{
		GameObject go = new GameObject(rolecontroller.gameObject.name + "AfterImage");
		RoleAfterImage after = go.AddComponent<RoleAfterImage>();
		
		after.role = rolecontroller;
		after.copiedCount = count;
		after.distance = distance;
		after.StartColor = color;
		return after;
	}
	
	void Start()
	{
		transMat = new Material (Shader.Find("Custom/ModelTransparent_NoneTexture"));
		transMat.SetColor ("_Color", StartColor);
	
		for(int i = 0; i < copiedCount; ++i)
		{
			CopyedModel copymodel = new CopyedModel();
			copymodel.modelObj = (GameObject)GameObject.Instantiate(role.modelController.animator.gameObject);
			Animator coapyani = copymodel.modelObj.GetComponent<Animator>();
			if (coapyani)
			{
				coapyani.enabled = false;	
			}
			copymodel.modelObj.transform.parent = transform;
			copymodel.mesh = copymodel.modelObj.GetComponentInChildren<SkinnedMeshRenderer>();
			copymodel.mesh.material = transMat;
			modelAy.Add(copymodel);
		}
	}

	void OnDestroy()
	{
		foreach (var model in modelAy)
		{
			Object.Destroy(model.mesh.material);
			Object.Destroy(model.modelObj);
		}
	}
	
	void Update()
	{
		for (int i = 0; i < modelAy.Count; ++i)
		{
			// With distance 0.5 and two copies, the offsets come to 0.5 and 1.0 units behind the
			// role.
			UpdatePosition(modelAy[i], role.transform.forward * (i + 1) * distance);
		}
	}
	
	void UpdatePosition(CopyedModel model, Vector3 movevalue)
	{
		model.modelObj.transform.position = role.transform.position;
		model.modelObj.transform.position -= movevalue;
				
		model.modelObj.transform.rotation = role.transform.rotation;
		Transform rootbone = role.modelController.renderer.rootBone;
		Transform coapybone = model.mesh.rootBone;
		CopyTrnasfromPosition(rootbone, coapybone, - movevalue);
	}
	
	void CopyTrnasfromPosition(Transform t1, Transform t2, Vector3 movevalue)
	{
		// Bones are matched by child name down the hierarchy; a bone missing in the copy leaves
		// that branch of the copy untouched. The same offset is added to every world position so
		// the whole pose shifts with the copy.
		foreach(Transform cp1 in t1)
		{
			Transform cp2 = t2.FindChild(cp1.name);
			if (cp2)
			{
				cp2.position = cp1.position + movevalue;
				cp2.rotation = cp1.rotation;
				cp2.localScale = cp1.localScale;
				CopyTrnasfromPosition(cp1, cp2, movevalue);	
			}
		}	
	}
	List<CopyedModel> modelAy = new List<CopyedModel>();
}
