/*
 * Forwards drag start and drag end on this object to two optional delegates; while a delegate is
 * unset, that event is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollController : UIBehaviour, IBeginDragHandler, IEndDragHandler
{
	public delegate void ScrollEvent();

	public ScrollEvent EndDragEvent;
	public ScrollEvent BeginDragEvent;

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (BeginDragEvent != null)
		{
			BeginDragEvent();
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (EndDragEvent != null)
		{
			EndDragEvent();
		}
	}
}
