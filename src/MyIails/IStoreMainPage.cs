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

namespace MyIails
{
	public interface IStoreMainPage
	{
		/// <summary>
		/// The index is a byte, so it ranges from 0 to 255.
		/// </summary>
		byte MainPageIdx { get; set; }

		void MainPageSwitch(ref GameObject Obj);
		void SetMainPageName();
	}
}
