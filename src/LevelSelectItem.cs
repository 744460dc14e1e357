/*
 * Holds the serialized widgets of one level-select entry: buttons, texts, images, star images and
 * reward icons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class LevelSelectItem : UIBehaviour 
{
	[System.SerializableAttribute]
	public struct LevelItem
	{       
		public GameObject           obj;
		public Button				Button_Level;
		public Button				Button_Clean;
		public Text					Text_Clean;
		public Image				Image_Clean;
		public Text					Text_LevelName;
		public Text					Text_AtkTime;
		public Image				Image_Warrior;
		public Image				Image_Frame;
        public Image                Image_Prompt;
        public Text                 Text_Prompt;
		public Image[]				Star;
		public sItemIcon[]			ItemAy;
		/// <summary>
		/// The bool argument is never read. The constructor sets every field, leaving each widget
		/// null and giving Star and ItemAy three slots each.
		/// </summary>
		public LevelItem(bool bol)
		{
            obj = null;
            Button_Level = null;
            Button_Clean = null;
            Text_Clean = null;
            Image_Clean = null; 
            Text_LevelName = null; 
            Text_AtkTime = null; 
            Image_Warrior = null; 
            Image_Frame = null; 
            Image_Prompt = null; 
            Text_Prompt = null;
            Star = new Image[3];
            ItemAy = new sItemIcon[3];
		}
	}

	/// <summary>
	/// When serialized inspector data is present, Unity replaces this default with it after
	/// construction.
	/// </summary>
	[SerializeField]
	public LevelItem			mItem = new LevelItem(true);
}
