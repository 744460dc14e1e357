/*
 * Holds one centred message: its text, background images, a display timer, and show and move
 * flags; setting IsShow also activates or deactivates the message's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CenterMessageData
{
    private bool m_bShow;
    private bool m_bMoveStart;
    public float ShowTime;
    public RectTransform rTransform;
    public Text txtMessage;
    public Image[] imgMessageBG;

    public bool IsShow
    {
        get { return m_bShow; }
        set
        {
            m_bShow = value;
            if (rTransform != null)
                rTransform.gameObject.SetActive(m_bShow);
        }
    }

    public bool IsMoveStart
    {
        get { return m_bMoveStart; }
        set { m_bMoveStart = value; }
    }

    /// <summary>
    /// Resets the message to hidden with a zero timer; because it goes through IsShow, this also
    /// deactivates the widget.
    /// </summary>
    private void OnCenterMessageData()
    {
        IsShow = false;
        ShowTime = 0f;
    }
}
