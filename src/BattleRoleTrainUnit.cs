/*
 * Fills one player training entry on the battle result screen with the name, icon and hint-button
 * action of the role training record at the index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class BattleRoleTrainUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct sBattleRoleTrainUnit
	{
		public Text Name;

		public Image Icon;

		public Button Hint;
	}

	[SerializeField]
	private sBattleRoleTrainUnit mUnit;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int Count)
	{
		sBattleTrain roleTrain = Singleton<BattleResultSys>.Inst.GetRoleTrain(Count);
		// Records with NameNo 0 are skipped entirely, so the row keeps whatever it displayed
		// before.
		if (roleTrain.NameNo != 0)
		{
			mUnit.Name.text = GText.Get(roleTrain.NameNo);
			mUnit.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(roleTrain.IconName);
			mUnit.Hint.onClick.RemoveAllListeners();
			// Captures the local copy of the record, so the click runs that record's Click.
			mUnit.Hint.onClick.AddListener(delegate
			{
				roleTrain.Click();
			});
		}
	}
}
