using UnityEngine;
using UI_Exch;
using AssetBundles;
using UnityEngine.UI;
using DataCenter;
using X8;
using TextTool;
using SenConst;

namespace MyIails
{
	public interface IBagPage
	{
		/// <summary>
		/// Obj is passed by ref, so the implementer may replace the caller's GameObject reference.
		/// </summary>
		void PageSwitch(ref GameObject Obj);

		void SetPageName();
	}
}
