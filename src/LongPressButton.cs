/*
 * A Button that tells a long press from a click, using flags set by its pointer handlers and a
 * timer checked each frame. After 0.4 seconds held, Update raises OnLongpress once and marks the
 * press as spent, so the next pointer up raises OnLongUp and the click handler skips OnClick; a
 * shorter press raises OnClick instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LongPressButton : Button, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler {
	private bool mPointUp;
	private bool mPointDown;
	private bool mPointClick;
	private bool mPointExit;
	private DateTime mPressTime;
	[SerializeField]
	public UnityEvent OnLongpress = new UnityEvent();
	[SerializeField]
	public UnityEvent OnLongUp = new UnityEvent();
	[SerializeField]
	public UnityEvent OnClick = new UnityEvent();
	[SerializeField]
	public UnityEvent OnPress = new UnityEvent();

	void Update() {
		if (mPointDown == true) {
			// DateTime.Now is wall-clock time, so Time.timeScale does not affect the threshold.
			if ((DateTime.Now - mPressTime).TotalSeconds >= 0.4f && mPointUp == false) {
				OnLongpress.Invoke();
				mPointDown = false;
				mPointUp = true;
				mPointClick = false;
				mPointExit = true;
			}
		}
	}
	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);
		OnPress.Invoke();
		mPointUp = false;
		mPointClick = true;
		mPointDown = true;
		mPressTime = DateTime.Now;
	}
	public override void OnPointerUp (PointerEventData eventData) {
		base.OnPointerUp(eventData);
		// This check runs before the block below clears mPointDown, so a short press never reaches
		// OnLongUp.
		if (mPointDown == false && mPointUp == true) {
			OnLongUp.Invoke(); 
		}
		if (mPointUp == false) {
			mPointDown = false;
			mPointUp = true;
			mPointClick = (mPointClick == true) ? true : false;
		}
	}
	public override void OnPointerClick (PointerEventData eventData) {
		base.OnPointerClick(eventData);
		if (mPointClick == true && mPointDown == false) {
			OnClick.Invoke();
		}
	}
	public override void OnPointerExit (PointerEventData eventData) {
		base.OnPointerExit(eventData);
		if (mPointExit == true) {
			mPointDown = false;
			mPointUp = true;
			mPointExit = false;
			mPointClick = (mPointClick == true) ? true : false;
		}
	}
}
