using UnityEngine;
using UI_FSMSys;
using TextTool;
using DataCenter;
using X8;
using MyIails;
using UI_Exch;
using SenConst;
using UnityEngine.UI;
using AssetBundles;
using static UnityEngine.UI.GridLayoutGroup;
using UI_WarriorUpgrade;
using strTool;
using UI_Forge;

namespace MyIails
{
	public interface IMeltingRightDrag
	{
		/// <summary>
		/// Takes the whole unit array by ref, so the implementer may also replace the array itself.
		/// </summary>
		void UpdateMeltingRightDrag(int count, ref WarriorSelectUnit.sWarriorSelectUnit[] Unit);
	}
}
