//
//	說明:
//		UI 攝理，作為 FSM 的狀態物件
//
using UnityEngine;
using TextTool;
using UI_FSMSys;
using X8;
using ArchData;
using MyIails;
using DataCenter;
using TWLibrary.State;

namespace MyIails
{
	/// <summary>
	/// InitUI and CloseUI form the setup and teardown pair for a state object.
	/// </summary>
	public interface IArchUI
	{
		void InitUI();

		void CloseUI();
	}
}
