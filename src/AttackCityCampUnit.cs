/*
 * Fills one camp row of the city-attack screen by passing its row index and widget struct to
 * AttackCitySys, which writes the name and number.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class AttackCityCampUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct sAttackCityCampUnit
	{
		public Text Name;

		public Text Number;

		public GameObject Self;
	}

	[SerializeField]
	private sAttackCityCampUnit mItem;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		// mItem is passed by reference, so AttackCitySys writes directly into this unit's
		// serialized widget fields.
		Singleton<AttackCitySys>.Inst.SetCityCampInfo(count, ref mItem);
	}
}
