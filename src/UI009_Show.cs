/*
 * Plays two kinds of popups queued in ShowSys: text messages that rise while scaling in and out,
 * and a value-change panel that spins random digits before settling on the new value beside an up
 * or down arrow. Each Update counts down a delay per kind. When the delay reaches zero and items
 * are waiting, the next item is taken and placed in a free slot from a fixed pool of ShowMax
 * objects built at load. A DOTween sequence drives each popup. Killing it clears the slot, removes
 * the item from ShowSys and asks ShowSys whether the UI can close.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI009_Show : BaseUGUI
{
	/// <summary>
	/// Queued item: Str and LifeTime (seconds) feed the text popup, OldValue and NewValue the value
	/// popup, and Start is the local start position.
	/// </summary>
	public class sShowInfo
	{
		public uint OldValue;
		public uint NewValue;
		public string Str;
		public Vector3 Start;
		public float LifeTime;
		public Color UseColor;
	}

	/// <summary>
	/// One pooled popup slot; IsUse marks it taken, and IsStop keeps RunNumber from overwriting the
	/// text.
	/// </summary>
	public class sShowUnit
	{
		public bool      IsUse = false;
		public bool      IsStop = false;
		public int       ValueW = 0;
		public uint      OldValue = 0;
		public uint      NewValue = 0;
		public GameObject  Obj = null;
		public RectTransform BGObj = null;
		public RectTransform TextObj = null;
		public Text      Text = null;
		public Image     Dir = null;
		public Color     Color;
		public Sequence  UseSequence = null;

		public void SetNumber(int valuew, uint oldvalue, uint newvalue)
		{
			ValueW = valuew;
			OldValue = oldvalue;
			NewValue = newvalue;
		}

		/// <summary>
		/// Shows a random number with exactly ValueW digits: for ValueW 3, v becomes 1000 and
		/// Range(100, 1000) gives 100 to 999.
		/// </summary>
		public void RunNumber()
		{
			if (IsStop)
			{
				return;
			}

			int v = 1;
			for (int i = 0, max = ValueW; i < max; i++)
			{
				v *= 10;
			}
			v = UnityEngine.Random.Range(v / 10, v);
			Text.text = v.ToString();
		}

		public void StopRunNumber()
		{
			IsStop = true;
			// Pads the final value with leading zeros to ValueW digits; with ValueW 4, 87 shows as
			// "0087".
			Text.text = NewValue.ToString(string.Format("D{0}", ValueW));
		}

		/// <summary>
		/// Used both to prepare slots at load and to free them; leaving IsStop true keeps RunNumber
		/// idle until a value sequence clears it.
		/// </summary>
		public void Clear()
		{
			IsUse = false;
			IsStop = true;
			Obj.SetActive(false);
			if (UseSequence != null)
			{
				UseSequence.Complete();
			}
		}
	}

	public int           ShowMax = 5;
	public float         ShowUnitDelay = 0.6f;
	public float         ShowPowerDelay = 1.2f;
	public GameObject    UnitObj;
	public GameObject    PowerObj;
	private float        mUnitDelayTime = 0;
	private float        mPowerDelayTime = 0;
	private sShowUnit[] mUnitObjAy;
	private sShowUnit[] mPowerObjAy;

	void ShowUnit()
	{
		var temp = Singleton<ShowSys>.Inst.GetUnitShow();

		if (temp == null)
			return;

		var obj = GetUnitObj();
		if (obj == null)
			return;
		// When every slot is busy, the item already taken from ShowSys is not shown.
		if (obj.IsUse)
			return;
		obj.IsUse = true;
		obj.Obj.SetActive(true);
		obj.Obj.transform.SetSiblingIndex(10);
		// Starts at zero scale so the OutBack scale-in grows from nothing.
		obj.Obj.transform.localScale = Vector3.zero;
		obj.Obj.transform.localPosition = temp.Start;
		//Play sound
		MonoSingleton<MultimediaSys>.Inst.PlayAudio(1009);
		obj.Text.text = temp.Str;
		obj.Text.color = temp.UseColor;

		// With LifeTime 6 the scale-up takes 1s and the scale-down starts at 3s. It lasts
		// LifeTime - t2 seconds, so it ends together with the move.
		var t1 = temp.LifeTime / 6;
		var t2 = t1 * 3;
		// OnKill returns the slot and removes the item once the sequence ends or is killed.
		obj.UseSequence = DOTween.Sequence().OnKill(() =>
			{
				obj.Clear();
				obj.UseSequence = null;
				Singleton<ShowSys>.Inst.DelShow(temp);
				Singleton<ShowSys>.Inst.CheckCanCloseUI();
			});
		// The 50-unit rise spans the whole LifeTime, while the two inserted scale tweens run
		// alongside it.
		obj.UseSequence.Append(obj.Obj.transform.DOLocalMoveY(temp.Start.y + 50, temp.LifeTime))
			.Insert(0, obj.Obj.transform.DOScale(Vector3.one, t1).SetEase(Ease.OutBack))
			.Insert(t2, obj.Obj.transform.DOScale(Vector3.zero, temp.LifeTime - t2).SetEase(Ease.InBack));
	}

	void ShowPower()
	{
		var temp = Singleton<ShowSys>.Inst.GetPowerShow();

		if (temp == null)
			return;

		var obj = GetPowerObj();
		if (obj == null)
			return;
		if (obj.IsUse)
			return;
		obj.IsUse = true;
		obj.Obj.SetActive(true);
		obj.Obj.transform.SetSiblingIndex(10);
		obj.Obj.transform.localScale = Vector3.one;
		obj.Obj.transform.localPosition = temp.Start;
		obj.Text.text = temp.OldValue.ToString();
		obj.Text.color = temp.UseColor;
		// The arrow points up when the value rises and is turned 180 degrees when it stays equal
		// or falls.
		obj.Dir.rectTransform.localEulerAngles = temp.NewValue > temp.OldValue ? new Vector3(0, 0, 0) : new Vector3(0, 0, 180);
		obj.Dir.color = temp.UseColor;
		// n is the digit count of the longer value, and the layout widens with it: for n 4, the
		// arrow sits at x 254, the background is 360 wide and the text shifts to x -72.
		var n = Mathf.Max(temp.OldValue.ToString().Length, temp.NewValue.ToString().Length);
		obj.Dir.rectTransform.anchoredPosition = new Vector2(94 + 40 * n, -6);
		obj.BGObj.sizeDelta = new Vector2(240 + 30 * n, 56);
		obj.TextObj.anchoredPosition = new Vector2(-18 * n, 6);
		// The arrow stays hidden and IsStop stays true from Clear until the first callback, so the
		// digits do not spin during the rise.
		obj.Dir.gameObject.SetActive(false);
		obj.SetNumber(n, temp.OldValue, temp.NewValue);
		obj.UseSequence = DOTween.Sequence().OnKill(() =>
			{
				obj.Clear();
				obj.UseSequence = null;
				Singleton<ShowSys>.Inst.DelShow(temp);
				Singleton<ShowSys>.Inst.CheckCanCloseUI();
			});
		// Timeline: a 0.3 s rise of 30 units, a 0.2 s wait, then sound, arrow and spinning digits,
		// 0.5 s of spinning, the final value, and a 0.4 s hold, 1.4 s in all before OnKill frees
		// the slot.
		obj.UseSequence.Append(obj.Obj.transform.DOLocalMoveY(temp.Start.y + 30, 0.3f)).
			AppendInterval(0.2f).
			AppendCallback(() =>
			{
				obj.IsStop = false;
				//Play Sound
				MonoSingleton<MultimediaSys>.Inst.PlayAudio(1010);
				obj.Dir.gameObject.SetActive(true);
			}).
			AppendInterval(0.5f).
			AppendCallback(() =>
			{
				obj.StopRunNumber();
			}).
			AppendInterval(0.4f);
	}

	void InitShow()
	{
	}

	sShowUnit GetUnitObj()
	{
		// Returns the first free slot in array order, or null when all ShowMax slots are in use.
		for (int i = 0, max = mUnitObjAy.Length; i < max; i++)
		{
			if (mUnitObjAy[i].IsUse)
				continue;
			return mUnitObjAy[i];
		}
		return null;
	}

	sShowUnit GetPowerObj()
	{
		for (int i = 0, max = mPowerObjAy.Length; i < max; i++)
		{
			if (mPowerObjAy[i].IsUse)
				continue;
			return mPowerObjAy[i];
		}
		return null;
	}

	void CountUnitShow()
	{
		// With the queue empty the delay is kept full, so a new item after an idle spell waits one
		// whole ShowUnitDelay.
		if (0 == Singleton<ShowSys>.Inst.ShowUnitCount)
		{
			mUnitDelayTime = ShowUnitDelay;
			return;
		}

		mUnitDelayTime -= Time.deltaTime;
		if (mUnitDelayTime <= 0)
		{
			ShowUnit();
			mUnitDelayTime = ShowUnitDelay;
		}
	}

	void CountPowerShow()
	{
		// Same countdown as for text popups, keyed on ShowPowerList.
		if (0 != Singleton<ShowSys>.Inst.ShowPowerList)
		{
			mPowerDelayTime -= Time.deltaTime;
			if (mPowerDelayTime <= 0)
			{
				ShowPower();
				mPowerDelayTime = ShowPowerDelay;
			}
		}
		else
		{
			mPowerDelayTime = ShowPowerDelay;
		}
		// Every slot in use gets RunNumber each frame; it returns early until the sequence
		// callback clears IsStop.
		for (int i = 0, max = mPowerObjAy.Length; i < max; i++)
		{
			if (false == mPowerObjAy[i].IsUse)
				continue;
			mPowerObjAy[i].RunNumber();
		}
	}

	void ClearInfo()
	{
		// Zero delays let the first queued item after reopening show on the next frame.
		mUnitDelayTime = 0;
		mPowerDelayTime = 0;
	}

	public void ClearUnitShow()
	{
		for (int i = 0, max = mUnitObjAy.Length; i < max; i++)
		{
			mUnitObjAy[i].Clear();
		}
	}

	public void ClearPowerShow()
	{
		for (int i = 0, max = mPowerObjAy.Length; i < max; i++)
		{
			mPowerObjAy[i].Clear();
		}
	}

	void Update()
	{
		CountUnitShow();
		CountPowerShow();
	}

	protected override void OnShow(bool show)
	{
		if (show)
		{
			InitShow();
		}
		else
		{
			ClearInfo();
			ClearUnitShow();
			ClearPowerShow();
		}
	}

	protected override void OnLoadComplete()
	{
		// Slot 0 reuses the scene template and the others are copies of it. All are parented here
		// and cleared so they start hidden. The child paths looked up below must exist in the
		// templates.
		mUnitObjAy = new sShowUnit[ShowMax];
		for (int i = 0, max = mUnitObjAy.Length; i < max; i++)
		{
			GameObject obj;
			if (i == 0)
			{
				obj = UnitObj;
			}
			else
			{
				obj = GameObject.Instantiate<GameObject>(UnitObj);
			}
			obj.transform.SetParent(this.transform);

			mUnitObjAy[i] = new sShowUnit();
			mUnitObjAy[i].Obj = obj;
			mUnitObjAy[i].Text = obj.transform.Find("L01").GetComponent<Text>();
			mUnitObjAy[i].Obj.transform.localScale = Vector3.one;
			mUnitObjAy[i].Obj.transform.localPosition = Vector3.zero;
			mUnitObjAy[i].Clear();
		}
		mPowerObjAy = new sShowUnit[ShowMax];
		for (int i = 0, max = mPowerObjAy.Length; i < max; i++)
		{
			GameObject obj;
			if (i == 0)
			{
				obj = PowerObj;
			}
			else
			{
				obj = GameObject.Instantiate<GameObject>(PowerObj);
			}
			obj.transform.SetParent(this.transform);
			mPowerObjAy[i] = new sShowUnit();
			mPowerObjAy[i].Obj = obj;
			mPowerObjAy[i].BGObj = obj.transform.Find("I01").GetComponent<RectTransform>();
			mPowerObjAy[i].TextObj = obj.transform.Find("S01").GetComponent<RectTransform>();
			mPowerObjAy[i].Text = obj.transform.Find("S01/L01").GetComponent<Text>();
			mPowerObjAy[i].Dir = obj.transform.Find("S01/S01").GetComponent<Image>();
			mPowerObjAy[i].Obj.transform.localScale = Vector3.one;
			mPowerObjAy[i].Obj.transform.localPosition = Vector3.zero;
			mPowerObjAy[i].Clear();
		}
	}

	public override string ResName
	{
		get
		{
			return "UI009";
		}
	}
}
