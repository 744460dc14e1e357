/*
 * Drives two tabs of the celebration activity panel, and both paint widgets on the outer
 * singleton's mUI088 by numeric slot. VipPrizeUIData reacts to a horizontal selection: it looks up
 * a store entry, fills the item, price and VIP labels, and on purchase sends the selected index as
 * an activity prize request. MonthCardUIData first asks the role-count service for a timer and a
 * counter through nested callbacks in InitData, and derives a BuyState for each of two cards.
 * InitUI then turns those states into labels, price text, payment icons and button handlers.
 * Cash-flow entries for the current purchase version are cached in MonthCardList and searched by
 * card kind.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using MyIails;

public partial class CelebrationActiveSys : Singleton<CelebrationActiveSys>, IWatcher<sFixPlayerNotify> //活動分頁
{
#region--每種活動 UI 資料分類--
    public partial class VipPrizeUIData : ActUIDataBase //優惠商店
    {
        /// <summary>
        /// The slot's Index field, not the raw position, picks the prize info, and that entry's
        /// Value is the store id. InfoIndex and mStoreInfo are kept so that BuyStore and
        /// OpenItemHint later act on this selection.
        /// </summary>
        void ToggleVip(int index)
        {
            byte val = mHorizontalAy[index].Index;
            Singleton<CelebrationActiveSys>.Inst.HorizontalNowIdx = val;
            sStore storeData = Singleton<GData>.Inst.GetStore((ushort)mActPrize.InfoAy[val].Value);

            InfoIndex = val; //儲存點選的 Index
            mStoreInfo = storeData; //儲存點選的資料

            ItemInfo itemInfo = new ItemInfo();
            bool tryOut = GFunction.TryGetItemInfo(storeData.ItemID, storeData.Num, out itemInfo); //若為整數則為Kind / 否為ID

            // Item slot 1 and labels 2 and 3 are written only when the item lookup succeeds. On
            // failure they keep what the previous selection put there, while the price and VIP
            // labels below are still refreshed.
            if (tryOut)
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemSpr(1, itemInfo.ID, itemInfo.ColorLv);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemBtnFun(1, OpenItemHint);
                // Quantity text depends on the kind. Experience potions show formatted text 20008
                // with 1, weapon-to-equipment kinds and kind 15 show nothing, and every other kind
                // shows storeData.Num.
                if (itemInfo.Kind == (byte)ItemSys.eItemKind.ExpPotion)
                {
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemNumStr(1, string.Format(GText.Get(20008), 1));
                }
                else if (Singleton<ItemSys>.Inst.CheckKindRange(itemInfo.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101,
                                                            ItemSys.eItemKindRange.EquipRangeEnd_115) || itemInfo.Kind == 15 /*依照 ItemSys eItemKindRange 後來新增的類別*/)
                {
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemNumStr(1, string.Empty);
                }
                else
                { Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemNum(1, storeData.Num); }
            
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemMuitlImage(1, itemInfo.Kind);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(2, string.Format(GText.Get(38059), storeData.LimitSign));       //VIP等級5以上方可進行购买
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(3, itemInfo.Name);
            }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(4, string.Format(GText.Get(210249), GFunction.GetShortenerNumber((uint)(storeData.Pricing), true)));         //活動優惠舊價錢 10000金幣
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(5, string.Format(GText.Get(210250),GFunction.GetShortenerNumber((uint)(storeData.Discount),true)));        //活動優惠現在價錢 10000金幣
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(6, string.Format(GText.Get(38062), storeData.LimitSign, Singleton<GPlayerData>.Inst.VipLv));     //VIP等級5以上方可進行购买(目前VIP等級:3)

            // The 38064 label and but04 sprite appear only when the VIP level is high enough and
            // CheckSoldOut reports true. A too-low VIP level also gets the normal buy look, and
            // BuyStore then rejects it. The same handler is wired in both cases.
            if ((Singleton<GPlayerData>.Inst.VipLv >= storeData.LimitSign) && (Singleton<StoreSys>.Inst.CheckSoldOut(storeData)))
            { Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(1, GText.Get(38064)); Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(1, "but04"); }
            //38064是購買限制，活動應該沒商品會購買限制所以應該都是購買按鈕
            else
            { Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(1, GText.Get(210251)); Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(1, "but01"); }
                                                                     //210251 購買

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnFun(1, BuyStore);

            Singleton<CelebrationActiveSys>.Inst.RefreshDragHorizontal();

        }

        /// <summary>
        /// Uses mStoreInfo, so ToggleVip must have run at least once before this handler can fire.
        /// </summary>
        void OpenItemHint()
        {
            GFunction.ItemHint(mStoreInfo.ItemID);
        }

        /// <summary>
        /// Checks run in this order: activity ended, VIP level, sold out, then gold against the
        /// discounted price. A sold-out entry with enough VIP level returns without any message.
        /// The request is sent only when every check passes.
        /// </summary>
        void BuyStore()
        {
            if (ActionEnd) { Singleton<GMessage>.Inst.ShowMessage(EMessageType.PublicReminder, GText.Get(38258)); return; } //38258活動已經結束，無法獲取獎勵

            if (mStoreInfo.LimitSign <= Singleton<GPlayerData>.Inst.VipLv)      //DeclarationSys.cs index 63 , 65-69
            {
                if (!Singleton<StoreSys>.Inst.CheckSoldOut(mStoreInfo))      //查看此物品是否已售完
                {
                    if (Singleton<GPlayerData>.Inst.GoldMoney >= mStoreInfo.Discount)
                    {
                        // RewardInfoIndex freezes the index being bought, so PrizeShowMessage
                        // reports this item even if another entry is toggled before the reply
                        // arrives.
                        RewardInfoIndex = InfoIndex;
                        // The payload is the single byte InfoIndex pushed into TPacket and copied
                        // to TempBuf, which goes to Send_TackActivePrize with the activity id.
                        TPacket.PushByte(InfoIndex); //只需索引Byte
                        TPacket.SendBufToTemp();
                        Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
                    }
                    else
                    { GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1); }
                }
            }
            else
            { Singleton<GMessage>.Inst.ShowMessage(EMessageType.PublicReminder, GText.Get(21150)); } // 金鑰匙Vip等級4以上开放购买
            
        }

        /// <summary>
        /// ActionEnd latches once server time passes EndTime and is not cleared here. Every later
        /// call therefore keeps the state NOTACTIVE and pushes it into the shared mActiveDataDic
        /// entry. The countdown label is refreshed on every call.
        /// </summary>
        public void UpdateTime()
        {
            // Comparing TimeSpans built from the two Ticks values equals comparing the DateTimes,
            // and -1 means EndTime is earlier. For example, with an end of 12:00 and a server time
            // of 12:01 the result is -1, so the activity ends.
            if (TimeSpan.Compare(new TimeSpan(EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1 &&
                        !ActionEnd)
            {
                ActionEnd = true;
            }

            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, this.EndTime));
        }

        /// <summary>
        /// Builds a one-entry reward array from the store entry at RewardInfoIndex, which BuyStore
        /// set, and shows the reward popup with that item id and count.
        /// </summary>
        public void PrizeShowMessage()
        {
            var prizeReward = new sPrizeReward[1];

            sStore item = Singleton<GData>.Inst.GetStore((ushort)mActPrize.InfoAy[RewardInfoIndex].Value);
            prizeReward[0].ItemID = item.ItemID;
            prizeReward[0].Num = item.Num;
            GFunction.GetPrizeShowMessage(prizeReward, true); //賜予獎勵訊息顯示 為了效能  之後Delegate 回去叫伺服器
        }
    }

    public partial class MonthCardUIData : ActUIDataBase //福利
    {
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
        ActiveState mState;
        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;

        /// <summary>
        /// Slot 0 is the permanent card and slot 1 the value (small) month card. InitData fills
        /// both, and every UI method below branches on them.
        /// </summary>
        BuyState[] buyState = new BuyState[2];
        /// <summary>
        /// Counter ids sent with the role-count request. Only the reply for the second id is read,
        /// as the small card's remaining days.
        /// </summary>
        readonly byte[] mRoleCount = new byte[2] { 115, 116 };
        /// <summary>
        /// Timer ids sent with the role-time request. Only the reply for the second id is read, as
        /// the small card's discount end time in Delphi time.
        /// </summary>
        readonly byte[] mRoleTimeCount = new byte[2] { 1, 2 };

        double SmallMonthTimeCount;
        DateTime SmallMonthEndTime;

        List<sCashFlowData> MonthCardList = new List<sCashFlowData>();
        byte SmallMonthCard;
        /// <summary>
        /// True when the discount period has passed or no discount card is listed in MonthCardList.
        /// </summary>
        bool SmallMonthEnd;
        /// <summary>
        /// Set by WelfareTime02 when the discount expires, then logged and cleared by InitData.
        /// </summary>
        bool TimeStop;

        ModelController model;
        Animator ModelAnimator;
        /// <summary>
        /// Gold snapshot taken by ExtremeBuy before it acts.
        /// </summary>
        uint OldGoldMoney;

        /// <summary>
        /// Must run before InitData and InitUI. It resets the state to ACTIVE, caches the activity
        /// and prize info whose ValueAy flags InitData reads, and builds MonthCardList for all
        /// price lookups.
        /// </summary>
        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            InitMonthCardCashFlowList();
        }

        /// <summary>
        /// buyState and the small-card fields are set only inside the second nested callback, after
        /// both server replies arrive. InitUI shows the right states only if it runs after that.
        /// </summary>
        public void InitData() //InitUI在onshow後  這個在onshow前
        {
            Singleton<RoleCountSys>.Inst.Send_RoleTimeCountInfo(mRoleTimeCount, delegate(bool RoleTimeCountSuccess, Dictionary<byte, sRoleTimeCountInfo> RoleTimeCountInfoAy)
                {
                    SmallMonthTimeCount = RoleTimeCountInfoAy[mRoleTimeCount[1]].Now; //小月卡時間
                    SmallMonthEndTime = GFunction.DelphiTimeToDateTime(SmallMonthTimeCount);
                    Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(mRoleCount, delegate(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
                    {
                        SmallMonthCard = Convert.ToByte(infoAy[mRoleCount[1]].Now); //小月卡天數

                        //永久卡
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(121)) //領取完畢
                        {
                            if (Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)mActData.ValueAy[2]))
                            {
                                buyState[0] = BuyState.EndReceive;
                            }
                            else //領取未完畢
                            {
                                // InitData raises mState to POINT for a pending claim but never
                                // lowers it back to ACTIVE; SetActiveData does that.
                                mState = ActiveState.POINT; //紅點
                                buyState[0] = BuyState.Receive;
                            }
                        }
                        else
                        {
                            buyState[0] = BuyState.Buy;
                        }

                        //超值月卡
                        if (SmallMonthCard > 0)
                        {
                            if (Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)mActData.ValueAy[3]))
                            {
                                buyState[1] = BuyState.EndReceive;
                            }
                            else //領取未完畢
                            {
                                mState = ActiveState.POINT; //紅點
                                buyState[1] = BuyState.Receive;
                            }
                        }
                        else //顯示上次購買的月卡
                        {
                            SmallMonthEndTime = GFunction.DelphiTimeToDateTime(SmallMonthTimeCount);
                            bool check = (GetMonthCardIdx(PurchaseSys.eMonthCard.DiscountSmallMothCard) != 0xFF);
                            if (TimeSpan.Compare(new TimeSpan(SmallMonthEndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
                            {
                                SmallMonthEnd = true;
                            }
                            else  { SmallMonthEnd = false; }
                            SmallMonthEnd = check ? SmallMonthEnd : true;

                            if (!SmallMonthEnd)
                            {
                                buyState[1] = BuyState.DiscountBuy;
                            }
                            else
                            {
                                buyState[1] = BuyState.Buy;
                            }

                        }
                        // TimeStop comes from WelfareTime02 seeing the discount expire. It is
                        // logged once here and then cleared.
                        if (TimeStop) { D.warn("小月卡優惠結束自動刷新介面 :" + SmallMonthCard.ToString()); }

                        TimeStop = false;
                        D.warn("InitData  永久卡:  " + buyState[0].ToString() + "  超值月卡:  " + buyState[1].ToString() +
                               "\n(已自S端取得資料) " + mActiveData.ActName + " IntDataEnd----- 活動狀態 " + state.ToString() +
                               "\n(已自S端取得資料) 小月卡使用剩餘天數 :" + SmallMonthCard.ToString() +
                               "\n(已自S端取得資料) 小月卡購買優惠結束時間 :" + SmallMonthEndTime.ToString()); //2014年12月13日17点46分08秒
                    });
                });
        }

        /// <summary>
        /// Keeps only current-version entries whose Kind is neither 0 nor 4. The lookups below
        /// match Kind against the eMonthCard byte values.
        /// </summary>
        void InitMonthCardCashFlowList()
        {
            MonthCardList = Singleton<GData>.Inst.CashFlowDataDic.Values
                .Where(X => X.Version == Singleton<PurchaseSys>.Inst.NowVersion)
                .Where(X => X.Kind != 0)
                .Where(X => X.Kind != 4).ToList(); //月卡的話有種類別屬性
        }

        /// <summary>
        /// Returns PriceStr from a purchase data built with the first matching entry's Idx and
        /// CashFlowIdx. Returns an empty string when no entry matches.
        /// </summary>
        string GetMonthCardPriceStr(PurchaseSys.eMonthCard Kind)
        {
            for (int i = 0; i < MonthCardList.Count; i++)
            {
                if (MonthCardList[i].Kind == Kind.ToByte<PurchaseSys.eMonthCard>())
                {
                    sCashFlowInfo info = new sCashFlowInfo(true);
                    PurchaseSys.sPurchaseData data = new PurchaseSys.sPurchaseData(true);
                    data.Idx = MonthCardList[i].Idx;
                    data.CashFlowIdx = MonthCardList[i].CashFlowIdx;
                    return data.PriceStr;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the Price of the first matching entry, or 0 when the kind is absent, which the
        /// InitUI captions then display as 0.
        /// </summary>
        ushort GetMonthCardMoney(PurchaseSys.eMonthCard Kind)
        {
            for (int i = 0; i < MonthCardList.Count; i++)
            {
                if (MonthCardList[i].Kind == Kind.ToByte<PurchaseSys.eMonthCard>())
                {
                    return MonthCardList[i].Price;
                }
            }
            return 0;
        }

        /// <summary>
        /// Unlike the other lookups this loop doesn't stop, so the last matching entry wins. With
        /// no match, cashflowData keeps the value the caller passed in.
        /// </summary>
        void ComplexSelect(PurchaseSys.eMonthCard Kind, ref sCashFlowData cashflowData)
        {
            for (int i = 0; i < MonthCardList.Count; i++)
            {
                if (MonthCardList[i].Kind == Kind.ToByte<PurchaseSys.eMonthCard>())
                {
                   cashflowData = MonthCardList[i];
                }
            }
        }

        /// <summary>
        /// 0xFF is the not-found marker. InitData tests for it to decide whether a discount card is
        /// on sale, and ExtremeBuy passes the result to the purchase UI unchanged.
        /// </summary>
        byte GetMonthCardIdx(PurchaseSys.eMonthCard Kind)
        {
            for (int i = 0; i < MonthCardList.Count; i++)
            {
                if (MonthCardList[i].Kind == Kind.ToByte<PurchaseSys.eMonthCard>())
                {
                    return MonthCardList[i].Idx;
                }
            }
            return 0xFF;
        }

        /// <summary>
        /// Paints fixed colors, rotations and price captions, then calls Placard, ExtremeMgr and
        /// GoodiesMgr, which read buyState. InitData's callbacks must have finished for those three
        /// to be correct.
        /// </summary>
        public void InitUI()
        {
            //----------------模型----------------/
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetRawImageEnabled(1, false);

            // CreateModel runs as a coroutine, so its work continues after InitUI returns.
            CoroutineMgr.StartCoroutineEx(CreateModel());

            //背景顏色
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(4, new Color32(230, 172, 200, 180));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(5, new Color32(230, 172, 200, 180));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(6, new Color32(230, 172, 200, 180));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(7, new Color32(230, 172, 200, 180));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(4, new UnityEngine.Vector3(0.0f, 180.0f, 180.0f));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(5, new UnityEngine.Vector3(0.0f, 0.0f, 180.0f));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(6, new UnityEngine.Vector3(0.0f, 0.0f, 180.0f));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(7, new UnityEngine.Vector3(0.0f, 180.0f, 180.0f));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(8, new Color32(230, 172, 200, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(9, new Color32(230, 172, 200, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(10, new Color32(255, 251, 210, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(11, new Color32(230, 172, 200, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(12, new Color32(230, 172, 200, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(13, new Color32(255, 251, 210, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(14, new Color32(39, 20, 29, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(15, new Color32(39, 20, 29, 255));

            //大月卡文字
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(3, 24, 0.5F, TextAnchor.UpperCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(3, new Color32(255, 232, 193, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(11, 20, 1F, TextAnchor.MiddleLeft);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(11, new Color32(255, 250, 184, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(11, string.Format(GText.Get(38047), GetMonthCardMoney(PurchaseSys.eMonthCard.BigMonthCard)));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemSprColor(1, 3);

            //小月卡文字
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(4, 24, 0.5F, TextAnchor.UpperCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(4, new Color32(255, 232, 193, 255));

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(12, 20, 1F, TextAnchor.MiddleLeft);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(12, new Color32(255, 250, 184, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(12, string.Format(GText.Get(38048), GetMonthCardMoney(PurchaseSys.eMonthCard.SmallMonthCard)));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemSprColor(2, 2);

            D.warn("Init  永久卡:  " + buyState[0].ToString() + "  超值月卡:  " + buyState[1].ToString());

            Placard();
            ExtremeMgr();
            GoodiesMgr();


            D.warn("月卡福利介面初始化完畢");
        }

        #region 單月卡功能
        /// <summary>
        /// Shows heading text 20218 when either card is in DiscountBuy, otherwise 20210. InitData
        /// only ever puts slot 1 into DiscountBuy.
        /// </summary>
        void Placard() //小標
        {
            if ((buyState[0] == BuyState.DiscountBuy) || (buyState[1] == BuyState.DiscountBuy))
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(15, GText.Get(20218));
            }
            else
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(15, GText.Get(20210));
            }
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(15, 20, 0.8f, TextAnchor.MiddleLeft);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(15, GColor.Game_Color_93);
        }

        /// <summary>
        /// The call order matters. MarkPrice01 writes the price into label 5, and EffectiveTime01
        /// runs last so it can overwrite label 5 with the validity text in every state other than
        /// Buy.
        /// </summary>
        void ExtremeMgr()
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(16, 22, TextAnchor.UpperCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(22, 3, 40f);
            // Corner sprite 22 shows only while the permanent card can be bought.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(22, (buyState[0] == BuyState.Buy));

            Rebate01();
            WelfareTime01();
            MarkPrice01();
            ExtremeBtu();
            EffectiveTime01();
        }

        void Rebate01() //購買的小標 優惠
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(20, false);
        }
        void WelfareTime01()
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelActive(13, false);
        }

        void MarkPrice01()
        {
            // In states other than Buy and DiscountBuy the payment icons are hidden, and label 5
            // is left for EffectiveTime01. In DiscountBuy strPrice stays empty, because only Buy
            // looks up BigMonthCard.
            if ((buyState[0] != BuyState.Buy) && (buyState[0] != BuyState.DiscountBuy))
            {
                ComplexShow01(false);
                return;
            }

            string strPrice = string.Empty;

            if (buyState[0] == BuyState.Buy)
            { strPrice = GetMonthCardPriceStr(PurchaseSys.eMonthCard.BigMonthCard); }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(5, strPrice);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(5, 24, 0.8F, TextAnchor.MiddleCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(5, new Color32(162, 228, 97, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelOutlineActive(5, true);

            ComplexShow01(true);
        }

        /// <summary>
        /// The big card's cash-flow entry is chosen only in the Buy state; otherwise the display
        /// fields come from new sCashFlowData(false). Icons 27, 28 and 29 each show when their
        /// display field is positive, and the shown icons are laid out left to right in that order.
        /// </summary>
        void ComplexShow01(bool flag)
        {
            if (flag)
            {
                sCashFlowData Normalcashflows = new sCashFlowData(false);

                if (buyState[0] == BuyState.Buy)
                { ComplexSelect(PurchaseSys.eMonthCard.BigMonthCard, ref Normalcashflows); }
                    
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(27, flag && Normalcashflows.MyCardDisPlay > 0);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(28, flag && Normalcashflows.AlipayDisPlay > 0);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(29, flag && Normalcashflows.NineCardDisPlay > 0);

                List<int> Addlist = new List<int>();
                if (Normalcashflows.MyCardDisPlay > 0) { Addlist.Add(27); }
                    
                if (Normalcashflows.AlipayDisPlay > 0) { Addlist.Add(28); }                
                    
                if (Normalcashflows.NineCardDisPlay > 0) { Addlist.Add(29); }

                // One icon sits at x 0, two at -29 and 29, three at -40, 0 and 40. For example, if
                // MyCard and NineCard are shown, Addlist is {27, 29}, so 27 goes to -29 and 29 to
                // 29. With zero icons no position changes.
                switch (Addlist.Count) //依顯示的支付方式數量排列圖示位置
                {
                    case 1:
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(Addlist[0], new Vector2(0f, 0f));
                        break;
                    case 2:
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(Addlist[0], new Vector2(-29f, 0f));
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(Addlist[1], new Vector2(29f, 0f));
                        break;
                    case 3:
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(Addlist[0], new Vector2(-40f, 0f));
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(Addlist[1], new Vector2(0f, 0f));
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(Addlist[2], new Vector2(40f, 0f));
                        break;
                }
            }
            else
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(27, flag);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(28, flag);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(29, flag);
            }
        }

        void EffectiveTime01()
        {
            // Buy keeps the price text MarkPrice01 wrote. Every other state replaces label 5 with
            // red text 210539.
            if (buyState[0] == BuyState.Buy) { return; } //購買的時候不顯示字眼
                
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(5, GText.Get(210539));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(5, 24, 0.8F, TextAnchor.MiddleCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(5, new Color32(255, 81, 81, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelOutlineActive(5, true);
        }

        /// <summary>
        /// ExtremeBuy is wired as the handler in every state, including EndReceive, where
        /// ExtremeBuy does nothing.
        /// </summary>
        void ExtremeBtu()
        {
            switch (buyState[0])
            {
                case BuyState.Buy:
                case BuyState.DiscountBuy:
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(1, "but01");
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(1, GText.Get(20005));
                    break;
                case BuyState.Receive:
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(1, "but02");
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(1, GText.Get(20006));
                    break;
                case BuyState.EndReceive:
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(1, "but04");
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(1, GText.Get(20217));
                    break;
            }
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnFun(1, ExtremeBuy);
        }

        /// <summary>
        /// Buy opens the cash-flow selector with the big card's Idx, which is 0xFF if it isn't
        /// listed. Receive sends a claim whose one-byte payload is ActTouchType.VipPrize_0.
        /// DiscountBuy and EndReceive do nothing.
        /// </summary>
        void ExtremeBuy()
        {
            OldGoldMoney = Singleton<GPlayerData>.Inst.GoldMoney;
            switch (buyState[0])
            {
                case BuyState.Buy:
                    Singleton<CashFlowSelectSys>.Inst.OpenUI(GetMonthCardIdx(PurchaseSys.eMonthCard.BigMonthCard));
                    break;
                case BuyState.Receive:
                    TPacket.PushByte((byte)ActTouchType.VipPrize_0);
                    TPacket.SendBufToTemp();
                    Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
                    break;
            }
        }

        #endregion

        #region 福利月卡功能
        /// <summary>
        /// Sprite 23 shows only while the value card can be bought. The helpers then fill its
        /// discount tag, timer, price and button.
        /// </summary>
        void GoodiesMgr()
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(17, 22, TextAnchor.UpperCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(23, 3, 40f);

            //當小月卡購買後則整塊介面消失
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(23, ((buyState[1] == BuyState.Buy) || (buyState[1] == BuyState.DiscountBuy)));

            Rebate02();
            WelfareTime02();
            MarkPrice02();
            GoodiesBtu();
        }

        void Rebate02() //優惠文字
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(2, 24, 0.5F, TextAnchor.UpperCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(2, new Color32(255, 39, 39, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelRotate(2, 3, -15f);

            // Discount tag sprite 21 is visible only in the DiscountBuy state.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(21, (buyState[1] == BuyState.DiscountBuy));
        }

        /// <summary>
        /// Days are clamped at 0. For example, 3 days 5 hours left gives text 38259 with 3. With 20
        /// hours left, or with the end already past, Days becomes 0, so the DateTimeToString
        /// countdown is used instead.
        /// </summary>
        void WelfareTime02()
        {
            if (buyState[1] == BuyState.DiscountBuy)
            {
                TimeSpan checkTime = SmallMonthEndTime.Subtract(Singleton<GData>.Inst.ServerDateTime);
                int dayTime = Math.Max(checkTime.Days, 0);
                                
                string msg = string.Empty;
                if (dayTime > 0)
                { msg = string.Format(GText.Get(38259), dayTime); } //天
                else
                { msg = GFunction.DateTimeToString(Singleton<GData>.Inst.ServerDateTime, SmallMonthEndTime); }

                //判断超值月卡優惠時間過期
                if (TimeSpan.Compare(new TimeSpan(SmallMonthEndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
                {
                    TimeStop = true;
                    Singleton<CelebrationActiveSys>.Inst.UpdateData((byte)mActiveData.ID); //只能更新優惠消失，encore以後會剩下免費一個月
                    Singleton<CelebrationActiveSys>.Inst.UpdateUI();
                }

                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(14, string.Format(GText.Get(20219), msg));
                
                                                                // 20219  超值优惠【{0}】
            }
            // The styling applies in every state, but label 14 is shown only in DiscountBuy.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(14, 20, 0.8f, TextAnchor.MiddleLeft);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(14, GColor.Game_Color_51);

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelActive(14, (buyState[1] == BuyState.DiscountBuy));
        }

        void MarkPrice02()
        {
            // Buy shows the regular small-card price and DiscountBuy the discount card's price.
            // Other states hide the icons through ComplexShow02(false) and leave label 6
            // untouched.
            if ((buyState[1] != BuyState.Buy) && (buyState[1] != BuyState.DiscountBuy))
            {
                ComplexShow02(false);
                return;
            }

            string strPrice = string.Empty;

            if (buyState[1] == BuyState.Buy)
            { strPrice = GetMonthCardPriceStr(PurchaseSys.eMonthCard.SmallMonthCard); }
            else if (buyState[1] == BuyState.DiscountBuy)
            { strPrice = GetMonthCardPriceStr(PurchaseSys.eMonthCard.DiscountSmallMothCard); }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(6, strPrice);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(6, 24, 0.8F, TextAnchor.MiddleCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(6, new Color32(162, 228, 97, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelOutlineActive(6, true);

            ComplexShow02(true);
        
        }

        #endregion
    }
#endregion
}
