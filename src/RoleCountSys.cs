/*
 * Caches per-role counters that the server reports in four widths: byte now/max pairs, 16-bit
 * words, 32-bit dwords and double time counts, each in its own array with a matching received-flag
 * array. A caller asks for indices through a Send_*Info method and passes a callback. Indices
 * already flagged are answered from the cache, and the rest go to the server in one request while
 * the asker is queued. When the matching Protocol_Rec*Counts handler parses a reply, it stores
 * each value, sets its flag and walks the queue, firing and removing every request whose indices
 * are now all flagged.
 */
using UnityEngine;
using NetProto;
using System.Collections.Generic;


// 玩家次數

/// <summary>
/// 角色次數Count資料
/// +  角色計次
/// </summary>
public class RoleCountSys : Singleton<RoleCountSys>
{
    /// <summary>
    /// On an empty index list each callback gets success false and a null dictionary. Otherwise it
    /// gets true and a dictionary keyed by index. The four delegates differ only in the value type.
    /// </summary>
    public delegate void RoleCountCallback(bool success, Dictionary<byte, sRoleCountInfo> infoAy);
    public delegate void RoleWordCountCallback(bool success, Dictionary<byte, sRoleWordCountInfo> infoAy);
    public delegate void RoleDWordCountCallback(bool success, Dictionary<byte, sRoleDWordCountInfo> infoAy);
    public delegate void RoleTimeCountCallBack(bool success, Dictionary<byte, sRoleTimeCountInfo> infoAy);

    /// <summary>
    /// Byte-count indices asked by kind name; the same numbers as ERoleCount.
    /// </summary>
    public enum ROLE_COUNT_EXT_KIND : byte
    {
        AUCTION = (byte)ERoleCount.Auction,
    }

    /// <summary>
    /// Scratch index shared by the send, reply and lookup loops. It carries nothing between calls,
    /// because every loop overwrites it before reading it.
    /// </summary>
    byte mCheckIdx = 0;

    /// <summary>
    /// Requests still waiting for at least one byte-count index. An entry is added only when
    /// something had to be sent, and Protocol_RecRoleCounts removes it once all its indices are
    /// flagged.
    /// </summary>
    List<CSAskCallBack<byte, RoleCountCallback>> mByteGetList = new List<CSAskCallBack<byte, RoleCountCallback>>();
    /// <summary>
    /// Received flags for the byte counts, read and written only through GUtil with the same index
    /// as the value arrays. A cleared flag means the next request for that index goes back to the
    /// server.
    /// </summary>
    byte[] mGetFlag = new byte[26];
    /// <summary>
    /// Indices 0..200. CheckAyIdx tests bounds against this array for both now and max, so
    /// mMaxRoleCountAy must keep the same length.
    /// </summary>
    byte[] mNowRoleCountAy = new byte[201];
    byte[] mMaxRoleCountAy = new byte[201];

    /// <summary>
    /// The word, dword and time groups below repeat the byte layout: a pending list, a flag array
    /// and a value array of 101, 51 and 25 entries, with no max array.
    /// </summary>
    List<CSAskCallBack<byte, RoleWordCountCallback>> mWordGetList = new List<CSAskCallBack<byte, RoleWordCountCallback>>();
    byte[] mGetWordFlag = new byte[13];
    ushort[] mNowRoleWordCountAy = new ushort[101];

    List<CSAskCallBack<byte, RoleDWordCountCallback>> mDWordGetList = new List<CSAskCallBack<byte, RoleDWordCountCallback>>();
    byte[] mGetDWordFlag = new byte[7];
    uint[] mNowRoleDWordCountAy = new uint[51];

    List<CSAskCallBack<byte, RoleTimeCountCallBack>> mTimeGetList = new List<CSAskCallBack<byte, RoleTimeCountCallBack>>();
    byte[] mGetTimeCountFlag = new byte[4];
    double[] mRoleTimeCountAy = new double[25];
    public RoleCountSys() { }

    /// <summary>
    /// Queued requests are dropped without their callbacks being called, and every later ask goes
    /// to the server again.
    /// </summary>
    public void Clear()
    {
        mCheckIdx = 0;
        System.Array.Clear(mGetFlag, 0, mGetFlag.Length);
        System.Array.Clear(mNowRoleCountAy, 0, mNowRoleCountAy.Length);
        System.Array.Clear(mMaxRoleCountAy, 0, mMaxRoleCountAy.Length);
        System.Array.Clear(mGetWordFlag, 0, mGetWordFlag.Length);
        System.Array.Clear(mNowRoleWordCountAy, 0, mNowRoleWordCountAy.Length);
        System.Array.Clear(mGetDWordFlag, 0, mGetDWordFlag.Length);
        System.Array.Clear(mNowRoleDWordCountAy, 0, mNowRoleDWordCountAy.Length);
        System.Array.Clear(mGetTimeCountFlag, 0, mGetTimeCountFlag.Length);
        System.Array.Clear(mRoleTimeCountAy, 0, mRoleTimeCountAy.Length);
        mByteGetList.Clear();
        mWordGetList.Clear();
        mDWordGetList.Clear();
        mTimeGetList.Clear();
    }

    /// <summary>
    /// Only kind RoleCountType.Word with value ERoleCountType.BuyPlayerBag does anything, showing
    /// the bag item-use hint; every other pair is ignored. The reply handlers pass 0, 1, 2 and
    /// RoleCountType.TimeCount as kind.
    /// </summary>
    void ShowChangeMessage(byte kind, byte value)
    {
        switch ((RoleCountType)kind)
        {
            case RoleCountType.Word:
                switch (value)
                {
                    case ERoleCountType.BuyPlayerBag:
                        Singleton<BagSys>.Inst.ShowItemUseHint();
                        break;
                    default:
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// 設定Byte次數
    /// </summary>
    public void SetRoleCount(byte idx, byte now, byte max)
    {
        // When CheckAyIdx rejects idx, nothing is stored and the flag stays as it was.
        if (GFunction.CheckAyIdx(mNowRoleCountAy, idx))
        {
            // The flag is what lets Send_RoleCountInfo skip the server and lets RecRoleCount
            // answer waiting requests.
            GUtil.SetFlag(mGetFlag, idx, true);
            mNowRoleCountAy[idx] = now;
            mMaxRoleCountAy[idx] = max;
        }
    }

    /// <summary>
    /// Forgets one cached entry, so the next request for idx is fetched again.
    /// </summary>
    public void ClearRoleCount(byte idx)
    {
        if (GFunction.CheckAyIdx(mNowRoleCountAy, idx))
        {
            GUtil.SetFlag(mGetFlag, idx, false);
            mNowRoleCountAy[idx] = 0;
            mMaxRoleCountAy[idx] = 0;
        }
    }

    public void Send_RoleCountInfo(byte idx, RoleCountCallback callback)
    {
        Send_RoleCountInfo(new byte[] { idx }, callback);
    }

    /// <summary>
    /// Indices in one call must be distinct, because RecRoleCount fills a Dictionary with Add,
    /// which throws on a repeated key. Example: asking for {5, 9} with 5 cached gives GetList {5,
    /// 9} and SendList {9}. Only 9 is written, and the callback fires once a reply flags 9.
    /// </summary>
    public void Send_RoleCountInfo(byte[] idx, RoleCountCallback callback)
    {
        if (idx.Length == 0)
        {
            if (callback != null)
                callback(false, null);
            callback = null;
            return;
        }

        var newSend = new CSAskCallBack<byte, RoleCountCallback>();
        newSend.CallBack = callback;

        for (int i = 0; i < idx.Length; ++i)
        {
            mCheckIdx = idx[i];
            newSend.GetList.Add(mCheckIdx);

            if (!GUtil.GetFlag(mGetFlag, mCheckIdx))
                newSend.SendList.Add(mCheckIdx);
        }

        // Everything asked for is cached, so the callback runs synchronously and nothing is queued
        // or sent.
        if (newSend.SendList.Count == 0)
        {
            RecRoleCount(newSend);
            return;
        }

        // The request keeps the whole GetList, not only the indices sent, so cached values are
        // included in its answer.
        mByteGetList.Add(newSend);

        // The body is a one-byte count followed by one byte per index, so one request can describe
        // at most 255 indices.
        TPacket.PushByte((byte)newSend.SendList.Count);
        for (int i = 0; i < newSend.SendList.Count; i++)
        {
            TPacket.PushByte(newSend.SendList[i]);
        }

        GSocket.SendMsg((ushort)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (ushort)ArchiveOption.CSGetRoleCount, true, null);
    }

    /// <summary>
    /// Reply layout: a count byte, then an index, now and max byte per entry. Example: 2, 5,1,3,
    /// 9,0,2 stores 1/3 at index 5 and 0/2 at index 9.
    /// </summary>
    public void Protocol_RecRoleCounts(ref ByteArray buf)
    {
        var getNum = TPacket.GetBufToByte(ref buf);

        byte Idx;
        byte now;
        byte max;
        for (int i = 0; i < getNum; ++i)
        {
            Idx = TPacket.GetBufToByte(ref buf);
            now = TPacket.GetBufToByte(ref buf);
            max = TPacket.GetBufToByte(ref buf);

            SetRoleCount(Idx, now, max);

            ShowChangeMessage(0, Idx);
        }

        // Resolves waiting requests in place. A satisfied entry is removed without advancing
        // Removelndex, because the next entry slides into its slot. Example: [A,B,C] with A and C
        // satisfied checks A at 0, B at 0, then C at 1. The loop makes as many checks as there
        // were entries at its start.
        int Removelndex = 0;
        var Count = mByteGetList.Count;
        for (int i = 0; i < Count; ++i)
        {
            if (RecRoleCount(mByteGetList[Removelndex]))
                mByteGetList.RemoveAt(Removelndex);
            else
                ++Removelndex;
        }
    }

    /// <summary>
    /// Full snapshot. After the leading byte come exactly 200 now/max pairs for indices 1..200, a
    /// number taken from the array length rather than the packet. Index 0 is flagged with zeros.
    /// Requests queued by Send_RoleCountInfo are not resolved here.
    /// </summary>
    public void Protocol_RecAllRoleCount(ref ByteArray buf)
    {
       var getNum = TPacket.GetBufToByte(ref buf);

        SetRoleCount(0, 0, 0);
        for (int i = 1; i < mNowRoleCountAy.Length; i++)
            SetRoleCount((byte)i, TPacket.GetBufToByte(ref buf), TPacket.GetBufToByte(ref buf));
    }

    /// <summary>
    /// While any asked index lacks its flag, returns false and the request stays queued. Otherwise
    /// it fires the callback with true and the now/max of each index, calls the request's Clear and
    /// returns true so the caller removes it.
    /// </summary>
    public bool RecRoleCount(CSAskCallBack<byte, RoleCountCallback> callbackInfo)
    {
        for (int i = 0; i < callbackInfo.GetList.Count; ++i)
        {
            if (!GUtil.GetFlag(mGetFlag, callbackInfo.GetList[i]))
                return false;
        }

        var ay = new Dictionary<byte, sRoleCountInfo>(callbackInfo.GetList.Count);
        for (int i = 0; i < callbackInfo.GetList.Count; ++i)
        {
            mCheckIdx = callbackInfo.GetList[i];
            ay.Add(mCheckIdx, new sRoleCountInfo(mCheckIdx, mNowRoleCountAy[mCheckIdx], mMaxRoleCountAy[mCheckIdx]));
        }

        if (callbackInfo.CallBack != null)
            callbackInfo.CallBack(true, ay);
        callbackInfo.Clear();
        return true;
    }

    /// <summary>
    /// Debug dump of every byte index 0..200 through D.log.
    /// </summary>
    public void ShowRoleCount()
    {
        for (int i = 0; i < 201; i++)
        {
            D.log(string.Format("RoleCountByte : {0} Now : {1} Max {2}", i, mNowRoleCountAy[i], mMaxRoleCountAy[i]));
        }
    }

    /// <summary>
    /// 設定word次數
    /// </summary>
    public void SetRoleWordCount(byte idx, ushort now)
    {
        if (GFunction.CheckAyIdx(mNowRoleWordCountAy, idx))
        {
            GUtil.SetFlag(mGetWordFlag, idx, true);
            mNowRoleWordCountAy[idx] = now;
        }
    }

    public void ClearRoleWordCount(byte idx)
    {
        if (GFunction.CheckAyIdx(mNowRoleWordCountAy, idx))
        {
            GUtil.SetFlag(mGetWordFlag, idx, false);
            mNowRoleWordCountAy[idx] = 0;
        }
    }

    public void Send_RoleWordCountInfo(byte idx, RoleWordCountCallback callback)
    {
        Send_RoleWordCountInfo(new byte[] { idx }, callback);
    }

    /// <summary>
    /// Same flow as the byte version, using mGetWordFlag and mWordGetList and sending under
    /// ArchiveOption.CSGetRoleWordCount.
    /// </summary>
    public void Send_RoleWordCountInfo(byte[] idx, RoleWordCountCallback callback)
    {
        if (idx.Length == 0)
        {
            if (callback != null)
                callback(false, null);
            callback = null;
            return;
        }

        var newSend = new CSAskCallBack<byte, RoleWordCountCallback>();
        newSend.CallBack = callback;

        for (int i = 0; i < idx.Length; ++i)
        {
            mCheckIdx = idx[i];
            newSend.GetList.Add(mCheckIdx);

            if (!GUtil.GetFlag(mGetWordFlag, mCheckIdx))
                newSend.SendList.Add(mCheckIdx);
        }

        if (newSend.SendList.Count == 0)
        {
            RecRoleWordCount(newSend);
            return;
        }

        mWordGetList.Add(newSend);

        TPacket.PushByte((byte)newSend.SendList.Count);
        for (int i = 0; i < newSend.SendList.Count; i++)
        {
            TPacket.PushByte(newSend.SendList[i]);
        }

        GSocket.SendMsg((ushort)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (ushort)ArchiveOption.CSGetRoleWordCount, true, null);
    }

    /// <summary>
    /// Each entry is an index byte followed by a word value. Besides being cached, each value is
    /// passed to ArchSys.GetSaveCheck before the change hint.
    /// </summary>
    public void Protocol_RecRoleWordCounts(ref ByteArray buf)
    {
        var getNum = TPacket.GetBufToByte(ref buf);

        byte Idx;
        ushort now;
        for (int i = 0; i < getNum; ++i)
        {
            Idx = TPacket.GetBufToByte(ref buf);
            now = TPacket.GetBufToWord(ref buf);

            SetRoleWordCount(Idx, now);

            // check if anything to do
            Singleton<ArchSys>.Inst.GetSaveCheck(Idx, now);

            ShowChangeMessage(1, Idx);
        }

        int Removelndex = 0;
        var Count = mWordGetList.Count;
        for (int i = 0; i < Count; ++i)
        {
            if (RecRoleWordCount(mWordGetList[Removelndex]))
                mWordGetList.RemoveAt(Removelndex);
            else
                ++Removelndex;
        }
    }

    /// <summary>
    /// No leading count: the body is exactly 100 words for indices 1..100, and index 0 is flagged
    /// as zero. Waiting requests are not resolved here.
    /// </summary>
    public void Protocol_RecAllRoleWordCount(ref ByteArray buf)
    {
        SetRoleWordCount(0, 0);
        for (int i = 1; i < mNowRoleWordCountAy.Length; i++)
            SetRoleWordCount((byte)i, TPacket.GetBufToWord(ref buf));
    }

    /// <summary>
    /// Same rule as RecRoleCount; a request returns true only when every asked word index is
    /// flagged.
    /// </summary>
    public bool RecRoleWordCount(CSAskCallBack<byte, RoleWordCountCallback> callbackInfo)
    {
        for (int i = 0; i < callbackInfo.GetList.Count; ++i)
        {
            if (!GUtil.GetFlag(mGetWordFlag, callbackInfo.GetList[i]))
                return false;
        }

        var ay = new Dictionary<byte, sRoleWordCountInfo>(callbackInfo.GetList.Count);
        for (int i = 0; i < callbackInfo.GetList.Count; ++i)
        {
            mCheckIdx = callbackInfo.GetList[i];
            ay.Add(mCheckIdx, new sRoleWordCountInfo(mCheckIdx, mNowRoleWordCountAy[mCheckIdx]));
        }

        if (callbackInfo.CallBack != null)
            callbackInfo.CallBack(true, ay);
        callbackInfo.Clear();
        return true;
    }

    public void ShowRoleWordCount()
    {
        for (int i = 0; i < 101; i++)
        {
            D.log(string.Format("RoleCountWord : {0} Now : {1}", i, mNowRoleWordCountAy[i]));
        }
    }

    /// <summary>
    /// 設定DWord次數
    /// </summary>
    public void SetRoleDWordCount(byte idx, uint now)
    {
        if (GFunction.CheckAyIdx(mNowRoleDWordCountAy, idx))
        {
            GUtil.SetFlag(mGetDWordFlag, idx, true);
            mNowRoleDWordCountAy[idx] = now;
        }
    }

    public void ClearRoleDWordCount(byte idx)
    {
        if (GFunction.CheckAyIdx(mNowRoleDWordCountAy, idx))
        {
            GUtil.SetFlag(mGetDWordFlag, idx, false);
            mNowRoleDWordCountAy[idx] = 0;
        }
    }

    public void Send_RoleDWordCountInfo(byte idx, RoleDWordCountCallback callback)
    {
        Send_RoleDWordCountInfo(new byte[] { idx }, callback);
    }

    /// <summary>
    /// Same flow as the byte version, using mGetDWordFlag and mDWordGetList and sending under
    /// ArchiveOption.CSGetRoleDWordCount.
    /// </summary>
    public void Send_RoleDWordCountInfo(byte[] idx, RoleDWordCountCallback callback)
    {
        if (idx.Length == 0)
        {
            if (callback != null)
                callback(false, null);
            callback = null;
            return;
        }

        var newSend = new CSAskCallBack<byte, RoleDWordCountCallback>();
        newSend.CallBack = callback;

        for (int i = 0; i < idx.Length; ++i)
        {
            mCheckIdx = idx[i];
            newSend.GetList.Add(mCheckIdx);

            if (!GUtil.GetFlag(mGetDWordFlag, mCheckIdx))
                newSend.SendList.Add(mCheckIdx);
        }

        if (newSend.SendList.Count == 0)
        {
            RecRoleDWordCount(newSend);
            return;
        }

        mDWordGetList.Add(newSend);

        TPacket.PushByte((byte)newSend.SendList.Count);
        for (int i = 0; i < newSend.SendList.Count; i++)
        {
            TPacket.PushByte(newSend.SendList[i]);
        }

        GSocket.SendMsg((ushort)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (ushort)ArchiveOption.CSGetRoleDWordCount, true, null);
    }

    /// <summary>
    /// Each entry is an index byte followed by a dword value, and each value is also forwarded to
    /// ArchSys.GetSaveCheck.
    /// </summary>
    public void Protocol_RecRoleDWordCounts(ref ByteArray buf)
    {
        var getNum = TPacket.GetBufToByte(ref buf);

        byte Idx;
        uint now;
        for (int i = 0; i < getNum; ++i)
        {
            Idx = TPacket.GetBufToByte(ref buf);
            now = TPacket.GetBufToDWord(ref buf);

            SetRoleDWordCount(Idx, now);

            // check if anything to do
            Singleton<ArchSys>.Inst.GetSaveCheck(Idx, now);

            ShowChangeMessage(2, Idx);
        }

        int Removelndex = 0;
        var Count = mDWordGetList.Count;
        for (int i = 0; i < Count; ++i)
        {
            if (RecRoleDWordCount(mDWordGetList[Removelndex]))
                mDWordGetList.RemoveAt(Removelndex);
            else
                ++Removelndex;
        }
    }

    /// <summary>
    /// No leading count: exactly 50 dwords for indices 1..50, with index 0 flagged as zero.
    /// </summary>
    public void Protocol_RecAllRoleDWordCount(ref ByteArray buf)
    {
        SetRoleDWordCount(0, 0);
        for (int i = 1; i < mNowRoleDWordCountAy.Length; i++)
            SetRoleDWordCount((byte)i, TPacket.GetBufToDWord(ref buf));
    }

    public bool RecRoleDWordCount(CSAskCallBack<byte, RoleDWordCountCallback> callbackInfo)
    {
        for (int i = 0; i < callbackInfo.GetList.Count; ++i)
        {
            if (!GUtil.GetFlag(mGetDWordFlag, callbackInfo.GetList[i]))
                return false;
        }

        var ay = new Dictionary<byte, sRoleDWordCountInfo>(callbackInfo.GetList.Count);
        for (int i = 0; i < callbackInfo.GetList.Count; ++i)
        {
            mCheckIdx = callbackInfo.GetList[i];
            ay.Add(mCheckIdx, new sRoleDWordCountInfo(mCheckIdx, mNowRoleDWordCountAy[mCheckIdx]));
        }

        if (callbackInfo.CallBack != null)
            callbackInfo.CallBack(true, ay);
        callbackInfo.Clear();
        return true;
    }

    public void ShowRoleDWordCount()
    {
        for (int i = 0; i < 51; i++)
        {
            D.log(string.Format("RoleCountDWord : {0} Now : {1}", i, mNowRoleDWordCountAy[i]));
        }
    }

    /// <summary>
    /// 設定TimeCount次數
    /// </summary>
    public double GetRoleTimeCount(byte idx)
    {
        // Returns 0 for an index CheckAyIdx rejects. That result looks the same as a stored 0 or
        // as an index not yet fetched, since unset entries are 0.
        return GFunction.CheckAyIdx(mRoleTimeCountAy, idx) ? mRoleTimeCountAy[idx] : 0;
    }

    public void SetRoleTimeCount(byte idx, double now)
    {
        if (GFunction.CheckAyIdx(mRoleTimeCountAy, idx))
        {
            GUtil.SetFlag(mGetTimeCountFlag, idx, true);
            mRoleTimeCountAy[idx] = now;
        }
    }

    public void ClearRoleTimeCount(byte idx)
    {
        if (GFunction.CheckAyIdx(mRoleTimeCountAy, idx))
        {
            GUtil.SetFlag(mGetTimeCountFlag, idx, false);
            mRoleTimeCountAy[idx] = 0;
        }
    }

    public void Send_RoleTimeCountInfo(byte idx, RoleTimeCountCallBack callback)
    {
        Send_RoleTimeCountInfo(new byte[] { idx }, callback);
    }

    /// <summary>
    /// Same flow as the byte version, using mGetTimeCountFlag and mTimeGetList and sending under
    /// ArchiveOption.CSGetRoleTimeCount.
    /// </summary>
    public void Send_RoleTimeCountInfo(byte[] idx, RoleTimeCountCallBack callback)
    {
        if (idx.Length == 0)
        {
            if (callback != null)
                callback(false, null);
            callback = null;
            return;
        }

        var newSend = new CSAskCallBack<byte, RoleTimeCountCallBack>();
        newSend.CallBack = callback;

        for (int i = 0; i < idx.Length; ++i)
        {
            mCheckIdx = idx[i];
            newSend.GetList.Add(mCheckIdx);

            if (!GUtil.GetFlag(mGetTimeCountFlag, mCheckIdx))
                newSend.SendList.Add(mCheckIdx);
        }

        if (newSend.SendList.Count == 0)
        {
            RecRoleTimeCount(newSend);
            return;
        }

        mTimeGetList.Add(newSend);

        TPacket.PushByte((byte)newSend.SendList.Count);
        for (int i = 0; i < newSend.SendList.Count; i++)
        {
            TPacket.PushByte(newSend.SendList[i]);
        }

        GSocket.SendMsg((ushort)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (ushort)ArchiveOption.CSGetRoleTimeCount, true, null);
    }

    /// <summary>
    /// Each entry is an index byte followed by a double. Unlike words and dwords, these values are
    /// not passed to ArchSys. No full-snapshot handler exists for time counts.
    /// </summary>
    public void Protocol_RecRoleTimeCounts(ref ByteArray buf)
    {
        var getNum = TPacket.GetBufToByte(ref buf);

        byte Idx;
        double now;
        for (int i = 0; i < getNum; ++i)
        {
            Idx = TPacket.GetBufToByte(ref buf);
            now = TPacket.GetBufToDouble(ref buf);

            SetRoleTimeCount(Idx, now);

            ShowChangeMessage((byte)RoleCountType.TimeCount, Idx);
        }

        int Removelndex = 0;
        var Count = mTimeGetList.Count;
        for (int i = 0; i < Count; ++i)
        {
            if (RecRoleTimeCount(mTimeGetList[Removelndex]))
                mTimeGetList.RemoveAt(Removelndex);
            else
                ++Removelndex;
        }
    }

    public bool RecRoleTimeCount(CSAskCallBack<byte, RoleTimeCountCallBack> callbackInfo)
    {
        for (int i = 0; i < callbackInfo.GetList.Count; ++i)
        {
            if (!GUtil.GetFlag(mGetTimeCountFlag, callbackInfo.GetList[i]))
                return false;
        }

        var ay = new Dictionary<byte, sRoleTimeCountInfo>(callbackInfo.GetList.Count);
        for (int i = 0; i < callbackInfo.GetList.Count; ++i)
        {
            mCheckIdx = callbackInfo.GetList[i];
            ay.Add(mCheckIdx, new sRoleTimeCountInfo(mCheckIdx, mRoleTimeCountAy[mCheckIdx]));
        }

        if (callbackInfo.CallBack != null)
            callbackInfo.CallBack(true, ay);
        callbackInfo.Clear();
        return true;
    }
}
