/*
 * Turns prize entries into display records for the reward window and tracks how that window is
 * opened. SetRewardData converts an array through GetRewardData, which groups and sorts, or
 * through GetRewardDataNoSort, which keeps input order. It stores the result, and the window reads
 * it back with GetRewardData(int) and GetRewardCount. Both conversions turn the dynamic-show flag
 * on when a known warrior is among the rewards. OpenRewardUI records the title, the hint mode and
 * the open kind, then pushes or opens the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RewardSys : Singleton<RewardSys>
{
    public const  byte             MAX_ONE_PAGE_NUM  = 10; // 一页最多显示10个

    public        eOpenKind        OpenKind;
    public        eCloseHintKind   CloseHintKind;
    public        string           ContentHint = string.Empty;

    /// <summary>
    /// Looked up from the UI manager and cast on every access; the result is null if the registered
    /// component is not a UI006_Reward.
    /// </summary>
    public UI006_Reward UI
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Reward) as UI006_Reward; }
    }

    private bool                    mIsDynamicShow;
    public  bool                    IsDynamicShow
    {
        set { mIsDynamicShow = value; }
        get { return mIsDynamicShow; }
    }

    private List<GameObject>        mDynamicShowList
                                                      = new List<GameObject>();
    public  List<GameObject>        DynamicShowList
    {
        get { return mDynamicShowList; }
    }

    private List<sRewardInfo>       mRewardList       = new List<sRewardInfo>();

    /// <summary>
    /// Default hint mode: sets the effect and clears any custom hint text left by the other
    /// overload.
    /// </summary>
    public void OpenRewardUI(string titleName, eOpenKind Kind = eOpenKind.NextPage, ushort EffectID = 0)
    {
        UI.SetTitle(titleName);
        UI.SetEffect(EffectID);

        OpenKind = Kind;
        CloseHintKind = eCloseHintKind.Default;
        ContentHint = string.Empty;

        // NextPage, which Normal also equals, pushes the window as a page; OpenUI opens it
        // directly.
        if (Kind == eOpenKind.NextPage)
        {
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Reward);
        }
        else
        {
            MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.Reward);
        }
    }

    /// <summary>
    /// Custom hint mode: stores the hint text and, unlike the other overload, leaves the effect as
    /// it was.
    /// </summary>
    public void OpenRewardUI(string contentHint, string titleName, eOpenKind Kind = eOpenKind.NextPage)
    {
        UI.SetTitle(titleName);
        
        OpenKind = Kind;
        CloseHintKind = eCloseHintKind.Custom;
        ContentHint = contentHint;
        
        if (Kind == eOpenKind.NextPage)
        {
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Reward);
        }
        else
        {
            MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.Reward);
        }
    }
    
    /// <summary>
    /// The list is rebuilt in full. DynamicShow can only force the flag on, because the conversion
    /// has already set it from the warriors present.
    /// </summary>
    public void SetRewardData(sPrizeReward[] dataAy, eSortKind sortKind = eSortKind.Sort, bool DynamicShow = false)
    {
        mRewardList.Clear();

        if (sortKind == eSortKind.Sort)
        {
            mRewardList = GetRewardData(dataAy).ToList<sRewardInfo>();
        }
        else
        {
            mRewardList = GetRewardDataNoSort(dataAy).ToList<sRewardInfo>();
        }

        if (DynamicShow == true)
        {
            mIsDynamicShow = true;
        }
    }

    /// <summary>
    /// Splits valid entries into warriors, equipment (kinds that CheckKindRange places between
    /// WeaponRangeStart_101 and EquipRangeEnd_115) and other items, then joins the sorted groups.
    /// </summary>
    public sRewardInfo[] GetRewardData(sPrizeReward[] dataAy)
    {
        mIsDynamicShow = false;

        List<sRewardInfo> equipInfo = new List<sRewardInfo>();
        List<sRewardInfo> itemInfo = new List<sRewardInfo>();
        List<sRewardInfo> stackInfo = new List<sRewardInfo>();
        for (int i = 0; i < dataAy.Length; i++)
        {
            if (dataAy[i].ItemID == 0 ||
                dataAy[i].Num == 0)
            {
                // 没有物品额 or 数量0
                continue;
            }

            // Marker and placeholder IDs never produce a reward record.
            if (dataAy[i].ItemID == eExclude.Flag.ToUshort() ||
                dataAy[i].ItemID == eExclude.DynamicFlag.ToUshort() ||
                dataAy[i].ItemID == eExclude.EmptyItem.ToUshort())
            {
                continue;
            }

            var reward = new sRewardInfo(GData.Inst.GetItemType(dataAy[i].ItemID), dataAy[i].Num);

            if (ItemSys.Inst.CheckKindRange(reward.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) == true)
            {
                equipInfo.Add(reward);
            }
            else if (dataAy[i].ItemID == ItemSys.eItemKind.Warrior_15.ToInt())
            {
                // For a warrior entry, Num carries the warrior ID rather than an amount; for
                // example, Num 1203 looks up warrior 1203 and yields one card with ColorLv equal
                // to Rarity+1.
                var warriorID = (ushort)dataAy[i].Num;
                var warrior = GData.Inst.GetWarriorData(warriorID);
                // Only a warrior found in the table (ID above zero) is listed and turns dynamic
                // show on; an unknown warrior ID is left out of every list.
                if (warrior.ID > 0)
                {
                    reward.ID = warriorID;
                    reward.Name = GText.Get(warrior.Name);
                    reward.ColorLv = (byte)(warrior.Rarity + 1);
                    reward.Num = 1;

                    reward.IsWarrior = true;
                    stackInfo.Add(reward);

                    mIsDynamicShow = true;
                }
                else
                {
                    reward.Name = GText.Get(21355);
                }
            }
            else if (dataAy[i].ItemID != (ushort)eExclude.InsideBox && dataAy[i].ItemID != ItemSys.eItemKind.Warrior_15.ToUshort())
            {
                // Every other item is listed unless its ItemID equals InsideBox.
                itemInfo.Add(reward);
            }
        }
        // The groups come out as warriors, then other items, then equipment, because
        // SortOriginalData appends its first, third and second parameters in that order.
        return SortOriginalData(stackInfo, equipInfo, itemInfo).ToArray();
    }

    /// <summary>
    /// Uses the same filtering and warrior handling as GetRewardData, but keeps every surviving
    /// entry in one list in input order.
    /// </summary>
    public sRewardInfo[] GetRewardDataNoSort(sPrizeReward[] dataAy)
    {
        mIsDynamicShow = false;

        List<sRewardInfo> dataList = new List<sRewardInfo>();
        for (int i = 0; i < dataAy.Length; i++)
        {
            if (dataAy[i].ItemID == 0 ||
                dataAy[i].Num == 0)
            {
                // 没有物品额 or 数量0
                continue;
            }

            if (dataAy[i].ItemID == eExclude.Flag.ToUshort() ||
                dataAy[i].ItemID == eExclude.DynamicFlag.ToUshort() ||
                dataAy[i].ItemID == eExclude.EmptyItem.ToUshort())
            {
                continue;
            }

            var reward = new sRewardInfo(GData.Inst.GetItemType(dataAy[i].ItemID), dataAy[i].Num);

            if (ItemSys.Inst.CheckKindRange(reward.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115) == true)
            {
                dataList.Add(reward);
            }
            else if (dataAy[i].ItemID == ItemSys.eItemKind.Warrior_15.ToInt())
            {
                var warriorID = (ushort)dataAy[i].Num;
                var warrior = GData.Inst.GetWarriorData(warriorID);
                if (warrior.ID > 0)
                {
                    reward.ID = warriorID;
                    reward.Name = GText.Get(warrior.Name);
                    reward.ColorLv = (byte)(warrior.Rarity + 1);
                    reward.Num = 1;

                    reward.IsWarrior = true;
                    dataList.Add(reward);

                    mIsDynamicShow = true;
                }
                else
                {
                    reward.Name = GText.Get(21355);
                }
            }
            else if (dataAy[i].ItemID != (ushort)eExclude.InsideBox && dataAy[i].ItemID != ItemSys.eItemKind.Warrior_15.ToUshort())
            {
                dataList.Add(reward);
            }
        }
        return dataList.ToArray();
    }

    private List<sRewardInfo> SortOriginalData(List<sRewardInfo> warrior,List<sRewardInfo> itemInfo, List<sRewardInfo> stackInfo)
    {
        List<sRewardInfo> result = new List<sRewardInfo>();
        result.AddRange(SortItemInfo(warrior));
        result.AddRange(SortItemInfo(stackInfo));
        result.AddRange(SortItemInfo(itemInfo));
        return result;
    }
    private List<sRewardInfo> SortItemInfo(List<sRewardInfo> itemInfo)
    {
        // The later OrderBy becomes the primary key, so records come out by ascending Kind, and
        // LINQ's stable sort keeps higher ColorLv first within one Kind. For example, (Kind 3,
        // Color 2), (Kind 1, Color 1), (Kind 3, Color 5) becomes K1C1, K3C5, K3C2.
        return itemInfo.OrderByDescending(X => X.ColorLv).OrderBy(X => X.Kind).ToList();
    }
    /// <summary>
    /// An index out of range logs an error and returns a zeroed record with a null Name instead of
    /// throwing.
    /// </summary>
    public sRewardInfo GetRewardData(int listIdx)
    {
        if (listIdx < 0 || listIdx >= mRewardList.Count)
        {
            D.error("ItemInfo ListIdx Error");
            return default(sRewardInfo);
        }
        return mRewardList[listIdx];
    }

    public int GetRewardCount()
    {
        return mRewardList.Count;
    }

    /// <summary>
    /// Display record for one reward; for a warrior, ID is the warrior ID and Num is 1.
    /// </summary>
    public struct sRewardInfo
    {
        public ushort  ID;
        public byte    Kind;
        public uint    Num;
        public byte    ColorLv;
        public string  Name;
        public bool    IsWarrior;

        /// <summary>
        /// Copies ID, kind and color from the item type, resolves its name text, and takes Stack as
        /// the amount.
        /// </summary>
        public sRewardInfo(sItemType itemType, uint Stack)
        {
            ID      = itemType.ID;
            Kind    = itemType.Kind;
            Num    = Stack;
            ColorLv = itemType.ColorLv;
            Name    = GText.Get(itemType.Name);
            IsWarrior = false;
        }
    }

    /// <summary>
    /// These values are compared against ItemID, not Kind; EmptyItem is the largest ushort value.
    /// </summary>
    private enum eExclude : int
    {
        InsideBox       = 14,
        Flag            = 29,
        DynamicFlag     = 30,
        EmptyItem       = 65535,
    }

    public enum eOpenKind : int
    {
        NextPage = 0,
        OpenUI = 1,
        Normal = NextPage, // closed again with LastPage
    }

    /// <summary>
    /// Default goes with the title-and-effect overload of OpenRewardUI, and Custom with the
    /// overload that sets ContentHint.
    /// </summary>
    public enum eCloseHintKind : int
    {
        Default = 0,
        Custom = 1,
        Normal = Default,
    }

    public enum eSortKind : int
    {
        Sort = 0,
        NoSort = 1
    }
}
