/*
 * Contract to initialize, close and reload data for the melting screen.
 */
using UnityEngine;
using MyIails;

namespace MyIails
{
	public interface IMeltingUI
	{
		void InitUI();

		void CloseUI();

		void RefreshData();
	}
}
