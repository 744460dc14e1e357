using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

namespace GameDLL
{
	/// <summary>
	/// One cell of the limited-offer scroll; the screen's current offer kind fills it by index.
	/// </summary>
	public class LimitedProudctUnit : UIBehaviour, IUnitSetup
	{
		[Serializable]
		public struct sLimitedProudctUnit
		{
			public GameObject Self;
			public Text Price;
			public Text ExplanationPrice;
			/// <summary>
			/// Marker i shows flag bit 2^i of the offer's eComplexSelect.
			/// </summary>
			public GameObject[] ComplexSelect;
			public sItemIcon ItemIcon;
			public Button Btn;
			public Text BtnName;
		}

		[SerializeField]
		private sLimitedProudctUnit mUnit;

		public GameObject Unit
		{
			get { return base.gameObject; }
		}

		public void UpdateUnit(int Count)
		{
			UI079_LimitedProduct ui = Singleton<LimitedProductSys>.Inst.UI;
			// Without the screen or its offer kind there is nothing to fill the cell from.
			if (ui == null || ui.BaseSwitch == null)
			{
				mUnit.Self.SetActive(false);
				return;
			}
			ui.BaseSwitch.UpdateUnit(Count, ref mUnit);
		}
	}
}
