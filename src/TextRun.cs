using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Reveals UseText one step every UseDeltaTime seconds, jumping over colour tags so a partial
/// string never shows a broken tag.
/// </summary>
public class TextRun : MonoBehaviourEx {

	public Text UseText;
	private bool mIsRunning = false;
	public bool IsRunning
	{
		get { return mIsRunning;}
	}

	private int mStrLength = 0;
	public float UseDeltaTime = 0.1f;
	private float mCountTime = 0;
	private bool mColorStart = false;

	/// <summary>
	/// Length of "&lt;color=#RRGGBBAA&gt;", which assumes an eight digit colour; other lengths will
	/// cut the tag.
	/// </summary>
	const int ColorStartStrNum = 17;
	const int ColorEndStrNum = 8;
	const string ColorStartStr = "<color=#";
	const string ColorEndStr = "</color>";
	private string mBaseString = string.Empty;
	/// <summary>
	/// Alternating start and end positions, each stored one past the tag's first character.
	/// </summary>
	List<int> mColorString = new List<int>();

	public void SetString(string str)
	{
		mColorString.Clear ();
		
		if (UseText)
			UseText.text = string.Empty;
		if (string.IsNullOrEmpty(str))
		{
			mIsRunning = false;
			mBaseString = string.Empty;
			return;
		}
		else
		{
			mIsRunning = true;
			mColorStart = false;
			mBaseString = str;
			mCountTime = UseDeltaTime;
			mStrLength = str.Length;
			GetColorStr ();
		}
	}

	/// <summary>
	/// Shows the whole string at once and stops on the next step.
	/// </summary>
	public void RuningEnd()
	{
		mStrLength = 0;
		mColorStart = false;
		mColorString.Clear ();
		NextString (); 
	}

	void GetColorStr()
	{
		var indexColorStr = -1;
		// Each pass resumes one past the last closing tag found.
		for(int i = 0; i < mBaseString.Length; i = indexColorStr, i++)
		{
			indexColorStr = mBaseString.IndexOf(ColorStartStr, i);
			if (indexColorStr == -1)
				break;
			mColorString.Add(indexColorStr + 1);
			indexColorStr = mBaseString.IndexOf(ColorEndStr, i);
			if (indexColorStr == -1)
			{
				// An unmatched opening tag drops all tag handling for this string.
				mColorString.Clear();
				break;
			}
			mColorString.Add(indexColorStr + 1);
		}
	}

	void NextString()
	{
		mCountTime = UseDeltaTime;
		if(UseText)
			UseText.text = GetString ();
		if (mStrLength <= 0)
			mIsRunning = false;
		// Decrements after the check, so the last call shows the full string once more before
		// stopping.
		mStrLength--;
	}

	string GetString()
	{
		var str = string.Empty;
		if (mColorString.Count != 0) {
			// Number of characters currently revealed.
			var idx = mBaseString.Length - mStrLength;
			if (mColorString [0] == idx) {
				if (!mColorStart) {
					idx	+= ColorStartStrNum;
					mStrLength -= ColorStartStrNum;
					mColorStart = true;
				} else {
					idx	+= ColorEndStrNum;
					mStrLength -= ColorEndStrNum;
					mColorStart = false;
				}
				mColorString.RemoveAt (0);
				// While inside a colour run a closing tag is appended so the partial text stays
				// well formed.
				str = mBaseString.Substring (0, idx) + (mColorStart ? ColorEndStr : string.Empty);
			}
		} 
		if (str.Length == 0) {
			if (mColorStart) {
				str = mBaseString.Substring (0, mBaseString.Length - mStrLength) + ColorEndStr;
			} else {
				str = mBaseString.Substring (0, mBaseString.Length - mStrLength);
			}
		}
		return str;
	}

	void Update()
	{
		if (!mIsRunning)
			return;
		if (!UseText)
			return ;
		if (mCountTime <= 0)
		{
			NextString();
		}
		else
			mCountTime -= Time.deltaTime;
	}
}
