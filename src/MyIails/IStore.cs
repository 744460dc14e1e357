//	說明: Store 介面
//
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.EventSystems;
using MyIails;

namespace MyIails
{
	/// <summary>
	/// Contract for the store screen: going back, closing, loading data and refreshing the currency
	/// display.
	/// </summary>
	public interface IStore
	{
		void Return();

		void CloseUI();

		void InitData();

		void RefreshCurrencyInfo();

	}
}
