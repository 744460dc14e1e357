/*
 * Fills one row of a two-column selectable item list from SelectItemByTwoRowSys. UpdateUnit turns
 * row and slot into a flat index stored in mIdx, and SetItemInfo reads that field. Items within
 * the system's count are shown with their name, message and type widgets and get a click handler.
 * Slots past the end are hidden. A click reports the system's own id for the item, taken from
 * GetIdx, not the list position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventDelegate = UnityEngine.Events.UnityAction;
using MyIails;

#region Class

public class SelectItemByTwoRowUnit : UIBehaviour, IUnitSetup
{
	/// <summary>
	/// 一行的2個單位
	/// </summary>
	const byte MAX_SERVERLIST_UNIT_NUM = 2;
	/// <summary>
	/// Idx
	/// </summary>
	private int mIdx;
	/// <summary>
	/// 是否開啟活動
	/// </summary>
	private int mCheckValue;
	#region Struct
	[System.Serializable]
	public struct SSelectItemByTwhoRowUnit
    {
        public Text Name;
        public Text TypeText;
        public Text MsgText;
        public Image TypeImage;
        public GameObject MsgObj;
        public Button Unit;
        public GameObject Self;
	}

	[SerializeField]
	private SSelectItemByTwhoRowUnit[] mItem = new SSelectItemByTwhoRowUnit[MAX_SERVERLIST_UNIT_NUM];
	#endregion

	#region IUnitSetup
	/// <summary>
	/// 單位物件
	/// </summary>
	public GameObject Unit
	{
		get
		{
			return gameObject;
		}
	}

	/// <summary>
	/// 更新單位資訊
	/// </summary>
	/// <param name="count"></param>
	public void UpdateUnit(int count)
	{
		
		for(int i=0;i< mItem.Length;i++)
		{
			// mIdx is shared state read by SetItemInfo, so it must be set before each call; row 4
			// maps slot 0 to item 8 and slot 1 to item 9.
			mIdx = (ushort)(count * MAX_SERVERLIST_UNIT_NUM + i);
			
			SetItemInfo(i);
              
           
		}

	}

	#endregion

	/// <summary>
	/// 設定Item
	/// </summary>
	/// <param name="idx"></param>
	private void SetItemInfo(int idx)
    {

        // With GetCount at 9, row 4 shows item 8 in slot 0 and hides slot 1.
        if (mIdx < Singleton<SelectItemByTwoRowSys>.Inst.GetCount())
        {
            mItem[idx].Self.SetActive(true);

            mItem[idx].Name.text = Singleton<SelectItemByTwoRowSys>.Inst.GetItemName(mIdx);

            //公告 type SelectItemByTwoRowSys.eItemType
            Singleton<SelectItemByTwoRowSys>.Inst.SetMsgType(mIdx, mItem[idx].MsgObj, mItem[idx].MsgText);

            // The type image's object and its text are handed to the system, which sets their
            // state for this item.
            Singleton<SelectItemByTwoRowSys>.Inst.SetImageType(mIdx, mItem[idx].TypeImage.gameObject, mItem[idx].TypeText);


            OnClick(ref mItem[idx].Unit, Singleton<SelectItemByTwoRowSys>.Inst.GetIdx(mIdx));
        }
        else
        {
            mItem[idx].Self.SetActive(false);
        }
    }

	/// <param name="btn"></param>
	/// <param name="idx"></param>
	private void OnClick(ref Button btn,int idx)
    {
        // The old listener is removed so that a reused button reports only the item it currently
        // shows.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(()=>
        {
            Singleton<SelectItemByTwoRowSys>.Inst.ClickItem(idx);
        });
    }



}
#endregion
