using UnityEngine;

namespace ResourceManagement
{
	/// <summary>
	/// Sits on a role's renderer and tells the NotifyManager when the role comes into or goes out of
	/// a camera's view (the engine calls OnBecameVisible/OnBecameInvisible on renderer objects).
	/// </summary>
	public class RoleVisibleNotify : MonoBehaviourEx
	{
		private RoleAction mRoleAct = new RoleAction();

		void OnBecameVisible()
		{
			Send(ERoleAction.OnVisible);
		}

		void OnBecameInvisible()
		{
			Send(ERoleAction.OnInvisible);
		}

		/// <summary>
		/// The notice names the role's object (the RoleController above the renderer), as the other
		/// role notices do.
		/// </summary>
		void Send(ERoleAction act)
		{
			RoleController role = GetComponentInParent<RoleController>();
			mRoleAct.Role = role != null ? role.gameObject : gameObject;
			mRoleAct.RoleAct = act;
			Singleton<NotifyManager>.Inst.Notify(mRoleAct);
		}
	}
}
