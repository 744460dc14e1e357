/*
 * Drives four kinds of on-screen notices from one panel: a scrolling marquee, centre messages that
 * rise and fade in a set of slots, a timed dynamic message with an NPC icon and name, and a hero
 * banner that slides in, holds and slides out. SetMessageAndShow queues or fills the text for a
 * type, sets that type's play flag and opens the panel. FixedUpdate then advances each flagged
 * animation one fixed step at a time and clears the flag once its queue or display is finished.
 * OnLoadComplete resolves missing references by name, and Init hides every part before anything
 * plays.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class UI005_AllMessage : BaseUGUI
{
    #region Marquee
    /// <summary>
    /// Panel that clips the marquee; its width sets how far the text travels, and it is the object
    /// IsShowMarquee activates.
    /// </summary>
    public RectTransform m_rtMarquee  = null;
    public Text m_txtMarquee          = null;

    /// <summary>
    /// Whether a marquee line is currently scrolling; set it only through IsShowMarquee so the
    /// start position is recomputed.
    /// </summary>
    private bool m_bIsShowMarquee     = false;
    /// <summary>
    /// Keeps FixedUpdate servicing the marquee until both queues are empty and no line is
    /// scrolling.
    /// </summary>
    private bool m_bPlayMarquee       = false;

    /// <summary>
    /// Distance from the panel centre at which the text lies wholly outside the panel; text starts
    /// at plus this value and finishes below minus this value.
    /// </summary>
    private float m_fRunRange         = 0f;
    /// <summary>
    /// Pixels taken off the text's x on each FixedUpdate call before the speed change point; the
    /// run-out speed applies after it. OnShow replaces zero with 1 and 0.5.
    /// </summary>
    public float m_fMarqueeRunInSpeed = 0f;
    public float m_fMarqueeRunOutSpeed = 0f;

    /// <summary>
    /// Priority queue: FixedUpdate drains it completely before taking anything from m_MarqueeList.
    /// </summary>
    private List<string> m_MarqueePressingList = new List<string>();
    private List<string> m_MarqueeList         = new List<string>();

    /// <summary>
    /// X position where the marquee switches from run-in to run-out speed,
    /// m_fMarqueeChangeSpeedValue pixels past the start.
    /// </summary>
    private float m_fMarqueeChangeSpeedPos_X   = 0f;
    public float m_fMarqueeChangeSpeedValue    = 0f;

    public bool IsShowMarquee
    {
        get { return m_bIsShowMarquee; }
        set
        {
            m_bIsShowMarquee = value;

            if(null != m_txtMarquee)
            {
                if (m_bIsShowMarquee)
                {
                    // Example: a 600-wide panel and 400-wide text give 300 + 200 + 18 = 518, so
                    // the text starts at x = 518, right of the panel, and the line ends once x
                    // drops below -518. preferredWidth is read from the current text, so the text
                    // must be assigned before this is set true.
                    m_fRunRange = (m_rtMarquee.rect.width / 2f + m_txtMarquee.preferredWidth / 2f) + 18f;
                    Vector3 pos = m_txtMarquee.rectTransform.localPosition;
                    pos.x = m_fRunRange;
                    m_txtMarquee.rectTransform.localPosition = pos;
                    // With a change value of 100 and a range of 518, the speed switches at x =
                    // 418.
                    m_fMarqueeChangeSpeedPos_X = m_fRunRange - m_fMarqueeChangeSpeedValue;
                }
                // Needs m_rtMarquee whenever m_txtMarquee is set.
                m_rtMarquee.gameObject.SetActive(m_bIsShowMarquee);
            }
        }
    }
    #endregion

    #region CenterMessage
    /// <summary>
    /// Per-slot parts of the centre messages; OnLoadComplete indexes all three arrays by the length
    /// of m_txtCenterMessageAy, so the other two must be at least that long.
    /// </summary>
    public RectTransform[] m_rtCenterMessageAy  = null;
    public Text[] m_txtCenterMessageAy          = null;
    public Image[] m_imgCenterMessageBGAy       = null;

    /// <summary>
    /// Runtime state for each centre slot, pairing its transform, text and background images with a
    /// show timer and a move-started flag.
    /// </summary>
    public CenterMessageData[] m_ShowCenterMessageAy = null;
    private bool m_bPlayMessage = false;

    private List<string> m_CenterMessageList = new List<string>();

    /// <summary>
    /// Seconds a centre message must have been shown before its fade is issued, measured against
    /// the slot's ShowTime.
    /// </summary>
    public float m_fCenterMessageFadeAlphaSrartTime = 1f;

    public float m_fCenterMessageFadeAlphaValue = 0f;
    public float m_fCenterMessageFadeAlphaTime  = 0.5f;

    /// <summary>
    /// Delay before the upward tween starts; m_fCenterMessageUpTime is that tween's duration and
    /// m_fCenterMessageShowTime the total life after which the slot resets.
    /// </summary>
    public float m_fCenterMessageWiteMoveTime = 0.5f;
    public float m_fCenterMessageUpTime       = 0.5f;
    public float m_fCenterMessageShowTime     = 3f;

    /// <summary>
    /// Padding added to the text's preferred width when sizing each background image.
    /// </summary>
    public float m_fCenterMsgBGWidth = 20f;

    /// <summary>
    /// Local position each slot tweens to; slots are reset to the origin, so by default this is a
    /// rise of 32.
    /// </summary>
    public Vector3 m_verCenterMsgMovePos = new Vector3(0f, 32f, 0f);
    #endregion

    #region DynamicMessage
    public RectTransform m_rtDynamicMessage = null;
    public Image m_imgDynamicIcon           = null;
    public Text m_txtHeroName               = null;
    public Text m_txtDynamicMessage         = null;

    private bool m_bPlayDynamicMessage      = false;
    /// <summary>
    /// Seconds the current dynamic message has been visible, compared against
    /// m_fDynamicMessagePlayTime (3 when left at zero).
    /// </summary>
    private float m_fDynamicMessageShowTime = 0f;
    public float m_fDynamicMessagePlayTime  = 0f;

    /// <summary>
    /// Visibility is the panel's own active flag, so hiding the panel is what FixedUpdate treats as
    /// the end of the message.
    /// </summary>
    public bool IsShowDynamicMessage
    {
        get { return m_rtDynamicMessage.gameObject.activeSelf; }
        set { m_rtDynamicMessage.gameObject.SetActive(value); }
    }
    #endregion

    #region Hero
    public RectTransform m_rtHeroMessage = null;
    public GameObject m_objHeroIcon      = null;
    public Image m_imgHeroIcon           = null;
    public Text m_txtHeroInfo            = null;

    private bool m_bPlayHeroMessage      = false;
    /// <summary>
    /// Hero banner phase: 0 slides in, 1 holds, 2 slides out; m_fHeroMessagePlayTime restarts at 0
    /// for each phase.
    /// </summary>
    private int m_iHeroMessagePlayType   = 0;
    private float m_fHeroMessagePlayTime = 0f;
    public float m_fHeroMessageShowTime  = 0f;
    /// <summary>
    /// Duration of each slide; the slide distance is the banner's sizeDelta width.
    /// </summary>
    public float m_fHeroMessageMoveTime  = 1f;

    public bool IsShowHeroMessage
    {
        get { return m_rtHeroMessage.gameObject.activeSelf; }
        set { m_rtHeroMessage.gameObject.SetActive(value); }
    }
    #endregion

    /// <summary>
    /// Fills each reference left empty in the inspector by looking it up by name, builds the centre
    /// slot data from those references, then hides everything through Init.
    /// </summary>
    protected override void OnLoadComplete()
    {
        #region Marquee
        if (null == m_rtMarquee)
        {
            m_rtMarquee = ComponentUtil.GetComponent<RectTransform>("panMarquee");
        }
        if (null == m_txtMarquee)
        {
            m_txtMarquee = ComponentUtil.GetComponent<Text>("txtMarquee");
        }
        #endregion

        #region Center
        // Slot count comes from the text array, so two texts give two slots.
        if (null == m_ShowCenterMessageAy)
        {
            m_ShowCenterMessageAy = new CenterMessageData[m_txtCenterMessageAy.Length];
        }

        for (int i = 0, max = m_ShowCenterMessageAy.Length; i < max; ++i)
        {
            if (null == m_ShowCenterMessageAy[i])
            {
                m_ShowCenterMessageAy[i] = new CenterMessageData();
            }

            if (null == m_rtCenterMessageAy[i])
            {
                // Lookups use the slot index as a suffix, so slot 1 looks for rtMarquee_1.
                m_rtCenterMessageAy[i] = ComponentUtil.GetComponent<RectTransform>("rtMarquee_" + i);
            }
            m_ShowCenterMessageAy[i].rTransform = m_rtCenterMessageAy[i];

            if (null == m_txtCenterMessageAy[i])
            {
                m_txtCenterMessageAy[i] = ComponentUtil.GetComponent<Text>("textMarquee_" + i);
            }
            m_ShowCenterMessageAy[i].txtMessage = m_txtCenterMessageAy[i];

            if (null == m_imgCenterMessageBGAy[i])
            {
                m_imgCenterMessageBGAy[i] = ComponentUtil.GetComponent<Image>("imgtMarqueeBG_" + i);
            }
            // GetComponentsInChildren also returns the Image on the background object itself, so
            // every image in that background fades and resizes together.
            Image[] imgAy = m_imgCenterMessageBGAy[i].GetComponentsInChildren<Image>();
            // Built only once, so a later call keeps the first list of images.
            if (null == m_ShowCenterMessageAy[i].imgMessageBG)
            {
                m_ShowCenterMessageAy[i].imgMessageBG = new Image[imgAy.Length];
                for (int j = 0, max2 = m_ShowCenterMessageAy[i].imgMessageBG.Length; j < max2; ++j)
                {
                    m_ShowCenterMessageAy[i].imgMessageBG[j] = imgAy[j];
                }
            }
        }
        #endregion

        #region DynamicMessgae
        if(null == m_rtDynamicMessage)
        {
            m_rtDynamicMessage = ComponentUtil.GetComponent<RectTransform>("DynamicMessage");
        }
        if (null == m_imgDynamicIcon)
        {
            m_imgDynamicIcon = ComponentUtil.GetComponent<Image>("imgDynamicIcon");
        }
        if (null == m_txtHeroName)
        {
            m_txtHeroName = ComponentUtil.GetComponent<Text>("txtHeroName");
        }
        if (null == m_txtDynamicMessage)
        {
            m_txtDynamicMessage = ComponentUtil.GetComponent<Text>("txtDynamicMessage");
        }
        #endregion

        #region HeroMessage
        if (null == m_rtHeroMessage)
        {
            m_rtHeroMessage = ComponentUtil.GetComponent<RectTransform>("HeroMessage");
        }
        // The hero icon, image and text are searched for under the hero panel, so m_rtHeroMessage
        // must resolve first.
        GameObject targetObj = m_rtHeroMessage.gameObject;
        if (null == m_objHeroIcon)
        {
            m_objHeroIcon = ComponentUtil.GetComponentInChild<Image>(targetObj, "HeroIcon").gameObject;
        }
        if (null == m_imgHeroIcon)
        {
            m_imgHeroIcon = ComponentUtil.GetComponentInChild<Image>(targetObj, "imgHeroIcon");
        }
        if (null == m_txtHeroInfo)
        {
            m_txtHeroInfo = ComponentUtil.GetComponentInChild<Text>(targetObj, "txtHeroInfo");
        }
        #endregion
        Init();
    }

    /// <summary>
    /// Zero inspector values are replaced with defaults each time the panel is shown, before
    /// FixedUpdate uses them as speeds or durations.
    /// </summary>
    protected override void OnShow(bool show)
    {
        if(show)
        {
            if(0 == m_fMarqueeRunInSpeed)
            {
                m_fMarqueeRunInSpeed = 1.0f;
            }
            if(0 == m_fMarqueeRunOutSpeed)
            {
                m_fMarqueeRunOutSpeed = 0.5f;
            }
            if(0 == m_fDynamicMessagePlayTime)
            {
                m_fDynamicMessagePlayTime = 3.0f;
            }
            if (0 == m_fHeroMessageShowTime)
            {
                m_fHeroMessageShowTime = 2.0f;
            }
        }
    }
    #region Override
    public override string ResName
    {
        get { return "UI005"; }
    }
    #endregion

    void Start()
    {
        // When the slot array is still unset here, allocating it first means the allocation inside
        // OnLoadComplete is skipped and only the lookups and Init run.
        if (null == m_ShowCenterMessageAy)
        {
            m_ShowCenterMessageAy = new CenterMessageData[m_txtCenterMessageAy.Length];
            OnLoadComplete();
        }
    }

    /// <summary>
    /// Hides every part; the marquee goes through its property so its show flag is reset too, and
    /// each centre slot is cleared through its IsShow flag.
    /// </summary>
    void Init()
    {
        if (m_rtMarquee)
        {
            IsShowMarquee = false;
        }

        for (int i = 0, max = m_ShowCenterMessageAy.Length; i < max; ++i)
        {
            m_ShowCenterMessageAy[i].IsShow = false;
        }

        if(null != m_rtDynamicMessage)
        {
            IsShowDynamicMessage = false;   
        }

        if (null != m_rtHeroMessage)
        {
            IsShowHeroMessage = false;
        }
    }
    
    void FixedUpdate()
    {
        #region  Marquee
        // One marquee line scrolls at a time; after it leaves the panel, the next FixedUpdate call
        // loads the next queued line.
        if (m_bPlayMarquee)
        {
            if (IsShowMarquee)          // 跑马灯正在播报
            {
                Vector3 pos = m_txtMarquee.rectTransform.localPosition;
                if (pos.x < -m_fRunRange)   // 信息播报结束
                {
                    IsShowMarquee = false;
                }
                else                        // 正在播报
                {
                    // 跑马灯速度变更提醒
                    if (pos.x > m_fMarqueeChangeSpeedPos_X)
                    {
                        // Movement is a fixed amount per call, not scaled by time, so the scroll
                        // speed follows the fixed timestep.
                        pos.x -= m_fMarqueeRunInSpeed;
                    }
                    else
                    {
                        pos.x -= m_fMarqueeRunOutSpeed;
                    }
                    m_txtMarquee.rectTransform.localPosition = pos;
                }
            }
            else                        // 播报等待中
            {

                // Text is assigned before IsShowMarquee so the setter measures the new line.
                if (m_MarqueePressingList.Count > 0)
                {
                    string strText = m_MarqueePressingList[0];
                    m_txtMarquee.text = strText;
                    IsShowMarquee = true;
                    m_MarqueePressingList.RemoveAt(0);
                }
                else if (m_MarqueeList.Count > 0)
                {
                    string strText = m_MarqueeList[0];
                    m_txtMarquee.text = strText;
                    IsShowMarquee = true;
                    m_MarqueeList.RemoveAt(0);
                }
                else
                {
                    // Nothing left to show: the marquee stops being serviced until
                    // SetMessageAndShow queues another line.
                    m_bPlayMarquee = false;
                }
            }
        }
        #endregion
        #region CenterMessage
        // Each showing slot ages through its ShowTime, and each free slot may take the head of the
        // queue.
        if (m_bPlayMessage)
        {
            RectTransform rTransform;
            for (int i = 0, max = m_ShowCenterMessageAy.Length; i < max; ++i)
            {
                if (m_ShowCenterMessageAy[i].IsShow)
                {
                    if (m_ShowCenterMessageAy[i].ShowTime < m_fCenterMessageShowTime)
                    {
                        // The upward tween is started once, on the first step after the wait time;
                        // IsMoveStart prevents a second tween.
                        if(!m_ShowCenterMessageAy[i].IsMoveStart && m_ShowCenterMessageAy[i].ShowTime > m_fCenterMessageWiteMoveTime)
                        {
                            rTransform = m_ShowCenterMessageAy[i].rTransform;
                            DOTween.To(() => rTransform.localPosition,
                                       (value) => { rTransform.localPosition = value; },
                                       m_verCenterMsgMovePos, m_fCenterMessageUpTime)
                                        .SetEase(Ease.Linear);

                            m_ShowCenterMessageAy[i].IsMoveStart = true;
                        }
                        else
                        {
                            // After the fade start time, the fade is reissued on every step until
                            // the slot resets; CrossFadeAlpha's last argument makes it ignore time
                            // scale.
                            if (m_ShowCenterMessageAy[i].ShowTime > m_fCenterMessageFadeAlphaSrartTime)
                            {
                                for (int j = 0, max2 = m_ShowCenterMessageAy[i].imgMessageBG.Length; j < max2; ++j)
                                {
                                    m_ShowCenterMessageAy[i].imgMessageBG[j].CrossFadeAlpha(m_fCenterMessageFadeAlphaValue,
                                                                                            m_fCenterMessageFadeAlphaTime,
                                                                                            true);
                                }
                                m_ShowCenterMessageAy[i].txtMessage.CrossFadeAlpha(m_fCenterMessageFadeAlphaValue,
                                                                                   m_fCenterMessageFadeAlphaTime,
                                                                                   true);
                            }
                        }
                        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so
                        // ShowTime counts seconds.
                        m_ShowCenterMessageAy[i].ShowTime += Time.deltaTime;
                    }
                    else
                    {
                        // Past m_fCenterMessageShowTime, 3 s by default, the slot is recycled.
                        m_ShowCenterMessageAy[i].ShowTime = 0f;
                        m_ShowCenterMessageAy[i].IsMoveStart = false;
                        // Putting the slot back to its origin and clearing the text gets it ready
                        // for the next message. Alpha is restored to full here.
                        m_ShowCenterMessageAy[i].rTransform.localPosition = Vector3.zero;
                        m_ShowCenterMessageAy[i].txtMessage.text = string.Empty;
                        for (int j = 0, max2 = m_ShowCenterMessageAy[i].imgMessageBG.Length; j < max2; ++j)
                        {
                            // A zero duration applies full alpha at once.
                            m_ShowCenterMessageAy[i].imgMessageBG[j].CrossFadeAlpha(1f, 0f, true);
                        }
                        m_ShowCenterMessageAy[i].txtMessage.CrossFadeAlpha(1f, 0f, true);
                        m_ShowCenterMessageAy[i].IsShow = false;
                    }
                }
                else
                {
                    if(m_CenterMessageList.Count > 0)
                    {
                        bool isOk = true;
                        CenterMessageData checkTarget;
                        // Each free slot checks a partner: slot 0 checks slot 1, and every other
                        // slot checks slot 0, so at least two slots are required.
                        if (i == 0)
                        {
                            checkTarget = m_ShowCenterMessageAy[1];
                        }
                        else
                        {
                            checkTarget = m_ShowCenterMessageAy[0];
                        }
                        if(checkTarget.rTransform.gameObject.activeSelf)
                        {
                            // With a 3 s show time the partner must have been up 2.25 s: a partner
                            // at 1.5 s holds the next message back, and one at 2.5 s lets it in.
                            if(checkTarget.ShowTime < (m_fCenterMessageShowTime - 0.75f))
                            {
                                isOk = false;
                            }
                        }
                        if(isOk)
                        {
                            m_ShowCenterMessageAy[i].txtMessage.text = m_CenterMessageList[0];
                            // Example: text with a preferred width of 180 and padding of 20 gives
                            // backgrounds 200 wide.
                            float width = m_ShowCenterMessageAy[i].txtMessage.preferredWidth + m_fCenterMsgBGWidth;
                            for (int j = 0, max2 = m_ShowCenterMessageAy[i].imgMessageBG.Length; j < max2; ++j)
                            {
                                Vector2 sizeDelta = m_ShowCenterMessageAy[i].imgMessageBG[j].rectTransform.sizeDelta;
                                sizeDelta.x = width;
                                m_ShowCenterMessageAy[i].imgMessageBG[j].rectTransform.sizeDelta = sizeDelta;
                            }
                            m_ShowCenterMessageAy[i].IsShow = true;
                            m_CenterMessageList.RemoveAt(0);
                        }
                    }
                }
            }
            // Playback stops only when the queue is empty and slots 0 and 1 are both free; further
            // slots are not checked.
            if(0 == m_CenterMessageList.Count)
            {
                if(!m_ShowCenterMessageAy[0].IsShow && !m_ShowCenterMessageAy[1].IsShow)
                {
                    m_bPlayMessage = false;
                }
            }
        }
        #endregion
        #region DynamicMessage
        // The dynamic message is a timed display; once it is hidden, the next step clears its text
        // and timer and stops servicing it.
        if(m_bPlayDynamicMessage)
        {
            if(IsShowDynamicMessage)
            {
                if (m_fDynamicMessageShowTime < m_fDynamicMessagePlayTime)
                {
                    m_fDynamicMessageShowTime += Time.deltaTime;
                }
                else
                {
                    IsShowDynamicMessage = false;
                }
            }
            else
            {
                m_fDynamicMessageShowTime = 0f;
                m_txtDynamicMessage.text = string.Empty;
                m_bPlayDynamicMessage = false;
            }
        }
        #endregion
        #region HeroMessage
        if (m_bPlayHeroMessage)
        {
            if(IsShowHeroMessage)
            {
                // Example with a move time of 1 and width 300: at t = 0 the banner sits at x =
                // -300 and at t = 0.5 at -150. Once t reaches 1, moveX stays 0, so the banner
                // rests at its origin and the hold phase begins.
                if(0 == m_iHeroMessagePlayType)
                {
                    float moveX = 0f;
                    if(m_fHeroMessagePlayTime < m_fHeroMessageMoveTime)
                    {
                        float sizeX = m_rtHeroMessage.sizeDelta.x;
                        moveX = -((m_fHeroMessageMoveTime - m_fHeroMessagePlayTime) / m_fHeroMessageMoveTime) * sizeX;
                        m_fHeroMessagePlayTime += Time.deltaTime;
                    }
                    else
                    {
                        m_fHeroMessagePlayTime = 0f;
                        m_iHeroMessagePlayType = 1;
                    }
                    TransformUtil.SetLocalPositionX(m_rtHeroMessage, moveX);
                }
                else if(1 == m_iHeroMessagePlayType)
                {
                    if(m_fHeroMessagePlayTime < m_fHeroMessageShowTime)
                    {
                        m_fHeroMessagePlayTime += Time.deltaTime;
                    }
                    else
                    {
                        m_fHeroMessagePlayTime = 0f;
                        m_iHeroMessagePlayType = 2;
                    }
                }

                // A plain if rather than else-if, so the slide-out starts in the same step the
                // hold ends, with t = 0 placing x at 0.
                if(2 == m_iHeroMessagePlayType)
                {
                    float moveX = m_rtHeroMessage.sizeDelta.x;
                    if (m_fHeroMessagePlayTime < m_fHeroMessageMoveTime)
                    {
                        float sizeX = moveX;
                        // Slides from 0 to plus the width; t = 0.5 of 1 gives 150 for a 300-wide
                        // banner.
                        moveX = m_fHeroMessagePlayTime / m_fHeroMessageMoveTime * sizeX;
                        m_fHeroMessagePlayTime += Time.deltaTime;
                    }
                    else
                    {
                        // The phase returns to 0 while moveX stays at the full width, so the
                        // banner is left one width to the right while hidden.
                        m_iHeroMessagePlayType = 0;
                        IsShowHeroMessage = false;
                    }
                    TransformUtil.SetLocalPositionX(m_rtHeroMessage, moveX);
                }
            }
            else
            {
                m_fHeroMessagePlayTime = 0f;
                m_txtHeroInfo.text = string.Empty;
                m_bPlayHeroMessage = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Only the last queued entry is compared: queuing A, B, A keeps all three, A, A keeps one, and
    /// text already on screen is not compared.
    /// </summary>
    private void AddCenterMessage(string message)
    {
        // 重复信息检查
        if(m_CenterMessageList.Count > 0 && message== m_CenterMessageList[m_CenterMessageList.Count - 1])
        {
            return;
        }
        m_CenterMessageList.Add(message);
        m_bPlayMessage = true;
    }

    /// <summary>
    /// Fills the widget for one message type and sets its play flag so FixedUpdate animates it;
    /// IsPressing matters only for the marquee.
    /// </summary>
    public void SetMessageAndShow(EMessageType mType, string strText, ushort usHeroID, bool IsPressing)
    {
        switch (mType)
        {
            case EMessageType.Marquee:
                // Empty text is ignored for marquee and centre messages, while dynamic and hero
                // messages accept it.
                if (strText.Length > 0)
                {
                    if (IsPressing)
                    {
                        m_MarqueePressingList.Add(strText);
                    }
                    else
                    {
                        m_MarqueeList.Add(strText);
                    }
                    m_bPlayMarquee = true;
                }
                break;
            case EMessageType.Central:
                {
                    if (strText.Length > 0)
                    {
                        AddCenterMessage(strText);
                    }
                }
                break;
            case EMessageType.Dynamic:
                {
                    sNpcBasic npcData = Singleton<GData>.Inst.GetNpcBasicData(usHeroID);
                    // An NpcID of 0 means no NPC was found; icon and name then keep whatever the
                    // previous message set.
                    if(npcData.NpcID > 0)
                    {
                        sSimpleAppearanceData data = Singleton<GData>.Inst.GetSimpleAppearanceData(npcData.ModelAppear);
                        if (data.ID > 0)
                        {
                            // Head icon 37 gives the sprite key H_0037; values with four or more
                            // digits are used unpadded.
                            string iconKey = string.Format("H_{0}", data.HeadIcon.ToString().PadLeft(4, '0'));
                            m_imgDynamicIcon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(iconKey);
                        }
                        m_txtHeroName.text = GText.Get(npcData.NpcNameNo);
                    }

                    m_txtDynamicMessage.text = strText;
                    // Restarting the timer gives a message that arrives during a display the full
                    // play time.
                    m_fDynamicMessageShowTime = 0f;
                    IsShowDynamicMessage = true;
                    m_bPlayDynamicMessage = true;
                }
                break;
            case EMessageType.Hero:
                {
                    sNpcBasic npcData = Singleton<GData>.Inst.GetNpcBasicData(usHeroID);
                    if (npcData.NpcID > 0)
                    {
                        sSimpleAppearanceData data = Singleton<GData>.Inst.GetSimpleAppearanceData(npcData.ModelAppear);
                        if (data.ID > 0)
                        {
                            string iconKey = string.Format("H_{0}", data.HeadIcon.ToString().PadLeft(4, '0'));
                            m_imgHeroIcon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(iconKey);
                        }
                    }
                    // The icon object is shown for any nonzero hero ID.
                    m_objHeroIcon.gameObject.SetActive(usHeroID > 0);
                    m_txtHeroInfo.text = strText;
                    // Phase and timer are not reset here, so a message arriving mid-animation
                    // continues the current phase with the new text.
                    IsShowHeroMessage = true;
                    m_bPlayHeroMessage = true;
                }
                break;
        }

        // Opened for every message type, including when empty text was ignored above.
        MonoSingleton<UGUIManager>.Inst.OpenUI((int)EUINum.AllMessage);
    }
}
