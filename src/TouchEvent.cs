/// <summary>
/// Routes Unity Button clicks to stored delegates. The base class passes the button itself;
/// TouchEvent2 passes the button's GameObject and, for the tag-index form, the current TagIndex.
/// Each setter adds a listener lambda and then stores the callback, and the clear methods remove
/// the button's runtime listeners and null the delegates. Because listeners call through the
/// fields, a later setter replaces the callback for every button already wired to the same
/// instance.
/// </summary>
public delegate void OnClickEvent(UnityEngine.UI.Button aBtn);
public delegate void OnClickEvent2(UnityEngine.GameObject obj);
public delegate void OnClickEvent3(UnityEngine.GameObject obj, int tagIndex);

public class TouchEvent
{
    public OnClickEvent OnClick;
    public TouchEvent() { }
    /// <summary>
    /// Buttons that already have persistent, inspector-set listeners are left alone, and then
    /// neither a listener nor the callback is set.
    /// </summary>
    public void SetBtnEvent(UnityEngine.UI.Button aBtn,OnClickEvent clickEvent)
    {
        if (aBtn != null && aBtn != null && aBtn.onClick.GetPersistentEventCount() == 0)
        {
            aBtn.onClick.AddListener(() =>
            {
                Do_BtnEvent(aBtn);
            }); OnClick = clickEvent;
        }
    }

    /// <summary>
    /// RemoveAllListeners removes only runtime listeners; persistent ones stay.
    /// </summary>
    public void ClearAllEvent_Base(UnityEngine.UI.Button aBtn)
    {
        if (aBtn != null && aBtn.onClick != null)
        {
            aBtn.onClick.RemoveAllListeners();
        }
        OnClick = null;
    }

    void Do_BtnEvent(UnityEngine.UI.Button aBtn)
    {
        if (OnClick != null) OnClick(aBtn);
    }
}

public class TouchEvent2 : TouchEvent 
{
    public OnClickEvent2 OnObjClick;
    public OnClickEvent3 OnObjTagIndexClick;

    public delegate void OnClickEvent4(EditCharacterInfo info);
    public OnClickEvent4   OnEditCharacterClick;

    /// <summary>
    /// -1 means no tag index has been set; clearing restores it.
    /// </summary>
    int m_iTagIndex = -1;
    
    public TouchEvent2() { }

    public int TagIndex
    {
        get
        {
            return m_iTagIndex;
        }
        set
        {
            m_iTagIndex = value;
        }
    }

    /// <summary>
    /// Each call adds another listener, so wiring one button twice makes each click invoke the
    /// callback twice.
    /// </summary>
    public void SetOnClickEvent2(UnityEngine.UI.Button aBtn, OnClickEvent2 clickEvent)
    {
        if (aBtn != null && aBtn.onClick != null && clickEvent != null)
        {
            aBtn.onClick.AddListener(() =>
            {
                Do_ObjEvent(aBtn.gameObject);
            }); 
            OnObjClick = clickEvent;
        }
    }

    public void SetOnClickEvent3(UnityEngine.UI.Button aBtn, OnClickEvent3 clickEvent)
    {
        if (aBtn != null && aBtn.onClick != null && clickEvent != null)
        {
            aBtn.onClick.AddListener(() =>
            {
                Do_ObjEvent(aBtn.gameObject);
            }); 
            OnObjTagIndexClick = clickEvent;
        }
    }

    public void ClearAllEvent(UnityEngine.UI.Button aBtn)
    {
        if (aBtn != null && aBtn.onClick != null)
        {
            aBtn.onClick.RemoveAllListeners();
        }
        OnObjClick = null;
        OnObjTagIndexClick = null;
        OnEditCharacterClick = null;
        m_iTagIndex = -1;
    }

    /// <summary>
    /// When both callbacks are set, both run on one click, in this order.
    /// </summary>
    void Do_ObjEvent(UnityEngine.GameObject obj)
    {
        if (OnObjClick != null) OnObjClick(obj);
        if (OnObjTagIndexClick != null) OnObjTagIndexClick(obj, m_iTagIndex);
    }
}
