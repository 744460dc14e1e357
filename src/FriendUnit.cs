/*
 * Draws one row of the friends list from the list that UI105_Friends holds through FriendsSys. The
 * row index picks a Friend from mFrList, whose ManID fetches the info shown.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// One row of the friends page's list (UI105_Friends.mFrList): the friend's name, level and
/// intimacy from FriendsSys; a click shows the friend's info.
/// </summary>
public class FriendUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	private struct sFriendUnit
	{
		public GameObject Self;
		public Text Name;
		public Text Lv;
		public Text DearValue;
		public Image Icon;
		public Button Btn;
	}

	[SerializeField]
	private sFriendUnit mItem;

	public GameObject Unit
	{
		get { return base.gameObject; }
	}

	public void UpdateUnit(int Count)
	{
		UI105_Friends ui = Singleton<FriendsSys>.Inst.friendsUI;
		// An index outside the list hides the row instead of drawing it, so spare rows show
		// nothing.
		if (Count < 0 || Count >= ui.mFrList.Count)
		{
			mItem.Self.SetActive(false);
			return;
		}
		Friend friend = ui.mFrList[Count];
		// In the Search stage the info comes from the search results; in every other stage it
		// comes from the friend info.
		FriendInfo info = ui.NowStage == EFriends.Search
			? Singleton<FriendsSys>.Inst.GetSearchInfoData(friend.ManID)
			: Singleton<FriendsSys>.Inst.GetFrInfoData(friend.ManID);
		mItem.Name.text = info.manName;
		mItem.Lv.text = string.Format(GText.Get(20008), info.Lv);
		mItem.DearValue.text = friend.DearValue.ToString();
		mItem.Icon.overrideSprite = info.WarriorID == 0 ? null : GFunction.GetWarriorIcon(info.WarriorID);
		// Rows are reused for other indexes, so old listeners are removed first; without this one
		// click would open every friend the row has shown.
		mItem.Btn.onClick.RemoveAllListeners();
		mItem.Btn.onClick.AddListener(delegate
		{
			Singleton<FriendsSys>.Inst.otherManID = friend.ManID;
			ui.ShowFriendInfo(true);
		});
		mItem.Self.SetActive(true);
	}
}
