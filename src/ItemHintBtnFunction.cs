/*
 * Lays out and fills the shared item-hint popup for items whose hint shows no action buttons.
 * InitUI first sizes and places the three background panels, then SetMainInfo reads the current
 * item from ItemHintSys and pushes each field into the shared main-info widget. All three main
 * buttons are switched off, so this popup only shows data. The close callback given to the widget
 * shuts both the item hint and any open reward box.
 */
using UnityEngine;
using MyIails;

/// <summary>
/// 功能按鈕HintUI
/// </summary>
public class ItemHintBtnFunction : IItemHint
{
    private ItemInfo mInfo;

    readonly Vector3 MainInfoBG_POS = new Vector3(0, -20, 0);
    readonly Vector3 BG_POS = Vector3.zero;
    readonly Vector3 DragPanel_POS = Vector3.zero;

    readonly Vector2 MainInfoBG_SIZE = new Vector2(350, 225);
    readonly Vector2 BG_SIZE = new Vector2(350, 225);
    readonly Vector2 DragPanel_SIZE = new Vector2(320, 185);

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
        mMainInfo.SetMainBtn(false, false, false);
        //設定合計數量 --> 碎片MixNum為零 呈現合成完成，不然顯示數量
        mMainInfo.SetMixNum(mInfo);

        // The widget's own close action uses CloseBox, which closes the reward box as well; the
        // interface CloseUI closes only the hint.
        mMainInfo.SetHintCallBack(CloseBox);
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
        // Layout runs before SetMainInfo, so the panels are sized (350x225, main info shifted 20
        // down) before the content is filled in.
        Singleton<ItemHintSys>.Inst.UI.SetMainInfoBG(MainInfoBG_POS, MainInfoBG_SIZE);
        Singleton<ItemHintSys>.Inst.UI.SetBG(BG_POS, BG_SIZE);
        Singleton<ItemHintSys>.Inst.UI.SetDragPanel(DragPanel_POS, DragPanel_SIZE);
        SetMainInfo();
    }

    #endregion
}
