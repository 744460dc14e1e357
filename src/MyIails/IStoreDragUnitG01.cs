/*
 * Callback that refreshes an array of store units, passed by ref, for a given count value.
 */
using UnityEngine;
using MyIails;
using UnityEngine.UI;
using static UnityEngine.UI.GridLayoutGroup;

namespace MyIails
{
	public interface IStoreDragUnitG01
	{
		void UpdateDragUnitG01(int count, ref DragUnitG01.sStoreUnitG01[] Unit);
	}
}
