/*
 * Shows one card combination row. It maps the row index to a combination, counts how many of its
 * cards are collected, and shows the combination's name with progress, its effect and its country.
 * It then sets the equip button: disabled when the combination is already equipped, enabled only
 * when every card is collected. The info button always opens the combination's details.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class CardCombineUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct sCardCombineUnit
	{
		public Text Title;

		public Text Effect;

		public Button InfoBtn;

		public Button EBtn;

		public Text ETxt;

		public Image Mask;

		public Text Country;

		public GameObject Self;
	}

	[SerializeField]
	private sCardCombineUnit mCardCombineUnit;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		byte combin_ShowCombinByCombinIdx = Singleton<CardSys>.Inst.Get_ShowCombinByCombinIdx((byte)count);
		sCardCombin cardCombin = Singleton<GData>.Inst.GetCardCombin(combin_ShowCombinByCombinIdx);
		// An Index of 0 marks a missing combination, and the row is hidden.
		if (cardCombin.Index > 0)
		{
			mCardCombineUnit.Self.SetActive(value: true);
			int num = 0;
			int num2 = 0;
			// Slots with ID 0 are empty and are not counted toward the total.
			for (int i = 0; i < cardCombin.IDs.Length; i++)
			{
				if (cardCombin.IDs[i] > 0)
				{
					num++;
				}
			}
			if (Singleton<CardSys>.Inst.IsFinishCombin(cardCombin.Index))
			{
				num2 = num;
			}
			else
			{
				// Example: IDs {3,7,0,9} give a total of 3. With two cards not yet collected,
				// owned is 1 and the title ends in "1/3".
				num2 = num - Singleton<CardSys>.Inst.Get_NoCombinData(cardCombin.Index).Count;
			}
			mCardCombineUnit.Title.text = GText.Get(cardCombin.Name) + string.Format("{0}/{1}", num2, num);
			mCardCombineUnit.Effect.text = Singleton<CardSys>.Inst.Get_CombinAttrString(cardCombin, 2);
			mCardCombineUnit.Country.text = Singleton<CardSys>.Inst.Get_CombinCountry(cardCombin.Index);
			// A non-negative result means the combination is already equipped, so the button shows
			// the equipped text and is disabled.
			if (Singleton<CardSys>.Inst.Get_CardEquipsByIdx(cardCombin.Index) >= 0)
			{
				mCardCombineUnit.ETxt.text = GText.Get(21148u);
				mCardCombineUnit.EBtn.interactable = false;
			}
			else if (num == num2)
			{
				mCardCombineUnit.EBtn.interactable = true;
				mCardCombineUnit.ETxt.text = GText.Get(30912u);
				EquipEvent(ref mCardCombineUnit.EBtn, cardCombin.Index);
			}
			else
			{
				// The button is disabled here without clearing listeners, so it is interactable
				// state, not listener removal, that blocks the click.
				mCardCombineUnit.ETxt.text = GText.Get(30912u);
				mCardCombineUnit.EBtn.interactable = false;
			}
			InfoEvent(ref mCardCombineUnit.InfoBtn, cardCombin.Index);
		}
		else
		{
			mCardCombineUnit.Self.SetActive(value: false);
		}
	}

	private void InfoEvent(ref Button Btn, byte aCombinIdx)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			Singleton<CardSys>.Inst.CardUI.OpenInfoUI(aCombinIdx);
		});
	}

	private void EquipEvent(ref Button Btn, byte aCombinIdx)
	{
		Btn.onClick.RemoveAllListeners();
		// Index 0 leaves the button with no listener at all after clearing.
		if (aCombinIdx > 0)
		{
			Btn.onClick.AddListener(delegate
			{
				Singleton<CardSys>.Inst.CardUI.EquipCombin(aCombinIdx);
			});
		}
	}
}
