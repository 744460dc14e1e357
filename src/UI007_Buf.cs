/*
 * Shows the player's active buffs in an infinite-scroll list, filling each cell from
 * BufSys.buffInfoList, and lets removable buffs be cancelled. Opening the UI asks BufSys for buff
 * info. Each cell update makes sure a once-per-second CountTime repeat is running. That repeat
 * refreshes the visible cells and asks for fresh data once the remaining-time string equals the
 * no-gap constant. A cancel click turns the list index into the matching index of buffInfoAy
 * before passing it on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI007_Buf : BaseUGUI
{
	public InfiniteScrollSys BufSCRsys;
	public GameObject pnl_BufInfo;

	/// <summary>
	/// Set in UpdateUnit from the cell being filled, so CountTime measures against the ending time
	/// of the most recently updated cell.
	/// </summary>
	private DateTime EndingTime;

	public Text txtTitle;

	/// <summary>
	/// idx arrives as a position in buffInfoList; the loop maps it to the position in buffInfoAy
	/// holding the same buff ID, keeping the last match, or leaves the list index if none matches.
	/// </summary>
	public void OnClickPlayerBufInfo(int idx)
	{
		var SelectID = Singleton<BufSys>.Inst.buffInfoList[idx].Buff.ID;
		for (int i = 0; i < Singleton<BufSys>.Inst.buffInfoAy.Length; i++)
		{
			if (Singleton<BufSys>.Inst.buffInfoAy[i].Buff.ID == SelectID)
			{
				idx = i;
			}
		}
		Singleton<BufSys>.Inst.curCancelID = SelectID;
		Singleton<BufSys>.Inst.CancelPlayerBufInfo((byte)idx, SelectID);
	}

	public void OnClickCloseBtn()
	{
		MonoSingleton<UGUIManager>.Inst.CloseUI(7);
	}

	void InitText()
	{
		this.txtTitle.text = GText.Get(68725);
	}

	public void Set_BufInfo_UI(bool show)
	{
		// Both references must be set; otherwise the panel is left as it is.
		if (pnl_BufInfo == null)
		{
			return;
		}
		if (BufSCRsys == null)
		{
			return;
		}
		pnl_BufInfo.gameObject.SetActive(show);
	}

	public void RefreshCell()
	{
		// Resizes the scroll to the current list count before RefreshData so the number of cells
		// matches the data.
		if (BufSCRsys != null && BufSCRsys.isActiveAndEnabled)
		{
			BufSCRsys.CommonExpand(Singleton<BufSys>.Inst.buffInfoList.Count);
			BufSCRsys.RefreshData();
		}
	}

	public void CountTime()
	{
		// While a cancel is pending the timer does nothing; UpdateUnit clears the flag again.
		if (Singleton<BufSys>.Inst.isCanceledBuf)
		{
			return;
		}
		var time = GFunction.DateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndingTime);
		if (this.BufSCRsys.gameObject.activeInHierarchy)
		{
			RefreshCell();
		}
		if (time.Equals(GConst.SYSTEM_NOTIME_GAP))
		{
			Singleton<BufSys>.Inst.GetPlayerBufInfo();
		}
	}

	/// <summary>
	/// count is the cell's index into buffInfoList; a buff ID of 0 or less hides the cell's buff
	/// object.
	/// </summary>
	public void UpdateUnit(int count, ref BufUnit.BufItem unit)
	{
		var isBufFlag = false;
		sBuffType BuffType;
		if (Singleton<BufSys>.Inst.buffInfoList[count].Buff.ID > 0)
		{
			isBufFlag = true;
		}
		unit.BufObj.SetActive(isBufFlag);

		//버프 있을 때
		if (isBufFlag)
		{
			//버프 종료 시간 유닛에 할당
			BuffType = Singleton<GData>.Inst.GetBuffData(Singleton<BufSys>.Inst.buffInfoList[count].Buff.ID);

			unit.LblName.text = GText.Get(BuffType.NameNo);
			unit.LblInfo.text = GText.Get(BuffType.InfoNo);
			this.EndingTime = GFunction.DelphiTimeToServerDateTime(Singleton<BufSys>.Inst.buffInfoList[count].EndingTime);
			unit.LblEndingTime.text = GFunction.DateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndingTime);

			// A finished timer shows as "00:00:00" instead of the no-gap text.
			if (unit.LblEndingTime.text.Equals(GConst.SYSTEM_NOTIME_GAP))
			{
				unit.LblEndingTime.text = "00:00:00";
			}

			unit.SpriteIcon.overrideSprite = GFunction.GetBuffIcon(Singleton<BufSys>.Inst.buffInfoList[count].Buff.ID);
			unit.BtnCancel.gameObject.SetActive(Singleton<BufSys>.Inst.buffInfoList[count].Buff.CanRemove);
			if (Singleton<BufSys>.Inst.buffInfoList[count].Buff.CanRemove)
			{
				// The listener receives the list index, which OnClickPlayerBufInfo maps to the
				// buffInfoAy index.
				GFunction.SetButtonListen(ref unit.BtnCancel, OnClickPlayerBufInfo, count);
			}
		}
		if (0 <= Singleton<BufSys>.Inst.buffInfoList.Count)
		{
			Singleton<BufSys>.Inst.isCanceledBuf = false;

			// The IsInvoking check keeps a single CountTime repeat, starting at once and then
			// every second.
			if (!IsInvoking("CountTime"))
			{
				InvokeRepeating("CountTime", 0, 1);
			}
		}
	}

	protected override void OnShow(bool show)
	{
		if (show)
		{
			Set_BufInfo_UI(true);
			Singleton<BufSys>.Inst.GetPlayerBufInfo();
		}
	}

	protected override void OnLoadComplete()
	{
		// The scroll starts with no cells; RefreshCell expands it once data exists.
		BufSCRsys.Init();
		BufSCRsys.CommonExpand(0);
		InitText();
	}

	public override string ResName
	{
		get
		{
			return "UI007";
		}
	}
}
