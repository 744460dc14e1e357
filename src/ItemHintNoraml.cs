/*
 * Lays out and fills the shared item-hint popup for ordinary items, using the tallest frame of
 * 350x315 with the main info shifted 65 down. InitUI sizes the panels and then SetMainInfo reads
 * the current item from ItemHintSys into the main-info widget. The detail button is enabled per
 * item by its Detail flag. Clicking it runs UseDetailBtn, which opens a reward box, a role page or
 * the detail page depending on the item kind. Each of these branches closes the hint popup once
 * the new view has been opened.
 */
using System.Collections.Generic;
using UnityEngine;
using MyIails;
using eItemKind = ItemSys.eItemKind;

/// <summary>
/// 道具HintUI
/// </summary>
public class ItemHintNoraml : IItemHint
{
    private ItemInfo mInfo;

    readonly Vector3 MainInfoBG_POS = new Vector3(0, -65, 0);
    readonly Vector3 BG_POS = Vector3.zero;
    readonly Vector3 DragPanel_POS = Vector3.zero;

    readonly Vector2 MainInfoBG_SIZE = new Vector2(350, 315);
    readonly Vector2 BG_SIZE = new Vector2(350, 315);
    readonly Vector2 DragPanel_SIZE = new Vector2(320, 285);

    /// <summary>
    /// Read once, when this object is constructed, so ItemHintSys.Inst.UI must already exist at
    /// that point.
    /// </summary>
    UI071_Bag.sMainInfo mMainInfo = Singleton<ItemHintSys>.Inst.UI.MainInfo;

    /// <summary>
    /// 設定通用之資訊
    /// </summary>
    void SetMainInfo()
    {
        //取得Item Info
        mInfo = Singleton<ItemHintSys>.Inst.GetHintIemInfoData();
        //Image
        mMainInfo.SetItemImage(mInfo.ID, mInfo.ColorLv);
        //設定道具種類
        mMainInfo.SetKind(mInfo.KindName);
        //設定道具名稱
        mMainInfo.SetName(mInfo.Name, mInfo.ColorLv);
        //設定道具數量
        mMainInfo.SetNum(mInfo.StackStr);
        //設定武器類別
        mMainInfo.SetWeaponKind(mInfo.WeaponKind);
        //設定道具需求等級
        mMainInfo.SetLimitLv(mInfo.LimitLv);
        //設定交易物品
        mMainInfo.SetAcuiton(mInfo.IsAuciton);
        //設定道具描述
        mMainInfo.SetMainInfo(mInfo);
        //設定按鈕是否要啟動
        mMainInfo.SetMainBtn(false, false, SetDetailed(mInfo));
        //設定合計數量 --> 碎片MixNum為零 呈現合成完成，不然顯示數量
        mMainInfo.SetMixNum(mInfo);

        //設定詳細按鈕
        mMainInfo.DetailedBtn.onClick.RemoveAllListeners();
        // The listeners are cleared first so that repeated InitUI calls leave one handler. At
        // click time the lambda uses whatever mInfo the last SetMainInfo stored.
        mMainInfo.DetailedBtn.onClick.AddListener(() => { UseDetailBtn(mInfo); });

        mMainInfo.SetHintCallBack(CloseBox);
    }

    /// <summary>
    /// true：可點選
    /// 武器、配件、
    /// </summary>
    bool SetDetailed(ItemInfo infoData)
    {
        // This only reads the item's Detail button flag and changes no state.
        return GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Detail);
    }

    /// <summary>
    /// The item kind picks the branch. Kinds outside the three cases make the click do nothing and
    /// keep the hint open.
    /// </summary>
    void UseDetailBtn(ItemInfo infoData)
    {
        if (infoData.Kind == (int)eItemKind.礼包)
        {
            sBaseValue val = new sBaseValue();
            // The first BaseValueAy entry supplies UpBound as the prize ID. Without that entry
            // nothing opens and the hint stays.
            if (GUtil.CheckIndex(Singleton<GData>.Inst.GetItemType(infoData.ID).BaseValueAy, 0, ref val))
            {
                List<sPrizeReward> rewardList = new List<sPrizeReward>(Singleton<GData>.Inst.GetPrize(val.UpBound).Reward);
                Singleton<RewardBoxSys>.Inst.SetRewards(rewardList);
                Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(28042), infoData.SimpleExlpainStr, string.Empty);
                // The hint closes only after the reward box has been told to open.
                CloseUI();
            }
        }
        else if (infoData.Kind == (int)eItemKind.角色道具)
        {
            sBaseValue val = new sBaseValue();
            // A role page needs the first base value to exist with Kind 1. Its UpBound is then the
            // role ID.
            if (GUtil.CheckIndex(Singleton<GData>.Inst.GetItemType(infoData.ID).BaseValueAy, 0, ref val) && val.Kind == 1)
            {
                // The hint and any reward box are closed before the role page is pushed.
                CloseUI();
                if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.RewardBox)) MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.RewardBox);
                Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(val.UpBound, WarriorSys.eOpenKind.NextPage, null);
            }
        }
        //武器，配件
        else if (Singleton<ItemSys>.Inst.CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            // Kinds 101 through 115 open the detail page in OpenUI mode rather than as the next
            // page, and then the hint closes.
            Singleton<DetailInfoSys>.Inst.OpenUI(DetailInfoSys.eOpenKind.OpenUI, infoData);
            CloseUI();
        }
    }

    void CloseBox()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.ItemHint))
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.ItemHint);

        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.RewardBox))
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.RewardBox);
    }

    #region IHint Interface

    /// <summary>
    /// 關閉UI
    /// </summary>
    public void CloseUI()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.ItemHint))
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.ItemHint);
    }


    /// <summary>
    /// UI初始化
    /// </summary>
    public void InitUI()
    {
        Singleton<ItemHintSys>.Inst.UI.SetMainInfoBG(MainInfoBG_POS, MainInfoBG_SIZE);
        Singleton<ItemHintSys>.Inst.UI.SetBG(BG_POS, BG_SIZE);
        Singleton<ItemHintSys>.Inst.UI.SetDragPanel(DragPanel_POS, DragPanel_SIZE);
        SetMainInfo();
    }

    #endregion
}
