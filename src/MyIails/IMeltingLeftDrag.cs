/*
 * Callback that refreshes one warrior list entry, passed by ref, for the left scroll list.
 */
using UnityEngine;
using MyIails;
using UnityEngine.UI;
using static UnityEngine.UI.GridLayoutGroup;


namespace MyIails
{
	public interface IMeltingLeftDrag
	{
		void UpdateMeltingLeftDrag(int count, ref WarriorListUnit.sWarriorListUnit Unit);
	}
}
