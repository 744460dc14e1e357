using UnityEngine;
using System.Collections.Generic;
using UI_FSMSys;
using SenConst;
using X8;
using ArchData;
using MyTool;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DataCenter;
using TextTool;
using Domain;
using UI_Intimate;
using TWLibrary.State;
using MyIails;

namespace MyIails
{
	/// <summary>
	/// Options window: it exposes the option list, an init flag and data setup.
	/// </summary>
	public interface IOptions
	{
		List<OptionsSys.sOptionsData> OptionData { get; }
		bool InitFlag { get; }
		void InitData();

		void CloseUI();

	}
}
