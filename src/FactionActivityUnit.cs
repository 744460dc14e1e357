using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// One row of the guild page's activities (FactionSys' activities, then its services, by index):
/// its title (ValueAy[6]); a click follows its link (ValueAy[9], a DayMission row), as the
/// activity door's entrances do.
/// </summary>
public class FactionActivityUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	private struct sFactionActivityUnit
	{
		public GameObject Self;
		public Text Name;
		public Button Btn;
	}

	[SerializeField]
	private sFactionActivityUnit mItem;

	public GameObject Unit
	{
		get { return base.gameObject; }
	}

	public void UpdateUnit(int Count)
	{
		FactionSys fs = Singleton<FactionSys>.Inst;
		sActData data = Count < fs.ActivitiesListCount ? fs.GetActivitiesListData(Count) : fs.GetServiceListData(Count - fs.ActivitiesListCount);
		if (data.ActID == 0)
		{
			mItem.Self.SetActive(false);
			return;
		}
		mItem.Name.text = GText.Get(data.ValueAy[6]);
		mItem.Btn.onClick.RemoveAllListeners();
		mItem.Btn.onClick.AddListener(() => Singleton<FactionSys>.Inst.GoToMissionMission(data.ValueAy[9]));
		mItem.Self.SetActive(true);
	}
}
