/*
 * Shows one entry in the card level-up material list, with its picture, colour frame and
 * "used/max" count. Add and clear buttons send the list index to the card UI.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class CardLvUpExpUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct sCardExpUnit
	{
		public Image ColorLv;

		public Image WarriorPic;

		public Text Num;

		public Button BtnClear;

		public Button BtnAdd;
	}

	[SerializeField]
	private sCardExpUnit mCardExpUnit;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		// Indices past the end of the eat list return early, so the row keeps its old content.
		if (count >= Singleton<CardSys>.Inst.Get_EatListCount())
		{
			return;
		}
		sEatCard eatCard = Singleton<CardSys>.Inst.GetEatCard(count);
		// A positive CardIdx means the material is a card, shown by its warrior picture; otherwise
		// it is an item and shows the item icon.
		if (eatCard.CardIdx > 0)
		{
			mCardExpUnit.WarriorPic.sprite = GFunction.GetWarriorIcon(eatCard.WarriorID);
		}
		else
		{
			mCardExpUnit.WarriorPic.sprite = GFunction.GetItemIcon(eatCard.ItemID);
		}
		mCardExpUnit.ColorLv.sprite = GFunction.GetColorLvIcon(eatCard.Genre);
		// Example: 2 of 5 used shows "2/5". The clear button appears only while at least one is
		// used.
		mCardExpUnit.Num.text = $"{eatCard.Now}/{eatCard.Max}";
		mCardExpUnit.BtnClear.gameObject.SetActive(eatCard.Now > 0);
		BtnEatEvent(ref mCardExpUnit.BtnAdd, count);
		BtnClearEvent(ref mCardExpUnit.BtnClear, count);
	}

	private void BtnEatEvent(ref Button Btn, int ListIdx)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			Singleton<CardSys>.Inst.CardUI.LvUpUI_EatCard(ListIdx);
		});
	}

	private void BtnClearEvent(ref Button Btn, int ListIdx)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			Singleton<CardSys>.Inst.CardUI.LvUpUI_ClearEat(ListIdx);
		});
	}
}
