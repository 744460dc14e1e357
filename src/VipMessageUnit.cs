/*
 * A VIP gift-pack row. An index from 0 to 20 maps to VIP level index+1. The row loads the pack
 * through VipSys, the item type and the prize from GData, then fills the texts, prices, buy button
 * and reward icons. Its button handlers pass the selection to StoreSys or open a hint for the
 * reward.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class VipMessageUnit : UIBehaviour, IUnitSetup
{
    [Serializable]
    public struct sVipMessageUnit
    {
        public Text Title;
        public Text Info;
        public Text Message;
        public TextPic CostSpend;
        public TextPic SpecialSpend;
        public Image SpecialBar;
        public Text ButtonText;
        public Image ButtonSprite;
        public Button Button;
        public sItemIcon[] ItemAy;
        public GameObject Self;
    };
    [SerializeField]
    private sVipMessageUnit mItem = new sVipMessageUnit();
    /// <summary>
    /// These are reassigned on every UpdateUnit and hold the data of the pack last shown.
    /// </summary>
    private sStore mStore = new sStore();
    private sItemType mItemType = new sItemType();
    private sPrizeType mPrize = new sPrizeType();

    #region IUnitSetup Interface

    public GameObject Unit
    {
        get
        {
            return this.gameObject;
        }
    }

    #endregion
    public void UpdateUnit(int count)
    {
        // Indexes outside 0 to 20 hide the row. For example, an index of 21 is hidden, and index 0
        // shows VIP level 1.
        if (count < 0 || count > 20)
        {
            mItem.Self.SetActive(false);
            return;
        }
        byte vipLv = (byte)(count + 1);
        uint text = 0;
        // 得到礼包数据
        mStore = Singleton<VipSys>.Inst.GetVipPrize(count);
        mItemType = Singleton<GData>.Inst.GetItemType(mStore.ItemID);
        // The prize ID is read from the UpBound of the item type's first base value.
        mPrize = Singleton<GData>.Inst.GetPrize(mItemType.BaseValueAy[0].UpBound);
        mItem.Self.SetActive(true);
        mItem.Title.text = GText.Get(mItemType.Name);
        mItem.Info.text = GFunction.GetVipInfo(vipLv);
        mItem.Message.text = GFunction.GetVipMessage(vipLv);
        if (Singleton<GPlayerData>.Inst.VipLv > vipLv)
            text = 20865;
        else if (Singleton<GPlayerData>.Inst.VipLv < vipLv)
            text = 20426;
        else
            text = 20423;

        mItem.CostSpend.text = string.Format(GText.Get(38153), mStore.Pricing.ToString());
        mItem.SpecialSpend.text = string.Format(GText.Get(38154), mStore.Discount.ToString());
        
        // The bar grows with the number of digits in the price. For example, a price of 1200 has 4
        // digits, giving a width of 114 + 13 × 4 = 166 and a height of 3.6.
        mItem.SpecialBar.rectTransform.sizeDelta = new Vector2(114 + 13 * mStore.Pricing.ToString().Length, 3.6f);
        // When the player's BuySign flag is set, the button is disabled with the alternate text
        // and sprite; otherwise it becomes a buy button.
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mStore.BuySign))
        {
            mItem.Button.interactable = false;
            mItem.ButtonText.text = GText.Get(38064);
            mItem.ButtonSprite.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
            mItem.ButtonText.color = GColor.Game_Color_1;
        }
        else
        {
            mItem.Button.interactable = true;
            mItem.ButtonText.text = GText.Get(38063);
            mItem.ButtonSprite.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
            mItem.ButtonText.color = GColor.Game_Color_94;
            // The handler captures its own copy of the index. On click it points StoreSys at the
            // VIP prize list and selects that index.
            int storeid = count;
            mItem.Button.onClick.RemoveAllListeners();
            mItem.Button.onClick.AddListener(() =>
            {
                Singleton<StoreSys>.Inst.StoreList = Singleton<VipSys>.Inst.VipPrizeList;
                Singleton<StoreSys>.Inst.NowSelectIdx = storeid;
                Singleton<StoreSys>.Inst.AutoSelect();
            });
        }

        // The loop runs over the widget array, so mPrize.Reward and rewards must have at least as
        // many entries as ItemAy. A slot whose ItemID is 0 is hidden.
        RewardSys.sRewardInfo[] rewards = ItemIconManager.GetRewardData(mPrize.Reward);
        for (int i = 0; i < mItem.ItemAy.Length; i++)
        {
            if (mPrize.Reward[i].ItemID == 0)
            {
                mItem.ItemAy[i].Self.SetActive(false);
            }
            else
            {
                mItem.ItemAy[i].Self.SetActive(true);
                ItemIconManager.ProcessReward(ref mItem.ItemAy[i], rewards[i]);

                // These locals are declared inside the loop body, so each icon's handler keeps its
                // own reward ID and warrior flag.
                ushort id = rewards[i].ID;
                bool iswarrior = rewards[i].IsWarrior;

                mItem.ItemAy[i].Button.onClick.RemoveAllListeners();
                mItem.ItemAy[i].Button.onClick.AddListener(() =>
                {
                    // Warrior rewards open the simple role UI, and other rewards show an item
                    // hint.
                    if (iswarrior)
                    { Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(id); }
                    else
                    { GFunction.ItemHint(id); }
                });
            }
        }
    }
}
