/*
 * Drives a card screen built from four serializable sub-panels: a card list with scores,
 * combination slots with a combination list, card level-up, and combination info. A separate
 * combination-equip panel class is also nested here. All of them read lists, experience and levels
 * from Singleton<CardSys> and send requests through it. The outer component records the open panel
 * in mUIKind and switches visibility through OpenUI, which layers the info view over the
 * combination view. Each panel needs OnLoadComplete, which initialises its scroll lists, before
 * OnShow. OnShow first has CardSys rebuild the filtered list, then sizes and refreshes the scroll
 * to that list's count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using MyIails;

public class UI127_Card : BaseUGUI
{
    #region struct,class
    /// <summary>
    /// Card list panel: shows owned cards four per row, filtered by a page tag, next to a
    /// one-column score list and a total score.
    /// </summary>
    [System.Serializable]
    public class CardWarriorUI
    {
        public GameObject mUIRoot;
        /// <summary>
        /// Card grid; OnShow expands it to four items per row.
        /// </summary>
        [SerializeField]
        public InfiniteScrollSys mRoleScroll;
        /// <summary>
        /// Score list; its row count is set once at load from the size of GData's card score table.
        /// </summary>
        [SerializeField]
        public InfiniteScrollSys mSocreScroll;
        /// <summary>
        /// Page buttons; button 0 belongs to tag 0xff, and button n+1 belongs to tag n.
        /// </summary>
        public sPageTag[] mPageTag;
        public Text mTotalSocre;

        /// <summary>
        /// Current filter tag; 0xff is set at load and is treated as the first page button.
        /// </summary>
        byte mTag;
        /// <summary>
        /// Stores the tag only, without redrawing; ResetShowWarrior calls OnShow straight after so
        /// the new filter takes effect.
        /// </summary>
        public void PageTag(byte aTag)
        {
            mTag = aTag;
        }
        /// <summary>
        /// Greys every page button, then highlights the one for this tag. Example: tag 0xff
        /// highlights button 0, and tag 2 highlights button 3.
        /// </summary>
        void SetPageBtnColor(byte tag)
        {
            mTag = tag;
            for (int i = 0; i < mPageTag.Length; i++)
            {
                mPageTag[i].image.color = GColor.Game_Color_91;
                mPageTag[i].Name.color = GColor.Game_Color_91;
            }

            byte tagindex = 0;
            if (tag == 0xff)
                tagindex = 0;
            else
                tagindex = (byte)(tag + 1);
            mPageTag[tagindex].image.color = GColor.Game_Color_1;
            mPageTag[tagindex].Name.color = GColor.Game_Color_21;
        }



        /// <summary>
        /// Must run before OnShow, because the scrolls are initialised here and mTag starts at
        /// 0xff.
        /// </summary>
        public void OnLoadComplete()
        {
            mTag = 0xff;
            mRoleScroll.Init();
            mSocreScroll.Init();

            //设置行距
            mSocreScroll.OneRowMuitItemExpand(1, Singleton<GData>.Inst.GetCardSocre().Count);
        }

        /// <summary>
        /// The order matters here. CardSys rebuilds the visible card list for mTag first, so
        /// Get_ShowCardCount returns the filtered count that the grid is then sized to. Both lists
        /// then jump back to their first item and refresh. Hiding does nothing here.
        /// </summary>
        public void OnShow(bool isShow)
        {
            if (isShow)
            {
                Singleton<CardSys>.Inst.ResetShowCard(mTag);
                SetPageBtnColor(mTag);
                mTotalSocre.text = string.Format(GText.Get(21546), Singleton<CardSys>.Inst.Get_TotalSocre());
                mRoleScroll.OneRowMuitItemExpand(4, Singleton<CardSys>.Inst.Get_ShowCardCount());
                mRoleScroll.MoveToSomeOneForMutil(4, 0);
                mRoleScroll.RefreshData();
                mSocreScroll.MoveToSomeOneForMutil(1, 0);
                mSocreScroll.RefreshData();
            }
        }

        /// <summary>
        /// Only toggles the root object; data is refreshed by OnShow.
        /// </summary>
        public void SetActive(bool Bool)
        {
            mUIRoot.SetActive(Bool);
        }
    }

    /// <summary>
    /// Combination panel: three equip slots, gated by player level and by a paid unlock, plus a
    /// scrollable list of combinations filtered by a page tag.
    /// </summary>
    [System.Serializable]
    public class CardCombineUI
    {
        /// <summary>
        /// Combination list, one item per row.
        /// </summary>
        [SerializeField]
        public InfiniteScrollSys mCombineScroll;

        /// <summary>
        /// The three slot widgets, indexed 0 to 2 like CardSys.EquipLvs and CardSys.CardEquips.
        /// </summary>
        [SerializeField]
        public CardECombineUnit[] mUnits;

        /// <summary>
        /// Shown only when the filtered combination list is empty.
        /// </summary>
        [SerializeField]
        public GameObject mShowText;

        /// <summary>
        /// Page buttons indexed directly by the tag value, unlike the card list panel's +1 mapping.
        /// </summary>
        public sPageTag[] mPageTag;

        /// <summary>
        /// Root object toggled by SetActive.
        /// </summary>
        public GameObject mUIRoot;
        /// <summary>
        /// Selection frame, moved vertically to the chosen slot.
        /// </summary>
        public GameObject mSelectObj;

        /// <summary>
        /// Chosen slot, 0 to 2; it stays 0 until Select accepts another slot.
        /// </summary>
        int mSelect;
        /// <summary>
        /// True once the list has been scrolled to the top in this showing; it keeps a tag change
        /// from jumping the list back to the top again.
        /// </summary>
        bool mScrollflag;
        /// <summary>
        /// Current page tag; it resets to 0 on hide so the next showing starts on the first page.
        /// </summary>
        byte mTag;
        /// <summary>
        /// Local Y of the selection frame for slots 0, 1 and 2.
        /// </summary>
        public static int[] PosY = new int[3] { 112, -18, -148 };
        /// <summary>
        /// Icon edge in pixels for lock icons; equipped combinations use twice this size (72).
        /// </summary>
        public static int LockSize = 36;
        /// <summary>
        /// Selects slot 0 before mScrollflag and mTag are cleared. Because the player level and
        /// CheckEquipCombin are consulted, CardSys must already be loaded, which the outer
        /// OnLoadComplete ensures.
        /// </summary>
        public void OnLoadComplete()
        {
            mCombineScroll.Init();
            Select(0);
            mScrollflag = false;
            mTag = 0;
        }

        public void CloseUI()
        {
            OnShow(false);
        }

        /// <summary>
        /// Showing redraws the page buttons, the three slots and the filtered list. Hiding clears
        /// the slot sprites and resets the scroll flag and tag, so the next showing scrolls to the
        /// top of the first page.
        /// </summary>
        public void OnShow(bool isShow)
        {
            if (isShow)
            {
                SetPageBtnColor(mTag);
                ResetEquip();
                ResetScroll(mTag);
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    mUnits[i].Icon.sprite = null;
                }
                mScrollflag = false;
                mTag = 0;
            }
        }

        /// <summary>
        /// Ignores slots outside 0 to 2 and slots above the player's level. If the slot is not yet
        /// unlocked, a one-button message box shows its cost and the current gold, and confirming
        /// calls BuyCombinMsgBox with the same index. Otherwise the slot becomes the selection and
        /// the frame moves to PosY of that slot.
        /// </summary>
        public void Select(int aIndex)
        {
            if (aIndex < 0)
                return;
            if (aIndex >= 3)
                return;
            if (Singleton<GPlayerData>.Inst.Lv < CardSys.EquipLvs[aIndex])
                return;

            if (!Singleton<CardSys>.Inst.CheckEquipCombin(aIndex))
            {
                Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(
                        GText.Get(69943)
                    , string.Format(GText.Get(28031), Singleton<CardSys>.Inst.GetCombinCost(aIndex)) + "\n\n" +
                      string.Format(GText.Get(21460), Singleton<GPlayerData>.Inst.GoldMoney)
                    , null, 0, BuyCombinMsgBox, aIndex, GText.Get(20001));
                return;
            }

            mSelect = aIndex;
            ///设置选中框位置
            TransformUtil.SetLocalPositionY(mSelectObj.transform, PosY[mSelect]);
        }

        /// <summary>
        /// Callback for the unlock message box. It repeats every check from Select, because the
        /// state can change while the box is open, and it returns when the slot is already
        /// unlocked.
        /// </summary>
        void BuyCombinMsgBox(GameObject Obj, int tagIndex)
        {
            ///检查是否 这么能引起点击事件
            if (tagIndex < 0)
                return;
            if (tagIndex >= 3)
                return;
            if (Singleton<GPlayerData>.Inst.Lv < CardSys.EquipLvs[tagIndex])
                return;
            if (Singleton<CardSys>.Inst.CheckEquipCombin(tagIndex))
                return;

            // Only slots 1 and 2 map to a purchase event; slot 0 keeps None and nothing is sent.
            EUISell iEvent = EUISell.None;
            switch (tagIndex)
            {
                case 1:
                    iEvent = EUISell.CardCombin1;
                    break;
                case 2:
                    iEvent = EUISell.CardCombin2;
                    break;
            }
            if (iEvent == EUISell.None)
                return;
            // The packet carries the slot as a 1-based number, so slot 2 is sent as 3. The byte
            // must be pushed before SendBufToTemp, so that TempBuf holds it when it is passed to
            // Send_UIConsume.
            TPacket.PushByte((byte)(tagIndex + 1));
            TPacket.SendBufToTemp();  
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(iEvent, TPacket.TempBuf);
        }
        ///不建议Get, 未初始化也返回0
        public byte Select()
        {
            return (byte)mSelect;
        }

        /// <summary>
        /// Has CardSys rebuild the filtered combination list for the tag, then sizes the list to
        /// that count. It scrolls to the top only on the first call after hiding, and it shows the
        /// empty text when the count is 0.
        /// </summary>
        public void ResetScroll(byte tag)
        {
            Singleton<CardSys>.Inst.ResetShowCombin(tag);
            SetPageBtnColor(tag);
            mCombineScroll.OneRowMuitItemExpand(1, Singleton<CardSys>.Inst.Get_ShowCombinCount());
            if (!mScrollflag)
            {
                mCombineScroll.MoveToSomeOneForMutil(1, 0);
                mScrollflag = true;
            }
            
            mCombineScroll.RefreshData();
            mShowText.SetActive(Singleton<CardSys>.Inst.Get_ShowCombinCount() == 0);
        }

        public void SetActive(bool Bool)
        {
            mUIRoot.SetActive(Bool);
        }

        /// <summary>
        /// Each slot ends in one of four states. A level-locked slot shows the small lock icon, the
        /// required level and all three marks. A slot that is open but not bought shows the lock
        /// icon and its cost. An open, bought slot with a combination shows that combination at
        /// double size with its attributes. An open, bought slot without a combination hides the
        /// icon and shows the level text.
        /// </summary>
        void ResetEquip()
        {
            for (int i = 0; i < 3; i++)
            {
                 //Lv达到开放，且解锁
                 if( Singleton<GPlayerData>.Inst.Lv >= CardSys.EquipLvs[i])
                 {
                    // CardEquips holds the combination index worn in each slot; an entry with
                    // Index 0 from GData means the slot is empty.
                    sCardCombin iData = Singleton<GData>.Inst.GetCardCombin(Singleton<CardSys>.Inst.CardEquips[i]);
                    //解锁
                    if (!Singleton<CardSys>.Inst.CheckEquipCombin(i))
                     {
                        mUnits[i].Icon.gameObject.SetActive(true);
                         mUnits[i].Title.text = string.Empty;
                         mUnits[i].Icon.rectTransform.sizeDelta = new Vector2(LockSize, LockSize);
                         mUnits[i].Icon.sprite = UGUIManager.Inst.GetSprite("bk035");
                         mUnits[i].Text.text = string.Format(GText.Get(69871), Singleton<CardSys>.Inst.GetCombinCost(i));
                         mUnits[i].Mark.SetActive(false);
                         mUnits[i].TitleMark.SetActive(false);
                         mUnits[i].IconMark.SetActive(false);

                     }
                    //之前己经解锁
                     else if (iData.Index > 0)
                     {
                        mUnits[i].Icon.gameObject.SetActive(true);
                        mUnits[i].Icon.rectTransform.sizeDelta = new Vector2(LockSize *2, LockSize*2);
                        mUnits[i].Icon.sprite = UGUIManager.Inst.GetSprite("bk" + iData.Icon);
                         mUnits[i].Title.text = GText.Get(iData.Name);
                         mUnits[i].Text.text = Singleton<CardSys>.Inst.Get_CombinAttrString(iData, 2);
                         mUnits[i].Mark.SetActive(false);
                         mUnits[i].TitleMark.SetActive(false);
                         mUnits[i].IconMark.SetActive(false);

                     }
                    //之前未解锁
                     else
                     {
                        mUnits[i].Icon.gameObject.SetActive(false);
                         mUnits[i].Title.text = string.Empty;
                         mUnits[i].Text.text = string.Format(GText.Get(21551), CardSys.EquipLvs[i]);
                         mUnits[i].Mark.SetActive(false);
                         mUnits[i].TitleMark.SetActive(false);
                         mUnits[i].IconMark.SetActive(false);
                     }
                }
                //Lv未达到开放条件
                 else
                 {
                     mUnits[i].Icon.gameObject.SetActive(true);
                     mUnits[i].Icon.rectTransform.sizeDelta = new Vector2(LockSize, LockSize);
                     mUnits[i].Icon.sprite = UGUIManager.Inst.GetSprite("bk035");
                     mUnits[i].Title.text = string.Empty;
                     mUnits[i].Text.text = string.Format(GText.Get(21552), CardSys.EquipLvs[i]); 
                     mUnits[i].Mark.SetActive(true);
                    mUnits[i].TitleMark.SetActive(true);
                    mUnits[i].IconMark.SetActive(true);
                }
            }
        }

        /// <summary>
        /// tag is used directly as an array index, so it must be below mPageTag.Length; the tag is
        /// stored after the colours are set.
        /// </summary>
        void SetPageBtnColor(byte tag)
        {
            for (int i = 0; i < mPageTag.Length; i++)
            {
                mPageTag[i].image.color = GColor.Game_Color_91;
                mPageTag[i].Name.color = GColor.Game_Color_91;
            }
            mPageTag[tag].image.color = GColor.Game_Color_1;
            mPageTag[tag].Name.color = GColor.Game_Color_21;
            mTag = tag;
        }
    }

    /// <summary>
    /// Level-up panel: browse the owned cards in a carousel, show a 3D model and four effect tiers,
    /// and pick cards to consume for experience, with a preview bar before the request is sent.
    /// </summary>
    [System.Serializable]
    public class CardLvUpUI
    {
        /// <summary>
        /// Root object, and also the parent of the level-up particle effects.
        /// </summary>
        public GameObject mUIRoot;
        [SerializeField]
        public InfiniteScrollSys mScrollSys;
        [SerializeField]
        public InfiniteScrollSys mEatScroll;
        [SerializeField]
        public CardLvUpValue[] mShowValues;

        public GameObject mNoCardMark;
        public Button mLvUpBtn;

        /// <summary>
        /// Preview bar, including the experience from the cards chosen for consumption.
        /// </summary>
        public Slider mSliderAdd;
        /// <summary>
        /// Bar for the current experience; hidden when the preview reaches another level.
        /// </summary>
        public Slider mSliderNow;
        public Text mBarText;
        public Text mBarLv;

        public Text mModeName;
        public RawImage mModelLight;

        /// <summary>
        /// Scroll position last drawn by OnChange; -1 forces the next OnChange to redraw.
        /// </summary>
        int mModeFlag;
        /// <summary>
        /// Index of the card in the panel; 0 means none, and EatCard and ClearEat then do nothing.
        /// </summary>
        byte mModeCardIdx;
        /// <summary>
        /// Level including the chosen consumption, written by Get_CardLv; EatCard stops adding at
        /// 4.
        /// </summary>
        byte mAddLv;
        /// <summary>
        /// Eat-list index waiting for the count message box to return; EatBarEvent resets it to 0.
        /// </summary>
        byte mEatListIdx;

        /// <summary>
        /// Model on display; kept so the same warrior is not rendered twice, and cleared on hide.
        /// </summary>
        Appearance mNowApperance;
        /// <summary>
        /// Three anchors for the model, picked by carousel position modulo 3.
        /// </summary>
        public Transform[] mModelPoint;

        EffectData mLvUpEffect;
        EffectData mLvUpLightEffect;
        /// <summary>
        /// Timer that hides the level-up effects; non-null while they play.
        /// </summary>
        Sequence mEffectSeq;


        /// <summary>
        /// Replaces mModelPoint with three empty slots that ModelPoint fills later, and starts the
        /// preview level at 1.
        /// </summary>
        public void OnLoadComplete()
        {
            mModelPoint = new Transform[3];
            mAddLv = 1;
            mNowApperance = null;

            mScrollSys.Init();
            mEatScroll.Init();
            mSliderAdd.value = 0;
            mSliderNow.value = 0;
        }

        /// <summary>
        /// Redraws the panel for the same card: setting mModeFlag to -1 makes OnChange run fully,
        /// even when the carousel has not moved.
        /// </summary>
        public void ResetData()
        {
            mModeFlag = -1;
            OnShow(true, mModeCardIdx);
        }

        /// <summary>
        /// Shows the card's real progress without consumption, with both bars at the same ratio.
        /// Example: 30 of 120 experience in the level gives 0.25. It stops silently when the card
        /// has Index 0 or Get_CardLv fails.
        /// </summary>
        public void Init_BarInfo(byte aCardIdx)
        {
            sCardType iData = Singleton<GData>.Inst.GetCardData(aCardIdx);
            if (iData.Index == 0)
                return;

            ushort lvExp;
            ushort MaxFlag;
            if (!Singleton<CardSys>.Inst.Get_CardLv(iData.Index, Singleton<CardSys>.Inst.Get_CardExp(iData.Index), out mAddLv, out lvExp, out MaxFlag))
                return;

            mBarLv.text = string.Format("Lv{0}", mAddLv);
            mBarText.text = string.Format("{0}/{1}", lvExp, MaxFlag);
            float sliderValue = (float)lvExp / MaxFlag;
            mSliderNow.gameObject.SetActive(true);
            mSliderNow.value = sliderValue;
            mSliderAdd.value = sliderValue;
        }

        /// <summary>
        /// CardSys re-initialises the eat list, which is then shown from its first entry; the
        /// no-card mark appears when the list is empty.
        /// </summary>
        public void Init_Eat()
        {

            Singleton<CardSys>.Inst.Init_EatListZeor();
            mEatScroll.CommonExpand(Singleton<CardSys>.Inst.Get_EatListCount());
            mEatScroll.MoveToSomeOneForOneUnit(0);
            mEatScroll.RefreshData();
            mNoCardMark.SetActive(Singleton<CardSys>.Inst.Get_EatListCount() == 0);
        }

        /// <summary>
        /// Works out the level twice. The first pass uses the current experience (tag1). The second
        /// adds the experience of the chosen cards and writes mAddLv with the in-level values. The
        /// sum is cast to ushort, so a total above 65535 wraps around.
        /// </summary>
        public void Set_BarInfo()
        {
            byte tag1;
            ushort exp1;
            ushort MaxFlag1;

            if (!Singleton<CardSys>.Inst.Get_CardLv(mModeCardIdx, Singleton<CardSys>.Inst.Get_CardExp(mModeCardIdx),
                    out tag1, out exp1, out MaxFlag1))
            {
                return;
            }
            ushort eatcardExp = Singleton<CardSys>.Inst.GetEatExp(mModeCardIdx);

            ushort exp2;
            ushort MaxFlag2;
            if (!Singleton<CardSys>.Inst.Get_CardLv(mModeCardIdx, (ushort)(Singleton<CardSys>.Inst.Get_CardExp(mModeCardIdx) + eatcardExp),
                out mAddLv, out exp2, out MaxFlag2))
            {
                return;
            }
            float sliderValue = (float)exp2 / MaxFlag2;

            // With no level change the current bar stays visible under the preview. Once the
            // preview passes a level, only the preview bar is shown, because the two ratios refer
            // to different levels.
            if (tag1 == mAddLv)
            {
                mSliderNow.gameObject.SetActive(true);
                mSliderAdd.value = sliderValue;
            }
            else
            {
                mSliderNow.gameObject.SetActive(false);
                mSliderAdd.value = sliderValue;
            }
            mBarLv.text = string.Format("Lv{0}", mAddLv);           
            mBarText.text = string.Format("{0}/{1}", exp2, MaxFlag2);
            mEatScroll.RefreshData();
        }

        /// <summary>
        /// Guards: a card must be shown, the preview level must be below 4, and this entry must
        /// have cards left to use. Entries of up to five cards go up by one per click. Larger
        /// entries open a message box to choose a count.
        /// </summary>
        public void EatCard(int EatListIdx)
        {
            if (mModeCardIdx == 0)
                return;
            if (mAddLv >= 4)
                return;

            sEatCard eatData = Singleton<CardSys>.Inst.GetEatCard(EatListIdx);
            if (eatData.Now >= eatData.Max)
                return;

            mEatListIdx = (byte)EatListIdx;
            if (eatData.Max <= 5)
            {
                eatData.Now++;
                Singleton<CardSys>.Inst.SetEatCard((byte)EatListIdx, eatData);
                Set_BarInfo();
            }
            //五张以上的，点击需要确定次数
            else
            {
                // Remaining experience is max minus current plus already chosen experience. If
                // nothing remains, no box opens.
                ushort NowMaxFlag = Singleton<CardSys>.Inst.GetMaxExp(mModeCardIdx);
                ushort NowExp = (ushort)(Singleton<CardSys>.Inst.Get_CardExp(mModeCardIdx) + Singleton<CardSys>.Inst.GetEatExp(mModeCardIdx));
                if (NowMaxFlag > NowExp)
                {
                    ushort SubNowMax         = (ushort)(NowMaxFlag - NowExp);
                    ushort SumeOneAddExp     = eatData.Exp;
                    // Consuming the same card as the one being levelled scales its experience by
                    // AddRate percent.
                    if (mModeCardIdx == eatData.CardIdx)
                        SumeOneAddExp = (ushort)(SumeOneAddExp * eatData.AddRate / 100);
                    // Rounds the card count up. Example: 180 remaining at 75 per card gives 2
                    // remainder 30, so 3 cards; with only 2 left in the entry, the cap below makes
                    // it 2.
                    ushort NeedSumeTimes     = (ushort)(SubNowMax / SumeOneAddExp);
                    if ((SubNowMax % SumeOneAddExp) > 0) NeedSumeTimes++;
                    if (NeedSumeTimes > (eatData.Max - eatData.Now))
                        NeedSumeTimes = (byte)(eatData.Max - eatData.Now);
                    sItemType iData;
                    if (Singleton<GData>.Inst.TryGetItemType(eatData.ItemID, out iData))
                    {
                        // The literal "{0}" is passed as a format argument, so the resulting text
                        // still holds a {0} placeholder.
                        string showStr = string.Format(GText.Get(21482), GText.Get(iData.Name), "{0}", NeedSumeTimes);
                        // The chosen count arrives in EatBarEvent, which uses the mEatListIdx
                        // saved above.
                        Singleton<GMessage>.Inst.ShowMessageBoxByCheckValue(GText.Get(20172),
                                    showStr, 1, NeedSumeTimes, 1, null, EatBarEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the entry's count back to 0 and recomputes the preview; it does nothing when no
        /// card is shown or the count is already 0.
        /// </summary>
        public void ClearEat(int EatListIdx)
        {
            if (mModeCardIdx == 0)
                return;
            sEatCard eatData = Singleton<CardSys>.Inst.GetEatCard(EatListIdx);
            if (eatData.Now <= 0)
                return;
            eatData.Now = 0;

            Singleton<CardSys>.Inst.SetEatCard((byte)EatListIdx, eatData);
            Set_BarInfo();
        }

        /// <summary>
        /// Adds the count chosen in the message box to the saved entry. The count is truncated to a
        /// byte, matching the field.
        /// </summary>
        public void EatBarEvent(GameObject obj, int Num)
        {
            sEatCard eatData = Singleton<CardSys>.Inst.GetEatCard(mEatListIdx);
            eatData.Now += (byte)Num;
            Singleton<CardSys>.Inst.SetEatCard(mEatListIdx, eatData);
            Set_BarInfo();
            mEatListIdx = 0;
        }

        /// <summary>
        /// Sends the level-up request for the shown card. Consumption choices are kept in CardSys
        /// through SetEatCard, not in this class.
        /// </summary>
        public void LvUp()
        {
            Singleton<CardSys>.Inst.SendMsg002(mModeCardIdx);
        }

        /// <summary>
        /// Applies one colour to the level, effect and score texts of a tier row.
        /// </summary>
        public void SetShowValueColor(byte aIndex, Color aColor)
        {
            if (aIndex > mShowValues.Length)
                return;

            mShowValues[aIndex].Lv.color = aColor;
            mShowValues[aIndex].Effect.color = aColor;
            mShowValues[aIndex].Socre.color = aColor;
        }

        /// <summary>
        /// Opening on a card the player does not hold does nothing. Otherwise the eat list is built
        /// from item data, the carousel is sized to the owned list and moved to the card, and
        /// mModeFlag is reset so OnChange redraws. Hiding clears the model and all render textures.
        /// </summary>
        public void OnShow(bool isShow, byte aCardIdx)
        {
            if (isShow)
            {
                int Idx = Singleton<CardSys>.Inst.Get_HaveListByIdx(aCardIdx);
                if (Idx == -1)
                    return;

                mModeCardIdx = aCardIdx;
                Singleton<CardSys>.Inst.ItemDataToEatList();
                mScrollSys.CommonExpand(Singleton<CardSys>.Inst.HaveListCount());
                mScrollSys.MoveToSomeOneForOneUnit(Idx);
                mScrollSys.RefreshData();
                mModeFlag = -1;
                OnChange();
                LoadTexture();
            }
            else
            {
                mNowApperance = null;
                RenderTextureManager.HideAll();
            }
        }

        public void CloseUI()
        {
            OnShow(false, 0);
        }

        /// <summary>
        /// Loads texture "T_002" into the raw image behind the model.
        /// </summary>
        void LoadTexture()
        {
            TextureManager.Load("T_002", mModelLight);
        }

        /// <summary>
        /// Redraws only when the carousel has moved since the last draw. The carousel position is
        /// turned into a card index, and cards without data or without a warrior are skipped. The
        /// model is rendered at anchor position modulo 3, but only when the warrior differs from
        /// the one shown.
        /// </summary>
        public void OnChange()
        {
            int Idx = mScrollSys.NowItemNo();
            if (Idx == mModeFlag)
                return;

            byte ListIdx = Singleton<CardSys>.Inst.Get_HaveListByCardIdx((byte)Idx);
            sCardType iData = Singleton<GData>.Inst.GetCardData(ListIdx);
            if (iData.Index == 0)
                return;
            if (iData.WarriorID == 0)
                return;

            sWarriorType picData = Singleton<GData>.Inst.GetWarriorData(iData.WarriorID);
            Appearance npc = new Appearance((uint)iData.WarriorID, picData);
            if ((mNowApperance == null) || (mNowApperance.Id != npc.Id))
            {
                mNowApperance = npc;
                CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(0, mModelPoint[mScrollSys.NowItemNo() % 3], npc, null));
            }

            byte cardLv;
            Singleton<CardSys>.Inst.Get_CardLv(iData.Index, out cardLv);
            // Builds each tier's effect text from attributes with Kind above 0, as "name:value "
            // pairs. Tier i is highlighted once the card level reaches i+1, so level 2 lights
            // tiers 0 and 1.
            for (byte i = 0; i < 4; i++)
            {
                string strValue = string.Empty;
                for (int j = 0; j < iData.Effects[i].AddAttrs.Length; j++)
                {
                    if (iData.Effects[i].AddAttrs[j].Kind > 0)
                    {
                        strValue += GFunction.ItemEffect(iData.Effects[i].AddAttrs[j].Kind) + ":" +
                       GFunction.GetItemEffectValueStr(iData.Effects[i].AddAttrs[j].Kind, iData.Effects[i].AddAttrs[j].Value) + " ";
                    }
                }
                mShowValues[i].Effect.text = strValue;
                mShowValues[i].Socre.text = iData.Effects[i].Socre.ToString();
                if (cardLv >= (i + 1))
                {
                    SetShowValueColor(i, GColor.LemonYellow);
                }
                else
                {
                    SetShowValueColor(i, GColor.Game_Color_91);
                }
            }
            // Level 4 is the top, so the button is disabled there.
            mLvUpBtn.interactable = !(cardLv == 4);
            mModeName.text = GFunction.GetWarName(iData.WarriorID);
            mModeName.color = GColor.GetColorLv(iData.Genre);
            // State is stored before the bar and eat list are rebuilt, because both read the shown
            // card. Rebuilding the eat list also discards the choices made for the previous card.
            mModeCardIdx = iData.Index;
            mModeFlag = Idx;

            Init_BarInfo(iData.Index);
            Init_Eat();
        }

        /// <summary>
        /// Moves the carousel one step back and stops at 0; the content is redrawn by OnChange once
        /// the position differs from mModeFlag.
        /// </summary>
        public void OnChangeLeft()
        {
            int Idx = mModeFlag - 1;
            if (Idx < 0)
                return;
            mScrollSys.MoveToSomeOneForOneUnit(Idx);
            mScrollSys.RefreshData();
        }

        /// <summary>
        /// Moves one step forward; CardSys returns card index 0 for a position past the end, and
        /// then nothing moves.
        /// </summary>
        public void OnChangeRight()
        {
            int Idx = mModeFlag + 1;

            byte nextIdx = Singleton<CardSys>.Inst.Get_HaveListByCardIdx((byte)Idx);
            if (nextIdx == 0)
                return;

            mScrollSys.MoveToSomeOneForOneUnit(Idx);
            mScrollSys.RefreshData();
        }

        /// <summary>
        /// A restart kills the running timer and hides both effects first. Each effect is created
        /// once under mUIRoot and replayed after that. The new sequence is a 1.2 second interval
        /// with auto-kill, so its kill callback hides the effects and clears mEffectSeq when it
        /// ends.
        /// </summary>
        public void PlayAni()
        {
            if (mEffectSeq != null)
            {
                mEffectSeq.Kill();
                mEffectSeq = null;
                if (mLvUpEffect != null)
                    mLvUpEffect.Hide();
                if (mLvUpLightEffect != null)
                    mLvUpLightEffect.Hide();                
            }

            if (mLvUpEffect == null)
                mLvUpEffect = EffectSys.Inst.Play(EShowParticle.UI, 23, true, mUIRoot.transform);
            else
                mLvUpEffect.Play();

            if (mLvUpLightEffect == null)
                mLvUpLightEffect = EffectSys.Inst.Play(EShowParticle.UI, 24, true, mUIRoot.transform);
            else
                mLvUpLightEffect.Play();

            mEffectSeq = DOTween.Sequence().Pause().SetAutoKill();
            mEffectSeq.AppendInterval(1.2f);
            mEffectSeq.OnKill(() =>
            {
                mLvUpEffect.Hide();
                mLvUpLightEffect.Hide();
                mEffectSeq = null;
            });
            mEffectSeq.Play();
        }

        /// <summary>
        /// Saves the anchor for slot count modulo 3, only when that slot is still empty, so the
        /// first unit registered for a slot keeps it.
        /// </summary>
        public void ModelPoint(int count, ref CardLvUpModeUnit.CardMode unit)
        {
            if (count < 0 && count >= 255)
                return;
            int index = count % 3;
            if (!mModelPoint[index])
                mModelPoint[index] = unit.Position;
        }

        public void SetActive(bool Bool)
        {
            mUIRoot.SetActive(Bool);
        }

        public byte ModeCardIdx()
        {
            return mModeCardIdx;
        }
    }

    /// <summary>
    /// Info panel for one combination: name, biography, combined attributes, and an icon for each
    /// member card.
    /// </summary>
    [System.Serializable]
    public class CardInfoUI
    {
        public GameObject mUIRoot;
        public Text mTitle;
        public Text mEffect;
        public Text mBiography;
        public Text mEquip;
        public Button mEquipBtn;
        public Button mCloseBtn;
        public CardInfoPic[] mIcons;

        public void OnLoadComplete()
        {
        }

        /// <summary>
        /// Returns early for an unknown combination. Member icons are greyed with Game_Color_93
        /// when CardSys lists that card in Get_NoCombinData for the combination; otherwise they use
        /// Game_Color_1. Members without a warrior have their icon hidden, and icons past the
        /// member count are left as they were.
        /// </summary>
        public void OnShow(bool isShow, byte aCombinIdx)
        {
            if (isShow)
            {
                sCardCombin iData = Singleton<GData>.Inst.GetCardCombin(aCombinIdx);
                if (iData.Index == 0)
                    return;

                mTitle.text = GText.Get(iData.Name);
                mBiography.text = GText.Get(iData.Biography);
                mEffect.text = Singleton<CardSys>.Inst.Get_CombinAttrString(iData,-1);
                for ( int i= 0; iData.IDs.Length > i; i++)
                {
                    sCardType jData = Singleton<GData>.Inst.GetCardData((byte)iData.IDs[i]);
                    if (jData.WarriorID > 0)
                    {
                        mIcons[i].Self.SetActive(true);
                        mIcons[i].Icon.sprite = GFunction.GetWarriorIcon(jData.WarriorID);
                        mIcons[i].ColorLv.sprite = GFunction.GetColorLvIcon(jData.Genre);
                        mIcons[i].Name.text = GFunction.GetWarName(Singleton<GData>.Inst.GetWarriorData(jData.WarriorID).ID);
                        mIcons[i].Name.color = GColor.GetColorLv(jData.Genre);
                        List<ushort> cardCombins = Singleton<CardSys>.Inst.Get_NoCombinData(aCombinIdx);
                        Color nameHo;
                        if (cardCombins.Count > 0)
                        {
                            if (cardCombins.IndexOf((ushort)jData.Index) == -1)
                                nameHo = GColor.Game_Color_1;
                            else
                                nameHo = GColor.Game_Color_93;
                        }
                        else
                            nameHo = GColor.Game_Color_1;
                        mIcons[i].Icon.color = nameHo;
                        mIcons[i].ColorLv.color = nameHo;
                    }
                    else
                    {
                        mIcons[i].Self.SetActive(false);
                    }
                }                
            }
        }

        public void SetActive(bool Bool)
        {
            mUIRoot.SetActive(Bool);
        }
    }

    /// <summary>
    /// Equip panel: pick one of three slots and send a request to wear a given combination in it.
    /// </summary>
    [System.Serializable]
    public class CardEquipCombinUI
    {
        public GameObject mUIRoot;
        /// <summary>
        /// Selection frame; hidden on each showing until a slot is picked.
        /// </summary>
        public GameObject mSelectObj;
        [SerializeField]
        public CardECombineUnit[] mUnits;
        /// <summary>
        /// Chosen slot; -1 after OnShow, so EquipEvent sends nothing until SelectObj accepts a
        /// slot.
        /// </summary>
        int mPos;
        /// <summary>
        /// Combination to equip, set by OnShow.
        /// </summary>
        int mCombinIdx;
        /// <summary>
        /// Local Y of the selection frame for slots 0, 1 and 2.
        /// </summary>
        public static int[] PosY = new int[3] { 120, 10, -100 };
        //点击了icon
        public void SelectObj(int aIndex)
        {
            // Accepts slots 0 to 2 that the player's level has opened.
            if (!CheckSelect(aIndex))
                return;
            if (Singleton<GPlayerData>.Inst.Lv < CardSys.EquipLvs[aIndex])
                return;

            mSelectObj.SetActive(true);
            mPos = aIndex;
            ///设置选中框位置
            TransformUtil.SetLocalPositionY(mSelectObj.transform, PosY[mPos]);
        }
        /// <summary>
        /// Same slot states as the combination panel's ResetEquip, without the purchase step or
        /// icon resizing.
        /// </summary>
        void Reset()
        {
            for (int i = 0; i < 3; i++)
            {
                //Lv达到开放，且解锁
                if (Singleton<GPlayerData>.Inst.Lv >= CardSys.EquipLvs[i])
                {
                    sCardCombin iData = Singleton<GData>.Inst.GetCardCombin(Singleton<CardSys>.Inst.CardEquips[i]);
                   //之前己经解锁
                    if (iData.Index > 0)
                    {
                        mUnits[i].Icon.gameObject.SetActive(true);
                        mUnits[i].Icon.sprite = UGUIManager.Inst.GetSprite("bk" + iData.Icon);
                        mUnits[i].Title.text = GText.Get(iData.Name);
                        mUnits[i].Text.text = Singleton<CardSys>.Inst.Get_CombinAttrString(iData, -1);
                        mUnits[i].IconMark.SetActive(false);
                    }
                    //之前未解锁
                    else
                    {
                        mUnits[i].Icon.gameObject.SetActive(false);
                        mUnits[i].Title.text = string.Empty;
                        mUnits[i].Text.text = string.Format(GText.Get(21551), CardSys.EquipLvs[i]);
                        mUnits[i].IconMark.SetActive(true);
                    }
                }
                //Lv未达到开放条件
                else
                {
                    mUnits[i].Icon.gameObject.SetActive(true);
                    mUnits[i].Icon.sprite = UGUIManager.Inst.GetSprite("bk035");
                    mUnits[i].Title.text = string.Empty;
                    mUnits[i].Text.text = string.Format(GText.Get(21552), CardSys.EquipLvs[i]);
                    mUnits[i].IconMark.SetActive(true);
                }
            }
        }
        //穿戴事件
        public void EquipEvent()
        {
            // Sends the combination with the slot as a 1-based number (slot 0 becomes 1), and only
            // when the combination exists in GData.
            if (!CheckSelect(mPos))
                return;
            sCardCombin iData = Singleton<GData>.Inst.GetCardCombin((byte)mCombinIdx);
            if (iData.Index == 0)
                return;

            Singleton<CardSys>.Inst.SendMsg003(iData.Index, (byte)(mPos + 1));
        }

        public void SetActive(bool Bool)
        {
            mUIRoot.SetActive(Bool);
        }

        public void OnLoadComplete()
        {
            
        }

        /// <summary>
        /// Hiding leaves the panel unchanged.
        /// </summary>
        public void OnShow(bool isShow, byte CombinIdx)
        {
            if (isShow)
            {
                mSelectObj.SetActive(false);
                mPos = -1;
                mCombinIdx = CombinIdx;
                Reset();
            }
        }

        bool CheckSelect(int Pos)
        {
            return (Pos >= 0) && (Pos < 3);
        }
    }
    #endregion

    /// <summary>
    /// Panel currently open; OnShow uses it to pick the panel to show or hide.
    /// </summary>
    UIKind mUIKind;

    #region Event
    /// <summary>
    /// //切换各大菜单
    /// </summary>
    /// <param name="Kind"></param>
    public void OpenUI(int Kind)
    {
        // Integer overload for UI events; the value is cast straight to UIKind.
        OpenUI((UIKind)Kind);
    }

    /// <summary>
    /// Hides all four panels, then shows the one for Kind; Info keeps the combination panel visible
    /// underneath. Unlisted values leave all panels hidden.
    /// </summary>
    public void OpenUI(UIKind Kind)
    {
        mUIKind = Kind;
        mWarriorUI.SetActive(false);
        mCombineUI.SetActive(false);
        mLvUpUI.SetActive(false);
        mInfoUI.SetActive(false);
        switch (Kind)
        {
            case UIKind.CardWarrior:
                mWarriorUI.SetActive(true);
                break;
            case UIKind.Combin:
                mCombineUI.SetActive(true);
                break;
            case UIKind.Lvup:
                mLvUpUI.SetActive(true);
                break;
            case UIKind.Info:
                mCombineUI.SetActive(true);
                mInfoUI.SetActive(true);
                break;
            default:
                break;
        }
    }

    //前往组合页
    public void OpenCombineUI()
    {
        // Makes the panel visible before filling it.
        OpenUI(UIKind.Combin);
        mCombineUI.OnShow(true);
    }

    /// <summary>
    /// Returns to the card list without calling its OnShow, so its content is not redrawn.
    /// </summary>
    public void CloseCombinUI()
    {
        mCombineUI.CloseUI();
        OpenUI(UIKind.CardWarrior);
    }

    public void SelectCombin(int aIndex)
    {
        if (mCombineUI != null)
        {
            mCombineUI.Select(aIndex);
        }
    }

    //前往升级页
    public void OpenLvUpUI(byte aCardIdx)
    {
        // Switches first so that OnShow works on a visible panel.
        OpenUI(UIKind.Lvup);
        mLvUpUI.OnShow(true, aCardIdx);
    }

    /// <summary>
    /// Reopens the level-up panel on the card it last showed.
    /// </summary>
    public void OpenLvUpUI()
    {
        byte aCardIdx = mLvUpUI.ModeCardIdx();
        OpenLvUpUI(aCardIdx);
    }

    public void ResetLvUp()
    {
        if(mLvUpUI != null)
        {
            mLvUpUI.ResetData();
        }
    }

    /// <summary>
    /// Forwards a consume click with the eat-list index.
    /// </summary>
    public void LvUpUI_EatCard(int ListIdx)
    {
        mLvUpUI.EatCard(ListIdx);
    }

    public void LvUpUI_ClearEat(int ListIdx)
    {
        mLvUpUI.ClearEat(ListIdx);
    }

    /// <summary>
    /// Opens the combination info view on top of the combination panel.
    /// </summary>
    public void OpenInfoUI(byte aCombinIdx)
    {
        OpenUI(UIKind.Info);
        mInfoUI.OnShow(true, aCombinIdx);
    }

    /// <summary>
    /// Goes back through OpenCombineUI, which redraws the combination panel in full.
    /// </summary>
    public void CloseInfoUI()
    {
        mInfoUI.OnShow(false,0);
        OpenCombineUI();
    }

    /// <summary>
    /// Plays the level-up effects when the panel exists.
    /// </summary>
    public void PlayLvUpAni()
    {
        if(mLvUpUI != null)
        {
            mLvUpUI.PlayAni();
        }
    }


    ///组合装备
    public void EquipCombin(byte aCombinIdx)
    {
        // Guards: the combination must be non-zero and complete in CardSys and not already worn.
        // The slot is taken from the combination panel's selection, so slot 1 is sent when nothing
        // was selected.
        if (aCombinIdx == 0)
            return;
        if (!Singleton<CardSys>.Inst.IsFinishCombin(aCombinIdx))
        {
           return;
        }
        if (Singleton<CardSys>.Inst.Get_CardEquipsByIdx(aCombinIdx) > 0)
        {
            return;
        }

        byte CombinPos = (byte)(mCombineUI.Select() + 1);
        Singleton<CardSys>.Inst.SendMsg003(aCombinIdx, CombinPos);
    }

    /// <summary>
    /// Unlike CloseCombinUI, this one redraws the card list, picking up changes from leveling.
    /// </summary>
    public void CloseLvUpUI()
    {
        mLvUpUI.CloseUI();
        OpenUI(UIKind.CardWarrior);
        mWarriorUI.OnShow(true);
    }



    /// <summary>
    /// Hands control back to the main screen through UGUIManager.
    /// </summary>
    public void CloseUI()
    {
        UGUIManager.Inst.ReturnToMainUI();
    }

    /// <summary>
    /// Redraws the level-up panel for the carousel's current position; OnChange returns early when
    /// it has not moved.
    /// </summary>
    public void LvUpOnChange()
    {
        if (mLvUpUI != null)
        {
            mLvUpUI.OnChange();
        }
    }

    /// <summary>
    /// Steps the level-up carousel back by one card.
    /// </summary>
    public void OnLvUpChangeLeft()
    {
        if (mLvUpUI != null)
        {
            mLvUpUI.OnChangeLeft();
        }
    }

    /// <summary>
    /// Steps the level-up carousel forward by one card.
    /// </summary>
    public void OnLvUpChangeRight()
    {
        if (mLvUpUI != null)
        {
            mLvUpUI.OnChangeRight();
        }
    }

    /// <summary>
    /// Registers a carousel unit's anchor transform, passed by ref, for model placement.
    /// </summary>
    public void LvUpModelPoint(int count,ref CardLvUpModeUnit.CardMode unit)
    {
        if (mLvUpUI != null)
        {
            mLvUpUI.ModelPoint(count, ref unit);
        }
    }

    /// <summary>
    /// Sends the level-up request for the shown card.
    /// </summary>
    public void CardLvUp()
    {
        if (mLvUpUI != null)
        {
            mLvUpUI.LvUp();
        }
    }

    #endregion
    /// <summary>
    /// CardSys is notified first, then the panel named by mUIKind. The level-up panel reopens on
    /// its stored card, and the info panel gets index 0. Finally, OpenUI(0) sets mUIKind to the
    /// UIKind whose value is 0 and reapplies visibility.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        Singleton<CardSys>.Inst.OnShow(isShow);

        switch (mUIKind)
        {
            case UIKind.CardWarrior:
                mWarriorUI.OnShow(isShow);
                break;
            case UIKind.Combin:
                mCombineUI.OnShow(isShow);
                break;
            case UIKind.Lvup:
                mLvUpUI.OnShow(isShow, mLvUpUI.ModeCardIdx());
                break;
            case UIKind.Info:
                mInfoUI.OnShow(isShow, 0);
                break;
            default:
                break;
        }
        OpenUI(0);
    }
    /// <summary>
    /// Sets the card list filter and redraws that list straight away.
    /// </summary>
    public void ResetShowWarrior(int tag)
    {
        mWarriorUI.PageTag((byte)tag);
        mWarriorUI.OnShow(true);
    }
    /// <summary>
    /// Refilters the combination list without redrawing the slots.
    /// </summary>
    public void ResetShowCombin(int tag)
    {
        mCombineUI.ResetScroll((byte)tag);
    }

    /// <summary>
    /// CardSys is loaded before the panels, because the combination panel reads level and unlock
    /// data during its own load.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mUIKind = UIKind.CardWarrior;
       
        Singleton<CardSys>.Inst.OnLoadComplete();
        mWarriorUI.OnLoadComplete();
        mCombineUI.OnLoadComplete();
        mLvUpUI.OnLoadComplete();
        mInfoUI.OnLoadComplete();
    }

    /// <summary>
    /// Resource name for this UI.
    /// </summary>
    public override string ResName { get { return "UI127"; } }

    /// <summary>
    /// Card list panel, set in the inspector.
    /// </summary>
    [SerializeField]
    CardWarriorUI mWarriorUI;
    /// <summary>
    /// Combination panel, set in the inspector.
    /// </summary>
    [SerializeField]
    CardCombineUI mCombineUI;
    /// <summary>
    /// Level-up panel, set in the inspector.
    /// </summary>
    [SerializeField]
    CardLvUpUI mLvUpUI;
    /// <summary>
    /// Combination info panel, set in the inspector.
    /// </summary>
    [SerializeField]
    CardInfoUI mInfoUI;
}
