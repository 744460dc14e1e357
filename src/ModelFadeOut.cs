/*
 * Fades the material alpha of the first child SkinnedMeshRenderer in steps every
 * DEFAULT_COUNT_TIME seconds, tinting RGB with FadeOutColor. When it ends it hides the object,
 * restores the original color, runs EndFunc and destroys this component. That ending also comes
 * after DEFAULT_SAFEY_COUNT seconds even if alpha is still above zero.
 */
using System;
using UnityEngine;

public class ModelFadeOut : MonoBehaviour {
	private const float DEFAULT_COUNT_TIME = 0.02f;
	private const float DEFAULT_SAFEY_COUNT = 5f;
	
	private SkinnedMeshRenderer mSkinnedRender;

	private Color mOriColor;

	private bool mIsInit = false;

	private float mFadeRate = 0f;

	private float mSafeyCount = DEFAULT_SAFEY_COUNT;
	private float mSafetyCount = 0f;

	private float mCountTime = DEFAULT_COUNT_TIME;

	private float mFadeOutTime = 3f;

	public Action EndFunc;



	public Color FadeOutColor = new Color(255,255,255);

	public Color OriColor
	{
		get{return mOriColor;}
	}

	public float FadeOutTime
	{
		set
		{
			mFadeOutTime = value;
			// Unlike Awake, there is no ×5 factor here, so 3 s gives about 0.0067 alpha per step.
			mFadeRate = 1f / mFadeOutTime * DEFAULT_COUNT_TIME;
		}
	}

	private void Awake()
	{
		mSkinnedRender = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

		if( mSkinnedRender != null )
		{
			try
			{
				mOriColor = mSkinnedRender.material.color;
				// With the default 3 s, the rate is 1/3 × 0.02 × 5 ≈ 0.033 alpha per step, so full
				// opacity reaches zero in about 30 steps, roughly 0.6 s.
				mFadeRate = 1f / mFadeOutTime * DEFAULT_COUNT_TIME * DEFAULT_SAFEY_COUNT;
				mIsInit = true;
			}
			catch
			{
				D.log("material doesnt contains color");
			}
		}
	}

	private void EndTrigger()
	{
		gameObject.SetActive( false );
		mSkinnedRender.material.color = mOriColor;
		if( EndFunc != null) EndFunc();
		Destroy(this);

	}

	public void ResumeColor()
	{
		mSkinnedRender.material.color = mOriColor;
	}

	private void Update()
	{

		if( !mIsInit)
		{
			return;
		}

		if( mSafeyCount <= 0 )
		{
			EndTrigger();
			return;
		}
		else
		{
			mSafeyCount -= Time.deltaTime;
		}

		if( mCountTime <= 0 )
		{
			if( mSkinnedRender.material.color.a > 0 )
			{
				mSkinnedRender.material.color = new Color( this.FadeOutColor.r, this.FadeOutColor.g, this.FadeOutColor.b,mSkinnedRender.material.color.a - mFadeRate);
				mCountTime = DEFAULT_COUNT_TIME;
			}
			else
			{
				EndTrigger();
				return;
			}
		}
		else
		{
			mCountTime -= Time.deltaTime;
		}
	}
		
}
