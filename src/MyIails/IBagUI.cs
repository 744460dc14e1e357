//	說明: Bag 介面
//
using UnityEngine;
using DataCenter;
using strTool;
using DG.Tweening;
using mytool;
using UnityEngine.EventSystems;
using X8;
using ArchData;
using TextTool;
using UI_FSMSys;
using SenConst;
using M_JSON;
using UI_Option;
using AssetBundles;
using UI_Store;
using UI_PersonChange;
using TWLibrary.State;
using MyIails;
using UI_CameraLight;
using DomainSystem;

namespace MyIails
{
	/// <summary>
	/// Bag window setup and teardown pair, with the same shape as IArchUI and IItemHint.
	/// </summary>
	public interface IBagUI
	{
		void InitUI();

		void CloseUI();
	}
}
