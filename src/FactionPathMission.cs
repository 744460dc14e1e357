/*
 * Drives a two-page faction escort screen and keeps its lists in step with server replies. Page 0
 * shows dispatch slots and the tasks of the selected slot, with a countdown for a running task.
 * Page 1 shows other players' escorts that can be supported for a price, plus reward boxes along a
 * progress bar. Server data arrives through the public Get… and Update… methods, which fill the
 * dictionaries and lists. The page-drawing methods then re-expand the three scroll lists, and
 * those lists call UpdateUnit for each row. Most requests are asynchronous, so several callbacks
 * re-read fields such as cMenuNo and mNowPage at reply time rather than at request time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using MyIails;

/// <summary>
/// Holds all the page state for the escort screen. The ArchUI singleton supplies the shared
/// widgets, and this class fills them in according to mNowPage.
/// </summary>
public class FactionPathMission : IArchUI, IArchUnit, IArchPage
{
    /// <summary>
    /// The tab buttons are taken from ArchUI when this object is built. UpdateAptPageBtn gives
    /// button i the label mTxtInfoId[i], so the code expects no more than two buttons.
    /// </summary>
    public UI036_Arch.UI_MailButton[] mAptBtnObj = Singleton<ArchSys>.Inst.ArchUI.mAptBtnObj;
    /// <summary>
    /// Holds the next price of a support, taken from the PathTaskSupport query in InitActDate. It
    /// is shown on each support button and compared with the player's GoldMoney to pick that
    /// button's sprite.
    /// </summary>
    private uint MoneyMax = 0;
    // 當前頁面
    public byte mNowPage = 0;
    private Button RefreshBtn = null;
    private Text TextTime = null;
    /// <summary>
    /// Holds the 0-based index of the selected slot, which is the key into both dictionaries.
    /// Packets sent to the server carry cMenuNo + 1.
    /// </summary>
    private byte cMenuNo = 0;
    /// <summary>
    /// Holds the state code of the selected slot, as produced by GetSlotState. 0 means locked, 1
    /// means open with no task chosen, 2 means a chosen task whose end time is still ahead of
    /// server time, and 3 means a chosen task whose end time has passed.
    /// </summary>
    private byte cMenuNoState = 0;
    /// <summary>
    /// Holds the row index of the chosen task within the selected slot. It is recomputed from
    /// SelectIdx whenever a task row is drawn.
    /// </summary>
    private byte cTaskNo = 0;
    /// <summary>
    /// Hold the Now and Max values of role-count record 136. Slots whose index is below ExtendCount
    /// are open. When the count equals the max, VIPWarn blocks any further slot purchase.
    /// </summary>
    private byte ExtendCount = 0;
    private byte ExtendMax = 0;
    /// <summary>
    /// Hold the Now and Max values of role-count record 40. SupportCount moves the progress bar and
    /// decides which reward boxes can be claimed. Once it equals SupportMax, Button_Support refuses
    /// further supports.
    /// </summary>
    private byte SupportCount = 0;
    private byte SupportMax = 0;
    /// <summary>
    /// While this is true, UpdateTime does nothing. It is set when a countdown reaches zero and
    /// while transport data is being rebuilt.
    /// </summary>
    private bool TimeStop = false;
    Dictionary<int, byte> cMenuNoStateDic = new Dictionary<int, byte>();   //紀錄選單狀態解鎖狀態
    /// <summary>
    /// Maps each slot index to its transport data. Keys are 0, 1, 2… in the order the server list
    /// arrived.
    /// </summary>
    Dictionary<int, sActTransport> mActTranDic = new Dictionary<int, sActTransport>();
    /// <summary>
    /// Holds the progress slider, which is looked up by name on the first SetBarDownLine call and
    /// cached after that.
    /// </summary>
    private Slider m_sderRate = null;
    /// <summary>
    /// Holds the reward boxes in ArchSys.BoxID order, each with its threshold in r3. The bar
    /// calculation takes differences between consecutive r3 values.
    /// </summary>
    List<sAchievement> SupportBoxList = new List<sAchievement>();
    /// <summary>
    /// Holds other players' escorts that can be supported. Row index equals list index on page 1.
    /// </summary>
    List<RoleInfo> RoleInfoList = new List<RoleInfo>();
    /// <summary>
    /// Switches tabs and redraws everything for the new page.
    /// </summary>
    public void SetPage(byte page)
    {
        mNowPage = page;
        UpdatePageObj();
    }
    /// <summary>
    /// Shows the widgets of the current page, hides the others, and re-expands the scroll lists to
    /// the row counts of that page.
    /// </summary>
    public void UpdatePageObj()
    {
        UpdateAptPageBtn();
        switch (mNowPage)
        {
            case 0:
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("DownBar").gameObject.SetActive(false);
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("TextExplain").gameObject.SetActive(false);
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("TextWarn").gameObject.SetActive(false);

                // The refresh button's visibility is set inside SetRefreshBtn's asynchronous
                // callback, not here.
                SetRefreshBtn();
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("Panel_Lift").gameObject.SetActive(true);
                // Page 0 always expands 5 menu rows and 3 task rows, whatever data is loaded.
                Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.CommonExpand(5);
                Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.MoveToSomeOneForOneUnit(0);
                Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.RefreshData();

                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.CommonExpand(3);
                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.MoveToSomeOneForOneUnit(0);
                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();
                break;
            case 1:
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("DownBar").gameObject.SetActive(true);
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("TextExplain").gameObject.SetActive(true);
                // The refresh button is hidden at once here. A SetRefreshBtn reply that is still
                // pending checks mNowPage when it lands, so the button stays hidden.
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("RefreshBtn").gameObject.SetActive(false);
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("Panel_Lift").gameObject.SetActive(false);
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("TextWarn").gameObject.SetActive(false);
                SetBarDownLine();
                Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.CommonExpand(SupportBoxList.Count);
                Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.MoveToSomeOneForOneUnit(0);
                Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.RefreshData();

                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.CommonExpand(RoleInfoList.Count);
                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.MoveToSomeOneForOneUnit(0);
                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();

                // Shows the empty-list notice only when there is no escort to support.
                Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("TextWarn").gameObject.SetActive(RoleInfoList.Count == 0);
                break;
        }
    }
    /// <summary>
    /// Callback for role-count record 40. It stores the support count and max and redraws the bar,
    /// but only while page 1 is showing. On failure nothing changes.
    /// </summary>
    void GetSupportCount(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (success)
        {
            // Convert.ToByte throws OverflowException for values above 255.
            SupportCount = Convert.ToByte(infoAy[40].Now);
            SupportMax = Convert.ToByte(infoAy[40].Max);
            if (mNowPage == 1)
            {
                SetBarDownLine();
                Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.CommonExpand(SupportBoxList.Count);
                Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.MoveToSomeOneForOneUnit(0);
                Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.RefreshData();
            }
        }
    }
    /// <summary>
    /// Writes the support count into the counter text and sizes the slider to the number of boxes.
    /// It then sets the fill from the first box whose threshold reaches the count.
    /// </summary>
    private void SetBarDownLine()
    {
        Singleton<ArchSys>.Inst.ArchUI.mCountText.text = SupportCount.ToString();
        Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("DownBar").transform.FindChild("L01").GetComponent<Text>().text = GText.Get(210438);

        // Each box is given 133 units of width, so 4 boxes make the slider 532 by 50.
        float divideValue = 133;
        if (m_sderRate == null)
        {
            m_sderRate = ComponentUtil.GetComponent<Slider>("sderRate");
        }
        RectTransform recttransform = m_sderRate.gameObject.GetComponent<RectTransform>();
        recttransform.sizeDelta = new Vector2((float)(SupportBoxList.Count * divideValue), 50);
        m_sderRate.transform.position = recttransform.position;
        m_sderRate.value = 0;
        // The count is parsed back from the text written just above. At zero the else branch still
        // shows the slider, with its value left at 0.
        if (StringUtil.ToInt(Singleton<ArchSys>.Inst.ArchUI.mCountText.text) != 0)
        {
            m_sderRate.gameObject.SetActive(true);
            // DiffValue becomes the gap from box i to the next box. The last box keeps the
            // previous gap, and a single box keeps the starting value 1.
            uint DiffValue = 1;
            for (byte i = 0; i < SupportBoxList.Count; i++)
            {
                if (i + 1 != SupportBoxList.Count)
                {
                    DiffValue = SupportBoxList[i + 1].r3 - SupportBoxList[i].r3;
                }
                // The first box whose threshold is at or above the count sets the value, and the
                // return ends the loop.
                if (SupportCount <= SupportBoxList[i].r3)
                {
                    if (SupportCount == SupportBoxList[i].r3)
                    {
                        m_sderRate.value = (float)((float)(i + 1) / SupportBoxList.Count);
                    }
                    else
                    {
                        // Worked example with thresholds 5, 10 and 20 and a count of 7: the loop
                        // stops at i = 1 with DiffValue 10. DiffLine is 1/3/10 × 3 = 0.1 and
                        // LoadingLine is 2/3, so the value is about 0.567.
                        float DiffLine = (1.0f / SupportBoxList.Count / DiffValue) * (SupportBoxList[i].r3 - SupportCount);
                        float LoadingLine = ((float)(i + 1) / SupportBoxList.Count);
                        m_sderRate.value = (LoadingLine - DiffLine);
                    }
                    return;
                }
            }
        }
        else
        {
            m_sderRate.gameObject.SetActive(true);
        }

    }
    /// <summary>
    /// Labels both tabs, hides their dots, and highlights the tab matching mNowPage with colour 1,
    /// leaving the others in colour 91.
    /// </summary>
    private void UpdateAptPageBtn()
    {
        uint[] mTxtInfoId = { 210425, 210426 };

        for (int i = 0; i < mAptBtnObj.Length; i++)
        {
            mAptBtnObj[i].Text.text = GText.Get(mTxtInfoId[i]);
            mAptBtnObj[i].Dot.gameObject.SetActive(false);
            if (i == mNowPage)
            {
                mAptBtnObj[i].Image_BG.color = GColor.Game_Color_1;
                mAptBtnObj[i].Text.color = GColor.Game_Color_1;
                mAptBtnObj[i].Image_now.gameObject.SetActive(true);
            }
            else
            {
                mAptBtnObj[i].Image_BG.color = GColor.Game_Color_91;
                mAptBtnObj[i].Text.color = GColor.Game_Color_91;
                mAptBtnObj[i].Image_now.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Fills one recycled scroll row. count is the row index, and the row's object name decides its
    /// role. On page 0, ArchObj rows are tasks and MenuObj rows are slots. On page 1, ArchObj rows
    /// are support targets and DownObj rows are reward boxes.
    /// </summary>
    public void UpdateUnit(int count, ref ArchUnit.ArchItem unit)
    {
        switch (mNowPage)
        {
            case 0:
                // Task rows are first given the page-0 layout, because the same row objects are
                // reused with a different layout on page 1.
                if (unit.ChapterObj.name == "ArchObj")
                {
                    unit.Image_ArchImg.enabled = false;
                    unit.Button_Reward.enabled = false;
                    unit.Text_Chapter.fontSize = 18;
                    unit.Button_Reward.GetComponent<RectTransform>().anchoredPosition = new Vector2(-280, 0);
                    unit.Button_Chapter.GetComponent<RectTransform>().anchoredPosition = new Vector2(-75, 13);
                    unit.Button_Chapter.GetComponent<RectTransform>().sizeDelta = new Vector2(102, 52);
                    unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().fontSize = 22;
                    unit.Button_Chapter.gameObject.SetActive(true);

                    sActTransport tempActTransport = new sActTransport();
                    sActPrize tempActprize = new sActPrize();
                    // When the selected slot has no transport data, the row keeps its layout but
                    // gets no content.
                    if (!mActTranDic.TryGetValue(cMenuNo, out tempActTransport)) { return; }

                    // count indexes the task array of the selected slot directly.
                    byte sselectcol = tempActTransport.sActTransDiskAy[count].mColor;
                    byte slimit = tempActTransport.sActTransDiskAy[count].mLimti;
                    byte sarea = tempActTransport.sActTransDiskAy[count].mArea;
                    byte stime = tempActTransport.sActTransDiskAy[count].mTime;
                    byte stalkno = tempActTransport.sActTransDiskAy[count].mTalkNo;
                    unit.Text_Chapter.color = GColor.GetColorLv(sselectcol);

                    // Table 45 supplies the area names, indexed by the task's area.
                    tempActprize = Singleton<GData>.Inst.GetActPrize(45);
                    string sarearecord = GText.Get((uint)tempActprize.InfoAy[sarea].Explan);

                    // The player's camp picks table 48 or 49 for the talk lookup. Any other camp
                    // value keeps table 45.
                    switch (Singleton<GPlayerData>.Inst.Camp)
                    {
                        case 1:
                            tempActprize = Singleton<GData>.Inst.GetActPrize(48);

                            break;
                        case 2:
                            tempActprize = Singleton<GData>.Inst.GetActPrize(49);
                            break;
                    }                   

                    // The talk entry's Value becomes the row icon name, so a Value of 7 gives the
                    // sprite "H_0007".
                    uint stalknorecord = tempActprize.InfoAy[stalkno].Value;
                    string stalkNorecord = GText.Get(tempActprize.InfoAy[stalkno].Explan);

                    // The talk entry's text is a format string that takes the area name as its
                    // argument.
                    unit.Text_Chapter.text = String.Format(stalkNorecord, sarearecord);                    

                    tempActprize = Singleton<GData>.Inst.GetActPrize(47);
                    // The reward row is the colour minus one: colour 3 uses row 2. The subtraction
                    // happens in int, so colour 0 gives row 0 instead of wrapping.
                    byte rankNo = (byte)Math.Max(sselectcol - 1, 0);
                    UInt16 rewardNo = 0;

                    // Tasks with a limit use the prize in PrizeFlag, and tasks without one use
                    // PrizeID.
                    if (slimit != 0)
                    {
                        rewardNo = (UInt16)tempActprize.InfoAy[rankNo].PrizeFlag;
                    }
                    else
                    {
                        rewardNo = (UInt16)tempActprize.InfoAy[rankNo].PrizeID;
                    }

                    String rewardItem = String.Empty;
                    sPrizeType mPrizeType = Singleton<GData>.Inst.GetPrize(rewardNo);
                    // A prize ID of 0 means no prize was found, which leaves the reward text
                    // empty.
                    if (mPrizeType.ID != 0)
                    {
                        // Each reward becomes one formatted entry with a coloured name and a
                        // count, followed by a space.
                        RewardSys.sRewardInfo[] info = ItemIconManager.GetRewardDataNoSort(mPrizeType.Reward);
                        for (byte i = 0; i < info.Length; i++)
                        {
                            rewardItem += String.Format(GText.Get(21249), GColor.FormatStringColor(GColor.GetColorLv(info[i].ColorLv), info[i].Name), info[i].Num) + " ";
                        }
                    }

                    // Limit 0 shows the rewards alone. Limit 4 adds the explanation from table 47
                    // at the reward row. Any other limit adds the explanation from table 44 at the
                    // limit's own index.
                    if (slimit == 0)
                    {
                        unit.Text_Content.text = rewardItem;
                    }
                    else if (slimit == 4)
                    {
                        sActPrize tempActprize1 = Singleton<GData>.Inst.GetActPrize(47);
                        unit.Text_Content.text = GText.Get(tempActprize1.InfoAy[rankNo].Explan) + rewardItem;
                    }
                    else
                    {
                        sActPrize tempActprize1 = Singleton<GData>.Inst.GetActPrize(44);
                        unit.Text_Content.text = GText.Get(tempActprize1.InfoAy[slimit].Explan) + rewardItem;
                    }

                    unit.MuitlImage.gameObject.SetActive(false);
                    unit.StarLv.gameObject.SetActive(false);
                    unit.Title_add1.text = string.Empty;
                    unit.StatusOK.SetActive(false);
                    unit.Image_Reward.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("H_{0:0000}", stalknorecord));
                    unit.Button_Reward.transform.FindChild("S03").GetComponent<Image>().sprite = GFunction.GetColorLvIcon(sselectcol);
                    unit.Button_Reward.onClick.RemoveAllListeners();

                    // SelectIdx is 1-based, with 0 meaning no task chosen. SelectIdx 3 therefore
                    // gives task row 2, and SelectIdx 0 gives row 0.
                    cTaskNo = (byte)Math.Max(tempActTransport.SelectIdx - 1, 0);
                    unit.Image_Chapter.enabled = true;
                    // The task's time fills the first field and 0 fills the second, so a time of
                    // 30 displays as " 30:00".
                    string sTime = string.Format(" {0:00}:{1:00}", stime, 0);
                    // In state 1 every task offers its button. In states 2 and 3 only the chosen
                    // task's button stays visible, and the time text is cleared.
                    switch (cMenuNoState)
                    {
                        case 1:
                            unit.Button_Chapter.gameObject.SetActive(true);
                            unit.Image_Chapter.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
                            unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().text = GText.Get(210034);
                            unit.Text_Time.text = String.Format(GText.Get(210431), sTime);
                            break;
                        case 2:
                            unit.Button_Chapter.gameObject.SetActive(count == cTaskNo);
                            if (count == cTaskNo)
                            {
                                unit.Image_Chapter.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
                                unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().text = GText.Get(210361);
                            }
                            unit.Text_Time.text = string.Empty;
                            break;
                        case 3:
                            unit.Button_Chapter.gameObject.SetActive(count == cTaskNo);
                            if (count == cTaskNo)
                            {
                                unit.Image_Chapter.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but01");
                                unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().text = GText.Get(210361);
                            }
                            unit.Text_Time.text = string.Empty;
                            break;
                    }
                    // The chosen row's time text is kept as the countdown target only while its
                    // task is running. UpdateTime writes into it every tick.
                    if (count == cTaskNo)
                    {
                        if (cMenuNoState == 2)
                        {
                            TextTime = unit.Text_Time;
                        }
                        else
                        {
                            TextTime = null;
                        }
                    }
                    unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().color = GColor.Game_Color_1;
                    unit.Button_Chapter.enabled = true;
                    SetButtonListen(ref unit.Button_Chapter, Button_Task, count);
                }
                else if (unit.ChapterObj.name == "MenuObj")
                {
                    // Menu rows show one slot each. A slot with no state entry counts as 0 and is
                    // drawn locked.
                    byte stateNum = 0;
                    if (count < cMenuNoStateDic.Count && cMenuNoStateDic.ContainsKey(count))
                    {
                        stateNum = cMenuNoStateDic[count];
                    }
                    unit.LockObj.SetActive(stateNum == 0);

                    switch (stateNum)
                    {
                        case 0:
                            unit.Text_Chapter.text = GText.Get(210430);
                            break;
                        case 1:
                            unit.Text_Chapter.text = GText.Get(210429);
                            break;
                        case 2:
                            unit.Text_Chapter.text = GText.Get(210428);
                            break;
                        case 3:
                            unit.Text_Chapter.text = GText.Get(210427);
                            break;
                    }
                    unit.StatusOK.SetActive(false);
                    // Marks the selected slot.
                    unit.NowObj.SetActive(cMenuNo == count);
                    SetButtonListen(ref unit.Button_Chapter, Button_Menu, count);
                }
                break;
            case 1:
                // Support rows reuse the task row objects with a wider button and a larger font.
                if (unit.ChapterObj.name == "ArchObj")
                {
                    unit.Text_Time.text = string.Empty;
                    unit.Image_ArchImg.enabled = false;
                    unit.Button_Reward.enabled = false;
                    unit.Text_Chapter.fontSize = 24;
                    unit.Button_Reward.GetComponent<RectTransform>().anchoredPosition = new Vector2(-280, 0);
                    unit.Button_Chapter.GetComponent<RectTransform>().anchoredPosition = new Vector2(-90, 0);
                    unit.Button_Chapter.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 52);
                    unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().fontSize = 18;
                    unit.Button_Chapter.gameObject.SetActive(true);
                    RoleInfo tempRoleInfo = RoleInfoList[count];

                    byte scolor = tempRoleInfo.mActSupport.mColr;
                    unit.Text_Chapter.text = tempRoleInfo.mSimpleInfo.Name;
                    // The player name always uses colour level 4, while the area name uses the
                    // escort's own colour.
                    unit.Text_Chapter.color = GColor.GetColorLv(4);

                    sActPrize tempActprize = Singleton<GData>.Inst.GetActPrize(45);
                    uint sarearecord = (uint)tempActprize.InfoAy[tempRoleInfo.mActSupport.mArea].Explan;
                    string carearecord = GColor.FormatStringColor(GColor.GetColorLv(scolor), GText.Get(sarearecord));
                    unit.Text_Content.text = String.Format(GText.Get(210436), carearecord);
                    
                    unit.MuitlImage.gameObject.SetActive(false);
                    unit.StarLv.gameObject.SetActive(false);
                    unit.Title_add1.text = string.Empty;
                    unit.StatusOK.SetActive(false);
                    unit.Image_Reward.sprite = GFunction.GetWarriorIcon(tempRoleInfo.mSimpleInfo.WarriorID);
                    unit.Button_Reward.transform.FindChild("S03").GetComponent<Image>().sprite = GFunction.GetColorLvIcon(4);
                    unit.Button_Reward.onClick.RemoveAllListeners();
                    unit.Image_Chapter.enabled = true;
                    // The button sprite shows but04 when the player's GoldMoney is below the
                    // support price and but01 otherwise. The label shows the price.
                    unit.Image_Chapter.sprite = Singleton<GPlayerData>.Inst.GoldMoney < MoneyMax ? MonoSingleton<UGUIManager>.Inst.GetSprite("but04") : MonoSingleton<UGUIManager>.Inst.GetSprite("but01");
                    unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().color = GColor.Game_Color_1;
                    unit.Button_Chapter.enabled = true;
                    unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<TextPic>().text = string.Format(GText.Get(210437), MoneyMax);
                    SetButtonListen(ref unit.Button_Chapter, Button_Support, count);
                }
                else if (unit.ChapterObj.name == "DownObj")
                {
                    sAchievement tempAchievement = SupportBoxList[count];
                    unit.Text_Chapter.text = tempAchievement.r3.ToString();
                    unit.Image_Reward.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_01439");
                    unit.Image_Reward.transform.GetComponent<Animator>().enabled = false;
                    SetItemInfoDisplay(ref unit.Button_Chapter, tempAchievement.ItemID, count);
                    unit.PrizeLight.Hide();
                    // An unclaimed box whose threshold is reached starts animating and lights up.
                    // Its click handler is replaced with the claim handler, since SetButtonListen
                    // removes the preview listener first.
                    if (!Singleton<GPlayerData>.Inst.CheckFlagAy(tempAchievement.addFlag))
                    {
                        if (tempAchievement.r3 <= SupportCount)
                        {
                            unit.Image_Reward.transform.GetComponent<Animator>().enabled = true;
                            unit.PrizeLight.Play();
                            SetButtonListen(ref unit.Button_Chapter, Button_SupportBox, count);
                        }
                    }
                    else
                    {
                        // A box whose flag is already set shows the opened sprite.
                        unit.Image_Reward.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_01440");
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Binds a click handler that opens the reward popup with the prize's rewards. The popup
    /// caption includes the box's threshold at click time.
    /// </summary>
    void SetItemInfoDisplay(ref Button Btn, UInt16 Idx, int index)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            List<sPrizeReward> rewards = new List<sPrizeReward>(Singleton<GData>.Inst.GetPrize(Idx).Reward);
            Singleton<RewardBoxSys>.Inst.SetRewards(rewards);
            Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(28042), string.Format(GText.Get(210440), SupportBoxList[index].r3), string.Empty);
        });
    }
    /// <summary>
    /// Removes the old listeners first, so recycled rows never pile up handlers. index is captured
    /// by value for the click.
    /// </summary>
    private void SetButtonListen(ref Button btn, Action<int> CallBtnFun, int index)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => { CallBtnFun(index); });
    }
    /// <summary>
    /// A locked slot offers to buy one more slot after a price query and a confirmation. An open
    /// slot simply becomes the selected one.
    /// </summary>
    public void Button_Menu(int index)
    {
        if (cMenuNoStateDic[Convert.ToByte(index)] == 0)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.PahtTakExtend, (bool success, EUISell[] id) =>
            {
                // The next price is read from the query reply before the success flag is checked.
                UInt32 Money = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[0]);
                if (success)
                {
                    Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(210465), string.Format(GText.Get(210466), Money.ToString()),
                GText.Get(20328), MonoSingleton<UGUIManager>.Inst.GetSprite("Item_01201"), Money.ToString(), string.Empty, null, string.Empty, null, 0, null, 0, string.Empty, (GameObject Obj, int idx) =>
                {
                    // VIPWarn runs only after the player confirms, and it stops the purchase once
                    // every extension is used.
                    if (VIPWarn())
                    {
                        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PahtTakExtend, GetExtend);
                    }
                }, 0, GText.Get(20001));
                }
            });
        }
        else
        {
            // The state is copied from the dictionary, so task rows and the refresh button draw
            // for the new slot.
            cMenuNo = Convert.ToByte(index);
            cMenuNoState = cMenuNoStateDic[cMenuNo];
            SetRefreshBtn();
            Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.RefreshData();
            Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();
        }
    }
    /// <summary>
    /// Returns false and offers a jump to the VIP page when ExtendCount equals ExtendMax. Otherwise
    /// it returns true.
    /// </summary>
    bool VIPWarn()
    {
        if (ExtendCount == ExtendMax)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(210503), GText.Get(210504), null, 0,
              (GameObject Obj, int tagIndex) =>
              {
                  MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.VipUI);
              }
              , 0, GText.Get(20802), TextAnchor.MiddleCenter);
            return false;
        }
        return true;
    }
    /// <summary>
    /// After a successful slot purchase, the transport data is requested again (kind 2), so the new
    /// slot is rebuilt through GetActTransportInfo.
    /// </summary>
    void GetExtend(bool success, EUISell id)
    {
        if (success)
        {
            UpdateActDataInfo((byte)2);
        }
    }
    /// <summary>
    /// In state 1, picks a warrior for the tapped task. In state 3, claims the reward of the
    /// finished chosen task.
    /// </summary>
    public void Button_Task(int index)
    {
        if (cMenuNoState == 1)
        {
            // The callback is stored now and runs only after a warrior is picked on the list page.
            // It reads cMenuNo at that later moment.
            Singleton<WarriorSys>.Inst.CilckWarriorEvent = () =>
            {
                MonoSingleton<UGUIManager>.Inst.LastPage();
                // The dispatch packet carries 1, then the 1-based slot, then the 1-based task,
                // then the picked role, in that order.
                TPacket.PushByte((byte)1);
                TPacket.PushByte((byte)(cMenuNo + 1));
                TPacket.PushByte((byte)(index + 1));
                TPacket.PushByte(Singleton<WarriorSys>.Inst.mLastRoleListSelect);
                TPacket.SendBufToTemp();
                Singleton<ActiveSys>.Inst.Send_PlayActive(36, TPacket.TempBuf);
            };
            sActTransport tempActTransport = new sActTransport();
            if (mActTranDic.TryGetValue(cMenuNo, out tempActTransport))
            {
                sActTransDisk tempActTransDisk = tempActTransport.sActTransDiskAy[index];
                // Limit 0 opens the list with 255 as the last argument. Limits 1 to 3 pass limit −
                // 1. Limit 4 passes the task colour in the aptitude-kind position instead.
                switch (tempActTransDisk.mLimti)
                {
                    case 0:
                        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Warrior, (int)UI016_RoleList.eUIKind.Faction_Dispatch, 0, (int)WarriorSys.ShowAptKind.All, 255);
                        break;
                    case 1:
                    case 2:
                    case 3:
                        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Warrior, (int)UI016_RoleList.eUIKind.Faction_Dispatch, 0, (int)WarriorSys.ShowAptKind.All, tempActTransDisk.mLimti - 1);
                        break;
                    case 4:
                        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Warrior, (int)UI016_RoleList.eUIKind.Faction_Dispatch, 0, tempActTransDisk.mColor, 255);
                        break;
                }
            }
        }
        else if (cMenuNoState == 3 && index == cTaskNo)
        {
            TPacket.PushByte((byte)(cMenuNo + 1));
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(36, TPacket.TempBuf);

            sActTransport tempActTransport = new sActTransport();
            if (mActTranDic.TryGetValue(cMenuNo, out tempActTransport))
            {
                // Sets the man state of the dispatched warrior back to 0 after the claim is sent.
                Singleton<GPlayerData>.Inst.SetManState(Convert.ToByte(tempActTransport.WarriorIdx), 0);
            }
        }
    }
    /// <summary>
    /// Supports another player's escort if the support count is not yet at its max and that
    /// escort's end time is still ahead of server time.
    /// </summary>
    public void Button_Support(int index)
    {
        if (SupportCount == SupportMax)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notice, GText.Get(210505));
            return;
        }
        // The values are pushed only after the expiry check, so nothing is queued in TPacket for
        // an expired escort.

        if (TimeSpan.Compare(new TimeSpan(RoleInfoList[index].mActSupport.EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) > 0)
        {
            TPacket.PushDWord(RoleInfoList[index].mActSupport.ManID);
            TPacket.PushByte(RoleInfoList[index].mActSupport.mDiskIdx);
            TPacket.SendBufToTemp();
            // On success the row is removed and record 40 is fetched again. GetSupportCount then
            // redraws the bar and the boxes.
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PathTaskSupport, TPacket.TempBuf, (bool success, EUISell id) =>
            {
                if (success)
                {
                    RoleInfoShowClear(index);
                    Singleton<RoleCountSys>.Inst.Send_RoleCountInfo((byte)40, GetSupportCount);
                }
            });
        }
        else
        {
            // An escort that has already ended is dropped locally without any request.
            RoleInfoShowClear(index);
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notice, GText.Get(210495));
        }
    }
    /// <summary>
    /// Later rows shift down by one index after the removal, so the list is expanded again,
    /// scrolled to the top and redrawn.
    /// </summary>
    void RoleInfoShowClear(int index)
    {
        RoleInfoList.RemoveAt(index);
        Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.CommonExpand(RoleInfoList.Count);
        Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.MoveToSomeOneForOneUnit(0);
        Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();

        Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("TextWarn").gameObject.SetActive(RoleInfoList.Count == 0);
    }
    /// <summary>
    /// Checks the flag and the threshold again before sending the claim, because the list may be
    /// stale.
    /// </summary>
    public void Button_SupportBox(int index)
    {
        if (!Singleton<GPlayerData>.Inst.CheckFlagAy(SupportBoxList[index].addFlag))
        {
            if (SupportBoxList[index].r3 <= SupportCount)
            {
                // The claim message carries only the box's achievement ID.
                TPacket.PushWord(SupportBoxList[index].ID);
                GSocket.SendMsg(4, 14, true, null);
            }
        }
    }
    /// <summary>
    /// Asks for the refresh price, then sets the refresh button's label, sprite and visibility when
    /// the reply arrives.
    /// </summary>
    void SetRefreshBtn()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.PathTaskRefresh, (bool success, EUISell[] id) =>
        {
            UInt32 Money = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[0]);

            if (RefreshBtn == null)
            {
                // The button is found once and cached.
                RefreshBtn = Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("RefreshBtn").GetComponent<Button>();
            }
            RefreshBtn.gameObject.SetActive(mNowPage == 0);
            RefreshBtn.transform.FindChild("Text").GetComponent<TextPic>().text = string.Format(GText.Get(210433), Money);
            // Only state 1 gets the active sprite.
            RefreshBtn.image.sprite = cMenuNoState == 1 ? MonoSingleton<UGUIManager>.Inst.GetSprite("but01") : MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
            RefreshBtn.onClick.RemoveAllListeners();

            // The listener reads cMenuNoState and cMenuNo when clicked, not when bound, so it
            // follows later slot changes.
            RefreshBtn.onClick.AddListener(() =>
            {
                if (cMenuNoState != 1) { return; }
                TPacket.PushByte((byte)(cMenuNo + 1));
                TPacket.SendBufToTemp();
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PathTaskRefresh, TPacket.TempBuf, null);
            });
        });
    }
    /// <summary>
    /// Applies a server update for one slot. DiskIdx is 1-based. If the slot is not in mActTranDic,
    /// nothing happens.
    /// </summary>
    public void UpdateSelectActTransport(byte DiskIdx, byte SelectIdx, UInt16 WarriorIdx, DateTime TDateTime)
    {
        sActTransport tempActTransport = new sActTransport();
        if (mActTranDic.TryGetValue(DiskIdx - 1, out tempActTransport))
        {
            tempActTransport.SelectIdx = SelectIdx;
            tempActTransport.WarriorIdx = WarriorIdx;
            tempActTransport.EndTime = TDateTime;
            // The entry is looked up and written back by DiskIdx - 1, so the update lands on the
            // slot the server reported.
            mActTranDic[DiskIdx - 1] = tempActTransport;
            // Gives the same results as GetSlotState's states 1, 2 and 3, but does not check
            // ExtendCount.
            byte state = 1;
            if (SelectIdx != 0)
            {
                state = 3;
                if (TimeSpan.Compare(new TimeSpan(TDateTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) > 0)
                {
                    state = 2;
                }
            }
            cTaskNo = (byte)Math.Max(SelectIdx - 1, SelectIdx);
            if (cMenuNoStateDic.ContainsKey(DiskIdx - 1))
            {
                cMenuNoStateDic[DiskIdx - 1] = state;
                cMenuNoState = cMenuNoStateDic[DiskIdx - 1];
            }

            // Redraws the refresh button and both page-0 lists with the new state, then lets the
            // countdown run again.
            SetRefreshBtn();
            Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.RefreshData();
            Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();
            TimeStop = false;
        }
    }
    /// <summary>
    /// Rebuilds both slot dictionaries from a full transport list, then asks for the extension
    /// count so the lock states can be recomputed.
    /// </summary>
    public void GetActTransportInfo(List<sActTransport> tempList)
    {
        cMenuNoStateDic.Clear();
        mActTranDic.Clear();
        TimeStop = true;
        // This reply is asynchronous, so the loop below can run against the previous ExtendCount.
        // The slot states are then recomputed when the reply arrives.
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo((byte)136, (bool success, Dictionary<byte, sRoleCountInfo> infoAy) =>
        {
            ExtendCount = Convert.ToByte(infoAy[136].Now);
            ExtendMax = Convert.ToByte(infoAy[136].Max);
            foreach (KeyValuePair<int, sActTransport> pair in mActTranDic)
            {
                // Recomputes every slot state with the extension count that has just arrived.
                cMenuNoStateDic[pair.Key] = GetSlotState(pair.Key, pair.Value);
            }
            if (cMenuNoStateDic.ContainsKey(cMenuNo))
            {
                cMenuNoState = cMenuNoStateDic[cMenuNo];
                SetRefreshBtn();
                Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.RefreshData();
                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();
            }
        });

        // Slot keys follow list order, starting at 0.
        for (byte i = 0; i < tempList.Count; i++)
        {
            sActTransport tempActTransport = tempList[i];
            mActTranDic.Add(i, tempActTransport);
            cMenuNoStateDic.Add(i, GetSlotState(i, tempActTransport));
        }
        // The list must contain an entry at index cMenuNo, because the dictionary indexer throws
        // KeyNotFoundException otherwise.
        cMenuNoState = cMenuNoStateDic[cMenuNo];
        SetRefreshBtn();
        Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.RefreshData();
        Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();
        TimeStop = false;
    }
    /// <summary>
    /// A slot at or above ExtendCount is locked (0). For example, with ExtendCount 2, slots 0 and 1
    /// are open and slot 2 returns 0. An open slot is 1 with no task chosen, 2 while its end time
    /// is ahead, and 3 after that.
    /// </summary>
    byte GetSlotState(int slot, sActTransport tempActTransport)
    {
        byte state = 0;
        if (slot < ExtendCount)
        {
            state = 1;
            if (tempActTransport.SelectIdx != 0)
            {
                state = 3;
                if (TimeSpan.Compare(new TimeSpan(tempActTransport.EndTime.Ticks), new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks)) > 0)
                {
                    state = 2;
                }
            }
        }
        return state;
    }
    /// <summary>
    /// Rebuilds the support list from the server, leaving out the player's own escort. It then
    /// requests the owners' basic info, sending the category 36, the count and each ManID.
    /// </summary>
    public void GetActSupporttInfo(List<sActSupport> mActSupportList)
    {
        // Works on a copy of the list that was passed in.
        List<sActSupport> tempActSupport = new List<sActSupport>(mActSupportList);
        RoleInfoList.Clear();
        for (UInt16 i = 0; i < tempActSupport.Count; i++)
        {
            RoleInfo tempRoleinfo = new RoleInfo();
            tempRoleinfo.mActSupport = tempActSupport[i];
            tempRoleinfo.mSimpleInfo = new sSimpleInfo();
            if (tempRoleinfo.mActSupport.ManID == Singleton<GPlayerData>.Inst.ManID) { continue; }
            RoleInfoList.Add(tempRoleinfo);
        }
        Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("TextWarn").gameObject.SetActive(RoleInfoList.Count == 0 && mNowPage == 1);

        // An empty list sends no request and only clears the page-1 list if that page is showing.
        if (RoleInfoList.Count == 0)
        {
            if (mNowPage == 1)
            {
                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.CommonExpand(0);
                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.MoveToSomeOneForOneUnit(0);
                Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();
            }
            return;
        }
        TPacket.PushByte((sbyte)36);
        TPacket.PushByte((byte)RoleInfoList.Count);

        for (UInt16 i = 0; i < RoleInfoList.Count; i++)
        {
            RoleInfo tempRoleInfo = RoleInfoList[i];
            TPacket.PushDWord(tempRoleInfo.mActSupport.ManID);
        }
        GSocket.SendMsg(1, 5, true, null);

    }
    /// <summary>
    /// Attaches the owners' basic info by position. Entry i of infoAy goes to RoleInfoList[i], so
    /// the order must match the ManIDs sent by GetActSupporttInfo.
    /// </summary>
    public void GetSupportRoleInfo(sSimpleInfo[] infoAy)
    {
        for (byte i = 0; i < infoAy.Length; i++)
        {
            RoleInfo tempRoleinfo = new RoleInfo();
            // RoleInfo is a struct, so the list element is copied, changed and written back.
            // Changing the copy alone would leave the list unchanged.
            tempRoleinfo = RoleInfoList[i];
            tempRoleinfo.mSimpleInfo = infoAy[i];
            RoleInfoList[i] = tempRoleinfo;
        }
        if (mNowPage == 1)
        {
            Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.CommonExpand(RoleInfoList.Count);
            Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.MoveToSomeOneForOneUnit(0);
            Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();
        }
    }
    /// <summary>
    /// Updates the countdown of the running task on page 0. When it reaches zero, it stops the
    /// countdown and requests the transport data again (kind 2).
    /// </summary>
    public void UpdateTime()
    {
        if (TimeStop) { return; }
        if (mNowPage == 0 && cMenuNoState == 2)
        {
            sActTransport tempActTransport = new sActTransport();
            if (mActTranDic.TryGetValue(cMenuNo, out tempActTransport))
            {
                // The check makes sure the slot's chosen task is the row whose time text was
                // captured in UpdateUnit.
                if (tempActTransport.SelectIdx == cTaskNo + 1)
                {
                    if ((tempActTransport.EndTime - Singleton<GData>.Inst.ServerDateTime).TotalSeconds <= 0)
                    {
                        string sTime = string.Format(" {0:00}:{1:00}", 0, 0);
                        TextTime.text = String.Format(GText.Get(210431), sTime);
                        TimeStop = true;
                        UpdateActDataInfo((byte)2);
                    }
                    else
                    {
                        // Minutes and Seconds are the parts of the remaining time, so 4 minutes 9
                        // seconds left shows as " 04:09".
                        string sTime = string.Format(" {0:00}:{1:00}", (tempActTransport.EndTime - Singleton<GData>.Inst.ServerDateTime).Minutes, (tempActTransport.EndTime - Singleton<GData>.Inst.ServerDateTime).Seconds);
                        TextTime.text = String.Format(GText.Get(210431), sTime);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fills SupportBoxList from ArchSys.BoxID, skipping any ID whose achievement lookup returns ID
    /// 0.
    /// </summary>
    public void SupportBoxInitData()
    {
        SupportBoxList.Clear();
        for (UInt16 i = 0; i < Singleton<ArchSys>.Inst.BoxID.Length; i++)
        {
            sAchievement tempAchievement = Singleton<GData>.Inst.GetArchID(Singleton<ArchSys>.Inst.BoxID[i]);
            if (tempAchievement.ID == 0) { continue; }
            SupportBoxList.Add(tempAchievement);
        }
    }
    /// <summary>
    /// Resets the page and slot, so the screen opens next time on page 0 with slot 0.
    /// </summary>
    public void CloseUI()
    {
        mNowPage = 0;
        cMenuNo = 0;
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }
    /// <summary>
    /// Shows the info page, hides the title page, resets the three scroll lists, then starts
    /// loading data.
    /// </summary>
    public void InitUI()
    {
        Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.SetActive(true);
        Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.SetActive(false);
        Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.Init();
        Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.Init();
        Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.Init();
        InitActDate();
    }
    /// <summary>
    /// Starts two requests that run independently. One refreshes the activity and then asks for the
    /// transport data (kind 2). The other fetches the support price, builds the boxes, asks for the
    /// support count and then asks for the support list (kind 3).
    /// </summary>
    void InitActDate()
    {
        Singleton<ActiveSys>.Inst.Send_UpdateActive(36, (bool success, ActivePackage activePackage) =>
        {
            if (success)
            {
                UpdateActDataInfo(2);
            }
        });

        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.PathTaskSupport, (bool success, EUISell[] id) =>
        {
            MoneyMax = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[0]);
            SupportBoxInitData();
            Singleton<RoleCountSys>.Inst.Send_RoleCountInfo((byte)40, GetSupportCount);
            UpdateActDataInfo(3);
        });
        // The page is drawn at once with whatever data is already held. The replies redraw it
        // later.
        SetPage(mNowPage);
    }
    /// <summary>
    /// Kinds 2 and 3 send the same one-byte request for activity 36, carrying the kind. Any other
    /// kind sends nothing.
    /// </summary>
    public void UpdateActDataInfo(byte kind)
    {
        switch (kind)
        {
            case 2:
                TPacket.PushByte(kind);
                TPacket.SendBufToTemp();
                Singleton<ActiveSys>.Inst.Send_PlayActive(36, TPacket.TempBuf);
                break;
            case 3:
                TPacket.PushByte(kind);
                TPacket.SendBufToTemp();
                Singleton<ActiveSys>.Inst.Send_PlayActive(36, TPacket.TempBuf);
                break;
        }
    }
    /// <summary>
    /// Pairs an escort to support with its owner's basic info. mSimpleInfo stays default until
    /// GetSupportRoleInfo fills it in.
    /// </summary>
    [Serializable]
    struct RoleInfo
    {
        public sActSupport mActSupport;
        public sSimpleInfo mSimpleInfo;
    }
}
