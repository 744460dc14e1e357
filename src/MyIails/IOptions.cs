/*
 * Contract for an options screen: its option list, an init flag, data setup and closing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

namespace MyIails
{
	public interface IOptions
	{
		List<OptionsSys.sOptionsData> OptionData { get; }
		bool InitFlag { get; }
		void InitData();

		void CloseUI();

	}
}
