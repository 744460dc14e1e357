using UnityEngine;

namespace MyIails
{
	/// <summary>
	/// Mount that carries IPassenger objects. In GetPassenger, index defaults to -1 when the caller
	/// gives none.
	/// </summary>
	public interface ITrain
	{
		/// <summary> 坐騎角色</summary>
		RoleController TrainRole { get; }
		/// <summary> 坐騎位置</summary>
		Vector3 Position { get; }
		/// <summary> 坐騎體積</summary>
		float TrainSize { get; }
		/// <summary> 乘客上坐騎 </summary>
		void Take(IPassenger passenger);
		/// <summary> 乘客下坐騎 </summary>
		void GetOff(IPassenger passenger);
		/// <summary> 清空狀態 </summary>
		void Clear();
		/// <summary> 取得對應的乘客 </summary>
		IPassenger GetPassenger(EPassengerType type, int index = -1);
	}
}
