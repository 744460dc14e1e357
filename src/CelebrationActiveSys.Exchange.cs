/*
 * Drives an exchange-style celebration activity: ExchangeUIData turns the activity's prize entries
 * into rows that show up to three materials and one output item, then lets the player claim a row
 * or buy the shortfall from the store. SetActiveData must run first, because InitData reads the
 * prize table, end time and filtered recipe list it stores. InitData builds mMultiRewardAy for
 * display and mCheckCompoundInfoDic, keyed by prize-entry index, for BuyItem. InitUI hands the
 * rows and the BuyItem callback to the shared drag list on CelebrationActiveSys. UpdateTime then
 * keeps the countdown label current and marks the activity inactive once the server time passes
 * EndTime.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ProtoType;
using MyIails;

public partial class CelebrationActiveSys : Singleton<CelebrationActiveSys>, IWatcher<sFixPlayerNotify>
{

	public delegate void UIDragButton(int index);
	
	/// <summary>
	/// Per-activity lifecycle; for ExchangeUIData, SetActiveData has to come before InitData, and
	/// OutUI resets what InitUI set up.
	/// </summary>
	public interface ActUIDataBase
	{
		ActiveState state{get;set;}
		
		void SetActiveData(ActiveData data);
		void InitData();
		void InitUI();
		void OutUI();
		void UpdateTime();
	}
	
	//类型五硬解码
	public partial class ArchTypeFiveUIData : ActUIDataBase
	{
		public void UpdateTime()
		{
			// TimeSpan.Compare returns -1 only when EndTime is strictly earlier than the server
			// time, so the end is reached on the first tick after EndTime.
			if(TimeSpan.Compare(new TimeSpan(EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
			{
				ActionEnd = true;
			}

			// ActionEnd never goes back to false here, so once it is set every later call writes
			// NOTACTIVE into the shared activity dictionary again.
			if(ActionEnd)
			{
				mState = ActiveState.NOTACTIVE;
				Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
			}
			
			Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
		}
	}
	
	//类型八兑换
	public class ExchangeUIData : ActUIDataBase
	{
		/// <summary>
		/// One material line of a recipe: item ID and required count.
		/// </summary>
		public struct StuffInfo
		{
			public ushort ID;
			public uint Num;
			
			/// <summary>
			/// A struct of this form cannot declare a parameterless constructor, so the flag
			/// argument is ignored and only exists to get a constructor that zeroes both fields.
			/// </summary>
			public StuffInfo(bool flag)
			{
				ID = 0;
				Num = 0;
			}
		}
		
		public struct CompoundInfo
		{
			public sCompoundItem mCompoundItem;
			public List<StuffInfo> mStuffInfoList;
			
			/// <summary>
			/// Creates the list, because a default-constructed CompoundInfo would have a null
			/// mStuffInfoList.
			/// </summary>
			public CompoundInfo(bool flag)
			{
				mCompoundItem = new sCompoundItem(false);
				mStuffInfoList = new List<StuffInfo>();
			}
		}
		
		private ActiveState mState;
		
		public ActiveData mActiveData;
		sActData						mActData;
		sActPrize					mActPrize;
		
		private DateTime EndTime;
		
		private bool ActionEnd;
		
		private bool InitFlag;
		
		private List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();
		
		private List<sCompoundItem> mCompoundItemList = new List<sCompoundItem>();
		/// <summary>
		/// Keyed by the prize-entry index i from InitData, not by row position, so rows skipped for
		/// a zero Value leave gaps in the keys.
		/// </summary>
		private Dictionary<byte, CompoundInfo> mCheckCompoundInfoDic = new Dictionary<byte, CompoundInfo>();
		
		
		public ActiveState state
		{
			get
			{
				return mState;
			}
			set
			{
				mState = value;
			}
		}
		
		/// <summary>
		/// Also resets state to ACTIVE, so a later InitData can lower it to POINT or NOTACTIVE.
		/// </summary>
		public void SetActiveData(ActiveData data)
		{
			mState = ActiveState.ACTIVE;
			mActiveData = data;
			mActData = data.mInfo.GetActData();
			mActPrize = data.mInfo.GetPrize();
			EndTime = data.mInfo.GetActEnd();
			// Keeps only recipes whose UI field equals UINum; InitData searches this narrowed
			// list.
			mCompoundItemList = Singleton<GData>.Inst.GetCompoundItemList().Where(X =>
			{
				return X.UI == UINum;
			}).ToList();
			
		}
		
		/// <summary>
		/// Rebuilds both collections from scratch, so calling it again does not duplicate rows.
		/// </summary>
		public void InitData()
		{
			mMultiRewardAy.Clear();
			mCheckCompoundInfoDic.Clear();
			
			if(mActPrize.ID != 0)
			{
				// The byte counter doubles as the key and as the index sent to the server; an
				// entry whose Value is 0 gets no row.
				for(byte i = 0; i < mActPrize.InfoAy.Length; ++i)
				{
					if(mActPrize.InfoAy[i].Value == 0)
					{
						continue;
					}
					
					ActDragVertical 				mActUIData = new ActDragVertical(true);
					mActUIData.Index 				= i;
					CompoundInfo 					mCompoundInfo = new CompoundInfo(false);

					// The prize entry's Value is a recipe ID; FindIndex returns -1 when no recipe
					// matches, and CheckIndex then skips the fill block.
					int mCompoundIndex = mCompoundItemList.FindIndex(X =>
					{
						return X.ID == mActPrize.InfoAy[i].Value;
					});

					sCompoundItem					mCompoundItem = new sCompoundItem(false);
					List<StuffInfo>					mStuffInfoList = new List<StuffInfo>();
					if(mCompoundItemList.Count > 0 && GUtil.CheckIndex(mCompoundItemList, mCompoundIndex))
					{
						mCompoundItem = mCompoundItemList[mCompoundIndex];
						StuffInfo mStuffInfo = new StuffInfo(false);
						for(int j = 0; j < mCompoundItem.CompoundItemAy.Length; ++j)
						{
							mStuffInfo.ID = mCompoundItem.CompoundItemAy[j].ID;
							mStuffInfo.Num = mCompoundItem.CompoundItemAy[j].Num;
							if(mStuffInfo.ID != 0)
							{
								mStuffInfoList.Add(mStuffInfo);
							}
						}
						// A non-zero ValueID is appended as one more material after the recipe's
						// own materials, so it is checked for sufficiency like them.
						if(mCompoundItem.ValueID != 0)
						{
							mStuffInfo.ID = mCompoundItem.ValueID;
							mStuffInfo.Num = mCompoundItem.ValueNum;
							mStuffInfoList.Add(mStuffInfo);
						}
						// Only the first three materials get display slots; for example, four
						// non-zero materials show slots 0 to 2 and the fourth is still checked but
						// not shown.
						for(int j = 0; j < 3; ++j)
						{
							if(GUtil.CheckIndex(mStuffInfoList, j))
							{
								mActUIData.mItemAy[j].ItemID = mStuffInfoList[j].ID;
								mActUIData.mItemAy[j].Num = mStuffInfoList[j].Num;
							}
						}
						// Slot 3 is reserved for the recipe's output item.
						mActUIData.mItemAy[3].ItemID = mCompoundItemList[mCompoundIndex].ItemID;
						mActUIData.mItemAy[3].Num = mCompoundItemList[mCompoundIndex].ItemNum;
					}
					
					bool CheckStuff = true;
					// CheckStuff ends false if any one material is short; an empty material list
					// leaves it true.
					for(int j = 0; j < mStuffInfoList.Count; ++j)
					{
						if(GUtil.CheckIndex(mStuffInfoList, j))
						{
							if (mStuffInfoList[j].ID > 0)
							{
								if (!Singleton<CompoundItemSys>.Inst.CheckCompoundNum(mStuffInfoList[j].ID, mStuffInfoList[j].Num))
								{
									CheckStuff = false;
								}
							}
						}
					}
					
					List<sStore> mStore = Singleton<GData>.Inst.GetStoreList().Where(X =>
					{
						return X.ID == mCompoundItem.StoreID;
					}).ToList();
					sStore mStoreInfo = new sStore();
					// A title is set only when the recipe's StoreID matches a store entry, the
					// same lookup BuyItem uses to offer a purchase.
					if(GUtil.CheckIndex(mStore, 0, ref mStoreInfo))
					{
						mActUIData.titleInfo = GText.Get(210623);
					}
					else
					{
						mActUIData.titleInfo = string.Empty;
					}

					bool statusGet = false;
					// PrizeID 0 means no claim limit. Otherwise the player's dynamic flag counts
					// claims, and the row is done once Status reaches PrizeFlag; for example,
					// Status 3 and PrizeFlag 3 give statusGet true.
					if(mActPrize.InfoAy[i].PrizeID == 0)
					{
						mActUIData.LimitInfo = string.Empty;
						statusGet = false;
					}
					else
					{
						sDynamicFlag mPrizeFlag = Singleton<GPlayerData>.Inst.GetDynamicFlag(mActPrize.InfoAy[i].PrizeID);
						mActUIData.LimitInfo = string.Format(GText.Get(210610), mPrizeFlag.Status, mActPrize.InfoAy[i].PrizeFlag);
						statusGet = mPrizeFlag.Status >= mActPrize.InfoAy[i].PrizeFlag;
					}
					
					if(statusGet)
					{
						mActUIData.statusShow = 2;
					}
					else
					{
						// Any unclaimed row whose materials are all sufficient raises the state to
						// POINT.
						mActUIData.statusShow = 1;
						if(CheckStuff)
						{
							mState = ActiveState.POINT;
						}
					}
					mMultiRewardAy.Add(mActUIData);
					mCompoundInfo.mCompoundItem = mCompoundItem;
					mCompoundInfo.mStuffInfoList = mStuffInfoList;
					mCheckCompoundInfoDic.Add(i, mCompoundInfo);
				}
			}
			
			// Runs after the loop so an ended activity ends as NOTACTIVE even if a row set POINT.
			if(TimeSpan.Compare(new TimeSpan(EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
			{
				ActionEnd = true;
				mState = ActiveState.NOTACTIVE;
			}
		}
		
		/// <summary>
		/// The first call builds the list and registers BuyItem; later calls only push new data and
		/// refresh until OutUI clears InitFlag.
		/// </summary>
		public void InitUI()
		{
			Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
			
			if(InitFlag)
			{
				Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalData(ref mMultiRewardAy);
				Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalRefresh();
			}
			else
			{
				Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
			}
			
			InitFlag = true;
		}
		
		public void OutUI()
		{
			InitFlag = false;
		}
		
		/// <summary>
		/// index is the row position in mMultiRewardAy; the row's Index gives the prize-entry index
		/// used as the dictionary key and in the packet.
		/// </summary>
		private void BuyItem(int index)
		{
			ActDragVertical mClickTagInfo = mMultiRewardAy[index];
			byte InfoIndex = mClickTagInfo.Index;
			if(mCheckCompoundInfoDic.ContainsKey(InfoIndex))
			{
				CompoundInfo mInfo = mCheckCompoundInfoDic[InfoIndex];
				
				sCompoundItem mCompoundItem = mInfo.mCompoundItem;
				List<StuffInfo> mStuffInfoList = mInfo.mStuffInfoList;
				
				// Records the output item so PrizeShowMessage can show it after the server
				// replies.
				prizeAy[0].ItemID = mCompoundItem.ItemID;
				prizeAy[0].Num = mCompoundItem.ItemNum;
				
				bool CheckStuff = true;
				for(int i = 0; i < mStuffInfoList.Count; ++i)
				{
					if(GUtil.CheckIndex(mStuffInfoList, i))
					{
						if (!Singleton<CompoundItemSys>.Inst.CheckCompoundNum(mStuffInfoList[i].ID, mStuffInfoList[i].Num))
						{
							CheckStuff = false;
						}
					}
				}
				
				// When materials are short, the player is offered a store purchase instead of a
				// claim, and the method returns either way.
				if(!CheckStuff)
				{
					List<sStore> mStore = Singleton<GData>.Inst.GetStoreList().Where(X =>
					{
						return X.ID == mCompoundItem.StoreID;
					}).ToList();
					sStore mStoreInfo = new sStore();
					if(GUtil.CheckIndex(mStore, 0, ref mStoreInfo))
					{
						UnityEngine.Sprite mIcon = GFunction.GetItemIcon(mStoreInfo.PriceKind);
						// GetPrice equals Discount in both branches, since the two values are
						// equal when the first branch is taken.
						int GetPrice = mStoreInfo.Pricing == mStoreInfo.Discount?mStoreInfo.Pricing:mStoreInfo.Discount;
						Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(210607), GText.Get(210608), GText.Get(38055),mIcon, GetPrice.ToString(), string.Empty, null, string.Empty, null, 0, null, 0, string.Empty, delegate(GameObject Obj, int tagIndex)
						{
							ItemInfo itemtemp = null;
							// When the extra material is a Money_3 item, the confirm first checks
							// ValueNum plus AddNum against the player's Money and stops with a
							// hint if it is too low.
							if (mCompoundItem.ValueID > 0 && GFunction.TryGetItemInfo(mCompoundItem.ValueID, out itemtemp) && itemtemp.Kind == GUtil.ToInt(ItemSys.eItemValueKind.Money_3))
							{
								if (mCompoundItem.ValueNum + mCompoundItem.AddNum > Singleton<GPlayerData>.Inst.Money)
								{
									GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
									return;
								}
							}
							if(GFunction.CheckItemValueEnough(GUtil.ToByte(mStoreInfo.PriceKind), (uint)GetPrice))
							{
								// The entry index is pushed, copied to TempBuf, and then sent with
								// the buy request; this order is required because the send reads
								// TempBuf.
								TPacket.PushByte(InfoIndex);
								TPacket.SendBufToTemp();
								Singleton<ActiveSys>.Inst.Send_PlayActive(mActData.ActID, TPacket.TempBuf);
							}
							else
							{
								GFunction.NotEnoughHint((ItemSys.eItemValueKind)(mStoreInfo.PriceKind));
							}
						}, 0, string.Empty);
					}
					else
					{
						Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(210609));
					}
					
					return;
				}
				
				ushort ItemID = mCompoundItem.ItemID;
				ushort ItemNum = mCompoundItem.ItemNum;
				// With enough materials, a claim that would overflow the bag is stopped, and the
				// dialog's button opens the bag.
				if (GFunction.CheckBagAddOverLimit(ItemID, ItemNum))
				{
					Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(28097), GText.Get(28009), null, 0, delegate(GameObject Obj, int Num)
					{
						Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
					}, 0, GText.Get(20001), TextAnchor.MiddleCenter);
					return;
				}
			}
			
			// Reached when materials suffice and the bag has room, and also when InfoIndex has no
			// dictionary entry.
			TPacket.PushByte(InfoIndex);
			TPacket.SendBufToTemp();
			Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
		}
		
		
		
		/// <summary>
		/// Same end check as above: once ended, the shared activity entry is reset to NOTACTIVE on
		/// every tick, and label 1 always gets the remaining-time string.
		/// </summary>
		public void UpdateTime()
		{
			if(TimeSpan.Compare(new TimeSpan(EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
			{
				ActionEnd = true;
			}

			if(ActionEnd)
			{
				mState = ActiveState.NOTACTIVE;
				Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
			}
			
			Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
		}
		
		/// <summary>
		/// Holds only the output of the last row passed to BuyItem; PrizeShowMessage shows whatever
		/// is stored there.
		/// </summary>
		sPrizeReward[] prizeAy = new sPrizeReward[1];
		public void PrizeShowMessage()
		{
			GFunction.GetPrizeShowMessage(prizeAy, true);
		}
	}
}
