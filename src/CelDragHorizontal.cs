/*
 * Horizontal celebration list cell. CelebrationActiveSys.UpdateHorizontalUnit fills its button and
 * label, receiving the widget struct by ref for index count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

public class CelDragHorizontal : UIBehaviour, IUnitSetup
{
	[System.SerializableAttribute]
	public struct CelebrationItem
	{
		public Button mButton;
		public Text mButtonTxt;


	}

	[SerializeField]
	private CelebrationItem mUnit = new CelebrationItem();


	public GameObject Unit
	{
		get
		{
			return this.gameObject;
		}
	}

	public void UpdateUnit (int count)
	{
		Singleton<CelebrationActiveSys>.Inst.UpdateHorizontalUnit(count, ref mUnit);
	}
}
