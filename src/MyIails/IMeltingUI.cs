using UnityEngine;
using UI_FSMSys;
using X8;
using MyIails;
using DataCenter;
using strTool;
using TWLibrary.State;

namespace MyIails
{
	public interface IMeltingUI
	{
		void InitUI();

		void CloseUI();

		/// <summary>
		/// Besides setup and teardown, this lets the window reload its data.
		/// </summary>
		void RefreshData();
	}
}
