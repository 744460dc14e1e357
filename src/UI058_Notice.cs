/*
 * Shows a notice window in two layouts. The plain layouts use a narrow centred panel, and the
 * game-notice layout uses a wider panel with a picture and one list entry per notice in GData.
 * Opening with a page array reads a type and text ids from it, builds the message and hands both
 * to ResetType. Opening without one shows the first GData notice. RefreshNotice writes the message
 * into the first list item and sizes the item and the scroll content to fit the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI058_Notice : BaseUGUI
{
    public const string NOTICE_TEXTURE_NAME = "T_017";

    public enum ENoticeType
    {
        Nomal = 0,
        GameNotice = 1,
        GameNoticeFormat = 2,
    }

    public ENoticeType ShowType;
    public GameObject MarkGroup;

    public RectTransform NoticeRect;
    public RectTransform BackGround;
    public Text NoticeTitle;
    public Text LblNoticeContent;
    public Button BtnNoticeOK;
    public RawImage TextureNotice;
    public InfiniteScrollSys mScrollNotice;

    /// <summary>
    /// Notice text width in UI units; the height is the text's preferred height plus
    /// NOTICE_TXT_OFFSETHEIGHT.
    /// </summary>
    public const float NOTICE_TXT_WIDTH = 482;
    public const float NOTICE_TXT_OFFSETHEIGHT = 50;

    public void OnClick_NoticeOK()
    {
        // Leaves the page first. Only for the game-notice layout on a device reporting 768 MB of
        // system memory or less does it then show a one-button message box.
        MonoSingleton<UGUIManager>.Inst.LastPage();

        if(ShowType == ENoticeType.GameNotice && SystemInfo.systemMemorySize <= 768)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.MESSAGETITLE, "因偵測到您目前裝置記憶體過低，可能造成遊戲閃退，建議您更換裝置在進行遊戲，謝謝", null, 0, null, 0, string.Empty, TextAnchor.MiddleCenter);
        }
    }

    private void RefreshNotice(string msg)
    {
        // Assumes the list already has at least one item; the message always goes into the first
        // one.
        NoticeUnit unit = mScrollNotice.mItemList[0].GetComponent<NoticeUnit>();
        unit.noticeItem.Content.text = msg;

        // A preferred height of 300 gives a 482 by 350 text, content and item. The content is
        // moved back to the origin so the scroll starts at the top.
        unit.noticeItem.Content.rectTransform.sizeDelta = new Vector2(NOTICE_TXT_WIDTH, unit.noticeItem.Content.preferredHeight + NOTICE_TXT_OFFSETHEIGHT);
        mScrollNotice.ScrollRect.content.anchoredPosition = Vector2.zero;
        mScrollNotice.ScrollRect.content.sizeDelta = new Vector2(NOTICE_TXT_WIDTH, unit.noticeItem.Content.preferredHeight + NOTICE_TXT_OFFSETHEIGHT);

        RectTransform rect = unit.noticeItem.Item.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(NOTICE_TXT_WIDTH, unit.noticeItem.Content.preferredHeight + NOTICE_TXT_OFFSETHEIGHT);
    }

    public void UpdateUnit(int count, ref NoticeUnit.SNoticeItem unit)
    {
       
    }
    #region BaseUGUI overrides
    protected override void OnShow(bool show)
    {
        if(show)
        {
            // Always shows GData's first notice as a game notice; the list must hold at least one
            // entry.
            ResetType(ENoticeType.GameNotice, Singleton<GData>.Inst.NoticeList[0].MSG);
        }
    }
    protected override void OnShow(params int[] pageAy)
    {
        // Fewer than two values cannot name a type and a text, so the window closes at once
        // instead.
        if (pageAy.Length < 2)
        {
            OnClick_NoticeOK();
            return;
        }
        ENoticeType type = EnumUtil.ToEnum<ENoticeType>(pageAy[0]);
        string msg = string.Empty;
        switch (type)
        {
            case ENoticeType.Nomal:
            case ENoticeType.GameNotice:
                msg = GText.Get((uint)pageAy[1]);
                break;
            // pageAy[0] is the type, pageAy[1] the format text id, and each later value is a text
            // id used as a format argument: {2, 500, 601, 602} formats text 500 with texts 601 and
            // 602.
            case ENoticeType.GameNoticeFormat:
                object[] param = new object[pageAy.Length - 2];
                for (int i = 0; i < param.Length; i++)
                {
                    param[i] =
                        GText.Get((uint)pageAy[2 + i]);
                }
                msg = GText.Get((uint)pageAy[1]);
                msg = string.Format(msg, param);
                break;
            // Any other type leaves msg empty, and ResetType then only records the type.
            default:
                break;
        }
        ResetType(type, msg);
    }

    private void ResetType(ENoticeType type, string msg)
    {
        ShowType = type;
        switch (ShowType)
        {
            // The normal and formatted layouts share the narrow 560-wide background, a centred
            // panel and a hidden mark group.
            case ENoticeType.Nomal:
            case ENoticeType.GameNoticeFormat:
                NoticeTitle.text = GText.Get(220138);
                NoticeRect.anchoredPosition = new Vector2(0, 4);
                BackGround.sizeDelta = new Vector2(560, 446);

                MarkGroup.SetActive(false);

                RefreshNotice(msg);
                break;
            case ENoticeType.GameNotice:
                NoticeTitle.text = GText.Get(20410);
                // The game notice moves the panel 172 units right, widens the background to 892,
                // shows the mark group and picture, and sizes the list to the GData notice count.
                NoticeRect.anchoredPosition = new Vector2(172, 4);
                BackGround.sizeDelta = new Vector2(892, 446);

                MarkGroup.SetActive(true);
                TextureManager.Load(NOTICE_TEXTURE_NAME, TextureNotice);
                mScrollNotice.CommonExpand(Singleton<GData>.Inst.NoticeList.Count);

                RefreshNotice(msg);
                break;
        }
    }

    protected override void OnLoadComplete()
    {
        // The list is initialised only when it exists and is active at load time.
        if(null != mScrollNotice && mScrollNotice.isActiveAndEnabled)
        {
            mScrollNotice.Init();
        }
    }

    public override string ResName { get { return "UI058"; } }
    #endregion
}
