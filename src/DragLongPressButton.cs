/*
 * A Button that also raises OnPress on pointer down and OnClick on click, each after the base
 * Button has handled the event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragLongPressButton : Button, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler {
	[SerializeField]
	public UnityEvent OnLongpress = new UnityEvent();
	[SerializeField]
	public UnityEvent OnLongUp = new UnityEvent();
	[SerializeField]
	public UnityEvent OnClick = new UnityEvent();
	[SerializeField]
	public UnityEvent OnPress = new UnityEvent();

	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);
		OnPress.Invoke();
	}
	public override void OnPointerUp (PointerEventData eventData) {
		base.OnPointerUp(eventData);
	}
	public override void OnPointerClick (PointerEventData eventData) {
		base.OnPointerClick(eventData);
		// Raised even when the base Button ignores the click, such as when it is not interactable.
		OnClick.Invoke ();
	}
	public override void OnPointerExit (PointerEventData eventData) {
		base.OnPointerExit(eventData);
	}
}
