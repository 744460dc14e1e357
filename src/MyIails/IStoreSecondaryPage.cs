/*
 * Contract that holds the store's secondary page index as SecodaryPageIdx, switches secondary
 * pages and sets their name.
 */
using UnityEngine;
using MyIails;
using UnityEngine.UI;
using static UnityEngine.UI.GridLayoutGroup;

namespace MyIails
{
	public interface IStoreSecondaryPage
	{
		byte SecodaryPageIdx { get; set; }

		void SecondaryPageSwitch(ref GameObject Obj);
		void SetSecondaryPageName();
	}
}
