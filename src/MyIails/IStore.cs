//	說明: Store 介面
//
using UnityEngine;
using X8;
using ArchData;
using DataCenter;
using UnityEngine.Purchasing.MiniJSON;
using UnityEngine.UI;
using TextTool;
using LitJson;
using mytool;
using DG.Tweening;
using UI_FSMSys;
using strTool;
using AssetBundles;
using UnityEngine.EventSystems;
using UI_Option;
using TWLibrary.State;
using UI_AssitWindow;
using MyIails;
using GoogleLocalNotification;
using DayRecord;
using M_JSON;
using UI_MsgBox;
using DomainSystem;
using UI_Gigaman;
using GameSystem;
using SenConst;
using UI_Bag;

namespace MyIails
{
	/// <summary>
	/// Store window contract: return, close, data setup, and a currency refresh that can be called
	/// on its own.
	/// </summary>
	public interface IStore
	{
		void Return();

		void CloseUI();

		void InitData();

		void RefreshCurrencyInfo();

	}
}
