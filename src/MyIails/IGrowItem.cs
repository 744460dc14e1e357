/*
 * Contract for a growth item screen: data setup, left and right buttons, going back and closing.
 */
using UnityEngine;
using MyIails;
using UnityEngine.UI;
using DG.Tweening;

namespace MyIails
{
	public interface IGrowItem
	{
		void CloseUI();

		void ReturnPage();

		void RightButton();

		void LeftButton();

		void InitData();
	}
}
