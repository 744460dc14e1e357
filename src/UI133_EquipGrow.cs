/*
 * Drives the equipment growth page, which runs in one of two modes picked by the first page
 * argument: an open-light upgrade that turns the item into a compound result, or an evolution that
 * raises its star rank by one. OnShow lays out the chosen mode and reads the item held by
 * EquipGrowSys. It then sets MainBtnBool, the flag that gates the main button, and CostConsume
 * from material counts, money and rank, or from an asynchronous price query answered in
 * UIQueryResult. UseBtu sends the request and locks the page through EffectStart. The particle
 * callback EffectBrilliant then redraws the page from fresh data and releases the effect through
 * CancelEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using MyIails;

public class UI133_EquipGrow : BaseUGUI
{
    /// <summary>
    /// Set only in OnShow and read by every mode switch; a value matching neither case leaves both
    /// mode panels hidden and sends nothing from UseBtu.
    /// </summary>
    private EquipGrowSys.eUIKind mKind;
    [System.Serializable]
    private struct sAttributes
    {
        /// <summary>
        /// Root object toggled by EvolDetailInfo; AttName holds the attribute label for that row.
        /// </summary>
        public GameObject Self;
        public Text AttName;
        /// <summary>
        /// Sets both references to null; the bool argument is not read.
        /// </summary>
        public sAttributes(bool Flag)
        {
            Self = null;
            AttName = null;
        }
    }
    [System.Serializable]
    private struct sStuffItem
    {
        public sItemIcon mItemIcon;      
        public Text NeedNum;      
    }
    [SerializeField]
    private Text mTitle;
    [SerializeField]
    private sItemIcon OldEquip;
    [SerializeField]
    private sItemIcon NextEquip;
    [SerializeField]
    private RectTransform Arrow;
    [SerializeField]
    private Text CostText;
    [SerializeField]
    private Button MainBtn;
    [SerializeField]
    private Text MainBtnText;
    [SerializeField]
    private GameObject OpenLightUI;
    [SerializeField]
    private sStuffItem[] StuffItemAy;
    [SerializeField]
    private GameObject OpenLightWarn;
    [SerializeField]
    private GameObject EvolutionUI;
    [SerializeField]
    private sAttributes[] AttributesAy;
    [SerializeField]
    private Text[] BaseValueAy;
    [SerializeField]
    private Text[] UpgradeValueAy;
    [SerializeField]
    private sItemIcon SelectEquipItem;
    [SerializeField]
    private GameObject SelectEquipAddSpr;
    [SerializeField]
    private GameObject EvolutionArrow;
    [SerializeField]
    private GameObject EvolutionRankMaxText;
    /// <summary>
    /// Gate checked first in UseBtu. Open-light mode computes it in OnShow. Evolution mode resets
    /// it to false, UIQueryResult can only keep or lower it, and only SetSelectEquipRealIdx sets it
    /// back to true.
    /// </summary>
    private bool MainBtnBool = true;
    /// <summary>
    /// Bag index of the equipment picked as evolution material; -1 means none is picked, and
    /// SelectEquipItemUpdate resets it to -1.
    /// </summary>
    public int NowSelectEquipRealIdx = -1;
    /// <summary>
    /// Handle of the running particle effect, handed back to EffectSys in CancelEffect.
    /// </summary>
    private EffectData mEffectFly;
    /// <summary>
    /// Money price of the next action, compared against the player's money in UseBtu and shown in
    /// CostText.
    /// </summary>
    public uint CostConsume;
    /// <summary>
    /// True from a send in UseBtu until the effect is cancelled or finishes; while true,
    /// SelectEquip refuses to open the material picker.
    /// </summary>
    private bool EffectStart;
    /// <summary>
    /// Fills the evolution attribute table. All five rows are hidden first so rows left over from a
    /// previous item disappear; only as many rows as each returned array has entries are then shown
    /// and filled.
    /// </summary>
    private void EvolDetailInfo()
    {
        for(int i = 0 ; i < 5 ; i++)
        {
            AttributesAy[i].Self.SetActive(false);
            BaseValueAy[i].gameObject.SetActive(false);
            UpgradeValueAy[i].gameObject.SetActive(false);
        }
        var name = Singleton<EquipGrowSys>.Inst.GetAttributesName();
        for (int i = 0; i < name.Length;i++)
        {
            AttributesAy[i].Self.SetActive(true);
            AttributesAy[i].AttName.text = name[i];
        }
        var Basevalue = Singleton<EquipGrowSys>.Inst.GetBaseValue();
        for (int i = 0; i < Basevalue.Length; i++)
        {
            BaseValueAy[i].gameObject.SetActive(true);//有數據才顯示
            BaseValueAy[i].text = Basevalue[i];
        }
        var Upgradetvalue = Singleton<EquipGrowSys>.Inst.GetUpgradeValue();
        for (int i = 0; i < Upgradetvalue.Length; i++)
        {
            UpgradeValueAy[i].gameObject.SetActive(true);
            UpgradeValueAy[i].text = Upgradetvalue[i];
        }
    }
    /// <summary>
    /// Closing also returns the effect and clears EffectStart, so a pending effect does not outlive
    /// the page.
    /// </summary>
    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
        CancelEffect();
    }
    /// <summary>
    /// Checks the gate flag, then money; with CostConsume 500 and money 499 only the not-enough
    /// hint appears and nothing is sent. After a send the button stays disabled until
    /// EffectBrilliant re-enables it in evolution mode.
    /// </summary>
    public void UseBtu()
    {
        if(MainBtnBool == false)
        {
            return;
        }
        if(CostConsume > Singleton<GPlayerData>.Inst.Money)
        {
            GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
            return;
        }
        EffectStart = true;
        SetMainBtnInteractable(false);
        switch (mKind)
        {
            //傳送曝光要求
            case EquipGrowSys.eUIKind.OpenLight:
                Singleton<EquipGrowSys>.Inst.SendOpenLightData(0, 0);
                break;
            //傳送進化要求
            case EquipGrowSys.eUIKind.Evolution:
                Singleton<EquipGrowSys>.Inst.SendEvolutionData(0, 0, 0);
                break;
        }
    }
    /// <summary>
    /// Opens the bag picker with the item being grown and the current selection. It does nothing
    /// while an effect is pending or once the item has reached rank 7, the highest rank this page
    /// handles.
    /// </summary>
    public void SelectEquip()
    {
        if (EffectStart == true)
        {
            return;
        }
        var it = Singleton<GPlayerData>.Inst.GetBagItem(Singleton<EquipGrowSys>.Inst.ItemData.RealIdx);
        if (it.Rank >= 7)
        {
            return;
        }
        Singleton<BagSys>.Inst.OpenSelectEquip(Singleton<EquipGrowSys>.Inst.ItemData.ID, Singleton<EquipGrowSys>.Inst.ItemData.RealIdx, NowSelectEquipRealIdx);
    }
    /// <summary>
    /// Both overloads drop earlier listeners first, so repeated refreshes leave one hint handler
    /// per button instead of stacking them.
    /// </summary>
    void OpenItemHint(ref Button Btn, sSaveItem saveItem)
    {
       
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() => { GFunction.ItemHint(saveItem); });
    }

    void OpenItemHint(ref Button Btn, ushort itemId)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() => { GFunction.ItemHint(itemId); });
    }

    /// <summary>
    /// Called with the bag index of the picked material; a negative index stores -1 but leaves the
    /// slot and button as they are. A valid pick shows the grown item's icon with the picked item's
    /// stars and re-enables the gate.
    /// </summary>
    public void SetSelectEquipRealIdx(int realIdx)
    {
        NowSelectEquipRealIdx = realIdx;
        if (realIdx > -1)
        {
            sSaveItem BagItem = Singleton<GPlayerData>.Inst.GetBagItem((ushort)NowSelectEquipRealIdx);
            ItemIconManager.ProcessNormal(ref SelectEquipItem, Singleton<EquipGrowSys>.Inst.ItemData.ID, 1,false);
            SelectEquipItem.StarLv.gameObject.SetActive(BagItem.Rank > 0);
            SelectEquipItem.StarLv.sprite = BagItem.Rank > 0 ? GFunction.GetRankStarIcon(BagItem.Rank) : null;
            SelectEquipItem.Icon.color = GColor.Game_Color_0;
            SelectEquipAddSpr.SetActive(false);
            MainBtnBool = true;
            MainBtnBool = Singleton<GPlayerData>.Inst.Money >= 0 ? MainBtnBool : false;
            MainBtn.image.sprite = MainBtnBool ? MonoSingleton<UGUIManager>.Inst.GetSprite("but02") : MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
        }
    }
    //顯示特效(線條在上 外框在下)
    public void ShowEffect() {
        // The callback EffectBrilliant receives the effect data; open light plays on the
        // open-light panel and evolution on the next-equipment icon.
        switch (mKind)
        {
            //顯示曝光特效
            case EquipGrowSys.eUIKind.OpenLight:
                mEffectFly = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.ByUI, (ushort)ParticleConst.Res_ID.UI_ItemGrow_Open,0, false, OpenLightUI.transform, EffectBrilliant);
                break;
            //顯示進化特效
            case EquipGrowSys.eUIKind.Evolution:
                mEffectFly = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.ByUI, (ushort)ParticleConst.Res_ID.UI_ItemGrow_Starup, 0, false, NextEquip.Self.transform, EffectBrilliant);
                break;
        }
    }
    //顯示閃爍特效
    private void EffectBrilliant(EffectData data) {
        if (data.IsDead)
        {
            return;
        }
        switch (mKind)
        {
            //顯示曝光特效
            case EquipGrowSys.eUIKind.OpenLight:
                MainBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
                MainBtnText.text = GText.Get(21592);
                sCompoundItem nextEquip = Singleton<EquipGrowSys>.Inst.OpenLightStuffInfo;
                // The out argument replaces the value read just above; the icons are redrawn only
                // when this call returns true.
                if(Singleton<EquipGrowSys>.Inst.SendCompoundData(Singleton<EquipGrowSys>.Inst.ItemData.ID,out nextEquip))
                {
                    ItemIconManager.ProcessNormal(ref NextEquip, nextEquip.ItemID, 1, false);
                    for(byte i = 0; i < StuffItemAy.Length; i++)
                    {
                        ItemIconManager.ProcessNormal(ref StuffItemAy[i].mItemIcon, nextEquip.CompoundItemAy[i + 1].ID, 1, false);
                        if (StuffItemAy[i].mItemIcon.Self.activeSelf)
                        {
                            // The count text is formatted from owned total and required number.
                            // The colour check below shows colour 0 when owned is at least
                            // required and colour 36 otherwise, for example owned 2 of 5 is shown
                            // in colour 36.
                            StuffItemAy[i].NeedNum.text = string.Format(GText.Get(20146),Singleton<EquipGrowSys>.Inst.GetBagItemTotalNum(nextEquip.CompoundItemAy[i + 1].ID),nextEquip.CompoundItemAy[i + 1].Num);
                            StuffItemAy[i].NeedNum.color = Singleton<EquipGrowSys>.Inst.GetBagItemTotalNum(nextEquip.CompoundItemAy[i + 1].ID) >= nextEquip.CompoundItemAy[i + 1].Num ? GColor.Game_Color_0 : GColor.Game_Color_36;
                        }
                    }
                }
                NextEquip.StarLv.gameObject.SetActive(Singleton<EquipGrowSys>.Inst.ItemData.Rank > 0);
                NextEquip.StarLv.sprite = GFunction.GetRankStarIcon(Singleton<EquipGrowSys>.Inst.ItemData.Rank);
                // Open light leaves the button disabled with the "but04" sprite after success,
                // since the item has already become the result.
                SetMainBtnInteractable(false);   
                break;
            //顯示進化特效
            case EquipGrowSys.eUIKind.Evolution:
                // The item data is reloaded from the bag index before redrawing, so the new rank
                // and id come from the updated item.
                Singleton<EquipGrowSys>.Inst.UpdateItemData(Singleton<EquipGrowSys>.Inst.ItemData.RealIdx);
                ItemIconManager.ProcessNormal(ref OldEquip, Singleton<EquipGrowSys>.Inst.ItemData.ID, 1, false);
                var BagItem = Singleton<GPlayerData>.Inst.GetBagItem(Singleton<EquipGrowSys>.Inst.ItemData.RealIdx);
                OpenItemHint(ref OldEquip.Button, BagItem);
                OldEquip.StarLv.gameObject.SetActive(BagItem.Rank > 0);
                OldEquip.StarLv.sprite = BagItem.Rank > 0 ? GFunction.GetRankStarIcon(BagItem.Rank) : null;
                OldEquip.StrengthenLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(Singleton<EquipGrowSys>.Inst.ItemData.Kind, Singleton<EquipGrowSys>.Inst.ItemData.GrowLv);
                SelectEquipItemUpdate(BagItem);
                EvolDetailInfo();
                // As in OnShow, evolution starts blocked until UIQueryResult prices it and a
                // material is picked again.
                MainBtnBool = false;
                Singleton<UIConsumeSys>.Inst.Send_UIQuery(
                Singleton<EquipGrowSys>.Inst.GetEvolutionKind(Singleton<EquipGrowSys>.Inst.ItemData.ColorLv),
                UIQueryResult, true, Singleton<EquipGrowSys>.Inst.ItemData.RealIdx);
                EffectStart = false;
                SetMainBtnInteractable(true); 
                break;
        }
        // Runs for both modes after the redraw, which also clears EffectStart.
        CancelEffect();
    }
    //取消特效
    public void CancelEffect() {
        MonoSingleton<EffectSys>.Inst.Return(mEffectFly);
        EffectStart = false;
    }
    public void SetMainBtnInteractable(bool Flag)
    {
        MainBtn.interactable = Flag;
    }
    /// <summary>
    /// pageAy[0] selects the mode. The old-item icon, stars, grow level and hint are drawn before
    /// the switch because both modes share them. The final sprite and interactable state come from
    /// whatever MainBtnBool holds after the chosen branch.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        mKind = pageAy[0].ToEnum<EquipGrowSys.eUIKind>();
        OpenLightUI.SetActive(mKind == EquipGrowSys.eUIKind.OpenLight);
        EvolutionUI.SetActive(mKind == EquipGrowSys.eUIKind.Evolution);
        ItemIconManager.ProcessNormal(ref OldEquip, Singleton<EquipGrowSys>.Inst.ItemData.ID,1, false);
        var BagItem = Singleton<GPlayerData>.Inst.GetBagItem(Singleton<EquipGrowSys>.Inst.ItemData.RealIdx);
        OldEquip.StarLv.gameObject.SetActive(BagItem.Rank > 0);
        OldEquip.StarLv.sprite = BagItem.Rank > 0 ? GFunction.GetRankStarIcon(BagItem.Rank) : null;
        OldEquip.StrengthenLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(Singleton<EquipGrowSys>.Inst.ItemData.Kind, Singleton<EquipGrowSys>.Inst.ItemData.GrowLv);
        OpenItemHint(ref OldEquip.Button, BagItem);
        sSaveItem ResultItem = new sSaveItem(true);
        switch (mKind)
        {
            //曝光
            case EquipGrowSys.eUIKind.OpenLight:
                mTitle.text = GText.Get(21587);
                MainBtnText.text = GText.Get(21588); 
                // Each mode moves the shared icons, arrow, button and cost label to its own layout
                // positions, since the same objects serve both panels.
                OldEquip.Self.transform.localPosition = new Vector3(-129, 115);
                NextEquip.Self.transform.localPosition = new Vector3(132, 115);
                Arrow.localPosition = new Vector3(0, 110);
                Arrow.gameObject.SetActive(true);  
                MainBtn.image.rectTransform.localPosition = new Vector3(0, -154);
                CostText.rectTransform.localPosition = new Vector3(17, -208);
                sCompoundItem nextEquip = Singleton<EquipGrowSys>.Inst.OpenLightStuffInfo;
                if(Singleton<EquipGrowSys>.Inst.SendCompoundData(Singleton<EquipGrowSys>.Inst.ItemData.ID,out nextEquip))
                {
                    ItemIconManager.ProcessNormal(ref NextEquip, nextEquip.ItemID, 1, false);
                    ResultItem.ID = nextEquip.ItemID;
                    // The first two attribute values of the preview are rescaled from the old
                    // item's value range to the new item's range via CalculateOpenLight; grow
                    // level and rank carry over unchanged.
                    ResultItem.AttrAy[0] = CalculateOpenLight(BagItem.AttrAy[0],Singleton<GData>.Inst.GetItemType(BagItem.ID).BaseValueAy[0], Singleton<GData>.Inst.GetItemType(nextEquip.ItemID).BaseValueAy[0]);
                    ResultItem.AttrAy[1] = CalculateOpenLight(BagItem.AttrAy[1],Singleton<GData>.Inst.GetItemType(BagItem.ID).BaseValueAy[1], Singleton<GData>.Inst.GetItemType(nextEquip.ItemID).BaseValueAy[1]);
                    ResultItem.GrowLv = BagItem.GrowLv;
                    ResultItem.Rank = BagItem.Rank;
                    NextEquip.StarLv.gameObject.SetActive(BagItem.Rank > 0);
                    NextEquip.StarLv.sprite = BagItem.Rank > 0 ? GFunction.GetRankStarIcon(BagItem.Rank) : null;
                    NextEquip.StrengthenLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(Singleton<EquipGrowSys>.Inst.ItemData.Kind, Singleton<EquipGrowSys>.Inst.ItemData.GrowLv);
                    OpenItemHint(ref NextEquip.Button, ResultItem);
                    // Same slot fill as in EffectBrilliant, and here each shown slot also gets an
                    // item-hint click handler.
                    for(byte i = 0; i <StuffItemAy.Length; i++)
                    {
                        ItemIconManager.ProcessNormal(ref StuffItemAy[i].mItemIcon, nextEquip.CompoundItemAy[i + 1].ID, 1, false);
                        if (StuffItemAy[i].mItemIcon.Self.activeSelf)
                        {
                            StuffItemAy[i].NeedNum.text = string.Format(GText.Get(20146), Singleton<EquipGrowSys>.Inst.GetBagItemTotalNum(nextEquip.CompoundItemAy[i + 1].ID), nextEquip.CompoundItemAy[i + 1].Num);
                            StuffItemAy[i].NeedNum.color = Singleton<EquipGrowSys>.Inst.GetBagItemTotalNum(nextEquip.CompoundItemAy[i + 1].ID) >= nextEquip.CompoundItemAy[i + 1].Num ? GColor.Game_Color_0 : GColor.Game_Color_36;
                            OpenItemHint(ref StuffItemAy[i].mItemIcon.Button, nextEquip.CompoundItemAy[i + 1].ID);
                        }
                    }
                    // Four conditions combine into the gate: the payment check, then money against
                    // the cost, then the item must be exactly rank 7. Each later line can only
                    // keep or clear the earlier result. OpenLightWarn is shown whenever the rank
                    // is not 7.
                    MainBtnBool = Singleton<EquipGrowSys>.Inst.CheckCanFamouspay(nextEquip.ID);
                    CostConsume = nextEquip.AddNum;
                    MainBtnBool = Singleton<GPlayerData>.Inst.Money >= CostConsume ? MainBtnBool : false;    
                    MainBtnBool = BagItem.Rank == 7? MainBtnBool : false;
                    OpenLightWarn.SetActive(BagItem.Rank != 7);
                    CostText.text = CostConsume.ToString();
                }
                break;
            //進化
            case EquipGrowSys.eUIKind.Evolution:
                mTitle.text = GText.Get(21586);
                MainBtnText.text = GText.Get(21589);
                OldEquip.Self.transform.localPosition = new Vector3(-94, 117);
                NextEquip.Self.transform.localPosition = new Vector3(137, 117);
                Arrow.localPosition = new Vector3(24, 112);
                MainBtn.image.rectTransform.localPosition = new Vector3(134, -157);
                CostText.rectTransform.localPosition = new Vector3(150, -210);

                // Resets the material slot and draws the next-rank preview before the price query
                // is sent.
                SelectEquipItemUpdate(BagItem);
                EvolDetailInfo();
                MainBtnBool = false;
                Singleton<UIConsumeSys>.Inst.Send_UIQuery(
                Singleton<EquipGrowSys>.Inst.GetEvolutionKind(Singleton<EquipGrowSys>.Inst.ItemData.ColorLv),
                UIQueryResult, true, Singleton<EquipGrowSys>.Inst.ItemData.RealIdx);
                break;
        }
        MainBtn.image.sprite = MainBtnBool ? MonoSingleton<UGUIManager>.Inst.GetSprite("but02") : MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
        SetMainBtnInteractable(true);
    }
    /// <summary>
    /// Redraws the material slot and the next-rank preview. Below rank 7 the slot shows the item's
    /// own picture as a placeholder: PicNo 42 gives "Item_00042" with the add marker. At rank 7 it
    /// shows the lock icon and the preview is blanked.
    /// </summary>
    void SelectEquipItemUpdate(sSaveItem NowItem)
    {
        ItemIconManager.ProcessNormal(ref NextEquip, Singleton<EquipGrowSys>.Inst.ItemData.ID, 1, false);
        NowSelectEquipRealIdx = -1;
        var IsUnlock = NowItem.Rank < 7;
        string resID = IsUnlock
            ? string.Format("Item_{0}", Singleton<EquipGrowSys>.Inst.ItemData.PicNo.ToString("00000"))
            : GConst.ITEM_LOCK_ICON;
        ItemIconManager.ProcessNoItemData(ref SelectEquipItem, resID);
        SelectEquipItem.Name.text = string.Empty;
        SelectEquipAddSpr.SetActive(IsUnlock);
        sSaveItem SaveItem = new sSaveItem(true);
        SaveItem = Singleton<GPlayerData>.Inst.GetBagItem(Singleton<EquipGrowSys>.Inst.ItemData.RealIdx);
        var IsMaxRank = SaveItem.Rank == 7;
        // Below max rank the placeholder icon is drawn white at alpha 167/255, about 65 percent,
        // to read as empty.
        SelectEquipItem.Icon.color = IsMaxRank ? GColor.Game_Color_0 : new Color(255 / 255f, 255 / 255f, 255 / 255f, 167 / 255f);  
        if (IsMaxRank)
        {
            ItemIconManager.ProcessNoItemData(ref NextEquip, resID);
            NextEquip.Button.onClick.RemoveAllListeners();
            NextEquip.Name.text = string.Empty;
            Arrow.gameObject.SetActive(false);
            EvolutionArrow.gameObject.SetActive(false);
            EvolutionRankMaxText.SetActive(true);
        }
        else
        {
            // The preview is one rank higher, clamped to 7; a rank 3 item previews as rank 4.
            SaveItem.Rank = (byte)Mathf.Min(SaveItem.Rank + 1, 7);
            NextEquip.StarLv.gameObject.SetActive(SaveItem.Rank > 0);
            NextEquip.StarLv.sprite = SaveItem.Rank > 0 ? GFunction.GetRankStarIcon(SaveItem.Rank) : null;
            NextEquip.StrengthenLv.text = Singleton<ItemSys>.Inst.SetGrowLvStr(Singleton<EquipGrowSys>.Inst.ItemData.Kind, Singleton<EquipGrowSys>.Inst.ItemData.GrowLv);
            OpenItemHint(ref NextEquip.Button, SaveItem );
            Arrow.gameObject.SetActive(true);
            EvolutionArrow.gameObject.SetActive(true);
            EvolutionRankMaxText.SetActive(false);
        }
    }

    /// <summary>
    /// Maps a value linearly from the old range into the new one. With before 10..20, after 30..50
    /// and value 15 it gives 20 * (15 - 10) / 10 + 30 = 40. A zero or negative old range returns
    /// the value unchanged.
    /// </summary>
    ushort CalculateOpenLight( ushort baseValue, sBaseValue before, sBaseValue after)
    {
        ushort value = 0;
        int beforeDelta = 0;
        int afterDelta = 0;
        beforeDelta = before.UpBound - before.DnBound;
        afterDelta = after.UpBound - after.DnBound;
        value = beforeDelta > 0 ? (ushort)Mathf.Floor(afterDelta * (baseValue - before.DnBound) / beforeDelta + after.DnBound) : baseValue;
        return value;
    }

    /// <summary>
    /// Callback for the price query sent in evolution mode; a failed query changes nothing. On
    /// success the price comes from the first returned entry, and the gate is only lowered when
    /// money is short, never raised. At rank 7 or above the cost label shows 0.
    /// </summary>
    public void UIQueryResult(bool success, EUISell[] id)
    {
        if(success)
        {
            CostConsume = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[0]);
            MainBtnBool = Singleton<GPlayerData>.Inst.Money >= CostConsume ? MainBtnBool : false;
            var IsMax = Singleton<GPlayerData>.Inst.GetBagItem(Singleton<EquipGrowSys>.Inst.ItemData.RealIdx).Rank >= 7;
            CostText.text = IsMax ? "0" : CostConsume.ToString();
            MainBtn.image.sprite = MainBtnBool ? MonoSingleton<UGUIManager>.Inst.GetSprite("but02") : MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
        }
    }
    public override string ResName
    {
        get
        {
            // Returns the object name Unity stores for this component's GameObject.
            return name;
        }
    }
}
