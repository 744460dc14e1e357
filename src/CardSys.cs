/*
 * Tracks client-side warrior-card data: held cards, per-card experience and level, card
 * combinations still missing cards, the three equipped combination slots, and the list of items
 * chosen for feeding. Init_Data builds the missing-card map from game data and removes cards
 * already flagged as held. Server handlers then keep it current: RecMsg_001 for gained cards,
 * RecMsg_002 for experience totals and RecMsg_003 for equip slots. Feeding runs ItemDataToEatList,
 * edits each entry's Now, then sends with SendMsg002, which also counts the replies ShowLvUpmMsg
 * expects.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using System.Collections.Generic;
using MyIails;

public class CardSys : Singleton<CardSys>
{
    /// <summary>
    /// Cards per row of the card grid; Get_ShowWarriorCount divides the show list by it.
    /// </summary>
    public const byte RolePic_ONE_ROW_NUM = 4;
    public const byte MaxCardNum          = 255;
    public const byte Max_CardEquip       = 3;
    /// <summary>
    /// Player flags that unlock equip slots 1 and 2, read by CheckEquipCombin; entry 0 is not read
    /// because slot 0 is always open.
    /// </summary>
    public static ushort[] Combinflags    = new ushort[] { 0, 142, 143 };
    public static byte[]   EquipLvs       = new byte[]   { 1, 20, 50 };

    /**
    *  Value
    */
    // 目前最多有幾個Sprite
    public int MaxRolePic;
    // 用來顯示是不是重覆收到蒐集
    private byte mLvUpFlag;
    // 整體卡片經驗
    public  static ushort[] mCardExps = new ushort[MaxCardNum + 1];
    // 裝備卡片組合
    public byte[] CardEquips = new byte[3];
    // 持有卡片名單
    private List<byte> mHaveList = new List<byte>();
    // 顯示卡片名單
    private List<byte> mShowCardList = new List<byte>();
    // 顯示組合名單
    private List<byte> mShowCombinList = new List<byte>();
    // 能吃卡片名單
    private List<sEatCard> mEatCardList = new List<sEatCard>();
    // key第x個卡片算數 value內卡片名單
    private Dictionary<byte, List<ushort>> mNoCombinDic = new Dictionary<byte, List<ushort>>();
    // 是否初始化
    public  static bool isInit = false;

    /**
    *  Function
    */
    #region Function

    #region GetFunction

    public int Get_ShowWarriorCount()
    {
        // Rounds up: 9 shown cards over rows of 4 give 2 full rows plus 1 for the remainder, so 3
        // rows.
        int count = mShowCardList.Count / RolePic_ONE_ROW_NUM;

        if (mShowCardList.Count % RolePic_ONE_ROW_NUM > 0)
        {
            count += 1;
        }
        return count;
    }

    public List<ushort> Get_NoCombinData(byte aCombin)
    {
        // Combinations with no missing cards are removed from the map, so an absent key yields a
        // fresh empty list instead of an exception.
        if (!mNoCombinDic.ContainsKey(aCombin))
        {
            return new List<ushort>();
        }
        return mNoCombinDic[aCombin];
    }

    public UI127_Card CardUI
    {
        // Null when the card window component is not registered or is not a UI127_Card; callers
        // check for null before use.
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Card) as UI127_Card; }
    }

    public string Get_LvText(byte aCardIdx)
    {
        byte lv;
        // Unknown cards give an empty string; a known card at level 0 still prints as Lv0.
        if(Get_CardLv(aCardIdx, out lv))
        {
            return string.Format("Lv{0}", lv);
        }
        return string.Empty;
    }

    #endregion GetFunction

    /**
    *  組合&持有相關
    */
    #region Init

    public void Init_Data()
    {
        // First pass: for each combination, collect the nonzero card entries it requires under its
        // Index; zero entries are empty slots and are skipped.
        Dictionary<byte, sCardCombin> dic = Singleton<GData>.Inst.GetCardCombin();
        var aKeys = dic.Keys.ToArray();

        foreach (byte key in aKeys)
        {
            if (!mNoCombinDic.ContainsKey(dic[key].Index))
            {
                mNoCombinDic.Add(dic[key].Index, new List<ushort>());
            }

            for (int i = 0; i < dic[key].IDs.Length; i++)
            {
                if (dic[key].IDs[i] > 0)
                {
                    mNoCombinDic[dic[key].Index].Add(dic[key].IDs[i]);
                }
            }
        }

        // Second pass: every card whose player flag is set counts as held and is removed from each
        // combination's missing list.
        Dictionary<byte, sCardType> cardType = Singleton<GData>.Inst.GetCardData();
        var aKeyss = cardType.Keys.ToArray();

        foreach (byte key in aKeyss)
        {
            if (Singleton<GPlayerData>.Inst.CheckFlagAy(cardType[key].Flag))
            {
                // a card gained before this first show (RecMsg_001) is held already
                Add_HaveList(cardType[key].Index);
                Del_NoCombinDic(cardType[key].Index);
            }
        }
        // Set only after both passes, so OnShow will not rebuild the map until Clear resets the
        // flag.
        isInit = true;
    }

    public void Clear()
    {
        if (mHaveList != null)
        {
            mHaveList.Clear();
        }

        if(mNoCombinDic != null)
        {
            mNoCombinDic.Clear();
        }

        if(mEatCardList != null)
        {
            mEatCardList.Clear();
        }

        // Zeroes indices 1 to 255 of the static exp array; index 0 is left alone, and
        // CheckCardIndex never accepts 0 as a card.
        Array.Clear(mCardExps, 1, (int)MaxCardNum);
        isInit = false;
    }

    public void Del_NoCombinDic(byte aCardIdx)
    {
        if(mNoCombinDic.Count == 0)
        {
            return;
        }

        // Keys are copied to an array because entries may be removed inside the loop, which would
        // break enumerating Keys directly. Only the first match per combination is removed, and a
        // combination whose list becomes empty is dropped, which IsFinishCombin then reads as
        // finished.
        var aKeys = mNoCombinDic.Keys.ToArray();
        foreach (byte key in aKeys)
        {
            for (int i = 0; i < mNoCombinDic[key].Count; i++)
            {
                if (mNoCombinDic[key][i] == aCardIdx)
                {
                    mNoCombinDic[key].RemoveAt(i);
                    break;
                }
            }

            if (mNoCombinDic[key].Count == 0)
            {
                mNoCombinDic.Remove(key);
            }
        }
    }

    public void ResetShowCard(byte Country)
    {
        if (mShowCardList != null)
        {
            mShowCardList.Clear();
        }


        Dictionary<byte, sCardType> dic = Singleton<GData>.Inst.GetCardData();

        // byte.MaxValue selects every card; any other value keeps only cards of that country.
        if (Country != byte.MaxValue)
        {
            var aKeys = dic.Keys.ToArray();

            foreach (byte key in aKeys)
            {
                if (dic[key].Country == Country)
                {
                    mShowCardList.Add(dic[key].Index);
                }
            }
        }
        else
        {
            // Replaces the list with a new one holding every card-data key, instead of filling the
            // cleared list.
            mShowCardList = dic.Keys.ToList();
        }

        // Both lists are ordered by SortIdx, which overrides the plain byte order Add_HaveList
        // gives mHaveList.
        mShowCardList.Sort(CardSort);
        mHaveList.Sort(CardSort);        
    }

    public void ResetShowCombin(byte tag)
    {
        if (mShowCombinList != null)
        {
            mShowCombinList.Clear();
        }

        Dictionary<byte, sCardCombin> dic = Singleton<GData>.Inst.GetCardCombin();

        // Tag 0 lists every combination, 1 only finished ones (absent from mNoCombinDic), 2 only
        // those still missing cards; any other tag leaves the list empty.
        switch (tag)
        {
            case 0:
                mShowCombinList = dic.Keys.ToList();
                break;
            case 1:
                var oAKeys = dic.Keys.ToArray();

                for(int i = 0; i < oAKeys.Length; i++)
                {
                    if (!mNoCombinDic.ContainsKey(oAKeys[i]))
                    {
                        mShowCombinList.Add(oAKeys[i]);
                    }
                }
                break;
            case 2:
                oAKeys = dic.Keys.ToArray();

                for (int i = 0; i < oAKeys.Length; i++)
                {
                    if (mNoCombinDic.ContainsKey(oAKeys[i]))
                    {
                        mShowCombinList.Add(oAKeys[i]);
                    }
                }
                break;
        }
    }

    public void OnLoadComplete()
    {

    }

    public void OnShow(bool isShow)
    {
        // Prices are queried on every show, while the map is built only on the first show after
        // start or after Clear.
        if(isShow)
        {
            SnedUIQueryInfo();
        }
        if(!isInit && isShow)
        {
            Init_Data();
        }
    }


    public int HaveListCount()
    {
        if(mHaveList != null)
        {
            return mHaveList.Count;
        }
        return 0;
    }

    public void Add_HaveList(byte aCardIdx)
    {
        // Invalid indexes and cards already held are ignored, so repeated gain messages add a card
        // only once.
        if(!CheckCardIndex(aCardIdx))
        {
            return;
        }

        if(Get_HaveListByIdx(aCardIdx) != -1)
        {
            return;
        }

        mHaveList.Add(aCardIdx);
        mHaveList.Sort();
    }

    public byte Get_HaveListByCardIdx(byte aIndex)
    {
        // Out-of-range positions return 0, which CheckCardIndex never treats as a valid card.
        if (aIndex < mHaveList.Count)
        {
            return mHaveList[aIndex];
        }
        return 0;
    }

    public int Get_HaveListByIdx(byte aCardIdx)
    {
        // Position of the card in mHaveList, or -1 when it is not held.
        return mHaveList.IndexOf(aCardIdx);
    }

    public int Get_CardEquipsByIdx(byte aCombin)
    {
        // Returns the first slot (0 to 2) holding the combination, or -1 if none does.
        for (int i = 0; i < CardEquips.Length; i++)
        {
            if (CardEquips[i] == aCombin)
            {
                return i;
            }
        }

        return -1;
    }

    public bool Check_HaveCrad(ushort ItemID)
    {
        sItemType item = Singleton<GData>.Inst.GetItemType(ItemID);

        // Only warrior-card items map to a card; the card index is read from the second base
        // value's Kind.
        if(item.Kind == (byte)ItemSys.eItemKind.WarriorCard_154)
        {
            byte cardIdx = item.BaseValueAy[1].Kind;

            return mHaveList.Contains(cardIdx);
        }
        return false;
    }

    public ushort Get_TotalSocre()
    {
        ushort score = 0;

        // An int counter is used because a byte counter would wrap from 255 back to 0 and never
        // end the loop.
        for (int i = 1; i <= MaxCardNum; i++)
        {
            sCardType cardType = Singleton<GData>.Inst.GetCardData((byte)i);
            if (IsHaveCard(cardType.Index))
            {
                byte CardLv = 0;
                if (Get_CardLv(cardType.Index, out CardLv))
                {                    
                    // A card at level L adds the Socre of Effects[0] through Effects[L-1]: at
                    // level 2 that is Effects[0] plus Effects[1], and level 0 adds nothing.
                    for (int j = 1; j <= CardLv; j++)
                    {
                        score += cardType.Effects[j - 1].Socre;
                    }
                }
            }
        }
        return score;
    }

    #endregion Init

    /**
    *  卡片相關
    */
    #region Card

    public int Get_ShowCardCount()
    {
        return mShowCardList.Count;
    }

    public int Get_ShowCombinCount()
    {
        return mShowCombinList.Count;
    }

    public int Get_EatListCount()
    {
        return mEatCardList.Count;
    }

    public byte Get_ShowCardByCardIdx(byte aIndex)
    {
        if (aIndex < mShowCardList.Count)
        {
            return mShowCardList[aIndex];
        }
        return 0;
    }

    public byte Get_ShowCombinByCombinIdx(byte aIndex)
    {
        if (aIndex < mShowCombinList.Count)
        {
            return mShowCombinList[aIndex];
        }
        return 0;
    }

    public bool IsHaveCard(byte aCardIdx)
    {
        // Ownership is read from the card's player flag, not from mHaveList.
        return Singleton<GPlayerData>.Inst.CheckFlagAy(Singleton<GData>.Inst.GetCardData(aCardIdx).Flag);
    }

    public bool IsFinishCombin(byte aCombinIdx)
    {
        // Finished means no entry in mNoCombinDic, so combinations absent from game data also
        // count as finished.
        return !mNoCombinDic.ContainsKey(aCombinIdx);
    }

    #endregion Card

    /**
    *  其他判斷式
    */
    #region CheckFunc

    public bool CheckCardIndex(byte aCardIdx)
    {
        // Rejects 0 and anything above MaxCardNum, then requires the game data to know the card
        // (nonzero Index).
        if (aCardIdx <= 0 || aCardIdx > MaxCardNum) { return false; }

        return Singleton<GData>.Inst.GetCardData(aCardIdx).Index > 0;
    }

    public bool CheckEquipCombin(int aEquipIdx)
    {
        switch(aEquipIdx)
        {
            // Slot 0 is always usable; slots 1 and 2 need their unlock flag from Combinflags.
            case 0: return true;
            case 1: return Singleton<GPlayerData>.Inst.CheckFlagAy(Combinflags[1]);
            case 2: return Singleton<GPlayerData>.Inst.CheckFlagAy(Combinflags[2]);
            default: return false;
        }
    }

    #endregion CheckFunc

    /**
    *  等級&經驗相關
    */
    #region Lvl&Exp

    public ushort Get_CardExp(byte aCardIdx)
    {
        sCardType card = Singleton<GData>.Inst.GetCardData(aCardIdx);

        // Experience is stored by card index in the static mCardExps array, shared across
        // instances; unknown cards read as 0.
        if(card.Index > 0)
        {
            return mCardExps[card.Index];
        }
        return 0;
    }

    public void Set_CardExp(byte aCardIdx, ushort aExp)
    {
        sCardType card = Singleton<GData>.Inst.GetCardData(aCardIdx);

        if (card.Index > 0)
        {
            // Writes for unknown cards are dropped.
            mCardExps[card.Index] = aExp;
        }
    }

    public bool Get_CardLv(byte aCardIdx, out byte aLv)
    {
        ushort aExp;
        ushort aMaxExp;

        ushort totalExp = Get_CardExp(aCardIdx);

        return Get_CardLv(aCardIdx, totalExp, out aLv, out aExp, out aMaxExp);
    }

    public bool Get_CardLv(byte aCardIdx, ushort aTotalExp, out byte aLv, out ushort aExp, out ushort aMaxExp)
    {
        aLv    = 0;
        aExp   = 0;
        aMaxExp = 0;

        sCardType card = Singleton<GData>.Inst.GetCardData(aCardIdx);

        if(card.Index > 0)
        {
            // Walks the four effect tiers, subtracting each tier's NeedExp while the remainder
            // covers it. Example with NeedExp 10, 20, 30, 40 and total 35: 35-10=25, then 25-20=5,
            // then 5 is below 30, giving level 2 with 5 of 30 exp.
            aExp       = aTotalExp;

            // CardType -> effect 0, 1, 2, 3, Lv0, Lv1, Lv2, Lv3...以此類推
            for (byte i = 0; i < 4; i++)
            {
                if (aExp >= card.Effects[i].NeedExp)
                {
                    aExp   = (ushort)(aExp - card.Effects[i].NeedExp);
                } else
                {
                    aMaxExp = card.Effects[i].NeedExp;
                    aLv     = i;
                    return true;
                }
            }

            // In that example a total of 100 or more clears all four tiers: level 4, with current
            // and maximum exp both set to Effects[3].NeedExp.
            aLv     = 4;
            aExp    = card.Effects[3].NeedExp;
            aMaxExp = aExp;

            return true;
        }
        // Unknown card: returns false, with level and both exp outputs left at 0.
        return false;
    }

    #endregion Lvl&Exp

    /**
    *  吃卡相關
    */
    #region EatFunc

    public void ClearEatCard()
    {
        mEatCardList.Clear();
    }

    public void ClearEatCard(byte ListIdx)
    {
        if (ListIdx >= 0 && ListIdx < mEatCardList.Count)
        {
            mEatCardList.RemoveAt(ListIdx);
        }
    }

    public void ItemDataToEatList()
    {
        // Rebuilds the feed list from scratch, so any Now counts chosen earlier are lost.
        ClearEatCard();
        ItemInfo[] itemInfo = GFunction.GetBagItemKindkAy((byte)ItemSys.eItemKind.WarriorCard_154);
        if (itemInfo.Length == 0)
        {
            return;
        }

        for (int i = 0; i < itemInfo.Length; i++)
        {
            sEatCard eat = new sEatCard();
            eat.ItemIdx = itemInfo[i].RealIdx;
            eat.ItemID = itemInfo[i].ID;
            // Max records the stack size in the bag; Now stays at its default.
            eat.Max = itemInfo[i].NumStack;

            sItemType item;
            // If the item type is not found, the entry is still added with only its item fields
            // set.
            if (Singleton<GData>.Inst.TryGetItemType(itemInfo[i].ID, out item))
            {
                // Base value 0 supplies warrior ID and feed exp; base value 1 supplies the card
                // index and the bonus rate.
                eat.WarriorID   = item.BaseValueAy[0].UpBound;
                eat.Exp         = item.BaseValueAy[0].DnBound;
                eat.CardIdx     = item.BaseValueAy[1].Kind;

                // Items tied to a card take the card's Genre; others fall back to the item's
                // colour level.
                if (eat.CardIdx > 0)
                {
                    eat.Genre = (byte)Singleton<GData>.Inst.GetCardData(eat.CardIdx).Genre;
                }
                else
                {
                    eat.Genre = (byte)item.ColorLv;
                }
                eat.AddRate = item.BaseValueAy[1].UpBound;

                // AddRate is a percentage floored at 100, so feeding a matching card never yields
                // less than its base exp.
                if(eat.AddRate < 100)
                {
                    eat.AddRate = 100;
                }
            }

            mEatCardList.Add(eat);
        }
        // Ordered by Genre ascending.
        mEatCardList.Sort(EatSort);
    }

    public void Init_EatListZeor()
    {
        // Each entry is read, changed and written back so that the list itself holds Now = 0.
        for (int i = 0; i < mEatCardList.Count; i++)
        {
            sEatCard eat = mEatCardList[i];
            eat.Now = 0;
            mEatCardList[i] = eat;
        }
    }

    public void AddEatCard(sEatCard aEat)
    {
        // Entries with ItemIdx 0 are rejected.
        if(aEat.ItemIdx > 0)
        {
            mEatCardList.Add(aEat);
        }
    }

    public void SetEatCard(byte ListIdx, sEatCard aEat)
    {
        if (ListIdx >= 0 && ListIdx < mEatCardList.Count)
        {
            mEatCardList[ListIdx] = aEat;
        }
    }

    public sEatCard GetEatCard(int ListIdx)
    {
        if (ListIdx >= 0 && ListIdx < mEatCardList.Count)
        {
            return mEatCardList[ListIdx];
        }
        // Out-of-range positions yield a default entry.
        return new sEatCard();
    }

    /// <summary>
    /// Experience from all selected feed cards. Now*Exp is cast to ushort and can wrap. A card
    /// matching the target is scaled by AddRate percent, so 150 gives ×1.5.
    /// </summary>
    public ushort GetEatExp(byte CardIdx)
    {
        ushort Exp = 0;
        ushort EatExp = 0;

        for (int i = 0; i < mEatCardList.Count; i++)
        {
            EatExp = (ushort)(mEatCardList[i].Now * mEatCardList[i].Exp);

            if (EatExp == 0)
            {
                continue;
            }

            // Example: Now 3 and Exp 10 give 30. On the target card with AddRate 133, integer
            // division adds 39 (3990/100); otherwise it adds 30. Entries with Now 0 are skipped.
            if (CardIdx == mEatCardList[i].CardIdx)
            {
                Exp += (ushort)(EatExp * mEatCardList[i].AddRate / 100);
            }
            else
            {
                Exp += EatExp;
            }
        }
        return Exp;
    }

    public ushort GetMaxExp(byte CardIdx)
    {
        // Sum of all NeedExp tiers, which for four tiers is the total at which Get_CardLv reports
        // level 4; unknown cards give 0.
        sCardType card = Singleton<GData>.Inst.GetCardData(CardIdx);

        ushort exp = 0;
        if (card.Index == 0)
        {
            return exp;
        }

        for (int i = 0; i < card.Effects.Length; i++)
        {
            exp += card.Effects[i].NeedExp;
        }

        return exp;
    }

    #endregion EatFunc

    /**
    *  金錢九宮格等判斷式
    */
    #region Monry&Grid

    public uint GetCombinCost(int EquipIdx)
    {
        // Slot 0 costs nothing; slots 1 and 2 use the next price from UIConsumeSys, which
        // SnedUIQueryInfo requests on every show.
        switch(EquipIdx)
        {
            case 1: return Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.CardCombin1); 
            case 2: return Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.CardCombin2);
            default: return 0u;
        }
    }

    public void UIQueryCallback(bool success, EUISell[] id)
    {
        if(success)
        {
    
        }
        else
        {
            D.error("On CardSys UIQueryCallback Error");
        }
    }

    public string Get_CombinAttrString(sCardCombin aCardCombin, int BrakeLine = -1)
    {
        if(aCardCombin.Index > 0)
        {
            string AttrStr = string.Empty;
            byte idx = 0;

            // Each nonzero attribute appends "name:value ". When BrakeLine is given, a newline
            // follows whenever the count of attributes written is a multiple of it. With BrakeLine
            // 2 and three attributes the result is "A:1 B:2 \nC:3 ".
            for (int i = 0; i < aCardCombin.Attrs.Length; i++)
            {   
                if(aCardCombin.Attrs[i].Kind > 0)
                {
                    byte kind = aCardCombin.Attrs[i].Kind;
                    ushort value = aCardCombin.Attrs[i].Value;
                    idx++;

                    AttrStr += GFunction.ItemEffect(kind) + ":" + GFunction.GetItemEffectValueStr(kind, value, false, 1) + " ";
                }

                if(BrakeLine >= 0)
                {
                    if(idx % BrakeLine == 0 )
                    {
                        AttrStr += "\n";
                    }
                }
            }
            return AttrStr;
        }

        return string.Empty;
    }

    public string Get_CombinCountry(byte aCombinIdx)
    {
        sCardCombin aCardCombin = Singleton<GData>.Inst.GetCardCombin(aCombinIdx);

        if(aCardCombin.Index > 0)
        {
            // Country values 0 to 3 each map to one text entry; other values, like unknown
            // combinations, return an empty string.
            switch (aCardCombin.Country)
            {
                case 0x00: return GText.Get(69891);
                case 0x01: return GText.Get(69892);
                case 0x02: return GText.Get(69893);
                case 0x03: return GText.Get(69894);
            }
        }
        return string.Empty;
    }

    public void ShowLvUpmMsg(byte CardIdx, ushort aExp, ref bool IsPlayAni)
    {
        // mLvUpFlag counts feed results still expected from SendMsg002; entries beyond that count,
        // or with no exp increase, show nothing.
        if(mLvUpFlag > 0)
        {
            sCardType card = Singleton<GData>.Inst.GetCardData(CardIdx);

            if(card.Index > 0 && aExp > mCardExps[CardIdx])
            {
                byte aLv;
                // aLv comes from the stored exp and bLv from the new total, so this must run
                // before Set_CardExp overwrites the stored value.
                Get_CardLv(card.Index, out aLv);

                byte bLv;
                ushort aExps;
                ushort aMaxExp;
                Get_CardLv(card.Index, aExp, out bLv, out aExps, out aMaxExp);

                // With no level gained, show the exp gain (new total minus stored total); a level
                // gain instead tells the caller to play the level-up animation.
                if(bLv <= aLv)
                {
                    string info = string.Format(GText.Get(21585), aExp - mCardExps[CardIdx]);
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, info);
                }
                else
                {
                    IsPlayAni = true;
                }

                // One expected result is consumed per handled entry.
                mLvUpFlag--;
            }
        }
    }

    #endregion Monry&Grid

    /**
    *  Net相關
    */
    #region SendMsg

    public void SendMsg002(byte CardIdx)
    {
        // Nothing is sent when the feed list is empty, the target card is unknown, or no entry has
        // Now above 0.
        if(mEatCardList.Count == 0)
        {
            return;
        }

        sCardType card = Singleton<GData>.Inst.GetCardData(CardIdx);

        if(card.Index == 0)
        {
            return;
        }

        byte AllNowCount = 0;

        // Each selected entry pushes item slot and item ID as words, then its count as a byte.
        for (int i = 0; i < mEatCardList.Count; i++)
        {
            sEatCard eat = mEatCardList[i];

            if(eat.Now <= 0)
            {
                continue;
            }
            AllNowCount++;

            TPacket.PushWord(eat.ItemIdx);
            TPacket.PushWord(eat.ItemID);
            TPacket.PushByte(eat.Now);
        }
        // The records are moved to TempBuf so the header, whose count is only known after the
        // loop, can be pushed first; PushBuf then appends the records after it.
        TPacket.SendBufToTemp();

        if(AllNowCount == 0)
        {
            return;
        }
        // Adds the number of item kinds sent, which ShowLvUpmMsg later counts down.
        mLvUpFlag += AllNowCount;

        // Packet order: command, item-kind count, target card, then the records.
        TPacket.PushByte((sbyte)eCmd.eSend_EatCard);
        TPacket.PushByte(AllNowCount);
        TPacket.PushByte(CardIdx);

        TPacket.PushBuf(TPacket.TempBuf);

        GSocket.SendMsg(3, (ushort)NetSubMsgType.CSMSG_WARRIORCARD, true, null);
    }

    public void SendMsg003(byte CombinIdx, byte pos)
    {
        // Packet order: command, combination index, equip slot position.
        TPacket.PushByte((sbyte)eCmd.eSend_CardCombin);
        TPacket.PushByte(CombinIdx);
        TPacket.PushByte(pos);
        GSocket.SendMsg(3, (ushort)NetSubMsgType.CSMSG_WARRIORCARD, true, null);
    }

    public void SnedUIQueryInfo()
    {
        // Requests the prices of both paid slots; UIQueryCallback only logs a failure.
        EUISell[] ids = new EUISell[2];
        ids[0] = EUISell.CardCombin1;
        ids[1] = EUISell.CardCombin2;

        Singleton<UIConsumeSys>.Inst.Send_UIQuery(ids, UIQueryCallback, false);
    }

    #endregion SendMsg

    /**
    *  RecMsg相關
    */
    #region RecMsg

    public void RecMsg_001(ref TNetMsg Msg)
    {
        // Unknown card indexes are ignored without a message.
        byte CardIdx = TPacket.GetBufToByte(ref Msg.Value);

        sCardType card = Singleton<GData>.Inst.GetCardData(CardIdx);

        if (card.Index == 0)
        {
            return;
        }

        string msg = string.Format(GText.Get(21568), GFunction.GetWarName(card.WarriorID));
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, msg);

        // Updates the missing-card map and the held list; Add_HaveList ignores a card already
        // held.
        Del_NoCombinDic(CardIdx);
        Add_HaveList(CardIdx);
    }

    public void RecMsg_002(ref TNetMsg Msg)
    {
        // Payload: a count, then for each card a byte index and a word total exp that replaces the
        // stored value.
        byte Count = TPacket.GetBufToByte(ref Msg.Value);

        bool IsPlayAni = false;
        
        for(int i = 0; i < Count; i++)
        {
            byte CardIdx = TPacket.GetBufToByte(ref Msg.Value);
            ushort Exp = TPacket.GetBufToWord(ref Msg.Value);

            // Must come before Set_CardExp, because ShowLvUpmMsg compares against the old stored
            // exp.
            ShowLvUpmMsg(CardIdx, Exp, ref IsPlayAni);

            Set_CardExp(CardIdx, Exp);             
        }

        // The window refreshes once after all entries, and the animation plays once if any card
        // gained a level.
        var ui = CardUI;

        if (ui != null)
        {
            ui.ResetLvUp();

            if(IsPlayAni)
            {
                ui.PlayLvUpAni();
            }
        }
    }
    
    public void RecMsg_003(ref TNetMsg Msg)
    {
        // Idx names the slot (1 to 3) that just changed. The three equipped combination indexes
        // follow and are read even when Idx is 0.
        byte Idx = TPacket.GetBufToByte(ref Msg.Value);

        for (int i = 0; i < Max_CardEquip; i++)
        {
            CardEquips[i] = TPacket.GetBufToByte(ref Msg.Value);
        }

        if(Idx > 0 && Idx <= Max_CardEquip)
        {
            sCardCombin combin = Singleton<GData>.Inst.GetCardCombin(CardEquips[Idx - 1]);

            if(combin.Index > 0)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, string.Format(GText.Get(21594), GText.Get(combin.Name)));
            }
        }

        var ui = CardUI;

        // Reopens the combine view only when the window exists and is active.
        if (ui != null && CardUI.isActiveAndEnabled)
        {
            ui.OpenCombineUI();
        }
    }

    public void RecMsg_004(ref TNetMsg Msg)
    {
        byte Idx = TPacket.GetBufToByte(ref Msg.Value);

        var ui = CardUI;

        if (ui != null && CardUI.isActiveAndEnabled)
        {
            ui.OpenCombineUI();
        }

        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(69875));
    }

    public void RcsMsg_255(ref TNetMsg Msg)
    {
        byte ErrorCode = TPacket.GetBufToByte(ref Msg.Value);

        // Codes 1 to 11 each log a fixed warning; other codes are ignored.
        switch(ErrorCode)
        {
            case 1: D.warn("無此玩家"); break;
            case 2: D.warn("無此卡片"); break;
            case 3: D.warn("無此卡片"); break;
            case 4: D.warn("物品錯誤"); break;
            case 5: D.warn("卡片經驗以滿"); break;
            case 6: D.warn("數量不足"); break;
            case 7: D.warn("等級以滿"); break;
            case 8: D.warn("刪物品失敗"); break;
            case 9: D.warn("組合卡片錯誤"); break;
            case 10: D.warn("組合卡片等級不足"); break;
            case 11: D.warn("組合卡片裝備過"); break;
        }
    }

    #endregion RecMsg

    /**
    *  sortFunc
    */
    #region SortFunc

    int CardSort(byte CardIdx1, byte CardIdx2)
    {
        sCardType card1 = Singleton<GData>.Inst.GetCardData(CardIdx1);
        sCardType card2 = Singleton<GData>.Inst.GetCardData(CardIdx2);

        // Ascending SortIdx; List.Sort is not stable, so cards with equal SortIdx have no fixed
        // order.
        if(card1.SortIdx > card2.SortIdx)
        {
            return 1;
        }

        if(card1.SortIdx < card2.SortIdx)
        {
            return -1;
        }

        return 0;
    }

    int EatSort(sEatCard aEat1, sEatCard aEat2)
    {
        // Ascending Genre, with ties left in no fixed order.
        if (aEat1.Genre > aEat2.Genre)
        {
            return 1;
        }

        if(aEat1.Genre < aEat2.Genre)
        {
            return -1;
        }

        return 0;
    }

    #endregion SortFunc

    #endregion
}
