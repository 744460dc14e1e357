/*
 * Vertical celebration list cell. UpdateUnit passes the serialized widget group by ref to
 * CelebrationActiveSys.UpdateVerticalUnit, which fills every field for index count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

public class CelDragVertical : UIBehaviour, IUnitSetup
{
	/// <summary>
	/// Passed as the argument of the attribute on both arrays below.
	/// </summary>
	private const int itemMax = 4;
	[System.SerializableAttribute]
	public struct CelebrationItem
	{
		[myatt(itemMax)]
		public sItemIcon[] mItemIcon;
		[myatt(itemMax)]
		public Text[] FateStr;
		public GameObject mBGObj;
		public Button mButton;
		public Image mButtonSpr;
		public Text statusTxt;
		public Outline statusOutline;
		public Text titleText;
		public Text LimitInfoText;
		public Text CostInfoText;
		public GameObject mReceive;
		public GameObject Arrow;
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
		Singleton<CelebrationActiveSys>.Inst.UpdateVerticalUnit(count, ref mUnit);
	}
}
