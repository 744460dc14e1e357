/*
 * Fills one "other" training entry on the battle result screen with the name, icon and hint-button
 * action of the matching training record from BattleResultSys.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class BattleOtherTrainUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct sBattleOtherTrainUnit
	{
		public Text Name;

		public Image Icon;

		public Button Hint;
	}

	[SerializeField]
	private sBattleOtherTrainUnit mUnit;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int Count)
	{
		sBattleTrain otherTrain = Singleton<BattleResultSys>.Inst.GetOtherTrain(Count);
		// A NameNo of 0 marks an empty record; in that case the row is not updated or hidden and
		// keeps its prior content.
		if (otherTrain.NameNo != 0)
		{
			mUnit.Name.text = GText.Get(otherTrain.NameNo);
			mUnit.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(otherTrain.IconName);
			mUnit.Hint.onClick.RemoveAllListeners();
			// The lambda captures the local struct copy, so a later refresh that rebinds the
			// button does not change what an earlier binding calls.
			mUnit.Hint.onClick.AddListener(delegate
			{
				otherTrain.Click();
			});
		}
	}
}
