/*
 * Turns trigger contacts into role-action notifications: NPC-tagged objects, the player, and
 * colliders that carry a RefOfRolecontroller link are each reported through NotifyManager as a
 * hit, enter or leave action. One RoleAction instance is reused for every notification.
 */
using UnityEngine;

public class RoleDetectNpc : MonoBehaviourEx {
	
	private RoleAction  mRoleact;
	// Use this for initialization
	void Start () 
	{
		mRoleact = new RoleAction();
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Only entering objects are checked for being active; exits are reported regardless.
		if (!other.gameObject.activeSelf)
			return;
		if (other.CompareTag("TR_NPC"))
		{
			// Role is replaced only when the NPC has a RoleController; otherwise the notification
			// carries whichever Role was set last.
			if (other.GetComponent<RoleController>() != null)
			{
				mRoleact.Role = other.gameObject;
			}
			mRoleact.RoleAct = ERoleAction.HitNpc;
			Singleton<NotifyManager>.Inst.Notify(mRoleact);
		}
		else if (other.CompareTag("Player"))
		{
			mRoleact.Role = other.gameObject;
			mRoleact.RoleAct = ERoleAction.PlayerEnter;
			Singleton<NotifyManager>.Inst.Notify(mRoleact);
		}
		else if (other.CompareTag("TR_COLLIDER"))
		{
			// Tagged colliders resolve to the role that owns them, through the link set by
			// RefOfRolecontroller.SetHolder.
			RefOfRolecontroller refCtrl = other.GetComponent<RefOfRolecontroller>();
			if (refCtrl != null && refCtrl.Ref != null)
			{
				mRoleact.Role = refCtrl.Ref.gameObject;
				mRoleact.RoleAct = ERoleAction.HitNpc;
				Singleton<NotifyManager>.Inst.Notify(mRoleact);
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("TR_NPC"))
		{
			mRoleact.Role = other.gameObject;
			mRoleact.RoleAct = ERoleAction.NpcLeave;
			Singleton<NotifyManager>.Inst.Notify(mRoleact);
		}
		else if (other.CompareTag("Player"))
		{
			mRoleact.Role = other.gameObject;
			mRoleact.RoleAct = ERoleAction.PlayerLeave;
			Singleton<NotifyManager>.Inst.Notify(mRoleact);
		}
		else if (other.CompareTag("TR_COLLIDER"))
		{
			RefOfRolecontroller refCtrl = other.GetComponent<RefOfRolecontroller>();
			if (refCtrl != null && refCtrl.Ref != null)
			{
				mRoleact.Role = refCtrl.Ref.gameObject;
				mRoleact.RoleAct = ERoleAction.NpcLeave;
				Singleton<NotifyManager>.Inst.Notify(mRoleact);
			}
		}
	}
}
