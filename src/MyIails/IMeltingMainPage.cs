/*
 * Contract for switching the melting screen's main page and setting its name.
 */
using UnityEngine;
using MyIails;
using UnityEngine.UI;
using DG.Tweening;

namespace MyIails
{
	public interface IMeltingMainPage
	{
		void MainPageSwitch(ref GameObject Obj);

		void SetMainPageName();
	}
}
