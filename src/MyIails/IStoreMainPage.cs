/*
 * Contract that holds the store's main page index, switches main pages and sets their name.
 */
using UnityEngine;
using MyIails;
using UnityEngine.UI;

namespace MyIails
{
	public interface IStoreMainPage
	{
		byte MainPageIdx { get; set; }

		void MainPageSwitch(ref GameObject Obj);
		void SetMainPageName();
	}
}
