/*
 * Raises OnDobleClick when a click is the second in a row, and OnClick for every other click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DoubleClick : MonoBehaviourEx, IPointerClickHandler {
	[SerializeField]
	public UnityEvent OnDobleClick = new UnityEvent();
	[SerializeField]
	public UnityEvent OnClick = new UnityEvent();
	public void OnPointerClick(PointerEventData eventData) {
		// A third quick click counts as a single click.
		if (eventData.clickCount == 2) {
			OnDobleClick.Invoke ();
		} else {
			OnClick.Invoke ();
		}
	}
}
