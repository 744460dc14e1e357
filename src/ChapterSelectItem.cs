/*
 * Holds the serialized widgets of one chapter-select entry, grouped under Item: a chapter row with
 * its prize button, animator and effect, and a rank row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChapterSelectItem : UIBehaviour 
{
	[System.SerializableAttribute]
	public struct ChapterItme
	{
		public GameObject Obj;
		public Button Button_ChapterItme;
		public Text Text_ChapterName;
        public Text Text_Star;
		public GameObject PirzeDot;
		public Button Button_Pirze;
		public Animator PirzeShack;
		public EffectData PirzeEffect;
		public Image Image_Pirze;
	}
	[System.SerializableAttribute]
	public struct RankItme
	{
		public GameObject Obj;
		public Text Text_Rankname;
	}
	[System.SerializableAttribute]
	public struct SelectItem
	{
		public GameObject SelectItemObj;
		public RankItme Rank;
		public ChapterItme Chapter;
	}
	[SerializeField]
	public SelectItem Item = new SelectItem();

	public GameObject Unit
	{
		get
		{
			return this.gameObject;
		}
	}

	/// <summary>
	/// Empty body. Callers reach the widgets through the public Item field.
	/// </summary>
	public void UpdateUnit(int count)
	{
		
	}
}
