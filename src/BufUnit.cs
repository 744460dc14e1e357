/*
 * Fills one buff row by handing its index and widget struct to the buff screen (UI component 7),
 * which writes the name, info, ending time, icon and cancel button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class BufUnit : UIBehaviour, IUnitSetup
{
	[Serializable]
	public struct BufItem
	{
		public GameObject BufObj;

		public Image SpriteBG;

		public Text LblName;

		public Text LblInfo;

		public Text LblEndingTime;

		public Button BtnCancel;

		public Button BtnIcon;

		public Image SpriteIcon;
	}

	[SerializeField]
	public BufItem bufItem;

	public GameObject Unit => base.gameObject;

	public void UpdateUnit(int count)
	{
		UI007_Buf uI007_Buf = (UI007_Buf)MonoSingleton<UGUIManager>.Inst.GetUIComponent(7);
		// bufItem is passed by reference, so the screen assigns directly into this row's
		// serialized fields.
		uI007_Buf.UpdateUnit(count, ref bufItem);
	}
}
