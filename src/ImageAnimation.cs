/*
 * Plays a frame animation on the attached Image from a sprite list loaded by animation name
 * through UGUIManager. SetSpriteList fills the list, StartPlay starts it, and Update shows the
 * next frame every 1/FPS seconds. At the end of each pass the Image is disabled, and it stays
 * hidden for DelayTime when that is positive; with Loop off, playback stops there. ResetState
 * rewinds to the first frame and hides the Image.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour {
	private float mDelta;
	private float mRate;
	private float mDelayTime;
	private int mIndex;
	private int mFPS = 15;
	private bool mActive;
	private bool mDelay;
	private bool mLoop = true;
	private Image mImage;
	private string mAniamtionName = string.Empty;
	private List<Sprite> mSpriteList = new List<Sprite>();
	public int FPS { get { return mFPS; } set { mFPS = value; } }
	public bool Loop { get { return mLoop; } set { mLoop = value; } }
	public float DelayTime { get { return mDelayTime; } set { mDelayTime = value; } }
	public bool isPlaying { get { return mActive; } }

	void Awake() { 
		if (mImage == null) { 
			mImage = this.GetComponent<Image>();
		}
	}

	void Update () {
		// A single-sprite list never advances, and an FPS of zero or less pauses playback without
		// resetting it.
		if (mActive && mSpriteList.Count > 1 && mFPS > 0f) {
			mDelta += Time.deltaTime;
			mRate = 1f / mFPS;
			if (mDelay) {
				if (mDelta < mDelayTime) return; 
				mDelay = false;
				mDelta = 0f; 
				mImage.enabled = true; 
			}
			if (mRate < mDelta) {
				// Keeping the remainder holds the pace: at FPS 15 a frame lasts about 0.067 s, so
				// 0.1 s elapsed leaves about 0.033 s toward the next frame.
				mDelta = (mRate > 0f) ? mDelta - mRate : 0f;
				if (++mIndex >= mSpriteList.Count) {
					mIndex = 0;
					mActive = this.Loop;
					// With Loop off, mActive turns false here, so playback ends on frame 0 with
					// the Image disabled.
					mDelay = (mDelayTime > 0f);
					mImage.enabled = false;
				}
				if (mActive) {
					if (!mImage.isActiveAndEnabled && !mDelay) {
						mImage.enabled = true;
					}
					mImage.sprite = mSpriteList[mIndex];
				}
			}
		}
	}

	public void SetImageColor(Color imageColor) {
		mImage.color = imageColor;
	}

	public void SetSpriteList(string animationName) {
		if (this.mAniamtionName == animationName) {
			return;
		}
		this.mSpriteList.Clear();
		this.mAniamtionName = animationName;
		if (mImage != null) {
			string[] imageNameAy = MonoSingleton<UGUIManager>.Inst.GetSpriteNameAy(mAniamtionName);
			if (imageNameAy.Length == 0) {
				D.error("IamgeAnimation Not Found : " + mAniamtionName);
				return;
			}
			for (int i = 0, max = imageNameAy.Length; i < max; ++i){
				mSpriteList.Add(MonoSingleton<UGUIManager>.Inst.GetSprite(imageNameAy[i]));
			}
		}
	}

	public void ResetState() {
		mActive = false;
		mDelay = false;
		mIndex = 0;
		mRate = 0f;
		mDelta = 0f;
		mImage.enabled = false;
		if (mImage != null && mSpriteList.Count > 0) {
			mImage.sprite = mSpriteList[mIndex];
		}
	}

	public void StartPlay() {
		if (this.mSpriteList.Count == 0) {
			this.Hide();
			return;
		}
		this.mActive = true;
	}

	public void Hide() {
		this.gameObject.SetActive(false);
	}
	public void Display() {
		this.gameObject.SetActive(true);
	}
}
