/*
 * Shows one row of the card collection grid, which holds four card cells. Each cell looks up its
 * card by row × 4 + column, then shows the warrior's name, frame colour and icon. Owned cards show
 * their level and open the level-up UI when clicked; unowned cards get a mask and no click action.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class CardRoleUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct sCardRoleUnit
	{
		public Text Name;

		public Image Icon;

		public Text Lv;

		public GameObject Mask;

		public Button Btn;

		public Image ColorLv;
	}

	[SerializeField]
	private sCardRoleUnit[] mCardRoleUnitAy;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		// Returns only when count is greater than the warrior count; a row index equal to the
		// count still draws.
		if ((int)Singleton<CardSys>.Inst.Get_ShowWarriorCount() < count)
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			// Example: row 2, column 3 gives card index 11. The byte cast keeps the low eight
			// bits, so an index past 255 wraps to a low value.
			byte aCardIdx = (byte)(count * 4 + i);
			byte b = Singleton<CardSys>.Inst.Get_ShowCardByCardIdx(aCardIdx);
			sCardType cardData = Singleton<GData>.Inst.GetCardData(b);
			// An Index of 0 means no card at this position, and the cell's button is hidden.
			if (cardData.Index > 0)
			{
				mCardRoleUnitAy[i].Name.text = GFunction.GetWarName(Singleton<GData>.Inst.GetWarriorData(cardData.WarriorID).ID);
				mCardRoleUnitAy[i].ColorLv.sprite = GFunction.GetColorLvIcon(cardData.Genre);
				mCardRoleUnitAy[i].Icon.sprite = GFunction.GetWarriorIcon(cardData.WarriorID);
				mCardRoleUnitAy[i].Btn.gameObject.SetActive(value: true);
				if (Singleton<CardSys>.Inst.IsHaveCard(cardData.Index))
				{
					mCardRoleUnitAy[i].Lv.text = Singleton<CardSys>.Inst.Get_LvText(cardData.Index);
					mCardRoleUnitAy[i].Mask.SetActive(value: false);
					BtnEvent(ref mCardRoleUnitAy[i].Btn, cardData.Index);
				}
				else
				{
					mCardRoleUnitAy[i].Lv.text = string.Empty;
					mCardRoleUnitAy[i].Mask.SetActive(value: true);
					// Listeners are cleared so a reused cell cannot open the level-up UI for a
					// card that is not owned.
					mCardRoleUnitAy[i].Btn.onClick.RemoveAllListeners();
				}
			}
			else
			{
				mCardRoleUnitAy[i].Btn.gameObject.SetActive(value: false);
			}
		}
	}

	private void BtnEvent(ref Button Btn, byte aIndex)
	{
		// Makes the button visible again, which is redundant with the earlier SetActive but keeps
		// this helper usable on its own.
		Btn.gameObject.SetActive(value: true);
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			Singleton<CardSys>.Inst.CardUI.OpenLvUpUI(aIndex);
		});
	}
}
