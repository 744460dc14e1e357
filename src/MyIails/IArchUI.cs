//
//	說明:
//		UI 攝理，作為 FSM 的狀態物件
//
using UnityEngine;
using MyIails;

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
