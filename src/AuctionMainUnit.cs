/*
 * Fills one row of the main auction list. It forwards the row index and the row's widget struct to
 * the switched-in auction view's UpdateMainUnit. That view decides between the hint group and the
 * auction group and sets the price, time and share button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class AuctionMainUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct sAuctionMainUnit
	{
		public Button Btn;

		public GameObject HintGroup;

		public GameObject AuctionGroup;

		public Text HintText;

		public Text Num;

		public Button Share;

		public Text Lv;

		public Text Time;

		public Text Price;

		public sItemIcon ItemIcon;

		public sAuctionMainUnit(bool Flag)
		{
			Btn = null;
			HintGroup = null;
			AuctionGroup = null;
			HintText = null;
			Num = null;
			Share = null;
			Lv = null;
			Time = null;
			Price = null;
			ItemIcon = null;
		}
	}

	[SerializeField]
	private sAuctionMainUnit mAuctionMainUnit;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		// Passed by reference so the view writes into this row's serialized widgets.
		Singleton<AuctionSys>.Inst.UI.SwitchUI.UpdateMainUnit(count, ref mAuctionMainUnit);
	}
}
