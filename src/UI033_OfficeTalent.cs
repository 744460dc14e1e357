/*
 * Drives the job-talent page. Five tabs each hold a grid of talents for the main character's job,
 * shown four per row in an infinite scroll, and a left panel describes the selected talent: its
 * level, per-level effect values, prerequisites and upgrade cost. Opening the page queries the
 * reset price, loads tab 0 into TempArray and then goes through the same tab handler as a click.
 * SetData fills grid rows from TempArray, and clicking a unit sets NowTanlent and LastSelcet
 * before reShowLeft redraws the panel. reShowLeft also sets the NotEnoughPoint and NotEnoughMoney
 * flags that the Learn button reads before it sends the learn packet, and Rcv_036 refreshes
 * everything when the reply arrives. Resetting is a paid consume request checked against the
 * queried price, and a separate bonus view sums the effect values of every learned talent of the
 * job into 26 attribute slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI033_OfficeTalent : BaseUGUI
{
    /// <summary>
    /// Price of resetting all talents in GoldMoney. SetClearGoldValue fills it from the query sent
    /// in OnShow, SendClearMsg compares against it, and it stays 0 until that reply arrives.
    /// </summary>
    public uint mNeedClearJobSkillGold = 0;

    // 升級按鈕。
    public Button UpdateBtn = null;

    // 技能分頁。
    public Button[] PgaeButton;
	/// <summary>
	/// Label per tab, parallel to PgaeButton. OnShow walks BtnName.Length while BtnHandle always
	/// walks five tabs, so both arrays need at least five entries.
	/// </summary>
	public Text[] BtnName = new Text[5];

    // 右邊技能序號。
    private byte UNIT_RIGHT_NUM = 4;
    private byte LINE_RANG_WIDTH = 88;

    // 天賦資訊。
    public Text SkillName = null;
    public Text SkillLv = null;
    public Text SkillInfor = null;
    public Image SkillImage = null;
    public Image SkillIBackGround = null;
    /// <summary>
    /// Effect rows of the left panel. reShowLeft fills them by the same index as the selected skill
    /// effect's Column array.
    /// </summary>
    public ValueText[] ValueObj;

    /// <summary>
    /// One effect row: attribute name, value at the current level, value at the next level, the row
    /// root, and the arrow that shows only while a next level exists.
    /// </summary>
    [Serializable]
    public struct ValueText 
    {
        public Text Attr;
        public Text ValueOld;
        public Text ValueNew;
        public GameObject Obj;
        public GameObject UpObj;
    }

    // 最下方字。        
    public Text JobPoint = null;
    public Text CoinText = null;
    public Text NeedJobPoint = null;
    public Text NeedCoin = null;
    public Text[] LimitText;

    // 12天賦加成。
    public GameObject TanlentBounsPage = null;
    /// <summary>
    /// Totals-view slots. The 26 entries line up with the 26 cases of ObjNumTransToKind; slots 0 to
    /// 14 are labelled as flat values and 15 to 25 as percentages.
    /// </summary>
    public ValueTextSmall[] mVeiwPageOb = new ValueTextSmall[26];

    /// <summary>
    /// One totals slot: the summed value and its attribute label.
    /// </summary>
    [Serializable]
    public struct ValueTextSmall
    {
        public Text Value;
        public Text Attr;
    }

    // 物件。
    public GameObject LimitGroup = null;
    public GameObject UpdateGroup = null;
    /// <summary>
    /// Highlight of the chosen grid unit. ClickRightPanelBtn disables the previous one, so only one
    /// is lit at a time. It is set to null whenever the grid is rebuilt, and SetData then adopts
    /// the first filled unit's highlight.
    /// </summary>
    public Image LastSelcet = null;

    // 紀錄分頁。
    private byte mFivePage = 0;
    /// <summary>
    /// The totals view writes its attribute labels only on its first open.
    /// </summary>
    private bool firstOpenView = true;

    // 點下天賦。
    private sOfficeTanlent NowTanlent = new sOfficeTanlent();

    // 職稱技能升級需求星星數。
    private byte[] NEED_STAR_NUM = new byte[] { 2, 3, 4, 5, 6, 6, 7, 7, 8, 8 };

    // 職稱技能升級需求基礎金幣。
    private ushort NEED_COIN_BASE = 2000;

    // 右邊技能排序陣列。
    private byte nowPos = 0;
    /// <summary>
    /// Talents of the current tab for the player's job, rebuilt by GetArrayData. SetData and
    /// reShowLeft look talents up here by PagePos, the 1-based slot position in the grid.
    /// </summary>
    private List<sOfficeTanlent> TempArray = new List<sOfficeTanlent>();
    /// <summary>
    /// Set when the learn packet goes out and cleared by Rcv_036, so repeated Learn clicks send
    /// only one request until the reply comes back.
    /// </summary>
    private bool onSocket = false;
    /// <summary>
    /// Set by reShowLeft for the selected talent. Learn checks points first, then money, and sends
    /// nothing while either flag is set.
    /// </summary>
    private bool NotEnoughPoint = false;
    private bool NotEnoughMoney = false;
    /// <summary>
    /// Battle power captured before a learn or reset; it is compared with the value after the reply
    /// to show the change.
    /// </summary>
    private uint oldPower = 0, newPower = 0;

    public GameObject mPlane;
    public GameObject mEffectObj;
    [UnityEngine.SerializeField]
    private InfiniteScrollSys mScrollSys;

    /// <summary>
    /// Per-slot totals for the bonus view, recreated on each open.
    /// </summary>
    private ushort[] mTotalAy;

    protected override void OnShow(int[] pageAy)
    {
        SendGetSPMsg();
        // The reset price is filled in later, when the query reply reaches SetClearGoldValue.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.TalentRestLv, SetClearGoldValue);
        mScrollSys.Init();
        LastSelcet = null;
        // Tab 0 is loaded before the first ReScroll so the grid has data. BtnHandle then reloads
        // it through the tab path, which also applies the level gate and the tab colours.
        GetArrayData(0);
        ReScroll();
        BtnHandle(PgaeButton[0].gameObject);
        TanlentBounsPage.SetActive(false);

		sOfficeTanlent temp = new sOfficeTanlent();
		for(int i = 0; i < BtnName.Length; i++)
		{
			for(int j = 0; j < Singleton<GData>.Inst.OfficeTanlent.Count; j++)
			{
				// Talent IDs are looked up as 1 to Count, so this scan expects IDs numbered
				// contiguously from 1. Unlike GetArrayData, it does not filter by the player's
				// job.
				temp = Singleton<GData>.Inst.GetTanlentData((ushort)(j + 1));
				if(i == temp.OfficeType && temp.PageName != 0)
				{
					PgaeButton[i].gameObject.SetActive(true);
					BtnName[i].text = GText.Get(temp.PageName);
					break;
				}
			}
			if(temp.PageName == 0)
			{
				BtnName[i].text = "--";
				PgaeButton[i].gameObject.SetActive(false);
			}
		}
    }

    // 委託項目 回呼函數。
    public void SetClearGoldValue(bool isSucess, EUISell[] id)
    {
        // Only the TalentRestLv entry matters here; its next price becomes the reset cost.
        for (int i = 0; i < id.Length; ++i)
        {
            EUISell temp = id[i];
            if (temp == EUISell.TalentRestLv)
            {
                mNeedClearJobSkillGold = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.TalentRestLv);
            }
        }
    }

    // 送出SP資訊。
    private void SendGetSPMsg()
    {
        // Request with codes 4 and 60 and no pushed body, sent on every open.
        GSocket.SendMsg(4, 60);
    }

    // UI按鈕功能。
    public void BtnHandle(GameObject obj)
    {
        // Dispatches on the clicked object's name, so the button objects must be named exactly as
        // in these cases.
        switch (obj.name)
        {
            case "B01":
            case "B02":
            case "B03":
            case "B04":
            case "B05":

                // The third character of the name is the tab digit. For example, "B03" gives 3,
                // which becomes tab index 2 and also indexes the per-tab level requirement.
                if (Singleton<GPlayerData>.Inst.Lv < GConst.TALENT_NEED_PAGE_LIMIT[byte.Parse(obj.name.Substring(2, 1)) - 1])
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.FloatLower, string.Format(GText.Get(20376), GConst.TALENT_NEED_PAGE_LIMIT[byte.Parse(obj.name.Substring(2, 1)) - 1]));
                    return;
                }

                mFivePage = (byte)(byte.Parse(obj.name.Substring(2, 1)) - 1);

                // All five tabs are reset to clickable and grey; then the chosen one is made
                // non-clickable and white, which marks it as current.
                for (byte i = 0; i < 5; ++i)
                {
                    PgaeButton[i].interactable = true;
                    PgaeButton[i].gameObject.GetComponent<Image>().color = GColor.Game_Color_91;
                }

                PgaeButton[mFivePage].interactable = false;
                PgaeButton[mFivePage].gameObject.GetComponent<Image>().color = Color.white;

                // The tab is reloaded, the highlight cleared and the grid rebuilt before
                // TempArray[0] is taken as the selection, so the tab must contain at least one
                // talent.
                GetArrayData(mFivePage);
                LastSelcet = null;
                ReScroll();
                NowTanlent = TempArray[0];
                OnShowUI();

                reShowLeft();

                break;

            case "Learn":

                if (NotEnoughPoint)
                {
                    Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(100127), GText.Get(100126),
                    null, 0, null, 0, GText.Get(20002),
                    delegate (GameObject Obj, int Num)
                    {
                        MonoSingleton<UGUIManager>.Inst.NextPage((int)EUI.UI042_ShopSubPage);
                    }
                    , 0, GText.Get(20001), TextAnchor.MiddleCenter);
                }
                else if (NotEnoughMoney)
                {
                    GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
                }
                else
                {
                    if (!onSocket)
                    {
                        oldPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
                        onSocket = true;
                        // The packet body is the selected talent's ID as a word, pushed before
                        // SendMsg sends it with codes 4 and 36.
                        TPacket.PushWord(NowTanlent.ID);
                        GSocket.SendMsg(4, 36);
                    }
                }
                break;
            case "Rest":

                // Reset is refused when no level has been bought on any tab. Otherwise the
                // confirmation shows the points spent and the current GoldMoney, and confirming
                // calls SendClearMsg.
                if (GetTotalUseSkillPoint() == 0)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.FloatLower, GText.Get(100611));
                }
                else
                {
                    oldPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
                    Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20716), string.Format(GText.Get(20725), GetTotalUseSkillPoint(), Singleton<GPlayerData>.Inst.GoldMoney), null, 0, SendClearMsg, 0, GText.Get(20001), TextAnchor.MiddleCenter);
                }
                break;

            case "Veiw":

                BounsVeiw(true);

                break;

            case "CloseVeiw":

                BounsVeiw(false);

                break;
        }
    }

    public void SendClearMsg(GameObject Obj, int Num)
    {       // 委託確認 回呼函數（按下「確定」）。     
        // The reset is paid in GoldMoney at the price from SetClearGoldValue. When the player is
        // short, the box offers the shop through OpenPurchaseEvent instead.
        if (mNeedClearJobSkillGold <= Singleton<GPlayerData>.Inst.GoldMoney)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.TalentRestLv, ClearJobSkillResult);
        }
        else
        {
            // 「金幣不足」。        
            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28098), GText.Get(28002), null, 0, null, 0, string.Empty, OpenPurchaseEvent, 0, GText.Get(20004), TextAnchor.MiddleCenter);
        }
    }

    // 重置技能 回呼函數。
    public void ClearJobSkillResult(bool success, EUISell id)
    {
        if (success)
        {
            // Levels are cleared locally, then counters, the left panel and the grid are redrawn
            // from that cleared data.
            Singleton<GPlayerData>.Inst.ClearAllJobSkillData();
            OnShowUI();
            // Passing false keeps the grid's scroll position while its contents refresh to zero
            // levels.
            ReScroll(false);
            Singleton<GPlayerData>.Inst.CountManTemp(0);

            newPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
            Singleton<ShowSys>.Inst.AddPowerStep(oldPower, newPower);
            Singleton<ShowSys>.Inst.Show();
        }
        else
        {
            // On failure the box shows the GoldMoney shortfall, and its button retries through
            // SendClearMsg.
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(28098), string.Format(GText.Get(28002), mNeedClearJobSkillGold - Singleton<GPlayerData>.Inst.GoldMoney), null, 0, SendClearMsg, 0, GText.Get(20004), TextAnchor.MiddleCenter);
        }
    }

    private void OpenGoldStore()
    {       // 開啟金幣商店網頁。
        Singleton<PurchaseSys>.Inst.OpenPurchase(PurchaseSys.eOpenKind.NextPage);
    }

    /// <summary>
    /// Redraws the bottom counters and re-selects NowTanlent with the current highlight, which also
    /// redraws the left panel.
    /// </summary>
    public void OnShowUI()
    {
        UpdatePage();
        ClickRightPanelBtn(NowTanlent, LastSelcet);
    }

    /// <summary>
    /// Handles the reply to the learn packet. It plays the level-up effect under mEffectObj and
    /// unblocks Learn. It then redraws counters, left panel and grid without moving the scroll, and
    /// shows the power change against oldPower.
    /// </summary>
    public void Rcv_036()
    {
        MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI_JobSkill_Up, 10, false, mEffectObj.transform);
        onSocket = false;
        UpdatePage();
        reShowLeft();
        ReScroll(false);
        newPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
        Singleton<ShowSys>.Inst.AddPowerStep(oldPower, newPower);     //戰力
        Singleton<ShowSys>.Inst.Show();
    }

    // 重排 右邊天賦。        
    private void ReScroll(bool rePos = true)
    {
        // Grid size comes from the PagePos of the last talent in TempArray, or 0 when the tab is
        // empty, laid out UNIT_RIGHT_NUM per row.
        if (TempArray.Count == 0)
        {
            mScrollSys.OneRowMuitItemExpand(UNIT_RIGHT_NUM, 0);
        }
        else
        {
            mScrollSys.OneRowMuitItemExpand(UNIT_RIGHT_NUM, TempArray[TempArray.Count - 1].PagePos);
        }

        // Passing false skips scrolling back to the first item; learning and resetting use this.
        if (rePos)
        {
            mScrollSys.MoveToSomeOneForMutil(UNIT_RIGHT_NUM, 1);
        }
        mScrollSys.RefreshData();
    }

    // 決定最下方文字。
    private void UpdatePage()
    {
        // Remaining points are total points minus what all tabs have spent. The subtraction is
        // done in int and a negative result shows as 0, so 20 points with 23 spent displays 0.
        int tmp = (int)Singleton<GPlayerData>.Inst.JobSkillPoint - this.GetTotalUseSkillPoint();

        if (tmp < 0)
        {
            JobPoint.text = "0";
        }
        else
        {
            JobPoint.text = tmp.ToString();
        }

        // Upgrade costs are checked against Money, while resets use GoldMoney.
        CoinText.text = Singleton<GPlayerData>.Inst.Money.ToString();
    }

    // 切換天賦 顯示。
    private void reShowLeft()
    {

        sSkillType data = new sSkillType();
        data = Singleton<GData>.Inst.GetSkillData(NowTanlent.SkillID);

        sShareEffect temp = Singleton<GData>.Inst.GetSkillEffectData(data.EffectID);

        // PagePos. 人物職稱技能 - lv.
        byte nowLv = Singleton<GPlayerData>.Inst.GetJobSkill(mFivePage).lv[NowTanlent.PagePos - 1];

        // 圖示。
        SkillImage.sprite = GFunction.GetSkillIcon(data.Icon);

        // 技能資訊。
        SkillInfor.text = GText.Get(data.Info);

        // 技能名稱。
        SkillName.text = GText.Get(data.Name);
        // Shows the current level over the talent's cap, for example 3/10.
        SkillLv.text = nowLv + "/" + NowTanlent.Lvlimlt.ToString();

        // Effect rows follow the skill effect's columns and stop at the first column with no
        // attribute kind (Column2 == 0). The value at level n is Column3 + Column4 * (n - 1).
        for (int i = 0; i < this.ValueObj.Length; ++i)
        {
            if (temp.Column[i].Column2 == 0)
            {
                ValueObj[i].Obj.SetActive(false);
                break;
            }
            ValueObj[i].Obj.SetActive(true);
            ValueObj[i].Attr.text = GFunction.ItemEffect((byte)temp.Column[i].Column2);
            ValueObj[i].UpObj.SetActive(true);
            // For example, Column3 10 and Column4 5 at level 2 give old 15 and new 20. At level 0
            // old shows 0 and new shows Column3; at the cap only the current value shows and the
            // arrow hides.
            if (nowLv == 0)
            {
                ValueObj[i].ValueOld.text = "0";
                ValueObj[i].ValueNew.text = temp.Column[i].Column3.ToString();
            }
            else if (nowLv >= NowTanlent.Lvlimlt)
            {
                ValueObj[i].ValueOld.text = (temp.Column[i].Column3 + temp.Column[i].Column4 * (nowLv - 1)).ToString();
                ValueObj[i].ValueNew.text = string.Empty;
                ValueObj[i].UpObj.SetActive(false);
            }
            else
            {
                ValueObj[i].ValueOld.text = (temp.Column[i].Column3 + temp.Column[i].Column4 * (nowLv - 1)).ToString();
                ValueObj[i].ValueNew.text = (temp.Column[i].Column3 + temp.Column[i].Column4 * (nowLv)).ToString();
            }
        }

        // 職稱技能升等需要點數。
        if (nowLv < NEED_STAR_NUM.Length)
        {
            // The next level costs NEED_STAR_NUM[current level] points, so level 0 costs 2 and
            // level 3 costs 5. From level 10 on the table has no entry and the text is blank.
            NeedJobPoint.text = NEED_STAR_NUM[nowLv].ToString();
        }
        else
        {   // 上限。
            NeedJobPoint.text = string.Empty;
        }

        // 職稱技能升等需要金幣。
        NeedCoin.text = (NEED_COIN_BASE * (1 + nowLv)).ToString();
        // 文字解鎖規則
        bool[] isDead = new bool[4]
        {
            false,false,false,false
        };
        // deadran counts the listed requirements and gives the next LimitText slot; deadCount
        // counts requirements not yet met. Only four texts exist for them.
        byte deadran = 0, deadCount = 0;

        for (byte i = 0; i < 4; i++)
        {
            LimitText[i].text = string.Empty;
        }

        // A requirement entry is used if either its Id or its Lv is nonzero. Its Id is the PagePos
        // of the required talent in this tab.
        for (byte i = 0; i < NowTanlent.Require.Length; ++i)
        {
            if (NowTanlent.Require[i].Id != 0 || NowTanlent.Require[i].Lv != 0)
            {
                //需求
                sOfficeTanlent temp2 = new sOfficeTanlent();
                temp2 = TempArray.Find(t => { return t.PagePos == NowTanlent.Require[i].Id; });
                sSkillType data2 = Singleton<GData>.Inst.GetSkillData(temp2.SkillID);

                LimitText[deadran].text = GText.Get(data2.Name) + "Lv." + NowTanlent.Require[i].Lv;

                // isDead becomes true when the player's level in the required talent reaches Lv;
                // each unmet requirement adds to deadCount.
                if (Singleton<GPlayerData>.Inst.GetJobSkill(mFivePage).lv[temp2.PagePos - 1] < NowTanlent.Require[i].Lv)
                {
                    isDead[deadran] = false;
                    deadCount++;
                }
                else
                {
                    isDead[deadran] = true;
                }

                deadran++;
            }
        }

        // Any unmet requirement shows the requirement box instead of the cost box. Met
        // requirements are coloured Game_Color_11 and unmet ones Game_Color_31.
        if (deadCount > 0)
        {       // 左小方塊，顯示天賦需求。
            LimitGroup.SetActive(true);
            UpdateGroup.SetActive(false);
            for (int i = 0; i < 4; i++)
            {
                if (!isDead[i])
                {
                    LimitText[i].color = GColor.Game_Color_31;
                }
                else
                {
                    LimitText[i].color = GColor.Game_Color_11;
                }
            }

        }
        else
        {       // 左小方塊，顯示天賦需要金，技能點數。

            LimitGroup.SetActive(false);
            UpdateGroup.SetActive(true);

            // The flags are recomputed only here. Below the end of the level table both checks
            // run; at or past it both flags stay false.
            NotEnoughMoney = false;
            NotEnoughPoint = false;

            if (nowLv < NEED_STAR_NUM.Length)
            {
                if (Singleton<GPlayerData>.Inst.JobSkillPoint - GetTotalUseSkillPoint() < NEED_STAR_NUM[nowLv])
                {
                    NeedJobPoint.color = GColor.Game_Color_31;
                    NotEnoughPoint = true;
                }
                else
                {
                    NeedJobPoint.color = GColor.Game_Color_21;
                }

                // The coin cost is NEED_COIN_BASE times (level + 1): 2000 at level 0 and 6000 at
                // level 2.
                if (Singleton<GPlayerData>.Inst.Money < NEED_COIN_BASE * (1 + nowLv))
                {
                    NeedCoin.color = GColor.Game_Color_31;
                    NotEnoughMoney = true;
                }
                else
                {
                    NeedCoin.color = GColor.Game_Color_21;
                }
            }

            // The sprite only signals the state; the Learn branch in BtnHandle still checks the
            // flags itself.
            if (NotEnoughPoint || NotEnoughMoney)
            {
                UpdateBtn.gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
            }
            else
            {
                UpdateBtn.gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
            }

            // 升到滿等，不顯示色塊 & 升等按鈕。
            if (nowLv >= NowTanlent.Lvlimlt)
            {
                // At the cap both boxes hide, which leaves no Learn button.
                UpdateGroup.SetActive(false);
                LimitGroup.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills one grid row. count is the row index, and unit i maps to PagePos count*4 + i + 1, so
    /// row 2, column 1 gives PagePos 10. Each unit owns four link lines, line[i*4] to line[i*4+3],
    /// one per column a prerequisite can sit in. ClickLimit turns a line on, and Click paints it
    /// white when that prerequisite's level is met.
    /// </summary>
    public void SetData(int count, ref SkillTreeUnit.SSkillTreeUnit[] unit, ref Image[] line)
    {   // count 第幾行。

        bool[] Click = new bool[line.Length];           // 黃色及需要顯示天賦
        bool[] ClickLimit = new bool[line.Length];      // 黃色及不需要顯示天賦
        for (int i = 0; i < Click.Length; ++i)
        {
            Click[i] = false;
            ClickLimit[i] = false;
            line[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < unit.Length; ++i)
        {
            sOfficeTanlent temp = default(sOfficeTanlent);
            byte SkillAyIdx = (byte)(count * UNIT_RIGHT_NUM + i);
            unit[i].Select.enabled = false;
            temp = default(sOfficeTanlent);
            // An empty slot finds no talent and keeps ID 0, which hides the unit.
            temp = TempArray.Find(t =>
            {
                return t.PagePos == SkillAyIdx + 1;
            });

            if (temp.ID != 0)
            {
                if (LastSelcet == unit[i].Select)
                {
                    unit[i].Select.enabled = true;
                }

                // 初始
                if (LastSelcet == null)
                {
                    // With no selection yet, the first filled unit's highlight becomes LastSelcet,
                    // so a later ClickRightPanelBtn has something to disable.
                    LastSelcet = unit[i].Select;
                }

                unit[i].obj.SetActive(true);

                // 天賦次數 ( 2/10 )
                unit[i].Num.text = Singleton<GPlayerData>.Inst.GetJobSkill(mFivePage).lv[temp.PagePos - 1] + "/" + temp.Lvlimlt.ToString();

                // 天賦技能資訊。
                sSkillType data = new sSkillType();
                data = Singleton<GData>.Inst.GetSkillData(temp.SkillID);

                // 圖示。
                if (GFunction.GetSkillIcon(data.Icon) != null)
                {
                    unit[i].Image.sprite = GFunction.GetSkillIcon(data.Icon);
                }
                else
                {
                    unit[i].Image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk118");
                }

                unit[i].Image.color = Color.white;

                byte dieClearNum = 0, LinkNum = 0, LinkPos = 0;

                // Requirements are read in order and counting stops at the first one with Lv 0, so
                // only a leading run of up to four entries draws lines.
                for (byte e = 0; e < 4; ++e)
                {
                    if (temp.Require[e].Lv != 0)
                    {
                        LinkNum++;
                    }
                    else
                    {
                        break;
                    }
                }

                int number = 0;

                // Since j starts at 0 and skips j - 1 < 0, this in effect handles requirements 0
                // to LinkNum - 1.
                for (int j = 0; j <= LinkNum; ++j)
                {
                    if (j - 1 >= 0)
                    {
                        // The required talent's column is Id % 4, with 0 meaning column 4. Id 9
                        // gives column 1 and Id 8 gives column 4, which select line slots i*4 and
                        // i*4 + 3.
                        number = temp.Require[j - 1].Id % 4;  // 9 % 4 = 1

                        if (number == 0)
                        {
                            number = 4; // 8 % 4 = 0
                        }

                        //　左邊座標 < 右邊座標
                        ClickLimit[(i * 4) + number - 1] = true;

                        // A met prerequisite lights its line; any unmet one greys the unit's icon.
                        if (Singleton<GPlayerData>.Inst.GetJobSkill(mFivePage).lv[temp.Require[j - 1].Id - 1] >= temp.Require[j - 1].Lv)
                        {
                            Click[(i * 4) + number - 1] = true;
                        }
                        else
                        {
                            unit[i].Image.color = GColor.Game_Color_91;
                        }
                    }
                }

                // Listeners are cleared first because units are reused across rows. temp and img
                // are declared per iteration, so each listener captures its own talent and
                // highlight.
                unit[i].btn.onClick.RemoveAllListeners();

                Image img = unit[i].Select;
                unit[i].btn.onClick.AddListener(() =>
                {
                    ClickRightPanelBtn(temp, img);
                });
            }
            else
            {
                unit[i].obj.SetActive(false);
            }
        }

        // Lit lines move to the end of their parent so they draw over grey ones.
        for (int i = 0; i < Click.Length; ++i)
        {
            if (ClickLimit[i])
            {
                line[i].gameObject.SetActive(true);
            }

            if (Click[i])
            {
                line[i].color = Color.white;
                line[i].transform.SetAsLastSibling();
            }
            else
            {
                line[i].color = GColor.Game_Color_91;
            }
        }
    }

    /// <summary>
    /// Moves the highlight to img, makes temp the current talent and redraws the left panel; img
    /// must not be null.
    /// </summary>
    private void ClickRightPanelBtn(sOfficeTanlent temp, Image img)
    {
        if (LastSelcet != null)
        {
            LastSelcet.enabled = false;
        }

        img.enabled = true;
        LastSelcet = img;
        NowTanlent = temp;
        reShowLeft();
    }

    // 取得目前職稱技能專精點數總和。
    public ushort GetTotalUseSkillPoint()
    {
        // Sums, over all five tabs and every talent, the star cost of each level bought. A talent
        // at level k cost NEED_STAR_NUM[0] through NEED_STAR_NUM[k-1], so level 3 cost 2 + 3 + 4 =
        // 9.
        ushort num = 0;

        for (byte i = 0; i < 5; ++i)
        {
            sJobSkillPage temp = Singleton<GPlayerData>.Inst.GetJobSkill(i);
            for (int j = 0; j < temp.lv.Length; ++j)
            {
                if (temp.lv[j] != 0)
                {
                    for (int k = 0; k < temp.lv[j]; ++k)
                    {
                        num += NEED_STAR_NUM[k];
                    }
                }
                else
                {
                    continue;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Opens or closes the totals page. On open it takes every talent of the main character's job
    /// on any tab with level above 0, and adds each effect column's value at that level to the slot
    /// for its attribute kind.
    /// </summary>
    private void BounsVeiw(bool open)
    {

        if (open)
        {
            TanlentBounsPage.SetActive(true);

            // 第一次打開 顯示屬性名稱
            if (firstOpenView)
            {
                // Slot index picks the label style: flat for 0 to 14 and percent for 15 onward.
                for (byte i = 0; i < mVeiwPageOb.Length; ++i)
                {
                    byte kind = this.ObjNumTransToKind(i);
                    if (i < 15)
                    {
                        mVeiwPageOb[i].Attr.text = GFunction.ItemEffect(kind);
                    }
                    else
                    {
                        mVeiwPageOb[i].Attr.text = GFunction.ItemEffectPercent(kind);
                    }
                }
                firstOpenView = false;
            }

            // Totals start from zero on every open, so they reflect current levels.
            mTotalAy = new ushort[mVeiwPageOb.Length];

            sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(0);        // 0是主角 1是侍從
            sWarriorType wType = Singleton<GData>.Inst.GetWarriorData(man.ID);

            foreach (KeyValuePair<ushort, sOfficeTanlent> item in Singleton<GData>.Inst.OfficeTanlent)
            {

                sOfficeTanlent temp = item.Value;

                if (temp.OfficeID == wType.Job)
                {
                    sJobSkillPage Jpage = Singleton<GPlayerData>.Inst.GetJobSkill(temp.OfficeType);
                    byte perLv = Jpage.lv[temp.PagePos - 1];

                    if (perLv == 0)
                    {
                        continue;
                    }

                    sSkillType data = new sSkillType();
                    data = Singleton<GData>.Inst.GetSkillData(temp.SkillID);
                    sShareEffect skillEffect = Singleton<GData>.Inst.GetSkillEffectData(data.EffectID);

                    for (int j = 0; j < skillEffect.Column.Length; ++j)
                    {
                        if (skillEffect.Column[j].Column2 != 0)
                        {
                            // A talent at level 3 with Column3 10 and Column4 5 adds 20 to its
                            // kind's slot. A kind missing from the table maps to slot 0.
                            mTotalAy[KindTransToObjNum((byte)skillEffect.Column[j].Column2)] += (ushort)(skillEffect.Column[j].Column3 + skillEffect.Column[j].Column4 * (perLv - 1));
                        }
                    }
                }
            }

            for (int i = 0; i < mVeiwPageOb.Length; ++i)
            {
                mVeiwPageOb[i].Value.text = mTotalAy[i].ToString();
            }

        }
        else
        {
            TanlentBounsPage.SetActive(false);
        }
    }

    /// <summary>
    /// Maps a bonus-view slot index, 0 to 25, to its attribute kind code: slot 0 gives 9 and slot
    /// 15 gives 37. Any other index gives 0.
    /// </summary>
    public byte ObjNumTransToKind(byte kind)
    {

        byte num = 0;

        // int to byte
        switch (kind + 1)
        {
            case 1:
                {
                    num = 9;
                    break;
                }
            case 2:
                {
                    num = 6;
                    break;
                }
            case 3:
                {
                    num = 7;
                    break;
                }
            case 4:
                {
                    num = 10;
                    break;
                }
            case 5:
                {
                    num = 1;
                    break;
                }
            case 6:
                {
                    num = 2;
                    break;
                }
            case 7:
                {
                    num = 3;
                    break;
                }
            case 8:
                {
                    num = 4;
                    break;
                }
            case 9:
                {
                    num = 5;
                    break;
                }
            case 10:
                {
                    num = 21;
                    break;
                }
            case 11:
                {
                    num = 23;
                    break;
                }
            case 12:
                {
                    num = 12;
                    break;
                }
            case 13:
                {
                    num = 13;
                    break;
                }
            case 14:
                {
                    num = 17;
                    break;
                }
            case 15:
                {
                    num = 25;
                    break;
                }
            case 16:
                {
                    num = 37;
                    break;
                }
            case 17:
                {
                    num = 34;
                    break;
                }
            case 18:
                {
                    num = 35;
                    break;
                }
            case 19:
                {
                    num = 38;
                    break;
                }
            case 20:
                {
                    num = 29;
                    break;
                }
            case 21:
                {
                    num = 30;
                    break;
                }
            case 22:
                {
                    num = 31;
                    break;
                }
            case 23:
                {
                    num = 32;
                    break;
                }
            case 24:
                {
                    num = 33;
                    break;
                }
            case 25:
                {
                    num = 49;
                    break;
                }
            case 26:
                {
                    num = 51;
                    break;
                }
        }

        return num;
    }

    /// <summary>
    /// Reverse lookup that scans all slots. The last matching slot wins and an unknown kind returns
    /// 0; kind 37 gives 15.
    /// </summary>
    public byte KindTransToObjNum(byte kind)
    {

        byte num = 0;

        for (byte i = 0; i < mVeiwPageOb.Length; ++i)
        {
            if (this.ObjNumTransToKind(i) == kind)
            {
                num = i;
            }
        }

        return num;
    }

    /// <summary>
    /// Rebuilds TempArray with the talents on tab kind whose nonzero OfficeID equals the main
    /// character's job, in the dictionary's enumeration order. It then logs each entry's job, tab
    /// and position.
    /// </summary>
    private void GetArrayData(byte kind)
    {       // Max UNIT_RIGHT_NUM(4) X 3 ;

        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(0);        // 0是主角 1是侍從
        sWarriorType wType = Singleton<GData>.Inst.GetWarriorData(man.ID);

        TempArray.Clear();
        TempArray = new List<sOfficeTanlent>();

        sOfficeTanlent temp;

        foreach (KeyValuePair<ushort, sOfficeTanlent> item in Singleton<GData>.Inst.OfficeTanlent)
        {
            temp = item.Value;
            if (kind == temp.OfficeType && temp.OfficeID != 0 && temp.OfficeID == wType.Job)
            {
                TempArray.Add(temp);
            }
        }

        D.log("---------------LOG----------------");
        D.log("最大數" + TempArray.Count);

        for (int i = 0; i < TempArray.Count; i++)
        {
            D.log(i + ".  職業:" + TempArray[i].OfficeID + "   分頁:" + TempArray[i].OfficeType + "   位置:" + TempArray[i].PagePos);
        }

        D.log("---------------END----------------");
    }

    private void GetSize(float a, float b, ref Image img, int pos)
    {
        float a1 = Mathf.Abs(a % 4) == 0 ? 4 : Mathf.Abs(a % 4);
        float b1 = Mathf.Abs(b % 4) == 0 ? 4 : Mathf.Abs(b % 4);
        float c1 = Mathf.Ceil(a / 4) - Mathf.Ceil(b / 4);
        float Range = Mathf.Abs(a1 - b1);

        if (Range == 0)
        {
            img.transform.parent.SetSiblingIndex(pos);
            img.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Lg_02");
            img.rectTransform.sizeDelta = new Vector2(36, 56);
            img.transform.localPosition = new Vector3(-17.6f, 21.8f, 0);
            img.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            img.transform.parent.SetSiblingIndex(pos + 1);
            img.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Lg_01");
            img.rectTransform.sizeDelta = new Vector2(17 + LINE_RANG_WIDTH * Mathf.Abs(Range), -45 + LINE_RANG_WIDTH * c1);

            if (a1 > b1)
            {
                img.transform.localScale = new Vector3(-1, 1, 1);  // 設定座標 X 座標 -1
                img.transform.localPosition = new Vector3(8.63f, 28, 0);
            }
            else
            {
                img.transform.localPosition = new Vector3(-7.5f, 28, 0);
                img.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    // 商店回呼函數（金幣前往購買）。
    private void OpenPurchaseEvent(GameObject Obj, int Num)
    {
        // Callback of the not-enough-GoldMoney box in SendClearMsg; it opens the shop tab page.
        MonoSingleton<UGUIManager>.Inst.NextPage((int)EUI.UI078_ShopTab);
    }

    public void close_UI()
    {
        // Returns straight to the main UI, whereas Last_UI goes back one page.
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }

    public void Last_UI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// Resource name of this page, overriding the BaseUGUI property.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI033";
        }
    }

}
