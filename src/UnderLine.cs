/*
 * Draws one line Image as a child of the Text on this object, placed and sized through Refresh.
 * Values passed before Start has created the child are stored, and Update applies them once the
 * child exists. OnDestroy removes the child.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnderLine : MonoBehaviourEx
{
    public int underlineStart;
    public int underlineEnd;

    /// <summary>
    /// Width, height, anchor and color last passed in; each property setter sends all four back
    /// through Refresh.
    /// </summary>
    private float mWidth;
    private float mHeight;
    private Vector2 mAndchor = Vector2.zero;
    private Color32 mColor;

    /// <summary>
    /// Set when Refresh ran before the child existed, so that Update retries it.
    /// </summary>
    private bool isWaitRefresh;

    private Text text;
    private RectTransform textRectTransform;
    private GameObject lineGameObject;
    private Image lineImage;
    private RectTransform lineRectTransform;

    public float Width
    {
        get
        {
            return mWidth;
        }
        set
        {
            if (value < 0)
            {
                mWidth = 0;
            }
            mWidth = value;
            Refresh(mAndchor, mWidth, mHeight, mColor);
        }
    }

    public float Height
    {
        get
        {
            return mHeight;
        }
        set
        {
            if (value < 0)
            {
                mHeight = 0;
            }
            mHeight = value;
            Refresh(mAndchor, mWidth, mHeight, mColor);
        }
    }

    public Vector2 AnchorPosition
    {
        set
        {
            mAndchor = value;
            Refresh(mAndchor, mWidth, mHeight, mColor);
        }
        get
        {
            return mAndchor;
        }
    }

    void Start()
    {
        text = gameObject.GetComponent<Text>();
        textRectTransform = gameObject.GetComponent<RectTransform>();
        lineGameObject = new GameObject("UnderLine");
        lineImage = lineGameObject.AddComponent<Image>();
        lineImage.color = text.color;
        lineRectTransform = lineGameObject.GetComponent<RectTransform>();
        lineRectTransform.SetParent(transform, false);
        // Collapsing both anchors onto the text's pivot makes anchoredPosition in Refresh an
        // offset from that pivot. It also lets SetSizeWithCurrentAnchors set width and height
        // directly.
        lineRectTransform.anchorMin = textRectTransform.pivot;
        lineRectTransform.anchorMax = textRectTransform.pivot;
    }

    public void Refresh(Vector2 anchor, float width, float height, Color32 color)
    {
        mAndchor = anchor;
        mWidth = width;
        mHeight = height;
        mColor = color;

        // Before Start has run, only the stored values change.
        if (lineRectTransform == null)
        {
            isWaitRefresh = true;
            return;
        }

        isWaitRefresh = false;

        lineImage.color = mColor;
        lineRectTransform.anchoredPosition = anchor;
        // With the anchors collapsed to one point, these calls set sizeDelta to the given height
        // and width.
        lineRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        lineRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    void Update()
    {
        // Runs every frame but does work only while a refresh is pending.
        if (isWaitRefresh)
        {
            Refresh(mAndchor, mWidth, mHeight, mColor);
        }
    }

    public void OnDestroy()
    {
        text = null;
        textRectTransform = null;
        // This component created the line object, so it destroys it here too.
        if (lineGameObject != null)
        {
            Destroy(lineGameObject);
            lineGameObject = null;
            lineImage = null;
        }
    }

}
