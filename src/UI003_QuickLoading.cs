/*
 * Switches a quick-loading overlay between two modes, chosen by the single integer passed to
 * OnShow: a dimmed background with an animated object, or an almost invisible background with the
 * animation hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI003_QuickLoading : BaseUGUI
{
    public Image m_imgLoading_BG;
    public GameObject m_Dynamic_OBJ;

    public override string ResName { get { return "UI003"; } }

    /// <summary>
    /// Kind 0 dims the screen with black at alpha 42 of 255 and shows the animation; kind 1 drops
    /// alpha to 1 and hides it, but only when LoadingSys has no MaskLock; other kinds change
    /// nothing.
    /// </summary>
    private void SetUI(int kind)
    {
        switch (kind)
        {
            case 0:
                m_imgLoading_BG.color = new Color32(0, 0, 0, 42);
                m_Dynamic_OBJ.SetActive(true);
                break;

            case 1:
                if (!Singleton<LoadingSys>.Inst.MaskLock)
                {
                    m_imgLoading_BG.color = new Color32(0, 0, 0, 1);
                    m_Dynamic_OBJ.SetActive(false);
                }
                break;
        }
    }

    protected override void OnLoadComplete()
    {
        // Falls back to a lookup by object name when the inspector reference is unset.
        if (m_imgLoading_BG == null) m_imgLoading_BG = ComponentUtil.GetComponent<UnityEngine.UI.Image>("imgReading_BG");
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            SetUI(0);
        }
    }

    protected override void OnShow(params int[] pageAy)
    {
        // Exactly one value selects a mode; any other count, including none, closes this UI
        // instead.
        if (pageAy.Length == 1)
        {
            SetUI(pageAy[0]);
        }
        else
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(UINum, true);
        }
    }
}
