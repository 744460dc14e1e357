/*
 * Celebration tab cell. Its text, selection marker, point image and button are all set by
 * CelebrationActiveSys.UpdateCelebrationUnit, which gets the widget struct by ref along with the
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

public class CelebrationUnit : UIBehaviour, IUnitSetup 
{
	[System.SerializableAttribute]
	public struct CelebrationItem
	{
		public Text Text;
		public GameObject Select;
		public Image Point;
		public Button Unit;
	}

	[SerializeField]
	private CelebrationUnit.CelebrationItem mUnit = new CelebrationUnit.CelebrationItem();


	public GameObject Unit
	{
		get
		{
			return this.gameObject;
		}
	}

	public void UpdateUnit (int count)
	{
		Singleton<CelebrationActiveSys>.Inst.UpdateCelebrationUnit(count, ref mUnit);
	}
}
