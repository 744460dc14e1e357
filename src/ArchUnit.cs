/*
 * Fills one archive list row. The first time a row whose chapter object is named "DownObj" is
 * refreshed, it starts a persistent particle effect on the reward image. It then hands the row's
 * widget struct, by reference, to whatever view the archive screen (UI component 36) currently has
 * switched in, if that view implements IArchUnit.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class ArchUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct ArchItem
	{
		public GameObject ChapterObj;

		public Text Text_Chapter;

		public Text Text_Content;

		public Image Image_ArchImg;

		public Image Image_Reward;

		public Image MuitlImage;

		public Image StarLv;

		public Button Button_Reward;

		public Image Image_Chapter;

		public Button Button_Chapter;

		public GameObject StatusOK;

		public GameObject NowObj;

		public Text Title_add1;

		public Text Title_add2;

		public Text Text_Time;

		public GameObject LockObj;

		public EffectData PrizeLight;
	}

	[SerializeField]
	public ArchItem archItem;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		// The null check on PrizeLight keeps repeated refreshes from stacking a second effect on
		// the same row.
		if (archItem.ChapterObj.name == "DownObj" && archItem.PrizeLight == null)
		{
			archItem.PrizeLight = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI_Resident, 31, true, archItem.Image_Reward.transform);
		}
		UI036_Arch uI036_Arch = (UI036_Arch)MonoSingleton<UGUIManager>.Inst.GetUIComponent(36);
		// When the screen has no switched view, or that view is not an IArchUnit, the row's
		// widgets are left as they were.
		if (uI036_Arch.UISwitch != null && uI036_Arch.UISwitch is IArchUnit)
		{
			(uI036_Arch.UISwitch as IArchUnit).UpdateUnit(count, ref archItem);
		}
	}
}
