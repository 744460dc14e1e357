/*
 * Turns link markup in a UI Text into clickable regions and places icon images and underlines over
 * the rendered glyphs. UrlString strips the markup through Urlidentifier and keeps one sUrltext
 * per link. UrlText, a Text subclass, reads the generated mesh in OnPopulateMesh to record
 * quad-tag icon positions and per-line link rectangles. On the next Update it creates or reuses
 * child Images for those icons and underlines. A click is mapped to local space and hit-tested
 * against the rectangles, and the matching link is sent to NotifyManager.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A rectangle in the text's local space covering one line of one link, with the link's index, its
/// underline flag and a glyph color.
/// </summary>
public struct sIndexRect
{
    public bool isUnderLine;
    public int index;
    public Color RectColor;
    public Rect rect;
    public sIndexRect(int Index, bool underline, Vector2 LeftTop, Vector2 RightBottom, Color32 color)
    {
        index = Index;
        isUnderLine = underline;
        RectColor = color;
        // Built from two corners with 1 added to each extent: LeftTop (10, 20) and RightBottom
        // (30, 5) give x 10, y 5, width 21, height 16.
        rect = new Rect(LeftTop.x, RightBottom.y, RightBottom.x - LeftTop.x + 1, LeftTop.y - RightBottom.y + 1);
    }
    public void SetRect(float left, float bottom, float width, float height)
    {
        rect = new Rect(left, bottom, width, height);
    }
}
/// <summary>
/// One parsed link: its action, the character range used to find its glyphs in the mesh, its
/// display content and ten integer parameter slots.
/// </summary>
public struct sUrltext
{
    public int index;
    public EUrlFunc Func;
    public int CharFromindex;
    public int CharEndindex;
    public int[] paramAy;
    public string content;
    public bool isUnderLine;

    /// <summary>
    /// The default struct value leaves paramAy null, but this constructor allocates it; the bool
    /// argument is never read.
    /// </summary>
    public sUrltext(bool flag)
    {
        index = 0;
        Func = EUrlFunc.None;
        CharFromindex = 0;
        CharEndindex = 0;
        paramAy = new int[10];
        for (int i = 0; i < paramAy.Length; i++)
        {
            paramAy[i] = int.MaxValue;
        }
        content = string.Empty;
        isUnderLine = false;
    }
    /// <summary>
    /// Resets in place and reuses the same paramAy array, so it needs a struct built with the
    /// constructor above.
    /// </summary>
    public void Clear()
    {
        index = 0;
        Func = EUrlFunc.None;
        CharFromindex = 0;
        CharEndindex = 0;
        for (int i = 0; i < paramAy.Length; i++)
        {
            paramAy[i] = int.MaxValue;
        }
        content = string.Empty;
        isUnderLine = false;
    }
}
/// <summary>
/// Holds a text with its link markup removed, plus the list of links found in it.
/// </summary>
public class UrlString
{
    private string mText = string.Empty;
    private List<sUrltext> mUrltextList;

    public UrlString()
    {
        mText = string.Empty;
    }

    public bool HaveUrlFunction
    {
        get
        {
            return mUrltextList != null && mUrltextList.Count > 0;
        }
    }
    /// <summary>
    /// Setting the text parses it at once; the getter returns the stripped form.
    /// </summary>
    public string Text
    {
        get
        {
            return mText;
        }
        set
        {
            mText = value;
            UpdateText();
        }
    }

    void UpdateText()
    {
        // An empty text is not parsed, so mUrltextList keeps whatever it held before.
        if (mText == string.Empty)
        {
            return;
        }
        GetUrlGroup();
    }

    private void GetUrlGroup()
    {
        string result;
        mUrltextList = Urlidentifier.GetUrlTextRecursion(mText, out result);
        // The stripped text replaces mText only when at least one link was recognized; otherwise
        // the original string stays.
        if (mUrltextList != null && mUrltextList.Count > 0)
        {
            mText = result;
        }
    }

    public void OnNotify(int index = 0)
    {
        // An index of -1 from a missed hit test, or any index past the list, sends nothing.
        if (HaveUrlFunction && index >= 0 && index < mUrltextList.Count)
        {
            Singleton<NotifyManager>.Inst.Notify(mUrltextList[index]);
        }
    }

    public List<sUrltext> GetUrlTextList()
    {
        return mUrltextList;
    }

    /// <summary>
    /// Indexing a List yields a copy of the struct, so a changed copy must be written back through
    /// here.
    /// </summary>
    public void SetUrlTextData(int index, ref sUrltext urltext)
    {
        if (HaveUrlFunction == false)
            return;
        if (index >= 0 && index < mUrltextList.Count)
        {
            mUrltextList[index] = urltext;
        }
    }

}
/// <summary>
/// Data flows one way on each rebuild: OnPopulateMesh fills mImagesInfo and mUrlRect and sets
/// isDirty, then Update applies them to pooled child Images.
/// </summary>
public class UrlText : Text, IPointerClickHandler
{
    bool isDirty;
    protected UrlString mUrlString;
    /// <summary>
    /// Number of link rectangles with the underline flag, counted in OnPopulateMesh and used to
    /// size the underline pool.
    /// </summary>
    int mUnderLineCount;

    private System.Action mCallBack;
    private System.Action mBeforeDo;

    UIVertex mTopVertex = new UIVertex();
    UIVertex mBottomVertex = new UIVertex();

    /// <summary>
    /// Child Images shown as icons, matched by position to the entries of mImagesInfo.
    /// </summary>
    readonly List<Image> mImagesPool = new List<Image>();
    readonly List<ImageInfo> mImagesInfo = new List<ImageInfo>();

    readonly List<UnderLine> underlinelist = new List<UnderLine>();
    readonly List<sIndexRect> mUrlRect = new List<sIndexRect>();

    /// <summary>
    /// Child Images used as underlines, matched in order to the underlined rectangles in mUrlRect.
    /// </summary>
    readonly List<Image> mUnderLinePool = new List<Image>();

    /// <summary>
    /// Matches a quad tag and captures the sprite name, size and vertical offset in groups 1 to 3.
    /// </summary>
    private static readonly Regex s_Regex = new Regex(@"<quad name=(.+?) value=(\d*\.?\d+%?) offsetY=(\d*\.?\d+%?) />", RegexOptions.Singleline);
    protected override void Awake()
    {
        isDirty = false;
        mUnderLineCount = 0;
        mUrlString = new UrlString();
        // Runs the serialized text through UrlString, which strips any recognized link markup into
        // the link list.
        mUrlString.Text = base.text;
    }

    protected void UpdateQuadImage()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        mImagesInfo.Clear();
        foreach (Match match in s_Regex.Matches(text))
        {
            // Each character owns four vertices, so the tag's last character maps to vertices
            // endIndex*4 through endIndex*4+3. A tag at index 10 with length 40 ends at character
            // 49, giving VertexIndex 199.
            int endIndex = match.Index + match.Length - 1;
            ImageInfo tempImage = new ImageInfo();
            tempImage.VertexIndex = endIndex * 4 + 3;
            tempImage.SpriteName = match.Groups[1].Value;
            tempImage.Size = float.Parse(match.Groups[2].Value);
            tempImage.OffSetY = float.Parse(match.Groups[3].Value);
            mImagesInfo.Add(tempImage);
        }
    }

    public override string text
    {
        get { return mUrlString.Text; }
        set
        {
            // The base Text receives the stripped string, so markup of recognized links never
            // reaches the mesh.
            mUrlString.Text = value; base.text = mUrlString.Text;
        }
    }

    private void ClearBackGroundText()
    {
        // Destroys the UnderLine components themselves, not their GameObjects, then empties the
        // list.
        if(underlinelist.Count > 0)
        {
            for(int i = underlinelist.Count - 1;i >= 0;i--)
            {
                UnityEngine.Object.Destroy(underlinelist[i]);
            }
        }
        underlinelist.Clear();
        return;
    }

    private void ResetBackGroundText()
    {
        return;
    }

    public void SetNotifyCallBack(System.Action callBack)
    {
        mCallBack = callBack;
    }

    public void SetNotifyBeforeDo(System.Action beforeDo)
    {
        mBeforeDo = beforeDo;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Inside a dungeon a message is shown instead, and neither callback runs.
        if (MonoSingleton<DungeonSys>.Inst.InDungeon)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Common,GText.Get(230629));
            return;
        }
        if (mBeforeDo != null)
            mBeforeDo();
        // Uses the press position, not the release position, mapped through the press camera into
        // this object's local space. That is the same space as the mesh vertices behind mUrlRect.
        Vector3 temp = eventData.pressEventCamera.ScreenToWorldPoint(eventData.pressPosition);
        temp = transform.InverseTransformPoint(temp);
        mUrlString.OnNotify(InRect(temp));

        // Runs after every click outside a dungeon, whether or not a link was hit.
        if (mCallBack != null)
            mCallBack();
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        base.OnPopulateMesh(toFill);
        // Marks icons and underlines for placement on the next Update, after this mesh is built.
        isDirty = true;
        UpdateQuadImage();

        for (int i = 0; i < mImagesInfo.Count; i++)
        {
            ImageInfo tempImage = mImagesInfo[i];
            // A quad whose vertices lie past the end of the mesh is skipped, and its TopPos and
            // BottomPos stay unset.
            if (tempImage.VertexIndex < toFill.currentVertCount)
            {
                toFill.PopulateUIVertex(ref mTopVertex, tempImage.VertexIndex - 3);
                toFill.PopulateUIVertex(ref mBottomVertex, tempImage.VertexIndex);
                // Copies the quad's first vertex over its other three (j takes VertexIndex,
                // VertexIndex-1 and VertexIndex-2). This collapses the placeholder glyph to a
                // point, so only the Image drawn over it shows.
                for (int j = tempImage.VertexIndex, m = tempImage.VertexIndex - 3; j > m; --j)
                {
                    toFill.SetUIVertex(mTopVertex, j);
                }
                // TopPos is the placeholder's first vertex and BottomPos its last, both read
                // before the collapse; ReSetShowInfo centers the icon between them.
                tempImage.TopPos = mTopVertex.position;
                tempImage.BottomPos = mBottomVertex.position;
            }
        }


        List<sUrltext> CurlList = mUrlString.GetUrlTextList();
        if (CurlList == null)
            return;
        // Rectangles and the underline count are rebuilt from scratch on every mesh build.
        mUrlRect.Clear();
        mUnderLineCount = 0;
        for (int index = 0; index < CurlList.Count; index++)
        {
            sUrltext urltext = CurlList[index];
            PopulateText(toFill, ref urltext);
            mUrlString.SetUrlTextData(index, ref urltext);
        }
        for (int showindex = 0; showindex < mUrlRect.Count; showindex++)
        {
            if (mUrlRect[showindex].isUnderLine)
                mUnderLineCount++;
        }
    }
    /// <summary>
    /// Reads each glyph of one link and passes its corner vertices to CheckRect.
    /// </summary>
    private void PopulateText(VertexHelper toFill, ref sUrltext info)
    {
        // For each character, vertex CharFromindex*4 + index*4 is read as the top-left and that
        // vertex + 2 as the bottom-right. With CharFromindex 5 and CharEndindex 8, endindex is 31,
        // and characters 5, 6 and 7 read vertices 20/22, 24/26 and 28/30.
        int indexfrom = info.CharFromindex * 4 + 3; //index
        int endindex = (info.CharEndindex - 1) * 4 + 3;
        // CharEndindex is exclusive; when the link's last vertex lies past the mesh, no rectangles
        // are made for it.
        if (endindex < toFill.currentVertCount)
        {
            int counts = info.CharEndindex - info.CharFromindex;
            for (int index = 0; index < counts; index++)
            {
                toFill.PopulateUIVertex(ref mTopVertex, indexfrom + index * 4 - 3);
                toFill.PopulateUIVertex(ref mBottomVertex, indexfrom + index * 4 - 1);
                // The color is the glyph's top-left vertex color, so a rectangle carries the color
                // of the glyph that last created or widened it.
                CheckRect(mTopVertex.position, mBottomVertex.position, info.index, mTopVertex.color, info.isUnderLine);
            }
        }
        else
        {
            D.warn("Curindex: " + toFill.currentIndexCount + "endindex: " + endindex);
        }
    }

    /// <summary>
    /// Creates count new Images as children, reset to this object's local origin with no rotation
    /// and unit scale, and adds them to the underline pool.
    /// </summary>
    private void AddUnderLine(int count)
    {
        for (int index = 0; index < count; index++)
        {
            GameObject go = DefaultControls.CreateImage(new DefaultControls.Resources()); ;
            go.layer = gameObject.layer;
            RectTransform rt = go.transform as RectTransform;
            if (rt)
            {
                rt.SetParent(rectTransform);
                rt.localPosition = Vector3.zero;
                rt.localRotation = Quaternion.identity;
                rt.localScale = Vector3.one;
            }
            mUnderLinePool.Add(go.GetComponent<Image>());
        }
    }

    /// <summary>
    /// Same steps as AddUnderLine, but fills the icon pool.
    /// </summary>
    protected void AddImage(int count)
    {
        for (int index = 0; index < count; index++)
        {
            GameObject go = DefaultControls.CreateImage(new DefaultControls.Resources()); ;
            go.layer = gameObject.layer;
            RectTransform rt = go.transform as RectTransform;
            if (rt)
            {
                rt.SetParent(rectTransform);
                rt.localPosition = Vector3.zero;
                rt.localRotation = Quaternion.identity;
                rt.localScale = Vector3.one;
            }
            mImagesPool.Add(go.GetComponent<Image>());
        }
    }

    private void ResetUnderLine()
    {
        mUnderLinePool.RemoveAll(image => image == null);
        // Collects every Image under this object, then leaves out the icon images so the underline
        // and icon pools do not share objects.
        GetComponentsInChildren<Image>(mUnderLinePool);
        mUnderLinePool.RemoveAll(image => mImagesPool.Contains(image));
        // Grows the pool to mUnderLineCount; surplus Images are kept but disabled.
        if (mUnderLineCount > mUnderLinePool.Count)
        {
            AddUnderLine(mUnderLineCount - mUnderLinePool.Count);
        }
        for (int index = 0; index < mUnderLinePool.Count; ++index)
        {
            if (mUnderLinePool[index])
            {
                mUnderLinePool[index].enabled = (index < mUnderLineCount);
            }
        }
    }

    protected void ReSetImage()
    {
        mImagesPool.RemoveAll(image => image == null);
        GetComponentsInChildren<Image>(mImagesPool);
        // The underline pool read here is the one left by the previous ResetUnderLine call.
        mImagesPool.RemoveAll(image => mUnderLinePool.Contains(image));
        // Grows the pool to one Image per icon; extra Images are disabled, not destroyed.
        if (mImagesInfo.Count > mImagesPool.Count)
        {
            AddImage(mImagesInfo.Count - mImagesPool.Count);
        }
        for (int i = 0; i < mImagesPool.Count; i++)
        {
            if (mImagesPool[i])
            {
                mImagesPool[i].enabled = (i < mImagesInfo.Count);
            }
        }
    }

    /// <summary>
    /// Gives each underlined rectangle, in mUrlRect order, the next Image in the pool; rectangles
    /// beyond the pool size get no line.
    /// </summary>
    private void ResetUnderLineInfo()
    {
        int index = 0;
        for (int info = 0; info < mUrlRect.Count; info++)
        {
            if (mUrlRect[info].isUnderLine == false)
                continue;
            if (index >= mUnderLinePool.Count)
                break;
            Image image = mUnderLinePool[index];
            image.color = mUrlRect[info].RectColor;
            RectTransform tr = image.rectTransform;
            tr.anchoredPosition = new Vector2(mUrlRect[info].rect.center.x, mUrlRect[info].rect.yMin);
            tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, mUrlRect[info].rect.width);
            tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mUrlRect[info].rect.height / 10);
            index++;
        }
    }

    /// <summary>
    /// Needs mImagesPool to hold at least mImagesInfo.Count Images, which ReSetImage ensures when
    /// it runs first.
    /// </summary>
    protected void ReSetShowInfo()
    {
        for (int i = 0; i < mImagesInfo.Count; i++)
        {
            // The sprite is fetched from UGUIManager only when missing or named differently, so
            // repeated rebuilds keep the sprite already assigned.
            if (mImagesPool[i].sprite == null || mImagesPool[i].sprite.name != mImagesInfo[i].SpriteName)
            {
                mImagesPool[i].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(mImagesInfo[i].SpriteName);
            }
            mImagesPool[i].rectTransform.sizeDelta = new Vector2(mImagesInfo[i].Size, mImagesInfo[i].Size);
            // The icon's left edge lines up with BottomPos.x, and its center sits midway between
            // TopPos.y and BottomPos.y, lowered by OffSetY. BottomPos (100, -20), TopPos.y 0, Size
            // 24 and OffSetY 2 give (112, -12).
            mImagesPool[i].rectTransform.anchoredPosition = new Vector2(mImagesInfo[i].BottomPos.x + mImagesInfo[i].Size / 2, mImagesInfo[i].BottomPos.y + (mImagesInfo[i].TopPos.y - mImagesInfo[i].BottomPos.y) / 2 - mImagesInfo[i].OffSetY);
        }
    }

    void Update()
    {
        if (!isDirty)
            return;
        isDirty = false;
        // Order matters: each Reset call grows its pool before the next step indexes into it.
        // mImagesInfo is cleared after use and refilled by the next mesh build.
        ReSetImage();
        ReSetShowInfo();
        mImagesInfo.Clear();
        ResetUnderLine();
        ResetUnderLineInfo();
    }

    /// <summary>
    /// Returns the link index of the first rectangle containing the local point, or -1 when nothing
    /// is hit or no links exist.
    /// </summary>
    public int InRect(Vector2 click)
    {
        if (mUrlString.HaveUrlFunction == false)
            return -1;
        if (mUrlRect.Count == 0)
            return -1;
        for (int index = 0; index < mUrlRect.Count; index++)
        {
            sIndexRect showrect = mUrlRect[index];
            if (showrect.rect.Contains(click))
            {
                return mUrlRect[index].index;
            }
        }
        return -1;
    }
    /// <summary>
    /// Merges one glyph's corners into the rectangles of the link with this index. A glyph on the
    /// same line widens the existing rectangle, and a glyph on a lower line starts a new one, so a
    /// link wrapped over two lines ends up with two rectangles.
    /// </summary>
    public void CheckRect(Vector2 LeftTop, Vector2 RightBottom, int index, Color32 color, bool isunderline)
    {
        bool flag = false;//当前页签是否包含这个序号
        Vector2 newLeftTop, newRightBottom;
        for (int i = 0; i < mUrlRect.Count; i++)
        {
            if (mUrlRect[i].index == index)
            {
                flag = true;

                // rect.yMax - rect.height is the rectangle's bottom; a glyph whose top lies above
                // that bottom counts as being on the same line.
                if (mUrlRect[i].rect.yMax - mUrlRect[i].rect.height < LeftTop.y)
                {
                    // The rectangle only grows to the right: it keeps its left edge and takes the
                    // glyph's top and bottom. A rect at x 10 with width 21 and a glyph right edge
                    // at 40 becomes x 10 with width 31.
                    if (mUrlRect[i].rect.xMax < RightBottom.x)
                    {
                        newLeftTop = new Vector2(mUrlRect[i].rect.x, LeftTop.y);
                        newRightBottom = new Vector2(RightBottom.x, RightBottom.y);
                        mUrlRect[i] = new sIndexRect(index, isunderline, newLeftTop, newRightBottom, color);
                    }
                }
                else
                {
                    // A new line starts a rectangle only when the matching entry is the last one
                    // in the list, and the loop stops so the new entry is not examined again.
                    if (i == mUrlRect.Count - 1)
                    {
                        mUrlRect.Add(new sIndexRect(index, isunderline, LeftTop, RightBottom, color));
                        break;
                    }
                }
            }
        }
        // The first glyph of a link always gets a rectangle of its own.
        if (flag == false)
        {
            mUrlRect.Add(new sIndexRect(index, isunderline, LeftTop, RightBottom, color));
        }
    }
}
