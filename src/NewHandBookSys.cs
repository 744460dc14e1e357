/*
 * Builds and drives the two-level category list of the handbook page. SetTipsData turns the tip
 * table into root and sub entries. SetTipsTitle fills mTitleList with root rows only; this is the
 * flat row list the UI reads through GetTitleListCount and GetTipsTitle. PreSelect then opens one
 * root and selects one sub. RootClick inserts or removes a root's sub rows right after it.
 * SubClick marks the chosen sub, loads its tip into mTipInfo and refreshes the page, which reads
 * it through GetTitle and GetMsg. SetTipsData must run before InitTips, or the list comes out
 * empty.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using MyIails;

public class NewHandBookSys : Singleton<NewHandBookSys>
{
	public UI057_NewHandBook UI { get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUI.UI057_NewHandBook) as UI057_NewHandBook; } }

	/// <summary>
	/// For roots, RootKind is MaxIdx minus 1 and Name is MaxTitleNo; for subs, SubKind is the
	/// entry's position in the copied tip table and Name is MinTitleNo.
	/// </summary>
	private struct sKindUnit
	{
		public sKindUnit(ushort root, ushort sub, uint name)
		{ RootKind = root; SubKind = sub; Name = name; }
		public ushort RootKind;
		public ushort SubKind;
		public uint Name;
	}

	private sTipType mTipInfo = new sTipType();

	private List<sLeaderTitle> mTitleList = new List<sLeaderTitle>();

	/// <summary>
	/// SubKind of the selected sub row, -1 before any is chosen; RootClick uses it to mark the
	/// selected row when a root is reopened.
	/// </summary>
	public int LeftSelectKind = -1;

	private List<sKindUnit> mRootList = new List<sKindUnit>();
	private List<sKindUnit> mSubList = new List<sKindUnit>();

	public string GetTitle()
	{
		return GText.Get(mTipInfo.MinTitleNo);
	}

	public string GetMsg()
	{
		return GText.Get(mTipInfo.MsgNo);
	}

	/// <summary>
	/// A new root starts whenever an entry's MaxIdx differs from the previous entry's, so entries
	/// are grouped by runs in the dictionary's value order. Example: MaxIdx values 1, 1, 2 give
	/// roots 0 and 1 and subs (0,0), (0,1), (1,2).
	/// </summary>
	public void SetTipsData(Dictionary<ushort,sTipType> datadic)
	{
		mRootList.Clear();
		mSubList.Clear();

		sTipType[] data = new sTipType[datadic.Count];
		datadic.Values.CopyTo(data, 0);

		int maxidx = -1;
		for (int i = 0; i < data.Length; i++)
		{
			if (maxidx != data[i].MaxIdx-1)
			{
				maxidx = data[i].MaxIdx-1;
				mRootList.Add(new sKindUnit((ushort)maxidx, 0, data[i].MaxTitleNo));
			}

			mSubList.Add(new sKindUnit((ushort)maxidx, (ushort)i, data[i].MinTitleNo));
		}
	}

	/// <summary>
	/// Needs at least two values: the root row position and the sub kind to preselect.
	/// </summary>
	public void InitTips(params int[] ids)
	{
		SetTipsTitle(ids[0],ids[1]);
	}

	public void InitTips()
	{
		SetTipsTitle(0,0);
	}

	public int GetTitleListCount()
	{
		return mTitleList.Count;
	}

	/// <summary>
	/// Out-of-range indexes give a default entry instead of throwing.
	/// </summary>
	public sLeaderTitle GetTipsTitle(int idx)
	{
		if (idx >= 0 && idx < mTitleList.Count)
			return mTitleList[idx];
		else
			return new sLeaderTitle();
	}

	private void SetTipsTitle(int rootIdx, int subKind)
	{
		mTitleList.Clear();

		sLeaderTitle title = new sLeaderTitle();
		for (int i = 0; i < mRootList.Count; i++)
		{
			// A root kind already listed is not added twice, so split runs of the same MaxIdx
			// still yield a single row.
			int leftNum = mTitleList.FindIndex(x => x.TitleKind == ELeaderTitleKind.Root && x.Value1 == mRootList[i].RootKind);
			if (leftNum == -1)
			{
				title.TitleKind = ELeaderTitleKind.Root;
				title.Value1 = mRootList[i].RootKind;
				title.Value2 = false;
				title.Name = GText.Get(mRootList[i].Name);
				title.Click = RootClick;
				mTitleList.Add(title);
			}
		}

		UI.ReSetUI();

		// PreSelect runs as a coroutine so it can wait for the scroll to finish inserting rows.
		CoroutineMgr.StartCoroutineEx(PreSelect(rootIdx, subKind));
	}

	//主選項點擊
	private void RootClick(GameObject go,ushort kind, bool isOpen)
	{
		// Value2 of the root flips to the opposite of isOpen: false expands, true collapses.
		// Clicks are ignored while the scroll is locked.
		if (UI.GetLeftKindScroll.IsLock)
			return;

		int index = mTitleList.FindIndex(x => x.TitleKind == ELeaderTitleKind.Root && x.Value1 == kind);
		if (index == -1)
			return;

		int count = 0;
		sLeaderTitle title = new sLeaderTitle();
		title = mTitleList[index];
		title.Value2 = isOpen?false:true;
		// The entry is read, changed and written back so the list holds the new open state.
		mTitleList[index] = title;

		if (!isOpen)
		{
			// Walking mSubList backwards while always inserting at index+1 leaves the subs in
			// table order. Example: subs 3, 4, 5 are inserted as 5, then 4 before it, then 3,
			// giving 3, 4, 5.
			for (int i = mSubList.Count-1; i >= 0; i--)
			{
				if (mSubList[i].RootKind == kind)
				{
					title.TitleKind = ELeaderTitleKind.Sub;
					title.Value1 = mSubList[i].SubKind;
					title.Value2 = (LeftSelectKind == mSubList[i].SubKind);
					title.Name = GText.Get(mSubList[i].Name);
					title.Click = SubClick;
					mTitleList.Insert(index+1,title);
					count++;
				}
			}

			// The scroll is told how many units to add, or below how many to remove, so it matches
			// mTitleList.
			UI.GetLeftKindScroll.InsertUnit(go,count);
		}
		else
		{
			// Removes the run of sub rows right after the root; i-- keeps the index on the row
			// that slid into place, and the first non-sub row ends the run.
			for (int i = index+1; i < mTitleList.Count; i++)
			{
				if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
				{
					mTitleList.RemoveAt(i);
					i--;
					count++;
				}
				else
				{
					break;
				}
			}
			
			UI.GetLeftKindScroll.RemoveUnit(go,count);
		}
	}

	//次選項點擊
	private void SubClick(GameObject go, ushort id, bool isSelect)
	{
		// Clicking the sub that is already selected does nothing.
		if (isSelect)
			return;

		if (UI.GetLeftKindScroll.IsLock)
			return;

		sLeaderTitle title = new sLeaderTitle();
		for (int i = 0; i < mTitleList.Count; i++)
		{
			if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
			{
				title = mTitleList[i];
				title.Value2 = (mTitleList[i].Value1 == id);
				mTitleList[i] = title;
			}
		}

		LeftSelectKind = id;
		// The tip is looked up by the sub kind plus one.
		mTipInfo = Singleton<GData>.Inst.GetTipInfo(LeftSelectKind+1);
		UI.SetPageInfo();
		UI.GetLeftKindScroll.RefreshData();
	}

	/// <summary>
	/// rootIdx is used as a row position in mTitleList, which before any expansion holds only root
	/// rows.
	/// </summary>
	private IEnumerator PreSelect(int rootIdx =0,int subKind =0)
	{
		if (mTitleList.Count == 0)
			yield break;

		if (rootIdx >= mSubList.Count)
			yield break;

		var titles =  UI.GetLeftKindScroll.GetComponentsInChildren<NewHandBooklUnit>();
		if (titles == null || titles.Length ==0)
			yield break;

		for (int i =0; i < titles.Length; i++)
		{
			if (titles[i].Unit.activeSelf)
			{
				if (titles[i].Index == rootIdx)
				{
					// Replays the row's own Click with its current state, so a closed root opens
					// the same way a tap would.
					mTitleList[rootIdx].Click(titles[i].Unit,mTitleList[rootIdx].Value1,mTitleList[rootIdx].Value2);
					break;
				}
			}
		}

		// Expansion goes through the scroll, so the coroutine waits for the lock to drop and then
		// re-reads the units, which now include the sub rows.
		yield return CoroutineUtil.WaitBool(() => !UI.GetLeftKindScroll.IsLock);

		titles =  UI.GetLeftKindScroll.GetComponentsInChildren<NewHandBooklUnit>();

		sLeaderTitle firstSub = new sLeaderTitle();
		for (int i =0; i < mTitleList.Count; i++)
		{
			if (mTitleList[i].TitleKind == ELeaderTitleKind.Sub)
			{
				if ( mTitleList[i].Value1 == subKind)
				{
					firstSub = mTitleList[i];
					break;
				}
			}
		}

		if (firstSub.TitleKind == ELeaderTitleKind.Sub)
		{
			for (int i =0; i < titles.Length; i++)
			{
				if (titles[i].Unit.activeSelf)
				{
					// The unit is matched by the row position of the first entry whose Value1
					// equals the sub kind.
					if (titles[i].Index == mTitleList.FindIndex(x => x.Value1 == firstSub.Value1))
					{
						firstSub.Click(titles[i].Unit,firstSub.Value1,firstSub.Value2);
						break;
					}
				}
			}
		}
	}
}
