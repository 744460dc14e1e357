/*
 * Caches, per EUISell interface id, the currency kind, next price, use count and universal value
 * that the server reports, and sends the requests that query or spend them. Send_UIQuery sends
 * only the ids missing from the cache, or all of them when asked, and queues the request.
 * Protocol_RecUIQuery fills the cache and answers the oldest queued request, so replies must
 * arrive in the order the requests were sent. Send_UIConsume needs an entry already cached by a
 * query, checks that the player can afford nextPrice, keeps one pending callback and sends the
 * spend. Protocol_RecUIConsumer reports the result and clears that callback.
 * Protocol_RecUpdateMoney refreshes a cached price without any callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIConsumeSys : Singleton<UIConsumeSys> 
{
    /// <summary>
    /// One cached entry per id. Shared is filled from the use count in query replies, and Universal
    /// from the word that comes with each reply.
    /// </summary>
    public class UIConsumerData
    {
        public EUISell consumerId;
        public ushort usekind;
        public uint nextPrice;
        public uint Shared;
        public ushort Universal;

        public UIConsumerData()
        { }
        /// <summary>
        /// This overload is chosen when the third argument is a ushort, as in
        /// Protocol_RecUIConsumer and Protocol_RecUpdateMoney. It leaves Shared untouched.
        /// </summary>
        public void SetPrice(ushort kind, uint price, ushort universal)
        {
            this.usekind = kind;
            this.nextPrice = price;
            this.Universal = universal;
        }
        /// <summary>
        /// This overload is chosen for a uint third argument and leaves Universal untouched.
        /// </summary>
        public void SetPrice(ushort kind, uint price, uint shared)
        {
            this.usekind = kind;
            this.nextPrice = price;
            this.Shared = shared;
        }
    }

    /// <summary>
    /// Holds the id being examined in Send_UIQuery's loop and keeps the last one afterwards.
    /// </summary>
    EUISell mCheckSell;
    public delegate void UIConsumerCallback(bool success, EUISell id);
    public delegate void UIQueryCallback(bool success, EUISell[] id);

    UIConsumerCallback uiConsumerCallback;
    /// <summary>
    /// Pending queries in send order. Each reply to PCMD_UI_USE_TIMES completes or fails the entry
    /// at index 0.
    /// </summary>
    private List<CSAskCallBack<EUISell, UIQueryCallback>> uiQueryCallBack = new List<CSAskCallBack<EUISell, UIQueryCallback>>();
    private Dictionary<EUISell, UIConsumerData> uiConsumer = new Dictionary<EUISell, UIConsumerData>();

	public UIConsumeSys(){}

    /// <summary>
    /// These getters return 0 for ids never cached, which looks the same as a cached zero. Entries
    /// are added only by SetUIConsumerTimes.
    /// </summary>
    public uint GetUIConsumerNextPrice(EUISell uiConsumerId)
    {
        return uiConsumer.ContainsKey(uiConsumerId)? uiConsumer[uiConsumerId].nextPrice : 0;
    }

    /// <summary>
    /// Returns the use count that Protocol_RecUIQuery stored.
    /// </summary>
    public uint GetUIConsumerShaed(EUISell uiConsumerId)
    {
        return uiConsumer.ContainsKey(uiConsumerId) ? uiConsumer[uiConsumerId].Shared : 0;
    }

    public ushort GetUIConsumerUniversal(EUISell uiConsumerId)
    {
        return uiConsumer.ContainsKey(uiConsumerId) ? uiConsumer[uiConsumerId].Universal : (ushort)0;
    }

    /// <summary>
    /// Drops queued queries without calling their callbacks. A reply arriving afterwards finds an
    /// empty queue and only updates the cache.
    /// </summary>
    public void Clear()
    {
        uiQueryCallBack.Clear();
        uiConsumer.Clear();
        uiConsumerCallback = null;
    }

    /// <summary>
    /// Answers success with every requested id, whether cached or freshly sent, in request order,
    /// then calls Clear on the request object.
    /// </summary>
    public void RecUIQuery(CSAskCallBack<EUISell, UIQueryCallback> callbackInfo)
    {
        EUISell[] backList = new EUISell[callbackInfo.GetList.Count];
        for (int i = 0; i < callbackInfo.GetList.Count;i++ )
        {
            backList[i] = callbackInfo.GetList[i];
        }
        if (callbackInfo.CallBack != null)
        {
            callbackInfo.CallBack(true, backList);
        }
        callbackInfo.Clear();
    }

    /// <summary>
    /// Upserts: an existing entry object is updated in place, otherwise a new one is added under
    /// consumerId. The shared argument receives the use count.
    /// </summary>
    public void SetUIConsumerTimes(EUISell consumerId, ushort kind, uint nextPrice, uint shared, ushort universal)
    {
        if (uiConsumer.ContainsKey(consumerId))
        {
            UIConsumerData data = uiConsumer[consumerId];
            data.usekind = kind;
            data.nextPrice = nextPrice;
            data.Shared = shared;
            data.Universal = universal;
            uiConsumer[data.consumerId] = data;
        }
        else
        {
            UIConsumerData data = new UIConsumerData();
            data.consumerId = consumerId;
            data.usekind = kind;
            data.nextPrice = nextPrice;
            data.Shared = shared;
            data.Universal = universal;
            uiConsumer.Add(data.consumerId, data);
        }
    }

    /// <summary>
    /// Wraps the single id and its universal value in one-element arrays, so universal[0] goes with
    /// the id if it is sent.
    /// </summary>
    public void Send_UIQuery(EUISell consumerId, UIQueryCallback callback = null, bool allwassend = false, ushort universal = 0)
    {
        Send_UIQuery(new EUISell[] { consumerId }, callback, allwassend, new ushort[] {universal});
    }

    /// <summary>
    /// Example: ids {A, B, C} with only B cached and allwassend false gives SendList {A, C} and
    /// sendIndex {0, 2}. A is then sent with universal[0] and C with universal[2]. If nothing needs
    /// sending, the callback runs before this method returns.
    /// </summary>
    public void Send_UIQuery(EUISell[] consumerIds, UIQueryCallback callback = null, bool allwassend = false, params ushort[] universal)
    {
        CSAskCallBack<EUISell, UIQueryCallback> callbackInfo = new CSAskCallBack<EUISell, UIQueryCallback>();
        callbackInfo.CallBack = callback;
        List<int> sendIndex = new List<int>();
        for (int i = 0; i < consumerIds.Length; i++)
        {
            // universal is indexed by the position in consumerIds; sendIndex keeps that position
            // for each id in SendList. An array shorter than consumerIds but not empty can throw.
            mCheckSell = consumerIds[i];
            callbackInfo.GetList.Add(mCheckSell);
            if (allwassend || !uiConsumer.ContainsKey(mCheckSell))
            {
                callbackInfo.SendList.Add(mCheckSell);
                sendIndex.Add(i);
            }
        }
        // Nothing to fetch, so the request is answered from the cache without being queued. The
        // queue therefore holds only requests that were actually sent.
        if (callbackInfo.SendList.Count == 0)
        {
            RecUIQuery(callbackInfo);
            return;
        }
        // Queued before sending, so the reply handler finds it at index 0 when it is the only
        // pending request.
        uiQueryCallBack.Add(callbackInfo);

        // Payload: one count byte, then for each id a byte id and a word universal value. An empty
        // universal array sends 0 for each id.
        TPacket.PushByte((byte)callbackInfo.SendList.Count);
        for (int i = 0; i < callbackInfo.SendList.Count; i++)
        {
            TPacket.PushByte((byte)callbackInfo.SendList[i]);
            if (universal.Length != 0)
            {
                TPacket.PushWord(universal[sendIndex[i]]);
            }
            else
            {
                TPacket.PushWord((short)0);
            }
        }
        GSocket.SendMsg((int)PacketCMDType.PCMD_TYPE_UI_USE_TIMES, (byte)PacketCMD.PCMD_UI_USE_TIMES);
    }

    public void Send_UIConsume(EUISell consumerId, UIConsumerCallback callback = null, ushort universal = 0)
    {
        Send_UIConsume(consumerId, default(ByteArray), callback, universal);
    }

    /// <summary>
    /// Requires the id to have been cached by an earlier query. Otherwise it logs an error and
    /// returns without calling back.
    /// </summary>
    public void Send_UIConsume(EUISell consumerId, ByteArray buf, UIConsumerCallback callback = null, ushort universal = 0)
    {
        UIConsumerData data;
        if (!uiConsumer.TryGetValue(consumerId, out data))
        {
            D.error("Send_UIConsume Get Data Error : " + consumerId);
            return;
        }

        // The affordability check uses the cached currency kind and nextPrice. When it fails, a
        // hint is shown, nothing is sent and the callback is not called.
        if (false == GFunction.CheckItemValueEnough(Convert.ToByte(data.usekind), data.nextPrice))
        {
            GFunction.NotEnoughHint(EnumUtil.ToEnum<ItemSys.eItemValueKind>(data.usekind));
            return;
        }

        // Only one consume callback is kept. A second send before the reply replaces the first,
        // and the reply calls whichever one is stored.
        uiConsumerCallback = callback;

        // Payload: byte id, word universal, then the extra buffer bytes only when buf has any.
        TPacket.PushByte((byte)consumerId);
        TPacket.PushWord(universal);
        if (buf.Size > 0) { TPacket.PushBuf(buf); }

        GSocket.SendMsg((int)PacketCMDType.PCMD_TYPE_UI_USE, (byte)PacketCMD.PCMD_USE);
    }

    /// <summary>
    /// Each record is 27 bytes: 1 id, 2 universal, 1 kind, 4 price, 3 platform date, 3 game date, 1
    /// count type, 8 double and 4 use count. The fields must be read in exactly this order.
    /// </summary>
    public void Protocol_RecUIQuery(ref ByteArray buf)
    {
        // State is fixed at 1 here, so only a zero record count takes the failure branch. That
        // branch fails the oldest queued query with a null list.
        byte State = 1;
        byte Count = TPacket.GetBufToByte(ref buf);
        if (State == 0 || Count == 0)
        {
            D.warn("Get UIConsume Query Error");
            if(uiQueryCallBack.Count > 0)
            {
                if (uiQueryCallBack[0].CallBack != null)
                {
                    uiQueryCallBack[0].CallBack(false, null);
                }
                uiQueryCallBack[0].Clear();
                uiQueryCallBack.RemoveAt(0);
            }
            return;
        }
        EUISell consumerId = EUISell.None;
        byte kind = 0;
        uint price = 0;

        byte year = 0;
        byte month = 0;
        byte day = 0;
        byte hour = 0;
        double exceed = 0.0;
        uint timecount = 0;
        ushort universal = 0;
        for (int i = 0; i < Count; i++)
        {
            // 介面類型
            consumerId = (EUISell)TPacket.GetBufToByte(ref buf);
            universal = TPacket.GetBufToWord(ref buf);
            // 消費貨幣類型
            kind = TPacket.GetBufToByte(ref buf);
            // 本次消費貨幣數量
            price = TPacket.GetBufToDWord(ref buf);
            // 歸零時間平台年
            year = TPacket.GetBufToByte(ref buf);
            // 歸零時間平台月
            month = TPacket.GetBufToByte(ref buf);
            // 歸零時間平台日
            day = TPacket.GetBufToByte(ref buf);
            // Both reset dates go to RoleCountSys one after the other, platform first and then
            // game, and every record repeats these calls.
            Singleton<RoleCountSys>.Inst.SetRoleCount(year, month, day);
            // 歸零時間遊戲年
            year = TPacket.GetBufToByte(ref buf);
            // 歸零時間遊戲月
            month = TPacket.GetBufToByte(ref buf);
            // 歸零時間遊戲日
            day = TPacket.GetBufToByte(ref buf);
            Singleton<RoleCountSys>.Inst.SetRoleCount(year, month, day);

            // 時間計數類型
            hour = TPacket.GetBufToByte(ref buf);
            // 時間計數數值
            exceed = TPacket.GetBufToDouble(ref buf);
            Singleton<RoleCountSys>.Inst.SetRoleTimeCount(hour, exceed);
            // 使用次數計數
            timecount = TPacket.GetBufToDWord(ref buf);

            // The use count read last goes into the entry's Shared field.
            SetUIConsumerTimes(consumerId, kind, price, timecount, universal);
        }

        // Once all records are cached, the oldest queued request is answered. Its ids also include
        // any that were served from the cache.
        if(uiQueryCallBack.Count > 0)
        {
            RecUIQuery(uiQueryCallBack[0]);
            uiQueryCallBack.RemoveAt(0);
        }
    }

    /// <summary>
    /// Only State 1 carries id, universal, kind and next price, and State 7 carries one extra error
    /// byte. The other states carry nothing that is read here.
    /// </summary>
    public void Protocol_RecUIConsumer(ref ByteArray buf)
    {
        byte State = TPacket.GetBufToByte(ref buf);
        EUISell type = EUISell.None;
        switch (State)
        {
            case 1:
                type = (EUISell)TPacket.GetBufToByte(ref buf);
                
                ushort universal = TPacket.GetBufToWord(ref buf);
                byte kind = TPacket.GetBufToByte(ref buf);
                uint nextPrice = TPacket.GetBufToDWord(ref buf);
                // Updates kind, price and Universal for a cached id and leaves Shared as it was.
                // An id that is not in the cache is not added.
                if (uiConsumer.ContainsKey(type))
                {
                    uiConsumer[type].SetPrice(kind, nextPrice, universal);
                }
                D.log(string.Format("介面消費成功 : {0}", type));

                // A successful retroactive sign-in also reloads the daily sign-in data.
                if (type == EUISell.RetroactiveSignIn)
                {
                    Singleton<DailySignInSys>.Inst.LoadSignInData();
                }
                break;
            case 2:    //此功能尚未開啟
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(980069));
                break;
            case 3:    //今日已經不能使用
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(980070));
                break;
            case 4:     //今日已達遠征上限
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(320579));
                break;
            case 5:     //今日已達遠徵所需戰力上限
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(320578));
                break;
            case 6:     //已開啟遠徵 不可再次開啟
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(320577));
                break;
            case 7:
                byte errocode = TPacket.GetBufToByte(ref buf);
                switch (errocode)
                {
                    case 1:
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(21149));
                        break;
                    case 2:
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(28104));
                        break;
                    default:
                        break;
                }
                break;
            case 8:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(980071));
                break;          // 挑戰倉庫密碼 : 還有鎖住中
            case 9:

                break;          // 挑戰倉庫密碼 : 重置鎖定時間成功
            case 11:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(980072));
                break;          // 充值失敗 : 此次登入無法再次充值
            case 14:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(28081));
                break;
            case 15:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(28079));
                break;
            case 16:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(28080));
                break;
            case 17:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(21747));
                break;
            case 18:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(21748));
                break;
            case 20:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(100535));
                break;
            case 21:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(100534));
                break;
            case 22:
                D.log("無法重置遠征");
                break;
            case 23:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, GText.Get(210628));
                break;
            // Unlisted states, such as 10, 12, 13 or 19, show a generic message formatted with the
            // state number.
            default:        //其他錯誤
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, string.Format(GText.Get(980073), State));
                break;
        }

        // Runs for every state and reports success only when State is 1. For any other state, type
        // stays EUISell.None. Clearing the callback afterwards makes it fire once.
        if (uiConsumerCallback != null)
        {
            uiConsumerCallback(State == 1, type);
        }
        uiConsumerCallback = null;
    }

    /// <summary>
    /// Uses the same layout as the State 1 body of Protocol_RecUIConsumer, but without a state byte
    /// and without touching the consume callback.
    /// </summary>
    public void Protocol_RecUpdateMoney(ref ByteArray buf)
    {
        EUISell type = (EUISell)TPacket.GetBufToByte(ref buf);
        ushort universal = TPacket.GetBufToWord(ref buf);
        byte kind = TPacket.GetBufToByte(ref buf);
        uint nextPrice = TPacket.GetBufToDWord(ref buf);
        if (uiConsumer.ContainsKey(type))
        {
            uiConsumer[type].SetPrice(kind, nextPrice, universal);
        }
    }

}
