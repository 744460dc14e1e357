/*
 * Contracts for the auction screen: setup, data loading, closing, top tab switching and per-row
 * refresh. A second contract switches pages on the launch side.
 */
using UnityEngine;
using MyIails;

namespace MyIails
{
	public interface IAuction
	{
		void CloseUI();

		void InitData();

		void InitUI();

		void TopPageSwitch(ref GameObject Obj);

		void UpdateMainUnit(int count, ref AuctionMainUnit.sAuctionMainUnit MainUnit);
	}

	public interface IAuctionLaunch
	{
		void PageSwitch(ref GameObject Obj);
	}
}
