using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// OnPress fires on pointer down and OnRelease on pointer up, each after the base Button handling.
/// </summary>
public class OnPressButton : Button, IPointerDownHandler,IPointerUpHandler {
	[SerializeField]
	public UnityEvent OnRelease = new UnityEvent();
	[SerializeField]
	public UnityEvent OnPress = new UnityEvent();
	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);
		OnPress.Invoke();
	}
	public override void OnPointerUp (PointerEventData eventData) {
		base.OnPointerUp(eventData);
		OnRelease.Invoke ();
	}
}
