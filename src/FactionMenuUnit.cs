using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;
using NetWork;

/// <summary>
/// One row of the guild page's list of guilds to join (FactionSys' menu data by index): name,
/// level and members; a click selects the guild on the page.
/// </summary>
public class FactionMenuUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	private struct sFactionMenuUnit
	{
		public GameObject Self;
		public Text Name;
		public Text Level;
		public Text Num;
		public Button Btn;
	}

	[SerializeField]
	private sFactionMenuUnit mItem;

	public GameObject Unit
	{
		get { return base.gameObject; }
	}

	public void UpdateUnit(int Count)
	{
		FactionMenuData data = Singleton<FactionSys>.Inst.GetFactionMenuData(Count);
		if (data.ID == 0)
		{
			mItem.Self.SetActive(false);
			return;
		}
		mItem.Name.text = data.Name;
		mItem.Level.text = string.Format("Lv.{0}", data.Level);
		mItem.Num.text = string.Format("{0}/{1}", data.Num, data.NumMax);
		mItem.Btn.onClick.RemoveAllListeners();
		mItem.Btn.onClick.AddListener(delegate
		{
			UI137_Faction ui = MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIName.FactionUI) as UI137_Faction;
			ui.OnSelectFactionClickEvent(Count);
		});
		mItem.Self.SetActive(true);
	}
}
