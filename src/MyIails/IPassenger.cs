/*
 * Contract for a passenger that rides another role. It exposes index, visibility, active state,
 * position, size, its own, target and main role controllers, and its passenger type. It can also
 * be cleared, moved and reset.
 */
using System;
using UnityEngine;

namespace MyIails
{
	public interface IPassenger
	{
		int Index { get; }
		bool Hide { get; set; }
		Vector3 Position { get; }
		bool Active { get; set; }
		float Size { get; }

		RoleController RoleController { get; }
		RoleController TargetRoleCtrl { get; set; }
		RoleController MainRoleCtrl { get; set; }
		EPassengerType PassengerType { get;}

		void Clear();
		/// <summary> 乘客實體物件向圓心移動</summary>
		void PassengerMove();
		/// <summary> 將乘客重置 </summary>
		void GetOffTrainToReset();
	}
}
