/*
 * Drives a two-slot training screen where a warrior is paired with a formation item to earn
 * formation experience over a timed session. On open, UpdateData and GetReciprocal walk the slots
 * one at a time: each slot's server timer is queried, its countdown is set, and its PracticeState
 * is chosen. UpdateUI then redraws the slot and ReBtnState rewires its buttons for that state.
 * Starting, speeding up and finishing training all go through packets and consume requests, whose
 * replies refresh the slots again. StartTime ticks the countdowns once a second, and PlayAttackAin
 * animates working warriors every two seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI028_FormationLvUp : BaseUGUI
{
    /// <summary>
    /// Per-slot widgets plus the training parameters for that slot. LeadVaule, SkillVaule and
    /// TimeKind come from SetInformation, and eBtnState from GetReciprocal.
    /// </summary>
    [Serializable]
    public struct FormationLvUpSlot
    {
        public Text WarName;
        public UI028_FormationLvUp.FormationIcon FormaIcon;
        public Text FormaName;
        public Text FormaExpBarText;
        public Image FormaExpBarSlider;
        public Button DoBtn;
        public Text Time;
        public Text UpRate;
        public Text SkillAddText;
        public Text LeadAddText;
        public GameObject Model;
        /// <summary>
        /// Chooses which handlers ReBtnState attaches to DoBtn and the icon and warrior buttons.
        /// </summary>
        public UI028_FormationLvUp.PracticeState eBtnState;
        public int LeadVaule;
        public int SkillVaule;
        /// <summary>
        /// Stored as 1 to 3 and used by Rcv_4_51 to index BASE_EXP at TimeKind - 1. A value of 0
        /// makes Rcv_4_51 return before it computes any experience.
        /// </summary>
        public byte TimeKind;
        /// <summary>
        /// Set by SetInformation: true when a warrior is assigned (WarIdx other than 255). When the
        /// timer has run out, GetReciprocal uses it to choose Finish over ready.
        /// </summary>
        public bool isFinish;
        public Button SelectWarrior;
        public GameObject BlackWarrior;
        public GameObject Effect;
    }

    [Serializable]
    public struct FormationIcon
    {
        public Image Icon;
        public Image IconBlock;
        public Text Kind;
        public Text Lv;
        public Image[] ColorObjAy;
        public Button IconBtn;
        public GameObject NoPlusBlock;
        public GameObject HideGroup;
    }

    /// <summary>
    /// Slot lifecycle. ready allows choosing a warrior and formation and starting, onWork offers
    /// the paid speed-up, and Finish offers collection.
    /// </summary>
    public enum PracticeState
    {
        ready,
        onWork,
        Finish
    }

    /// <summary>
    /// Shown while the player's VipLv is below 5; UpdateData toggles it on every refresh.
    /// </summary>
    public GameObject mVip5Block;
    /// <summary>
    /// The detail panel inside mSubUI that ShowSubUI fills for the chosen slot.
    /// </summary>
    public UI028_FormationLvUp.FormationLvUpSlot PracticePage;
    /// <summary>
    /// Base experience for TimeKind 1, 2 and 3, in that order. The values match ExpShow, so the
    /// cost panel shows the same base that Rcv_4_51 multiplies.
    /// </summary>
    private ushort[] BASE_EXP = new ushort[]
    {
        150,
        500,
        1600
    };
    public Image WarriorIcon;
    public Image WarriorBlock;
    public Text WarriorLv;
    public Image WarriorStar;
    /// <summary>
    /// The slot whose detail panel is open. BtnStartTrain sets it, and StartTrain reads it to build
    /// the training packet.
    /// </summary>
    private byte nowSolt;
    /// <summary>
    /// Integer part of the last bonus UpdateUI computed.
    /// </summary>
    public int BounsValue;
    public Text[] CostInfo;
    public UnityEngine.GameObject mSubUI;
    /// <summary>
    /// Server timer id per slot: slot 0 uses 5 and slot 1 uses 6. GetReciprocal indexes it by slot
    /// and uses the id both for the query and as the key into the reply dictionary.
    /// </summary>
    private byte[] TIMER_ID = new byte[]
    {
        5,
        6
    };
    /// <summary>
    /// Coin price for the three durations, filled by SetCostValue from the price query reply and
    /// checked by StartTrain at CoinCost[pos - 1].
    /// </summary>
    private uint[] CoinCost = new uint[3];
    public UI028_FormationLvUp.FormationLvUpSlot[] mFormaSlotAy = new UI028_FormationLvUp.FormationLvUpSlot[GConst.Num_FormationLvUpslot];
    public UnityEngine.UI.RawImage[] P01_T = new UnityEngine.UI.RawImage[3];
    public EffectData[] mIconEffect = new EffectData[GConst.Num_FormationLvUpslot];
    /// <summary>
    /// True until the first OnShow. Guards one-time mask and texture setup.
    /// </summary>
    private bool isInit = true;
    /// <summary>
    /// Gold price of the speed-up, stored by BtnStartQuick's query callback and re-checked in
    /// QuickBack when the player confirms.
    /// </summary>
    private uint GoldCost;
    /// <summary>
    /// TimeShow, ExpShow and CostKindShow are parallel to the three price ids queried in ShowSubUI.
    /// SetCostValue reads them by the same index, so entry 0 describes the 1-hour option.
    /// </summary>
    private int[] TimeShow = new int[]
    {
        1,
        4,
        8
    };
    private int[] ExpShow = new int[]
    {
        150,
        500,
        1600
    };
    private uint[] CostKindShow = new uint[]
    {
        980058u,
        980058u,
        980059u
    };
    /// <summary>
    /// UpdateIng and UpdateNum drive the slot-by-slot refresh. UpdateNum is the next slot to
    /// request, and UpdateIng tells GetReciprocal's callback to advance to it.
    /// </summary>
    private bool UpdateIng;
    private byte UpdateNum;
    private sRoleTimeCountInfo RoleTimer;
    private System.DateTime timeT;
    private System.TimeSpan leftTime;
    /// <summary>
    /// Per-slot countdown. Only the time-of-day part is used: GetReciprocal starts from
    /// default(DateTime) midnight and adds the seconds left, and StartTime subtracts one second per
    /// tick.
    /// </summary>
    private System.DateTime[] mRemiadTime;
    /// <summary>
    /// Whether each slot's countdown is running. OnShow replaces it together with mRemiadTime.
    /// </summary>
    private bool[] isTime = new bool[2];
    /// <summary>
    /// Remembered visibility of each slot's BlackWarrior mask, so callbacks that run after a
    /// texture load can restore it. It is allocated only on the first OnShow(int[]), and UpdateUI
    /// writes into it.
    /// </summary>
    private bool[] BlackMaskTemp;

    public override string ResName
    {
        get
        {
            return "UI028";
        }
    }

    /// <summary>
    /// Shows or hides the detail panel. When shown, fills it for slot index from that slot's
    /// formation item, warrior and stored bonus values, then requests the three training prices.
    /// </summary>
    public void ShowSubUI(bool isShow, byte index = 0)
    {
        this.mSubUI.SetActive(isShow);
        if (isShow)
        {
            FormationSys.FormationLvUPUnit formationLvUPUnit = Singleton<FormationSys>.Inst.GetFormaLvUnit(index);
            sItemType itemType = Singleton<GData>.Inst.GetItemType(formationLvUPUnit.Use.ID);
            sFormationType formationData = Singleton<GData>.Inst.GetFormationData((byte)itemType.SetOfEquip);
            this.PracticePage.FormaName.text = GText.Get(formationData.NameStr, new string[0]);
            this.PracticePage.FormaIcon.Lv.text = "Lv." + (formationLvUPUnit.Use.GrowLv + 1).ToString();
            this.PracticePage.FormaIcon.Icon.sprite = GFunction.GetFormationIcon(formationData.IconNo);
            this.PracticePage.FormaIcon.IconBlock.sprite = GFunction.GetColorLvIcon(itemType.ColorLv);
            // Text reads current/needed experience. AttrAy[1] is the item's current experience,
            // and the requirement is looked up for the next level (GrowLv + 1).
            this.PracticePage.FormaExpBarText.text = formationLvUPUnit.Use.AttrAy[1] + "/" + UI028_FormationLvUp.GetFormationExpBase(formationLvUPUnit.Use.GrowLv + 1, itemType.ColorLv);
            float num = (float)formationLvUPUnit.Use.AttrAy[1];
            float num2 = (float)UI028_FormationLvUp.GetFormationExpBase(formationLvUPUnit.Use.GrowLv + 1, itemType.ColorLv);
            this.PracticePage.FormaExpBarSlider.fillAmount = num / num2;
            sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(formationLvUPUnit.WIdx);
            sWarriorType warriorData = Singleton<GData>.Inst.GetWarriorData(warrior.ID);
            // The percentage shown is computed from the selected slot's warrior and values.
            this.PracticePage.UpRate.text = GText.Get(68733u, new string[0]) + Mathf.RoundToInt((this.Bonus_formula(warriorData, (float)this.mFormaSlotAy[(int)index].SkillVaule, (float)this.mFormaSlotAy[(int)index].LeadVaule) - 1f) * 100f).ToString() + "%";
            this.WarriorIcon.sprite = GFunction.GetWarriorIcon(warrior.ID);
            // Rarity is 0-based, while the colour helpers take a level that starts at 1; hence the
            // + 1.
            this.WarriorBlock.sprite = GFunction.GetColorLvIcon((byte)(warriorData.Rarity + 1));
            this.PracticePage.WarName.text = GText.Get(warriorData.Name, new string[0]);
            this.PracticePage.WarName.color = GColor.GetColorLv((byte)(warriorData.Rarity + 1));
            this.WarriorLv.text = "Lv." + warrior.Level.Lv;
            this.WarriorStar.sprite = GFunction.GetRankStarIcon(warrior.Rank);
            EUISell[] query_ids = new EUISell[]
            {
                EUISell.FormationTrain1Hr,
                EUISell.FormationTrain4Hr,
                EUISell.FormationTrain8Hr
            };
            // The reply lands in SetCostValue, which fills CoinCost and the cost labels in this
            // same order.
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(query_ids, new UIConsumeSys.UIQueryCallback(this.SetCostValue), false, new ushort[0]);
        }
    }

    /// <summary>
    /// Redraws one slot from FormationSys's unit and the stored bonus values. It sets defaults
    /// first, then overrides them for an assigned warrior and an equipped formation. It finishes by
    /// enabling DoBtn only when both are present and by recording the mask state.
    /// </summary>
    public void UpdateUI(byte index)
    {
        FormationSys.FormationLvUPUnit formaLvUnit = Singleton<FormationSys>.Inst.GetFormaLvUnit(index);
        this.mFormaSlotAy[(int)index].BlackWarrior.SetActive(false);
        this.mFormaSlotAy[(int)index].UpRate.text = "0%";
        this.mFormaSlotAy[(int)index].LeadAddText.text = string.Format(GText.Get(69913u, new string[0]), GText.Get(69916u, new string[0]));
        this.mFormaSlotAy[(int)index].SkillAddText.text = string.Format(GText.Get(69914u, new string[0]), GText.Get(69916u, new string[0]));
        this.mFormaSlotAy[(int)index].SkillAddText.color = GColor.Game_Color_1;
        this.mFormaSlotAy[(int)index].LeadAddText.color = GColor.Game_Color_1;
        // WIdx 255 marks a slot with no warrior. The name shows a placeholder, the mask is shown,
        // and both bonus hints are cleared.
        if (formaLvUnit.WIdx == 255)
        {
            this.mFormaSlotAy[(int)index].WarName.text = GText.Get(20272u, new string[0]);
            this.mFormaSlotAy[(int)index].WarName.color = GColor.Game_Color_1;
            this.mFormaSlotAy[(int)index].BlackWarrior.SetActive(true);
            this.mFormaSlotAy[(int)index].LeadAddText.text = string.Empty;
            this.mFormaSlotAy[(int)index].SkillAddText.text = string.Empty;
        }
        else
        {
            sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(formaLvUnit.WIdx);
            // A warrior whose ID is 0 is skipped, leaving the default texts in place, but the mask
            // is still hidden below.
            if (warrior.ID != 0)
            {
                sWarriorType warriorData = Singleton<GData>.Inst.GetWarriorData(warrior.ID);
                // The rate text uses the float bonus, so a bonus of 1.16 shows 16%. BounsValue
                // keeps the integer part.
                float bonus = this.Bonus_formula(warriorData, (float)this.mFormaSlotAy[(int)index].SkillVaule, (float)this.mFormaSlotAy[(int)index].LeadVaule);
                this.BounsValue = (int)bonus;
                this.mFormaSlotAy[(int)index].UpRate.text = Mathf.RoundToInt((bonus - 1f) * 100f) + "%";
                // Any nonzero SkillVaule marks the skill hint as active.
                if (this.mFormaSlotAy[(int)index].SkillVaule != 0)
                {
                    this.mFormaSlotAy[(int)index].SkillAddText.text = string.Format(GText.Get(69914u, new string[0]), GText.Get(69915u, new string[0]));
                    this.mFormaSlotAy[(int)index].SkillAddText.color = GColor.Game_Color_51;
                }
                // The lead hint becomes active only when lead adds more than 0.01 to the bonus,
                // which means LeadVaule is above roughly 400 of the 40000 divisor.
                if ((float)this.mFormaSlotAy[(int)index].LeadVaule / 40000f > 0.01f)
                {
                    this.mFormaSlotAy[(int)index].LeadAddText.text = string.Format(GText.Get(69913u, new string[0]), GText.Get(69915u, new string[0]));
                    this.mFormaSlotAy[(int)index].LeadAddText.color = GColor.Game_Color_51;
                }
                this.mFormaSlotAy[(int)index].WarName.text = GText.Get(warriorData.Name, new string[0]);
                this.mFormaSlotAy[(int)index].WarName.color = GColor.GetColorLv((byte)(warriorData.Rarity + 1));
                // A nonzero State means the warrior is in training: Rcv_Train sets it to 2 and
                // Rcv_4_51 resets it to 0.
                if (warrior.State != 0)
                {
                    this.ShowModel(index, this.mFormaSlotAy[(int)index].Model.transform, true);
                }
                else
                {
                    this.ShowModel(index, this.mFormaSlotAy[(int)index].Model.transform, false);
                }
            }
            this.mFormaSlotAy[(int)index].BlackWarrior.SetActive(false);
        }
        this.mFormaSlotAy[(int)index].FormaIcon.IconBtn.interactable = true;
        // Falls back to Game_Color_91 when no valid item is found. The chosen colour is applied to
        // the formation name and to every ColorObjAy image below.
        Color col = GColor.Game_Color_91;
        // Use.ID 65535 marks a slot with no formation item.
        if (formaLvUnit.Use.ID != 65535)
        {
            sItemType itemType = Singleton<GData>.Inst.GetItemType(formaLvUnit.Use.ID);
            if (itemType.ID != 0)
            {
                sFormationType formationData = Singleton<GData>.Inst.GetFormationData((byte)itemType.SetOfEquip);
                col = GColor.GetColorLv(itemType.ColorLv);
                this.mFormaSlotAy[(int)index].FormaName.text = GText.Get(formationData.NameStr, new string[0]);
                this.mFormaSlotAy[(int)index].FormaExpBarText.text = formaLvUnit.Use.AttrAy[1] + "/" + UI028_FormationLvUp.GetFormationExpBase(formaLvUnit.Use.GrowLv + 1, itemType.ColorLv);
                // The fill ratio is current over needed. For example, 75 of 150 experience fills
                // the bar half way.
                this.mFormaSlotAy[(int)index].FormaExpBarSlider.fillAmount = (float)formaLvUnit.Use.AttrAy[1] / (float)UI028_FormationLvUp.GetFormationExpBase(formaLvUnit.Use.GrowLv + 1, itemType.ColorLv);
                this.mFormaSlotAy[(int)index].FormaIcon.Kind.text = GFunction.GetFormationAptStr(itemType.ColorLv);
                this.mFormaSlotAy[(int)index].FormaIcon.Icon.sprite = GFunction.GetFormationIcon(formationData.IconNo);
                this.mFormaSlotAy[(int)index].FormaIcon.Lv.text = (formaLvUnit.Use.GrowLv + 1).ToString();
                this.mFormaSlotAy[(int)index].FormaIcon.Icon.rectTransform.sizeDelta = new Vector2(65f, 65f);
                this.mFormaSlotAy[(int)index].FormaIcon.IconBlock.sprite = GFunction.GetColorLvIcon(itemType.ColorLv);
                this.mFormaSlotAy[(int)index].Effect.SetActive(false);
            }
            this.mFormaSlotAy[(int)index].FormaIcon.HideGroup.SetActive(true);
        }
        else
        {
            this.mFormaSlotAy[(int)index].FormaIcon.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk036");
            this.mFormaSlotAy[(int)index].FormaIcon.Kind.text = string.Empty;
            this.mFormaSlotAy[(int)index].FormaExpBarSlider.fillAmount = 0f;
            this.mFormaSlotAy[(int)index].FormaExpBarText.text = "0/0";
            this.mFormaSlotAy[(int)index].FormaName.text = GText.Get(20271u, new string[0]);
            this.mFormaSlotAy[(int)index].FormaIcon.Icon.rectTransform.sizeDelta = new Vector2(40f, 42f);
            this.mFormaSlotAy[(int)index].FormaIcon.HideGroup.SetActive(false);
            this.mFormaSlotAy[(int)index].FormaIcon.IconBlock.sprite = GFunction.GetColorLvIcon(99);
            this.mFormaSlotAy[(int)index].Effect.SetActive(true);
            // Slot 1's effect stays hidden below VIP 5, matching the mVip5Block overlay that
            // UpdateData shows.
            if (index == 1 && Singleton<GPlayerData>.Inst.VipLv < 5)
            {
                this.mFormaSlotAy[(int)index].Effect.SetActive(false);
            }
        }
        this.mFormaSlotAy[(int)index].FormaName.color = col;
        for (int i = 0; i < this.mFormaSlotAy[(int)index].FormaIcon.ColorObjAy.Length; i++)
        {
            this.mFormaSlotAy[(int)index].FormaIcon.ColorObjAy[i].color = col;
        }
        this.mFormaSlotAy[(int)index].FormaIcon.NoPlusBlock.SetActive(false);
        // Training can start only when both a formation and a warrior are set. Otherwise the
        // button is greyed and disabled.
        if (formaLvUnit.Use.ID != 65535 && formaLvUnit.WIdx != 255)
        {
            this.mFormaSlotAy[(int)index].DoBtn.interactable = true;
            this.mFormaSlotAy[(int)index].DoBtn.gameObject.GetComponent<Image>().color = Color.white;
        }
        else
        {
            this.mFormaSlotAy[(int)index].DoBtn.interactable = false;
            this.mFormaSlotAy[(int)index].DoBtn.gameObject.GetComponent<Image>().color = Color.gray;
        }
        // Saved so the texture-load callbacks in BtnFinish and OnShow can restore this visibility
        // after reloading the mask image.
        this.BlackMaskTemp[(int)index] = this.mFormaSlotAy[(int)index].BlackWarrior.activeInHierarchy;
    }

    /// <summary>
    /// Stores one slot's training data into the slot currently in mNowChooseLvUnit, which
    /// SendSokect_4_52 sets before its request. It then always queries that slot's timer. When
    /// every argument is zero, nothing is stored and only the timer refresh runs.
    /// </summary>
    public void SetInformation(byte WarIdx, ushort FormIdx, byte SkillValue, int LeadValue, byte timeKind)
    {
        this.mSubUI.SetActive(false);
        // Hides the slot's 3D model before the refresh. UpdateUI shows it again for a warrior in
        // training.
        RenderTextureManager.HideModel(Singleton<FormationSys>.Inst.mNowChooseLvUnit);
        if (WarIdx != 0 || FormIdx != 0 || SkillValue != 0 || LeadValue != 0 || timeKind != 0)
        {
            Singleton<FormationSys>.Inst.SetFormaLvUnit(Singleton<FormationSys>.Inst.mNowChooseLvUnit, WarIdx);
            Singleton<FormationSys>.Inst.DoSetLvUp(FormIdx);
            this.mFormaSlotAy[(int)Singleton<FormationSys>.Inst.mNowChooseLvUnit].LeadVaule = LeadValue;
            this.mFormaSlotAy[(int)Singleton<FormationSys>.Inst.mNowChooseLvUnit].SkillVaule = (int)SkillValue;
            this.mFormaSlotAy[(int)Singleton<FormationSys>.Inst.mNowChooseLvUnit].TimeKind = timeKind;
            if (WarIdx == 255)
            {
                this.mFormaSlotAy[(int)Singleton<FormationSys>.Inst.mNowChooseLvUnit].isFinish = false;
            }
            else
            {
                this.mFormaSlotAy[(int)Singleton<FormationSys>.Inst.mNowChooseLvUnit].isFinish = true;
            }
        }
        this.GetReciprocal(Singleton<FormationSys>.Inst.mNowChooseLvUnit);
    }

    /// <summary>
    /// One step of the slot-by-slot refresh. While UpdateNum is below the slot count it requests
    /// that slot's data; GetReciprocal's callback then increments UpdateNum and calls back here.
    /// Once all slots are done it clears UpdateIng, which stops the chain.
    /// </summary>
    private void UpdateData()
    {
        if (Singleton<GPlayerData>.Inst.VipLv >= 5)
        {
            this.mVip5Block.SetActive(false);
        }
        else
        {
            this.mVip5Block.SetActive(true);
        }
        if (this.UpdateNum < GConst.Num_FormationLvUpslot)
        {
            this.SendSokect_4_52(this.UpdateNum);
        }
        else
        {
            this.UpdateIng = false;
        }
    }

    /// <summary>
    /// Rebuilds a slot's click handlers for its current PracticeState. Listeners are removed first
    /// so repeated refreshes never stack duplicate handlers. The icon and warrior buttons get
    /// handlers only in the ready state, so they do nothing during and after training.
    /// </summary>
    private void ReBtnState(byte pos)
    {
        Text componentInChildren = this.mFormaSlotAy[(int)pos].DoBtn.GetComponentInChildren<Text>();
        this.mFormaSlotAy[(int)pos].DoBtn.onClick.RemoveAllListeners();
        this.mFormaSlotAy[(int)pos].FormaIcon.IconBtn.onClick.RemoveAllListeners();
        this.mFormaSlotAy[(int)pos].SelectWarrior.onClick.RemoveAllListeners();
        switch (this.mFormaSlotAy[(int)pos].eBtnState)
        {
            case UI028_FormationLvUp.PracticeState.ready:
                this.mFormaSlotAy[(int)pos].DoBtn.onClick.AddListener(delegate
                {
                    this.BtnStartTrain(pos);
                });
                this.mFormaSlotAy[(int)pos].FormaIcon.IconBtn.onClick.AddListener(delegate
                {
                    this.SelectFormation(pos);
                });
                this.mFormaSlotAy[(int)pos].SelectWarrior.onClick.AddListener(delegate
                {
                    this.SelectWarrior(pos);
                });
                componentInChildren.text = GText.Get(20283u, new string[0]);
                break;
            case UI028_FormationLvUp.PracticeState.onWork:
                componentInChildren.text = GText.Get(20286u, new string[0]);
                this.mFormaSlotAy[(int)pos].DoBtn.onClick.AddListener(delegate
                {
                    this.BtnStartQuick(pos);
                });
                break;
            case UI028_FormationLvUp.PracticeState.Finish:
                this.mFormaSlotAy[(int)pos].DoBtn.onClick.AddListener(delegate
                {
                    this.BtnFinish(pos);
                });
                componentInChildren.text = GText.Get(20285u, new string[0]);
                break;
        }
    }

    /// <summary>
    /// Routes detail-panel buttons by their GameObject name. B02, B03 and B04 pick the 1-, 4- and
    /// 8-hour options, passed as 1-based positions.
    /// </summary>
    public void BtnHandle(Button btn)
    {
        string name = btn.name;
        switch (name)
        {
            case "ClosePractice":
                this.ShowSubUI(false, 0);
                break;
            case "B02":
                this.StartTrain(1);
                break;
            case "B03":
                this.StartTrain(2);
                break;
            case "B04":
                this.StartTrain(3);
                break;
        }
    }

    public void NewHandUI()
    {
    }

    /// <summary>
    /// pos is 1-based (1 to 3), matching both CoinCost[pos - 1] and the EUISell switch. The packet
    /// holds the warrior index, the 1-based slot number and the formation's bag index of the slot
    /// in nowSolt. That buffer goes with the consume request, whose reply is handled by Rcv_Train.
    /// </summary>
    private void StartTrain(byte pos)
    {
        if (this.CoinCost[(int)(pos - 1)] > Singleton<GPlayerData>.Inst.Money)
        {
            GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
        }
        else
        {
            TPacket.PushByte(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)this.nowSolt].WIdx);
            TPacket.PushByte((byte)(this.nowSolt + 1));
            TPacket.PushWord(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)this.nowSolt].BagIdx);
            TPacket.SendBufToTemp();
            EUISell eUISell;
            switch (pos)
            {
                case 1:
                    eUISell = EUISell.FormationTrain1Hr;
                    break;
                case 2:
                    eUISell = EUISell.FormationTrain4Hr;
                    break;
                case 3:
                    eUISell = EUISell.FormationTrain8Hr;
                    break;
                default:
                    eUISell = EUISell.FormationTrain1Hr;
                    break;
            }
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(eUISell, TPacket.TempBuf, new UIConsumeSys.UIConsumerCallback(this.Rcv_Train), 0);
        }
    }

    /// <summary>
    /// Assumes id arrives in the order ShowSubUI queried it, since i indexes CoinCost, CostInfo and
    /// the three display arrays alike. Each label stacks duration, base experience and price on
    /// separate lines.
    /// </summary>
    private void SetCostValue(bool isSucess, EUISell[] id)
    {
        for (int i = 0; i < id.Length; i++)
        {
            this.CoinCost[i] = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[i]);
            this.CostInfo[i].text = string.Format(GText.Get(980060u, new string[0]), this.TimeShow[i]) + "\n" + string.Format(GText.Get(980061u, new string[0]), this.ExpShow[i]) + "\n" + string.Format(GText.Get(this.CostKindShow[i], new string[0]), this.CoinCost[i]) + "\n";
        }
    }

    /// <summary>
    /// Entry point from a ready slot's DoBtn. mNowChooseLvUnit and nowSolt are both set to the slot
    /// so the later train reply and StartTrain address the same slot.
    /// </summary>
    private void BtnStartTrain(byte idx)
    {
        Singleton<FormationSys>.Inst.mNowChooseLvUnit = idx;
        this.ShowSubUI(true, idx);
        this.nowSolt = idx;
    }

    /// <summary>
    /// Speed-up for a slot in training: slot 0 uses the L price id and any other slot the R one.
    /// When the price query succeeds, the price is kept in GoldCost and a confirm box shows it with
    /// the player's gold. Confirming calls QuickBack with the slot index as its tag.
    /// </summary>
    private void BtnStartQuick(byte idx)
    {
        EUISell query_id;
        if (idx == 0)
        {
            query_id = EUISell.FormationQuickL;
        }
        else
        {
            query_id = EUISell.FormationQuickR;
        }
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(query_id, delegate(bool success, EUISell[] id)
        {
            if (success)
            {
                uint uIConsumerNextPrice = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(query_id);
                this.GoldCost = uIConsumerNextPrice;
                string str = string.Empty;
                str += string.Format(GText.Get(21459u, new string[0]), uIConsumerNextPrice);
                str = str + "\n" + string.Format(GText.Get(21460u, new string[0]), Singleton<GPlayerData>.Inst.GoldMoney);
                Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20286u, new string[0]), str, null, 0, new OnClickEvent3(this.QuickBack), idx, GText.Get(20287u, new string[0]), TextAnchor.MiddleCenter);
            }
        }, true, 0);
    }

    /// <summary>
    /// tagIndex is the slot index passed through the message box. Gold is re-checked against the
    /// price stored when the box opened. The request carries only the 1-based slot number, and its
    /// reply goes to Rcv_Train.
    /// </summary>
    private void QuickBack(GameObject Obj, int tagIndex)
    {
        EUISell query_id;
        if (tagIndex == 0)
        {
            query_id = EUISell.FormationQuickL;
        }
        else
        {
            query_id = EUISell.FormationQuickR;
        }
        if (this.GoldCost > Singleton<GPlayerData>.Inst.GoldMoney)
        {
            GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1);
        }
        else
        {
            Singleton<FormationSys>.Inst.mNowChooseLvUnit = (byte)tagIndex;
            TPacket.PushByte((byte)(tagIndex + 1));
            TPacket.SendBufToTemp();
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(query_id, TPacket.TempBuf, new UIConsumeSys.UIConsumerCallback(this.Rcv_Train), 0);
            D.log("突飛猛進" + this.mFormaSlotAy, new object[0]);
        }
    }

    /// <summary>
    /// Collects a finished slot. It records the slot in mNowChooseLvUnit, which Rcv_4_51 reads,
    /// sends message 4/51 with the 1-based slot, and hides the model. Both mask textures are
    /// reloaded, and their visibility is restored from BlackMaskTemp once each load completes.
    /// </summary>
    private void BtnFinish(byte idx)
    {
        Singleton<FormationSys>.Inst.mNowChooseLvUnit = idx;
        TPacket.PushByte((byte)(idx + 1));
        GSocket.SendMsg(4, 51, true, null);
        TextureManager.Load("T_Ch_006", this.mFormaSlotAy[0].BlackWarrior.GetComponent<RawImage>(), true, delegate
        {
            this.mFormaSlotAy[0].BlackWarrior.SetActive(this.BlackMaskTemp[0]);
        });
        TextureManager.Load("T_Ch_006", this.mFormaSlotAy[1].BlackWarrior.GetComponent<RawImage>(), true, delegate
        {
            this.mFormaSlotAy[1].BlackWarrior.SetActive(this.BlackMaskTemp[1]);
        });
        RenderTextureManager.HideModel(Singleton<FormationSys>.Inst.mNowChooseLvUnit);
        D.log("完成", new object[0]);
    }

    /// <summary>
    /// Opens the warrior picker with 5 and the slot index as page arguments. The countdown tick is
    /// cancelled because the page is left; UI029Back or OnShow restarts it, and without the cancel
    /// a second one-second tick would be added.
    /// </summary>
    public void SelectWarrior(byte idx)
    {
        Singleton<FormationSys>.Inst.mNowChooseLvUnit = idx;
        MonoSingleton<UGUIManager>.Inst.NextPage(UGUIState.MessageSelect, new int[]
        {
            5,
            (int)idx
        });
        base.CancelInvoke("StartTime");
    }

    /// <summary>
    /// Opens the formation picker after filtering the shared candidate list. Items already training
    /// in a non-ready slot are removed by bag index, and items at GrowLv 4 or higher are removed.
    /// If nothing is left, a hint is shown instead.
    /// </summary>
    public void SelectFormation(byte idx)
    {
        Singleton<FormationSys>.Inst.UpdateFormationList();
        Singleton<FormationSys>.Inst.mNowChooseLvUnit = idx;
        if (Singleton<FormationSys>.Inst.GetFormationListCount() != 0)
        {
            for (byte b = 0; b < (byte)this.mFormaSlotAy.Length; b += 1)
            {
                if (this.mFormaSlotAy[(int)b].eBtnState != UI028_FormationLvUp.PracticeState.ready)
                {
                    Singleton<FormationSys>.Inst.RemovedListByBagIdx(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)b].BagIdx);
                }
            }
            List<FormationSys.FormationListUnit> formationListAry = Singleton<FormationSys>.Inst.GetFormationListAry();
            for (int i = 0; i < formationListAry.Count; i++)
            {
                FormationSys.FormationListUnit formationListUnit = formationListAry[i];
                if (formationListUnit.Item.GrowLv >= 4)
                {
                    // Removing by index shifts later entries down, so i is stepped back to
                    // re-check the entry that moved into position i.
                    Singleton<FormationSys>.Inst.RemovedList(i);
                    i--;
                }
            }
            if (Singleton<FormationSys>.Inst.GetFormationListCount() == 0)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(68729u, new string[0]));
            }
            else
            {
                base.CancelInvoke("StartTime");
                int[] pageAry = new int[]
                {
                    0,
                    1
                };
                MonoSingleton<UGUIManager>.Inst.OpenUI(29, pageAry);
            }
            // Hides the slot's highlight effect whenever candidates existed, whether or not the
            // picker opened.
            this.mFormaSlotAy[(int)idx].Effect.SetActive(false);
        }
        else
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(68729u, new string[0]));
        }
    }

    /// <summary>
    /// Shared reply for the train and speed-up consume requests. On failure, the chosen slot is
    /// redrawn and a hint is shown. On a successful train, the warrior is marked as training (State
    /// 2), models are cleared, and the full refresh restarts from slot 0. A successful speed-up
    /// takes neither branch, so nothing is refreshed here.
    /// </summary>
    private void Rcv_Train(bool success, EUISell id)
    {
        this.mSubUI.SetActive(false);
        if (!success)
        {
            this.UpdateUI(Singleton<FormationSys>.Inst.mNowChooseLvUnit);
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(68730u, new string[0]));
        }
        else if (id == EUISell.FormationTrain1Hr || id == EUISell.FormationTrain4Hr || id == EUISell.FormationTrain8Hr)
        {
            sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)Singleton<FormationSys>.Inst.mNowChooseLvUnit].WIdx);
            warrior.State = 2;
            Singleton<GPlayerData>.Inst.SetWarrior(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)Singleton<FormationSys>.Inst.mNowChooseLvUnit].WIdx, warrior, true);
            Singleton<FormationSys>.Inst.UpdateFormationList();
            RenderTextureManager.ClearAll();
            this.UpdateNum = 0;
            this.UpdateIng = true;
            this.UpdateData();
        }
    }

    /// <summary>
    /// Requests one slot's data: the 1-based slot number followed by a fixed 1. Setting
    /// mNowChooseLvUnit first tells SetInformation which slot the data is for.
    /// </summary>
    private void SendSokect_4_52(byte pos)
    {
        Singleton<FormationSys>.Inst.mNowChooseLvUnit = pos;
        TPacket.PushByte((byte)(pos + 1));
        TPacket.PushByte(1);
        GSocket.SendMsg(4, 52, true, null);
    }

    /// <summary>
    /// Handles the collection result for the slot in mNowChooseLvUnit. The warrior's State goes
    /// back to 0, and value chooses a final multiplier: 0 gives 1, 1 gives 1.2, 2 gives 1.5, 3
    /// gives 2, and any other value stays at 1. The shown experience is base times bonus times
    /// multiplier, truncated to int. For example, TimeKind 1 (150), a bonus of 1.5 and value 3 give
    /// 450.
    /// </summary>
    public void Rcv_4_51(byte value)
    {
        byte mNowChooseLvUnit = Singleton<FormationSys>.Inst.mNowChooseLvUnit;
        sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)mNowChooseLvUnit].WIdx);
        warrior.State = 0;
        Singleton<GPlayerData>.Inst.SetWarrior(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)mNowChooseLvUnit].WIdx, warrior, true);
        sWarriorType warriorData = Singleton<GData>.Inst.GetWarriorData(warrior.ID);
        float num = 1f;
        switch (value)
        {
            case 0:
                num = 1f;
                break;
            case 1:
                num = 1.2f;
                break;
            case 2:
                num = 1.5f;
                break;
            case 3:
                num = 2f;
                break;
        }
        // With TimeKind 0 there is no duration to index BASE_EXP with, so the hint is skipped. The
        // warrior's State has already been reset above.
        if (this.mFormaSlotAy[(int)mNowChooseLvUnit].TimeKind == 0)
        {
            return;
        }
        D.log("基礎經驗:" + this.BASE_EXP[(int)(this.mFormaSlotAy[(int)mNowChooseLvUnit].TimeKind - 1)], new object[0]);
        D.log("中間加成:" + this.Bonus_formula(warriorData, (float)this.mFormaSlotAy[(int)mNowChooseLvUnit].SkillVaule, (float)this.mFormaSlotAy[(int)mNowChooseLvUnit].LeadVaule), new object[0]);
        D.log("最後加成:" + num, new object[0]);
        sItemType itemType = Singleton<GData>.Inst.GetItemType(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)mNowChooseLvUnit].Use.ID);
        sFormationType formationData = Singleton<GData>.Inst.GetFormationData((byte)itemType.SetOfEquip);
        // Reports the formation's next level (GrowLv + 1) to the achievement check.
        Singleton<ArchSys>.Inst.ConditionCheck(ArchSys.EArchType.FListCheck, (uint)(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)mNowChooseLvUnit].Use.GrowLv + 1));
        int num2 = (int)((float)this.BASE_EXP[(int)(this.mFormaSlotAy[(int)mNowChooseLvUnit].TimeKind - 1)] * this.Bonus_formula(warriorData, (float)this.mFormaSlotAy[(int)mNowChooseLvUnit].SkillVaule, (float)this.mFormaSlotAy[(int)mNowChooseLvUnit].LeadVaule) * num);
        D.log("獲得經驗:" + num2, new object[0]);
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, string.Format(GText.Get(68732u, new string[0]), GText.Get(formationData.NameStr, new string[0]), num2));
    }

    /// <summary>
    /// Both arguments start at 1; the table is indexed by colour level, then by item level. For
    /// example, colour level 2 at level 1 reads FORMATION_NEED_EXP[1, 0].
    /// </summary>
    private static ushort GetFormationExpBase(int lv, int rank)
    {
        return GConst.FORMATION_NEED_EXP[rank - 1, lv - 1];
    }

    /// <summary>
    /// Multiplier = 1 + lead / 40000 + a per-Character bonus + skill. Character values not listed
    /// get 0. skill is added unscaled, so a SkillVaule of 1 alone adds 1.0. For example, Character
    /// 6 with lead 8000 and skill 0 gives 1 + 0.2 + 0.08 = 1.28, shown as 28%.
    /// </summary>
    private float Bonus_formula(sWarriorType war, float skill, float lead)
    {
        float num;
        switch (war.Character)
        {
            case 0:
            case 2:
                num = 0.02f;
                break;
            case 1:
            case 4:
                num = 0.06f;
                break;
            case 5:
            case 10:
                num = 0.04f;
                break;
            case 6:
            case 7:
                num = 0.08f;
                break;
            case 8:
            case 9:
                num = 0.1f;
                break;
            default:
                num = 0f;
                break;
        }
        return 1f + lead / 40000f + num + skill;
    }

    /// <summary>
    /// Queries slot idx's server timer and derives its state from the time left. It then always
    /// redraws the slot, rewires its buttons, and, during a full refresh, advances the chain to the
    /// next slot. mRemiadTime must already be allocated by OnShow.
    /// </summary>
    private void GetReciprocal(byte idx)
    {
        Singleton<RoleCountSys>.Inst.Send_RoleTimeCountInfo(this.TIMER_ID[(int)idx], delegate(bool success, Dictionary<byte, sRoleTimeCountInfo> infoAy)
        {
            if (infoAy.ContainsKey(this.TIMER_ID[(int)idx]))
            {
                // Resets to midnight of day one, so after adding the seconds left the time of day
                // equals the remaining duration. For example, 5400 seconds show as 01:30:00.
                this.mRemiadTime[(int)idx] = default(System.DateTime);
                this.RoleTimer = infoAy[this.TIMER_ID[(int)idx]];
                System.DateTime serverDateTime = Singleton<GData>.Inst.ServerDateTime;
                this.timeT = GFunction.DelphiTimeToDateTime(this.RoleTimer.Now);
                this.leftTime = this.timeT.Subtract(serverDateTime);
                D.log(string.Concat(new object[]
                {
                    "現在時間: ",
                    serverDateTime.Hour,
                    ":",
                    serverDateTime.Minute,
                    ":",
                    serverDateTime.Second
                }), new object[0]);
                D.log(string.Concat(new object[]
                {
                    "結束時間: ",
                    this.timeT.Hour,
                    ":",
                    this.timeT.Minute,
                    ":",
                    this.timeT.Second
                }), new object[0]);
                D.log(string.Concat(new object[]
                {
                    "相減時間: ",
                    this.leftTime.Hours,
                    ":",
                    this.leftTime.Minutes,
                    ":",
                    this.leftTime.Seconds
                }), new object[0]);
                // A zero end time, or less than 2 seconds left, counts as done. The slot becomes
                // Finish when a warrior was assigned, and ready otherwise.
                if (this.RoleTimer.Now == 0.0 || this.leftTime.TotalSeconds < 2.0)
                {
                    this.mFormaSlotAy[(int)idx].Time.text = string.Format(GText.Get(68731u, new string[0]), "00:00:00");
                    this.isTime[(int)idx] = false;
                    if (this.mFormaSlotAy[(int)idx].isFinish)
                    {
                        this.mFormaSlotAy[(int)idx].eBtnState = UI028_FormationLvUp.PracticeState.Finish;
                    }
                    else
                    {
                        this.mFormaSlotAy[(int)idx].eBtnState = UI028_FormationLvUp.PracticeState.ready;
                    }
                }
                else
                {
                    this.mFormaSlotAy[(int)idx].eBtnState = UI028_FormationLvUp.PracticeState.onWork;
                    this.mRemiadTime[(int)idx] = this.mRemiadTime[(int)idx].AddSeconds(this.leftTime.TotalSeconds);
                    this.isTime[(int)idx] = true;
                }
            }
            // Runs even when the reply lacks this slot's timer, in which case the previous state
            // is kept.
            this.UpdateUI(idx);
            this.ReBtnState(idx);
            if (this.UpdateIng)
            {
                this.UpdateNum += 1;
                this.UpdateData();
            }
        });
    }

    /// <summary>
    /// Runs once a second through InvokeRepeating on both slots. When a countdown reaches 00:00:00,
    /// it hides that slot's model, re-queries its timer so the state flips, and stops that
    /// countdown. The loop then ends for this tick.
    /// </summary>
    private void StartTime()
    {
        for (byte b = 0; b < 2; b += 1)
        {
            if (this.isTime[(int)b])
            {
                this.mRemiadTime[(int)b] = this.mRemiadTime[(int)b].AddSeconds(-1.0);
                this.mFormaSlotAy[(int)b].Time.text = string.Format(GText.Get(68731u, new string[0]), this.mRemiadTime[(int)b].ToString("HH:mm:ss"));
                if (this.mRemiadTime[(int)b].Hour == 0 && this.mRemiadTime[(int)b].Minute == 0 && this.mRemiadTime[(int)b].Second == 0)
                {
                    RenderTextureManager.HideModel(b);
                    this.GetReciprocal(b);
                    this.isTime[(int)b] = false;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// If FormationSys's mOpenUIflag is clear, this open resets the shared slot data and
    /// countdowns, starts the slot-by-slot refresh, and starts both repeating timers. If the flag
    /// is set, this is a return from a sub-page, so only the chosen slot is redrawn and the
    /// countdown restarted.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            if (this.isInit)
            {
                this.isInit = false;
                this.mFormaSlotAy[0].BlackWarrior.SetActive(false);
                this.mFormaSlotAy[1].BlackWarrior.SetActive(false);
            }
            TextureManager.Load("T_Ch_006", this.mFormaSlotAy[0].BlackWarrior.GetComponent<RawImage>(), true, null);
            TextureManager.Load("T_Ch_006", this.mFormaSlotAy[1].BlackWarrior.GetComponent<RawImage>(), true, null);
            TextureManager.Load("T_010", this.P01_T[0], true, null);
            TextureManager.Load("T_011", this.P01_T[1], true, null);
            TextureManager.Load("T_012", this.P01_T[2], true, null);
            // The effect handles are kept so CloseUI can return them to EffectSys.
            this.mIconEffect[0] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 10, true, this.mFormaSlotAy[0].Effect.transform);
            this.mIconEffect[1] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 10, true, this.mFormaSlotAy[1].Effect.transform);
            this.mSubUI.SetActive(false);
            if (!Singleton<FormationSys>.Inst.mOpenUIflag)
            {
                Singleton<FormationSys>.Inst.ClearFormaLvUpAy();
                this.mRemiadTime = new System.DateTime[2];
                this.isTime = new bool[2];
                this.UpdateNum = 0;
                this.UpdateIng = true;
                this.UpdateData();
                base.InvokeRepeating("StartTime", 0f, 1f);
                base.InvokeRepeating("PlayAttackAin", 0f, 2f);
                Singleton<FormationSys>.Inst.mOpenUIflag = true;
            }
            else
            {
                this.UpdateUI(Singleton<FormationSys>.Inst.mNowChooseLvUnit);
                base.InvokeRepeating("StartTime", 0f, 1f);
            }
        }
    }

    /// <summary>
    /// Same first-open and return split as OnShow(bool), keyed on mOpenUIflag. On the very first
    /// init it also allocates BlackMaskTemp and records the current mask visibility. The mask
    /// textures are then reloaded with callbacks that restore that visibility after each load.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        Singleton<FormationSys>.Inst.UpdateFormationList();
        this.mSubUI.SetActive(false);
        if (!Singleton<FormationSys>.Inst.mOpenUIflag)
        {
            if (this.isInit)
            {
                this.BlackMaskTemp = new bool[this.mFormaSlotAy.Length];
                this.BlackMaskTemp[0] = this.mFormaSlotAy[0].BlackWarrior.activeInHierarchy;
                this.BlackMaskTemp[1] = this.mFormaSlotAy[1].BlackWarrior.activeInHierarchy;
                this.isInit = false;
                TextureManager.Load("T_Ch_006", this.mFormaSlotAy[0].BlackWarrior.GetComponent<RawImage>(), true, delegate
                {
                    this.mFormaSlotAy[0].BlackWarrior.SetActive(this.BlackMaskTemp[0]);
                });
                TextureManager.Load("T_Ch_006", this.mFormaSlotAy[1].BlackWarrior.GetComponent<RawImage>(), true, delegate
                {
                    this.mFormaSlotAy[1].BlackWarrior.SetActive(this.BlackMaskTemp[1]);
                });
                TextureManager.Load("T_010", this.P01_T[0], true, null);
                TextureManager.Load("T_011", this.P01_T[1], true, null);
                TextureManager.Load("T_012", this.P01_T[2], true, null);
            }
            this.mIconEffect[0] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 55, true, this.mFormaSlotAy[0].Effect.transform);
            this.mIconEffect[1] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 55, true, this.mFormaSlotAy[1].Effect.transform);
            // Clearing the shared slot array and reallocating the countdown arrays must come
            // before UpdateData, because GetReciprocal writes into mRemiadTime.
            Singleton<FormationSys>.Inst.ClearFormaLvUpAy();
            this.mRemiadTime = new System.DateTime[2];
            this.isTime = new bool[2];
            this.UpdateNum = 0;
            this.UpdateIng = true;
            this.UpdateData();
            base.InvokeRepeating("StartTime", 0f, 1f);
            base.InvokeRepeating("PlayAttackAin", 0f, 2f);
            Singleton<FormationSys>.Inst.mOpenUIflag = true;
        }
        else
        {
            this.UpdateUI(Singleton<FormationSys>.Inst.mNowChooseLvUnit);
            base.InvokeRepeating("StartTime", 0f, 1f);
        }
    }

    /// <summary>
    /// Return point from the formation picker: redraws the chosen slot and restarts the countdown
    /// that SelectFormation cancelled.
    /// </summary>
    public void UI029Back()
    {
        this.UpdateUI(Singleton<FormationSys>.Inst.mNowChooseLvUnit);
        base.InvokeRepeating("StartTime", 0f, 1f);
    }

    /// <summary>
    /// Clearing mOpenUIflag makes the next OnShow do a full reset. Both repeating timers are
    /// stopped before the models and slot data are cleared.
    /// </summary>
    public void CloseUI()
    {
        Singleton<FormationSys>.Inst.mOpenUIflag = false;
        base.CancelInvoke("StartTime");
        base.CancelInvoke("PlayAttackAin");
        RenderTextureManager.ClearAll();
        Singleton<FormationSys>.Inst.ClearFormaLvUpAy();
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        MonoSingleton<EffectSys>.Inst.Return(this.mIconEffect[0]);
        MonoSingleton<EffectSys>.Inst.Return(this.mIconEffect[1]);
    }

    /// <summary>
    /// Renders the slot's warrior model. The appearance comes from the EvoModule entry for the
    /// warrior's evolution level, indexed from level 1, or from a default appearance by gender when
    /// that entry is 0. PlayIdle runs once the model has finished loading.
    /// </summary>
    private void ShowModel(byte pos, Transform trans, bool onWork)
    {
        sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(Singleton<FormationSys>.Inst.mFormaLvUpAy[(int)pos].WIdx);
        sWarriorType warriorData = Singleton<GData>.Inst.GetWarriorData(warrior.ID);
        ushort num = warriorData.EvoModule[(int)(warrior.EvoLevel.Lv - 1)];
        Appearance content;
        if (num != 0)
        {
            content = new Appearance((uint)num, warriorData, (int)(warrior.EvoLevel.Lv - 1));
        }
        else
        {
            content = new Appearance(0u, (EGender)warriorData.Sex, ECareer.ALLNEW_AXE);
        }
        CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(pos, trans, content, new Action<int, GameObject>(this.PlayIdle), true));
    }

    /// <summary>
    /// Every two seconds, each slot that has a warrior (WIdx other than 255) and is in training
    /// plays one of three attack animations at random. Next(0, 3) returns 0, 1 or 2.
    /// </summary>
    private void PlayAttackAin()
    {
        System.Random random = new System.Random();
        EPlayAniType[] array = new EPlayAniType[]
        {
            EPlayAniType.Attack1,
            EPlayAniType.Attack2,
            EPlayAniType.Attack3
        };
        for (int i = 0; i < this.mFormaSlotAy.Length; i++)
        {
            if (Singleton<FormationSys>.Inst.mFormaLvUpAy[i].WIdx != 255)
            {
                if (this.mFormaSlotAy[i].eBtnState == UI028_FormationLvUp.PracticeState.onWork)
                {
                    int num = random.Next(0, 3);
                    RenderTextureManager.PlayAni(i, array[num]);
                }
            }
        }
    }

    private void PlayIdle(int pos, GameObject obj = null)
    {
        RenderTextureManager.PlayAni(pos, EPlayAniType.Idle);
    }
}
