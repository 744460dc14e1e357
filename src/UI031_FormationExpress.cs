/*
 * Runs the formation upgrade page. The target formation (nowFormaIdx) is shown on the left, and a
 * material formation chosen through page 29 (selectIdx) is placed on the right. OnShow rebuilds
 * and sorts the list, takes the first entry as target and queries the upgrade cost. The scroll
 * view then calls SetData per cell, and the target's own cell also fills the left panel.
 * SelectFormation sends one message 4, 52 per level-up slot, and Rcv_4_52 counts replies before
 * opening page 29. UI029Back fills the right panel, SendUpdateBtn sends both bag indexes through
 * UIConsumeSys, and Rcv_4_53 shows the result and clears the material.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI031_FormationExpress : BaseUGUI {

    /// <summary>
    /// One row of the effect table; RTextBar is indexed by effect slot, so it needs at least as
    /// many rows as data.EffectAy has entries.
    /// </summary>
    [System.Serializable]
    public struct ValueText { public Text Lv, Par, Attr; }

    #region Inspector

    public Text		LFormationName;
    public Text		LFormationLv;
    public Text		LFormationRankName;
    public Text		LFormationInfor;
    public Text		LFormationExpText;
    public Image	LFormationIcon;
    public Image	LFormationBlock;
    public Image	LFormationRank;
    public Image    LFormationExpBar;

    public Text     RFormationName;
    public Text     RSuccessRate;           
    public Text     RUpdateCost;
    public Text     RMaxLvText;             
    public Button   RUpdateBtn;

    public Text     SFormtionRankText;
    public Text     SFormtionLv;
    public Image[]  SColor;
    public GameObject SGroup;

    public Image    RFormationIcon;
    public Image    RFormationBlock;
    public GameObject RGroup;
    public ValueText[] RTextBar;
    #endregion
    
    [SerializeField] private InfiniteScrollSys mScrollSys;

    /// <summary>
    /// Both are bag indexes, not list positions; selectIdx is 65535 while no material is chosen.
    /// </summary>
    private ushort nowFormaIdx,selectIdx;
    /// <summary>
    /// Number of Rcv_4_52 calls since SelectFormation reset it to zero.
    /// </summary>
    private byte sokectNum;

    /// <summary>
    /// Makes mScrollSys.Init run only on the first show.
    /// </summary>
    private bool Init = true;

    public UI031_FormationExpress() {}

    protected override void OnShow(int[] pageAy) {
        UpdateFormationList();
        // The list has just been rebuilt without formations sitting in level-up slots, so a count
        // of zero leaves nothing to upgrade.
        if (Singleton<FormationSys>.Inst.GetFormationListCount() == 0) {
            // 已經沒有陣型可以放入強化
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(69980));
            return;
        }
        if (Init == true) {
            Init = false;
            mScrollSys.Init();
        }

        Singleton<FormationSys>.Inst.SetSort();
        Singleton<FormationSys>.Inst.DoSort(); 

        RSuccessRate.text = "0%";
        // After sorting, the first entry becomes the target, and restSelectIcon clears any
        // material left from before.
        nowFormaIdx = Singleton<FormationSys>.Inst.GetFormationList(0).BagIdx;
        restSelectIcon();
        mScrollSys.CommonExpand(Singleton<FormationSys>.Inst.GetFormationListCount());
        mScrollSys.MoveToSomeOneForOneUnit(0);
        mScrollSys.RefreshData();
        // The cost text changes only when the query reports success; on failure it keeps its old
        // value.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.FormationExpress, delegate (bool success, EUISell[] id) {
            if (success == false) {
                D.warn("獲取介消失敗");
                return;
            }
            RUpdateCost.text = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.FormationExpress).ToString();
        });
    }
   
    #region 滾動UI
    public void SetData(int count, ref FormationSingleUnit.SForUnit unit) {
        // Here count is the list position itself, one formation per cell, unlike the four-per-row
        // grid of page 29.
        FormationSys.FormationListUnit mform = Singleton<FormationSys>.Inst.GetFormationList(count);
        sItemType type = Singleton<GData>.Inst.GetItemType(mform.Item.ID);
        sFormationType data = Singleton<GData>.Inst.GetFormationData((byte) type.SetOfEquip);
        // Cell colours follow AttrAy[0] + 1, while the block icon follows the type's ColorLv.
        Color InfoColor = GColor.GetColorLv((byte)(mform.Item.AttrAy[0] + 1));

        unit.Lv.text = (mform.Item.GrowLv + 1).ToString();
        unit.Kind.text = GFunction.GetFormationAptStr((byte) mform.Item.AttrAy[0]);
        unit.Block.sprite = GFunction.GetColorLvIcon(type.ColorLv);
        unit.Image.sprite = GFunction.GetFormationIcon(data.IconNo);
        for (byte i = 0; i < unit.ColorGroup.Length; i++)
        {
            unit.ColorGroup[i].color = InfoColor;
        }
        // The badge marks both the formation in use and the chosen material; the 65535 test keeps
        // it off with no material, and the in-use text wins when both match.
        if (Singleton<FormationSys>.Inst.NowUseIdx == mform.BagIdx || (selectIdx == mform.BagIdx && selectIdx != 65535))
        {
            Text t = unit.Equip.transform.Find("WearingText").GetComponent<Text>();
            unit.Equip.SetActive(true);
            if (Singleton<FormationSys>.Inst.NowUseIdx == mform.BagIdx)
                t.text = GText.Get(69858);
            else
                t.text = GText.Get(69859);
        }
        else {
            unit.Equip.SetActive(false);

        }
        // Every other cell becomes a button that makes it the target. The target's cell is
        // disabled and writes the left panel, so the left panel only updates when that cell is
        // drawn.
        if (mform.BagIdx != nowFormaIdx) {
            unit.Select.interactable = true;
            unit.Select.onClick.RemoveAllListeners();
            // mform is local to this call, so each lambda captures its own BagIdx.
            unit.Select.onClick.AddListener(() => ClickBtn(mform.BagIdx));
        }
        else {
            unit.Select.interactable = false;
            LFormationName.text = GText.Get(data.NameStr);
            LFormationLv.text = "Lv." + (mform.Item.GrowLv + 1).ToString(); ;
            LFormationIcon.sprite = GFunction.GetFormationIcon(data.IconNo);
            LFormationBlock.sprite = GFunction.GetColorLvIcon(type.ColorLv);
            LFormationRankName.text = GFunction.GetFormationAptStr2((byte)mform.Item.AttrAy[0]);
            LFormationRank.color =    GColor.GetColorLv((byte)(mform.Item.AttrAy[0] + 1));
            if (mform.Item.GrowLv < 4)
            {
                // Same rule as page 29: below GrowLv 4 the exp is AttrAy[1] over
                // FORMATION_NEED_EXP[ColorLv-1, GrowLv]; at 4 it shows MAX.
                LFormationExpText.text = mform.Item.AttrAy[1] + "/" + GetFormationExpBase(mform.Item.GrowLv + 1, type.ColorLv);
                LFormationInfor.text = GText.Get(type.ExplainNo);
                float num = mform.Item.AttrAy[1];
                float num2  = GetFormationExpBase(mform.Item.GrowLv + 1, type.ColorLv);
                LFormationExpBar.fillAmount = num / num2;
            }
            else
            {
                LFormationExpText.text = "MAX";
                LFormationExpBar.fillAmount = 0;
            }

            Color LvColor = GColor.Game_Color_1;
            byte num3 = 0;
            // Each slot i writes RTextBar[i], and the row is cleared first so slots with ValueKind
            // 0 stay blank; num3 counts the non-empty slots.
            for (int i = 0; i < data.EffectAy.Length; i++)
            {
                string Kind = string.Empty;
                string Val = string.Empty;
                string AllStr = string.Empty;
                string Result = string.Empty;
                RGroup.SetActive(true);
                RTextBar[i].Attr.text = string.Empty;
                RTextBar[i].Lv.text = string.Empty;
                RTextBar[i].Par.text = string.Empty;
                if (data.EffectAy[i].ValueKind == 0)
                {
                    continue;
                }
                num3++;

                Kind = string.Empty;
                Kind = GetKindStr(data.EffectAy[i].TargetKind) + GFunction.ItemEffect(data.EffectAy[i].ValueKind);
                // Percent kinds divide by ten and floor: Base 50, Up 15, GrowLv 2 gives +8% now
                // and +9% next.
                if (data.EffectAy[i].ValueKind >= 29)
                {
                    Val = "+"+Mathf.FloorToInt(data.EffectAy[i].BaseValue / 10f + data.EffectAy[i].UpValue / 10f * mform.Item.GrowLv) + "%\n";
                    // Result starts empty on each pass, so it holds only this slot's next-level
                    // value.
                    Result = Result +  "+" + (Mathf.FloorToInt((data.EffectAy[i].BaseValue + data.EffectAy[i].UpValue * (mform.Item.GrowLv + 1))/10f))  + "%\n";
                }
                else
                {
                    Val = "+" + (data.EffectAy[i].BaseValue + data.EffectAy[i].UpValue * mform.Item.GrowLv) + "\n";
                    Result = Result + "+" + (data.EffectAy[i].BaseValue + data.EffectAy[i].UpValue * (mform.Item.GrowLv+1)) + "\n";
                }
                AllStr = Kind + Val;
                // Slots up to AttrAy[0] get Game_Color_21 and text 69867; the rest get
                // Game_Color_93 and text 69868.
                if (i <= mform.Item.AttrAy[0])
                {
                    LvColor = GColor.Game_Color_21;
                    RTextBar[i].Par.text = GText.Get(69867);
                }
                else
                {
                    LvColor = GColor.Game_Color_93;
                    RTextBar[i].Par.text = GText.Get(69868);
                }
              
                RTextBar[i].Attr.text = GText.ColorText(AllStr + Result, LvColor);
                // Level labels use consecutive texts from 69861, one per slot index.
                RTextBar[i].Lv.text = GText.ColorText(GText.Get((uint)(69861+i)),LvColor);
                RTextBar[i].Par.text = GText.ColorText(RTextBar[i].Par.text, LvColor);
            }
            // When the non-empty slot count minus one equals AttrAy[0], the max text shows and
            // RGroup is hidden; for example four effects with AttrAy[0] 3.
            if(num3 - 1 == mform.Item.AttrAy[0])
            {
                RMaxLvText.text = GText.Get(69869);
                RGroup.SetActive(false);
            }
            else
            {
                RMaxLvText.text = string.Empty;
                RGroup.SetActive(true);
            }
            
        }
    }
    private ushort GetFormationExpBase(int lv, int rank)
    {
        // Same one-based lookup as page 29; lv and rank must both be at least 1.
        return GConst.FORMATION_NEED_EXP[rank - 1, lv - 1];
    }

    public string GetKindStr(byte kind)
    {
        uint idx = 69800u + kind;
        return GText.Get(idx);
    }
      private void ClickBtn(ushort idx) {
        // Changing the target always clears the chosen material first.
        restSelectIcon();
        nowFormaIdx = idx;
        mScrollSys.RefreshData();
    }
    #endregion

    #region 升級套接陣型
    public void SelectFormation() {
        // The counter restarts before the requests so Rcv_4_52 can tell when all
        // Num_FormationLvUpslot replies have come back.
        sokectNum = 0;
        // The target and the formation in use are taken out of the list, so page 29, which reads
        // the same list, cannot offer them.
        Singleton<FormationSys>.Inst.UpdateSameFormation(Singleton<GPlayerData>.Inst.GetBagItem(nowFormaIdx).ID);
        Singleton<FormationSys>.Inst.RemovedListOne(nowFormaIdx,true);
        Singleton<FormationSys>.Inst.RemovedListOne(Singleton<FormationSys>.Inst.NowUseIdx,true);

        for (byte i = 0; i < GConst.Num_FormationLvUpslot; i++)
        {
            // Slot numbers go out one-based (i + 1), each followed by the byte 1, as its own
            // message 4, 52.
            TPacket.PushByte((byte)(i + 1));
            TPacket.PushByte((sbyte)1);
            GSocket.SendMsg(4, 52, true, null);
        }
    }

    public void Rcv_4_52(ushort Idx) {
        sokectNum++;
        // A reply of 255 means no formation in that slot; any other index is also removed from the
        // list.
        if (Idx != 255) {
            Singleton<FormationSys>.Inst.RemovedListOne(Idx,true);
        }
        // Acts only on the last expected reply: with an empty list it shows a message, otherwise
        // it opens page 29 with 0 and 2.
        if (sokectNum == GConst.Num_FormationLvUpslot) {

            if (Singleton<FormationSys>.Inst.GetFormationListCount() == 0) {
                RefeashFormationList();
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(69878));
                return;
            }
            else {
                MonoSingleton<UGUIManager>.Inst.OpenUI(29, 0, 2);
            }

        }
    }
    #endregion

    #region 029返回時觸發
    public void UI029Back(int idx) {
        UpdateFormationList();
        // selectIdx takes the bag index handed back from page 29, and the right panel is filled
        // from that bag item.
        this.selectIdx = (ushort)(idx);
        sSaveItem bagItem = Singleton<GPlayerData>.Inst.GetBagItem((ushort)idx);
        sItemType type = Singleton<GData>.Inst.GetItemType(bagItem.ID);
        sFormationType data = Singleton<GData>.Inst.GetFormationData((byte)type.SetOfEquip);

        RFormationIcon.rectTransform.sizeDelta =new Vector2(64, 64);
        RFormationIcon.sprite = GFunction.GetFormationIcon(data.IconNo);
        RFormationName.text = GText.ColorText(GText.Get(data.NameStr), GColor.GetColorLv(GFunction.GetItemColor(bagItem.ID)));
        RFormationBlock.sprite = GFunction.GetColorLvIcon(type.ColorLv);
        SGroup.SetActive(true);

        Color InfoColor = GColor.GetColorLv((byte)bagItem.AttrAy[0]);
        SFormtionLv.text = (bagItem.GrowLv + 1).ToString();
        SFormtionRankText.text = GFunction.GetFormationAptStr((byte)bagItem.AttrAy[0]);
        sSaveItem nowFormation = Singleton<GPlayerData>.Inst.GetBagItem(nowFormaIdx);
        // UpdateRate is read with the material's AttrAy[0] as row and the target's as column;
        // material 0 with target 1 gives 50%. Both values must be 0 to 2.
        RSuccessRate.text = UpdateRate[bagItem.AttrAy[0], nowFormation.AttrAy[0]] + "%";
        for (int i = 0; i < SColor.Length; i++)
        {
            SColor[i].color = InfoColor;
        }

        RUpdateBtn.interactable = true;
        RUpdateBtn.gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
        // Re-expanding after the refresh lets the cells show the new material badge.
        RefeashFormationList();
        mScrollSys.CommonExpand(Singleton<FormationSys>.Inst.GetFormationListCount());
        mScrollSys.RefreshData();
    }
    #endregion
    private void restSelectIcon() {
        // Returns the right panel to its empty state; 65535 marks no material, and the upgrade
        // button stays disabled until UI029Back enables it.
        RSuccessRate.text = "0%";
        SGroup.SetActive(false);
        selectIdx = 65535;
        RFormationName.text = GText.Get(20271);
        RFormationIcon.rectTransform.sizeDelta = new Vector2(48,48);
        RFormationIcon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk036");
        RFormationBlock.sprite = GFunction.GetColorLvIcon(0);

        RUpdateBtn.interactable = false;
        RUpdateBtn.gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
       
    }

    /// <summary>
    /// Rows are the material's AttrAy[0] and columns the target's: an equal or higher material
    /// gives 100, and each rank below the target halves it, to 50 and then 25.
    /// </summary>
    private byte[,] UpdateRate = {
        {100, 50, 25},
        {100,100, 50},
        {100,100,100},
    };

    public void SendUpdateBtn() {
        // Two words, target then material, form the request body passed to Send_UIConsume as
        // TempBuf.
        TPacket.PushWord(nowFormaIdx);
        TPacket.PushWord(selectIdx);
        TPacket.SendBufToTemp();

        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.FormationExpress, TPacket.TempBuf, RcvSell_106);
    }

    /// <summary>
    /// On success it only logs; the page itself does not change here.
    /// </summary>
    private void RcvSell_106(bool success,EUISell id) {
        if (success) {
            D.log("成功");
        }
    }

    public void Rcv_4_53(byte result) {

        // The target is read by its current list position before the list is rebuilt below, so the
        // message names the upgraded formation.
        FormationSys.FormationListUnit reMaterial = 
            Singleton<FormationSys>.Inst.GetFormationList(Singleton<FormationSys>.Inst.GetFormationListPos(nowFormaIdx));
        sItemType toType = Singleton<GData>.Inst.GetItemType(reMaterial.Item.ID);
        sFormationType formationType = Singleton<GData>.Inst.GetFormationData((byte)toType.SetOfEquip);

        // Result 1 and result 2 each show a message naming the formation; any other value only
        // resets the page.
        switch (result) {
            case 1:
                // 升級成功
                D.log("成功");
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, string.Format(GText.Get(28065), 
                    GText.Get(formationType.NameStr), 
                    GText.ColorText(GFunction.GetFormationAptStr2((byte)reMaterial.Item.AttrAy[0]), GColor.GetColorLv((byte)reMaterial.Item.AttrAy[0]))));
                break;
            case 2:
                // 升級失敗
                D.log("失敗");
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, string.Format(GText.Get(28066),
                    GText.Get(formationType.NameStr)));
                break;
            default:
                break;
        }
        // Every result clears the material, then rebuilds, sorts and redraws the list.
        restSelectIcon();
        RefeashFormationList();
        mScrollSys.CommonExpand(Singleton<FormationSys>.Inst.GetFormationListCount());
        mScrollSys.RefreshData();
    }

    public void CloseUI() {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }

    public void RefeashFormationList() {
        UpdateFormationList();
        // Sorting follows every rebuild, so list positions, and with them the scroll cells, stay
        // in sorted order.
        Singleton<FormationSys>.Inst.SetSort();
        Singleton<FormationSys>.Inst.DoSort();
    }

    public void UpdateFormationList() {
        Singleton<FormationSys>.Inst.UpdateFormationList();
        // Formations placed in a level-up slot (WIdx not 255) are dropped from the rebuilt list by
        // bag index.
        for (byte i = 0; i < GConst.Num_FormationLvUpslot; i++) {
            if (Singleton<FormationSys>.Inst.mFormaLvUpAy[i].WIdx != 255) {
                Singleton<FormationSys>.Inst.RemovedListByBagIdx(Singleton<FormationSys>.Inst.mFormaLvUpAy[i].BagIdx);
            }
        }
    }
    public override string ResName {
        get {
            return "UI031";
        }
    }
}
