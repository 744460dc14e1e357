/*
 * Contract for setting, showing and refreshing sold-out text in the store.
 */
using UnityEngine;
using UnityEngine.UI;
using MyIails;

namespace MyIails
{
	public interface IStoreSoldOut
	{
		void SetSoldOutText();

		void ShowGetSoldOutText();

		void RefreshSoldOut();
	}
}
