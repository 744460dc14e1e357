using ArchData;
using UnityEngine;
using UnityEngine.UI;
using M_JSON;
using AssetBundles;
using X8;
using SenConst;
using MyIails;
using UI_Exch;
using UI_FSMSys;
using UI_Option;
using TextTool;
using DataCenter;
using UI_Store;
using mytool;

namespace MyIails
{
	/// <summary>
	/// Sold-out label handling: set the text, show it and refresh it.
	/// </summary>
	public interface IStoreSoldOut
	{
		void SetSoldOutText();

		void ShowGetSoldOutText();

		void RefreshSoldOut();
	}
}
