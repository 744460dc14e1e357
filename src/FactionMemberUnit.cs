using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// One row of the guild's member list (FactionSys' member data by index): name, level and total
/// contribution.
/// </summary>
public class FactionMemberUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	private struct sFactionMemberUnit
	{
		public GameObject Self;
		public Text Name;
		public Text Level;
		public Text Contribution;
	}

	[SerializeField]
	private sFactionMemberUnit mItem;

	public GameObject Unit
	{
		get { return base.gameObject; }
	}

	public void UpdateUnit(int Count)
	{
		if (Count < 0 || Count >= Singleton<FactionSys>.Inst.MembersCount)
		{
			mItem.Self.SetActive(false);
			return;
		}
		FactionMemberData data = Singleton<FactionSys>.Inst.GetMemberData(Count);
		mItem.Name.text = data.Name;
		mItem.Level.text = string.Format("Lv.{0}", data.Level);
		mItem.Contribution.text = data.ContributionAll.ToString();
		mItem.Self.SetActive(true);
	}
}
