/*
 * Keeps one pending purchase of extra attempts, its kind and target ID plus price, currency and
 * counts, and drives the confirm flow and the server requests for it. SetLevelID must come before
 * the inquire or buy requests, since each one pushes Info.ID into the packet. SetBuyInfo stores
 * the price data used by CheckMoneyEnough, CheckMaxBuyTime and BuyTimeMsg. When the player
 * confirms, BuyTime picks the level request or the dungeon request from Info.Kind. Cancelling
 * through Close wipes the whole record.
 */
using UnityEngine;

public class BuyTimeSys : Singleton<BuyTimeSys> {
	/// <summary>
	/// Both the constructor and Clean reset every field to the same values: kind Level and all
	/// numbers 0.
	/// </summary>
	public struct sBuyTimeInfo //購買次數 訊息
	{
		//說明種類和ID號(通關次數)
		public BuyTimeKind Kind;
		public uint ID;

		//金額 判斷使用的貨幣種類
		public byte mMoneyKind;
		public uint mMoney;
		public byte mBuyTime;
		public byte mMAX_BuyTime;

		public sBuyTimeInfo( bool bol ) 
		{
			Kind = BuyTimeKind.Level;
			ID = 0;
			mMoneyKind = 0;
			mMoney = 0;
			mBuyTime = 0;
			mMAX_BuyTime = 0;
		}

		public void Clean()
		{
			Kind = BuyTimeKind.Level;
			ID = 0;
			mMoneyKind = 0;
			mMoney = 0;
			mBuyTime = 0;
			mMAX_BuyTime = 0;
		}
	}

	public enum BuyTimeKind : byte
	{
		Level = 0,
		DungeonAndWarrior
	}

	private sBuyTimeInfo Info;

	/// <summary>
	/// 一使用前設定說明種類和ID號(關卡ＩＤ)
	/// </summary>
	/// <param name="Kind"></param>
	/// <param name="ID"></param>
	public void SetLevelID( byte Kind ,uint ID) 
	{
		Info.Kind = (BuyTimeKind)Kind;
		Info.ID = ID;
	}

	/// <summary>
	/// 設定販賣訊息
	/// </summary>
	/// <param name="Kind">購買種類</param>
	/// <param name="Money">價格</param>
	/// <param name="BuyTime">剩餘購買次數</param>
	/// <param name="Max">最大可購買次數</param>
	public void SetBuyInfo( byte Kind, uint Money, byte BuyTime, byte Max)
	{
		Info.mMoneyKind = Kind;
		Info.mMoney = Money;
		Info.mBuyTime = BuyTime;
		Info.mMAX_BuyTime = Max;
	}

	/// <summary>
	/// 檢查金錢是否足夠
	/// </summary>
	/// <returns></returns>
	public bool CheckMoneyEnough()
	{
		bool bRes = true;
		// Currency 1 checks GoldMoney and currency 2 checks Money. Any other kind returns true
		// without a check. For example, kind 2 with Money 80 and a price of 100 returns false and
		// shows the hint.
		switch (Info.mMoneyKind)
		{
			case 1:
				bRes = Singleton<GPlayerData>.Inst.GoldMoney >= Info.mMoney;	//換算天赦金的方式和商城不一樣 所以需要使用判斷式判斷一次
				//金額不足提醒
				if (!bRes)
					GFunction.NotEnoughHint( ItemSys.eItemValueKind.GoldMoney_1 );
				break;
			case 2:
				bRes = Singleton<GPlayerData>.Inst.Money >= Info.mMoney;
				//金額不足提醒
				if (!bRes)
					GFunction.NotEnoughHint( ItemSys.eItemValueKind.Money_3 );
				
					break;
		}
		return bRes;
	}

	/// <summary>
	/// 檢查是否是最大購買次數
	/// </summary>
	/// <returns></returns>
	public bool CheckMaxBuyTime()
	{
		// True only when the two counts are equal, so a count past the maximum also returns false.
		return Info.mBuyTime == Info.mMAX_BuyTime;
	}

	/// <summary>
	/// 顯示確認提示窗
	/// </summary>
	public void BuyTimeMsg()
	{
		string strOK = GText.Get( 28129 );

		// The price is formatted into the body text, and Close and BuyTime are handed over as the
		// box's button callbacks.
		Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28127), string.Format(GText.Get(28128), Info.mMoney), null, 0, Close, 0, GText.Get( 20002 ), BuyTime, 0, strOK, TextAnchor.MiddleCenter);
	}

	/// <summary>
	/// 顯示提升VIP等級的提示窗
	/// </summary>
	public void UpVipLvMsg()
	{
		//判斷最大等級
		if ( Singleton<GPlayerData>.Inst.VipLv < 20 )
		{
			string strYes = GText.Get( 20004 );
			
			Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28125), GText.Get(28126), null, 0, Close, 0, GText.Get( 20002 ), OpenVip, 0, strYes, TextAnchor.MiddleCenter);
		}
		else
		{
			Singleton<GMessage>.Inst.ShowMessage((byte)EMessageType.Simple, GText.Get(20662));
		}
	}

	/// <summary>
	/// 提升VIP等級
	/// </summary>
	public void OpenVip(GameObject obj, int t)
	{
		Singleton<PurchaseSys>.Inst.OpenPurchase( PurchaseSys.eOpenKind.NextPage );
	}

	#region 執行購買次數
	//這個Function因為太多判斷式 所以就以Eventlistener的方式建立
	public void BuyTime(GameObject obj, int t)
	{
		// A Kind outside the two cases sends nothing.
		switch ( Info.Kind )
		{
			case BuyTimeKind.Level:
				BuyLevelTimeSocket();
				break;
			case BuyTimeKind.DungeonAndWarrior:
				DungeonBuytimeSocket();
				break;
		}
	}
	#endregion

	/// <summary>
	/// 按下取消按鈕後執行的Function
	/// </summary>
	public void Close( GameObject obj, int t )
	{
		// Kind and ID are wiped as well, so SetLevelID must run again before the next request.
		Info.Clean();
	}

	#region 關卡次數購買
	/// <summary>
	/// 關卡購買設定 詢問柱數週期和柱數費用
	/// </summary>
	public void LevelInquireCostSocket()
	{
		TPacket.PushDWord( Info.ID );
		GSocket.SendMsg( 6, 7, true, null );
	}
	
	/// <summary>
	/// 關卡柱數購買
	/// </summary>
	public void BuyLevelTimeSocket()
	{
		TPacket.PushDWord( Info.ID );
		GSocket.SendMsg( 6, 8, true, null );
	}
	#endregion

	#region 次數購入
	/// <summary>
	/// 詢問地下城 & 額外普查 次數
	/// </summary>
	public void DungeonInquireCostSocket()
	{
		TPacket.PushDWord( Info.ID );
		// The dungeon requests use the three-argument SendMsg call with the same ID payload.
		GSocket.SendMsg( 19 , 8 , true);
	}
	
	/// <summary>
	/// 購買地下城 & 額外普查 次數
	/// </summary>
	public void DungeonBuytimeSocket()
	{
		TPacket.PushDWord( Info.ID );
		GSocket.SendMsg( 19 , 9 , true);
	}
	#endregion
}
