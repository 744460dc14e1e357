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
	public interface IMeltingLeftDrag
	{
		/// <summary>
		/// Unit is passed by ref, so any change made to it is seen by the caller.
		/// </summary>
		void UpdateMeltingLeftDrag(int count, ref WarriorListUnit.sWarriorListUnit Unit);
	}
}
