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

namespace MyIails
{
	public interface IStoreSecondaryPage
	{
		/// <summary>
		/// Same shape as IStoreMainPage, one page level down.
		/// </summary>
		byte SecodaryPageIdx { get; set; }

		void SecondaryPageSwitch(ref GameObject Obj);
		void SetSecondaryPageName();
	}
}
