/*
 * A UI Text that draws inline quad tags as child Image objects placed over each tag's last glyph.
 * OnPopulateMesh parses the tags, collapses that glyph's quad, records its top and bottom corners
 * and sets a flag. The next Update grows or reuses a pool of child Images, enables one per tag,
 * then sizes and places each one from the recorded corners. mImagesInfo is shared by both steps
 * and is cleared once the images are laid out.
 */
#define DEBUG_LEVEL_ERROR

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class TextPic : Text
{
	private static readonly Regex s_Regex = new Regex(@"<quad name=(.+?) value=(\d*\.?\d+%?) offsetY=(\d*\.?\d+%?) />", RegexOptions.Singleline);
	private UIVertex mTopVertex = new UIVertex();
	private UIVertex mBottomVertex = new UIVertex();
	private readonly List<Image> mImagesPool = new List<Image> ();
	private readonly List<ImageInfo> mImagesInfo = new List<ImageInfo>();
	private bool mIsChange = false;

	public TextPic():base()
	{
	}

	protected void UpdateQuadImage()
	{
		if (!Application.isPlaying)
			return;
		mImagesInfo.Clear ();
		var matches = s_Regex.Matches(text);
		foreach (Match match in matches)
		{
			// Text emits four vertices per character, so the tag's last character gives the last
			// vertex of its quad: a tag at 0 of length 40 gives 39 * 4 + 3 = 159.
			var index = match.Index + match.Length - 1;
			var info = new ImageInfo();
			info.VertexIndex = index * 4 + 3;
			info.SpriteName = match.Groups[1].Value;
			info.Size = float.Parse(match.Groups[2].Value);
			info.OffSetY = float.Parse(match.Groups[3].Value);
			mImagesInfo.Add(info);
		}
	}

	protected override void OnPopulateMesh(VertexHelper toFill)
	{
		base.OnPopulateMesh(toFill);
		mIsChange = true;
		UpdateQuadImage();
		for (var i = 0; i < mImagesInfo.Count; i++)
		{
			var imageInfo = mImagesInfo[i];
			// Tags whose vertices lie beyond the generated mesh are skipped.
			if (imageInfo.VertexIndex >= toFill.currentVertCount)
				continue;
			// The bottom vertex is read before the loop overwrites it. Copying the top vertex into
			// the other three collapses the glyph's quad to a point.
			toFill.PopulateUIVertex(ref mTopVertex, imageInfo.VertexIndex - 3);
			toFill.PopulateUIVertex(ref mBottomVertex, imageInfo.VertexIndex);
			for (var j = imageInfo.VertexIndex; j > imageInfo.VertexIndex - 3; j--)
				toFill.SetUIVertex(mTopVertex, j);
			imageInfo.TopPos = mTopVertex.position;
			imageInfo.BottomPos = mBottomVertex.position;
		}
	}

	protected void AddImage(int count)
	{
		for (var i = 0; i < count; i++)
		{
			var gameObject = DefaultControls.CreateImage (new DefaultControls.Resources());
			gameObject.layer = this.gameObject.layer;
			var trans = gameObject.transform as RectTransform;
			if (trans)
			{
				trans.SetParent(rectTransform);
				trans.localPosition = Vector3.zero;
				trans.localRotation = Quaternion.identity;
				trans.localScale = Vector3.one;
			}
			mImagesPool.Add(gameObject.GetComponent<Image>());
		}
	}

	protected void ReSetImage()
	{
		mImagesPool.RemoveAll(image => image == null);
		// This overload refills the list with the Image components under this object, so the pool
		// matches the current children.
		gameObject.GetComponentsInChildren (mImagesPool);
		// New images are only made for the shortfall, and the extra ones are disabled rather than
		// destroyed.
		if (mImagesInfo.Count > mImagesPool.Count)
			AddImage (mImagesInfo.Count - mImagesPool.Count);
		for (var i = 0; i < mImagesPool.Count; i++)
			if(mImagesPool[i])
			mImagesPool [i].enabled = (i < mImagesInfo.Count);
	}

	protected void ReSetShowInfo()
	{
		for (var i = 0; i < mImagesInfo.Count; i++)
		{

			if (mImagesPool [i].sprite == null || mImagesPool [i].sprite.name != mImagesInfo [i].SpriteName)
				mImagesPool[i].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite (mImagesInfo[i].SpriteName);
			mImagesPool[i].rectTransform.sizeDelta = new Vector2 (mImagesPool[i].sprite.rect.width, mImagesPool[i].sprite.rect.height);
			mImagesPool[i].rectTransform.localScale = new Vector3 (mImagesInfo[i].Size, mImagesInfo[i].Size, 1);
			// The image is centred on the recorded quad: bottom (10, -20), top y 0, sprite width
			// 32 and OffSetY 2 give (26, -8).
			mImagesPool[i].rectTransform.anchoredPosition = new Vector2 (mImagesInfo[i].BottomPos.x + mImagesPool[i].sprite.rect.width / 2, mImagesInfo[i].BottomPos.y + (mImagesInfo[i].TopPos.y - mImagesInfo[i].BottomPos.y) / 2 + mImagesInfo[i].OffSetY);
		}
	}

	void Update()
	{
		if (!mIsChange)
		{
			return;
		}
		// ReSetImage runs first so that every tag index has a pool entry before ReSetShowInfo
		// reads it.
		ReSetImage ();
		ReSetShowInfo ();
		// After this clear, the next OnPopulateMesh must parse the text again.
		mImagesInfo.Clear ();
		mIsChange = false;
	}
}
