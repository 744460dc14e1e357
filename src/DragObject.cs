/*
 * Passes UI drag events to three inspector-assigned UnityEvents while Draggable is set, and moves
 * the object to the pointer on drag start and every drag step. Dragging stays true from begin to
 * end.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DragObject : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
  public DragCallBack OnStartDrag;
  public DragCallBack OnDragging;
  public DragCallBack OnDragFinish;

  public bool Draggable = false;

  private bool Dragging = false;

  public bool isDrag
  {
    get { return Dragging; }
  }

  public void OnBeginDrag(PointerEventData eventData)
  {
    if (!Draggable)
      return;

    Dragging = true;

    OnStartDrag.Invoke(eventData);

    // An oversized index moves the object to the last sibling, so UGUI draws it above its
    // siblings.
    transform.SetSiblingIndex(int.MaxValue);

    //드래그할때 마우스 위치로
    this.SetDraggedPosition(eventData);
  }
  
  public void OnDrag(PointerEventData eventData)
  {
    if (!Draggable)
      return;

    OnDragging.Invoke(eventData);

    SetDraggedPosition(eventData);
  }


  public void OnEndDrag(PointerEventData eventData)
  {
    if (!Draggable)
      return;

    Dragging = false;

    OnDragFinish.Invoke(eventData);
  }

  private void SetDraggedPosition(PointerEventData data)
  {
    var rt = data.position;

    // The screen-space pointer position in pixels is written directly as local position; z becomes
    // 0.
    transform.localPosition = rt;
  }

}

[System.Serializable]
public class DragCallBack : UnityEvent<PointerEventData>
{ }
