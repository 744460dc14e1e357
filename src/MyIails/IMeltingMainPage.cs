using UnityEngine;
using UI_FSMSys;
using TextTool;
using DataCenter;
using X8;
using MyIails;
using UI_Exch;
using SenConst;
using UnityEngine.UI;
using DG.Tweening;

namespace MyIails
{
	public interface IMeltingMainPage
	{
		/// <summary>
		/// Obj is passed by ref, so the implementer may replace the caller's GameObject reference.
		/// </summary>
		void MainPageSwitch(ref GameObject Obj);

		void SetMainPageName();
	}
}
