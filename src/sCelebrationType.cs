/*
 * Describes one celebration UI layout: an ID, open state, flag, name text ID, UI kind and
 * fixed-size arrays of labels, sprites, items, raw images, a mask and buttons. Every element
 * carries an sCelRectTransform giving parent, depth, anchor, position and size. The bool
 * constructor fills each array with fully built entries, and GetAllTextID gathers the text IDs the
 * layout uses.
 */
using System;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// union_celebration
/// </summary>
public struct sCelebrationType : GetAllTextID
{
	public Byte ID;
	public Byte IsOpen;
	public UInt16 Flag;
	public UInt32 Name;
	public Byte UIKind;
	[myatt(20)]
	public sCelLabel[] CelLabel;
	[myatt(30)]
	public sCelSprite[] CelSprite;
	[myatt(8)]
	public sCelItem[] CelItem;
	[myatt(5)]
	public sCelRawImage[] CelRawImage;
	[myatt(1)]
	public sCelMask[] CelMask;
	[myatt(5)]
	public sCelButton[] CelButton;
	/// <summary>
	/// Each array is allocated at the same length its attribute carries (20, 30, 8, 5, 1, 5) and
	/// every slot gets a built entry, so nested Unit values hold empty strings rather than null.
	/// </summary>
	public sCelebrationType(Boolean bol)
	{
		ID = 0;
		IsOpen = 0;
		Flag = 0;
		Name = 0;
		UIKind = 0;
		this.CelLabel = new sCelLabel[20];
		for (Int32 i = 0; i < 20; i++)
		{
			this.CelLabel[i] = new sCelLabel(true);
		}
		this.CelSprite = new sCelSprite[30];
		for (Int32 i = 0; i < 30; i++)
		{
			this.CelSprite[i] = new sCelSprite(true);
		}
		this.CelItem = new sCelItem[8];
		for (Int32 i = 0; i < 8; i++)
		{
			this.CelItem[i] = new sCelItem(true);
		}
		this.CelRawImage = new sCelRawImage[5];
		for (Int32 i = 0; i < 5; i++)
		{
			this.CelRawImage[i] = new sCelRawImage(true);
		}
		this.CelMask = new sCelMask[1];
		for (Int32 i = 0; i < 1; i++)
		{
			this.CelMask[i] = new sCelMask(true);
		}
		this.CelButton = new sCelButton[5];
		for (Int32 i = 0; i < 5; i++)
		{
			this.CelButton[i] = new sCelButton(true);
		}
	}

	/// <summary>
	/// Collects Name first, then each label's TextInfo, then each button's TextInfo; sprites,
	/// items, raw images and the mask carry no text. With the constructor's sizes this is 1 + 20 +
	/// 5 = 26 IDs, zeros from unused slots included. Name is always added, so the array is never
	/// null.
	/// </summary>
	public UInt32[] GetAllTextID()
	{
		List<UInt32> idList = new List<UInt32>();
		idList.Add(this.Name);
		for (Int32 i = 0; i < this.CelLabel.Length; i++)
		{
			idList.Add(this.CelLabel[i].TextInfo);
		}
		for (Int32 i = 0; i < this.CelButton.Length; i++)
		{
			idList.Add(this.CelButton[i].TextInfo);
		}
		return idList.Count > 0 ? idList.ToArray() : null;
	}
}

/// <summary>
/// celebration_label
/// </summary>
public struct sCelLabel
{
	public UInt32 TextInfo;
	public sCelRectTransform Unit;
	public sCelLabel(Boolean bol)
	{
		TextInfo = 0;
		this.Unit = new sCelRectTransform(true);
	}
}

/// <summary>
/// celebration_sprite
/// </summary>
public struct sCelSprite
{
	/// <summary>
	/// SpriteType is a byte beside the sprite name; sCelItem has the same three fields.
	/// </summary>
	public String SpriteName;
	public Byte SpriteType;
	public sCelRectTransform Unit;
	public sCelSprite(Boolean bol)
	{
		SpriteName = String.Empty;
		SpriteType = 0;
		Unit = new sCelRectTransform(true);
	}
}

/// <summary>
/// celebration_item
/// </summary>
public struct sCelItem
{
	public String SpriteName;
	public Byte SpriteType;
	public sCelRectTransform Unit;
	public sCelItem(Boolean bol)
	{
		SpriteName = String.Empty;
		SpriteType = 0;
		Unit = new sCelRectTransform(true);
	}
}

/// <summary>
/// sCelRawImage
/// </summary>
public struct sCelRawImage
{
	public String SpriteName;
	public sCelRectTransform Unit;
	public sCelRawImage(Boolean bol)
	{
		SpriteName = String.Empty;
		this.Unit = new sCelRectTransform(true);
	}
}

/// <summary>
/// sCelMask
/// </summary>
public struct sCelMask
{
	public String SpriteName;
	public sCelRectTransform Unit;
	public sCelMask(Boolean bol)
	{
		SpriteName = String.Empty;
		Unit = new sCelRectTransform(true);
	}
}

/// <summary>
/// celebration_button
/// </summary>
public struct sCelButton
{
	public UInt32 TextInfo;
	public String SpriteName;
	public Byte SpriteType;
	public sCelRectTransform Unit;
	public sCelButton(Boolean bol)
	{
		TextInfo = 0;
		SpriteName = String.Empty;
		SpriteType = 0;
		Unit = new sCelRectTransform(true);
	}
}

/// <summary>
/// celebration_rect transform
/// </summary>
public struct sCelRectTransform
{
	public String Parent;
	public UInt16 Depth;
	public Byte Anchor;
	public Int32 PosX;
	public Int32 PosY;
	public Int32 Width;
	public Int32 Height;
	public sCelRectTransform(Boolean bol)
	{
		Parent = String.Empty;
		Depth = 0;
		Anchor = 0;
		PosX = 0;
		PosY = 0;
		Width = 0;
		Height = 0;
	}
}
