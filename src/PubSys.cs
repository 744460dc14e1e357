/*
 * Keeps the pub and jail entries from the 3/21 data in a 20-slot array. From it, it derives the
 * list the UI shows: entries of nowKind that have a warrior, have not expired and whose feeling is
 * still below the required amount, capped at four. Send003_021 requests the data when
 * isNeedRefresh allows it and parks a callback that After0321 runs once. Send003_022 sends a gift
 * and remembers the warrior name that ShowRewardRes uses. RefreshPubData pushes the filtered list
 * into the pub UI, and Clear resets the session state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/********************************************

          	class：招募、监牢数据处理系统
 
 
***********************************************/
public class PubSys :Singleton< PubSys>
{
	//为0的变量为内部变量
	public const int MAX_PUB =4 ;
	/// <summary>
	/// Number of slots in the raw array; MAX_PUB caps how many entries are shown.
	/// </summary>
	public const int TOTAL_PUB =20 ;
	/// <summary>
	/// Item kind that GetFavoritItemData treats as a gift.
	/// </summary>
	public const byte ITEM_KIND_GIFT= 162 ;
	public const int MAX_GIFT = 5;
	public const byte DALLY_PUB_COUNT_ID = 17;
    public UI012_PubAndJail PubUI = null;
    public bool isOpenEnterUI = false;
    /// <summary>
    /// 0，因為伺服器可能好久都沒送3021，需自行判定是否可已設値武將在界面里
    /// </summary>
    public bool isSetWarrior = false;
    /// <summary>
    /// 0，確保一定開啓了UI才可以NextPage
    /// </summary>
	public bool isOpened = false;
	public System.Action rcv_0321callBack = null;
	/// <summary>
	/// 0時間到怎通知UI作處理
	/// </summary>
	public bool timeIsUp = false;
	
	bool _isShowPubBtn = false;
	public bool isShowPubBtn{
		get{return _isShowPubBtn;}
		// Every assignment, even of the same value, refreshes the pub button hint.
		set{_isShowPubBtn = value; Singleton<HintSys>.Inst.Refresh_BtnPub();}
	}
	
	public sPubInfo[] mPubInfoAy = new sPubInfo[TOTAL_PUB];
	
	/// <summary>
	/// Rebuilt by SetPubData on every read and backed by the shared tmpList, so a list kept from an
	/// earlier read changes when the property is read again.
	/// </summary>
	public System.Collections.Generic.List< sPubInfo> mPubInfoList{
		get{ return SetPubData(mPubInfoAy);}
	}
	/// <summary>
	/// While this is false, Send003_021 skips the request and runs its callback at once; Clear sets
	/// it back to true.
	/// </summary>
	public bool isNeedRefresh = true;
	public List<ItemInfo> mUseItemList = new List<ItemInfo>();
	/// <summary>
	/// for 0332 sSaveItem[], when sending pack
	/// </summary>
	public List<sSaveItem> mFavoriteItemList = new List<sSaveItem>();
	
	public bool[] isGotGiftAy = new bool[TOTAL_PUB];
	
	/// <summary>
	/// Selects which kind of entries SetPubData keeps.
	/// </summary>
	public byte nowKind = 0;
	
	public ushort[] giftItemIDAy = new ushort[MAX_GIFT];
	public ushort[] giftNumAy =new  ushort[MAX_GIFT];
//按0324，用真實改輿的item name 
	public ItemInfo[] iteminfoAy;
	public System.DateTime endTime;
	/// <summary>
	/// Sent with the next 3/21 request and turned off after it, so only the first request after
	/// Clear carries true.
	/// </summary>
	public bool firstOpen = true;
	
	public string GiftWarName = string.Empty;

	List<sPubInfo> tmpList = new List<sPubInfo>();

	public static ushort giftCount = 1;
	/// <summary>
	/// Static. SetPubData leaves -1 as it is and resets other values past the list end to 0.
	/// </summary>
	public static int NowSelect = -1;

   
    #region  former public pub functions
	
	public int GetMultiSelectCount(){
		return mUseItemList.Count;
	}
	/// <summary>
	/// for ItemInSys，for 0322
	/// </summary>
	/// <returns>The multi select data.</returns>
	public List<ItemInfo> GetMultiSelectData(){
		return mUseItemList;
	}
	
	/// <summary>
	/// get品质为上好的物品，for 0332
	/// </summary>
	public int GetFavoritItemCount(){
		return mFavoriteItemList.Count;
	}
	/// <summary>
	/// get品质为上好的物品，for 0332
	/// </summary>
	public List<sSaveItem> GetFavoritItemData(sSeekWarrior seekData)
	{
		// Rebuilt on each call from bag items of the gift kind whose first base value kind matches
		// the warrior's Need; duplicates by item ID are then removed.
		mFavoriteItemList.Clear();
		sSaveItem[] itemAy = Singleton<GPlayerData>.Inst.GetBagItemAy;
		for(int i=0;i<itemAy.Length;i++){
			if( Singleton<GData>.Inst.GetItemType( itemAy[i].ID).Kind  == ITEM_KIND_GIFT  )
			{
				if(seekData.Need == Singleton<GData>.Inst.GetItemType( itemAy[i].ID).BaseValueAy[0].Kind)
				{
					mFavoriteItemList.Add(itemAy[i]);
				}
			}
		}
		List<sSaveItem> tmpList = mFavoriteItemList;
		mFavoriteItemList = RemoveDuplicates(tmpList);
		return mFavoriteItemList;
	}
	
	/// <summary>
	/// 去掉重复ID的物品
	/// </summary>
	private List<sSaveItem> RemoveDuplicates(List<sSaveItem> inputList)
	{
		  var dict = new Dictionary<ushort, int>();
         var itemList = new List<sSaveItem>();

         // Keeps the first item for each ID in input order; for example, IDs 5, 7, 5 give 5, 7.
         foreach (var item in inputList)
         {
              if (!dict.ContainsKey(item.ID))
              {
                  dict.Add(item.ID, 0);
                  itemList.Add(item);
              }
         }
         return itemList;
	}
	/// <summary>
	/// 去掉重复ID的武将
	/// </summary>
	private List<sPubInfo> RemoveDuplicates(List<sPubInfo> inputList)
	{
		 var dict = new Dictionary<ushort, int>();
         var itemList = new List<sPubInfo>();

         foreach (var item in inputList)
         {
              if (!dict.ContainsKey(item.WarriorID))
              {
                  dict.Add(item.WarriorID, 0);
                  itemList.Add(item);
              }
         }
         return itemList;
	}

	
    /// <summary>
    /// get0321所有的武將信息
    /// </summary>
    public List<sPubInfo> SetPubData(sPubInfo[] infoGetAy)
	{
		tmpList.Clear();
		for (int i = 0; i < infoGetAy.Length; i++)
		{
			if (infoGetAy[i].kind != nowKind )
                    continue;

//0321 傳回來的emptr武將ID=0，不會消滅				
			//1.伺服器時間      2.招募資料表
			if ( infoGetAy[i].WarriorID > 0 && DateTime.Compare(infoGetAy[i].EndingTime, 
                        Singleton<GData>.Inst.ServerDateTime) >= 0)
			{
				// Keeps the four most recent qualifying slots in array order. With six qualifying
				// slots, the fifth add drops the first and the sixth drops the second, leaving
				// slots three to six.
				if (tmpList.Count < MAX_PUB)
				{
					tmpList.Add(infoGetAy[i]);
				}
				else
				{
					tmpList.Add(infoGetAy[i]);
					tmpList.RemoveAt(0);
				}
			}		
			//看武將親密度够不够
			ushort seekFeel = Singleton<GData>.Inst.GetSeekWarriorFelling(infoGetAy[i].kind,infoGetAy[i].WarriorID);
			// A warrior whose feeling has reached the required amount is dropped again; Remove
			// does nothing if that slot was never added.
			if (infoGetAy[i].Feeling >= seekFeel)
			{
				tmpList.Remove (infoGetAy[i]);
			}
		}
		
		// If the selection is at or past the list end it is reset to 0.
		if(tmpList.Count <= NowSelect){
			NowSelect = 0;
		}
		// Returns the shared tmpList, not a copy.
		return tmpList;
	}
	/// <summary>
	/// DONOT USE 04.10
	/// </summary>
	public List<sPubInfo> GetCurrentPubData()
	{		
		// Same filter as SetPubData, but over every slot regardless of kind and without the
		// four-entry cap.
		List<sPubInfo> tmpList=new List<sPubInfo> ();		
		for (int i = 0; i < mPubInfoAy.Length; i++)
		{		
//0321 傳回來的emptr武將ID=0，不會消滅			
			//1.伺服器時間      2.招募資料表
			if (mPubInfoAy[i].WarriorID > 0 && DateTime.Compare(mPubInfoAy[i].EndingTime, Singleton<GData>.Inst.ServerDateTime) >= 0)
			{
				tmpList.Add(mPubInfoAy[i]);
			}		
			//看武將親密度够不够
			ushort seekFeel = Singleton<GData>.Inst.GetSeekWarriorFelling(mPubInfoAy[i].kind,mPubInfoAy[i].WarriorID);
			if (mPubInfoAy[i].Feeling >= seekFeel)
			{
				tmpList.Remove (mPubInfoAy[i]);
			}
		}
		
		return tmpList;
	}
	/// <summary>
	///檢查武将是不已經有了，fiter
	/// </summary>
	 public bool PlayerHaveWarrior(sPubInfo info)
	 {
		// Scans the player's warriors by byte index, comparing IDs.
		for (int i = 0; i < Singleton<GPlayerData>.Inst.GetWarriorCount(); i++)
		{
			if(Singleton<GPlayerData>.Inst.GetWarrior((byte)i).ID == info.WarriorID)
				return true; 
		}
		return false;
	 }
	 /// <summary>
	 /// 显示武将,将武将显示在界面上 
	 /// </summary>
	 public void RefreshPubData()
	 {
		// Does nothing until the pub UI has been marked as opened.
		if (isOpened){
			isSetWarrior = true;
			if (isSetWarrior == false)
			{
				return;
			}
			
			if(PubUI == null){
				PubUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUINum.PubAndJailUI) as UI012_PubAndJail;
			}
			// A hidden UI is reactivated only when it is in the pub status.
			if(PubUI!= null && !PubUI.isActiveAndEnabled)
			{
				if(PubUI.cur_UIStatus == EPub_And_Jail_UIStatus.OpenPub)
                    PubUI.gameObject.SetActive(true);
			}
			
			if (PubUI != null)
			{
                PubUI.G_top_Lbl_Title.text = GText.Get(20117);
				PubUI.spritePubBG.gameObject.SetActive(true);
                PubUI.spriteJailBG.gameObject.SetActive(false);
                PubUI.ShowPubWarrior();
                // The list is resized and refreshed only while the left group is visible.
                if (!PubUI.G_left_G02.activeInHierarchy)
                return;
                PubUI.PubSCRsys.CommonExpand(mPubInfoList.Count);
                PubUI.PubSCRsys.RefreshData();
			}
		}
	 }

	 /// <summary>
	 /// 设置界面上的亲密度数值
	 /// </summary>
	 public void SetFellingAmount()
	 {		
		if(PubUI == null)
			PubUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent( (int)EUINum.PubAndJailUI)as UI012_PubAndJail;
		if(PubUI != null)
        {
            PubUI.SetFellingAmount(UI012_PubAndJail.chooseSeekData.LimitValue, 
                    UI012_PubAndJail.chooseSeekData.LimitValue);
        }
	 }
	 
	 /// <summary>
	 /// 按0324，显示奖励结果并打开奖励界面
	 /// </summary>
	 public void ShowRewardRes(sPrizeReward[] prizeAy)
	 {
		string msgStr = string.Empty;
		for (int i = 0; i < prizeAy.Length; i++)
		{
			// A prize whose ItemID equals EMoneyType.Lv shows a failure text; other prizes show
			// the gift warrior's name with the reward.
			if(prizeAy[i].ItemID !=(ushort)EMoneyType.Lv)
			{
				msgStr = string.Format(GText.Get(28017), Singleton<PubSys>.Inst.
                        GiftWarName, GFunction.GetPrizeRewardString(prizeAy[i]),
                        string.Empty );
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.Two, msgStr);
			}
			else{
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.Two, GText.Get(28100));//收下失敗
			}
		}
		// After the messages, all prizes go to the reward window, sorted.
		Singleton<RewardSys>.Inst.SetRewardData(prizeAy, RewardSys.eSortKind.Sort, false);
		Singleton<RewardSys>.Inst.OpenRewardUI( GText.Get(20181), RewardSys.eOpenKind.OpenUI);
	 }
	 #endregion
    #region 回應伺服器消息區
    /// <summary>
    /// //檢查招募/監牢flag，1.flag立起來 2.非最低難度 . if  return true ,then press_time = 0
    /// </summary>
    public bool CheckPubFlag(int kind)
   {
       // Kinds above 100 map to seek IDs. Kind 101 gives id 1 and is always allowed, kind 103
       // checks the flag stored for id 3, and kind 100 or below is refused.
       int id = kind - 100;

       if (id <= 0)
           return false;
       ushort flag = Singleton<GData>.Inst.GetSeekWarriorFlag( (byte)id );
       if(id == 1)
           return true;
       return Singleton<GPlayerData>.Inst.CheckFlagAy( flag );       
   }
    #endregion
    #region function,pls refer to 0321,103
   /// <summary>
   /// idx 0、1、2、3  ，UI用
   /// </summary>
   public sPubInfo GetPubInfo( int listIdx )
   {
       // A negative index logs an error and returns an empty entry; otherwise the list is filtered
       // again before indexing.
       if(listIdx < 0)
       {
           D.error("Idx Error");
           return default(sPubInfo);
       }
       return mPubInfoList[listIdx];
   }
   /// <summary>
   /// 检查服务器时间，未用
   /// </summary>
   public DateTime NextComeTime()
   {
       DateTime tTime = Singleton<GData>.Inst.ServerDateTime;
       DateTime curTime = Singleton<GData>.Inst.ServerDateTime;
       DateTime tEndTime = new DateTime(tTime.Year, tTime.Month, tTime.Day, 12, 0, 0);
       DateTime nextStart = new DateTime();
       // Returns the next of 12:00, 16:00 and 20:00 today, or midnight of the next day. For
       // example, 13:30 gives 16:00, 21:00 gives the next 00:00, and exactly 12:00 gives 12:00
       // because the comparisons are strict.
       if (DateTime.Compare(curTime, tEndTime) > 0)
       {
           tEndTime = new DateTime(tTime.Year, tTime.Month, tTime.Day, 16, 0, 0);
           if (DateTime.Compare(curTime, tEndTime) > 0)
           { 
               tEndTime = new DateTime(tTime.Year, tTime.Month, tTime.Day, 20 , 0, 0);
                if (DateTime.Compare(curTime, tEndTime) > 0)
                {
                    //next Day 0
                    tEndTime = new DateTime(tTime.Year, tTime.Month, tTime.Day, 0, 0, 0).AddDays(1);
                    nextStart = tEndTime;
               }
                else
                //use 20
                nextStart = new DateTime(tTime.Year, tTime.Month, tTime.Day, 20, 0, 0);
           }
           else
           //use 16
           nextStart = new DateTime(tTime.Year, tTime.Month, tTime.Day, 16, 0, 0);
       }
       else
       //use 12
       nextStart = new DateTime(tTime.Year, tTime.Month, tTime.Day, 12, 0, 0);
       
       return nextStart;
   }


   /// <summary>
   ///剩下显示时间计算 0321
   /// 得到当前武将的总结束时间
   /// </summary>
   public TimeSpan curTS
   {
       get
       {
           return GetTimeSpan(endTime);
       }
   }

    
   /// <summary>
   /// Zero for an ending time that is past or current; otherwise the ending time minus server time.
   /// For example, ending at 10:05 with the server at 10:00 gives 5 minutes.
   /// </summary>
   public TimeSpan GetTimeSpan(DateTime endingTime)
   {
       TimeSpan tTimeStart = new TimeSpan();
       //判断0321拉下来的数据，是不是有意義
       if (endingTime <= Singleton<GData>.Inst.ServerDateTime)
       {
           return tTimeStart;
       }
       TimeSpan tTimeEnd = new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks);
       TimeSpan tLastTime = new TimeSpan(endingTime.Ticks);
      
       tTimeStart = tTimeEnd.Subtract(tLastTime).Duration();
       return tTimeStart;
   }  
   //按0321，入口不一样，故ID取出来
   public string GetPubWarriorTip(byte area)
   {
       // Area codes 101 to 105 each have their own tip text; any other area gives an empty string.
       switch (area)
       {
           case 101: return GText.Get(39118);
           case 102:return GText.Get(39119);
           case 103:return GText.Get(39120);
           case 104: return GText.Get(39121);
           case 105: return GText.Get(39122);
           default:
               return string.Empty;
       }
   }
   
   /// <summary>
   ///拉0321協議
   /// </summary>
   public void Send003_021( Action endCallBack = null)
   {
       //0321，因成功會清本地数据，不能留給retry
	   rcv_0321callBack = null;
       // The previous callback is already discarded here, so a skipped request calls back
       // immediately while a sent one waits for After0321.
       if (!isNeedRefresh)
       {
           if (endCallBack != null)
               endCallBack();
           return;
       }
       isNeedRefresh = false;
       //for IsSetWarrior
       isSetWarrior = false;
		rcv_0321callBack = endCallBack;
		// firstOpen is pushed as the request's only field.
		TPacket.PushByte( firstOpen);
       GSocket.SendMsg(3, 21);
       if (firstOpen)
           firstOpen = false;
   }
   
   /// <summary>
   /// 按0322
   /// </summary>
	public void Send003_022(sSeekWarrior data, ushort ItemID, ushort count)
	{		
		// count is unsigned, so this check stops only a zero count.
		if (count <= 0)
			return;
		
		// Saved for the reward messages in ShowRewardRes.
		GiftWarName = GFunction.GetWarName(data.WarriorID);
		
		Debug.Log(string.Format("ID:{0} ItemID:{1} count:{2}", data.ID,ItemID,count));
		
		// Fields are pushed as words in this order: seek entry ID, item ID, count.
		TPacket.PushWord(data.ID);
		TPacket.PushWord(ItemID);
		TPacket.PushWord(count);
		GSocket.SendMsg(3,22);			
	}
	
	/// <summary>
	/// 按0321 - 收到后执行回调
	/// </summary>
	public void After0321(){
		// The callback is cleared after it runs, so a repeated 3/21 answer does not call it twice.
		if(rcv_0321callBack !=null){
			rcv_0321callBack();
			rcv_0321callBack = null;
		}
	}
	
   public void Clear()
   {
       firstOpen = true;
       mPubInfoAy = new sPubInfo[TOTAL_PUB];
       isGotGiftAy = new bool[TOTAL_PUB];
       isOpenEnterUI = false;
       isSetWarrior = false;
       isOpened = false;
       isNeedRefresh = true;
       rcv_0321callBack = null;
       // Reading mPubInfoList rebuilds it from the new empty array before the shared list is
       // cleared.
       mPubInfoList.Clear();
       mUseItemList.Clear();
       mFavoriteItemList.Clear();
       giftItemIDAy = new ushort[MAX_GIFT];
       giftNumAy = new ushort[MAX_GIFT];
       NowSelect = -1;
   }
   #endregion
}
