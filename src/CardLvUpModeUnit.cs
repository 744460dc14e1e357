/*
 * Lets the card screen (UI component 127) position and fill one level-up model slot by passing it
 * the index and this slot's transform and image.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class CardLvUpModeUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct CardMode
	{
		public Transform Position;

		public Image Image;
	}

	[SerializeField]
	private CardMode mItem;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		(MonoSingleton<UGUIManager>.Inst.GetUIComponent(127) as UI127_Card).LvUpModelPoint(count, ref mItem);
	}
}
