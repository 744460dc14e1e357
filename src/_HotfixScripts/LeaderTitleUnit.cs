using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

namespace _HotfixScripts
{
	/// <summary>
	/// One row of the leaderboard's title list: a board type (root) that opens and closes, or one
	/// board under it (sub) that can be selected. Filled from LeaderboardSys by list index.
	/// </summary>
	public class LeaderTitleUnit : UIBehaviour, IUnitSetup
	{
		[Serializable]
		private struct sLeaderTitleUnit
		{
			public GameObject Self;

			public GameObject MainBG;

			public Image SecondSelect;

			public Button Btn;

			public Text Name;
		}

		private sLeaderTitle mTitle;

		[SerializeField]
		private sLeaderTitleUnit mLeaderTitleUnit;

		/// <summary>
		/// Stays -1 until the first UpdateUnit call.
		/// </summary>
		private int mIndex = -1;

		public GameObject Unit
		{
			get { return base.gameObject; }
		}

		/// <summary>
		/// The index in LeaderboardSys's title list this row shows.
		/// </summary>
		public int Index
		{
			get { return mIndex; }
		}

		public void UpdateUnit(int Count)
		{
			mIndex = Count;
			mTitle = Singleton<LeaderboardSys>.Inst.GetLeaderTitle(Count);
			switch (mTitle.TitleKind)
			{
			case ELeaderTitleKind.Root:
				mLeaderTitleUnit.MainBG.SetActive(true);
				mLeaderTitleUnit.SecondSelect.gameObject.SetActive(false);
				break;
			case ELeaderTitleKind.Sub:
				mLeaderTitleUnit.MainBG.SetActive(false);
				mLeaderTitleUnit.SecondSelect.gameObject.SetActive(true);
				// Value2 marks the board shown now.
				mLeaderTitleUnit.SecondSelect.color = mTitle.Value2 ? GColor.Game_Color_66 : GColor.Title_Sub_Normal;
				break;
			default:
				// Past the list's end, or an invalid entry: nothing to show.
				mLeaderTitleUnit.Self.SetActive(false);
				return;
			}
			mLeaderTitleUnit.Name.text = mTitle.Name;
			// Rows are reused while scrolling, so the old listener goes before the new one.
			mLeaderTitleUnit.Btn.onClick.RemoveAllListeners();
			mLeaderTitleUnit.Btn.onClick.AddListener(delegate
			{
				mTitle.Click(Unit, mTitle.Value1, mTitle.Value2);
			});
			mLeaderTitleUnit.Self.SetActive(true);
		}
	}
}
