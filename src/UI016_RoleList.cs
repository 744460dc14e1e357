/*
 * Shows the player's warriors in a scrolling list with two per row, and the same list serves
 * several screens, picked by mUIKind. Opening goes through one of the OnShow overloads. Each picks
 * the mode, asks WarriorSys to rebuild its filtered warrior list, then sizes the scroll view with
 * InitDragPanel and refreshes it. The scroll system calls SetData for each visible cell, which
 * maps row and column to a position in that filtered list, fills the cell from player data and
 * gives it a click action that depends on the mode. Grade tab clicks go through ChangeShowKind,
 * which refilters and rebuilds the list the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI016_RoleList : BaseUGUI {
    /// <summary>
    /// References to one cell's child objects, filled in by ResetBtn.
    /// </summary>
    public struct WarriorUnit {
        public GameObject self;
        public Text Lv;
        public Text Name;
        public Text State;
        public Image Icon;
    }
    [SerializeField]
    private InfiniteScrollSys mScrollSys;
    /// <summary>
    /// Position the scroll view jumps to when the list opens; depending on the mode it comes from
    /// WarriorSys.NowRoleListIdx or from pageAy[1].
    /// </summary>
    byte mNowManIdx = 0;

    /// <summary>
    /// The values match pageAy[0] in OnShow(int[]), running 1 to 8; defultPublic gets 8 implicitly
    /// because it follows Faction_Dispatch = 7.
    /// </summary>
    public enum eUIKind
    {
        Warrior = 1,
        Formation = 2,
        Formation_Change = 3,
        Rank_Up = 4,
        Formation_LvUp =5,
        WarriorStar =6,
        Faction_Dispatch =7,
        defultPublic ,
    }
    eUIKind mUIKind = eUIKind.Warrior;
	/// <summary>
	/// Number of grade tabs; it matches the six tab names B01 to B06 that ChangeShowKind
	/// recognises.
	/// </summary>
	public const int APT_BTN_COUNT = 6;
    /// <summary>
    /// Warriors per scroll row: SetData and ResetBtn turn row and column into a flat index as row *
    /// 2 + column, and InitDragPanel divides by the float copy below so the row count can round up.
    /// </summary>
    public const byte WAR_ROW_COUNT = 2;
    public const float FLOAT_WAR_ROW_COUNT = 2;
    [SerializeField]
    private Button[] mAptBtnObj = new Button[UI016_RoleList.APT_BTN_COUNT];
    WarriorSys.ShowAptKind mShowAptKind = WarriorSys.ShowAptKind.All;

    public Text mLeftBtnText;
    public Text mWarriorNumText;
    /// <summary>
    /// 表示 进阶 兵权 展示
    /// </summary>
    public byte mNowRankIdx =0 ;

    /// <summary>
    /// Slot passed to SetRankUP when a cell is clicked in Rank_Up or WarriorStar mode; taken from
    /// pageAy[2].
    /// </summary>
    byte RankSelectPos = 0;
    /// <summary>
    /// Entry of FormationSys.mFormaLvUpAy that receives the clicked warrior in Formation_LvUp mode;
    /// taken from pageAy[1].
    /// </summary>
    byte FormationLvPos = 0;

    /// <summary>
    /// Limit passed with the grade to UpdateWarriorArmsList in Faction_Dispatch mode; taken from
    /// pageAy[3].
    /// </summary>
    byte ArmsLimit = 0;

    /// <summary>
    /// 是否激活派驻页面中的_品阶选择按钮
    /// </summary>
    bool AptPageBtnActive;
    /// <summary>
    /// Cell references indexed as row * WAR_ROW_COUNT + column, filled by ResetBtn.
    /// </summary>
    WarriorUnit[] mWarriorUnit;

    /// <summary>
    /// Fills one reused cell from its row (count) and column (num). For example, row 3 column 1
    /// gives ID 7, the eighth entry of WarriorSys's current filtered list. An ID past the end of
    /// the list, or an entry that maps to INVALID_8_VALUE, leaves WarriorInfo with ID 0, and the
    /// cell is hidden.
    /// </summary>
    public void SetData(int count, int num, ref RoleListUnit.SRoleListUnit unit)
    {
        byte ID = (byte)((count * WAR_ROW_COUNT) + num);
        byte manIdx = GData.INVALID_8_VALUE;
        // The red dot is cleared first because cells are reused; only Warrior mode turns it back
        // on below.
        unit.Dot.SetActive(false);

        // A default record has ID 0, which the check below treats as an empty slot.
        sSaveMan WarriorInfo = new sSaveMan();
        if (ID < Singleton<WarriorSys>.Inst.GetWarriorDataCount())
        {
            manIdx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx(ID);
            if (manIdx != GData.INVALID_8_VALUE)
                WarriorInfo = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        }
        // An empty slot hides both the warrior object and the null object, so nothing shows in
        // that cell.
        if (WarriorInfo.ID == 0)
        {
            unit.WarriorObj.SetActive(false);
            unit.NullObj.SetActive(false);

        }
        else
        {
            unit.WarriorObj.SetActive(true);
            unit.NullObj.SetActive(false);
            sWarriorType mData = Singleton<GData>.Inst.GetWarriorData(WarriorInfo.ID);
            unit.Icon.sprite = GFunction.GetWarriorIcon(WarriorInfo.ID);
            unit.Name.color = GFunction.GetWarColorLv(mData.Rarity);
            unit.Apt.sprite = GFunction.GetColorLvIcon((byte)(mData.Rarity+1));
            unit.Level.text = string.Format(GText.Get(20008u), WarriorInfo.Level.Lv);
            unit.Nation.color = GColor.GetNationColor(mData.Nation);
            unit.Job.text = GFunction.GetJobStr(mData.Job);
            unit.Rank.sprite = GFunction.GetRankStarIcon(WarriorInfo.Rank);
            unit.Ran2.sprite = GFunction.GetLvRankIcon(mData.Rank);
            
            // The player's own character shows the player's name and hides the nation block; other
            // warriors show their table name and nation.
            if(Singleton<WarriorSys>.Inst.IsPlayer(manIdx))
            {
                unit.Nation.transform.parent.gameObject.SetActive(false);
                unit.Name.text = Singleton<GPlayerData>.Inst.Name;
            }
            else
            {
                unit.Nation.transform.parent.gameObject.SetActive(true);
                unit.Rank.transform.parent.gameObject.SetActive(true);
                unit.Name.text = GText.Get(mData.Name);
                unit.Nation.text = GFunction.GetNationStr(mData.Nation);
            }
            var mUnitObj = unit.WarriorObj.GetComponent<Button>();
            // The scroll view reuses this button for other warriors and modes, so old listeners
            // are removed first. Otherwise one click would also run the actions of warriors the
            // cell showed before.
            mUnitObj.onClick.RemoveAllListeners();
            switch (mUIKind)
            {
				case eUIKind.Warrior:
                    // The training dot flag is cleared before the warrior's dot state is read for
                    // this cell.
                    Singleton<TrainOverviewSys>.Inst.ClearDotFlag();
                    unit.Dot.SetActive(Singleton<WarriorSys>.Inst.GetWarriorDot(manIdx, true));
                    mUnitObj.onClick.AddListener( ( )=>
                    {Singleton<WarriorSys>.Inst.OpenWarriorUI(manIdx);});
                    break;
                case eUIKind.Formation:
                    // In the formation modes only warriors in COMMON or BATTLE state get a click
                    // action; others still show their state but clicking does nothing.
                    if (WarriorInfo.State == (byte)WarriorSys.WarriorState.COMMON || WarriorInfo.State == (byte)WarriorSys.WarriorState.BATTLE)
                    {
                        byte NowTeam = Singleton<FormationSys>.Inst.GetNowTeampTeam();
                        sBattlePosAy FormationMan = Singleton<FormationSys>.Inst.GetFormation(NowTeam);
                        // Works out the state from the current team's formation: BATTLE once
                        // manIdx is found in batMan (the loop stops there), COMMON otherwise. The
                        // result drives the state text and colour set at the end of this method.
                        for (int i = 0; i < FormationMan.batMan.Length; i++)
                        {
                            if (manIdx == FormationMan.batMan[i].WIdx)
                            {
                                WarriorInfo.State = (byte)WarriorSys.WarriorState.BATTLE;
                                break;
                            }
                            else
                                WarriorInfo.State = (byte)WarriorSys.WarriorState.COMMON;
                        }
                        mUnitObj.onClick.AddListener(() =>
                        {
                            Singleton<FormationSys>.Inst.SetNewFormation(manIdx);
                        });
                    }
                    break;
                case eUIKind.Formation_Change:
                    if (WarriorInfo.State == (byte)WarriorSys.WarriorState.COMMON || WarriorInfo.State == (byte)WarriorSys.WarriorState.BATTLE)
                    {
                        byte NowTeam = Singleton<FormationSys>.Inst.GetNowTeampTeam();
                        sBattlePosAy FormationMan = Singleton<FormationSys>.Inst.GetFormation(NowTeam);
                        for (int i = 0; i < FormationMan.batMan.Length; i++)
                        {
                            if (manIdx == FormationMan.batMan[i].WIdx)
                            {
                                WarriorInfo.State = (byte)WarriorSys.WarriorState.BATTLE;
                                break;
                            }
                            else
                                WarriorInfo.State = (byte)WarriorSys.WarriorState.COMMON;
                        }
                        mUnitObj.onClick.AddListener(() =>
                        {
                            Singleton<FormationSys>.Inst.SetChangeFormation(manIdx);
                        });
                    }
                    break;
                // Both modes share one action: the warrior and RankSelectPos go to SetRankUP.
                case eUIKind.WarriorStar:
                case eUIKind.Rank_Up:
                    mUnitObj.onClick.AddListener(() =>
                    {
                        Singleton<WarriorSys>.Inst.SetRankUP(manIdx, RankSelectPos);
                    });
                    break;
                case eUIKind.Formation_LvUp:
                    // The level-up screen is looked up once when the cell is filled, and the click
                    // handler below uses that instance.
                    var ui028 = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.FormationLvUp) as UI028_FormationLvUp;
                    mUnitObj.onClick.AddListener(()=>{
                        // Before placing the warrior, it is removed from any level-up slot it
                        // already holds: that slot is reset, its UI is updated and its model is
                        // hidden. This stops one warrior from filling two slots. The warrior then
                        // goes into FormationLvPos and the page closes.
                        for(int i = 0; i < Singleton<FormationSys>.Inst.mFormaLvUpAy.Length; ++i)
                        {
                            if((Singleton<FormationSys>.Inst.mFormaLvUpAy[i].WIdx == manIdx))
                            {
                                Singleton<FormationSys>.Inst.mFormaLvUpAy[i].WIdx = GData.INVALID_8_VALUE;
                                ui028.UpdateUI((byte)i);
                                RenderTextureManager.HideModel(i);
                            }
                        }
                        Singleton<FormationSys>.Inst.mFormaLvUpAy[FormationLvPos].WIdx = manIdx;
                        MonoSingleton<UGUIManager>.Inst.LastPage();
                    });
                break;
                case eUIKind.Faction_Dispatch:
                case eUIKind.defultPublic:
                    // The click records the chosen warrior in mLastRoleListSelect and raises
                    // CilckWarriorEvent, so whatever listens to that event decides what the
                    // selection does.
                    byte newManIdx= manIdx;
                    mUnitObj.onClick.AddListener(()=>
                    {
                        Singleton<WarriorSys>.Inst.mLastRoleListSelect = newManIdx;
                        Singleton<WarriorSys>.Inst.CilckWarriorEvent.Invoke();
                    });
                    break;
                default:
                    break;
            }
            // Uses WarriorInfo.State, which the formation modes above may have just recomputed.
            unit.State.text = GFunction.GetStateStr(WarriorInfo.State);
            unit.State.color = GColor.GetStateColor(WarriorInfo.State);
        }
    }
    /// <summary>
    /// The scroll system is set up once the UI has loaded, before any InitDragPanel call expands
    /// it.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mScrollSys.Init();
    }
    /// <summary>
    /// The row count rounds up: 5 warriors give CeilToInt(2.5) = 3 rows, and the spare cell in the
    /// last row is hidden by SetData. After resizing, WarriorSys.UpdateRoleListFlag is cleared.
    /// </summary>
    public void InitDragPanel()
    {
        int count = Singleton<WarriorSys>.Inst.GetWarriorDataCount();
        int anum = Mathf.CeilToInt((float)count / FLOAT_WAR_ROW_COUNT);
        
        mScrollSys.CommonExpand(anum);

        Singleton<WarriorSys>.Inst.UpdateRoleListFlag = false;
    }

    /// <summary>
    /// For each row object, finds children named WarriorUnit1 and WarriorUnit2, then their Text1,
    /// Text2, Text3 and Icon children. A missing cell is skipped, and a missing child leaves that
    /// field null.
    /// </summary>
    public void ResetBtn(GameObject[] objAy)
    {
        mWarriorUnit = new WarriorUnit[objAy.Length * WAR_ROW_COUNT+1];
        for (int i = 0; i < objAy.Length; i++)
        {
            for (int j = 0; j < WAR_ROW_COUNT; j++)
            {
                GameObject listBtn = GameObjectUtil.FindChildGameObjectByName(objAy[i], string.Format("WarriorUnit{0}", j + 1));
                if (listBtn == null)
                    continue;
                mWarriorUnit[i * WAR_ROW_COUNT + j].self = listBtn;
                
                var textObjs = GameObjectUtil.FindChildGameObjectByName(listBtn, "Text1");
                if (textObjs)
                    mWarriorUnit[i * WAR_ROW_COUNT + j].Lv = textObjs.GetComponent<Text>();
                textObjs = GameObjectUtil.FindChildGameObjectByName(listBtn, "Text2");
                if (textObjs)
                    mWarriorUnit[i * WAR_ROW_COUNT + j].Name = textObjs.GetComponent<Text>();
                textObjs = GameObjectUtil.FindChildGameObjectByName(listBtn, "Text3");
                if (textObjs)
                    mWarriorUnit[i * WAR_ROW_COUNT + j].State = textObjs.GetComponent<Text>();
                textObjs = GameObjectUtil.FindChildGameObjectByName(listBtn, "Icon");
                if (textObjs)
                    mWarriorUnit[i * WAR_ROW_COUNT + j].Icon = textObjs.GetComponent<Image>();
            }
        }
    }

    /// <summary>
    /// Returns to the previous page. Rank_Up first rebuilds WarriorSys's list unfiltered in Normal
    /// form, and WarriorStar in NoPlayer form, so the list left behind is no longer limited to this
    /// page's grade.
    /// </summary>
    public void LeftBtn()
    {
        switch (mUIKind)
        {
            case eUIKind.Warrior:
            case eUIKind.Formation:
            case eUIKind.Formation_Change:
                GoLastUI();
                break;
            case eUIKind.Rank_Up:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All,WarriorSys.OutListKind.Normal);
                GoLastUI();
                break;
            case eUIKind.WarriorStar:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.NoPlayer);
                GoLastUI();
                break;
            case eUIKind.Formation_LvUp:
            case eUIKind.Faction_Dispatch:
            case eUIKind.defultPublic:
                MonoSingleton<UGUIManager>.Inst.LastPage();
                break;
            default:
                break;
        }
    }

    void GoLastUI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// Resets WarriorSys's list for the rank modes as LeftBtn does. Then, in every mode, it sends
    /// the formation through FormationSys before going back.
    /// </summary>
    public void CloseUI()
    {
        switch (mUIKind)
        {
            case eUIKind.Rank_Up:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal);
                break;
            case eUIKind.WarriorStar:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.NoPlayer);
                break;
            default:
                break;

        }

        Singleton<FormationSys>.Inst.SendFormation();

        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    public MultiGroupManager mTagGroup;
    /// <summary>
    /// Maps the tab object's name to a grade; names B01 to B06 give All through RED, and any other
    /// name falls back to All. How the list is refiltered depends on the mode: the rank modes
    /// filter by mNowRankIdx, Formation_LvUp and defultPublic leave out the player,
    /// Faction_Dispatch applies ArmsLimit, and the other modes use the Normal list.
    /// </summary>
    public void ChangeShowKind(GameObject obj)
    {
        WarriorSys.ShowAptKind mAptKind;
        switch(obj.name)
        {
            case "B01":
                mAptKind = WarriorSys.ShowAptKind.All;
                break;
            case "B02":
                mAptKind = WarriorSys.ShowAptKind.GREEN;
                break;
            case "B03":
                mAptKind = WarriorSys.ShowAptKind.BLUE;
                break;
            case "B04":
                mAptKind = WarriorSys.ShowAptKind.PURPLE;
                break;
            case "B05":
                mAptKind = WarriorSys.ShowAptKind.GOLD;
                break;
            case "B06":
                mAptKind = WarriorSys.ShowAptKind.RED;
                break;
            default:
                mAptKind = WarriorSys.ShowAptKind.All;
                break;
        }

        mShowAptKind = mAptKind;

        switch (mUIKind)
        {
            case eUIKind.Rank_Up:
            case eUIKind.WarriorStar:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(mNowRankIdx, mAptKind);
                break;
            case eUIKind.Formation_LvUp:
            case eUIKind.defultPublic:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(mAptKind, WarriorSys.ShowKind.NoUse, WarriorSys.OutListKind.NoPlayer);
                break;
            case eUIKind.Faction_Dispatch:
                // When the dispatch page fixed a grade on opening, tab clicks are ignored and the
                // list is not rebuilt.
                if (AptPageBtnActive)
                {
                    return;
                }
                Singleton<WarriorSys>.Inst.UpdateWarriorArmsList(mAptKind, ArmsLimit);
                break;
            default:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(mAptKind, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal);
                break;
        }
        // After refiltering, the scroll view is resized, jumps to the top and is redrawn. All
        // grade tabs are made clickable again and the empty-list text is updated.
        InitDragPanel();

        mScrollSys.MoveToSomeOneForOneUnit(0);
        mScrollSys.RefreshData();
        UpdateAptPageBtn();
        UpdateNoWarriorText();
    }

    void UpdateAptPageBtn()
    {
        AptPageBtnInteractable(true);
    }

    void AptPageBtnInteractable(bool flag)
    {
        // The number of tabs toggled equals the number of ShowAptKind values, covering tab indices
        // 0 up to that count minus one.
        byte mFormationCount = (byte)System.Enum.GetValues(typeof(WarriorSys.ShowAptKind)).Length;
        for(byte i = 0; i < mFormationCount; i++)
        {
            mTagGroup.SetButtonInteractable(i, flag);
        }
    }

    /// <summary>
    /// Fills text 20146 with the owned warrior count and the player's WarriorNum.
    /// </summary>
    void UpdateWarriorNum()
    {
        mWarriorNumText.text = string.Format(GText.Get(20146u), Singleton<GPlayerData>.Inst.GetWarriorCount(), Singleton<GPlayerData>.Inst.WarriorNum);
    }

    /// <summary>
    /// Opening without parameters always resets to Warrior mode with no grade filter and the first
    /// tab selected. The scroll target comes from NowRoleListIdx halved and floored to a row (5
    /// gives 2), then converted by GetIdxByWarIdx.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if(isShow)
        {
            mTagGroup.OnTabBtnClickEvent(0);
            mNowManIdx = Singleton<WarriorSys>.Inst.NowRoleListIdx;
            mUIKind = eUIKind.Warrior;
            mShowAptKind = WarriorSys.ShowAptKind.All;
            UpdateAptPageBtn();
            Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal);
            UpdateUIBtn();
            InitDragPanel();
            mScrollSys.MoveToSomeOneForOneUnit(Singleton<WarriorSys>.Inst.GetIdxByWarIdx((ushort)Mathf.FloorToInt(mNowManIdx / 2f)));
            mScrollSys.RefreshData();
            UpdateWarriorNum();
            UpdateNoWarriorText();
        }
    }


	 
    /// <summary>
    /// pageAy[0] picks the mode, and the later entries depend on it. Modes 1 and 8 read a scroll
    /// index at [1]; modes 4 and 6 read a rank index at [1] and a slot at [2]; mode 5 reads a
    /// level-up slot at [1]; mode 7 reads a scroll index, a grade and an arms limit at [1] to [3].
    /// The array must hold that many entries. Mode 6 does not rebuild WarriorSys's list here, and
    /// an unknown mode keeps the previous mUIKind.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
       mTagGroup.OnTabBtnClickEvent(0);
       mShowAptKind = WarriorSys.ShowAptKind.All;
       UpdateAptPageBtn();
       switch (pageAy[0])
       {
           case 1:
               mUIKind = eUIKind.Warrior;
               mNowManIdx =( byte)pageAy[1];
               
               Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal);
               break;
           case 2:
               mUIKind = eUIKind.Formation;
               Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal);
               break;
           case 3:
               mUIKind = eUIKind.Formation_Change;

               Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal);
               break;
           case 4:
               mUIKind = eUIKind.Rank_Up;
               mNowRankIdx = (byte)pageAy[1];
               RankSelectPos = (byte)pageAy[2];
               Singleton<WarriorSys>.Inst.UpdateWarriorList(mNowRankIdx, WarriorSys.ShowAptKind.All);
               break;
           case 5:
               mUIKind = eUIKind.Formation_LvUp;
               Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.NoUse, WarriorSys.OutListKind.NoPlayer);

               mNowManIdx = 0;
                FormationLvPos = (byte)pageAy[1];
               
               break;
           case 6:
               mUIKind = eUIKind.WarriorStar;
               mNowRankIdx = (byte)pageAy[1];
               mNowManIdx = Singleton<WarriorSys>.Inst.NowRoleListIdx;
               RankSelectPos = (byte)pageAy[2];
               break;
           case 7:
               mUIKind = eUIKind.Faction_Dispatch;
               mNowManIdx = (byte)pageAy[1];
               mShowAptKind =( WarriorSys.ShowAptKind)pageAy[2];
               ArmsLimit = (byte)pageAy[3];
               // A grade other than All locks the tabs: the matching tab is selected using the
               // grade's numeric value as its index, and every tab is made non-interactive.
               AptPageBtnActive = mShowAptKind != WarriorSys.ShowAptKind.All;
               Singleton<WarriorSys>.Inst.UpdateWarriorArmsList(mShowAptKind, ArmsLimit);
               mTagGroup.OnTabBtnClickEvent((int)mShowAptKind);
               AptPageBtnInteractable(!AptPageBtnActive);
               break;
           case 8:
               mUIKind = eUIKind.defultPublic;
               Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.NoUse, WarriorSys.OutListKind.NoPlayer);
               mNowManIdx = (byte)pageAy[1];
               break;
           default:
               break;
       }
        UpdateUIBtn();
        InitDragPanel();
        mScrollSys.MoveToSomeOneForOneUnit(mNowManIdx);
        mScrollSys.RefreshData();
        UpdateWarriorNum();
        UpdateNoWarriorText();
    }
    public Text mNowWarText;



    /// <summary>
    /// The no-warrior text shows only when WarriorSys reports zero warriors.
    /// </summary>
    public void UpdateNoWarriorText()
    {
        if(Singleton<WarriorSys>.Inst.GetWariiorNum()==0)
        {
            mNowWarText.gameObject.SetActive(true);
        }
        else
        {
            mNowWarText.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Sets the left button's label from text 20003.
    /// </summary>
    void UpdateUIBtn()
    {
        switch (mUIKind)
        {
            case eUIKind.Warrior:
            case eUIKind.Formation:
            case eUIKind.Formation_Change:
            case eUIKind.Rank_Up:
                mLeftBtnText.text = GText.Get(20003u);
                break;
            default:
                mLeftBtnText.text = GText.Get(20003u);
                break;
        }
    }

    /// <summary>
    /// Resource name this UI loads from.
    /// </summary>
    public override string ResName { get { return "UI016"; } }
}
