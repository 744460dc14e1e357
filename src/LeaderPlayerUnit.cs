using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// One row of the leaderboard's player list: rank, name, level and score of the ranked player
/// LeaderboardSys holds at that index.
/// </summary>
public class LeaderPlayerUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	private struct sLeaderPlayerUnit
	{
		public GameObject Self;
		public Text Rank;
		public Text Name;
		public Text Lv;
		public Text Score;
		public Image Icon;
	}

	[SerializeField]
	private sLeaderPlayerUnit mItem;

	public GameObject Unit
	{
		get { return base.gameObject; }
	}

	public void UpdateUnit(int Count)
	{
		if (Count < 0 || Count >= Singleton<LeaderboardSys>.Inst.GetLeaderUnitNum())
		{
			mItem.Self.SetActive(false);
			return;
		}
		sLeaderPlayer player = Singleton<LeaderboardSys>.Inst.GetLeaderPlayer(Count);
		mItem.Rank.text = Singleton<LeaderboardSys>.Inst.GetRankString(player.Rank);
		mItem.Name.text = player.Name;
		mItem.Lv.text = player.Lv.ToString();
		mItem.Score.text = player.Score1.ToString();
		mItem.Icon.overrideSprite = player.WarriorID == 0 ? null : GFunction.GetWarriorIcon(player.WarriorID);
		mItem.Self.SetActive(true);
	}
}
