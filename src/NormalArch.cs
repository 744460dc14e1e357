/*
 * Runs the two-tab achievement screen: a category menu with that category's achievement entries
 * and a milestone bar, and a title list with the worn-title panel. InitUI resets the selection,
 * has ArchSys rebuild its tables, opens page 0, loads category 1 into gArchClassList and sets up
 * the three scroll views. The scroll views call UpdateUnit for each cell, which fills it according
 * to mNowPage and the cell object's name. Clicks are bound through SetButtonListen and routed to
 * the Button_* handlers, which send requests through ArchSys or move the highlight. The widgets,
 * the title list and the progress data all live on Singleton<ArchSys>.Inst; this class keeps only
 * the selection state and the filtered achievement list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class NormalArch : IArchUI, IArchUnit, IArchPage
{
	public const int BTN_COUNT = 2;
	/// <summary>
	/// Reads and writes the list stored on ArchUI, so the title scroll view and this class share
	/// one list; assigning replaces it there.
	/// </summary>
	public List<sAppellation> gTitleList
    {
        get
        {
            return Singleton<ArchSys>.Inst.ArchUI.gTitleList;
        }
        set
        {
            Singleton<ArchSys>.Inst.ArchUI.gTitleList = value;
        }
	}
	/// <summary>
	/// Copied from ArchUI when the field initializer runs, so ArchUI must already hold the tab
	/// buttons when NormalArch is constructed.
	/// </summary>
	public UI036_Arch.UI_MailButton[] mAptBtnObj = Singleton<ArchSys>.Inst.ArchUI.mAptBtnObj;
	/// <summary>
	/// 0 is the achievement page and 1 the title page; any other value leaves both page objects as
	/// they are and makes UpdateUnit do nothing.
	/// </summary>
	public byte mNowPage;
	/// <summary>
	/// Achievements of the selected category after platform filtering and sorting; a cell index
	/// from UpdateUnit or a button handler is an index into this list.
	/// </summary>
	private List<sAchievement> gArchClassList = new List<sAchievement>();
	/// <summary>
	/// Tells selectUpdate whether TitleSCRsys still needs Init; InitUI and CloseUI set it back to
	/// false.
	/// </summary>
	private bool mIsShow;

	/// <summary>
	/// Looked up by name on the first SetBarDownLine call and cached after that.
	/// </summary>
	private Slider m_sderRate;
	/// <summary>
	/// Zero-based index of the selected category; the category kind passed to GetArchClassData is
	/// cMenuNo + 1.
	/// </summary>
	private int cMenuNo;
	/// <summary>
	/// Index into gTitleList of the highlighted title row; EquipTitleBtnHandler sends this index.
	/// </summary>
	private int cTitleNo;

    private void SetAllInfo()
    {
        SetPage(mNowPage);
    }
    public void SetAllData()
    {
        // Categories are one-based, so menu index 0 loads kind 1.
        GetArchClassData((byte)(cMenuNo + 1));
    }

    /// <summary>
    /// Keeps each mArchObj entry whose archClass equals kind and whose OsVerion allows the current
    /// GConst.GAME_PLAYFORM, then sorts the result and rebuilds ArchSCRsys back at its first page.
    /// </summary>
    public void GetArchClassData(byte kind)
    {
        // Clearing first makes a repeated call replace the list rather than append to it.
        gArchClassList.Clear();
        for (int i = 0; i < Singleton<ArchSys>.Inst.mArchObj.Count; i++)
        {
            if (Singleton<ArchSys>.Inst.mArchObj[i].archClass != kind)
            {
                continue;
            }
            // Here continue skips the Add and break falls through to it. OsVerion 0 is never
            // listed, 1 and unknown values are always listed, 2 is left out on platform 2, and 3
            // is left out on platform 1.
            switch (Singleton<ArchSys>.Inst.mArchObj[i].OsVerion)
            {
                case 0:
                    continue;
                case 1:
                    break;
                case 2:
                    if (GConst.GAME_PLAYFORM == 2)
                    {
                        continue;
                    }
                    break;
                case 3:
                    if (GConst.GAME_PLAYFORM == 1)
                    {
                        continue;
                    }else
					{
						break;
					}
                default:
                    break;
            }
            gArchClassList.Add(Singleton<ArchSys>.Inst.mArchObj[i]);
        }
        gArchClassList.Sort((sAchievement r1, sAchievement r2) =>
        {
            return r1.Order.CompareTo(r2.Order);
        });
        // The final order comes from SortArch: unclaimed before claimed, then completed before not
        // completed, then ascending Order.
        gArchClassList.Sort(SortArch);
        RefreshCell(gArchClassList.Count, Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys);
    }

    /// <summary>
    /// Each later check overwrites result, so addFlag outranks archFlag and archFlag outranks
    /// Order. Example: x is completed but unclaimed with Order 5, and y is not completed with Order
    /// 1. The Order check gives 1, the archFlag check gives -1, and the addFlag values match, so x
    /// sorts before y.
    /// </summary>
    private int SortArch(sAchievement x, sAchievement y)
    {
        int result = 0;
        if (x.Order > y.Order)
        {
            result = 1;
        }
        else if (x.Order < y.Order)
        {
            result = -1;
        }

        if (GPlayerData.Inst.CheckFlagAy(x.archFlag) == false
    &&  GPlayerData.Inst.CheckFlagAy(y.archFlag) == true)
        {
            result = 1;
        }
        else if (GPlayerData.Inst.CheckFlagAy(x.archFlag) == true
    && GPlayerData.Inst.CheckFlagAy(y.archFlag) == false)
        {
            result = -1;
        }

        if (GPlayerData.Inst.CheckFlagAy(x.addFlag) == true
    && GPlayerData.Inst.CheckFlagAy(y.addFlag) == false)
        {
            result = 1;
        }
        else if (GPlayerData.Inst.CheckFlagAy(x.addFlag) == false
   && GPlayerData.Inst.CheckFlagAy(y.addFlag) == true)
        {
            result = -1;
        }

        return result;
    }

	#region 實作 IArchUI 相關
	/// <summary>
	/// mNowPage must be set before the other two calls, because both of them branch on it.
	/// </summary>
	public void SetPage(byte page)
	{
		mNowPage = page;
		UpdatePageObj();
		UpdatePageInfo();
	}

	private void UpdatePageObj()
	{
		// The tab buttons are refreshed first, so the red-dot handling for the title tab runs
		// whenever the page changes.
		UpdateAptPageBtn();
		switch (mNowPage)
		{
		case 0:
			Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.SetActive(true);
			Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.SetActive(false);
			break;
		case 1:
			Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.SetActive(false);
			Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.SetActive(true);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// BtnTxt is indexed by the button index, so this expects mAptBtnObj to hold no more than its
	/// two text IDs.
	/// </summary>
	private void UpdateAptPageBtn()
	{
		ushort[] BtnTxt = { 20513, 20514 };
		for (int i = 0; i < mAptBtnObj.Length; i++)
		{
			mAptBtnObj[i].Text.text = GText.Get(BtnTxt[i], new string[] { });
			if (i == mNowPage)
			{
				mAptBtnObj[i].Image_BG.color = GColor.Game_Color_1;
				mAptBtnObj[i].Text.color = GColor.Game_Color_1;
				mAptBtnObj[i].Image_now.gameObject.SetActive(true);
				// Opening the title tab clears the title dot once. The shared achievement hint and
				// the main-screen dot are cleared only when tab 0's dot is already hidden too.
				if (mNowPage == 1 && Singleton<ArchSys>.Inst.AppDot)
				{
					Singleton<ArchSys>.Inst.AppDot = false;
					mAptBtnObj[i].Dot.gameObject.SetActive(false);
					if (mAptBtnObj[0].Dot.gameObject.activeSelf == false)
					{
						 Singleton<HintSys>.Inst.showArchDot = false;
						Singleton<HintSys>.Inst.Refresh_G_RightDot();
						UI002_Main uiMain = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUINum.UI002_Main) as UI002_Main;
						uiMain.mArchDot.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				mAptBtnObj[i].Image_BG.color = GColor.Game_Color_91;
				mAptBtnObj[i].Text.color = GColor.Game_Color_91;
				mAptBtnObj[i].Image_now.gameObject.SetActive(false);
			}
		}
	}

	public void UpdatePageInfo()
	{
		switch (mNowPage)
		{
			case 0:
				UpdateInfoData();
			break;
			case 1:
				UpdateTitleData();
			break;
			default:
			break;
		}
	}

	/// <summary>
	/// The count text is written before SetBarDownLine because that method reads it back as a
	/// number to decide whether to show the bar.
	/// </summary>
	public void UpdateInfoData()
	{
        Singleton<ArchSys>.Inst.ArchUI.mCountText.text = Singleton<ArchSys>.Inst.GetArchTotal().ToString();
        Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("DownBar").transform.FindChild("L01").
			GetComponent<Text>().text = GText.Get(20517, new string[] { });
		SetBarDownLine();
	}

	/// <summary>
	/// cTitleNo is reset before SetTitleStatus, which uses it to choose the equip or unequip label.
	/// </summary>
	private void UpdateTitleData()
	{
        selectUpdate(Singleton<ArchSys>.Inst.ArchUI.HaveTog);
        cTitleNo = 0;
        Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("Down").transform.FindChild("L01").
			GetComponent<Text>().text = GText.Get(20519, new string[] { });
        Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("Down").transform.FindChild("Button").transform.FindChild("L01").
			GetComponent<Text>().text = GText.Get(20521, new string[] { });
        Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("Down").transform.FindChild("Toggle").transform.FindChild("L02").
			GetComponent<Text>().text = GText.Get(20520, new string[] { });
		SetTitleStatus();
	}

	/// <summary>
	/// Fetches the title list for the toggle state, moves owned titles to the front and sizes
	/// TitleSCRsys to the new count.
	/// </summary>
	public void selectUpdate (Toggle toggle)
	{
		gTitleList.Clear ();
		gTitleList = Singleton<ArchSys> .Inst.GetTitleList (toggle.isOn);
		byte temp = 0;
		// The swap keeps owned titles in their order but can reorder the rest. [A(no), B(yes),
		// C(no), D(yes)] becomes [B, A, C, D] and then [B, D, C, A].
		for (byte i = 0; i < gTitleList.Count; ++i)
		{
			if (GPlayerData.Inst.CheckFlagAy(gTitleList[i].appFlag))
			{
				sAppellation a = gTitleList [temp];
				sAppellation b = gTitleList [i];
				
				gTitleList [temp] = b;
				gTitleList [i] = a;
				temp++;
			}
		}
		
		// Init runs only on the first build after InitUI or CloseUI; later toggles only resize and
		// redraw the scroll view.
		if (!mIsShow) {
			Singleton<ArchSys>.Inst.ArchUI.TitleSCRsys.Init ();
			Singleton<ArchSys>.Inst.ArchUI.TitleSCRsys.CommonExpand (gTitleList.Count);
            Singleton<ArchSys>.Inst.ArchUI.TitleSCRsys.RefreshData();
			mIsShow = true;
		} else {
			Singleton<ArchSys>.Inst.ArchUI.TitleSCRsys.CommonExpand (gTitleList.Count);
            Singleton<ArchSys>.Inst.ArchUI.TitleSCRsys.RefreshData();
		}

        // Shows owned titles over all titles, as checkAppCount / mAppObj.Count.
        Singleton<ArchSys>.Inst.ArchUI.mTitleCountText.text = Singleton<ArchSys>.Inst.checkAppCount + " / " +
                                                              Singleton<ArchSys>.Inst.mAppObj.Count;

	}

	/// <summary>
	/// Fills the cell for index count. On page 0 the cell's ChapterObj name picks the data:
	/// "ArchObj" reads gArchClassList, "DownObj" reads the milestone list getArchCountList, and any
	/// other name is a category menu entry. On page 1 the cell is a row of gTitleList.
	/// </summary>
	public void UpdateUnit(int count, ref ArchUnit.ArchItem unit)
	{
		switch (mNowPage)
		{
		case 0:
			if (unit.ChapterObj.name == "ArchObj")
			{
				// Style and layout are set on every call, so an entry cell looks the same whatever
				// that cell showed before.
				unit.Text_Chapter.color = new Color32(162, 228, 97, 255);
				unit.Image_Chapter.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
				unit.Image_ArchImg.enabled = true;
				unit.Button_Reward.enabled = true;
				unit.Text_Chapter.fontSize = 24;
                unit.Button_Reward.GetComponent<RectTransform>().anchoredPosition = new Vector2(150,0);
                unit.Button_Chapter.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, 0);
                unit.Button_Chapter.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 60);
                unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().fontSize = 24;

				unit.Text_Time.text = string.Empty;
				unit.Text_Chapter.text = Singleton<GData>.Inst.GetBstring(EBstringKind.ArchTitle, gArchClassList[count].ID);
				// The progress string fills the {0} slot of the achievement's intro text.
				string nowStr = GetNowValue(count);
				unit.Text_Content.text = string.Format(Singleton<GData>.Inst.GetBstring(EBstringKind.ArchIntro, gArchClassList[count].ID), nowStr);
				// ImgID 1 and a failed sprite lookup both fall back to "bk156"; any other ID goes
				// through SetAchImgHandler, so 7 becomes "Ach_07".
				if (gArchClassList[count].ImgID == 1)
				{
					unit.Image_ArchImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk156");
				}
				else
				{
					unit.Image_ArchImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(SetAchImgHandler((int)gArchClassList[count].ImgID));
				}
				if (unit.Image_ArchImg.sprite == null)
				{
					unit.Image_ArchImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk156");
				}
				unit.Button_Reward.transform.FindChild("S03").GetComponent<Image>().sprite = GFunction.GetColorLvIcon(GFunction.GetItemColor(Singleton<GData>.Inst.GetPrize(gArchClassList[count].ItemID).Reward[0].ItemID));
				// A prize ID of 0 hides the reward icon and keeps the earlier icon setup out of
				// that branch.
				if (gArchClassList[count].ItemID == 0)
				{
					unit.Image_Reward.enabled = false;
				}
				else
				{
					sItemType zItem = Singleton<GData>.Inst.GetItemType(Singleton<GData>.Inst.GetPrize(gArchClassList[count].ItemID).Reward[0].ItemID);
					unit.Image_Reward.sprite = GFunction.GetItemIcon(Singleton<GData>.Inst.GetPrize(gArchClassList[count].ItemID).Reward[0].ItemID);
					unit.Title_add1.text = GFunction.GetShortenerNumber(Singleton<GData>.Inst.GetPrize(gArchClassList[count].ItemID).Reward[0].Num, true);
					ItemIconManager.SetMuitlImage(zItem.Kind, ref unit.MuitlImage);
					unit.StarLv.gameObject.SetActive(false);
				}
				uint txtData;
				byte btnCheck;
				// btnCheck is 1 for claimed, 2 for completed but unclaimed, and 3 for not
				// completed; txtData is the matching text ID.
				SetBtnUseStr(gArchClassList[count].archFlag, gArchClassList[count].addFlag, out btnCheck, out txtData);
			    
				unit.StatusOK.SetActive(false);
				if (btnCheck != 1) // 顯示是否完成
				{
					unit.Button_Chapter.gameObject.SetActive(true);
					unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().text = GText.Get(txtData, new string[] { });
					// A not-completed entry shows its status text on a disabled button. The colour
					// divided by 255 gives about (0.64, 0.89, 0.38, 1), the same green as the
					// Color32 title.
					if (btnCheck != 2)
					{
						unit.Image_Chapter.enabled = false;
						unit.Button_Chapter.enabled = false;
                        unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().color = new Color(162, 228, 97, 255f) / 255f;

					}
					else
					{
						unit.Image_Chapter.enabled = true;
                        unit.Button_Chapter.transform.FindChild("statusTxt").GetComponent<Text>().color = GColor.Game_Color_1;
						unit.Button_Chapter.enabled = true;
						// Only a claimable entry gets a click handler, which sends the claim
						// through Button_Chapter.
						SetButtonListen(ref unit.Button_Chapter, Button_Chapter, count);
					}
				}
				else
				{
					unit.StatusOK.SetActive(true);
					unit.Button_Chapter.gameObject.SetActive(false);
				}
				// The reward icon shows the item hint whatever state the entry is in.
				SetButtonListen(ref unit.Button_Reward, Button_Reward, count);
			}
			else if (unit.ChapterObj.name == "DownObj")
			{
                // r1 is the achievement total the milestone needs, the same value SetBarDownLine
                // compares with GetArchTotal.
                unit.Text_Chapter.text = Singleton<ArchSys>.Inst.getArchCountList[count].r1.ToString();
				uint txtData;
				byte btnCheck;
				SetBtnUseStr(Singleton<ArchSys>.Inst.getArchCountList[count].archFlag, Singleton<ArchSys>.Inst.getArchCountList[count].addFlag, out btnCheck, out txtData);
				// The default sprite and the stopped animation are set on every call; the claimed
				// branch swaps in "Item_01440" instead.
				unit.Image_Reward.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_01439");
				unit.Image_Reward.transform.GetComponent<Animator>().enabled = false;
                // This binds the reward preview first. A claimable milestone then rebinds the
                // button to Button_Chapter_Down, and the RemoveAllListeners in SetButtonListen
                // drops the preview.
                SetItemInfoDisplay(ref unit.Button_Chapter, Singleton<ArchSys>.Inst.getArchCountList[count].ItemID, count);
                unit.PrizeLight.Hide();
                if (btnCheck != 1)
				{
					if (btnCheck == 2)
					{//已開放未領取
						unit.Image_Reward.transform.GetComponent<Animator>().enabled = true;
                        unit.PrizeLight.Play();
						SetButtonListen(ref unit.Button_Chapter, Button_Chapter_Down, count);
					}
				}
				else
				{//已領取
					unit.Image_Reward.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_01440");
				}
			}
			else
			{
				// Category cells name themselves from AppellationCategory with a one-based ID.
				if (unit.LockObj != null)
				{
					unit.LockObj.SetActive(false);
				}
				unit.Text_Chapter.text = Singleton<GData>.Inst.GetBstring(EBstringKind.AppellationCategory, (uint)(count + 1));
				// A category past the end of checkMenuStatus returns before its status, highlight
				// and click handler are set.
				if (count >= Singleton<ArchSys>.Inst.checkMenuStatus.Length)
				{
					return;
				}
                unit.StatusOK.SetActive(Singleton<ArchSys>.Inst.checkMenuStatus[count]);
				if (cMenuNo == count)
				{
					unit.NowObj.SetActive(true);
				}
				else
				{
					unit.NowObj.SetActive(false);
				}
				SetButtonListen(ref unit.Button_Chapter, Button_Menu, count);
			}
			break;
		case 1:
			unit.Text_Chapter.text = Singleton<GData>.Inst.GetBstring(EBstringKind.AppellationName, gTitleList[count].ID);//名稱
			unit.Text_Content.text = Singleton<GData>.Inst.GetBstring(EBstringKind.AppellationDesc, gTitleList[count].ID);//說明
			// Titles the player does not own are greyed; owned ones use the normal colour with
			// yellow bonus lines.
			if (!GPlayerData.Inst.CheckFlagAy(gTitleList[count].appFlag))
			{
				unit.Text_Chapter.color = GColor.Game_Color_91;
				unit.Text_Content.color = GColor.Game_Color_91;
				unit.Title_add1.color = GColor.Game_Color_91;
				unit.Title_add2.color = GColor.Game_Color_91;
				unit.Image_ArchImg.color = GColor.Game_Color_91;
			}
			else
			{
				unit.Text_Chapter.color = GColor.Game_Color_0;
				unit.Text_Content.color = GColor.Game_Color_0;
				unit.Title_add1.color = new Color32(255, 232, 94, 255);
				unit.Title_add2.color = new Color32(255, 232, 94, 255);
				unit.Image_ArchImg.color = GColor.Game_Color_0;
			}
			if (cTitleNo == count)
			{
				unit.NowObj.SetActive(true);
			}
			else
			{
				unit.NowObj.SetActive(false);
			}
			// StatusOK marks the title being worn; a manTitleID of 0 means no title is worn.
			if (Singleton<ArchSys>.Inst.manTitleID == 0)
			{//目前沒有使用中的稱號
				unit.StatusOK.SetActive(false);
			}
			else if(Singleton<ArchSys>.Inst.manTitleID == gTitleList[count].ID)
			{//目前使用中
				unit.StatusOK.SetActive(true);
			}
			else
			{
				unit.StatusOK.SetActive(false);
			}
			// A bonus line appears only when both its kind and its amount are nonzero. Text 20733
			// is filled with the effect name followed by the amount.
			if (gTitleList[count].appAddKind1 != 0)
			{
				if (gTitleList[count].appAddNumer1 != 0)
				{
					unit.Title_add1.text = string.Format(GText.Get(20733, new string[] { }), GFunction.ItemEffect((byte)gTitleList[count].appAddKind1) + gTitleList[count].appAddNumer1);
				}
				else
				{
					unit.Title_add1.text = string.Empty;
				}
			}
			else
			{
				unit.Title_add1.text = string.Empty;
			}
			if (gTitleList[count].appAddKind2 != 0)
			{
				if (gTitleList[count].appAddNumer2 != 0)
				{
					unit.Title_add2.text = string.Format(GText.Get(20733, new string[] { }), GFunction.ItemEffect((byte)gTitleList[count].appAddKind2) + gTitleList[count].appAddNumer2);
				}
				else
				{
					unit.Title_add2.text = string.Empty;
				}
			}
			else
			{
				unit.Title_add2.text = string.Empty;
			}
			// Clicking a title row only highlights it; equipping goes through
			// EquipTitleBtnHandler.
			SetButtonListen(ref unit.Button_Chapter, Button_Chapter, count);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Returns the player's current progress for the achievement's condition type, such as friends,
	/// level or money; an unlisted condition returns an empty string.
	/// </summary>
	private string GetNowValue(int count)
	{
		string nowStr = string.Empty;
		switch (gArchClassList[count].condition)
		{
		case 3://擁有好友
			nowStr = Singleton<FriendsSys>.Inst.FriendsCount.ToString();
			break;
		case 6://玩家等級
			sLv2nExp4 curLv = GPlayerData.Inst.Level;
			nowStr = curLv.Lv.ToString();
			break;
		case 10://競技場最高名次
			// An arena place of 0 is shown as text 21132 instead of a number.
			if (Singleton<CelebrationActiveSys>.Inst.ArenaPlacesCount == 0)
			{
				nowStr = GText.Get(21132, new string[] { });
			}
			else
			{
				nowStr = Singleton<CelebrationActiveSys>.Inst.ArenaPlacesCount.ToString();
			}
			break;
		case 11://金錢
			uint curMoney = GPlayerData.Inst.Money;
			nowStr = curMoney.ToString();
			break;
		case 12://將領進階值
			byte mIdx = Singleton<FormationSys>.Inst.mNowChooseLvUnit;
			// Reads the advancement of the formation unit currently chosen in FormationSys, shown
			// one-based.
			int curGrowLv = Singleton<FormationSys>.Inst.mFormaLvUpAy[mIdx].Use.GrowLv + 1;
			nowStr = curGrowLv.ToString();
			break;
		case 15://目前取得成就總數
			uint curArchCount = Singleton<ArchSys>.Inst.GetArchTotal();
			nowStr = curArchCount.ToString();
			break;
		case 16://卡片張數
			byte mRarity = (byte)gArchClassList[count].r1;
			byte RoleKindCount = (byte)gArchClassList[count].r2;
			uint type = gArchClassList[count].r1;
			// r1 picks which count request is sent, and r2 is both the request argument and the
			// key looked up in the reply. nowStr is set only on success when that key is present.
			switch (type)
			{
			case 1://將領張數
				Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(RoleKindCount, delegate(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
				{
					sRoleCountInfo info;
					if (success && infoAy.TryGetValue(RoleKindCount, out info))
					{
						nowStr = info.Now.ToString();
					}
				});
				break;
			case 2://武力字數
				Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(RoleKindCount, delegate(bool success, Dictionary<byte, sRoleWordCountInfo> infoAy)
				{
					sRoleWordCountInfo info;
					if (success && infoAy.TryGetValue(RoleKindCount, out info))
					{
						nowStr = info.Now.ToString();
					}
				});
				break;
			case 3://智力字數
				Singleton<RoleCountSys>.Inst.Send_RoleDWordCountInfo(RoleKindCount, delegate(bool success, Dictionary<byte, sRoleDWordCountInfo> infoAy)
				{
					sRoleDWordCountInfo info;
					if (success && infoAy.TryGetValue(RoleKindCount, out info))
					{
						nowStr = info.Now.ToString();
					}
				});
				break;
			}
			break;
		case 17://顯示將領指定以上進化等級次數
			nowStr = GFunction.GetAboveGrowLvItemCount((byte)gArchClassList[count].r1).ToString();
			break;
		case 18://取得指定稀有度將領張數
			type = Singleton<GPlayerData>.Inst.GetWarriorRarityCount((byte)gArchClassList[count].r1, false);
			nowStr = type.ToString();
			break;
		case 19://取得指定同盟英雄張數
			nowStr = Singleton<GPlayerData>.Inst.GetWarriorOfficerCount((byte)gArchClassList[count].r1, false).ToString();
			break;
		case 20://取得指定品階將領張數
			nowStr = Singleton<GPlayerData>.Inst.GetWarriorRankCount((byte)gArchClassList[count].r1, false).ToString();
			break;
		case 21: //取得指定等級將領張數
			nowStr = Singleton<GPlayerData>.Inst.GetWarriorLevelCount((byte)gArchClassList[count].r1).ToString();
			break;
		case 22: //取得指定星級將領張數
			nowStr = Singleton<GPlayerData>.Inst.GetWarriorStarCount((byte)gArchClassList[count].r1, false).ToString();
			break;
		case 23: //取得指定品質裝備張數
			nowStr = GFunction.GetAssignColorLvItemCount((byte)gArchClassList[count].r1).ToString();
			break;
		case 24:
            // Counts the set flags from 4001 to 4254 (the upper bound is exclusive), which is 254
            // flags.
            uint s = 4001;
            uint st = 4255;
            uint sNum = 0;
            for (uint stNum = s; stNum < st; ++stNum)
            {
                if (Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)stNum))
                {
                    sNum++;
                }
            }
			nowStr = sNum.ToString();
			break;
		case 25:
			nowStr = Singleton<GPlayerData>.Inst.GetTotalBattlePoint().ToString();
			break;
		case 28: //取得大於指定位階裝備張數
			nowStr = GFunction.GetAssignRankItemCount((byte)gArchClassList[count].r1).ToString();
			break;
		default:
			break;
		}
		return nowStr;
	}
	/// <summary>
	/// The ID is padded to at least two digits, so 7 gives "Ach_07" and 123 gives "Ach_123".
	/// </summary>
	private string SetAchImgHandler(int arcID)
	{
		string newColor = string.Format("Ach_{0}", arcID.ToString("00"));
		return newColor;
	}

	/// <summary>
	/// Sizes the milestone bar at 133 units per milestone and fills it by the achievement total.
	/// The fill is (t+1)/n for the first milestone t with total &lt;= r1, less (r1 - total)/(n *
	/// Add). Example: milestones 10, 20, 30 and 40 with a total of 15 give t = 1, Add = 10, 0.5 -
	/// 0.125 = 0.375.
	/// </summary>
	private void SetBarDownLine()
	{ 
		double unit = 133;

		if(m_sderRate == null)
		{			
			m_sderRate = ComponentUtil.GetComponent<Slider>("sderRate");
		}
		RectTransform re = m_sderRate.gameObject.GetComponent<RectTransform>();
		// Five milestones give a width of 665.
		re.sizeDelta = new Vector2((float)(Singleton<ArchSys>.Inst.getArchCountList.Count * unit), 50);
        m_sderRate.transform.position = re.position;
        m_sderRate.value = 0;

		// Reads the count text UpdateInfoData just wrote; a total of 0 hides the bar.
		if(Singleton<ArchSys>.Inst.ArchUI.mCountText.text.ToInt() != 0)
		{
            m_sderRate.gameObject.SetActive(true);
            // Starts full, so a total above every milestone leaves the bar at 1.
            m_sderRate.value = 1;
			// Add is the gap from milestone t to the next one. At the last milestone it keeps the
			// previous gap, or 1 if there is only one milestone.
			uint Add = 1;
			for(byte t = 0 ; t < Singleton<ArchSys>.Inst.getArchCountList.Count ; ++t)
			{
				if(t + 1 != Singleton<ArchSys>.Inst.getArchCountList.Count)
				{
					Add = Singleton<ArchSys>.Inst.getArchCountList[t + 1].r1 - Singleton<ArchSys>.Inst.getArchCountList[t].r1;
				}
				if(Singleton<ArchSys>.Inst.GetArchTotal() <= Singleton<ArchSys>.Inst.getArchCountList[t].r1)
				{
					if(Singleton<ArchSys>.Inst.GetArchTotal() == Singleton<ArchSys>.Inst.getArchCountList[t].r1 )
                    {
                        m_sderRate.value = (float)(t + 1) / (float)Singleton<ArchSys>.Inst.getArchCountList.Count;
					}
					else
					{
						float Cal = ((1f / Singleton<ArchSys>.Inst.getArchCountList.Count / (float)Add) * (Singleton<ArchSys>.Inst.getArchCountList[t].r1 - Singleton<ArchSys>.Inst.GetArchTotal()));
						float New = (float)(t + 1) / (float)Singleton<ArchSys>.Inst.getArchCountList.Count;
                        m_sderRate.value = (float)(New - Cal);
					}
					break;
				}
			}
		}
		else
		{
			m_sderRate.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Opens the reward box listing every reward of prize Idx, with the milestone threshold r1
    /// formatted into text 21564.
    /// </summary>
    private void SetItemInfoDisplay(ref Button Btn, ushort Idx, int index)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(delegate ()
        {
            List<sPrizeReward> rewards = new List<sPrizeReward>(Singleton<GData>.Inst.GetPrize(Idx).Reward);
            Singleton<RewardBoxSys>.Inst.SetRewards(rewards);
            Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(28042, new string[] { }),string.Format(GText.Get(21564, new string[] { }),Singleton<ArchSys>.Inst.getArchCountList[index].r1),string.Empty);
        });
    }

    /// <summary>
    /// Removing the old listeners first means a button fires only the handler from its latest
    /// binding; index is captured separately on each call.
    /// </summary>
    private void SetButtonListen(ref Button btn, Action<int> CallBtnFun, int index)
	{
		btn.onClick.RemoveAllListeners();
		btn.onClick.AddListener(delegate()
		{
			CallBtnFun.Invoke(index);
		});
	}

	/// <summary>
	/// Page 0 sends the claim request for the entry's achievement ID. Page 1 moves the highlight,
	/// refreshes the worn-title panel and redraws the rows so NowObj follows.
	/// </summary>
	public void Button_Chapter(int index)
	{
		switch (mNowPage)
		{
			case 0:
				Singleton<ArchSys>.Inst.Send004_015(gArchClassList[index].ID);
			break;
			case 1:
				cTitleNo = index;
				SetTitleStatus ();
                Singleton<ArchSys>.Inst.ArchUI.TitleSCRsys.RefreshData ();
			break;
			default:
			break;
		}
	}

	public void Button_Reward(int index)
	{
		// Shows the hint for the first reward item of the entry's prize.
		GFunction.ItemHint(Singleton<GData>.Inst.GetPrize(gArchClassList[index].ItemID).Reward[0].ItemID);
	}

	/// <summary>
	/// Claims the milestone reward using the milestone's own ID.
	/// </summary>
	public void Button_Chapter_Down(int index)
	{
		Singleton<ArchSys>.Inst.Send004_015(Singleton<ArchSys>.Inst.getArchCountList[index].ID);
	}

	/// <summary>
	/// With no title worn it shows text 21560 and the S03 placeholder and hides both badges.
	/// Otherwise it pushes the worn title to PlayerManager, sets the name and colour, and shows the
	/// badge "Appe_NNN", so 5 becomes "Appe_005".
	/// </summary>
	public void SetTitleStatus()
	{//顯示稱號
		if (Singleton<ArchSys>.Inst.manTitleID == 0)
		{//目前沒有使用中的稱號
			Singleton<ArchSys>.Inst.ArchUI.mTitleNameText.text = GText.Get(21560, new string[] { });
			Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("title1").transform.FindChild("S01").gameObject.SetActive(false);
			Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("title1").transform.FindChild("S02").gameObject.SetActive(false);
			Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("S03").gameObject.SetActive(true);
		}
		else
		{
			MonoSingleton<PlayerManager>.Inst.PlayerChangeTitle(GPlayerData.Inst.ManID, Singleton<ArchSys>.Inst.manTitleID);
			sAppellation msg = GData.Inst.GetAppAI(Singleton<ArchSys>.Inst.manTitleID);
			Singleton<ArchSys>.Inst.ArchUI.mTitleNameText.color = GColor.GetColor(msg.textColor);
			Singleton<ArchSys>.Inst.ArchUI.mTitleNameText.text = Singleton<GData>.Inst.GetBstring(EBstringKind.AppellationName, msg.ID);
			Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("S03").gameObject.SetActive(false);
			if (msg.appImgID != 0)
			{//專用徽章
				Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("title1").transform.FindChild("S01").gameObject.SetActive(true);
				Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("title1").transform.FindChild("S02").gameObject.SetActive(true);
				string titlename = string.Format("Appe_{0}", msg.appImgID.ToString("000"));
				Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("title1").transform.FindChild("S01").GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(titlename);
				Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("title1").transform.FindChild("S02").GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(titlename);
			}
			else
			{
				Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("title1").transform.FindChild("S01").gameObject.SetActive(false);
				Singleton<ArchSys>.Inst.ArchUI.mTitlePageObj.transform.FindChild("LeftSpr").transform.FindChild("title1").transform.FindChild("S02").gameObject.SetActive(false);
			}
		}

        Singleton<ArchSys>.Inst.ArchUI.mAddValueText.text = SetAddValue(); // 屬性加值 及 效果文字敘述
											
		// The bounds check handles an empty list. The button says unequip only when the
		// highlighted title is the one being worn.
		if (cTitleNo < gTitleList.Count && gTitleList[cTitleNo].ID == Singleton<ArchSys>.Inst.manTitleID)
		{
            Singleton<ArchSys>.Inst.ArchUI.TitleBtn.transform.FindChild("L01").GetComponent<Text>().text = GText.Get(20880, new string[] { }); // 按鈕卸除稱號
		}
		else
		{
            Singleton<ArchSys>.Inst.ArchUI.TitleBtn.transform.FindChild("L01").GetComponent<Text>().text = GText.Get(20521, new string[] { }); // 按鈕裝備稱號
		}
	}
	
	/// <summary>
	/// Reloads the chosen category, which also resets ArchSCRsys to its first page, then redraws
	/// the menu so its highlight moves.
	/// </summary>
	public void Button_Menu(int index)
	{
		cMenuNo = index;
        GetArchClassData((byte)(cMenuNo + 1));
        Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.RefreshData();
	}

	private void RefreshCell(int count, InfiniteScrollSys ReScroll)
	{
		// Uses Unity's object truth test, so a missing or destroyed scroll view is skipped.
		if(ReScroll)
		{
			ReScroll.Init();
			ReScroll.CommonExpand(count);
			ReScroll.RefreshData();
			ReScroll.ResetPage();
		}
	}

	/// <summary>
	/// addFlag is checked only when archFlag is set, so an unfinished achievement reports 3
	/// whatever addFlag holds.
	/// </summary>
	private void SetBtnUseStr(ushort archFlag, ushort addFlag, out byte btnCheck, out uint strData)
	{
		if (GPlayerData.Inst.CheckFlagAy(archFlag))// 已完成
		{
			if (GPlayerData.Inst.CheckFlagAy(addFlag))
			{
				btnCheck = 1;
				strData = 20009; //按鈕上文字-已領取
			}
			else
			{
				btnCheck = 2;
				strData = 20515; //按鈕上文字-未領取
			}
		}
		else
		{
			btnCheck = 3;
			strData = 20516; //按鈕上文字-未達成
		}
	}

	public void EquipTitleBtnHandler()
	{
		// The request carries the list index cTitleNo, not the title ID.
		Singleton<ArchSys>.Inst.Send004_118(cTitleNo);
	}

	/// <summary>
	/// Adds up both bonus slots of every owned title in the current gTitleList by kind, so the
	/// toggle state changes the total. Example: owned titles (kind 3 +5, kind 0 +0) and (kind 3 +2,
	/// kind 4 +1) give kinds [3, 0, 4] with sums [7, 0, 1], and two lines are printed.
	/// </summary>
	public string SetAddValue()
	{
		string addValue = string.Empty;
		List<int> kind = new List<int>();
		List<int> count = new List<int>();
		for (int i = 0; i < gTitleList.Count; i++)
		{
			if (!GPlayerData.Inst.CheckFlagAy(gTitleList[i].appFlag))
			{
				continue;
			}
			if (!kind.Contains(gTitleList[i].appAddKind1))
			{
				kind.Add(gTitleList[i].appAddKind1);
				count.Add(gTitleList[i].appAddNumer1);
			}else
			{
				for (int j = 0; j < kind.Count; j++)
				{
					if (kind[j] == gTitleList[i].appAddKind1)
					{
						count[j] = count[j] + gTitleList[i].appAddNumer1;
						break;
					}
				}
			}
			if (!kind.Contains(gTitleList[i].appAddKind2))
			{
				kind.Add(gTitleList[i].appAddKind2);
				count.Add(gTitleList[i].appAddNumer2);
			}else
			{
				for (int j = 0; j < kind.Count; j++)
				{
					if (kind[j] == gTitleList[i].appAddKind2)
					{
						count[j] = count[j] + gTitleList[i].appAddNumer2;
						break;
					}
				}
			}
		}
		for (int i = 0; i < kind.Count; i++)
		{
			// Kind 0 is summed like any other kind but never printed.
			if (kind[i] != 0)
			{
				addValue = addValue +string.Format(GText.Get(20733, new string[] { }),GFunction.ItemEffect((byte)kind[i]) + count[i].ToString()+ "\n");
			}
		}
		// Text 21415 shows only when no owned title is listed. If the owned titles have only
		// kind-0 bonuses, the result is an empty string.
		if (kind.Count == 0)
		{
			addValue = GText.Get(21415, new string[] { });
		}
		return addValue;
	}

	/// <summary>
	/// Resets the page state so the next InitUI starts on the first tab and category, with the
	/// owned-only toggle off. The toggle is reset without its selectUpdate: the title list is
	/// rebuilt when the title page shows again (a refresh of the hidden list threw).
	/// </summary>
	public void CloseUI()
	{
		cMenuNo = 0;
		cTitleNo = 0;
		mNowPage = 0;
		mIsShow = false;
        Singleton<ArchSys>.Inst.ArchUI.HaveTog.SetIsOnWithoutNotify(false);
		MonoSingleton<UGUIManager>.Inst.LastPage();
	}
	/// <summary>
	/// Must run before the page is used. It sets the info-page widgets and resets the page and
	/// category, ArchSys rebuilds its tables, page 0 is shown (which sets the bar), category 1 is
	/// loaded, and the three scroll views are built.
	/// </summary>
	public void InitUI()
	{
		Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("DownBar").gameObject.SetActive(true);
		Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("TextExplain").gameObject.SetActive(false);
		Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("TextWarn").gameObject.SetActive(false);
		Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("RefreshBtn").gameObject.SetActive(false);
		Singleton<ArchSys>.Inst.ArchUI.mInfoPageObj.transform.FindChild("Panel_Lift").gameObject.SetActive(true);
		mNowPage = 0;
		cMenuNo = 0;
		
		//清空表資料並登入資料
		Singleton<ArchSys>.Inst.SetAllData();

		SetAllInfo();
		SetAllData();
		// Makes the first visit to the title page run TitleSCRsys.Init.
		mIsShow = false;
		 
        Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.Init();
        Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.CommonExpand(gArchClassList.Count);
        Singleton<ArchSys>.Inst.ArchUI.ArchSCRsys.RefreshData();
        Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.Init();
        // The menu has one cell for each of classMax categories.
        Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.CommonExpand(Singleton<ArchSys>.Inst.classMax);
        Singleton<ArchSys>.Inst.ArchUI.MenuSCRsys.RefreshData();
        Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.Init();
        Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.CommonExpand(Singleton<ArchSys>.Inst.getArchCountList.Count);
        // The milestone list is scrolled to the position ArchSys reports before it is redrawn.
        Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.MoveToSomeOneForOneUnit(Singleton<ArchSys>.Inst.CheckArchDownPos());
        Singleton<ArchSys>.Inst.ArchUI.DownSCRsys.RefreshData();
	}

	#endregion

}
