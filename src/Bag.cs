/*
 * Runs the bag screen on top of the shared BagSys view: it picks which item list is shown for the
 * active page kind, fills the grid four cells per row, and shows the details panel for the chosen
 * item. InitUI loads the list for the current page and selects an item. PageSwitch reloads the
 * list when a different page tab is pressed. UpdateUnit binds each cell button to the view's
 * ItemInfoDisplay. ItemInfoDisplay fills mMainInfo and binds its left, right and detail buttons to
 * handlers that route the item by kind. Selection is kept both in BagSys.NowSelect, which drives
 * cell highlighting and restoring, and in the local mNowSelect.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using MyIails;

///<summary>
///功能介面的Modle做為實做層
///</summary>

public class Bag : IItemUnit, IBagUI, IBagItemInfoDisPlay, IBagPage
{
    /// <summary>
    /// Active page filter. It holds the enum's default value until PageSwitch or CloseUI assigns
    /// it. PageSwitch compares against it to skip reloading a tab that is already shown, and
    /// ItemUpDate and InitUI use it to fetch the list.
    /// </summary>
    private BagSys.eBagPageKind mNowPageKind;
    /// <summary>
    /// Seven values handed unchanged to BagUI.SetPageName. Readonly only fixes the array reference;
    /// its elements could still be written.
    /// </summary>
    private readonly uint[] mBagPageName = new uint[]{20126,
                                                      20127,
                                                      20128,
                                                      20129,
                                                      0,
                                                      0,
                                                      0};

    /// <summary>
    /// Captured once by the field initializer, so BagSys and its BagUI must already exist when a
    /// Bag is constructed. Assigning a new mMainInfo on BagUI afterwards does not change what this
    /// field holds.
    /// </summary>
    private UI071_Bag.sMainInfo mMainInfo = Singleton<BagSys>.Inst.BagUI.mMainInfo;
    /// <summary>
    /// Scratch slot that TryGetItemData fills for each cell in UpdateUnit. After the loop it holds
    /// whatever the last successful lookup wrote.
    /// </summary>
    private ItemInfo mItemInfo;

    /// <summary>
    /// Flag set built with bitwise OR and handed to SetUIGroup in InitUI.
    /// </summary>
    private BagSys.eBagGroup mBagGroup = BagSys.eBagGroup.Mask |
                                        BagSys.eBagGroup.Page |
                                        BagSys.eBagGroup.Title |
                                        BagSys.eBagGroup.LeftPanel |
                                        BagSys.eBagGroup.NumObj |
                                        BagSys.eBagGroup.RightPanel |
                                        BagSys.eBagGroup.SellBtn |
                                        BagSys.eBagGroup.EquipEvoDot;

    static UnityAction arp;

    /// <summary>
    /// True after ItemInfoDisplay has shown a valid item. It is set false when that method gets an
    /// out-of-range index.
    /// </summary>
    private bool mLeftPageFlag;
    /// <summary>
    /// Index last drawn by ItemInfoDisplay, or -1 for none. ItemInfoDisplay returns early when
    /// asked for this same index. Callers set it to -1 right before a display call so that call
    /// does a full redraw.
    /// </summary>
    private int mNowSelect = -1;
    /// <summary>
    /// Evolution dot state for the shown item: ItemSys's answer, forced false once the item's rank
    /// reaches GConst.MAX_RANK_LV.
    /// </summary>
    private bool mDotReslut;
    /// <summary>
    /// Grid index of the cell UpdateUnit is filling. It is a field reused on every iteration, which
    /// is why SetItemInfoDisplay receives the index as a parameter instead of reading this field.
    /// </summary>
    private ushort mBagIdx;

    public bool SetLeftPageFlag
    {
        get { return mLeftPageFlag; }
    }

    /// <summary>
    /// Writes only the local mNowSelect. BagSys.NowSelect is left unchanged.
    /// </summary>
    public int NowSelect
    {
        set { mNowSelect = value; }
    }

    /// <summary>
    /// Returns a cell count, not a row count; UpdateUnit divides it by 4. The count always includes
    /// one extra row of 4, and UpdateUnit turns the empty cells of that last row into bag-expand
    /// cells.
    /// </summary>
    public int BagRowNum
    {
        get
        {
            // All page: the count starts from the bag capacity (BagNowNum). Any items beyond
            // capacity add extra cells, rounded up to whole rows.
            if (mNowPageKind == BagSys.eBagPageKind.All)
            {
                if (GFunction.GetBagDataCount() > Singleton<GPlayerData>.Inst.BagNowNum)
                {
                    // Example: capacity 40 and 45 items give an overflow of 5, rounded up to 8, so
                    // the result is 40 + 4 + 8 = 52 cells, or 13 rows.
                    int x = GFunction.GetBagDataCount() - Singleton<GPlayerData>.Inst.BagNowNum;

                    if (x % 4 != 0)
                    {
                        x += 4 - (x % 4);
                    }

                    return (Singleton<GPlayerData>.Inst.BagNowNum + 4 + x);
                }
                // Bag within capacity: capacity plus the one expand row, e.g. 40 + 4 = 44.
                return (Singleton<GPlayerData>.Inst.BagNowNum + 4);
            }
            else
            {
                // Filtered pages size the grid from the filtered list length instead of the whole
                // bag.
                int x = Singleton<BagSys>.Inst.ItemDataCount;

                // Up to 16 items always gives the fixed 20 cells: four rows plus the expand row.
                if (x > 16)
                {
                    // A filtered list longer than the capacity is handled the same way as overflow
                    // on the All page.
                    if (x > Singleton<GPlayerData>.Inst.BagNowNum)
                    {
                        x -= Singleton<GPlayerData>.Inst.BagNowNum;

                        if (x % 4 != 0)
                        {
                            x += 4 - (x % 4);
                        }

                        return (Singleton<GPlayerData>.Inst.BagNowNum + 4 + x);
                    }

                    // Example: 17 items with capacity 40 round up to 20, so the result is 20 + 4 =
                    // 24 cells.
                    if (x % 4 != 0)
                    {
                        x += 4 - (x % 4);
                    }

                    return (x + 4);
                }

                return 20;
            }
        }
    }

    /// <summary>
    /// Shows the item at btnIdx in the details panel and rebinds the panel's three buttons to that
    /// item. An index outside 0 to ItemDataCount-1 clears the selection and the left-page flag but
    /// leaves the panel content as it was.
    /// </summary>
    public void ItemInfoDisplay(int btnIdx)
    {
        // The first test equals btnIdx >= count. With 10 items, index 10 is rejected and index 9
        // passes.
        if ((btnIdx + 1 > Singleton<BagSys>.Inst.ItemDataCount) || (btnIdx < 0))
        {
            mLeftPageFlag = false;
            mNowSelect = -1;
            return;
        }

        // A repeated click on the item already shown does nothing. Callers that need a redraw
        // reset mNowSelect to -1 first.
        if (mNowSelect == btnIdx)
        {
            return;
        }
        ItemInfo info = null;

        // When the lookup fails, mNowSelect and mLeftPageFlag keep their previous values.
        if (!Singleton<BagSys>.Inst.TryGetItemData(btnIdx, ref info))
        {
            return;
        }

        mNowSelect = btnIdx;
        mLeftPageFlag = true;

        mMainInfo.SetItemImage(info.ID, info.ColorLv);
        mMainInfo.SetKind(info.KindName);
        mMainInfo.SetName(info.Name, info.ColorLv);
        mMainInfo.SetNum(info.StackStr);
        mMainInfo.SetWeaponKind(info.WeaponKind);
        mMainInfo.SetLimitLv(info.LimitLv);
        mMainInfo.SetAcuiton(info.IsAuciton);
        mMainInfo.SetMainInfo(info);

        // The three flags come from SetLeft, SetRight and SetDetailed. The button labels are
        // chosen separately by SetRightBtnStr and SetLeftBtnStr.
        mMainInfo.SetMainBtn(SetLeft(info), SetRight(info), SetDetailed(info));
        mMainInfo.SetRightBtnText(SetRightBtnStr(info));
        mMainInfo.SetLeftBtnText(SetLeftBtnStr(info));

        mMainInfo.SetMixNum(info);

        // Every display removes the old handlers before adding new ones, so each button keeps one
        // handler bound to this info. Without the removal, a click would also fire the handlers of
        // every item shown earlier.
        mMainInfo.RightBtn.onClick.RemoveAllListeners();
        mMainInfo.RightBtn.onClick.AddListener(() => { UseRightBtn(info); });
        mMainInfo.LeftBtn.onClick.RemoveAllListeners();
        mMainInfo.LeftBtn.onClick.AddListener(() => { UseLeftBtn(info); });
        mMainInfo.DetailedBtn.onClick.RemoveAllListeners();
        mMainInfo.DetailedBtn.onClick.AddListener(() =>
        {
            UseDetailBtn(info);
        });

        // The new-item marker is cleared on the item, pushed to ItemSys and to BagSys at the same
        // index, and the selection boxes are then refreshed to show the change.
        if (info.NewTip)
        {
            info.SetNewTip(false);
            Singleton<ItemSys>.Inst.ChangeNewTip(info);

            Singleton<BagSys>.Inst.SetNewTip(info, btnIdx);
            Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
        }

        mDotReslut = Singleton<ItemSys>.Inst.GetEquipEvolutionDot(info.ID, info.Kind);
        // Once an item's rank is at or above GConst.MAX_RANK_LV, its dot is forced off whatever
        // ItemSys reports.
        mDotReslut = info.Rank >= GConst.MAX_RANK_LV ? false : mDotReslut;

        Singleton<BagSys>.Inst.BagUI.SetMaininfoLeftBtnEvoDot(mDotReslut);
        Singleton<BagSys>.Inst.BagUI.SetEvoDotBtn(mDotReslut);
    }

    /// <summary>
    /// True when any of the Use, Composite or Equip flags is active for the item ID.
    /// </summary>
    private bool SetLeft(ItemInfo infoData)
    {
        return GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Use) ||
               GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Composite) ||
               GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Equip);
    }

    /// <summary>
    /// True when the Training or GrowItem flag is active.
    /// </summary>
    private bool SetRight(ItemInfo infoData)
    {
        return GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Training) ||
               GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.GrowItem);
    }

    private bool SetDetailed(ItemInfo infoData)
    {
        return GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Detail);
    }

    private bool SetBroadcast(ItemInfo infoData)
    {
        return GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.NewItemMarquee);
    }

    /// <summary>
    /// Picks the left button label. The two checks for WarriorCard_154 with the Use flag (exp card,
    /// then used card) come first. Next comes Use alone, then Composite. Example: Use inactive and
    /// Composite active give 20336. With neither flag active, 20127 is returned.
    /// </summary>
    private uint SetLeftBtnStr(ItemInfo infoData)
    {
        ///經驗卡特別處理
        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Use) && Singleton<BagSys>.Inst.IsExpCard(infoData) && infoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.WarriorCard_154))
        {
            return (uint)21565; ///文字為大量使用
        }

        ///經驗卡特別處理
        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Use) && Singleton<BagSys>.Inst.CheckCardUsed(infoData) && infoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.WarriorCard_154))
        {
            return (uint)21565; ///文字為大量使用
        }

        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Use))
        {
            return (uint)20133;

        }
        else if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Composite))
        {
            return (uint)20336;
        }

        return (uint)20127;
    }

    /// <summary>
    /// The Training flag selects 20337; every other item gets 20134.
    /// </summary>
    private uint SetRightBtnStr(ItemInfo infoData)
    {
        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.Training))
        {
            return (uint)20337;
        }

        return (uint)20134;
    }

    /// <summary>
    /// Runs the same two guards as UseLeftBtn: the IsOpenUse flag, then the level limit for kinds
    /// at or above FormationBook_151. Weapon and equipment kinds open the grow UI. GrowItem_168
    /// opens the ticket page. Any other kind does nothing.
    /// </summary>
    private void UseRightBtn(ItemInfo infoData)
    {
        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.IsOpenUse))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
            return;
        }

        if (infoData.LimitLv > Singleton<GPlayerData>.Inst.Lv && infoData.Kind >= GUtil.ToInt<ItemSys.eItemKind>(ItemSys.eItemKind.FormationBook_151))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(31845)); ///非法操作
            return;
        }

        if (Singleton<ItemSys>.Inst.CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            Singleton<BagSys>.Inst.BagUI.EquipGrowOpenUI(infoData);
        }
        else if (infoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.GrowItem_168))
        {
            // The ticket kind is Small only when the ID matches the first entry of TICKET_ITEM_ID;
            // every other grow item is treated as Big.
            GrowItemSys.eTicketKind kind = infoData.ID == Singleton<GrowItemSys>.Inst.TICKET_ITEM_ID[0] ? GrowItemSys.eTicketKind.Small : GrowItemSys.eTicketKind.Big;
            Singleton<OptionsSys>.Inst.OpenNextPage(OptionsSys.eOptionsUI.GrowItemTicket, kind);
        }
    }

    /// <summary>
    /// Equipment opens the role info UI. Any other kind goes first to UseItemClassification. Only
    /// when that returns false is the item passed to BagSys.UseItemPretreatment.
    /// </summary>
    private void UseLeftBtn(ItemInfo infoData)
    {
        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.IsOpenUse))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
            return;
        }

        if (infoData.LimitLv > Singleton<GPlayerData>.Inst.Lv && infoData.Kind >= GUtil.ToInt<ItemSys.eItemKind>(ItemSys.eItemKind.FormationBook_151))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(31845)); ///非法操作
            return;
        }

        if (Singleton<ItemSys>.Inst.CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            Singleton<WarriorSys>.Inst.OpenRoleInfoUI();

        }
        else
        {
            if (UseItemClassification(infoData))
            {
                return;
            }
            else
            {
                Singleton<BagSys>.Inst.UseItemPretreatment(infoData);
                // Resetting the local selection makes the next ItemInfoDisplay call redraw, even
                // for the same index, after the item has been processed.
                mNowSelect = -1;
            }
        }
    }

    /// <summary>
    /// Returns true when this switch has handled the kind, even when handling only means showing a
    /// message (ExcavatorsTool_170 does nothing and still returns true). It returns false for
    /// unlisted kinds and for warrior cards that fail both card checks. On false, UseLeftBtn falls
    /// through to UseItemPretreatment.
    /// </summary>
    private bool UseItemClassification(ItemInfo infoData)
    {
        bool mBool = true;

        switch (EnumUtil.ToEnum<ItemSys.eItemKind>(infoData.Kind))
        {
            case ItemSys.eItemKind.MartialSort_117:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.FormationBook_151:

                MonoSingleton<UGUIManager>.Inst.NextPage((byte)UGUIManager.eRegisterUI.FormationBook, 1, 0);
                break;

            case ItemSys.eItemKind.WarriorCard_154:

                // A warrior card opens the RoleCard page if CheckCardUsed or IsExpCard is true.
                // Otherwise mBool ends false and the card goes to UseItemPretreatment.
                mBool = Singleton<BagSys>.Inst.CheckCardUsed(infoData);

                if (mBool == false)
                {
                    mBool = Singleton<BagSys>.Inst.IsExpCard(infoData);
                }

                if (mBool)
                {
                    MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUINum.RoleCard);
                }
                break;

            case ItemSys.eItemKind.OfficialRank_156:
                Singleton<WarriorSys>.Inst.UpdateWarriorList();
                Singleton<WarriorSys>.Inst.SetNowRoleIdx(Singleton<WarriorSys>.Inst.GetWarriorDataIdx(0));
                MonoSingleton<UGUIManager>.Inst.NextPage((byte)UGUIManager.eRegisterUI.OpenEquipInfo, 1, Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx(), 0);
                break;

            case ItemSys.eItemKind.ProductionBook_157:
            case ItemSys.eItemKind.ProductionMaterials_158:

                Singleton<CompoundItemSys>.Inst.OpenUI();
                break;

            case ItemSys.eItemKind.Orb_159:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.RuneStone_160:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.Specialty_161:
            case ItemSys.eItemKind.HeroCard_163:

                MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUINum.FormationGod);
                break;

            case ItemSys.eItemKind.FavorabilityGift_162:

                // CloseUI runs first: it leaves the bag page and resets page and selection state.
                // The player then moves to a target in the current scene's city. The Solicitation
                // and Summon cases differ from this one only in the fifth argument.
                CloseUI();
                Singleton<GPlayerData>.Inst.MoveToTarget((Singleton<GData>.Inst.GetSceneData(Singleton<GPlayerData>.Inst.LocalSceneID).CityNo), 0, 0, 1, 903, 2.5f);
                break;

            case ItemSys.eItemKind.Solicitation_164:

                CloseUI();
                Singleton<GPlayerData>.Inst.MoveToTarget((Singleton<GData>.Inst.GetSceneData(Singleton<GPlayerData>.Inst.LocalSceneID).CityNo), 0, 0, 1, 603, 2.5f);
                break;

            case ItemSys.eItemKind.Ruins_165:

                MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUINum.DigMap);
                break;

            case ItemSys.eItemKind.MountConversion_167:

                MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUINum.MainMount);
                break;

            case ItemSys.eItemKind.GrowItem_168:
                // Same Small/Big ticket choice as in UseRightBtn.
                GrowItemSys.eTicketKind kind = infoData.ID == Singleton<GrowItemSys>.Inst.TICKET_ITEM_ID[0] ? GrowItemSys.eTicketKind.Small : GrowItemSys.eTicketKind.Big;
               Singleton<OptionsSys>.Inst.OpenNextPage(OptionsSys.eOptionsUI.GrowItemTicket, kind);
                break;

            case ItemSys.eItemKind.Mosaic_169:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.ExcavatorsTool_170:

                break;

            case ItemSys.eItemKind.Recasting_172:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.AddPKCount_173:
                MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUINum.MainPK_Right);
                break;

            case ItemSys.eItemKind.SkillUpgrade_174:
            case ItemSys.eItemKind.SkillUpgradingNotExplosion_181:
                MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.WarriorSkill);
                break;

            case ItemSys.eItemKind.PracticeRefresh_175:
            case ItemSys.eItemKind.PracticeDouble_176:

                MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUINum.PracticeUI);
                break;

            case ItemSys.eItemKind.Wanted_177:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.CanceWanted_178:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.LoyaltyBodycare_179:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.Summon_180:

                CloseUI();
                Singleton<GPlayerData>.Inst.MoveToTarget((Singleton<GData>.Inst.GetSceneData(Singleton<GPlayerData>.Inst.LocalSceneID).CityNo), 0, 0, 1, 50, 2.5f);
                break;

            case ItemSys.eItemKind.Friendly_182:

                MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUINum.RelationShip);
                break;

            case ItemSys.eItemKind.CollectedByItem_183:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.Bun_185:

                MonoSingleton<UGUIManager>.Inst.NextPage((byte)EUINum.PageSupport);
                break;

            case ItemSys.eItemKind.DisciplineValue_186:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.Realm_187:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.GinsengFruit_188:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.PermanentImmortality_189:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.LegionMaterial_190:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.Bouquet_191:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.ReinforcementsOrder_192:

                MonoSingleton<UGUIManager>.Inst.NextPage((byte)UGUIManager.eRegisterUI.FormationBook, 4, 3);
                break;

            case ItemSys.eItemKind.Key_193:

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
                break;

            case ItemSys.eItemKind.ChangeLegionName_196:

                // The membership check and the leader check show the same message. Either way the
                // method returns true, so the item is not passed on to UseItemPretreatment.
                if (Singleton<FactionSys>.Inst.MyFaction.ID == 0)
                {   /// 非同盟成員
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(210632));
                    break;
                }

                if(Singleton<FactionSys>.Inst.MyFaction.LeaderID != Singleton<GPlayerData>.Inst.ManID)
                {   ///使用者非同盟首領
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(210632));
                    break;
                }

                MonoSingleton<UGUIManager>.Inst.NextPage((byte)UGUIManager.eRegisterUI.Faction, 2);
                break;

            default:

                // Unlisted kinds report false so UseLeftBtn hands them to UseItemPretreatment.
                mBool = false;
                break;
        }

        return mBool;
    }

    /// <summary>
    /// Runs the same IsOpenUse guard as the button handlers. It then sends the bag entry at the
    /// item's RealIdx to the world chat type, along with the player's name.
    /// </summary>
    private void ShareToChat(ItemInfo infoData)
    {
        if (GFunction.GetItemBtnActiveFlag(infoData.ID, BagSys.eBtnFlag.IsOpenUse))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(20541));
            return;
        }
        Singleton<ChatRoomSys>.Inst.SendItemChatMSG(GUtil.ToByte<EMessageType>(EMessageType.World),
                                                     Singleton<ChatRoomSys>.Inst.otherManID,
                                                     Singleton<GPlayerData>.Inst.GetBagItem(infoData.RealIdx),
                                                     GText.GetRealString(Singleton<GPlayerData>.Inst.Name),
                                                     false);
    }

    /// <summary>
    /// Detail button handler. Treasure boxes and fragments read the first entry of the item type's
    /// BaseValueAy; if that array has no first entry, nothing opens. Weapon and equipment kinds
    /// open the detail UI.
    /// </summary>
    private void UseDetailBtn(ItemInfo infoData)
    {
        if (infoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.TreasureBox_194))
        {
            sBaseValue mBaseValue = new sBaseValue();

            if (GUtil.CheckIndex(Singleton<GData>.Inst.GetItemType(infoData.ID).BaseValueAy, 0, ref mBaseValue))
            {
                // UpBound of the first base value is used as the prize key. Its Reward entries are
                // copied into a new list before being given to RewardBoxSys.
                List<sPrizeReward> Temp = new List<sPrizeReward>(Singleton<GData>.Inst.GetPrize(mBaseValue.UpBound).Reward);
                Singleton<RewardBoxSys>.Inst.SetRewards(Temp);
                Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(28042), infoData.SimpleExlpainStr);
            }
            return;
        }

        if (infoData.Kind == GUtil.ToByte<ItemSys.eItemKind>(ItemSys.eItemKind.Fragment_116))
        {
            sBaseValue mBaseValue = new sBaseValue();

            if (GUtil.CheckIndex(Singleton<GData>.Inst.GetItemType(infoData.ID).BaseValueAy, 0, ref mBaseValue))
            {
                // Only a fragment whose first base value has Kind equal to RoleName opens a role
                // view, using UpBound as the role argument.
                if (mBaseValue.Kind == (int)GfxText.eTextType.RoleName)
                {
                    Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(mBaseValue.UpBound, WarriorSys.eOpenKind.NextPage, null);
                }
            }
            return;
        }

        if (Singleton<ItemSys>.Inst.CheckKindRange(infoData.Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.EquipRangeEnd_115))
        {
            Singleton<DetailInfoSys>.Inst.OpenUI(DetailInfoSys.eOpenKind.OpenUI, infoData);
            D.log("詳細介面");
        }
    }

    /// <summary>
    /// Switches the page from the pressed tab: the tab object's name is converted to a page kind.
    /// Pressing the active tab does nothing. A new tab with no items shows a message and keeps the
    /// current page. Otherwise the new list is committed and the view is rebuilt.
    /// </summary>
    public void PageSwitch(ref GameObject Obj)
    {
        BagSys.eBagPageKind Temp = GFunction.GetBtnConverKind<BagSys.eBagPageKind>(Obj.name);
        // Stays an empty list when the tab is unchanged, so the item query is skipped.
        List<ItemInfo> itemInfos = new List<ItemInfo>();

        /// 相同的分頁不更新資料 
        if (mNowPageKind != Temp)
        {
            itemInfos = Singleton<ItemSys>.Inst.GetBagItemResult(Temp);
        }

        // mNowPageKind is not updated on this path, so the previously shown page and its list stay
        // active.
        if (mNowPageKind != Temp && itemInfos.Count == 0)
        {
            mNowSelect = -1;
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Bag, GText.Get(21244));//本職業無此 道具
            return;
        }

        /// 相同的分頁直接跳出
        if (mNowPageKind == Temp)
        {
            return;
        }

        mNowPageKind = Temp;

        // The list must be assigned before the reads of ItemDataCount and the scroll and count
        // updates below.
        Singleton<BagSys>.Inst.ItemDataList = itemInfos;

        // The filter control is shown only on the Equip page. The sell button is shown only on
        // All, and not while DungeonSys reports InDungeon.
        Singleton<BagSys>.Inst.BagUI.SetFilterObj(mNowPageKind == BagSys.eBagPageKind.Equip);

        Singleton<BagSys>.Inst.BagUI.SetSellBtn(mNowPageKind == BagSys.eBagPageKind.All && //只有在全部顯示回收道具 但戰鬥關卡中不可開啟出售
                                                !MonoSingleton<DungeonSys>.Inst.InDungeon);  

        // An expanded panel is collapsed before the page is recoloured and reset.
        if (Singleton<BagSys>.Inst.BagUI.ExpandMoveFlag)
        {
            Singleton<BagSys>.Inst.BagUI.ExpandMove();
        }

        Singleton<BagSys>.Inst.BagUI.SetPageBtnColor<BagSys.eBagPageKind>(mNowPageKind);
        Singleton<BagSys>.Inst.BagUI.ReSetLeftPageAndSelection();

        if (Singleton<BagSys>.Inst.ItemDataCount > 0)
        {
            // Both selection values are set, so index 0 is highlighted and redrawn. Example: if
            // index 0 was already selected on the previous page, mNowSelect would still be 0 and
            // ItemInfoDisplay would return early without the reset.
            Singleton<BagSys>.Inst.NowSelect = 0;
            mNowSelect = -1;
            Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(0);
        }

        Singleton<BagSys>.Inst.BagUI.SetScrollExtend();
        Singleton<BagSys>.Inst.BagUI.ScrollMoveToSomeOne(0);
        Singleton<BagSys>.Inst.BagUI.UpDateBagNum();
    }

    public void SetPageName()
    {
        // Hands the fixed mBagPageName values to the view.
        Singleton<BagSys>.Inst.BagUI.SetPageName(mBagPageName);
    }

    public void ItemUpDate()
    {
        // Refetches the list for the current page and recolours the tabs. Selection and scroll
        // position are not changed.
        Singleton<BagSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.GetBagItemResult(mNowPageKind);
        Singleton<BagSys>.Inst.BagUI.SetPageBtnColor<BagSys.eBagPageKind>(mNowPageKind);
    }

    /// <summary>
    /// Goes back one UI page, clears the shared selection and all new-item markers, and returns to
    /// the All page. Because of this, the next InitUI goes through SetFirstItemSelect's
    /// no-selection branch and picks the first item.
    /// </summary>
    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
        Singleton<BagSys>.Inst.NowSelect = -1;
        Singleton<ItemSys>.Inst.ResetAllNewTip();
        mNowPageKind = BagSys.eBagPageKind.All;
        mNowSelect = -1;
    }

    /// <summary>
    /// Order matters: the item list is assigned before the tab colours, scroll extent, bag count
    /// and SetFirstItemSelect, which all read the loaded data.
    /// </summary>
    public void InitUI()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.BuyBag);

        Singleton<BagSys>.Inst.BagUI.SetUIGroup(mBagGroup);
        Singleton<BagSys>.Inst.BagUI.SetDot(Singleton<ItemSys>.Inst.CheckFragmentCanUsed());
        Singleton<BagSys>.Inst.ItemDataList = Singleton<ItemSys>.Inst.GetBagItemResult(mNowPageKind);

        Singleton<BagSys>.Inst.BagUI.SetPageBtnColor<BagSys.eBagPageKind>(mNowPageKind);
        Singleton<BagSys>.Inst.BagUI.SetScrollExtend();
        Singleton<BagSys>.Inst.BagUI.UpDateBagNum();

        Singleton<BagSys>.Inst.BagUI.SetSellBtn(mNowPageKind == BagSys.eBagPageKind.All && 
                                                !MonoSingleton<DungeonSys>.Inst.InDungeon);

        SetFirstItemSelect();
        // The main info hint callback is set to CloseUI, so it closes the bag the same way the
        // other exits do.
        mMainInfo.SetHintCallBack(CloseUI);
    }

    /// <summary>
    /// Restores the saved BagSys.NowSelect when it is not -1. Otherwise it selects the first item,
    /// and with an empty list it clears the panel. Every branch scrolls to the chosen cell, or to
    /// 0, and resets mNowSelect to -1 beforehand so the display call is not skipped.
    /// </summary>
    private void SetFirstItemSelect()
    {
        if (Singleton<BagSys>.Inst.NowSelect != -1)
        {
            mNowSelect = -1;
            Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(Singleton<BagSys>.Inst.NowSelect);
            Singleton<BagSys>.Inst.BagUI.ScrollMoveToSomeOne(Singleton<BagSys>.Inst.NowSelect);
        }
        else
        {
            if (Singleton<BagSys>.Inst.ItemDataCount > 0)
            {
                mNowSelect = -1;
                Singleton<BagSys>.Inst.NowSelect = 0;
                Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(0);
                Singleton<BagSys>.Inst.BagUI.ScrollMoveToSomeOne(0);
            }
            else
            {
                mNowSelect = -1;
                Singleton<BagSys>.Inst.BagUI.ReSetLeftPageAndSelection();
                Singleton<BagSys>.Inst.BagUI.ScrollMoveToSomeOne(0);
            }
        }
    }

    /// <summary>
    /// Fills one grid row. count is the row number and n is the cell in the row, so the index is
    /// count*4+n; row 3, cell 2 is index 14. Cells with an item are drawn with a highlight when
    /// they match BagSys.NowSelect. Empty cells before the last row become lock or blank cells.
    /// Empty cells in the last row become expand cells.
    /// </summary>
    public void UpdateUnit(int count, ref sItemIcon[] itemUnit)
    {
        for (int n = 0; n < itemUnit.Length; n++)
        {
            mBagIdx = (ushort)((count * 4) + n);

            if (Singleton<BagSys>.Inst.TryGetItemData(mBagIdx, ref mItemInfo))
            {
                ItemIconManager.ProcessBag(ref itemUnit[n], mItemInfo, (Singleton<BagSys>.Inst.NowSelect == mBagIdx));
            }
            else
            {
                // Example: BagRowNum 24 gives 6 rows. Row 4 passes (5 < 6) and shows an empty or
                // locked cell. Row 5 fails (6 < 6 is false) and becomes the expand row.
                if (count + 1 < (BagRowNum / 4))
                {
                    // The lock icon is used for empty cells while the bag holds more entries than
                    // its capacity.
                    if (GFunction.GetBagDataCount() > Singleton<GPlayerData>.Inst.BagNowNum)
                    {
                        ItemIconManager.ProcessNoItemData(ref itemUnit[n], GConst.ITEM_LOCK_ICON);
                    }
                    else
                    {
                        ItemIconManager.ProcessNoItemData(ref itemUnit[n]);
                    }
                }
                else
                {
                    ItemIconManager.ProcessBagExpand(ref itemUnit[n]);
                    SetBuyBag(ref itemUnit[n].Button);
                    // Expand cells keep only the BuyBag handler and skip the item binding below.
                    continue;
                }
            }

            // Both item cells and empty cells before the last row get the select handler.
            SetItemInfoDisplay(ref itemUnit[n].Button, mBagIdx);
        }
    }

    /// <summary>
    /// Clicking the cell displays the item, stores the index as the shared selection, and refreshes
    /// the selection boxes. The lambda captures the bagIdx parameter, so each button keeps its own
    /// index. Capturing the reused mBagIdx field would give every button the last index written.
    /// </summary>
    private void SetItemInfoDisplay(ref Button Btn, ushort bagIdx)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            Singleton<BagSys>.Inst.BagUI.ItemInfoDisplay(bagIdx);
            Singleton<BagSys>.Inst.NowSelect = bagIdx;
            Singleton<BagSys>.Inst.BagUI.SelectBoxUpDate();
        });
    }

    /// <summary>
    /// The old handlers are removed first, so a cell reused as an expand cell only triggers
    /// BagSys.BuyBag and not a stale select handler.
    /// </summary>
    private void SetBuyBag(ref Button Btn)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() => { Singleton<BagSys>.Inst.BuyBag(); });
    }
}
