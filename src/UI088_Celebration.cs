/*
 * Drives a celebration screen built from pools of reusable UI pieces. On load it clones each
 * template under GRight into fixed-size pools of labels, sprites, items, raw images, masks and
 * buttons; the pools are keyed from zero, but callers address them with one-based numbers.
 * SetCelebrationUI reads a celebration's data from GData, hides unused slots and styles the
 * configured ones, sorts them by Depth and reparents them under BaseMain or mMidTopGroupObj, then
 * sets up the vertical or horizontal drag area from UIKind. The current ID lives in
 * CelebrationActiveSys through mNowCelID, while mBeforeCelID records the last layout built so a
 * repeat call only reinitialises data.
 */
#define DEBUG_LEVEL_ERROR

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MyIails;

/// <summary>
/// A page whose layout is not fixed in the prefab: each celebration's data decides which pooled
/// pieces show, where they sit and in what draw order.
/// </summary>
public class UI088_Celebration : BaseUGUI
{
	#region -- Variables --
	/*
	 * 慶典 UI Component
	 */
	#region -- Component --
	[SerializeField]
	private Text TopicText;			// 慶典標題
	#region -- OverLay --
	[SerializeField]
	private GameObject BaseText;	// Text 介面
	[SerializeField]
	private GameObject BaseImage;	// Sprite 介面
	[SerializeField]
	private GameObject BaseItem;	// Sprite 介面 with (Icon、Num、StarLv)
	[SerializeField]
	private GameObject BaseRawIamge;// RawIamge 介面
	[SerializeField]
	private GameObject BaseMask;    // 遮罩 介面
	[SerializeField]
	private GameObject BaseButton;  // 按鈕 介面
	#endregion -- OverLay --
	#region -- 拖曳區 --
	[SerializeField]
	private GameObject BaseDrag01;  // 垂直拖曳
	[SerializeField]
	private GameObject BaseDrag02;  // 水平拖曳
	#endregion -- 拖曳區 --
	#region -- Base --
	/// <summary>
	/// Parent for the sorted, visible pieces when no vertical drag is active; SetUnit looks up
	/// named child containers under it.
	/// </summary>
	[SerializeField]
	private GameObject BaseMain;	// 慶典 依此下
	/// <summary>
	/// Holding area: SetCelebrationUI moves every pooled piece back here before deciding which ones
	/// to show, so hidden slots never stay inside BaseMain.
	/// </summary>
	[SerializeField]
	private GameObject GRight;		// 所有 慶典 的子集
	#endregion -- Base --
	/// <summary>
	/// Scroll list of active celebrations; InitUI sizes it with the active count and scrolls it to
	/// the chosen entry.
	/// </summary>
	[SerializeField]
	private InfiniteScrollSys mScrollSys;
	[SerializeField]
	private GameObject mMidTopGroupObj;
	[SerializeField]
	private GameObject PerformMask;
	#endregion -- Component --
    /// <summary>
    /// ID of the layout last built by SetCelebrationUI; 0 means nothing has been built, which
    /// OnShow(true) sets to force a full rebuild.
    /// </summary>
    private byte mBeforeCelID = 0;       // 上一次的慶典ID
    /// <summary>
    /// Has no storage of its own: reads and writes go straight to CelebrationActiveSys, so that
    /// system and this page share one current ID.
    /// </summary>
    private byte mNowCelID
    {
        get
        {
            return CelebrationActiveSys.Inst.NowCelID;
        }
        set
        {
            CelebrationActiveSys.Inst.NowCelID = value;
        }
    }

    #region -- Data --
    public delegate void ButtonFunction();                  // ButtonEvent				
	public delegate void ButtonFunction2(int index);		// ButtonEvent				
	/// <summary>
	/// Each pool maps a zero-based slot to its components; the matching GameObject is named with
	/// the slot plus one (key 0 is "L01"), which is the number public methods take.
	/// </summary>
	private Dictionary<int, NormalLabel> mLabelDy = new Dictionary<int, NormalLabel>();
	private Dictionary<int, Image> mSpriteDy = new Dictionary<int, Image>();
	private Dictionary<int, sItemIcon> mItemDy = new Dictionary<int, sItemIcon>();
	private Dictionary<int, NormalRawImage> mRawImageDy = new Dictionary<int, NormalRawImage>();
	private Dictionary<int, Image> mMaskDy = new Dictionary<int, Image>();
	private Dictionary<int, NormalButton> mButtonDy = new Dictionary<int, NormalButton>();
	private CelUIDrag<CelDragVertical> mUIDrag01 = new CelUIDrag<CelDragVertical>();
	private CelUIDrag<CelDragHorizontal> mUIDrag02 = new CelUIDrag<CelDragHorizontal>();
	/// <summary>
	/// Maps a SortData.Index to the RectTransform and layout data it stands for; rebuilt together
	/// with mSortList on every full SetCelebrationUI.
	/// </summary>
	private Dictionary<int, CelRect> Depth = new Dictionary<int, CelRect>();
	/// <summary>
	/// Visible pieces in draw order, kept sorted by SetDepth as each entry is added.
	/// </summary>
	private List<SortData> mSortList = new List<SortData>();
	/// <summary>
	/// Set in SetCelebrationUI from UIKind and read later by SetUnit, so it must be assigned before
	/// UIMainSort runs.
	/// </summary>
	private bool dragVerti = false;
	public struct NormalLabel
	{
		public Text mText;
		public Outline mOutline;
		public UiEffect.GradientColor mGColor;
	}

	public struct NormalRawImage
	{
		public RawImage mRawImage;		  // 圖
		public Button BtnMsg;             // 觸發
	}

	public struct NormalButton
	{
		public Text BtnInfo;               
		public Image BtnPic;              
		public Button BtnMsg;           
	}

	public struct CelRect
	{
		public RectTransform rectTran;
		public sCelRectTransform Unit;
	}

	/// <summary>
	/// Pairs a drag area's root, its scroll system and its unit component of type T, all filled in
	/// by SetDrag.
	/// </summary>
	public struct CelUIDrag<T>
	{
		public GameObject DragBody;
		public InfiniteScrollSys ScrollSysBody;
		public T Dragunit;
	}
	#endregion -- Data --
	#endregion -- Variables --

	#region -- Func --
	#region -- Scroll --
	/// <summary>
	/// 把ScrollView的拖曳放到目前單位裡
	/// </summary>
	private void MoveMidTopGroup<T>(CelUIDrag<T> Drag)
	{
		// Only children that implement IUnitSetup are considered; the one whose Unit is named "0"
		// receives the group. If none matches, the group stays where it is.
		IUnitSetup[] uis = Drag.ScrollSysBody.GetComponentsInChildren<IUnitSetup>();
        foreach (var item in uis)
        {
            if (item.Unit.name == 0.ToString())
            {
                mMidTopGroupObj.transform.SetParent(item.Unit.transform);
                // Zeroing the anchored position after SetParent keeps the group pinned to the
                // unit's anchor rather than keeping its previous offset.
                mMidTopGroupObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                break;
            }
        }
    }
    /// <summary>
    /// 隱藏或顯示垂直Drag
    /// </summary>
    /// <param name="show"></param>
	public void MoveMidTopGroupSetActive(bool show)
    {
        mMidTopGroupObj.SetActive(show);
    }

    /// <summary>
    /// 更新單位內容
    /// </summary>
    public void RefreshUnitScroll()
    {
        mScrollSys.RefreshData();
    }

    /// <summary>
    /// 設定黑幕，切頁面時期的黑幕
    /// </summary>
    /// <param name="show"></param>
    public void SetPerformMask(bool show)
    {
        PerformMask.SetActive(show);
    }
	#endregion -- Scroll --

	#region -- Set UI Component --
	/// <summary>
	/// 設定慶典標題
	/// </summary>
	/// <param name="Name"></param>
	public void SetTopicText(string Name)
	{
		TopicText.text = Name;
	}

	#region -- Label --
	/// <summary>
	/// 取得 Label
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public NormalLabel SetLabel(int num)
	{
		// Converts the one-based number to a dictionary key, so SetLabel(3) returns slot 2, the
		// object named "L03".
		num--;
		if (!mLabelDy.ContainsKey(num))
		{
			D.error(string.Format("L{0:00} of Celebration Does Not Exist", num + 1));
			// The returned struct has no components set, so callers that chain through it such as
			// SetLabelStr need num to name an existing slot.
			return new NormalLabel();
		}
		return mLabelDy[num];
	}

	/// <summary>
	/// 設定 Label 的文字
	/// </summary>
	public void SetLabelStr(int num, string str)
	{
		SetLabel(num).mText.text = str;
	}

	/// <summary>
	/// 設定 Label 是否顯示
	/// </summary>
	public void SetLabelActive(int num, bool isShow)
	{
		SetLabel(num).mText.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// 設定 Label 的顏色
	/// </summary>
	public void SetLabelColor(int num, Color color)
	{
		SetLabel(num).mText.color = color;
	}

	/// <summary>
	/// 設定 Label 文字大小
	/// </summary>
	public void SetLabelFontSize(int num, int fontSize)
	{
		// Line spacing 0.5 and UpperLeft are the same values SetCelebrationUI applies when it
		// builds a label.
		SetLabelFontSize(num, fontSize, 0.5f, TextAnchor.UpperLeft);
	}

	/// <summary>
	/// 設定 Label 行距
	/// </summary>
	public void SetLabelFontSize(int num, int fontSize, float Line)
	{
		SetLabelFontSize(num, fontSize, Line, TextAnchor.UpperLeft);
	}

	/// <summary>
	/// 設定 Label 位置
	/// </summary>
	public void SetLabelFontSize(int num, int fontSize, TextAnchor alignment)
	{
		SetLabelFontSize(num, fontSize, 0.5f, alignment);
	}

	/// <summary>
	/// 設定 Label 文字大小、行距與位置
	/// </summary>
	public void SetLabelFontSize(int num, int fontSize, float Line, TextAnchor alignment)
	{
		num--;
		if (!mLabelDy.ContainsKey(num))
			return;
		// Unlike the SetLabel-based setters, this one returns quietly when the slot does not
		// exist.
		mLabelDy[num].mText.fontSize = fontSize;
		mLabelDy[num].mText.lineSpacing = Line;
		mLabelDy[num].mText.alignment = alignment;
	}

	/// <summary>
	/// 設定 Label 漸層
	/// </summary>
	public void SetLabelGradientColor(int num, UiEffect.GradientColor.DIRECTION direction, Color Top, Color Bottom, Color Left, Color Right)
	{
		num--;
		if (!mLabelDy.ContainsKey(num))
			return;
		// The struct is a copy, but mGColor is a component reference, so the assignments below
		// change the live gradient on the label.
		UiEffect.GradientColor GColor = mLabelDy[num].mGColor;
		GColor.enabled = true;
		GColor.direction = direction;
		GColor.colorTop = Top;
		GColor.colorBottom = Bottom;
		GColor.colorLeft = Left;
		GColor.colorRight = Right;
	}

	/// <summary>
	/// 設定 Label 外框
	/// </summary>
	public void SetLabelOutlineActive(int num, bool isShow)
	{
		SetLabel(num).mOutline.enabled = isShow;
	}

	/// <summary>
	/// 設定 Label 旋轉
	/// </summary>
	/// <param name="num">Label編號</param>
	/// <param name="kind">旋轉類型: 1=X，2=Y，3=Z</param>
	/// <param name="rotate">旋轉值</param>
	public void SetLabelRotate(int num, byte kind, float rotate)
	{
		// Kind 1, 2 and 3 rotate local X, Y and Z; any other value leaves the label unchanged.
		switch (kind)
		{
			case 1:
				TransformUtil.SetLocalRotationX(SetLabel(num).mText.gameObject.transform, rotate);
				break;
			case 2:
				TransformUtil.SetLocalRotationY(SetLabel(num).mText.gameObject.transform, rotate);
				break;
			case 3:
				TransformUtil.SetLocalRotationZ(SetLabel(num).mText.gameObject.transform, rotate);
				break;
		}
	}
	#endregion -- Label --

	#region -- Sprite --
	/// <summary>
	/// 取得 Sprite
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public Image SetSprite(int num)
	{
		num--;
		if (!mSpriteDy.ContainsKey(num))
		{
			D.error(string.Format("S{0:00} of Celebration Does Not Exist", num + 1));
			return null;
		}
		return mSpriteDy[num];
	}

	/// <summary>
	/// 設定 Sprite 的圖
	/// </summary>
	/// <param name="num"></param>
	/// <param name="spriteName"></param>
	public void SetSprite(int num, string spriteName)
	{
		SetSprite(num).sprite = UGUIManager.Inst.GetSprite(spriteName);
	}

	/// <summary>
	/// 設定 Sprite 顏色
	/// </summary>
	public void SetSpriteColor(int num, Color color)
	{
		SetSprite(num).color = color;
	}

	/// <summary>
	/// 設定 Sprite 旋轉
	/// </summary>
	/// <param name="num">Sprite編號</param>
	/// <param name="rotate">旋轉值</param>
	public void SetSpriteRotate(int num, Vector3 rotate)
	{
		// Sets world-space angles, while the byte-kind overload below changes a single local axis.
		SetSprite(num).gameObject.transform.eulerAngles = rotate;
	}

	/// <summary>
    /// 設定 Sprite 旋轉
	/// </summary>
	/// <param name="num">Sprite編號</param>
	/// <param name="kind">旋轉類型: 1=X，2=Y，3=Z</param>
	/// <param name="rotate">旋轉值</param>
	public void SetSpriteRotate(int num, byte kind, float rotate)
	{
		switch (kind)
		{
			case 1:
				TransformUtil.SetLocalRotationX(SetSprite(num).gameObject.transform, rotate);
				break;
			case 2:
				TransformUtil.SetLocalRotationY(SetSprite(num).gameObject.transform, rotate);
				break;
			case 3:
				TransformUtil.SetLocalRotationZ(SetSprite(num).gameObject.transform, rotate);
				break;
		}
	}

	/// <summary>
	/// 設定 Sprite 偏移, Vec -> x = posX, y = posY
	/// </summary>
	public void SetSpriteTransform(int num, Vector2 vec)
	{
		SetSprite(num).rectTransform.anchoredPosition = vec;
	}

	/// <summary>
	/// 設定 Sprite 是否顯示
	/// </summary>
	public void SetSpriteActive(int num, bool isShow)
	{
		SetSprite(num).gameObject.SetActive(isShow);
	}
	#endregion -- Sprite --

	#region -- Item --
	/// <summary>
	/// 取得 Item
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public sItemIcon SetItem(int num)
	{
		num--;
		if (!mItemDy.ContainsKey(num))
		{
			D.error(string.Format("Item{0:00} of Celebration Does Not Exist", num + 1));
			return null;
		}
		return mItemDy[num];
	}

	/// <summary>
	/// 設置 Item 的圖與底圖
	/// </summary>
	public void SetItemSpr(int num, ushort itemID)
	{
		num--;
		if (!mItemDy.ContainsKey(num))
		{
            return;
		}
		// An item type whose ID is 0 is treated as not found, and the slot keeps its current
		// sprites.
		sItemType etDate = Singleton<GData>.Inst.GetItemType(itemID);
		if (etDate.ID == 0)
			return;
		mItemDy[num].Icon.sprite = GFunction.GetItemIcon(itemID);
		mItemDy[num].ColorLv.sprite = GFunction.GetColorLvIcon(etDate.ColorLv);
	}

    /// <summary>
    /// 設置 Item 的圖與底圖
    /// </summary>
    public void SetItemSpr(int num, ushort itemID, byte colorLV)
    {
        num--;
        if (!mItemDy.ContainsKey(num))
        {
            return;
        }
        // Skips the item table lookup and uses the caller's colour level as given.
        mItemDy[num].Icon.sprite = GFunction.GetItemIcon(itemID);
        mItemDy[num].ColorLv.sprite = GFunction.GetColorLvIcon(colorLV);
    }

    /// <summary>
    /// 設置 Item 的數量
    /// </summary>
    public void SetItemNum(int num, uint ItemNum)
	{
		SetItem(num).Num.text = GFunction.GetShortenerNumber(ItemNum);
	}

	public void SetItemNumStr(int num, string ItemNumStr)
	{
		SetItem(num).Num.text = ItemNumStr;
	}

	/// <summary>
	/// 設置 Item 的星數
	/// </summary>
	public void SetItemStarLv(int num, ItemInfo info)
	{
		num--;
		if (!mItemDy.ContainsKey(num))
		{
            return;
		}
		sItemType etDate = Singleton<GData>.Inst.GetItemType(info.ID);
		// The star badge is shown only for fragment items; every other kind hides it and keeps the
		// number text.
		if (etDate.Kind != GUtil.ToInt<ItemSys.eItemKind>(ItemSys.eItemKind.Fragment_116)) {
			mItemDy[num].StarLv.gameObject.SetActive(false);
			return;
		}
		// Only a fragment whose first base value has Kind 1 gets a star; its UpBound is used as a
		// warrior ID.
		if (etDate.BaseValueAy[0].Kind != 1)
		{
			mItemDy[num].StarLv.gameObject.SetActive(false);
			return;
		}
		// The count text is cleared so the star icon is shown without it.
		mItemDy[num].Num.text = string.Empty;
		mItemDy[num].StarLv.gameObject.SetActive(true);
		// The star icon index is the warrior's rarity plus one, so rarity 2 asks GetRankStarIcon
		// for 3.
		mItemDy[num].StarLv.overrideSprite = GFunction.GetRankStarIcon((byte)((Singleton<GData>.Inst.GetWarriorData(etDate.BaseValueAy[0].UpBound).Rarity) + 1));
	}
    /// <summary>
    /// 設置 Item 的右下角背景
    /// </summary>
    public void SetItemMuitlImage(int num, byte MuitlKind) {
        num--;
		if (!mItemDy.ContainsKey(num))
		{
			return;
		}
        // Fragment and warrior-card kinds each get their own corner sprite and size (35×35 and
        // 32×32); any other kind hides the corner image.
        if (MuitlKind == GUtil.ToByte(ItemSys.eItemKind.Fragment_116)) {
            mItemDy[num].MuitlImage.gameObject.SetActive(true);
            mItemDy[num].MuitlImage.overrideSprite = UGUIManager.Inst.GetSprite("bk200");
            mItemDy[num].MuitlImage.rectTransform.sizeDelta = new Vector2(35, 35);
        }
        else if (MuitlKind == GUtil.ToByte(ItemSys.eItemKind.WarriorCard_154))
        {
            mItemDy[num].MuitlImage.gameObject.SetActive(true);
            mItemDy[num].MuitlImage.overrideSprite = UGUIManager.Inst.GetSprite("bk198");
            mItemDy[num].MuitlImage.rectTransform.sizeDelta = new Vector2(32, 32);
        }
        else
        {
            mItemDy[num].MuitlImage.gameObject.SetActive(false);
        }
    }

	public void SetItemSprColor(int num, byte colorLV)
	{
		SetItem(num).ColorLv.sprite = GFunction.GetColorLvIcon(colorLV);
	}

	/// <summary>
	/// 設置有無呼叫 Item 的 Button
	/// </summary>
	public void SetItemBtnFun(int num, ButtonFunction btnFun)
	{
        num--;
        if (!mItemDy.ContainsKey(num))
        {
            return;
        }
        // SetCelebrationUI disables every shown item's Button, so it is turned back on here;
        // removing old listeners first means repeated calls replace the handler rather than stack.
        mItemDy[num].Button.enabled = true;
        mItemDy[num].Button.onClick.RemoveAllListeners();
        mItemDy[num].Button.onClick.AddListener(() =>
        {
            btnFun();
        });
    }

    /// <summary>
    /// 設置有無呼叫 Item 的 Button
    /// </summary>
    public void SetItemBtnFun2(int num, ButtonFunction2 btnFun,int index)
    {
        num--;
        if (!mItemDy.ContainsKey(num))
        {
            return;
        }
        mItemDy[num].Button.enabled = true;
        mItemDy[num].Button.onClick.RemoveAllListeners();
        // The lambda captures index at call time, so each slot reports the index it was given when
        // the handler was set.
        mItemDy[num].Button.onClick.AddListener(() =>
        {
            btnFun(index);
        });
    }

	public Transform GetItemTransform(int num)
	{
		return SetItem(num).Self.transform;
	}

	#endregion -- Item --

	#region -- Image --
	/// <summary>
	/// 取得 Image
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public NormalRawImage SetRawImage(int num)
	{
		num--;
		if (!mRawImageDy.ContainsKey(num))
		{
			D.error(string.Format("T{0:00} of Celebration Does Not Exist", num + 1));
			return new NormalRawImage();
		}
		return mRawImageDy[num];
	}

	/// <summary>
	/// 設置 圖
	/// </summary>
	public void SetRawImage(int num, string TexName)
	{
		num--;
		if (!mRawImageDy.ContainsKey(num))
		{
			return;
		}
		TextureManager.Load(TexName, mRawImageDy[num].mRawImage);
	}

	/// <summary>
	/// 設置 Image 是否顯示
	/// </summary>
	public void SetRawImageEnabled(int num, bool isShow)
	{
		SetRawImage(num).mRawImage.enabled = isShow;
	}

	public Transform GetRawImageTransform(int num)
	{
		// The Button and RawImage come from the same pooled object, so this is that object's
		// transform.
		return SetRawImage(num).BtnMsg.gameObject.transform;
	}

	/// <summary>
	/// 設置有無呼叫 Image 的 Button
	/// </summary>
	public void SetRawImageBtnFun(int num, ButtonFunction btnFun)
	{
        num--;
        if (!mRawImageDy.ContainsKey(num))
        {
            return;
        }
        // SetCelebrationUI disables this Button on every shown raw image, so assigning a handler
        // also turns it back on.
        mRawImageDy[num].BtnMsg.enabled = true;
        mRawImageDy[num].BtnMsg.onClick.RemoveAllListeners();
        mRawImageDy[num].BtnMsg.onClick.AddListener(() =>
        {
            btnFun();
        });
    }

    /// <summary>
    /// 設置有無呼叫 Image 的 Button
    /// </summary>
    public void SetRawImageBtnFun2(int num, ButtonFunction2 btnFun,int index)
    {
        num--;
        if (!mRawImageDy.ContainsKey(num))
        {
            return;
        }
        mRawImageDy[num].BtnMsg.enabled = true;
        mRawImageDy[num].BtnMsg.onClick.RemoveAllListeners();
        mRawImageDy[num].BtnMsg.onClick.AddListener(() =>
        {
            btnFun(index);
        });
    }
	#endregion -- Image --

	#region -- Button --
	/// <summary>
	/// 取得 Button
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public NormalButton SetButton(int num)
	{
		num--;
		if (!mButtonDy.ContainsKey(num))
		{
			D.error(string.Format("B{0:00} of Celebration Does Not Exist", num + 1));
			return new NormalButton();
		}
		return mButtonDy[num];
	}

	/// <summary>
	/// 設置呼叫 Button
	/// </summary>
	public void SetBtnFun(int num, ButtonFunction btnFun)
	{
        num--;
        if (!mButtonDy.ContainsKey(num))
        {
            return;
        }
        // Buttons are not disabled during a rebuild, so only the old listeners are removed;
        // SetCelebrationUI also clears them for every button it shows.
        mButtonDy[num].BtnMsg.onClick.RemoveAllListeners();
        mButtonDy[num].BtnMsg.onClick.AddListener(() =>
        {
            btnFun();
        });
    }

	/// <summary>
	/// 設定 正在上的 Button 的文字
	/// </summary>
	public void SetBtnLabel(int num, string str)
	{
		SetButton(num).BtnInfo.text = str;
	}

	/// <summary>
	/// 設定 正在上的 Button 的文字顏色
	/// </summary>
	public void SetBtnLabelColor(int num, Color color)
	{
		SetButton(num).BtnInfo.color = color;
	}

	/// <summary>
	/// 設定 正在上的 Button 的底圖
	/// </summary>
	public void SetBtnSprite(int num, string sprName)
	{
		SetButton(num).BtnPic.sprite = UGUIManager.Inst.GetSprite(sprName);
	}

	/// <summary>
    /// 設定 正在上的 Button 的底圖顏色
	/// </summary>
	public void SetBtnSpriteColor(int num, Color color)
	{
		SetButton(num).BtnPic.color = color;
	}

    /// <summary>
    /// 設定 正在上的 Button 是否顯示
    /// </summary>
    public void SetBtnActive(int num, bool isShow)
    {
        SetButton(num).BtnMsg.gameObject.SetActive(isShow);
    }
	#endregion -- Button --
	#endregion -- Set UI Component --

	#region -- Update UI Component --

	public void UpdateDragVertical(int idx,int count)
	{
        // Resize first, then scroll, then refresh, so the move and the redraw use the new unit
        // count.
        mUIDrag01.ScrollSysBody.CommonExpand(count);
        mUIDrag01.ScrollSysBody.MoveToSomeOneForOneUnit(idx);
        mUIDrag01.ScrollSysBody.RefreshData();
    }

	public void RefreshDragVertical()
	{
        mUIDrag01.ScrollSysBody.RefreshData();
	}

	public void UpdateDragHorizontal(int idx, int count)
	{
        mUIDrag02.ScrollSysBody.CommonExpand(count);
        mUIDrag02.ScrollSysBody.MoveToSomeOneForOneUnit(idx);
        mUIDrag02.ScrollSysBody.RefreshData();
    }

	public void RefreshDragHorizontal()
	{
        mUIDrag02.ScrollSysBody.RefreshData();
    }
	#endregion -- Update UI Component --

	#region -- UI Setting --

    /// <summary>
    /// 回到上一頁UI
    /// </summary>
    public void ReturnUI()
    {
        UGUIManager.Inst.LastPage();
    }

    /// <summary>
    /// 關閉UI，回到主畫面
    /// </summary>
    public void CloseUI()
    {
        UGUIManager.Inst.ReturnToMainUI();
    }

    public void UpdateUnit(byte celebrationID)
    {
        // The shared current ID changes only when it differs from the last built layout; the list
        // is refreshed either way.
        if (mBeforeCelID != celebrationID)
        {
            mNowCelID = celebrationID;
        }
        mScrollSys.RefreshData();
    }

    public void SetCelebrationUI(byte celebrationID)
    {
        // Same celebration as the last build: the layout is kept and only its data is
        // reinitialised.
        if (mBeforeCelID == celebrationID)
        {
            CelebrationActiveSys.Inst.UIInfoInit(mNowCelID);
            return;
        }
        // An ID of 0 in the returned data means no such celebration; the page keeps its previous
        // layout.
        sCelebrationType et = Singleton<GData>.Inst.GetCelebrationData(celebrationID);
        if (et.ID == 0)
        {
            return;
        }
        // Clearing both collections lets the loops below rebuild draw order only from the pieces
        // shown this time.
        Depth.Clear();
        mSortList.Clear();
        TopicText.text = GText.Get(et.Name);
        // Loops over the whole pool rather than the configured entries; slots past CelLabel.Length
        // get default data, whose TextInfo is 0, so they are hidden.
        for (int i = 0; i < mLabelDy.Count; i++)
        {
            sCelLabel data = new sCelLabel();
            if (i < et.CelLabel.Length)
            {
                data = et.CelLabel[i];
            }
            // Every slot first goes back to GRight; only visible ones get a depth entry and later
            // move under BaseMain in UIMainSort.
            mLabelDy[i].mText.gameObject.transform.SetParent(GRight.transform);
            if (data.TextInfo == 0)
            {
                mLabelDy[i].mText.gameObject.SetActive(false);
            }
            else
            {
                mLabelDy[i].mText.gameObject.SetActive(true);
                mLabelDy[i].mText.text = GText.Get(data.TextInfo);
                // Every shown label is reset to default colour, size, spacing, alignment, no
                // outline and no gradient, so styles set by earlier calls do not carry over.
                mLabelDy[i].mText.color = GColor.Game_Color_0;
                mLabelDy[i].mText.fontSize = 22;
                mLabelDy[i].mText.lineSpacing = 0.5f;
                mLabelDy[i].mText.alignment = TextAnchor.UpperLeft;
                mLabelDy[i].mOutline.enabled = false;
                mLabelDy[i].mGColor.enabled = false;

                CelRect newCelRect = new CelRect();
                newCelRect.rectTran = mLabelDy[i].mText.rectTransform;
                newCelRect.Unit = data.Unit;
                // Only visible pieces get a depth entry, so hidden slots never take part in
                // sorting or placement.
                SetDepth(ref newCelRect);
            }
        }
        for (int i = 0; i < mSpriteDy.Count; i++)
        {
            sCelSprite data = new sCelSprite();
            if (i < et.CelSprite.Length)
            {
                data = et.CelSprite[i];
            }
            mSpriteDy[i].transform.SetParent(GRight.transform);
            // A null or empty sprite name hides the slot.
            if (string.IsNullOrEmpty(data.SpriteName) && data.SpriteName != "0")
            {
                mSpriteDy[i].gameObject.SetActive(false);
            }
            else
            {
                mSpriteDy[i].gameObject.SetActive(true);
                mSpriteDy[i].sprite = UGUIManager.Inst.GetSprite(data.SpriteName);
                // SpriteType from the data is converted to Image.Type, choosing how the sprite is
                // drawn (simple, sliced and so on).
                mSpriteDy[i].type = EnumUtil.ToEnum<Image.Type>(data.SpriteType);
                mSpriteDy[i].color = GColor.Game_Color_0;

                CelRect newCelRect = new CelRect();
                newCelRect.rectTran = mSpriteDy[i].rectTransform;
                newCelRect.Unit = data.Unit;
                SetDepth(ref newCelRect);
            }
        }
        for (int i = 0; i < mItemDy.Count; i++)
        {
            sCelItem data = new sCelItem();
            if (i < et.CelItem.Length)
            {
                data = et.CelItem[i];
            }
            mItemDy[i].Self.transform.SetParent(GRight.transform);
            if (string.IsNullOrEmpty(data.SpriteName) && data.SpriteName != "0")
            {
                mItemDy[i].Self.SetActive(false);
            }
            else
            {
                mItemDy[i].Self.SetActive(true);
                // The frame is reset to colour level 0 with no count, star, corner image or click,
                // leaving the Set* item methods to fill in real item data.
                mItemDy[i].ColorLv.sprite = GFunction.GetColorLvIcon(0);
                mItemDy[i].Icon.sprite = UGUIManager.Inst.GetSprite(data.SpriteName);
                mItemDy[i].Num.text = string.Empty;
                mItemDy[i].StarLv.gameObject.SetActive(false);
                mItemDy[i].MuitlImage.gameObject.SetActive(false);
                mItemDy[i].Button.enabled = false;

                CelRect newCelRect = new CelRect();
                // The item's root Image is what gets positioned and sorted, so the icon and text
                // children move with it.
                newCelRect.rectTran = mItemDy[i].ColorLv.rectTransform;
                newCelRect.Unit = data.Unit;
                SetDepth(ref newCelRect);
            }
        }
        for (int i = 0; i < mRawImageDy.Count; i++)
        {
            sCelRawImage data = new sCelRawImage();
            if (i < et.CelRawImage.Length)
            {
                data = et.CelRawImage[i];
            }
            mRawImageDy[i].mRawImage.transform.SetParent(GRight.transform);
            if (string.IsNullOrEmpty(data.SpriteName) && data.SpriteName != "0")
            {
                mRawImageDy[i].mRawImage.gameObject.SetActive(false);
            }
            else
            {
                mRawImageDy[i].mRawImage.gameObject.SetActive(true);
                mRawImageDy[i].mRawImage.color = GColor.Game_Color_0;
                TextureManager.Load(data.SpriteName, mRawImageDy[i].mRawImage);
                // The click target stays off until SetRawImageBtnFun or SetRawImageBtnFun2 enables
                // it.
                mRawImageDy[i].BtnMsg.enabled = false;
                mRawImageDy[i].mRawImage.enabled = true;

                CelRect newCelRect = new CelRect();
                newCelRect.rectTran = mRawImageDy[i].mRawImage.rectTransform;
                newCelRect.Unit = data.Unit;
                SetDepth(ref newCelRect);
            }
        }
        for (int i = 0; i < mMaskDy.Count; i++)
        {

            sCelMask data = new sCelMask();
            if (i < et.CelMask.Length)
            {
                data = et.CelMask[i];
            }
            mMaskDy[i].transform.SetParent(GRight.transform);
            if (string.IsNullOrEmpty(data.SpriteName) && data.SpriteName != "0")
            {
                mMaskDy[i].gameObject.SetActive(false);
            }
            else
            {
                // Masks are only shown or hidden and placed; their sprite comes from the prefab.
                mMaskDy[i].gameObject.SetActive(true);

                CelRect newCelRect = new CelRect();
                newCelRect.rectTran = mMaskDy[i].rectTransform;
                newCelRect.Unit = data.Unit;
                SetDepth(ref newCelRect);
            }
        }
        for (int i = 0; i < mButtonDy.Count; i++)
        {
            sCelButton data = new sCelButton();
            if (i < et.CelButton.Length)
            {
                data = et.CelButton[i];
            }
            mButtonDy[i].BtnMsg.transform.SetParent(GRight.transform);
            if (string.IsNullOrEmpty(data.SpriteName) && data.SpriteName != "0")
            {
                mButtonDy[i].BtnMsg.gameObject.SetActive(false);
            }
            else
            {
                mButtonDy[i].BtnMsg.gameObject.SetActive(true);
                // Clearing listeners here means a button from a previous celebration cannot fire
                // its old handler in the new layout.
                mButtonDy[i].BtnMsg.onClick.RemoveAllListeners();
                mButtonDy[i].BtnInfo.text = GText.Get(data.TextInfo);
                mButtonDy[i].BtnInfo.color = GColor.Game_Color_21;
                mButtonDy[i].BtnPic.sprite = UGUIManager.Inst.GetSprite(data.SpriteName);
                mButtonDy[i].BtnPic.type = EnumUtil.ToEnum<Image.Type>(data.SpriteType);
                mButtonDy[i].BtnPic.color = GColor.Game_Color_0;

                CelRect newCelRect = new CelRect();
                // The button's target graphic is what gets positioned, and its Text child moves
                // with it.
                newCelRect.rectTran = mButtonDy[i].BtnMsg.image.rectTransform;
                newCelRect.Unit = data.Unit;
                SetDepth(ref newCelRect);
            }
        }
        // UIKind 1, 2 and 3 turn on the vertical drag, 4 turns on the horizontal one, and any
        // other value leaves both off.
        CelebrationActiveSys.Inst.GetActDragKind = et.UIKind;
        dragVerti = (et.UIKind == 1 || et.UIKind == 2 || et.UIKind == 3);
        BaseDrag01.SetActive(dragVerti);
        if (dragVerti)
        {
            MoveMidTopGroup(mUIDrag01);
            // MoveMidTopGroup runs before UIMainSort, so pieces placed under mMidTopGroupObj land
            // inside the scroll unit named "0".
            CelebrationActiveSys.Inst.UpdateDragVerticalIndex(0,1);
        }
        bool dragHoris = et.UIKind == 4;
        BaseDrag02.SetActive(dragHoris);
        if (dragHoris)
        {
            CelebrationActiveSys.Inst.HorizontalNowIdx = 0;
            // The horizontal index is reset to 0 before the drag is updated, so a new celebration
            // always starts from its first page.
            CelebrationActiveSys.Inst.UpdateDragHorizontalIndex(0,0);
        }

        // Runs after dragVerti is set, since SetUnit decides between mMidTopGroupObj and BaseMain
        // from it.
        UIMainSort();
        // The previous celebration is closed before the new one is initialised; mBeforeCelID is
        // updated last so OutUI still gets the old ID.
        CelebrationActiveSys.Inst.OutUI(mBeforeCelID);
        CelebrationActiveSys.Inst.UIInfoInit(celebrationID);
        mBeforeCelID = celebrationID;
	}

	/// <summary>
	/// Places one piece from its layout data. If the named parent is not found, the piece stays
	/// where UIMainSort put it, under BaseMain.
	/// </summary>
	private void SetUnit(RectTransform trans, sCelRectTransform unit)
	{
		// With a vertical drag active, parents are searched under the scrolling group so pieces
		// scroll with it; otherwise they are searched under the fixed BaseMain.
		if (dragVerti)
		{
			if (mMidTopGroupObj.transform.FindChild(unit.Parent) != null)
			{
				Transform parentTranForm = mMidTopGroupObj.transform.FindChild(unit.Parent).transform;
				trans.SetParent(parentTranForm);
			}
		}
		else
		{
			if (BaseMain.transform.FindChild(unit.Parent) != null)
			{
				Transform parentTranForm = BaseMain.transform.FindChild(unit.Parent).transform;
				trans.SetParent(parentTranForm);
			}
		}
		// Layout values are stored at 100 times their size: PosX 12000 and Width 30000 become an x
		// of 120 and a width of 300.
		trans.anchoredPosition = new Vector2(unit.PosX * 0.01f, unit.PosY * 0.01f);
        trans.sizeDelta = new Vector2(unit.Width * 0.01f, unit.Height * 0.01f);
		// Rotation and scale are reset, so changes from SetSpriteRotate or SetLabelRotate do not
		// survive a rebuild.
		trans.localRotation = Quaternion.Euler(Vector3.zero);
		trans.localScale = Vector3.one;
	}

	/// <summary>
	/// Appends one visible piece with the next free index and re-sorts the whole list after each
	/// add.
	/// </summary>
	private void SetDepth(ref CelRect newCelRect)
	{
		SortData newData = new SortData();
		newData.Index = mSortList.Count;
		newData.Depth = newCelRect.Unit.Depth;
		mSortList.Add(newData);
		if (!Depth.ContainsKey(newData.Index))
		{
			Depth.Add(newData.Index, newCelRect);
		}
		// Orders by Depth ascending and breaks ties by insertion order: entries (0, depth 5), (1,
		// depth 2), (2, depth 5) end as 1, 0, 2.
		mSortList.Sort((s1, s2) =>
		{
			if (s1.Index < s2.Index)
			{
				if (s1.Depth > s2.Depth)
					return 1;
				else
					return -1;
			}
			else if (s1.Index > s2.Index)
			{
				if (s1.Depth < s2.Depth)
					return -1;
				else
					return 1;
			}
			// Equal indexes can only mean the same entry, so it compares as equal.
			return 0;
		});
	}

	/// <summary>
	/// Two passes over the sorted list: each SetParent puts the piece last among its siblings, so
	/// lower depths are drawn first and higher depths on top.
	/// </summary>
	private void UIMainSort()
	{
		// The first pass gathers every visible piece under BaseMain in depth order, including
		// those whose named parent will not be found.
		foreach (var sort in mSortList)
		{
			if (Depth.ContainsKey(sort.Index))
			{
				Depth[sort.Index].rectTran.SetParent(BaseMain.transform);
			}
		}
		// The second pass keeps the same order, so pieces that move under the same named parent
		// also end up in depth order.
		foreach (var sort in mSortList)
		{
			if (Depth.ContainsKey(sort.Index))
			{
				SetUnit(Depth[sort.Index].rectTran, Depth[sort.Index].Unit);
			}
		}
	}
	#endregion -- UI Setting --

	#region -- Update --
	/// <summary>
	/// Index is the key into the Depth dictionary; Depth is the layout value SetDepth sorts by.
	/// </summary>
	struct SortData
	{
		public int Index;
		public int Depth;
	}

	/// <summary>
	/// Forwards each frame to CelebrationActiveSys so its activity time keeps updating while this
	/// page is active.
	/// </summary>
	private void Update()
	{
        CelebrationActiveSys.Inst.UpdateActTime();
	}
    #endregion -- Update --
    #endregion -- Func --

    #region -- Init --
    /// <summary>
    /// 初始化 Cel Text
    /// </summary>
    private void SetText(GameObject obj)
	{
		List<GameObject> ObjList = new List<GameObject>();
		// Builds a pool of 20 labels; the other pools hold 30 sprites, 8 items, 5 raw images, 1
		// mask and 5 buttons.
		CopyItem(20, ref obj, ref ObjList);
		int count = ObjList.Count;
		NormalLabel Label = new NormalLabel();
		for (int i = 0; i < count; i++)
		{
			// The one-based name here is what the one-based num in the public methods refers to.
			ObjList[i].name = string.Format("L{0:00}", i + 1);
			Label.mText = ObjList[i].GetComponent<Text>();
			Label.mOutline = ObjList[i].GetComponent<Outline>();
			Label.mGColor = ObjList[i].GetComponent<UiEffect.GradientColor>();
			mLabelDy.Add(i, Label);
		}
	}

	/// <summary>
	/// 初始化 Cel Sprite
	/// </summary>
	private void SetSprite(GameObject obj)
	{
		List<GameObject> ObjList = new List<GameObject>();
		CopyItem(30, ref obj, ref ObjList);
		int count = ObjList.Count;
		for (int i = 0; i < count; i++)
		{
			ObjList[i].name = string.Format("S{0:00}", i + 1);
			Image img = ObjList[i].GetComponent<Image>();
			mSpriteDy.Add(i, img);
		}
	}

	/// <summary>
	/// 初始化 Cel Item
	/// </summary>
	public void SetItem(GameObject obj)
	{
		List<GameObject> ObjList = new List<GameObject>();
		CopyItem(8, ref obj, ref ObjList);
		int count = ObjList.Count;
		for (int i = 0; i < count; i++)
		{
			sItemIcon sItem = new sItemIcon();
			ObjList[i].name = string.Format("Item{0:00}", i + 1);
			sItem.Self = ObjList[i];
			sItem.ColorLv = ObjList[i].GetComponent<Image>();
			// Each item template needs children named Icon, Num, StarLv and MuitlImage, plus an
			// Image and a Button on its root.
			sItem.Icon = sItem.Self.transform.Find("Icon").GetComponent<Image>();
			sItem.Num = sItem.Self.transform.Find("Num").GetComponent<Text>();
			sItem.StarLv = sItem.Self.transform.Find("StarLv").GetComponent<Image>();
			sItem.MuitlImage = sItem.Self.transform.Find("MuitlImage").GetComponent<Image>();
			sItem.Button = sItem.Self.GetComponent<Button>();
			mItemDy.Add(i, sItem);
		}
	}

	/// <summary>
	/// 初始化 Cel Img
	/// </summary>
	private void SetRawImage(GameObject obj)
	{
		List<GameObject> ObjList = new List<GameObject>();
		CopyItem(5, ref obj, ref ObjList);
		int count = ObjList.Count;
		// One struct is reused for every slot; since Add stores a copy of it, each key keeps its
		// own components.
		NormalRawImage RawImage = new NormalRawImage();
		for (int i = 0; i < count; i++)
		{
			ObjList[i].name = string.Format("T{0:00}", i + 1);
			RawImage.mRawImage = ObjList[i].GetComponent<RawImage>();
			RawImage.BtnMsg = ObjList[i].GetComponent<Button>();
			mRawImageDy.Add(i, RawImage);
		}
	}

	/// <summary>
	/// 初始化 Cel Mask
	/// </summary>
	private void SetMask(GameObject obj)
	{
		List<GameObject> ObjList = new List<GameObject>();
		CopyItem(1, ref obj, ref ObjList);
		int count = ObjList.Count;
		for (int i = 0; i < count; i++)
		{
			ObjList[i].name = string.Format("Mask{0:00}", i + 1);
			Image Mask = ObjList[i].GetComponent<Image>();
			mMaskDy.Add(i, Mask);
		}
	}

	/// <summary>
	/// 初始化 Cel Btn
	/// </summary>
	private void SetButton(GameObject obj)
	{
		List<GameObject> ObjList = new List<GameObject>();
		CopyItem(5, ref obj, ref ObjList);
		int count = ObjList.Count;
		NormalButton Btn = new NormalButton();
		for (int i = 0; i < count; i++)
		{
			ObjList[i].name = string.Format("B{0:00}", i + 1);
			Btn.BtnMsg = ObjList[i].GetComponent<Button>();
			Btn.BtnPic = ObjList[i].GetComponent<Image>();
			// Each button template needs a child named "Text" for its label.
			Btn.BtnInfo = ObjList[i].transform.FindChild("Text").GetComponent<Text>();
			mButtonDy.Add(i, Btn);
		}
	}

	/// <summary>
	/// 建置 OverLay
	/// </summary>
	private void CopyItem(int count, ref GameObject obj, ref List<GameObject> ObjList)
	{
		for (int i = 0; i < count; i++)
		{
			// Slot 0 reuses the template itself and the other slots are clones of it, so a count
			// of 20 gives the template plus 19 copies.
			GameObject OBJ = i == 0 ?
			obj : UnityEngine.Object.Instantiate(obj);
			// All copies start parked under GRight with identity local position, rotation and
			// scale.
			OBJ.transform.SetParent(GRight.transform);
			OBJ.transform.localPosition = Vector3.zero;
			OBJ.transform.localRotation = Quaternion.Euler(Vector3.zero);
			OBJ.transform.localScale = Vector3.one;
			ObjList.Add(OBJ);
		}
	}

	/// <summary>
	/// 初始化 垂直與水平 Drag
	/// </summary>
	private void SetDrag<T>(GameObject obj, ref CelUIDrag<T> mDrag)
	{
		// The drag root is activated so its children can be found and initialised;
		// SetCelebrationUI later shows or hides it from UIKind.
		obj.SetActive(true);
		mDrag.DragBody = obj;
		// Looks up the child by the exact name "SrcollContent"; its InfiniteScrollSys is what the
		// UpdateDrag and RefreshDrag methods drive.
		mDrag.ScrollSysBody = GameObjectUtil.FindChildGameObjectByName(mDrag.DragBody, "SrcollContent").GetComponent<InfiniteScrollSys>();
		mDrag.Dragunit = mDrag.ScrollSysBody.transform.Find("Unit").GetComponent<T>();
		// Init must run here, before UpdateDragVertical or UpdateDragHorizontal can call into the
		// scroll system.
		mDrag.ScrollSysBody.Init();
	}
	#endregion -- Init --

	/// <summary>
	/// Builds every pool and both drag areas once; SetCelebrationUI loops over the pools, so they
	/// must exist before any celebration is shown.
	/// </summary>
	protected override void OnLoadComplete()
	{
		//無限捲動框架 = 垂直預設
		mScrollSys.Init();
		//Item Sprite Label Button...
		SetText(BaseText);
		SetSprite(BaseImage);
		SetItem(BaseItem);
		SetRawImage(BaseRawIamge);
		SetMask(BaseMask);
		SetButton(BaseButton);
		//垂直捲動框架
		SetDrag<CelDragVertical>(BaseDrag01, ref mUIDrag01);
		//水平捲動框架
		SetDrag<CelDragHorizontal>(BaseDrag02, ref mUIDrag02);
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			// Resetting to 0 makes the next SetCelebrationUI treat the celebration as new and
			// rebuild the layout.
			mBeforeCelID = 0;
			InitUI(mNowCelID);
		}
		else
		{
			// Closes the celebration last built, using the ID that SetCelebrationUI recorded.
			CelebrationActiveSys.Inst.OutUI(mBeforeCelID);
		}
	}

	protected override void OnShow(int[] pageAy)
	{
		// The first page value is used as the celebration ID, so pageAy needs at least one
		// element.
		int index = pageAy[0];
		InitUI(index);
	}

	/// <summary>
	/// A nonzero ID that CelebrationActiveSys does not report as open shows a toast and goes back a
	/// page; an ID of 0 skips that check.
	/// </summary>
	private void InitUI(int mCelID)
	{
		//如果沒有Active的Cel，則回上一頁
		if (!CelebrationActiveSys.Inst.CeleOpen(GUtil.ToByte(mCelID)) && mCelID != 0)
		{
			GMessage.Inst.ShowMessage(EMessageType.Toast, GText.Get(21331));
			UGUIManager.Inst.LastPage();
			return;
		}
		// The page-change mask is hidden before the list is set up.
		SetPerformMask(false);
		int index = CelebrationActiveSys.Inst.GetActiveDataIdx(mCelID);
		int count = CelebrationActiveSys.Inst.GetActiveCount();
		// The current ID comes from the active list at the looked-up position, which need not
		// equal the requested mCelID.
		mNowCelID = CelebrationActiveSys.Inst.GetActiveDataID(index);
		// Up to 6 entries always scroll to the top; with more, the start index is capped at count
		// minus 6, so count 10 with index 8 scrolls to 4.
		if (count <= 6)
		{
			index = 0;
		}
		else
		{
			index = index > count - 6 ? count - 6 : index;
		}
		// Resize, scroll and refresh happen in that order so the move uses the new size.
		mScrollSys.CommonExpand(count);
		mScrollSys.MoveToSomeOneForOneUnit(index);
		mScrollSys.RefreshData();
        // Hands the chosen celebration to CelebrationActiveSys for display.
        CelebrationActiveSys.Inst.SetShowCel(mNowCelID);
    }
	#region -- Override --
	/// <summary>
	/// The resource name is the GameObject's own name.
	/// </summary>
	public override string ResName
	{
		get
		{
			return this.name;
		}
	}
	#endregion
}
