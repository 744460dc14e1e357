//	說明: Bag 介面
//
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using MyIails;

namespace MyIails
{
	/// <summary>
	/// Contract for opening and closing the bag interface.
	/// </summary>
	public interface IBagUI
	{
		void InitUI();

		void CloseUI();
	}
}
