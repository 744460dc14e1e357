/*
 * Tracks busy waits as a list of entries keyed by kind and two ints, and drives the UILock screen
 * from that list. OpenBusyLoading adds an entry and opens UILock. CloseBusyLoading removes the
 * matching entry and closes UILock once the list is empty. Update ticks every entry each frame,
 * but only SendSocket entries count down: after a few seconds they report progress to their
 * callback, and when their time runs out they wipe the whole list and show a server error.
 * MaskLock is raised by any non-SendSocket open and dropped by any non-SendSocket close.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LoadingSys : Singleton<LoadingSys>
{
    private const float BusyShowTime = 7f;
    private const float BusyDelayTime = 10f;
    public bool MaskLock;
    float mDeltatime;
    List<BusyLoad> mBusyLoadList = new List<BusyLoad>();

    public void OpenBattleLoading()
    {
        MonoSingleton<UGUIManager>.Inst.OpenUI(UIID.Loading, (int)LoadingType.Battle);
    }

    public void OpenLoading()
    {
        MonoSingleton<UGUIManager>.Inst.OpenUI(UIID.Loading);
    }

    /// <summary>
    /// v1 and v2 only tag the entry so the matching CloseBusyLoading can find it. uilock matters
    /// only for SendSocket, which opens UILock with the extra argument 1 instead of the plain form.
    /// Opening the same tags twice adds two entries, and each needs its own close.
    /// </summary>
    public void OpenBusyLoading(EBusyLoadingKind kind, int v1 = 0, int v2 = 0, bool uilock = true, Action<byte> timelockevent = null)
    {
        if (CheckOpenException(kind, v1, v2))
        {
            return;
        }

        BusyLoad newbusyload = new BusyLoad(kind, v1, v2, timelockevent);
        mBusyLoadList.Add(newbusyload);

		if (kind != EBusyLoadingKind.SendSocket)
        {
            MaskLock = true;
            MonoSingleton<UGUIManager>.Inst.OpenUI(UIID.UILock);
        }
        else
        {
            if (uilock)
            {
                MonoSingleton<UGUIManager>.Inst.OpenUI(UIID.UILock, 1);
            }
        }
    }

    /// <summary>
    /// Removes only the first entry that matches all three keys. A close with no match still clears
    /// MaskLock for non-SendSocket kinds, and still closes UILock if the list is empty.
    /// </summary>
    public void CloseBusyLoading(EBusyLoadingKind kind, int v1 = 0, int v2 = 0)
    {
        int findidx = FindBusyLoadingIdx(kind, v1, v2);
        if (findidx != -1)
        {
            mBusyLoadList.RemoveAt(findidx);
        }
		if (kind != EBusyLoadingKind.SendSocket)
        {
            MaskLock = false;
        }

        if (mBusyLoadList.Count == 0)
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(UIID.UILock);
        }
    }

    int FindBusyLoadingIdx(EBusyLoadingKind kind, int v1 = 0, int v2 = 0)
    {
        for (int i = 0; i < mBusyLoadList.Count; i++)
        {
			if (mBusyLoadList[i].UseKind == kind && mBusyLoadList[i].UseV1 == v1 && mBusyLoadList[i].UseV2 == v2 )
            {
                return i;
            }
        }
        return -1;
    }

    public void CloseLoading(bool isDelay = false)
    {
        if (isDelay)
        {
            UI004_Loading loading = MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIID.Loading) as UI004_Loading;
            if (loading)
            {
                loading.AlphaClose();
                return;
            }
        }
        MonoSingleton<UGUIManager>.Inst.CloseUI(UIID.Loading);
    }

    public void Update()
    {
        mDeltatime = Time.deltaTime;
        for (int i = 0; i < mBusyLoadList.Count; i++)
        {
            if (mBusyLoadList[i].UpdateTime(mDeltatime))
            {
                // The break is needed because an entry that times out calls Clear, which empties
                // mBusyLoadList, so the loop must not index any further.
                break;
            }
        }
    }

    public void Clear()
    {
        MaskLock = false;
        mBusyLoadList.Clear();
        MonoSingleton<UGUIManager>.Inst.CloseUI(UIID.UILock);
    }

    public void ShowLoadingList()
    {
        for (int i = 0; i < mBusyLoadList.Count; i++)
        {
            D.error(string.Format("UseKind:{0} V1:{1} V2:{2}",
                mBusyLoadList[i].UseKind.ToString(),
                mBusyLoadList[i].UseV1.ToString(),
                mBusyLoadList[i].UseV2.ToString()));
        }
    }

    bool CheckOpenException(EBusyLoadingKind kind, int v1, int v2)
    {
        // These two SendSocket tags never get an entry or a lock, so their matching close finds
        // nothing to remove.
        if (kind == EBusyLoadingKind.SendSocket && v1 == 1 && v2 == 9 ||   // 001-009: No TimeLock
            kind == EBusyLoadingKind.SendSocket && v1 == 1 && v2 == 51)    // 001-051: Heart Beat
        {
            return true;
        }
        return false;
    }

    private class BusyLoad
    {
        public EBusyLoadingKind UseKind;
        public int UseV1;
        public int UseV2;
        public Action<byte> Event;
        public float UseTime;

        public BusyLoad(EBusyLoadingKind kind, int v1, int v2, Action<byte> useevent)
        {
            UseKind = kind;
            UseV1 = v1;
            UseV2 = v2;
            Event = useevent;

            // SendSocket entries start at BusyDelayTime (10 s). Other kinds get 0 and are never
            // counted down.
            if (kind == EBusyLoadingKind.SendSocket)
            {
                UseTime = BusyDelayTime;
            }
            else
            {
                UseTime = 0f;
            }
        }

        /// <summary>
        /// Returns true only when the entry timed out and the list was cleared. Example: starting
        /// from 10 s, after 3 s the remaining time reaches BusyShowTime (7 s). From then on, every
        /// frame calls Event(1), or reopens UILock in plain form when there is no callback. After
        /// 10 s it clears LoadingSys, shows the server error text and calls Event(0).
        /// </summary>
        public bool UpdateTime(float Update)
        {
            if (UseKind != EBusyLoadingKind.SendSocket)
            {
                return false;
            }
            UseTime -= Update;
            if (UseTime <= 0f)
            {
                Singleton<LoadingSys>.Inst.Clear();
                RMS.ServerError(GText.Get(28068));
                if (Event != null)
                {
                    Event((byte)0);
                }
                return true;
            }
            else
            {
                if (UseTime <= LoadingSys.BusyShowTime)
                {
                    if (Event != null)
                    {
                        Event((byte)1);
                    }
                    else
                    {
                        MonoSingleton<UGUIManager>.Inst.OpenUI(UIID.UILock);
                        return false;
                    }
                }
                return false;
            }
        }
    }
}
