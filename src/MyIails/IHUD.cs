/*
 * Contract for a head-up display: anchor and owner objects, its role controller, the shown name
 * and guild name, and setup.
 */
using UnityEngine;
using MyIails;


namespace MyIails
{
	public interface IHUD
	{
		GameObject HUDAnchor(); 

		GameObject MonoObject();

		RoleController GetRoleControllerOnHUD();

		string GetNameOnHUD();

		string GetGuildNameOnHUD();

		void InitHUD();
	}
}
