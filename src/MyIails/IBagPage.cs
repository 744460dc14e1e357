/*
 * Contract for a bag page: switching to a page object and setting its name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyIails
{
	public interface IBagPage
	{
		void PageSwitch(ref GameObject Obj);

		void SetPageName();
	}
}
