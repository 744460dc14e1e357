/*
 * Fills one city row of the city-attack screen by giving its index and widget struct to
 * AttackCitySys, which sets the name, picture, lock and button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class AttackCityUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct sAttackCityUnit
	{
		public Text Name;

		public RawImage City;

		public Image Lock;

		public Button Button;

		public GameObject Self;
	}

	[SerializeField]
	private sAttackCityUnit mItem;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		// mItem is passed by reference, so whatever AttackCitySys assigns lands in this unit's own
		// fields.
		Singleton<AttackCitySys>.Inst.SetCityInfo(count, ref mItem);
	}
}
