/*
 * Keeps the client's view of server-run activities: it caches one ActivePackage per act id, sends
 * query, update, play and prize requests through GSocket with message group 15, and hands each
 * server reply to the system that owns that activity. Send_UpdateActive creates or reuses a cache
 * entry and queues an ActiveGet for callers waiting on it; Protocol_RecQueryActive fills the cache
 * from sActInfo records and then drains that queue, while Protocol_RecQueryFail drains entries for
 * a failed id. mTempActive is a scratch slot that several methods overwrite, so its value only
 * holds within one call. Helpers that depend on the scene switch on SceneSys.LimitID to pick
 * texts, leaderboards, help pages and exit portals, and a separate list keeps guild-war scores
 * ranked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MyIails;

/// <summary>
/// 在伺服器運作的活動
/// </summary>
public class ActiveSys : Singleton<ActiveSys>, IWatcher<ESceneStatus>
{
    /// <summary> 存取全部活動 (只接受一個通知)</summary>
    private ActivePackage mTempActive = null;
    /// <summary> 存取通知全部活動後還要處理的部分(受限於多一個以上的通知需求)</summary>
    private List<ActiveGet> mActiveGetList = new List<ActiveGet>();
    /// <summary> 存取全部活動</summary>
    private Dictionary<ushort, ActivePackage> mActiveAy = new Dictionary<ushort, ActivePackage>();
    /// <summary> 存取Guild War的軍團資訊</summary>
    private List<GuildWarActiveInfo> mGuildWarInfoList = new List<GuildWarActiveInfo>();

    /// <summary>
    /// Scratch value for GetUseActiveItemTime; it holds the last computed remaining time and is
    /// overwritten on each call with LimitID 23.
    /// </summary>
    TimeSpan mTimeSpan = new TimeSpan();

    /// <summary> 活動編號 (the number after the last underscore is the act id)</summary>
    public enum eActiveID
    {
        LevelLimitedShop_13 = 13,
    }

    /// <summary> 獎勵編號; StartPrize_0 is the prize id of an act with no prize table</summary>
    public enum ePrizeID
    {
        StartPrize_0 = 0,
    }

    #region Init

    protected override void Init()
    {
        // Registers this watcher with NotifyManager, which is how OnStateChange at the end of the
        // class gets scene status changes.
        Singleton<NotifyManager>.Inst.Register(this);
	}

    protected override void OnDestroyInst()
    {
        // Paired with Init so NotifyManager no longer holds this instance once the singleton is
        // destroyed.
        Singleton<NotifyManager>.Inst.UnRegister(this);
    }

    /// <summary>
    /// Queued ActiveGet entries are dropped here without their callbacks being invoked, so any
    /// caller still waiting on an update gets no answer.
    /// </summary>
    public void Clear()
    {
        mTempActive = null;
        mActiveGetList.Clear();
        mActiveAy.Clear();
        mGuildWarInfoList.Clear();
    }

	#endregion

	#region Clear

	public void ActiveEnd( ushort actid )
	{
		// Act ids 47 to 51 all share AttackCitySys state, so the end of any one of them resets it;
		// every other id is ignored.
		switch( actid )
		{
			case 47:
			case 48:
			case 49:
			case 50:
			case 51:
				Singleton<AttackCitySys>.Inst.Clear();
				break;

		}
	}

	#endregion

	#region Send

	/// <summary>發送:查詢</summary>
    public void Send_ActiveQuery(ActiveQueryCallback callback = null)
    {
		GSocket.SendMsg(15, 1, true);
    }

    /// <summary>發送:更新單一 集魂副本/招財進寶/感恩有禮/活動小遊戲/限定慶典 資訊</summary>
    public void Send_UpdateActive(ushort id, ActiveUpdateCallback callback = null)
    {
        // A placeholder package is cached before any server data arrives, so later lookups by this
        // id find an entry even while the request is still pending.
        if (!mActiveAy.ContainsKey(id))
        {
            mTempActive = new ActivePackage(id);
            mActiveAy.Add(id, mTempActive);
        }
        else
        {
            mTempActive = mActiveAy[id];
        }
		
        // The callback gets success and the cached package at once; nothing is queued and no
        // request goes out.
        if (mTempActive.ActKind == 0)// 不是活動 略過
        {
            if (callback != null)
            {
                callback(true, mTempActive);
            }
            return;
        }
		
        // isSend is true when a request for this id is already waiting for its reply in
        // mActiveGetList.
        bool isSend = mActiveGetList.FindIndex(x => x.UpdateId == id) >= 0;
		
        // The first request for an id is always queued, even with a null callback; repeats are
        // queued only when they bring a callback. Example: call 1 with no callback queues and
        // sends, call 2 with a callback queues only, call 3 with no callback does nothing.
        if (!isSend || (isSend && callback != null))
        {
            ActiveGet tempActiveGet = new ActiveGet();
            tempActiveGet.UpdateId = id;
            tempActiveGet.CallBack = callback;
            mActiveGetList.Add(tempActiveGet);
        }
        if (isSend)  return;	//如果有發送過抓資料   無論成功失敗   會直接跳到callback 本次就略過
        // IsNew is cleared before sending, which is the flag the reply handler later checks before
        // firing queued callbacks.
        mTempActive.IsNew = false;	//如果沒有發送過
        mActiveAy[id] = mTempActive;

		// The request payload is only the act id, pushed as a word.
		TPacket.PushWord(id);
		GSocket.SendMsg(15, 2, true);
        D.log(string.Format("******** Send Active : {0} ********", id.ToString()));
    }

	/// <summary> 發送:進行指定活動</summary>
    public void Send_PlayActive(ushort id, ActivePlayCallback callback = null)
    {
        // TryGetValue also writes mTempActive, leaving it at its default when the id is not
        // cached.
        if (!mActiveAy.TryGetValue(id, out mTempActive))
        {
            ShowActiveErrorMessage(2); // 活動資訊有誤
            if (callback != null)
            {
                callback(false);
            }
            return;
        }
        // When CanPlay(true) refuses, the method returns without sending and without invoking the
        // callback.
        if (!mTempActive.CanPlay(true))
            return;

		TPacket.PushWord(id);
		GSocket.SendMsg(15, 3, true);
    }

    /// <summary> 發送:進行指定活動</summary>
    public void Send_PlayActive(ushort id, ByteArray buf)
    {
		// This overload does not check the cache; it sends the id followed by the extra bytes, or
		// the id alone when the buffer is empty.
		TPacket.PushWord(id);
		if (buf.Size > 0)
			TPacket.PushBuf(buf);
		GSocket.SendMsg(15, 3, true);
    }
	

	/// <summary> 發送:要領取活動獎勵  </summary>
    public void Send_TackActivePrize(ushort id)
    {
        // Delegates with a new ByteArray as the extra payload, so the request goes out as message
        // 15-4 like the overload below.
        Send_TackActivePrize(id, new ByteArray());
    }
    /// <summary> 發送:要領取活動獎勵  </summary>
    public void Send_TackActivePrize(ushort id, ByteArray buf)
    {
		TPacket.PushWord(id);
		if (buf.Size > 0)
			TPacket.PushBuf(buf);
		GSocket.SendMsg(15, 4, true);
    }
	#endregion


	#region Receice

	/// <summary>收到:請求活動完成</summary>
	public void Protocol_RecQueryActive (ref ByteArray buf)
	{
		// The record count is a single byte, so one reply carries at most 255 activity records.
		byte activeCount = TPacket.GetBufToByte(ref buf);
		ushort dataActiveID = 0;
		ushort actID = 0;
        sActInfo info = new sActInfo();

		for (int i = 0; i < activeCount; i++)
		{
            // A record that fails to parse stops the loop; records already applied stay in the
            // cache and the queued callbacks are still processed below.
            if (TPacket.GetBufToType<sActInfo>(ref buf, ref info))
			{
				dataActiveID = info.Idx;
                // info.Idx indexes the act data table; the cache is keyed by the ActID that GData
                // maps it to, not by Idx.
                actID = Singleton<GData>.Inst.GetActData(dataActiveID).ActID;
				if ( !mActiveAy.ContainsKey(actID ) )
				{
                    // Only packages first created here are marked IsNew; existing entries are
                    // refreshed through ReSetInfo instead.
                    ActivePackage temp = new ActivePackage(actID, info);
					temp.IsNew = true;
                    mActiveAy.Add(actID, temp);
				}
				else
				{
                    mActiveAy[actID].ReSetInfo(info);
				}
			}
			else
			{
				D.error( "Get Active Info Error !!" );
				break;
			}
		}

		// tempIndex moves forward only when an entry is kept, because RemoveAt shifts the next
		// entry into the same slot; the loop runs the original Count times, so each entry is
		// visited once. Example: [A callback and IsNew, B no callback, C callback not new] leaves
		// only C, at index 0.
		int tempIndex = 0;
		for (int i = 0, max = mActiveGetList.Count; i < max; i++)
		{
			if (mActiveGetList[tempIndex].CallBack != null)
			{
				if ( mActiveAy.ContainsKey(mActiveGetList[ tempIndex ].UpdateId ) )
				{
					if (mActiveAy[mActiveGetList[tempIndex].UpdateId].IsNew)
					{
						// The callback gets success with the cached package; entries whose id is
						// missing from the cache are removed below without any callback.
						mActiveGetList[tempIndex].CallBack(true, mActiveAy[mActiveGetList[tempIndex].UpdateId]);
						mActiveGetList[tempIndex].Clear();
						mActiveGetList.RemoveAt(tempIndex);
					}
					else
					{
						++tempIndex;
					}
				}
				else
				{
					mActiveGetList[tempIndex].Clear();
					mActiveGetList.RemoveAt(tempIndex);
				}

			}
			else
			{
				mActiveGetList[tempIndex].Clear();
				mActiveGetList.RemoveAt(tempIndex);
			}

		}

	}
	/// <summary>收到:請求活動失敗</summary>
	public void Protocol_RecQueryFail (ushort QueryID )
	{
		// Same index scheme as the drain in Protocol_RecQueryActive. Example with QueryID 5: [5
		// with callback, 7 with callback, 5 without] fires (false, null) for the first, keeps 7
		// and removes the last.
		int tempIndex = 0;
		for (int i = 0, max = mActiveGetList.Count; i < max; i++)
		{
			// An entry with a null callback is removed when it matches QueryID and skipped
			// otherwise.
			if (mActiveGetList[tempIndex].CallBack != null)
			{
				if (mActiveGetList[tempIndex].UpdateId == QueryID )
				{
					mActiveGetList[tempIndex].CallBack(false, null);
					mActiveGetList[tempIndex].Clear();
					mActiveGetList.RemoveAt(tempIndex);
				}
				else
				{
					++tempIndex;
				}
			}
			else if (mActiveGetList[tempIndex].UpdateId == QueryID)
			{
				mActiveGetList[tempIndex].Clear();
				mActiveGetList.RemoveAt(tempIndex);
			}
			else
			{
				++tempIndex;
			}
		}
	}

	/// <summary>收到:嘗試進行活動後的回應</summary>
	public void Protocol_RecPlayActive(ref ByteArray buf)
	{
		// Reply layout is a result byte followed by the action id as a word; 1 means success and
		// any other value is an error code.
		byte result = TPacket.GetBufToByte(ref buf);
		ushort actionID = TPacket.GetBufToWord(ref buf);

		switch (result)
		{
			case 1:
				D.log("S:15-3-1進行活動成功 ActionID = {0}", actionID);
				
				// Action 1 both reloads sign-in data here and plays the hit sound in the switch
				// below.
				if( actionID == 1 )
				{
					Singleton<DailySignInSys>.Inst.LoadSignInData();
				}

				switch (actionID)
				{
					case 1:
						MonoSingleton<MultimediaSys>.Inst.PlayAudio((ushort)EAudio.Hit_Egg, MultimediaSys.PlayMode.PlayOneShot, 1f);		//洗灰音效之處
						break;
					
					//回歸者禮包 送的成功
					case 10:
					case 64:
						Singleton<CelebrationActiveSys>.Inst.RecPlayActive( actionID );
						break;
					
					case 40:
						
						Singleton<LimitedProductSys>.Inst.UI.SetShowControl();
						break;

					//送出開始的通知 並關閉UI
					case 19:
						Singleton<FeedBoBoSys>.Inst.Game.Ready();
						break;
				}
				break;
			default:
				// Error codes from a play request use the play texts (type 0) for codes 5, 6 and
				// 10.
				ShowActiveErrorMessage(result);
				break;
		}
	}

	/// <summary>收到:已取得活動獎勵</summary>
	public void Protocol_RecTakeActivePrize(ref ByteArray buf)
	{
		// Same layout as the play reply: result byte, then action id word.
		byte result = TPacket.GetBufToByte(ref buf);
		ushort actionID = TPacket.GetBufToWord(ref buf);

		switch (result)
		{
			case 1:
				D.log("S:15-4-1活動領獎成功 ActionID = {0}", actionID);
				switch (actionID)
				{
					case 1:
						Singleton<DailySignInSys>.Inst.LoadSignInData();
						break;
						
					//獲得結盟獎勵
					case 7:
					case 31:
					case 32:
					case 34:
					case 35:
						// These faction-related actions and action 36 all refresh faction data
						// with the same call.
						Singleton<FactionSys>.Inst.ObtainFactionData(false);
						break;
						
					case 36:
						Singleton<FactionSys>.Inst.ObtainFactionData(false);
						break;
					
					case 9:
					//回歸者禮包 10
					case 10:
					//快速登入獎勵 11
					case 11:
					//活動小遊戲：挖寶 12
					case 12:
					case 13:
					//活動小遊戲：仙境冒險遊戲完成 14
					case 14:
					//活動小遊戲：感恩有禮 15
					case 15:
					//合格型登入獎勵(第一個快速登入獎勵活動) 54
					case 54:
					//合格型登入獎勵(第二個快速登入獎勵活動) 55
					case 55:
					//合格型登入獎勵(第一個快速登入獎勵活動送的兌換物) 56
					case 56:
					//合格型登入獎勵(第二個快速登入獎勵活動送的兌換物) 57
					case 57:
					case 58:
					case 59:
					//活動小遊戲：禮物堆疊遊戲 60
					case 60:
					
					//活動小遊戲：末日碎片尋寶 61
					case 61:
					//活動小遊戲：末日碎片夾娃娃 62
					case 62:
					//活動小遊戲：「戶外尋秘」碎片尋寶活動
					case 63:
					//活動小遊戲：「戶外尋秘」碎片夾娃娃
					case 64:
						Singleton<CelebrationActiveSys>.Inst.RecTakeActivePrize( actionID );
						break;
					
					//線上禮包 活動領獎回覆
					case 17:
						//做目前在UI上的判定
						if ( MonoSingleton<UGUIManager>.Inst.IsUIVisible( (byte)EUI.PurchasePackageUI))
						{
							Singleton<PurchaseSys>.Inst.RefreashFirstPurchaseUI();
						}
						break;

					case 20://請求領取結果
                        // For actions 20 and 19 the reply carries extra fields after the action
                        // id, and they must be read in this order.
                        byte type = TPacket.GetBufToByte(ref buf);
						bool bCrit = TPacket.GetBufToBool(ref buf);
						Singleton<OnLinePrizzeSys>.Inst.DrawCardResult(type, bCrit);
						break;

					case 19://餵養
						byte feed = TPacket.GetBufToByte(ref buf);
						Singleton<FeedBoBoSys>.Inst.GetReward(feed);
						break;

					case 21://特別獎勵領取
						Singleton<OnLinePrizzeSys>.Inst.ReceiveSpecialData();
						break;

					case 22://裝備升星活動首次登入10次以上獎勵領取結果
					case 65://破65等大冒險送課 10倍儲值領取
						Singleton<CelebrationEventSys>.Inst.FinalRewardReceiveCallback( true );
						break;

					case 23:
					case 24:
					case 25:
					case 26:
					case 27:
					//10倍回饋開放 五個活動領取結果
					case 66:
					case 67:
					case 68:
					case 69:
					case 70:
						Singleton<CelebrationEventSys>.Inst.ActiveEventReceiveCallback( true );
						break;
				}
				break;
			default:
				// While UI 90 is visible its waiting state is cleared before the error is shown.
				if( MonoSingleton<UGUIManager>.Inst.IsUIVisible( 90 ) )
				{
					//event page 有開啟 關閉loading
					Singleton<CelebrationEventSys>.Inst.UpdateWaitStateClear();
				}
				// Type 1 selects the prize-claim texts for codes 5, 6 and 10.
				ShowActiveErrorMessage(result, 1);
				break;
		}
	}

	#endregion
	#region Receive_Function

    /// <summary>
    /// 顯示活動的錯誤訊息 
	/// type 為  0 = 進行活動 1 = 領取獎勵
    /// </summary>
    private void ShowActiveErrorMessage(byte kind, byte type = 0)
    {
        // kind is the server result code, or 2 when Send_PlayActive finds no cached package. Codes
        // 5, 6 and 10 pick their text by type, 18 only logs a warning, and any unlisted code is
        // formatted into text 980024.
        switch (kind)
        {
            case 2:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210613));break;
            case 3:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(38258)); break;
            case 4:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210614)); break;
            case 5:	if (type == 0)
						Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210615));  //不滿足活動條件 
						else Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210616));   //不滿足領獎條件 
					break;
			case 6:	if (type == 0)
						Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(980018));//不在活動開啟時間 
						else Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(980019));
					break;
			case 7: Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(38262)); break;
			case 8: Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(980020)); break;
			case 9: Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(980021)); break;
			case 10:if (type == 0)
						Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210617));//服器提示：已經領取過活動內的獎勵
						else Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(220036));// "該獎勵每週只能領取一次"
					break;
			case 11:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210618)); break;//進行感恩活動次數達到今日上限
			case 12:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210619)); break;//體力不足
			case 13:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210620)); break;//鑽石不足
			case 14:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(980022)); break;
			case 15:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(980023)); break;
			case 16:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210621)); break;//沒入軍團
			case 17:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210622)); break;//沒有金錠
			case 18:	D.warn( "沒軍團" ); break;
			case 19:	Singleton<GMessage>.Inst.ShowMessage(EMessageType.Argument, GText.Get(210628)); break;//你今日已經進行過此項活動
			default:	Singleton<GMessage>.Inst.ShowMessage( EMessageType.Argument, string.Format(GText.Get(980024), kind)); break;//不明錯誤的錯誤訊息顯示 
        }
    }

    #endregion

    #region 後台

    // 15-2
    public void Protocol_RecSetActInfo(ref ByteArray buf)
    {
        D.warn("後台改寫資料");

        // Each record is read in a fixed order: act data, then prize values, then prize types; a
        // wrong count or length shifts every later field.
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            // The existing act data is looked up by id; ActID, PrizeID and every ValueAy element
            // are overwritten from the buffer, so the buffer must hold exactly ValueAy.Length
            // dwords.
            sActData actData = new sActData(false);
            ushort id = TPacket.GetBufToWord(ref buf);
            actData = Singleton<GData>.Inst.GetActData(id);
            actData.ActID = TPacket.GetBufToWord(ref buf);
            actData.PrizeID = TPacket.GetBufToWord(ref buf);
            for (int j = 0; j < actData.ValueAy.Length; j++)
            {
                actData.ValueAy[j] = TPacket.GetBufToDWord(ref buf);
            }
            Singleton<GData>.Inst.LoadServerActData(actData);

            sActPrize actPriz = new sActPrize(false);
            id = TPacket.GetBufToWord(ref buf);
            actPriz = Singleton<GData>.Inst.GetActPrize(id);
            byte num = TPacket.GetBufToByte(ref buf);
            // Prize values are sparse: num pairs of index byte and dword value, each index
            // addressing InfoAy directly.
            for (int j = 0; j < num; j++)
            {
                byte index = TPacket.GetBufToByte(ref buf);
                uint value = TPacket.GetBufToDWord(ref buf);
                actPriz.InfoAy[index].Value = value;
            }
            Singleton<GData>.Inst.LoadServerActPrize(actPriz);

            byte prizeTypeCount = TPacket.GetBufToByte(ref buf);
            for (int j = 0; j < prizeTypeCount; j++)
            {
                sPrizeType prizeType = new sPrizeType(false);
                ushort typeID = TPacket.GetBufToWord(ref buf);
                prizeType = Singleton<GData>.Inst.GetPrize(typeID);

                byte prizeCount = TPacket.GetBufToByte(ref buf);
                // Reward entries are also sparse index updates, and the prize type is stored back
                // to GData after each entry.
                for (int k = 0; k < prizeCount; k++)
                {
                    byte index = TPacket.GetBufToByte(ref buf);
                    prizeType.Reward[index].ItemID = TPacket.GetBufToWord(ref buf);
                    prizeType.Reward[index].Num = TPacket.GetBufToDWord(ref buf);
                    Singleton<GData>.Inst.LoadServerPrize(prizeType);
                }
            }
        }
	    // ActiveDoorSys is refreshed once, after every record has been applied.
	    Singleton<ActiveDoorSys>.Inst.SetData();
	}


	#endregion


	/// <summary>
	/// Coroutine: the act data is read first, then the player's own leaderboard entry for this act
	/// is requested with kind 2; once IsReFreshSelf turns true, the prize is set from the player's
	/// rank.
	/// </summary>
	public IEnumerator ShowPrize(ushort actID)
	{
		var data = Singleton<GData>.Inst.GetFirstActDataByID(actID);
		Singleton<LeaderboardSys>.Inst.SendGetSelfData(2, actID);
		yield return CoroutineUtil.WaitBool(() => Singleton<LeaderboardSys>.Inst.IsReFreshSelf);
		Singleton<StepPrizeSys>.Inst.SetActPrize(data.PrizeID, Singleton<LeaderboardSys>.Inst.SelfPlayer.Rank, true);
	}

    public bool IsShowActiveType()
    {
        // Only LimitIDs 12 and 23 count as activity maps here; IsUpdateActiveTime uses the same
        // two.
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 12:
            case 23:
                return true;
            default:
                return false;
        }
    }
    public bool IsUpdateActiveTime()
    {
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 12:
            case 23:
                return true;
            default:
                return false;
        }
    }
    public bool IsShowActiveLeaderboard()
    {
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 21:
            case 22:
            case 23:
			case 7:
            case 12:
                return true;
            default:
                return false;
        }
    }
    public bool IsShowUseActiveItem()
    {
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 23:
                return true;
        }

        return false;
    }
    public int GetUseActiveItemTime()
    {
        double timeValue = 0;

        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 23:
                timeValue = Singleton<RoleCountSys>.Inst.GetRoleTimeCount((byte)EROLE_TIME_COUNT.ERTC_ACTIVITY);
                // A stored time of 0, or one already before the server time, gives 0, as does any
                // LimitID other than 23.
                if (timeValue == 0) return 0;
                // The stored count is a Delphi time value, converted before it is compared with
                // the server clock.
                if (GFunction.DelphiTimeToDateTime(timeValue) < Singleton<GData>.Inst.ServerDateTime) return 0;
                mTimeSpan = GFunction.DelphiTimeToDateTime(timeValue) - Singleton<GData>.Inst.ServerDateTime;
                // Returns the whole remaining time in seconds.
                return (int)mTimeSpan.TotalSeconds;
        }
        return 0;
    }
    public string ShowActiveMessage()
    {
		// LimitIDs 21, 22 and 7 show the contribution value; 12 and 23 fill the same kill, score
		// and rank fields into different texts; other maps get an empty string.
		switch( MonoSingleton<SceneSys>.Inst.LimitID )
		{
			case 21:
            case 22:
			case 7:
				return GText.Get( 220169, Singleton<GPlayerData>.Inst.CampValue.ToString() );//目前我的貢獻值【{0}】
			
			case 12:
				return string.Format( GText.Get( 210492 ), Singleton<GPlayerData>.Inst.KillNum,
					Singleton<GPlayerData>.Inst.GuildWarValue, Singleton<GPlayerData>.Inst.GuildWarRank );
			case 23:
				return string.Format( GText.Get( 100517 ), Singleton<GPlayerData>.Inst.KillNum,
					Singleton<GPlayerData>.Inst.GuildWarValue, Singleton<GPlayerData>.Inst.GuildWarRank );
			default:
				return string.Empty;
		}
    }
    public string GetUseActiveItemName()
    {
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 23:
                return GText.Get( 100533 );
        }

        return string.Empty;
    }
    public Sprite GetUseActiveItemSprite()
    {
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 23:
                return MonoSingleton<UGUIManager>.Inst.GetSprite(0, (ushort)231);
        }

        return null;
    }
    public void ClickActiveHelp()
    {
        // LimitIDs that are not listed open no help page.
        switch (MonoSingleton<SceneSys>.Inst.LimitID )
        {
			case 21:
			case 22:
			case 7:
            	MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUI.FullTextUI, new int[] { 0, 220139 });
				break;
			
            case 12:
            	MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUI.FullTextUI, new int[] { 0, 210493 });
                break;
            case 20://GM改寫
            	MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUI.FullTextUI, new int[] { 0, 161533 });
                break;
            case 23:
                Singleton<AttackCitySys>.Inst.GetWarriorName(0);
                MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUI.FullTextUI, new int[] { 2, 100486, 
                    Singleton<AttackCitySys>.Inst.GetWarriorName(0),
                    Singleton<AttackCitySys>.Inst.GetWarriorName(1),
                    Singleton<AttackCitySys>.Inst.GetWarriorName(2),
                    Singleton<AttackCitySys>.Inst.GetWarriorName(3),
                    Singleton<AttackCitySys>.Inst.GetWarriorName(4),
                    Singleton<AttackCitySys>.Inst.GetWarriorName(5) });
                break;
        }
    }
    public void ClickActiveExit()
    {
        // LimitIDs 21, 22, 7, 12 and 23 all leave through portal 10027 and 20 through 10037; any
        // other map does nothing.
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
			//不會是活動地圖
			case 21:
			case 22:
			case 7:
				Singleton<GPlayerData>.Inst.ExitSceneByPortal( 10027 );//退出陣容適任
                break;
            case 12://不會是活動地圖 退出陣容
                Singleton<GPlayerData>.Inst.ExitSceneByPortal(10027);
                break;
            case 20:
                Singleton<GPlayerData>.Inst.ExitSceneByPortal(10037);
                break;
            case 23:
                Singleton<GPlayerData>.Inst.ExitSceneByPortal(10027);
                break;
        }
    }
    public void ClickActiveLeaderboard()
    {
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 21:
            case 22:
            case 7:
                // Camp 0 sees both boards 15 and 16, camp 1 only 15 and camp 2 only 16; any other
                // camp opens nothing.
                switch (Singleton<GPlayerData>.Inst.Camp)
                {
                    case 0:
                        Singleton<LeaderboardSys>.Inst.OpenLeaderBoardUI(LeaderboardSys.EBoardKind.Assign, new int[] { 15, 16 });
                        break;
                    case 1:
                        Singleton<LeaderboardSys>.Inst.OpenLeaderBoardUI(LeaderboardSys.EBoardKind.Assign, new int[] { 15 });
                        break;
                    case 2:
                        Singleton<LeaderboardSys>.Inst.OpenLeaderBoardUI(LeaderboardSys.EBoardKind.Assign, new int[] { 16 });
                        break;
                }
                break;
            case 12:
            	Singleton<LeaderboardSys>.Inst.OpenLeaderBoardUI(LeaderboardSys.EBoardKind.Assign, new int[] { 18, 19 });
                break;
            case 23:
                Singleton<LeaderboardSys>.Inst.OpenLeaderBoardUI(LeaderboardSys.EBoardKind.Assign, new int[] { 
                    Singleton<AttackCitySys>.Inst.GetAttackCityLeaderboardID() 
                });
                break;
        }

    }
    public void ClickUseActiveItem()
    {
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 23:
                Singleton<AttackCitySys>.Inst.ClickAddBossHp();
                break;
        }
    }
    public void ResetActiveMainUI()
    {
        // The navigation text is refreshed only when that UI component exists.
        UI051_MissionNavigation uiView = (MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)EUI.MissionNavigationUI)) as UI051_MissionNavigation;
        if (uiView != null)
        {
            uiView.UpdateActiveText();
        }
    }


    #region 倒數時間

    /// <summary>
    /// 活動的結束剩餘時間(不一定是有意義的時間)
    /// </summary>
    public TimeSpan GetActiveExcessTime()
    {
        // actID stays 0 for maps other than 12, which uses act 38, and 23, which uses the current
        // attack-city act.
        ushort actID = 0;
        switch (MonoSingleton<SceneSys>.Inst.LimitID)
        {
            case 12:
                actID = 38;
                break;
            case 23:
                actID = Singleton<AttackCitySys>.Inst.AttackCityNo;
                break;
        }
		
        // On a miss, Send_UpdateActive caches a placeholder and requests data, so the next call
        // finds that entry and returns its time even before the reply arrives.
        if (mActiveAy.TryGetValue(actID, out mTempActive))
		{
			return mTempActive.GetExcessTime();
		}
		Send_UpdateActive(actID);
        return new TimeSpan();
    }

    #endregion

    #region 軍團積分

    /// <summary>清除資料</summary>
    public void ClearGuildInfo()
    {
        mGuildWarInfoList.Clear();
    }
    /// <summary>軍團積分排序</summary>
    public void SortGuildRank()
    {
        // Sorting is by score, highest first, with ties by ascending ID. Example: (ID 5, 100), (ID
        // 2, 100), (ID 9, 300) sorts to 9, 2, 5.
        if (mGuildWarInfoList.Count > 1)
        {
            mGuildWarInfoList.Sort(delegate(GuildWarActiveInfo r1, GuildWarActiveInfo r2)
            {
                if (r1.Num > r2.Num) return -1;
                else if (r1.Num == r2.Num) return r1.ID.CompareTo(r2.ID);
                else return 1;
            });
        }

        // The main UI is refreshed in activity scenes even when the list has too few entries to
        // sort.
        if (MonoSingleton<SceneSys>.Inst.isActivityScene)
        {
            UI002_Main uiView = (MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)EUI.Main)) as UI002_Main;
            if (uiView != null)
            {
                uiView.SetAchieveDate(true);
            }
        }
    }
    /// <summary>增加積分</summary>
    public void AddGuildInfo(GuildWarActiveInfo info)
    {
        // Upsert keyed by ID; an updated entry keeps its position, so the order only changes when
        // SortGuildRank runs.
        int index = mGuildWarInfoList.FindIndex(x => x.ID == info.ID);
        if (index == -1)
        {
            mGuildWarInfoList.Add(info);
        }
        else
        {
            mGuildWarInfoList[index].Name = info.Name;
            mGuildWarInfoList[index].Num  = info.Num;
        }
    }
    /// <summary>修改積分</summary>
    public void ResetGuildInfo(ushort id, uint num)
    {
        // An unknown id changes nothing, but the list is still sorted and the UI refreshed.
        int index = mGuildWarInfoList.FindIndex(x => x.ID == id);
        if (index >= 0)
        {
            mGuildWarInfoList[index].Num = num;
        }
        SortGuildRank();
    }
    /// <summary>取得積分字串</summary>
    public string GetGuildWarRank(int rank)
    {
        // rank is 1-based; out-of-range ranks and guilds with a zero score both give an empty
        // string.
        if (rank <= 0 || rank > mGuildWarInfoList.Count)
        {
            return string.Empty;
        }
        
        GuildWarActiveInfo _Info = mGuildWarInfoList[rank - 1];
        if (_Info.Num != 0)
            return string.Format(GText.Get(210551), rank, _Info.Name, _Info.Num);
        else
            return string.Empty;
    }

    #endregion

    public void OnStateChange(ESceneStatus state)
    {
        // After scene 1998 or 1999 finishes loading, a game message is shown, text 210560 for 1998
        // and 210561 for 1999.
        if (state == ESceneStatus.FinishLoadingScene)
        {
            if (MonoSingleton<SceneSys>.Inst.SceneID == 1998 ||
                MonoSingleton<SceneSys>.Inst.SceneID == 1999)
            {
                string ShowMessage = (MonoSingleton<SceneSys>.Inst.SceneID == 1998) ?
                    GText.Get(210560) : GText.Get(210561);
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.GameMessage, ShowMessage, (ushort)11001);
            }
        }
    }
}
