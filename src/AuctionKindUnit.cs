/*
 * Draws one entry of the auction category tree. It asks AuctionSys for the leader title at the row
 * index and remembers that index. It hides the row for Invalid or None titles, and styles Root and
 * Sub titles differently. A click forwards the title's two values to the title's own click
 * handler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class AuctionKindUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	private struct sAuctionKindUnit
	{
		public GameObject Self;

		public GameObject MainBG;

		public GameObject SecondBG;

		public Image SecondSelect;

		public Button Btn;

		public Text Name;

		/// <summary>
		/// The bool parameter exists only so the field initializer can call a struct constructor
		/// that nulls every reference.
		/// </summary>
		public sAuctionKindUnit(bool Flag)
		{
			Self = null;
			MainBG = null;
			SecondBG = null;
			SecondSelect = null;
			Btn = null;
			Name = null;
		}
	}

	private sLeaderTitle mTitle;

	[SerializeField]
	private sAuctionKindUnit mAuctionKindUnit = new sAuctionKindUnit(Flag: true);

	/// <summary>
	/// Stays -1 until the first UpdateUnit call and then holds the last row index shown; Index
	/// exposes it.
	/// </summary>
	private int mIndex = -1;

	public GameObject Unit => base.gameObject;

	public int Index => mIndex;

	public void UpdateUnit(int Count)
	{
		mIndex = Count;
		mTitle = Singleton<AuctionSys>.Inst.GetLeaderTitle(Count);
		if (mTitle.TitleKind == ELeaderTitleKind.Invalid)
		{
			mAuctionKindUnit.Self.SetActive(value: false);
			return;
		}
		switch (mTitle.TitleKind)
		{
		// Kinds other than Root and Sub fall past the switch without changing either background,
		// so they keep whatever state the previous title left.
		case ELeaderTitleKind.None:
			mAuctionKindUnit.Self.SetActive(value: false);
			return;
		case ELeaderTitleKind.Root:
			mAuctionKindUnit.MainBG.gameObject.SetActive(value: true);
			mAuctionKindUnit.SecondSelect.gameObject.SetActive(value: false);
			break;
		case ELeaderTitleKind.Sub:
			mAuctionKindUnit.MainBG.gameObject.SetActive(value: false);
			mAuctionKindUnit.SecondSelect.gameObject.SetActive(value: true);
			// Value2 picks the sub-entry highlight colour; this same flag is also passed to Click
			// below.
			if (mTitle.Value2)
			{
				mAuctionKindUnit.SecondSelect.color = GColor.Game_Color_66;
			}
			else
			{
				mAuctionKindUnit.SecondSelect.color = GColor.Title_Sub_Normal;
			}
			break;
		}
		mAuctionKindUnit.Name.text = mTitle.Name;
		// Rows are reused while scrolling, so old listeners are cleared to avoid firing several
		// handlers per click.
		mAuctionKindUnit.Btn.onClick.RemoveAllListeners();
		mAuctionKindUnit.Btn.onClick.AddListener(delegate
		{
			// The delegate reads the mTitle field when clicked, not when bound, so it always acts
			// on the title from the latest refresh.
			mTitle.Click(Unit, mTitle.Value1, mTitle.Value2);
		});
		mAuctionKindUnit.Self.SetActive(value: true);
	}
}
