/*
 * Callback that refreshes an array of warrior selection entries, passed by ref, for the right
 * scroll list.
 */
using UnityEngine;
using MyIails;
using UnityEngine.UI;
using static UnityEngine.UI.GridLayoutGroup;

namespace MyIails
{
	public interface IMeltingRightDrag
	{
		void UpdateMeltingRightDrag(int count, ref WarriorSelectUnit.sWarriorSelectUnit[] Unit);
	}
}
