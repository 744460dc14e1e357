/*
 * Links a collider's object back to its RoleController and forwards trigger entries to the
 * ColliderEventTrigger given in SetHolder, when there is one.
 */
using UnityEngine;

public class RefOfRolecontroller : MonoBehaviourEx
{
	private RoleController	mRef;
	private ColliderEventTrigger mColTrig = null;
	
	public RoleController Ref
	{
		get
		{
			return mRef;
		}
	}
	
	public void SetHolder(RoleController t, ColliderEventTrigger col)
	{
		mRef = t;
		mColTrig = col;
	}

	void OnTriggerEnter(Collider other)
	{
		if (this.mColTrig != null) {
			mColTrig.OnTriggerEnter (other);
		}
	}
}
