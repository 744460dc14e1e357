/*
 * Tracks the player's buffs in a fixed 20-slot array and mirrors the occupied slots into
 * buffInfoList for the detail UI. RefreshBufInfo updates the main screen icons and, while the
 * detail UI is active, rebuilds the list and refreshes its cells. It closes the detail UI when no
 * buff remains. GetPlayerBufInfo compares each slot's end time with server time. An expired slot
 * sends a request, and a live one updates speed and refreshes.
 */
using UnityEngine;
using System.Collections.Generic;
using EUIType = EUINum;

public class BufSys : Singleton<BufSys>
{
	public const byte MAX_BUF_COUNT = 20;

	public UI002_Main MainUI;
	public UI007_Buf BufUI;

	public sUIBuff[] buffInfoAy = new sUIBuff[MAX_BUF_COUNT];
	public List<sUIBuff> buffInfoList = new List<sUIBuff>();

	public bool isCanceledBuf = false;	// 是否有取消緩衝狀態
	public ushort curCancelID = 0;		// 當前取消的ID

	public void RefreshBufInfo()
	{
		// The UI components are cached after the first successful lookup.
		if( MainUI == null ) MainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent( (byte)EUIType.Main0 ) as UI002_Main;
		if( BufUI == null ) BufUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent( (byte)EUIType.Buf ) as UI007_Buf;
		
		if( MainUI != null && MainUI.isActiveAndEnabled )
			MainUI.SetBufIcon();

		if( BufUI != null && BufUI.isActiveAndEnabled )
		{
			// The list is rebuilt before RefreshCell so the cells show the current buffs.
			SetPlayerBufInfo();

			// 刷新詳細資訊的cell
			BufUI.RefreshCell();

			// 如果目前無狀態則關閉詳細的UI
			if( buffInfoList.Count == 0 )
				MonoSingleton<UGUIManager>.Inst.CloseUI( (byte)EUIType.Buf );
		}
	}

	public void UpdateBuffInfo()
	{
        MonoSingleton<PlayerManager>.Inst.Self.UpdateSpeed();
	}

	/// <summary>
	/// 檢查是否有禁PK的狀態
	/// </summary>
	/// <returns>是或否</returns>
	public bool CheckHasNoPK()
	{
		for( int i = 0; i < buffInfoAy.Length; i++ )
		{
			// Any slot in group 113 is enough to return true.
			if( buffInfoAy[i].Buff.Group == 113 )
				return true;
		}
		return false;
	}

	/// <summary>
	/// 取得玩家身上全部的狀態
	/// </summary>
	public void GetPlayerBufInfo()
	{
		for( int i = 0; i < buffInfoAy.Length; i++ )
		{
			// Slots with an end time of about zero count as empty and are skipped.
			if( System.Math.Abs( buffInfoAy[i].EndingTime ) < 0.0001 ) continue;

			// Each non-empty slot acts on its own, so several slots can send several requests or
			// refresh several times in one call.
			if( System.DateTime.Compare( Singleton<GData>.Inst.ServerDateTime, GFunction.DelphiTimeToServerDateTime( buffInfoAy[i].EndingTime ) ) >= 0 )
			{
				GSocket.SendMsg( 4, 116, true, null );
			}else{
				UpdateBuffInfo();
				RefreshBufInfo();
			}
		}
	}

	/// <summary>
	/// 取消玩家身上的狀態
	/// </summary>
	/// <param name="idx">狀態索引</param>
	/// <param name="id">狀態ID</param>
	public void CancelPlayerBufInfo( byte idx, ushort id )
	{
		// The push order, index byte then ID word, sets the layout of the request.
		TPacket.PushByte( idx );
		TPacket.PushWord(id);
		GSocket.SendMsg( 4, 117, true, null );
	}

	/// <summary>
	/// 設置玩家目前的狀態
	/// </summary>
	public void SetPlayerBufInfo()
	{
		if( buffInfoList == null )
			buffInfoList = new List<sUIBuff>();

		buffInfoList.Clear();
		for( int i = 0; i < buffInfoAy.Length ; i++)
		{
			// Only slots with a positive Buff.ID go into the list, in array order.
			if( buffInfoAy[i].Buff.ID > 0 )
			{
				buffInfoList.Add( buffInfoAy[i] );
			}
		}
	}

	public void Clear() 
	{
		for(int n = 0 ; n < MAX_BUF_COUNT ; ++n )
		{
			// Calling Clear on an array element changes the stored struct in place, not a copy.
			buffInfoAy[n].Clear();
		}
		buffInfoList.Clear();
		isCanceledBuf = false;
		curCancelID = 0;
	}
}
