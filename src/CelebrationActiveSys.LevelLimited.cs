/*
 * Holds per-activity UI data classes nested in CelebrationActiveSys, and each class drives the
 * shared mUI088 panel through its labels, sprites, buttons and drag lists. MonthCardUIData handles
 * the second-tier month-card benefit: payment icons, benefit text, the action button, and the
 * purchase or claim request. LevelLimitedUIData builds a horizontal list of level-gated store
 * entries from the activity's prize table, picks a default entry and sends a purchase request
 * carrying that entry's prize-table position. The CountType classes compare a points value with
 * each reward threshold and the player's claim flags to build a vertical reward list, and they
 * mark themselves NOTACTIVE once the server time passes the end time. SetActiveData must run
 * before InitData, which reads the cached prize table, and InitUI reads the lists that InitData
 * builds.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using MyIails;

/// <summary>
/// 慶典活動系統
/// </summary>
public partial class CelebrationActiveSys : Singleton<CelebrationActiveSys>, IWatcher<sFixPlayerNotify>
{
    public partial class MonthCardUIData : ActUIDataBase
    {
        /// <summary>
        /// Only element 1 of buyState is read in this part of the class, and it selects both the
        /// icons and the button behaviour of the second tier.
        /// </summary>
        public enum BuyState : int
        {
            Buy = 0,
            DiscountBuy,
            Receive,
            EndReceive,
        }

        /// <summary>
        /// 2階段福利顯示付款圖示
        /// </summary>
        void ComplexShow02(bool flag)
        {
            // When flag is true, the icons are computed from cash-flow data; when false, all three
            // payment sprites are simply hidden.
            if (flag == true)
            {
                // ComplexSelect runs only for Buy or DiscountBuy; in the other states mData keeps
                // whatever the false-argument constructor set.
                sCashFlowData mData = new sCashFlowData(false);

                if (buyState[1] == BuyState.Buy)
                {
                    // ComplexSelect fills mData by reference for the given month-card kind, and
                    // the sprite choice below depends on that result.
                    ComplexSelect(PurchaseSys.eMonthCard.SmallMonthCard, ref mData);
                }
                else if (buyState[1] == BuyState.DiscountBuy)
                {
                    ComplexSelect(PurchaseSys.eMonthCard.DiscountSmallMothCard, ref mData);
                }

                // 顯示
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(24, (flag && mData.MyCardDisPlay > 0));
                // Sprites 24, 25 and 26 each map to one display field of mData and are shown only
                // when that field is positive.
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(25, (flag && mData.AlipayDisPlay > 0));
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(26, (flag && mData.NineCardDisPlay > 0));

                // Visible sprite ids are collected in the fixed order 24, 25, 26, so the layout
                // below can spread them evenly whatever subset is shown.
                List<int> dataList = new List<int>();
                if (mData.MyCardDisPlay > 0)
                {
                    dataList.Add(24);
                }

                if (mData.AlipayDisPlay > 0)
                {
                    dataList.Add(25);
                }

                if (mData.NineCardDisPlay > 0)
                {
                    dataList.Add(26);
                }

                // A worked example: with sprites 24 and 26 visible, the count is 2, so 24 goes to
                // x = -29 and 26 to x = 29. Three icons go to -40, 0 and 40, and one is centred.
                // With zero icons no case matches and nothing moves.
                switch (dataList.Count)
                {
                    case 1:
                        {
                            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(dataList[0], new Vector2(0.0f, 0.0f));
                        }
                        break;
                    case 2:
                        {
                            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(dataList[0], new Vector2(-29.0f, 0.0f));
                            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(dataList[1], new Vector2(29.0f, 0.0f));
                        }
                        break;
                    case 3:
                        {
                            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(dataList[0], new Vector2(-40.0f, 0.0f));
                            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(dataList[1], new Vector2(0.0f, 0.0f));
                            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteTransform(dataList[2], new Vector2(40.0f, 0.0f));
                        }
                        break;
                }
            }
            else
            {
                // The false branch hides all three payment sprites without reading mData.
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(24, flag);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(25, flag);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(26, flag);
            }
        }

        /// <summary>
        /// 2階段福利特效
        /// </summary>
        void EffectiveTime02()
        {
            // The benefit text is written only after the card is owned, meaning Receive or
            // EndReceive. In the purchase states label 6 is left untouched.
            if (buyState[1] == BuyState.Buy || buyState[1] == BuyState.DiscountBuy)
            {
                return;
            }

            string awardCopper = string.Empty;
            // The reward amount is first formatted into text 38256. That result is then nested
            // inside template 20119, which becomes label 6 below.
            awardCopper = string.Format(GText.Get(38256), SmallMonthCard);

            // 局部文字
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(6, string.Format(GText.Get(20119), awardCopper));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(6, 18, 0.8f, TextAnchor.MiddleCenter);
            // Label 6 is recoloured here, and it is also the label that LevelLimitedUIData.InitUI
            // restyles. Whichever page was set up last decides its look.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(6, new Color32(255, 81, 81, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelOutlineActive(6, true);
        }

        /// <summary>
        /// 福利按鈕
        /// </summary>
        void GoodiesBtu()
        {
            // Button 2's sprite and text follow buyState[1]. Buy and DiscountBuy share one look,
            // and EndReceive gets the ended style.
            switch (buyState[1])
            {
                case BuyState.Buy:
                case BuyState.DiscountBuy:
                    {
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(2, "but01");
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(2, GText.Get(20005));
                    }
                    break;
                case BuyState.Receive:
                    {
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(2, "but02");
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(2, GText.Get(20006));
                    }
                    break;
                case BuyState.EndReceive:
                    {// 月卡結束
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(2, "but04");
                        Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(2, GText.Get(20217));
                    }
                    break;
            }
            // The handler is bound in every state. In EndReceive, GoodiesBuy matches no case and
            // does nothing.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnFun(2, GoodiesBuy);
        }

        /// <summary>
        /// 福利按鈕觸發
        /// </summary>
        void GoodiesBuy()
        {
            // Gold is recorded before any purchase or claim, so PrizeShowMessage can later report
            // the gain as a difference.
            OldGoldMoney = Singleton<GPlayerData>.Inst.GoldMoney;
            switch (buyState[1])
            {
                case BuyState.Buy:
                    {
                        // Opens payment selection with the card index looked up for the normal
                        // card, while the DiscountBuy case below passes the discounted card.
                        Singleton<CashFlowSelectSys>.Inst.OpenUI(GetMonthCardIdx(PurchaseSys.eMonthCard.SmallMonthCard));
                    }
                    break;
                case BuyState.DiscountBuy:
                    {
                        Singleton<CashFlowSelectSys>.Inst.OpenUI(GetMonthCardIdx(PurchaseSys.eMonthCard.DiscountSmallMothCard));
                    }
                    break;
                case BuyState.Receive:
                    {
                        // The claim payload is the single byte 1. It is written into the shared
                        // TPacket buffer and copied to TempBuf, which is then sent with this
                        // activity's id.
                        TPacket.PushByte(1);
                        TPacket.SendBufToTemp();
                        Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
                    }
                    break;
            }
        }

        /// <summary>
        /// A coroutine builds an appearance from NPC data 11002 and renders it into raw image 1,
        /// and CreateModelFinish runs once the model exists.
        /// </summary>
        IEnumerator CreateModel()
        {
            Appearance ap = new Appearance(0, Singleton<GData>.Inst.GetNpcBasicData(11002));

            yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(0, Singleton<CelebrationActiveSys>.Inst.mUI088.GetRawImageTransform(1), ap, CreateModelFinish));
        }
        void CreateModelFinish(int i, GameObject obj)
        {
            // The model is scaled 140 times, pushed down and back, and turned half a turn about
            // the vertical axis.
            obj.transform.localScale = Vector3.one * 140.0f;
            obj.transform.localPosition = new Vector3(0, -75, -100);
            obj.transform.localRotation = Quaternion.Euler(Vector3.up * 180.0f);

            // The victory animation plays only when the spawned object carries a ModelController;
            // otherwise the model stays static.
            model = obj.GetComponent<ModelController>();
            if (model != null)
            {
                ModelAnimator = model.animator;
                GFunction.PlayAnimator(ModelAnimator, EPlayAniType.Victory);
            }
        }

        public void OutUI()
        {
            // Leaving the page clears TimeStop and hides every render-texture model, including the
            // one created by CreateModel.
            TimeStop = false;
            RenderTextureManager.HideAll();
        }

        public void UpdateTime()
        {
            // While TimeStop is set, the per-tick refresh of both benefit displays is skipped.
            if (TimeStop)
            {
                return;
            }

            WelfareTime02();
            EffectiveTime02();
        }

        public void PrizeShowMessage()
        {
            // One gold reward is shown, equal to the current gold minus the value saved in
            // GoodiesBuy. For example, 1000 saved and 1300 now shows 300.
            sPrizeReward[] Rewards = new sPrizeReward[1];
            Rewards[0].ItemID = (int)ItemSys.eItemValueKind.GoldMoney_1;
            Rewards[0].Num = Singleton<GPlayerData>.Inst.GoldMoney - OldGoldMoney;

            GFunction.GetPrizeShowMessage(Rewards, true); // 顯示獲得之道具
        }
    }
    /// <summary>
    /// Level-gated store page. Each prize-table row with a non-zero Value names a store entry,
    /// whose LimitSign is the unlock level and LimitStep the level where its discount window ends.
    /// </summary>
    public class LevelLimitedUIData : ActUIDataBase
    {
        ActiveState mState;
        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        sStore mStoreInfo;
        bool First = true;
        /// <summary>
        /// 65535 is the "not recorded" sentinel that CheckOldPlayerLv, Clear and LvConditionPass
        /// all test or restore.
        /// </summary>
        public ushort OldPlayerLv = 65535; // 開啟等級
        /// <summary>
        /// Holds a position in mActPrize.InfoAy, not a position in mHorizontalAy. InitData does not
        /// reset it, so it can carry over from an earlier run.
        /// </summary>
        byte InfoIndex; // 當前讀取的商店資料
        /// <summary>
        /// BuyStore copies InfoIndex here at send time, so the reward popup shows the entry that
        /// was bought even if the selection changes afterwards.
        /// </summary>
        byte RewardInfoIndex; // 詢問購買時固定紀錄
        /// <summary>
        /// Each entry's Index is its InfoAy position. Because empty rows are skipped, list
        /// positions and InfoAy positions can differ.
        /// </summary>
        List<ActDragHorizontal> mHorizontalAy = new List<ActDragHorizontal>();

        public ActiveState state { get { return mState; } set { mState = value; } }

        public void SetActiveData(ActiveData data)
        {
            // Every call resets the state to ACTIVE and recaches the activity and prize data that
            // InitData reads.
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
        }

        public void InitData()
        {
            int limitCount = 0;
            // First marks that no purchasable entry has been chosen yet during this pass.
            First = true;
            mHorizontalAy.Clear();
            for (byte i = 0; i < mActPrize.InfoAy.Length; ++i)
            {
                // Value is the store id, and zero marks an empty row that gets no button.
                if (mActPrize.InfoAy[i].Value == 0)
                {
                    continue; ;
                }

                ActDragHorizontal actVertical = new ActDragHorizontal(true);
                actVertical.Index = i;
                sStore mDataS = Singleton<GData>.Inst.GetStore((ushort)mActPrize.InfoAy[i].Value);

                actVertical.buttonTxt = string.Format(GText.Get(38179), mDataS.LimitSign);
                // For unlocked rows the button colour is 1 when sold out and 0 otherwise. Locked
                // rows always get colour 1.
                if (mDataS.LimitSign <= Singleton<GPlayerData>.Inst.Lv)
                {
                    actVertical.buttonColor = (Singleton<StoreSys>.Inst.CheckSoldOut(mDataS)) ? 1 : 0;

                    if (!Singleton<StoreSys>.Inst.CheckSoldOut(mDataS))
                    {
                        // Any unlocked, unsold row turns on the POINT state.
                        mState = ActiveState.POINT;
                        // The first purchasable row becomes the default. The check below then
                        // overrides it with the last purchasable row whose [LimitSign, LimitStep)
                        // window holds the level. For example, at level 35, a row at 10–20 and a
                        // row at 30–40 end with the 30–40 row selected.
                        if (First)
                        {
                            InfoIndex = i;
                            First = false;
                        }

                        if (mDataS.LimitSign <= Singleton<GPlayerData>.Inst.Lv && mDataS.LimitStep > Singleton<GPlayerData>.Inst.Lv)
                        {
                            InfoIndex = i;
                        }
                    }
                    else
                    {
                        // limitCount counts only unlocked rows that are sold out, so locked rows
                        // are never included.
                        limitCount++;
                    }
                }
                else
                {
                    actVertical.buttonColor = 1;
                }

                mHorizontalAy.Add(actVertical);
            }

            // 沒有可購買就註銷
            if (mHorizontalAy.Count == limitCount)
            {
                // The page deactivates only when every listed row is unlocked and sold out. For
                // example, with three rows where two are sold out and one is locked, the count is
                // 3 and limitCount is 2, so the page stays active.
                mState = ActiveState.NOTACTIVE;
            }
            else if (First)
            {
                // With no purchasable row but not everything sold out, the default becomes
                // limitCount - 1, floored at 0. For example, limitCount 2 gives InfoIndex 1.
                InfoIndex = (byte)Math.Max(0, (limitCount - 1));
                First = false;
            }

            // 預設第一個
            if (InfoIndex == 0)
            {
                // 如果第一個等級也不符合,關閉活動
                if (Singleton<GData>.Inst.GetStore((ushort)mActPrize.InfoAy[InfoIndex].Value).LimitSign > Singleton<GPlayerData>.Inst.Lv)
                {
                    // When the default is row 0 and row 0's unlock level is above the player's
                    // level, the page is turned off.
                    mState = ActiveState.NOTACTIVE;
                }
            }
        }

        /// <summary>
        /// 活動結束後清除OldLv紀錄
        /// </summary>
        public void Clear()
        {
            // Restoring the sentinel lets the next CheckOldPlayerLv call record a fresh level.
            OldPlayerLv = 65535;
        }

        /// <summary>
        /// 記錄玩家升前的等級
        /// </summary>
        public void CheckOldPlayerLv(ushort Orilv)
        {
            // Only the first non-zero level is kept. Later calls are ignored until Clear or
            // LvConditionPass restores 65535.
            if (OldPlayerLv == 65535 && Orilv != 0)
            {
                OldPlayerLv = Orilv;
            }
        }

        /// <summary>
        /// 等級達到條件
        /// </summary>
        public void LvConditionPass()
        {
            // The activity and prize data are reloaded from the fixed LevelLimitedShop_13 id,
            // replacing whatever SetActiveData cached.
            mActData = Singleton<GData>.Inst.GetFirstActDataByID((int)ActiveSys.eActiveID.LevelLimitedShop_13);
            mActPrize = Singleton<GData>.Inst.GetActPrize(mActData.PrizeID);
            for (int i = 0; i < mActPrize.InfoAy.Length; ++i)
            {
                if (mActPrize.InfoAy[i].Value == 0)
                {
                    continue;
                }
                sStore mDataS = Singleton<GData>.Inst.GetStore((ushort)mActPrize.InfoAy[i].Value);
                // The search looks for the first row whose discount window holds the current
                // level.
                if (mDataS.LimitSign <= Singleton<GPlayerData>.Inst.Lv && mDataS.LimitStep > Singleton<GPlayerData>.Inst.Lv)
                {
                    // The prompt appears only when this row unlocked during the level jump. For
                    // example, with old level 28, LimitSign 30 and level 31, the prompt shows;
                    // with old level 30, the method returns silently.
                    if (mDataS.LimitSign <= OldPlayerLv)
                    {
                        // The return ends the whole search, so later rows are never checked.
                        return;
                    }

                    // 已經解鎖了?
                    if (Singleton<StoreSys>.Inst.CheckSoldOut(mDataS))
                    {
                        return;
                    }

                    // The sentinel is cleared before showing the prompt, so a further level-up
                    // records a new starting level.
                    OldPlayerLv = 65535; // 清掉這次紀錄基準?

                    //引導點紅色物件
                    Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(38175), string.Format(GText.Get(38176), mDataS.LimitStep), null, 0, (GameObject Obj, int Num) =>
                    {
                        // Confirming the one-button dialog opens the LevelLimited page.
                        Singleton<CelebrationActiveSys>.Inst.OpenUI(CelID.LevelLimited);
                    }, 0, GText.Get(20001));
                    // At most one prompt is shown for each call.
                    break;
                }
            }
        }

        public void InitUI()
        {
            // InfoIndex is mapped back to its list position. FindIndex returns -1 on no match,
            // which Math.Max turns into position 0.
            ToggleVip(Math.Max(0, mHorizontalAy.FindIndex(x => x.Index == InfoIndex)));
            // The list is registered with ToggleVip as its selection callback, so each tap goes
            // through the same display path.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragHorizontalInit(mHorizontalAy, ToggleVip);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(1, new Color32(17, 34, 31, 255));

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(3, new Color32(148, 117, 97, 143));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteRotate(3, 3, 180.0f);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(4, new Color32(254, 254, 164, 200));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(6, GColor.LightRed);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(7, new Color32(61, 150, 95, 255));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(3, 22, TextAnchor.MiddleCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(3, GColor.LemonYellow);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(4, new Color32(168, 255, 185, 200));

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(5, 36);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(5, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(6, 20, 1f, TextAnchor.MiddleCenter);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(6, new Color32(168, 255, 185, 200));
        }

        /// <summary>
        /// 離開UI時
        /// </summary>
        public void OutUI()
        {
        }

        /// <summary>
        /// 商品切換
        /// </summary>
        void ToggleVip(int index)
        {
            // index is a list position. Its Index gives the InfoAy row, which is also published as
            // HorizontalNowIdx.
            byte realIndex = mHorizontalAy[index].Index;
            Singleton<CelebrationActiveSys>.Inst.HorizontalNowIdx = realIndex;

            sStore mDataS = Singleton<GData>.Inst.GetStore((ushort)mActPrize.InfoAy[realIndex].Value);

            // A locked row only shows a message. InfoIndex, mStoreInfo and the display keep the
            // previous selection, which stays BuyStore's target.
            if (mDataS.LimitSign > Singleton<GPlayerData>.Inst.Lv)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.CenterScreen, GText.Get(38185));
                return;
            }

            InfoIndex = realIndex;
            mStoreInfo = mDataS;
            ItemInfo buyItem = new ItemInfo();

            // 獲得物品
            if (GFunction.TryGetItemInfo(mDataS.ItemID, (uint)mDataS.Num, out buyItem))
            {
                // The item display is updated only when TryGetItemInfo succeeds; otherwise the old
                // icon and name remain.
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemSpr(1, buyItem.ID, buyItem.ColorLv);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemBtnFun(1, OpenItemHint);

                // 成長幣
                if (buyItem.Kind == 151)
                {
                    // Kind 151 shows a fixed count of 1 through text 20008 rather than the store
                    // quantity.
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemNumStr(1, string.Format(GText.Get(20008), 1));
                }// 一些類型不顯示數字
                else if (Singleton<ItemSys>.Inst.CheckKindRange(buyItem.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) || buyItem.Kind == (int)ItemSys.eItemKind.Other_Object_15)
                {
                    // Kinds in the weapon-to-equipment range, and Other_Object_15, show no number.
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemNumStr(1, string.Empty);

                }
                else
                {
                    Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemNum(1, mDataS.Num);
                }

                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemMuitlImage(1, buyItem.Kind);

                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(3, buyItem.Name);
            }

            // LimitHint is true when the level is inside [LimitSign, LimitStep), the same window
            // BuyStore uses to pick the discounted price.
            bool LimitHint = (mDataS.LimitSign <= Singleton<GPlayerData>.Inst.Lv && mDataS.LimitStep > Singleton<GPlayerData>.Inst.Lv);

            // 是否為限購資料
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(6, LimitHint);
            if (LimitHint)
            {
                // Inside the window, label 4 shows the list price, label 5 the discount price and
                // label 6 the window bounds.
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(4, string.Format(GText.Get(210249), GFunction.GetShortenerNumber((uint)mDataS.Pricing, true)));
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(5, string.Format(GText.Get(210250), GFunction.GetShortenerNumber((uint)mDataS.Discount, true)));
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(6, string.Format(GText.Get(38178), mDataS.LimitSign, mDataS.LimitStep));
            }
            else
            {
                // Outside the window, label 4 is cleared and only the regular price is shown.
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(4, string.Empty);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(5, string.Format(GText.Get(38187), GFunction.GetShortenerNumber((uint)mDataS.Pricing, true)));
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(6, GText.Get(38186));
            }

            // 超過開區倍數上限
            if (mDataS.LimitSign <= Singleton<GPlayerData>.Inst.Lv && Singleton<StoreSys>.Inst.CheckSoldOut(mDataS))
            {
                // Because locked rows returned earlier, this branch effectively tests only whether
                // the row is sold out.
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(1, GText.Get(38064));
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(1, "but04");
            }
            else
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnLabel(1, GText.Get(210251));
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnSprite(1, "but01");
            }

            // BuyStore is rebound on every toggle and reads mStoreInfo and InfoIndex as they stand
            // when pressed.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnFun(1, BuyStore);
            Singleton<CelebrationActiveSys>.Inst.RefreshDragHorizontal();
            // Label 1 shows the row's LimitStep beside the current level.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, string.Format(GText.Get(38177), mDataS.LimitStep, Singleton<GPlayerData>.Inst.Lv));
        }

        void OpenItemHint()
        {
            // The hint uses the item of the last row that passed the level check in ToggleVip.
            GFunction.ItemHint(mStoreInfo.ItemID);
        }

        /// <summary>
        /// 購買觸發
        /// </summary>
        void BuyStore()
        {
            // Level and sold-out are checked again at press time, because they can change after
            // the row was shown.
            if (mStoreInfo.LimitSign <= Singleton<GPlayerData>.Inst.Lv && !Singleton<StoreSys>.Inst.CheckSoldOut(mStoreInfo))
            {
                int mItemnum = 0;

                bool LimitHint = (mStoreInfo.LimitSign <= Singleton<GPlayerData>.Inst.Lv && mStoreInfo.LimitStep > Singleton<GPlayerData>.Inst.Lv);
                // The price charged inside the window is Discount, otherwise Pricing. For example,
                // at level 35 with a 30–40 window, Discount is used.
                mItemnum = (LimitHint) ? mStoreInfo.Discount : mStoreInfo.Pricing;

                if (Singleton<GPlayerData>.Inst.GoldMoney >= mItemnum)
                {
                    // The row is recorded before sending, so PrizeShowMessage can match the later
                    // reward to it.
                    RewardInfoIndex = InfoIndex;

                    // The payload is one byte, the InfoAy position of the selected row.
                    TPacket.PushByte(InfoIndex);
                    TPacket.SendBufToTemp();
                    Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
                }
                else
                {
                    GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1);
                }
            }
        }

        public void UpdateTime()
        {
        }

        public void PrizeShowMessage()
        {
            sPrizeReward[] Rewards = new sPrizeReward[1];

            // The reward shown is the store item and quantity of the row saved at purchase time,
            // not the current selection.
            sStore mDataS = Singleton<GData>.Inst.GetStore((ushort)mActPrize.InfoAy[RewardInfoIndex].Value);
            Rewards[0].ItemID = mDataS.ItemID;
            Rewards[0].Num = mDataS.Num;

            GFunction.GetPrizeShowMessage(Rewards, true); // 顯示獲得之道具
        }
    }
    /// <summary>
    /// 次數類型1 - 全服
    /// </summary>
    public class CountTypeOneUIData : ActUIDataBase
    {
        ActiveState mState;
        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        DateTime EndTime;

        /// <summary>
        /// Rows for the reward list are rebuilt on every InitData, and each row's Index keeps its
        /// prize-table position.
        /// </summary>
        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();

        /// <summary>
        /// Once set, nothing in this class clears it, so the end state persists across later ticks.
        /// </summary>
        bool ActionEnd;

        public ActiveState state { get { return mState; } set { mState = value; } }

        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();
        }

        /// <summary>
        /// 程序內部需要檢查的初始化
        /// </summary>
        public void InitData()
        {
            mMultiRewardAy.Clear();
            // Progress points come from ValueAy[1] and ValueAy[2] cast to ushort, and every row is
            // compared against them.
            int points = GFunction.GetPoints((ushort)mActData.ValueAy[1], (ushort)mActData.ValueAy[2]);

            // With the placeholder StartPrize_0 prize no rows are built, and only the end-time
            // check runs.
            if (mActPrize.ID != (int)ActiveSys.ePrizeID.StartPrize_0)
            {
                for (byte i = 0; i < mActPrize.InfoAy.Length; ++i)
                {
                    // Rows with PrizeID zero are skipped, so they get no entry in the list.
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                    {
                        continue;
                    }
                    ActDragVertical mInfo = new ActDragVertical(true);
                    mInfo.Index = i;
                    mInfo.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    // Progress is clamped to the threshold. For example, threshold 50 with 72
                    // points shows 50 of 50, while 30 points shows 30 of 50.
                    mInfo.LimitInfo = string.Format(GText.Get(20146), Math.Min(mActPrize.InfoAy[i].Value, points), mActPrize.InfoAy[i].Value);

                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; ++j)
                        {
                            // Rewards are copied only while mItemAy has room, so extra rewards are
                            // dropped. Zero-id slots leave the row's existing entry in place.
                            if (mPrize.Reward[j].ItemID > 0 && mInfo.mItemAy.Length > j)
                            {
                                mInfo.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }

                    // Rows at or above their threshold show 2 if the claim flag is set, and
                    // otherwise 1 with the page raised to POINT. Rows below the threshold keep the
                    // constructor's statusShow.
                    if (mActPrize.InfoAy[i].Value <= points)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                        {
                            mInfo.statusShow = 2; // 已完成
                        }
                        else
                        {
                            mInfo.statusShow = 1; // 還可以領的時候才需要設置
                            mState = ActiveState.POINT;
                        }
                    }

                    mMultiRewardAy.Add(mInfo);
                }
            }

            // 倒數中
            if (TimeSpan.Compare(new TimeSpan(EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
            {
                // Comparing tick spans amounts to EndTime < ServerDateTime. Once past the end,
                // NOTACTIVE overrides any POINT set above.
                ActionEnd = true;
                mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            // The list is passed by reference, and BuyItem receives the tapped list position.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        /// <summary>
        /// 離開UI時
        /// </summary>
        public void OutUI()
        {
        }

        void BuyItem(int index)
        {
            // The payload is two bytes: the value 1, then the row's InfoAy position.
            byte realIndex = mMultiRewardAy[index].Index;
            TPacket.PushByte(1);
            TPacket.PushByte(realIndex);
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        /// <summary>
        /// 時間更新
        /// </summary>
        public void UpdateTime()
        {
            if (TimeSpan.Compare(new TimeSpan(EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
            {
                ActionEnd = true;
            }

            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;

                // After the end, the NOTACTIVE state is written into the shared mActiveDataDic
                // entry on every tick.
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            // Label 1 is refreshed each tick with the remaining time, including after the end.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
        }
    }

    /// <summary>
    /// 次數類型2 - 個人
    /// </summary>
    public class CountTypeTwoUIData : ActUIDataBase
    {
        /// <summary>
        /// Same flow as CountTypeOneUIData: cached activity data, a points-versus-threshold reward
        /// list and an end-time check.
        /// </summary>
        ActiveState mState;
        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        DateTime EndTime;

        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();

        bool ActionEnd;

        public ActiveState state { get { return mState; } set { mState = value; } }

        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();
        }

        /// <summary>
        /// 程序內部需要檢查的初始化
        /// </summary>
        public void InitData()
        {
            mMultiRewardAy.Clear();
            // Points are read the same way, from ValueAy[1] and ValueAy[2].
            int points = GFunction.GetPoints((ushort)mActData.ValueAy[1], (ushort)mActData.ValueAy[2]);

            if (mActPrize.ID != (int)ActiveSys.ePrizeID.StartPrize_0)
            {
                for (byte i = 0; i < mActPrize.InfoAy.Length; ++i)
                {
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                    {
                        continue;
                    }
                    ActDragVertical mInfo = new ActDragVertical(true);
                    mInfo.Index = i;
                    mInfo.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    mInfo.LimitInfo = string.Format(GText.Get(20146), Math.Min(mActPrize.InfoAy[i].Value, points), mActPrize.InfoAy[i].Value);

                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; ++j)
                        {
                            if (mPrize.Reward[j].ItemID > 0 && mInfo.mItemAy.Length > j)
                            {
                                mInfo.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }

                    // Reached-but-unclaimed rows set POINT. Claimed rows show 2, and rows below
                    // the threshold keep their default status.
                    if (mActPrize.InfoAy[i].Value <= points)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                        {
                            mInfo.statusShow = 2; // 已完成
                        }
                        else
                        {
                            mInfo.statusShow = 1; // 還可以領的時候才需要設置
                            mState = ActiveState.POINT;
                        }
                    }

                    mMultiRewardAy.Add(mInfo);
                }
            }

            // 倒數中
            if (TimeSpan.Compare(new TimeSpan(EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
            {
                // A passed end time forces NOTACTIVE, even when claimable rows exist.
                ActionEnd = true;
                mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        /// <summary>
        /// 離開UI時
        /// </summary>
        public void OutUI()
        {
        }

        void BuyItem(int index)
        {
            // The list position is mapped to its InfoAy row before sending the two-byte payload of
            // 1 and that row.
            byte realIndex = mMultiRewardAy[index].Index;
            TPacket.PushByte(1);
            TPacket.PushByte(realIndex);
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        /// <summary>
        /// 時間更新
        /// </summary>
        public void UpdateTime()
        {
            if (TimeSpan.Compare(new TimeSpan(EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
            {
                ActionEnd = true;
            }

            // ActionEnd only ever becomes true in this class, so after the end the NOTACTIVE state
            // is pushed to the dictionary on every tick.
            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;

                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
        }
    }

    /// <summary>
    /// 次數類型3 - 全服感染程度
    /// </summary>
    public partial class CountTypeThreeUIData : ActUIDataBase
    {
        /// <summary>
        /// Same field layout and InitData flow as the other count types. InitUI binds BuyItem for
        /// row taps.
        /// </summary>
        ActiveState mState;
        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        DateTime EndTime;

        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();

        bool ActionEnd;

        public ActiveState state { get { return mState; } set { mState = value; } }

        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();
        }

        /// <summary>
        /// 程序內部需要檢查的初始化
        /// </summary>
        public void InitData()
        {
            mMultiRewardAy.Clear();
            // Points come from ValueAy[1] and ValueAy[2] and are compared with each row's Value
            // threshold.
            int points = GFunction.GetPoints((ushort)mActData.ValueAy[1], (ushort)mActData.ValueAy[2]);

            if (mActPrize.ID != (int)ActiveSys.ePrizeID.StartPrize_0)
            {
                for (byte i = 0; i < mActPrize.InfoAy.Length; ++i)
                {
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                    {
                        continue;
                    }
                    ActDragVertical mInfo = new ActDragVertical(true);
                    mInfo.Index = i;
                    mInfo.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    mInfo.LimitInfo = string.Format(GText.Get(20146), Math.Min(mActPrize.InfoAy[i].Value, points), mActPrize.InfoAy[i].Value);

                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; ++j)
                        {
                            if (mPrize.Reward[j].ItemID > 0 && mInfo.mItemAy.Length > j)
                            {
                                mInfo.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }

                    // Claimable rows set POINT, and the end-time check below can then replace it
                    // with NOTACTIVE.
                    if (mActPrize.InfoAy[i].Value <= points)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                        {
                            mInfo.statusShow = 2; // 已完成
                        }
                        else
                        {
                            mInfo.statusShow = 1; // 還可以領的時候才需要設置
                            mState = ActiveState.POINT;
                        }
                    }

                    mMultiRewardAy.Add(mInfo);
                }
            }

            // 倒數中
            if (TimeSpan.Compare(new TimeSpan(EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) == -1)
            {
                // ActionEnd is set here as well, which marks the activity as ended from InitData.
                ActionEnd = true;
                mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            // The reward list is bound by reference with BuyItem as the tap callback.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        /// <summary>
        /// 離開UI時
        /// </summary>
        public void OutUI()
        {
        }
    }
}
