/*
 * Holds a 16-slot bingo board as index bytes plus the item info looked up for each index, and
 * sends the server requests to open, change and play the board. GetBingoData must run after
 * bingoIdxAy is filled, since it reads each index to fetch its info. curStatus is static, so every
 * instance shares it.
 */
using System;
using EUIType = EUINum;

public class BingoSys : Singleton<BingoSys>
{
	public const Byte MAX_BINGO_COUNT = 16;
	public const Byte MAX_BINGO_TXT_COUNT = 7;
	public const Byte MAX_BINGO_SP_COUNT = 3;
	
	public enum EBingo_Status : int
	{
		Normal = 0,
		Playing,
		Stop,
	}
	
	public static EBingo_Status curStatus = EBingo_Status.Normal;
	public Byte curIdx = 0;
	public Byte stopIdx = 0;
	public Byte bingoNum = 0;
	public Byte[] bingoIdxAy = new Byte[MAX_BINGO_COUNT];
	public sBingoItemType[] bingoInfoAy = new sBingoItemType[MAX_BINGO_COUNT];
	
	public UI777_Bingo BingoUI
	{
		get
		{
			return MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUIType.Bingo) as UI777_Bingo;
		}
	}
	
	public void SetBingoUI()
	{
		BingoUI.SetBingoUI();
	}
	
	public void GetBingoData()
	{
		for (int i = 0; i < MAX_BINGO_COUNT; i++)
		{
			// Each slot's index is turned into item info through GData, including slots still at
			// 0.
			bingoInfoAy[i] = Singleton<GData>.Inst.GetBingoData(bingoIdxAy[i]);
		}
	}
	
	public void Clear()
	{
		for (int i = 0; i < bingoIdxAy.Length; i++)
		{
			bingoIdxAy[i] = 0;
		}
		for (int i = 0; i < bingoInfoAy.Length; i++)
		{
			bingoInfoAy[i] = new sBingoItemType(true);
		}
	}

	/// <summary>
	/// 取得特殊獎項文字
	/// </summary>
	public string GetBingoSpText(byte num)
	{
		// Values 1 to 3 get their own label. Any other value gets the common label.
		switch (num)
		{
			case 1: return "頭";
			case 2: return "貳";
			case 3: return "參";
			default: return "普";
		}
	}
	
	public void OpenBingoMap()
	{
		GSocket.SendMsg( 3, 17, true, null );
	}
	
	public void ChangeBingoMap()
	{
		GSocket.SendMsg( 3, 18, true, null );
	}
	
	public void PlayBingo()
	{
		// The count is pushed into the outgoing packet before SendMsg, so the play request always
		// carries 1.
		bingoNum = 1;
		TPacket.PushByte( bingoNum );
		GSocket.SendMsg( 3, 19, true, null );
	}
}
