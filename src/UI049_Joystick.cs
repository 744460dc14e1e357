/*
 * Turns pointer drags on the Base area into a joystick direction for JoystickSys. A drag moves the
 * background and knob to the touch point, and each OnDrag places the knob at the clamped offset
 * mCurDir. Update sends any nonzero mCurDir to JoystickSys every frame. The info widgets are
 * redrawn from JoystickSys.ShowData whenever its dirty flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 搖桿
/// </summary>
public class UI049_Joystick : BaseUGUI, IBeginDragHandler, IDragHandler, IPointerClickHandler, IPointerUpHandler
{
    public bool isActive;
    public bool isSwitch;

    #region UI WIDGETS

    public GameObject Base;
    public Image mJoystickBG;
    public RectTransform mJoystick;
    public Image InfoBG;
    public Text InfoContent;
    public Button InfoBtnOnContent;
    public Button InfoBtn;
    public GameObject InfoBtnBG;
    #endregion

    #region Member variable

    // 剛點下去的時候，觸碰點的位置
    private Vector2 mDragStartPosition = Vector2.zero;

    // 拖曳出去的偏移量
    private Vector3 mPositondiffer;

    private Vector2 mCurPos;

    /// <summary>
    /// Knob offset from the drag start, capped at GConst.DragMagnitude; with a cap of 100, a raw
    /// offset of (300, 400) becomes (60, 80).
    /// </summary>
    private Vector2 mCurDir;

    #endregion

    #region Interface method impl.
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only drags that began on Base count; presses that started on other widgets are ignored.
        if (eventData.pointerPressRaycast.gameObject != Base)
            return;
        mDragStartPosition = new Vector2((Input.mousePosition.x - Singleton<GData>.Inst.GameWidthOffset) * Singleton<GData>.Inst.GameWidthScale, (Input.mousePosition.y - Singleton<GData>.Inst.GameHeightOffset) * Singleton<GData>.Inst.GameWidthScale);

        mJoystickBG.rectTransform.localPosition = (Vector2)mDragStartPosition;
        mJoystick.localPosition = (Vector2)mDragStartPosition;

        // Stores the gap between the scaled pointer and the knob, and OnDrag subtracts it so the
        // knob does not jump on the first move.
        mPositondiffer = Input.mousePosition * Singleton<GData>.Inst.GameWidthScale - mJoystick.localPosition;

        EventSystem.current.SetSelectedGameObject(gameObject);
        Singleton<JoystickSys>.Inst.BeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerPressRaycast.gameObject != Base)
            return;
        mCurPos = Input.mousePosition * Singleton<GData>.Inst.GameWidthScale - mPositondiffer;
        mCurDir = Vector2.ClampMagnitude(mCurPos - mDragStartPosition, GConst.DragMagnitude);

        mJoystick.transform.localPosition = (Vector2)(mDragStartPosition + mCurDir);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that ends a drag is ignored while JoystickSys reports a drag in progress.
        if (Singleton<JoystickSys>.Inst.StartDrag == true)
        {
            return;
        }

        if (eventData.pointerPressRaycast.gameObject == Base)
        {
            Singleton<JoystickSys>.Inst.OnPointerClick(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (EventSystem.current.currentSelectedGameObject == gameObject)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
        StopDrag();
    }

    private void StopDrag()
    {
        // Snaps the knob back onto the background's position.
        mJoystick.transform.localPosition = mJoystickBG.transform.localPosition;
        Singleton<JoystickSys>.Inst.StopDrag();
    }

    #endregion

    #region Overrides of BaseUI

    /// <summary>
    /// On show, resets the drag origin to the background's position and reloads; on hide, clears
    /// the selection and stops any drag.
    /// </summary>
    protected override void OnShow(bool show)
    {
        if (show)
        {
            mDragStartPosition = mJoystickBG.transform.localPosition;
            Singleton<JoystickSys>.Inst.UIReload();
            Refresh();
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(null);
            StopDrag();
        }
    }

    public override string ResName
    {
        get
        {
            return "UI049";
        }
    }

    #endregion

    #region Overrides of BaseUGUI
    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        InfoBtn.onClick.AddListener(() => { OnInfoBtnClick(); });
        InfoBtnOnContent.onClick.AddListener(() => { OnInfoBtnClick(); });
        Singleton<JoystickSys>.Inst.UIReload();
        Refresh();
    }

    public void OnInfoBtnClick()
    {
        Singleton<JoystickSys>.Inst.InfoClick();
    }


    public void Refresh()
    {
        sJoystickShowData showData = Singleton<JoystickSys>.Inst.ShowData;
        mJoystickBG.gameObject.SetActive(showData.isJoystickBGVisible);
        mJoystick.gameObject.SetActive(showData.isJoystickVisible);

        InfoBtn.gameObject.SetActive(showData.isInviteBtnVisible);
        InfoBG.gameObject.SetActive(showData.isInfoBGVisible);
        InfoContent.gameObject.SetActive(showData.isInfoContentVisible);

        InfoContent.color = showData.infoColor;
        InfoContent.text = showData.infoContent;
        // The button sprite is fetched only when the data marks it as changed, and the flag is
        // cleared here.
        if (showData.isInfoSpriteDirty)
        {
            showData.isInfoSpriteDirty = false;
            InfoBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(showData.infoSpriteName);
        }

    }

    #endregion

    #region Update

    public void Update()
    {
        // Polls JoystickSys each frame, redrawing once for each dirty flag and then resetting it.
        if (Singleton<JoystickSys>.Inst.isDirty)
        {
            Refresh();
            Singleton<JoystickSys>.Inst.ResetDirtyFlag();
        }

        if (mCurDir != Vector2.zero)
        {
            Singleton<JoystickSys>.Inst.Drag(mCurDir);
        }
    }

    #endregion
}
