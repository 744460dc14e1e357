/*
 * Drives a screen where the player picks one of five areas on a map and spends seek items or gold
 * money to seek warriors from that area's pool, which also shows a per-area famous level. OnShow
 * resets the current and selected area on first entry, builds the town and warrior cells once
 * through InitDragMain, then refreshes the preview, lock states, prices and hints, and sends area
 * level and famous-exp requests. The SeekWarriorSys singleton holds the shared selArea and curArea
 * fields: selArea tracks the clicked town, while curArea is the area every seek request and info
 * panel uses. Buttons pass an ESeekWarrior_OnClick index into OnClickEvent, where each seek path
 * checks the area range, item stock or gold, bag space and warrior capacity before sending. The
 * pool list is paged through UpdateUnit in rows of eight, starting with color-level list 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalviRoGame;
using UnityEngine;
using UnityEngine.UI;
using EUIType = EUINum;

/// <summary>
/// ResName "UI073" is both this page's resource name and the root of the hierarchy paths that
/// InitDragMain builds for ComponentUtil lookups.
/// </summary>
public class UI073_SeekWarrior : BaseUGUI
{
    private const byte AREA_DEFAULT = 0;
    private const byte MAX_PRIZE_NUM = 10;
    /// <summary>
    /// Number of warrior preview cells cloned in InitDragMain. ShowTownWarrior indexes these cells
    /// by position in list index 2 of the pool, so that list must hold at most this many entries.
    /// </summary>
    public const byte FREE_WARRIOR = 10;
    /// <summary>
    /// Number of color-level lists in mSeekWarriorListAy that UpdateUnit walks. Index MAX_COLORLV -
    /// 1, which is 2, is laid out first, then 1, then 0.
    /// </summary>
    public const int MAX_COLORLV = 3;
    /// <summary>
    /// Warriors per row in the info list. GetUnitNum rounds a list's count up to whole rows of this
    /// size, and ShowWarriorInfo multiplies the row index by it to find array positions.
    /// </summary>
    public const int WARRIOR_ROW_COUNT = 8;
    public const string WARRIOR_NAME = "({0})";
    /// <summary>
    /// Sprite names passed to UGUIManager.GetSprite to swap button backgrounds: orange and green
    /// for enabled buttons, gray for disabled ones.
    /// </summary>
    public const string BTN_ORANGE = "but01";
    public const string BTN_GREEN = "but02";
    public const string BTN_GRAY = "but04";
    /// <summary>
    /// Texture names loaded through TextureManager. CH1 to CH5 are assigned in order to the five
    /// entries of sAreaInfo, so the first one belongs to area 1.
    /// </summary>
    public const string SUDDEN_NPC_TEXTURE_NAME = "T_Ch_014";
    public const string MAP_TEXTURE_NAME = "T_004";
    public const string CH1_TEXTURE_NAME = "T_006_08";
    public const string CH2_TEXTURE_NAME = "T_006_11";
    public const string CH3_TEXTURE_NAME = "T_006_12";
    public const string CH4_TEXTURE_NAME = "T_006_02";
    public const string CH5_TEXTURE_NAME = "T_006_01";

    /// <summary>
    /// Used for the famous item count label in GetEXPInfo when the bag holds enough; otherwise that
    /// label is set to red.
    /// </summary>
    public static Color COLOR_FAMOUS = new Color(1f, 232f / 255f, 193f / 255f, 1f);
    /// <summary>
    /// Background tints with alpha 160/255, so the cell art stays partly visible under the color.
    /// ShowWarriorInfo and ShowColorBG pick one by rarity or color level.
    /// </summary>
    public static Color COLOR_GOLD_BG = new Color(229f / 255f, 203f / 255f, 89f / 255f, 160f / 255f);
    public static Color COLOR_PURPLE_BG = new Color(120f / 255f, 75f / 255f, 124f / 255f, 160f / 255f);
    public static Color COLOR_BLUE_BG = new Color(37f / 255f, 97f / 255f, 122f / 255f, 160f / 255f);
    public static Color COLOR_GOLD_TXT = new Color(255f / 255f, 285f / 255f, 0f / 255f, 255f / 255f);
    /// <summary>
    /// Name text colors that ShowWarriorInfo applies by rarity: blue for 1, purple for 2 and gold
    /// for 3.
    /// </summary>
    public static Color COLOR_PURPLE_TXT = new Color(228f / 255f, 114f / 255f, 255f / 255f, 255f / 255f);
    public static Color COLOR_BLUE_TXT = new Color(92f / 255f, 203f / 255f, 255f / 255f, 255f / 255f);
    /// <summary>
    /// Values are positional button indexes that OnClickEvent casts back, so reordering members
    /// changes which action each button triggers. Indexes with no case there, such as Area and
    /// TownInfo, do nothing.
    /// </summary>
    public enum ESeekWarrior_OnClick
    {
        Back,
        Seek_one,
        Seek_ten,
        Money_one,
        Money_ten,
        Back_to_map,
        Area,
        TownInfo,
        TownWarrior,
        TownFamous,
        Nextmap,
        Lastmap,
        Famouspay,
        Event
    }

    /// <summary>
    /// Byte-backed so that OnClickSelectSeek can cast an int button argument through byte.
    /// SetSelectSeek treats any value other than SeekByMoney as the item tab.
    /// </summary>
    public enum SelectSeek : byte
    {
        SeekByMoney = 0,
        SeekByItem
    }

    /// <summary>
    /// ShowWarriorInfo maps rarity 1 to Blue, 2 to Purple and 3 to Gold. ShowColorBG hides the
    /// button and background for Blue.
    /// </summary>
    public enum EColorLV
    {
        Blue,
        Purple,
        Gold
    }

    /// <summary>
    /// Handles for one cloned town cell, filled by child-name lookups in InitDragMain. The five
    /// entries line up with sAreaInfo, so area n is entry n - 1.
    /// </summary>
    [Serializable]
    private struct DragObj
    {
        public GameObject obj;
        public Button btn;
        public RawImage areaIcon;
        public Image lockIcon;
        public Image lblBG;
        public Text area;
        public Button btnTownWarrior;
        public Button btnTownFamous;
    }

    /// <summary>
    /// Handles for one cloned warrior preview cell. model_Position is the parent that ShowModel
    /// passes to the render manager, and the Back case sums its child counts to know how many
    /// models to hide.
    /// </summary>
    [Serializable]
    private struct DragWarriorObj
    {
        public GameObject obj;
        public Image rare;
        public Image star;
        public RawImage light;
        public Button btnInfo;
        public Image spriteInfoBG;
        public Text warName;
        public Transform RT_Model;
        public Transform model_Position;
    }

    /// <summary>
    /// Scroll content rect and its grid, kept together so the content width can be computed from
    /// the cell size plus spacing.
    /// </summary>
    private struct ScorllRange
    {
        public RectTransform mDargRange;
        public GridLayoutGroup mGrid;
    }

    private struct ScorllWarriorRange
    {
        public RectTransform mWarriorDargRange;
        public GridLayoutGroup mWarriorGrid;
    }

    /// <summary>
    /// Display data for one area. A lockFlag of 0 means the area is shown as open; otherwise
    /// GPlayerData.CheckFlagAy on that flag decides whether it is unlocked.
    /// </summary>
    private struct AreaInfo
    {
        public string areaName;
        public string iconName;
        public ushort lockFlag;
    }

    [SerializeField] public RawImage mMap;
    ScorllRange mTown;
    public GameObject DragObjTown;
    /// <summary>
    /// Built once in InitDragMain and null before that, so RefreshTownIcon and RefreshArea depend
    /// on InitDragMain having run first.
    /// </summary>
    DragObj[] mDragObj_Town;

    public ScrollRect mScrollWarrior;
    public Button Btn_L_ScrollWarrior;
    public Button Btn_R_ScrollWarrior;

    ScorllWarriorRange mWarrior;
    public GameObject DragObjWarrior;
    /// <summary>
    /// Fixed at FREE_WARRIOR entries. LoadTexture and the Back case loop over its length, so they
    /// also depend on InitDragMain having built it.
    /// </summary>
    DragWarriorObj[] mDragObj_Warrior;

    public GameObject pnlArea;
    public GameObject pnlTownWarrior;
    public GameObject pnlTownFamous;
    public GameObject pnlSeekInfo;
    public GameObject pnlEvent;
    public GameObject pnlSudden;
    public GameObject pnlInfoGroup;
    public GameObject pnlSeekByItem;
    public GameObject pnlSeekByMoney;
    public Image spriteSeekByItem;
    public Image spriteSeekByMoney;
    public SelectSeek curSelectSeek = SelectSeek.SeekByMoney;
    public Button btnTownWarrior;
    public Button btnTownFamous;
    public Button btnSeek_One;
    public Image sprite_BG_Seek_One;
    public Text lblSeek_One_ItemInfo;
    public Button btnSeek_Ten;
    public Image sprite_BG_Seek_Ten;
    public Text lblSeek_Ten_ItemInfo;
    public Button btnSeek_Money_One;
    public Image sprite_BG_Money_One;
    public Text lblMoney_One_GoldInfo;
    public Image sprite_RedHint;
    public Image sprite_RedHint_One;
    public Button btnSeek_Money_Ten;
    public EffectData effectSeek_Money_Ten;
    public Image sprite_BG_Money_Ten;
    public Text lblMoney_Ten_GoldInfo;
    public Image sprite_RedHint_Ten;
    public Button btnBack;
    public Button btnWarriorMain;
    public Button btnFamousMain;
    public Button btnNext;
    public Button btnLast;
    public Button btnEvent;
    public Button btnFamousPay;
    public Image spriteFamousPay;
    /// <summary>
    /// Infinite scroll behind the pool list. OnLoadComplete initializes it, and RefreshCell expands
    /// it to the row count returned by GetInfoItemListCount.
    /// </summary>
    public InfiniteScrollSys SeekSCRsys;
    /// <summary>
    /// Set by the first OnShow and cleared by the Back case. While it is true, reopening the page
    /// keeps the areas chosen before instead of resetting both to the default area.
    /// </summary>
    private bool isSeeking = false;
    /// <summary>
    /// Content hint that OpenSuddenReward passes to OpenRwardUI.
    /// </summary>
    public string prizeHint = string.Empty;
    /// <summary>
    /// Guards the one-time cloning and scroll sizing in InitDragMain. OnLoadComplete sets it back
    /// to true, so a fresh load rebuilds the cells.
    /// </summary>
    private bool isFirstShow = true;
    /// <summary>
    /// Five entries for areas 1 to 5, indexed by area - 1. Its Length drives the town loops in
    /// InitDragMain, RefreshTownIcon and RefreshArea.
    /// </summary>
    private AreaInfo[] sAreaInfo = new AreaInfo[5];
    public Image spriteSale;
    public Text lblSale;

    public Text lbl_Name_BtnSeek_One;
    public Text lbl_Name_BtnSeek_Ten;
    public Text lbl_Name_BtnSeek_Money_One;
    public Text lbl_Name_BtnSeek_Money_Ten;
    public Text lbl_Name_BtnNext;
    public Text lbl_Name_BtnLast;

    public Text lblMoney_One_SaleCount;
    public Text lblMoney_One_SaleInfo;
    public Text lblMoney_Ten_SaleInfo;
    public Text lbl_Sale;
    public Text lbl_EventText;
    /// <summary>
    /// Static, so every instance shares it. OnShow and the Back case reset it to 0, and
    /// CheckEventOpen reads it to decide whether the event button shows.
    /// </summary>
    private static byte eventIsOn = 0;
    public Text lbl_Name_BtnTownWarrior;
    public Text lbl_Name_BtnTownFamous;
    public Text lblTitle_TownWarrior;
    public Text lblTitle_TownFamous;
    public Text lblFamousPay;
    public Text lblTownInfo1;
    public Text lblTownInfo2;
    public Text lblTownInfo4;
    public Text lblTownInfo5;
    public Text lblTownInfo6;
    public Text lblItemNum;
    public Text lblGoldMoneyNum;
    public Button btnBuyMoney;
    public Text lblSuddenTitle;
    public Text lblSuddenName;
    public Text lblSuddenContent;
    public RawImage spriteSuddenNPC;
    public GameObject pnlFamousItem;
    public Button btnFamousItem;
    public Image spriteFamousItem;
    public Image spriteFamousItemBG;
    public Text lblFamousItemName;
    public Text lblFamousItemNum;
    public Text lblInfoGroupTitle;
    public Text lblTotalAdd;
    public Image spriteFamousRate;
    public Text lblFamousRate;
    public Button btnWarriorInfo;
    public Image spriteWarriorInfoBG;

    /// <summary>
    /// After the first call this only reapplies town icons, names and listeners. The first call
    /// fills sAreaInfo, clones the town template once per area and the warrior template
    /// FREE_WARRIOR times, then sizes both scroll rects.
    /// </summary>
    public void InitDragMain()
    {
        if (!isFirstShow)
        {
            RefreshTownIcon();
            return;
        }
        isFirstShow = false;
        for (int i = 0; i < sAreaInfo.Length; i++)
        {
            // Area numbers are 1-based while the array is 0-based, so entry i describes area i +
            // 1.
            sAreaInfo[i].areaName = GetAreaName((byte)(i + 1));
            sAreaInfo[i].lockFlag = Singleton<GData>.Inst.GetSeekWarriorFlag((byte)(i + 1));
        }

        sAreaInfo[0].iconName = CH1_TEXTURE_NAME;
        sAreaInfo[1].iconName = CH2_TEXTURE_NAME;
        sAreaInfo[2].iconName = CH3_TEXTURE_NAME;
        sAreaInfo[3].iconName = CH4_TEXTURE_NAME;
        sAreaInfo[4].iconName = CH5_TEXTURE_NAME;

        //拖曳範圍
        string prefix = ResName + "/ToggleArea/Drag/Mask/Scroll";
        // The same path supplies both the RectTransform and the GridLayoutGroup. Their sizes are
        // read below to size the drag range.
        mTown.mDargRange = ComponentUtil.GetComponent<RectTransform>(prefix);
        mTown.mGrid = ComponentUtil.GetComponent<GridLayoutGroup>(prefix);

        mDragObj_Town = new DragObj[5];
        for (int i = 0; i < sAreaInfo.Length; i++)
        {
            // Each clone is parented next to the template with worldPositionStays false, so it
            // keeps the template's local layout values. The template itself is hidden after the
            // loop, so only the clones show.
            mDragObj_Town[i].obj = Instantiate(DragObjTown);
            mDragObj_Town[i].obj.SetActive(true);
            mDragObj_Town[i].obj.transform.SetParent(DragObjTown.transform.parent, false);

            mDragObj_Town[i].btn = mDragObj_Town[i].obj.transform.GetComponent<Button>();
            mDragObj_Town[i].area = mDragObj_Town[i].obj.transform.FindChild("Text").GetComponent<Text>();
            mDragObj_Town[i].areaIcon = mDragObj_Town[i].obj.transform.FindChild("SpriteBuild").GetComponent<RawImage>();
            mDragObj_Town[i].lblBG = mDragObj_Town[i].obj.transform.FindChild("BG").GetComponent<Image>();
            mDragObj_Town[i].lockIcon = mDragObj_Town[i].obj.transform.FindChild("SpriteLock").GetComponent<Image>();
            mDragObj_Town[i].btnTownFamous = mDragObj_Town[i].obj.transform.FindChild("BtnTownFamous").GetComponent<Button>();
            mDragObj_Town[i].btnTownWarrior = mDragObj_Town[i].obj.transform.FindChild("BtnTownWarrior").GetComponent<Button>();

            TextureManager.Load(sAreaInfo[i].iconName, mDragObj_Town[i].areaIcon, true);
            mDragObj_Town[i].area.text = sAreaInfo[i].areaName;
            // Each town button passes its 1-based area number to OnClickArea.
            GFunction.SetButtonListen(ref mDragObj_Town[i].btn, OnClickArea, i + 1);
        }
        DragObjTown.SetActive(false);

        // The width is (cell width + spacing) per town. For example, a 200 cell with 20 spacing
        // gives 220 × 5 = 1100, with a fixed height of 140.
        mTown.mDargRange.sizeDelta = new Vector2((mTown.mGrid.cellSize.x + mTown.mGrid.spacing.x) * sAreaInfo.Length, 140);
        // Adds cellSize.x × count × 2 to the current x. For example, 200 × 5 × 2 = 2000. Because
        // the shift is additive, it relies on the isFirstShow guard to run only once per load.
        TransformUtil.SetLocalPositionX(
            mTown.mDargRange,
            mTown.mDargRange.localPosition.x + mTown.mGrid.cellSize.x * sAreaInfo.Length * 2
        );

        //拖曳範圍
        prefix = ResName + "/PnlInfoGroup/Drag/Mask/Scroll";
        mWarrior.mWarriorDargRange = ComponentUtil.GetComponent<RectTransform>(prefix);
        mWarrior.mWarriorGrid = ComponentUtil.GetComponent<GridLayoutGroup>(prefix);

        // The preview array has a fixed length. ShowTownWarrior hides or shows these cells rather
        // than creating new ones.
        mDragObj_Warrior = new DragWarriorObj[FREE_WARRIOR];
        for (int i = 0; i < FREE_WARRIOR; i++)
        {
            mDragObj_Warrior[i].obj = Instantiate(DragObjWarrior);
            mDragObj_Warrior[i].obj.SetActive(true);
            mDragObj_Warrior[i].obj.transform.SetParent(DragObjWarrior.transform.parent, false);
            mDragObj_Warrior[i].warName = (mDragObj_Warrior[i].obj.transform.FindChild("WarriorName")).GetComponent<Text>();
            mDragObj_Warrior[i].rare = (mDragObj_Warrior[i].obj.transform.FindChild("Rare")).GetComponent<Image>();
            mDragObj_Warrior[i].star = (mDragObj_Warrior[i].obj.transform.FindChild("Star")).GetComponent<Image>();
            mDragObj_Warrior[i].btnInfo = (mDragObj_Warrior[i].obj.transform.FindChild("BtnInfo")).GetComponent<Button>();
            // The info background lives under btnInfo, and Model_Position lives under RT_Model,
            // not directly under the cell root.
            mDragObj_Warrior[i].spriteInfoBG = (mDragObj_Warrior[i].btnInfo.transform.FindChild("SpriteInfoBG")).GetComponent<Image>();
            mDragObj_Warrior[i].light = (mDragObj_Warrior[i].obj.transform.FindChild("Light")).GetComponent<RawImage>();
            mDragObj_Warrior[i].RT_Model = (mDragObj_Warrior[i].obj.transform.FindChild("RT_Model")).GetComponent<Transform>();
            mDragObj_Warrior[i].model_Position = (mDragObj_Warrior[i].RT_Model.transform.FindChild("Model_Position")).GetComponent<Transform>();
        }
        DragObjWarrior.SetActive(false);

        //將拖曳範圍設為十個
        mWarrior.mWarriorDargRange.sizeDelta =
            new Vector2((mWarrior.mWarriorGrid.cellSize.x + mWarrior.mWarriorGrid.spacing.x) * FREE_WARRIOR, 140f);
        TransformUtil.SetLocalPositionX(
            mWarrior.mWarriorDargRange,
            mWarrior.mWarriorDargRange.localPosition.x +
            mWarrior.mWarriorGrid.cellSize.x * FREE_WARRIOR * 2
        );
    }

    /// <summary>
    /// Reapplies textures, names and click targets to the existing town cells without cloning.
    /// mDragObj_Town must already be built.
    /// </summary>
    public void RefreshTownIcon()
    {
        for (int i = 0; i < sAreaInfo.Length; i++)
        {
            TextureManager.Load(sAreaInfo[i].iconName, mDragObj_Town[i].areaIcon, true);
            mDragObj_Town[i].area.text = sAreaInfo[i].areaName;
            GFunction.SetButtonListen(ref mDragObj_Town[i].btn, OnClickArea, i + 1);
        }
    }

    /// <summary>
    /// An int button argument goes through byte to the enum. For example, 1 selects SeekByItem. The
    /// tabs are then redrawn.
    /// </summary>
    public void OnClickSelectSeek(int select)
    {
        curSelectSeek = (SelectSeek)((byte)select);
        SetSelectSeek();
    }

    /// <summary>
    /// Tints the active tab with Game_Color_0 and dims the other with Game_Color_91, then shows
    /// only the matching panel.
    /// </summary>
    public void SetSelectSeek()
    {
        if (curSelectSeek == SelectSeek.SeekByMoney)
        {
            spriteSeekByMoney.color = GColor.Game_Color_0;
            spriteSeekByItem.color = GColor.Game_Color_91;
            pnlSeekByItem.gameObject.SetActive(false);
            pnlSeekByMoney.gameObject.SetActive(true);
        }
        else
        {
            spriteSeekByItem.color = GColor.Game_Color_0;
            spriteSeekByMoney.color = GColor.Game_Color_91;
            pnlSeekByItem.gameObject.SetActive(true);
            pnlSeekByMoney.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clicking the area that is already selected returns at once, so nothing is redrawn or sent
    /// again.
    /// </summary>
    public void OnClickArea(int area)
    {
        if ((byte)area == Singleton<SeekWarriorSys>.Inst.selArea)
            return;

        // The preview loads the clicked area's list before selArea is updated. CheckCurAreaFlag is
        // called only after the assignment on the next line.
        ShowTownWarrior((byte)area);
        Singleton<SeekWarriorSys>.Inst.selArea = (byte)area;
        lblTotalAdd.gameObject.SetActive(Singleton<SeekWarriorSys>.Inst.CheckCurAreaFlag());
        SetInfoGroup(Singleton<SeekWarriorSys>.Inst.selArea, true);
        //點擊未解鎖地圖
        if (Singleton<SeekWarriorSys>.Inst.CheckCurAreaFlag() == false)
        {
            // In the locked branch, RefreshArea dims the clicked town because it fails its unlock
            // test. curArea then falls back to GetDefaultArea, so seek requests target the default
            // area while the locked town stays selected.
            RefreshArea(Singleton<SeekWarriorSys>.Inst.selArea);

            //顯示尚未解鎖的提示
            Singleton<SeekWarriorSys>.Inst.ShowSeekAreaMessage();

            Singleton<SeekWarriorSys>.Inst.curArea = (byte)(Singleton<SeekWarriorSys>.Inst.GetDefaultArea());
            GetSeekRedHint(false);
        }
        //點擊已解鎖地圖
        else
        {
            //紅點 剩餘數量
            GetSeekRedHint(Singleton<SeekWarriorSys>.Inst.GetSeekDot());

            Singleton<SeekWarriorSys>.Inst.curArea = Singleton<SeekWarriorSys>.Inst.selArea;
            RefreshArea(Singleton<SeekWarriorSys>.Inst.curArea);
            Singleton<SeekWarriorSys>.Inst.Send_AreaFamousExpInfo((byte)Singleton<SeekWarriorSys>.Inst.curArea, false);
            Singleton<SeekWarriorSys>.Inst.Send_AreaLVInfo((byte)Singleton<SeekWarriorSys>.Inst.curArea);
        }
    }
    //初始化村莊鎖狀態
    public void RefreshArea(byte area)
    {
        for (int i = 0; i < sAreaInfo.Length; i++)
        {
            var num = sAreaInfo[i].lockFlag;
            if (sAreaInfo[i].lockFlag == 0)
            {
                mDragObj_Town[i].lockIcon.gameObject.SetActive(false);
            }
            else
            {
                // The lock icon shows only when the flag is non-zero and the player does not have
                // it.
                mDragObj_Town[i].lockIcon.gameObject.SetActive(Singleton<GPlayerData>.Inst.CheckFlagAy(num) == false);
            }
            mDragObj_Town[i].areaIcon.color = GColor.Game_Color_93;
            mDragObj_Town[i].area.color = GColor.Game_Color_91;
            mDragObj_Town[i].btnTownFamous.gameObject.SetActive(false);
            mDragObj_Town[i].btnTownWarrior.gameObject.SetActive(false);
        }
        var lockNum = sAreaInfo[area - 1].lockFlag;
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(lockNum) || sAreaInfo[area - 1].lockFlag == 0)
        {
            mDragObj_Town[area - 1].areaIcon.color = Color.white;
            mDragObj_Town[area - 1].area.color = Color.white;
            mDragObj_Town[area - 1].btnTownFamous.gameObject.SetActive(true);
            mDragObj_Town[area - 1].btnTownWarrior.gameObject.SetActive(true);
        }
        //查看是否解鎖地區 ,如果解鎖紅點,按鈕啟用
        SetSeekButton(Singleton<SeekWarriorSys>.Inst.CheckCurAreaFlag());
    }

    /// <summary>
    /// Seek cases pass a mode byte to SendSeekWarrior: 0 for one by item, 1 for ten by item, 2 for
    /// one by money and 3 for ten by money. The same byte goes as Num to OpenSeekWrriorEvent
    /// through the capacity dialog, so confirming that dialog sends the same mode.
    /// </summary>
    public void OnClickEvent(int index)
    {
        switch ((ESeekWarrior_OnClick)index)
        {
            case ESeekWarrior_OnClick.Back:
                {
                    ShowMap(false);
                    eventIsOn = 0;
                    int ModelCount = 0;
                    // Sums the model children across all preview cells. For example, three cells
                    // holding one model each give 3, and HideModel then runs for indexes 0, 1 and
                    // 2, matching the btnIdx values ShowModel used.
                    for (int i = 0; i < mDragObj_Warrior.Length; i++)
                    {
                        ModelCount = ModelCount + (mDragObj_Warrior[i].model_Position).childCount;
                    }
                    for (int i = 0; i < ModelCount; i++)
                    {
                        RenderTextureManager.HideModel(i);
                    }
                    MonoSingleton<UGUIManager>.Inst.LastPage();
                    // Clearing this makes the next OnShow reset curArea and selArea to the default
                    // area.
                    isSeeking = false;
                }
                break;
            case ESeekWarrior_OnClick.Seek_one:
                {
                    // curArea must be 1 to 5. Otherwise the click is ignored without a message.
                    if (Singleton<SeekWarriorSys>.Inst.curArea <= 0 || Singleton<SeekWarriorSys>.Inst.curArea > 5)
                    {
                        return;
                    }
                    // The checks run in order: item stock, then bag space, then warrior capacity.
                    // Only a full roster opens a dialog instead of returning; its confirm button
                    // sends the seek anyway and its other button opens melting.
                    if (CheckHasSeekItem(1) == false)
                    {
                        ShowSeekInfo(true, GText.Get(28020));
                        return;
                    }
                    if (GFunction.CheckBagIsFull())
                    {
                        // Full bag: the dialog offers melting or opening the bag, and no seek is
                        // sent.
                        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28097), GText.Get(38144), null, 0, OpenMeltingEvent, 0, GText.Get(38142), OpenBagEvent, 0, GText.Get(38143));
                        return;
                    }
                    if (Singleton<GPlayerData>.Inst.GetWarriorCount() >= Singleton<GPlayerData>.Inst.WarriorNum)
                    {
                        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28010), GText.Get(28011), null, 0, OpenSeekWrriorEvent, 0, GText.Get(28013), OpenMeltingEvent, 0, GText.Get(38142));
                    }
                    else
                    {
                        Singleton<SeekWarriorSys>.Inst.SendSeekWarrior((byte)Singleton<SeekWarriorSys>.Inst.curArea, 0);
                    }
                }
                break;
            case ESeekWarrior_OnClick.Seek_ten:
                {
                    if (Singleton<SeekWarriorSys>.Inst.curArea <= 0 || Singleton<SeekWarriorSys>.Inst.curArea > 5)
                    {
                        return;
                    }
                    if (CheckHasSeekItem(10) == false)
                    {
                        ShowSeekInfo(true, GText.Get(28020));
                        return;
                    }
                    if (GFunction.CheckBagIsFull())
                    {
                        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28097), GText.Get(38144), null, 0, OpenMeltingEvent, 0, GText.Get(38142), OpenBagEvent, 0, GText.Get(38143));
                        return;
                    }
                    if (Singleton<GPlayerData>.Inst.GetWarriorCount() >= Singleton<GPlayerData>.Inst.WarriorNum)
                    {
                        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28010), GText.Get(28011), null, 0, OpenSeekWrriorEvent, 1, GText.Get(28013), OpenMeltingEvent, 0, GText.Get(38142));
                    }
                    else
                    {
                        Singleton<SeekWarriorSys>.Inst.SendSeekWarrior((byte)Singleton<SeekWarriorSys>.Inst.curArea, 1);
                    }
                }
                break;
            case ESeekWarrior_OnClick.Money_one:
                {
                    // Asks the consume system for the current price first. The callback continues
                    // only if the query succeeded and its first returned id is SeekWarriorOne, and
                    // the click's checks run inside that callback.
                    Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.SeekWarriorOne, (success, id) =>
                    {
                        if (!success || id == null || id.Length == 0 || id[0] != EUISell.SeekWarriorOne)
                        {
                            D.log("Money_one Warriior Error");
                            return;
                        }
                        if (Singleton<SeekWarriorSys>.Inst.curArea <= 0 || Singleton<SeekWarriorSys>.Inst.curArea > 5)
                        {
                            return;
                        }
                        //GM計算
                        if (Singleton<GPlayerData>.Inst.GoldMoney < Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.SeekWarriorOne))
                        {
                            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28098), GText.Get(28002), null, 0, null, 0, string.Empty, OpenPurchaseEvent, 0, GText.Get(20004));
                            return;
                        }
                        if (GFunction.CheckBagIsFull())
                        {
                            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28097), GText.Get(38144), null, 0, OpenMeltingEvent, 0, GText.Get(38142), OpenBagEvent, 0, GText.Get(38143));
                            return;
                        }
                        if (Singleton<GPlayerData>.Inst.GetWarriorCount() >= Singleton<GPlayerData>.Inst.WarriorNum)
                        {
                            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28010), GText.Get(28011), null, 0, OpenSeekWrriorEvent, 2, GText.Get(28013), OpenMeltingEvent, 0, GText.Get(38142));
                        }
                        else
                        {
                            Singleton<SeekWarriorSys>.Inst.SendSeekWarrior((byte)Singleton<SeekWarriorSys>.Inst.curArea, 2);
                            // After a money seek, the seek count is requested again so the sale
                            // count text can update.
                            Singleton<SeekWarriorSys>.Inst.Send_SeekCountInfo(SeekWarriorSys.ESeekWarrior_BuyKind.MONEY_ONE);
                        }
                    }, false);
                }
                break;
            case ESeekWarrior_OnClick.Money_ten:
                {
                    // Same flow as the single money seek, but for the ten-seek price with mode 3.
                    Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.SeekWarriorTen, (success, id) =>
                    {
                        if (!success || id == null || id.Length == 0 || id[0] != EUISell.SeekWarriorTen)
                        {
                            D.log("Money_ten Warriior Error");
                            return;
                        }
                        if (Singleton<SeekWarriorSys>.Inst.curArea <= 0 || Singleton<SeekWarriorSys>.Inst.curArea > 5)
                        {
                            return;
                        }
                        //GM計算
                        if (Singleton<GPlayerData>.Inst.GoldMoney < Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.SeekWarriorTen))
                        {
                            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28098), GText.Get(28002), null, 0, null, 0, string.Empty, OpenPurchaseEvent, 0, GText.Get(20004));
                            return;
                        }
                        if (GFunction.CheckBagIsFull())
                        {
                            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28097), GText.Get(38144), null, 0, OpenMeltingEvent, 0, GText.Get(38142), OpenBagEvent, 0, GText.Get(38143));
                            return;
                        }
                        if (Singleton<GPlayerData>.Inst.GetWarriorCount() >= Singleton<GPlayerData>.Inst.WarriorNum)
                        {
                            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28010), GText.Get(28011), null, 0, OpenSeekWrriorEvent, 3, GText.Get(28013), OpenMeltingEvent, 0, GText.Get(38142));
                        }
                        else
                        {
                            Singleton<SeekWarriorSys>.Inst.SendSeekWarrior((byte)Singleton<SeekWarriorSys>.Inst.curArea, 3);
                            Singleton<SeekWarriorSys>.Inst.Send_SeekCountInfo(SeekWarriorSys.ESeekWarrior_BuyKind.MONEY_TEN);
                        }
                    }, false);
                }
                break;
            // The info group title uses selArea, but the town highlight is redrawn from curArea.
            // The two differ after a locked town was clicked.
            case ESeekWarrior_OnClick.Back_to_map:
                {
                    ShowMap(true);
                    ShowAllTownInfo(false);
                    SetInfoGroup(Singleton<SeekWarriorSys>.Inst.selArea, true);
                    RefreshArea(Singleton<SeekWarriorSys>.Inst.curArea);
                }
                break;

            // Hides the ten-seek effect and the info group, then opens the pool list for curArea.
            case ESeekWarrior_OnClick.TownWarrior:
                {
                    effectSeek_Money_Ten.Hide();
                    SetInfoGroup(Singleton<SeekWarriorSys>.Inst.curArea, false);
                    ShowTownWarriorInfo(Singleton<SeekWarriorSys>.Inst.curArea);
                }
                break;
            // Only sends the famous-exp request with true. This case does not open pnlTownFamous
            // itself.
            case ESeekWarrior_OnClick.TownFamous:
                {
                    effectSeek_Money_Ten.Hide();
                    SetInfoGroup(Singleton<SeekWarriorSys>.Inst.curArea, false);
                    Singleton<SeekWarriorSys>.Inst.Send_AreaFamousExpInfo(Singleton<SeekWarriorSys>.Inst.curArea, true);
                }
                break;
            // The next and previous map buttons only log. ShowChapter(false) keeps them hidden on
            // show.
            case ESeekWarrior_OnClick.Nextmap:
                {
                    D.log("ON_CLICK_NEXTMAP");
                }
                break;
            case ESeekWarrior_OnClick.Lastmap:
                {
                    D.log("ON_CLICK_LASTMAP");
                }
                break;
            case ESeekWarrior_OnClick.Famouspay:
                {
                    Singleton<SeekWarriorSys>.Inst.ShowFamousPay();
                }
                break;
            // CheckEventOpen both toggles the event button and returns whether pnlEvent should
            // show.
            case ESeekWarrior_OnClick.Event:
                {
                    ShowEvent(CheckEventOpen());
                }
                break;
        }
    }
    /// <summary>
    /// Stores the area's lists on SeekWarriorSys, where the info list reads them too. It hides all
    /// preview cells, then fills one cell per entry of list index 2 with name, star, rank icon,
    /// info button and a model coroutine.
    /// </summary>
    private void ShowTownWarrior(byte area)
    {
        Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy = Singleton<SeekWarriorSys>.Inst.GetSeekWarriorInfoToListAy(area);
        sWarriorType war = new sWarriorType(true);
        for (int i = 0; i < FREE_WARRIOR; i++)
        {
            mDragObj_Warrior[i].obj.SetActive(false);
        }

        for (int i = 0; i < Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2].Count; i++)
        {
            war = Singleton<GData>.Inst.GetWarriorData(Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2][i].WarriorID);
            mDragObj_Warrior[i].obj.SetActive(true);
            mDragObj_Warrior[i].warName.text = GFunction.GetWarName(Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2][i].WarriorID);
            // The star icon uses Rarity + 1. For example, rarity 2 picks icon 3.
            mDragObj_Warrior[i].star.overrideSprite = GFunction.GetRankStarIcon((byte)(war.Rarity + 1));
            mDragObj_Warrior[i].rare.sprite = GFunction.GetLvRankIcon(war.Rank);
            GFunction.SetButtonListen(ref mDragObj_Warrior[i].btnInfo, OpenRoleUI, (ushort)war.ID);
            CoroutineMgr.StartCoroutineEx(ShowModel(Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2][i].WarriorID, mDragObj_Warrior[i].model_Position, i));
        }
        //啟用控制左右仔滑動
        bool show = false;
        // More than four entries turn on the arrow buttons. With four or fewer, the arrows hide
        // and the scroll rect is set to Clamped.
        if (Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2].Count > 4)
        {
            show = true;
        }
        this.Btn_L_ScrollWarrior.gameObject.SetActive(show);
        this.Btn_R_ScrollWarrior.gameObject.SetActive(show);
        if (show == false)
        {
            mScrollWarrior.movementType = ScrollRect.MovementType.Clamped;
        }
        // The width follows the actual count. For example, 6 entries with cell 200 and spacing 20
        // give 1320 wide at height 300, and the x shift adds 200 × 6 × 2 = 2400.
        mWarrior.mWarriorDargRange.sizeDelta =
            new Vector2((mWarrior.mWarriorGrid.cellSize.x + mWarrior.mWarriorGrid.spacing.x) * Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2].Count, 300);
        TransformUtil.SetLocalPositionX(
            mWarrior.mWarriorDargRange,
            mWarrior.mWarriorDargRange.localPosition.x +
            mWarrior.mWarriorGrid.cellSize.x * Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2].Count * 2
        );
        // Puts the grid object back at local origin after the range is resized.
        mWarrior.mWarriorGrid.gameObject.transform.localPosition = Vector3.zero ;
    }

    /// <summary>
    /// Opens the role view only after HasOpenedArea passes. The ten-seek effect is hidden while it
    /// is open, and OpenBtnEffect is passed as the callback that plays it again.
    /// </summary>
    void OpenRoleUI(ushort ID)
    {
        if (Singleton<SeekWarriorSys>.Inst.HasOpenedArea())
        {
            effectSeek_Money_Ten.Hide();
            Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(ID, OpenBtnEffect);
        }
        else
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.System, GText.Get(39125));
        }
    }
    void OpenBtnEffect()
    {
        effectSeek_Money_Ten.Play();
    }
    /// <summary>
    /// Area numbers outside 1 to 5 give the fallback text from GetAreaName.
    /// </summary>
    void SetInfoGroup(byte area, bool isShow)
    {
        lblInfoGroupTitle.text = GetAreaName(area);
        pnlInfoGroup.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Deactivates any models already under the anchor. It builds the appearance from the
    /// normal-evolution module when that is non-zero, otherwise from the warrior's sex with the
    /// default warrior career, then waits while the render manager shows it in slot btnIdx.
    /// </summary>
    private IEnumerator ShowModel(ushort warriorID, Transform trans, int btnIdx)
    {
        for (int j = 0; j < trans.transform.childCount; j++)
        {
            GameObject obj_RTModel = trans.transform.GetChild(j).gameObject;
            obj_RTModel.SetActive(false);
        }
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(warriorID);
        ushort evoID = war.EvoModule[(int)EEvo.Normal];
        Appearance apperance;
        if (evoID != 0)
        {
            apperance = new Appearance(evoID, war, (int)EEvo.Normal);
        }
        else
        {
            apperance = new Appearance(0, (EGender)war.Sex, ECareer.Warrior);
        }
        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(btnIdx, trans, apperance, null, true));
    }
    /// <summary>
    /// Sale text comes from SeekWarriorSys, and the ten-seek sale line uses a fixed text entry.
    /// </summary>
    void SetfirstBuy()
    {
        lblSale.text = Singleton<SeekWarriorSys>.Inst.GetMoneySeekCountText();
        lblMoney_Ten_SaleInfo.text = string.Format(GText.Get(20093));
    }

    void ShowAllTownInfo(bool show)
    {
        pnlTownFamous.gameObject.SetActive(show);
        pnlTownWarrior.gameObject.SetActive(show);
    }
    void ShowChapter(bool show)
    {
        btnNext.gameObject.SetActive(show);
        btnLast.gameObject.SetActive(show);
    }

    void ShowMap(bool show)
    {
        pnlArea.gameObject.SetActive(show);
    }
    void ShowSudden(bool show)
    {
        pnlSudden.gameObject.SetActive(show);
    }
    void ShowEvent(bool show)
    {
        pnlEvent.gameObject.SetActive(show);
    }

    /// <summary>
    /// Queries both prices in one request. On failure both price labels are cleared, not left at
    /// their old values.
    /// </summary>
    void SetUIConsumerInfo()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(new EUISell[] { EUISell.SeekWarriorOne, EUISell.SeekWarriorTen }, (success, id) =>
        {
            lblMoney_One_GoldInfo.text = success ? Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.SeekWarriorOne).ToString() : string.Empty;
            lblMoney_Ten_GoldInfo.text = success ? Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.SeekWarriorTen).ToString() : string.Empty;
        });
    }

    /// <summary>
    /// Toggles only the direct children, not the parent itself or deeper descendants. A null parent
    /// returns.
    /// </summary>
    void ObjSetActive(GameObject parentObj, bool isShow)
    {
        if (parentObj == null)
        {
            return;
        }
        for (int i = 0; i < parentObj.transform.childCount; i++)
        {
            GameObject b = parentObj.transform.GetChild(i).gameObject;
            b.SetActive(isShow);
        }
    }

    /// <summary>
    /// Reloads the area's lists, then rebuilds the scroll through RefreshCell. RefreshCell counts
    /// rows for curArea, not for this argument.
    /// </summary>
    public void ShowTownWarriorInfo(byte area)
    {
        pnlTownWarrior.gameObject.SetActive(true);
        lblTitle_TownWarrior.text = GText.Get(20082);
        Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy = Singleton<SeekWarriorSys>.Inst.GetSeekWarriorInfoToListAy(area);
        RefreshCell();
    }

    /// <summary>
    /// The rate comes from the current level's grow item and the exp cap from the next level's. For
    /// example, nowLV 3 reads level 3's FamousRate and level 4's FamousExp, and 50 exp against a
    /// cap of 200 fills 0.25. At level 10 or above the bar is full and no ratio is shown.
    /// </summary>
    public void ShowTownFamousInfo(byte area, bool show)
    {
        byte growLVMax = 10;
        byte nowLV = Singleton<SeekWarriorSys>.Inst.GetFamousLVInfo(area)[0].Now;
        byte maxLV = (byte)(nowLV + 1);
        if (maxLV > growLVMax)
        {
            maxLV = growLVMax;
        }
        //抽卡0次
        ushort now = 0;
        ushort NowRate = Singleton<GData>.Inst.GetGrowItem(nowLV).FamousRate;
        ushort MaxRate = Singleton<GData>.Inst.GetGrowItem(maxLV).FamousExp;
        ushort famousExp = Singleton<SeekWarriorSys>.Inst.GetFamousExpInfo(area)[0].Now;
        // This is float division, so a zero MaxRate does not throw.
        float percent = ((float)famousExp / (float)MaxRate);
        // now stays 0 in this method, so totalRate equals NowRate.
        ushort totalRate = (ushort)(now + NowRate);
        // The item id is derived from curArea, not from the area argument. For example, curArea 2
        // gives 6332.
        ushort famousID = (ushort)(Singleton<SeekWarriorSys>.Inst.curArea + 6330);
        sItemType itemType = Singleton<GData>.Inst.GetItemType(famousID);
        if (nowLV >= growLVMax)
        {
            percent = 1;
        }
        pnlTownFamous.gameObject.SetActive(show);
        lblTitle_TownFamous.text = GText.Get(20105);
        lblTownInfo2.text = string.Format(GText.Get(38140), totalRate);
        lblTownInfo4.text = string.Format(GText.Get(21356), now);
        lblTownInfo5.text = GText.Get(38032);
        lblTownInfo6.text = string.Format(GText.Get(21358), NowRate);
        lblTotalAdd.text = string.Format(GText.Get(38140), totalRate);

        btnFamousItem.gameObject.SetActive(true);
        lblFamousItemName.text = GFunction.GetItemName(famousID);
        lblFamousItemName.color = GColor.GetColorLv(itemType.ColorLv);
        lblFamousItemNum.text = GFunction.GetBagItemTotalNum(famousID).ToString();
        if (nowLV >= growLVMax)
        {
            lblTownInfo1.text = "LV." + nowLV + GText.Get(38137);
            lblFamousRate.text = string.Empty;
        }
        else
        {
            lblTownInfo1.text = "LV." + nowLV;
            lblFamousRate.text = string.Format("{0}/{1}", famousExp, MaxRate);
        }

        spriteFamousItem.overrideSprite = GFunction.GetItemIcon(famousID);
        spriteFamousItemBG.overrideSprite = GFunction.GetColorLvIcon(itemType.ColorLv);
        spriteFamousRate.fillAmount = percent;
        GFunction.SetButtonListen(ref btnFamousItem, OnClick_FamousItemHint, famousID);

        bool isOpenFamousPay = false;
        // The pay button is enabled only when the area passes CheckCurAreaFlag and
        // CheckCanFamouspay accepts nowLV, and never at or above the level cap.
        if (Singleton<SeekWarriorSys>.Inst.CheckCurAreaFlag())
        {
            if (Singleton<SeekWarriorSys>.Inst.CheckCanFamouspay(nowLV))
            {
                isOpenFamousPay = true;
            }
            if (nowLV >= growLVMax)
            {
                isOpenFamousPay = false;
            }
        }
        SetFamousButton(isOpenFamousPay);
    }


    public void OnClick_FamousItemHint(ushort itemID)
    {
        GFunction.ItemHint(itemID);
    }

    /// <summary>
    /// The required count is the Kind of the item's first base value. The method returns
    /// "held/required" and turns the label red when the bag is short. For example, 3 held and 5
    /// needed gives "3/5" in red.
    /// </summary>
    public string GetEXPInfo(ushort id)
    {
        byte FamousExp = Singleton<GData>.Inst.GetItemType(id).BaseValueAy[0].Kind; 
        lblFamousItemNum.color = COLOR_FAMOUS;
        ushort bagNum = GFunction.GetBagItemTotalNum(id);
        string info = string.Format("{0}/{1}", bagNum, FamousExp);

        if (bagNum < FamousExp)
        {
            lblFamousItemNum.color = Color.red;
        }
        return info;
    }

    /// <summary>
    /// Appends to the shared prize list, skipping ItemID 0 and 17. The list is not cleared here;
    /// OpenRwardUI clears it after use.
    /// </summary>
    public void SetPrizeRwardData(sPrizeReward[] Data)
    {
        for (int i = 0; i < Data.Length; i++)
        {
            if ((Data[i].ItemID != 0) && (Data[i].ItemID != 17))
            {
                Singleton<SeekWarriorSys>.Inst.mPrizeRwardList.Add(Data[i]);
            }
        }
    }
    /// <summary>
    /// Only the last entry with ItemID 17 counts, because each match overwrites warriorCoin rather
    /// than adding to it. With no such entry, the number shown is 0.
    /// </summary>
    public string GetPrizeHint(sPrizeReward[] Data)
    {
        uint warriorCoin = 0;
        for (int i = 0; i < Data.Length; i++)
        {
            if (Data[i].ItemID == 17) //武神幣
            {
                warriorCoin = Data[i].Num;
            }
        }
        string warriorCoin_String = GText.Get(Singleton<GData>.Inst.GetItemType(17).Name);
        string warriorCoin_Num = warriorCoin.ToString();
        return string.Format(GText.Get(20546), warriorCoin_String, warriorCoin_Num);
    }
    /// <summary>
    /// Hands the list to RewardSys unsorted and opens the reward page only if the list is
    /// non-empty. The list is cleared in both cases so the next prize batch starts empty.
    /// </summary>
    public void OpenRwardUI(string contentHint, uint Title)
    {
        Singleton<RewardSys>.Inst.SetRewardData(Singleton<SeekWarriorSys>.Inst.mPrizeRwardList.ToArray(), RewardSys.eSortKind.NoSort, true);

        if (Singleton<SeekWarriorSys>.Inst.mPrizeRwardList.Count > 0)
        {
            Singleton<RewardSys>.Inst.OpenRewardUI(contentHint, GText.Get(Title), RewardSys.eOpenKind.NextPage);
        }
        else
        {
            D.log("沒領到獎勵，請確認");
        }
        Singleton<SeekWarriorSys>.Inst.mPrizeRwardList.Clear();
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the name id is 21049 to 21053. The
    /// content id is 937 lower; for example, 21050 gives 20113.
    /// </summary>
    public void OpenSuddenEventUI()
    {
        ShowSudden(true);
        TextureManager.Load(SUDDEN_NPC_TEXTURE_NAME, spriteSuddenNPC, true);
        lblSuddenTitle.text = GText.Get(20111);

        int RandomNPC = UnityEngine.Random.Range(21049, 21054);
        lblSuddenName.text = GText.Get((uint)RandomNPC);
        lblSuddenContent.text = GText.Get((uint)(RandomNPC - 937));
    }

    /// <summary>
    /// SetRewardData is called here with Sort and then again inside OpenRwardUI with NoSort.
    /// </summary>
    public void OpenSuddenReward()
    {
        Singleton<RewardSys>.Inst.SetRewardData(Singleton<SeekWarriorSys>.Inst.mPrizeRwardList.ToArray(), RewardSys.eSortKind.Sort, false);
        OpenRwardUI(prizeHint, 20109);
    }

    /// <summary>
    /// Dialog callback that repeats the warrior capacity check, using Num as the seek mode byte.
    /// </summary>
    void OpenCheckWarriorEvent(GameObject Obj, int Num)
    {
        if (Singleton<GPlayerData>.Inst.GetWarriorCount() >= Singleton<GPlayerData>.Inst.WarriorNum)
        {
            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28010), GText.Get(28011), null, 0, OpenSeekWrriorEvent, Num, GText.Get(28013), OpenMeltingEvent, 0, GText.Get(38142));
        }
        else
        {
            Singleton<SeekWarriorSys>.Inst.SendSeekWarrior((byte)Singleton<SeekWarriorSys>.Inst.curArea, (byte)Num);
        }
    }
    public void OpenPurchaseUI()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(EUIType.Purchase);
    }

    void OpenBagEvent(GameObject Obj, int Num)
    {
        Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
    }
    void OpenMeltingEvent(GameObject Obj, int Num)
    {
        Singleton<MeltingSys>.Inst.OpenUI(MeltingSys.eMeltingKind.Warrior);
    }

    void OpenPurchaseEvent(GameObject Obj, int Num)
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(EUIType.Purchase);
    }
    void OpenWarriorEvent(GameObject Obj, int Num)
    {
        Singleton<WarriorSys>.Inst.NowRoleListIdx = 0;
        MonoSingleton<UGUIManager>.Inst.NextPage(EUIType.Warrior);
    }
    /// <summary>
    /// Confirm callback of the capacity dialog. Num carries the mode byte chosen by the seek case
    /// that opened it.
    /// </summary>
    void OpenSeekWrriorEvent(GameObject Obj, int Num)
    {
        Singleton<SeekWarriorSys>.Inst.SendSeekWarrior((byte)Singleton<SeekWarriorSys>.Inst.curArea, (byte)Num);
    }

    /// <summary>
    /// Returns how many money seeks remain until the next multiple of ten. For example, 0 gives 10,
    /// 3 gives 7, 10 gives 10 and 23 gives 7.
    /// </summary>
    public byte SetMoneySeekCount(byte usedCount)
    {

        if (usedCount == 0)
            return 10;
        else
        {
            return (byte)(10 - (byte)(usedCount % 10));
        }
    }

    /// <summary>
    /// true shows all three red dots and turns both item count labels white. false hides the dots
    /// and turns the labels red.
    /// </summary>
    public void GetSeekRedHint(bool isShow)
    {
        if (isShow)
        {
            sprite_RedHint.gameObject.SetActive(true);
            sprite_RedHint_One.gameObject.SetActive(true);
            lblSeek_One_ItemInfo.color = Color.white;

            sprite_RedHint_Ten.gameObject.SetActive(true);
            lblSeek_Ten_ItemInfo.color = Color.white;
        }
        else
        {
            sprite_RedHint.gameObject.SetActive(false);
            sprite_RedHint_One.gameObject.SetActive(false);
            lblSeek_One_ItemInfo.color = Color.red;

            sprite_RedHint_Ten.gameObject.SetActive(false);
            lblSeek_Ten_ItemInfo.color = Color.red;
        }
    }

    /// <summary>
    /// Resets the item count labels to 1 and 10, and requests the seek count again. The ten-seek
    /// hint follows whether at least ten seek items are held. Prices are read from the consume
    /// system's cached values without a new query, and info is shown as a warning message.
    /// </summary>
    public void ShowSeekInfo(bool show, string info)
    {
        lblSeek_One_ItemInfo.text = (1).ToString();
        Singleton<SeekWarriorSys>.Inst.Send_SeekCountInfo(SeekWarriorSys.ESeekWarrior_BuyKind.MONEY_ONE);
        GetSeekRedHint(Singleton<SeekWarriorSys>.Inst.GetSeekDot());

        lblSeek_Ten_ItemInfo.text = (10).ToString();

        if (Singleton<SeekWarriorSys>.Inst.GetSeekWarriorItemNum() < (10))
        {
            sprite_RedHint_Ten.gameObject.SetActive(false);
            lblSeek_Ten_ItemInfo.color = Color.red;
        }
        else
        {
            sprite_RedHint_Ten.gameObject.SetActive(true);
            lblSeek_Ten_ItemInfo.color = Color.white;
        }

        lblMoney_One_GoldInfo.text = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.SeekWarriorOne).ToString();
        lblMoney_Ten_GoldInfo.text = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.SeekWarriorTen).ToString();

        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, info);
    }

    /// <summary>
    /// Setting enabled to false stops clicks but keeps the button visible, so the gray sprite is
    /// what signals the disabled state.
    /// </summary>
    void SetFamousButton(bool active)
    {
        if (active)
        {
            btnFamousPay.enabled = true;
            spriteFamousPay.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_ORANGE);
        }
        else
        {
            btnFamousPay.enabled = false;
            spriteFamousPay.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GRAY);
        }
    }

    /// <summary>
    /// If curArea is 0 or below, it is set to the default area and the buttons are forced on
    /// regardless of active.
    /// </summary>
    void SetSeekButton(bool active)
    {
        if (Singleton<SeekWarriorSys>.Inst.curArea <= 0)
        {
            Singleton<SeekWarriorSys>.Inst.curArea = (byte)(Singleton<SeekWarriorSys>.Inst.GetDefaultArea());
            active = true;
        }
        btnSeek_One.enabled = active;
        btnSeek_Ten.enabled = active;
        btnSeek_Money_One.enabled = active;
        btnSeek_Money_Ten.enabled = active;
        if (active)
        {
            effectSeek_Money_Ten.Play();
            sprite_BG_Seek_One.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_ORANGE);
            sprite_BG_Seek_Ten.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_ORANGE);
            sprite_BG_Money_One.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GREEN);
            sprite_BG_Money_Ten.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GREEN);
        }
        else
        {
            effectSeek_Money_Ten.Hide();
            sprite_BG_Seek_One.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GRAY);
            sprite_BG_Seek_Ten.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GRAY);
            sprite_BG_Money_One.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GRAY);
            sprite_BG_Money_Ten.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GRAY);
        }
    }

    /// <summary>
    /// Returns true if any single bag slot with item 6451 holds at least count. Stacks are not
    /// summed, so two stacks of 6 fail a count of 10.
    /// </summary>
    bool CheckHasSeekItem(int count)
    {
        bool CanSeek = false;
        for (int i = 0; i < Singleton<GPlayerData>.Inst.GetBagItemAy.Length; i++)
        {
            if (Singleton<GPlayerData>.Inst.GetBagItemAy[i].ID == (ushort)6451)
            {
                if (Singleton<GPlayerData>.Inst.GetBagItemAy[i].NumStack >= count)
                {
                    CanSeek = true;
                    break; //只要有一個道具
                }
            }
        }
        return CanSeek;
    }


    /// <summary>
    /// Areas 1 to 5 map to their own text entries. Any other value, including 0, gets the fallback
    /// text.
    /// </summary>
    string GetAreaName(byte area)
    {
        string areaString;

        if (area == 1)
        {
            areaString = GText.Get(20094);
        }
        else if (area == 2)
        {
            areaString = GText.Get(20095);
        }
        else if (area == 3)
        {
            areaString = GText.Get(20096);
        }
        else if (area == 4)
        {
            areaString = GText.Get(20097);
        }
        else if (area == 5)
        {
            areaString = GText.Get(20098);
        }
        else
        {
            areaString = GText.Get(36204);
        }

        return areaString;
    }

    /// <summary>
    /// Ceiling division by the row size. For example, 17 gives 3, 16 gives 2 and 0 gives 0.
    /// </summary>
    int GetUnitNum(int count)
    {
        if (count % WARRIOR_ROW_COUNT > 0)
            return count / WARRIOR_ROW_COUNT + 1;
        else
            return count / WARRIOR_ROW_COUNT;
    }

    /// <summary>
    /// Reloads the lists for curArea and sums rows for indexes 1 and 2 only, because the loop
    /// starts at 1. For example, counts of 10 and 3 give 2 + 1 = 3 rows.
    /// </summary>
    int GetInfoItemListCount()
    {
        Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy = Singleton<SeekWarriorSys>.Inst.GetSeekWarriorInfoToListAy(Singleton<SeekWarriorSys>.Inst.curArea);
        int allCount = 0;
        for (int i = 1; i < MAX_COLORLV; i++)
        {
            allCount = allCount + this.GetUnitNum(Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[i].Count);
        }

        return allCount;
    }

    /// <summary>
    /// Shows or hides the event button from eventIsOn and returns the same decision.
    /// </summary>
    bool CheckEventOpen()
    {
        if (eventIsOn > 0)
        {
            btnEvent.gameObject.SetActive(true);
            return true;
        }
        else
        {
            btnEvent.gameObject.SetActive(false);
            return false;
        }
    }

    /// <summary>
    /// Maps scroll row count onto a list: rows of list 2 first, then list 1, then list 0. For
    /// example, with 10 entries in list 2 (2 rows) and 5 in list 1 (1 row), rows 0 and 1 use list 2
    /// and row 2 uses list 1. A row past all three ranges matches no branch and leaves the cells
    /// unchanged.
    /// </summary>
    public void UpdateUnit(int count, ref SeekWarriorInfoUnit.SeekWarriorInfoItem[] unit)
    {
        int[] unitNum = new int[MAX_COLORLV];
        for (int i = 0; i < MAX_COLORLV; i++)
        {
            unitNum[i] = GetUnitNum(Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[i].Count);
        }

        int nowAllItem = 0;
        int nowItemStart = 0;
        int nowItemEnd = 0;
        if (count + 1 <= unitNum[MAX_COLORLV - 1])
        {
            nowItemStart = count;
            // nowAllItem is the flat position of this row's first warrior across the lists. For
            // example, row 1 of list 2 starts at 8. nowItemEnd is the flat end of the chosen list.
            // These go to ShowWarriorInfo's nowItemStart and nowItemEnd parameters, and the row
            // within the list goes as nowIdx.
            nowAllItem = nowItemStart * WARRIOR_ROW_COUNT;
            nowItemEnd = Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2].Count;
            Singleton<SeekWarriorSys>.Inst.sSeekWarriorAy = Singleton<SeekWarriorSys>.Inst.GetSeekWarriorInfoAy(2);
            ShowWarriorInfo(count, ref unit, 2, nowAllItem, nowItemEnd, nowItemStart);
        }
        else if (count + 1 > unitNum[MAX_COLORLV - 1] && count + 1 <= (unitNum[MAX_COLORLV - 1] + unitNum[MAX_COLORLV - 2]))
        {
            nowItemStart = (count - unitNum[MAX_COLORLV - 1]);
            nowAllItem = nowItemStart * WARRIOR_ROW_COUNT + Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2].Count;
            nowItemEnd = Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2].Count + Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[1].Count;
            Singleton<SeekWarriorSys>.Inst.sSeekWarriorAy = Singleton<SeekWarriorSys>.Inst.GetSeekWarriorInfoAy(1);
            ShowWarriorInfo(count, ref unit, 1, nowAllItem, nowItemEnd, nowItemStart);
        }
        else if (count + 1 > unitNum[MAX_COLORLV - 1] + unitNum[MAX_COLORLV - 2] && count + 1 <= (unitNum[MAX_COLORLV - 1] + unitNum[MAX_COLORLV - 2] + unitNum[MAX_COLORLV - 3]))
        {
            nowItemStart = (count - unitNum[MAX_COLORLV - 1] - unitNum[MAX_COLORLV - 2]);
            nowAllItem = nowItemStart * WARRIOR_ROW_COUNT + Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2].Count + Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[1].Count;
            nowItemEnd = Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[2].Count + Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[1].Count + Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy[0].Count;
            Singleton<SeekWarriorSys>.Inst.sSeekWarriorAy = Singleton<SeekWarriorSys>.Inst.GetSeekWarriorInfoAy(0);
            ShowWarriorInfo(count, ref unit, 0, nowAllItem, nowItemEnd, nowItemStart);
        }
    }

    /// <summary>
    /// Tints all three backgrounds for the given color. Blue forces isShow to false. Afterwards the
    /// button and main background follow isShow, while BG_U and BG_D are always hidden.
    /// </summary>
    public void ShowColorBG(int count, ref SeekWarriorInfoUnit.SeekWarriorInfoItem unit, EColorLV color, bool isShow)
    {
        switch (color)
        {
            case EColorLV.Blue:
                unit.BG.color = COLOR_BLUE_BG;
                unit.BG_U.color = COLOR_BLUE_BG;
                unit.BG_D.color = COLOR_BLUE_BG;
                isShow = false;
                break;
            case EColorLV.Purple:
                unit.BG.color = COLOR_PURPLE_BG;
                unit.BG_U.color = COLOR_PURPLE_BG;
                unit.BG_D.color = COLOR_PURPLE_BG;
                break;
            case EColorLV.Gold:
                unit.BG.color = COLOR_GOLD_BG;
                unit.BG_U.color = COLOR_GOLD_BG;
                unit.BG_D.color = COLOR_GOLD_BG;
                break;
            default:
                unit.BtnWarrior.gameObject.SetActive(false);
                unit.BG.gameObject.SetActive(false);
                unit.BG_U.gameObject.SetActive(false);
                unit.BG_D.gameObject.SetActive(false);
                break;
        }
        unit.BtnWarrior.gameObject.SetActive(isShow);
        unit.BG.gameObject.SetActive(isShow);
        unit.BG_U.gameObject.SetActive(false);
        unit.BG_D.gameObject.SetActive(false);
    }

    /// <summary>
    /// For each cell, the flat index is nowItemStart + i, and the array index is i + nowIdx × 8.
    /// For example, for row 0 of list 1 after 10 entries in list 2, the flat start is 10 and the
    /// end is 15: cells 0 to 4 read entries 0 to 4, and cell 5 is hidden.
    /// </summary>
    public void ShowWarriorInfo(int count, ref SeekWarriorInfoUnit.SeekWarriorInfoItem[] unit, int ColorLV, int nowItemStart, int nowItemEnd, int nowIdx)
    {
        bool show = false;
        EColorLV unitColor = UI073_SeekWarrior.EColorLV.Blue;
        for (int i = 0; i < unit.Length; i++)
        {
            SetUnit(ref unit[i], false);
            sSeekWarrior[] ary = Singleton<SeekWarriorSys>.Inst.GetSeekWarriorInfoAy(ColorLV);
            // Cast to ushort, so the flat position must stay below 65536.
            ushort nowItem = (ushort)(nowItemStart + i);
            if (nowItem < nowItemEnd)
            {
                int temp = i;
                if (nowItem >= nowItemStart)
                {
                    temp = nowItem - nowItemStart + nowIdx * WARRIOR_ROW_COUNT;
                }
                sWarriorType war = Singleton<GData>.Inst.GetWarriorData(ary[temp].WarriorID);
                // A cell shows only for a non-zero warrior ID.
                show = war.ID > 0;
                if (war.Rarity == 1) //武骑卡池中不存在UR卡
                {
                    show = false;
                }
                unit[i].WarriorName.text = GText.Get(war.Name);
                unit[i].WarriorIcon.overrideSprite = GFunction.GetWarriorIcon(war.ID);
                unit[i].WarriorValue.overrideSprite = GFunction.GetColorLvIcon((byte)(war.Rarity + 1));
                unit[i].WarriorStar.overrideSprite = GFunction.GetRankStarIcon((byte)(war.Rarity + 1));
                switch (war.Rarity)
                {
                    case 1:
                        unit[i].BG.color = COLOR_BLUE_BG;
                        unit[i].BG_U.color = COLOR_BLUE_BG;
                        unit[i].BG_D.color = COLOR_BLUE_BG;
                        unit[i].WarriorName.color = COLOR_BLUE_TXT;
                        unitColor = UI073_SeekWarrior.EColorLV.Blue;
                        break;
                    case 2:
                        unit[i].BG.color = COLOR_PURPLE_BG;
                        unit[i].BG_U.color = COLOR_PURPLE_BG;
                        unit[i].BG_D.color = COLOR_PURPLE_BG;
                        unit[i].WarriorName.color = COLOR_PURPLE_TXT;
                        unitColor = UI073_SeekWarrior.EColorLV.Purple;
                        break;
                    case 3:
                        unit[i].BG.color = COLOR_GOLD_BG;
                        unit[i].BG_U.color = COLOR_GOLD_BG;
                        unit[i].BG_D.color = COLOR_GOLD_BG;
                        unit[i].WarriorName.color = COLOR_GOLD_TXT;
                        unitColor = UI073_SeekWarrior.EColorLV.Gold;
                        break;
                    // A rarity outside 1 to 3 returns from the whole method, so later cells in
                    // this row are not processed.
                    default:
                        SetUnit(ref unit[i], false);
                        return;
                }

                SetUnit(ref unit[i], show);
                unit[i].BtnWarrior.onClick.RemoveAllListeners();
                // war is declared inside the loop body, so each cell's listener captures its own
                // warrior.
                unit[i].BtnWarrior.onClick.AddListener(() => { Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(war.ID); });
            }
            else
            {
                SetUnit(ref unit[i], false);
            }
            // Runs for every cell, in range or not, with the last color seen in this call,
            // starting from Blue.
            ShowColorBG(count, ref unit[i], unitColor, true);
        }
    }

    /// <summary>
    /// Shows or hides the five parts of a cell together. Background colors are left to the callers.
    /// </summary>
    void SetUnit(ref SeekWarriorInfoUnit.SeekWarriorInfoItem unit, bool show)
    {
        unit.BtnWarrior.gameObject.SetActive(show);
        unit.WarriorName.gameObject.SetActive(show);
        unit.WarriorValue.gameObject.SetActive(show);
        unit.WarriorIcon.gameObject.SetActive(show);
        unit.WarriorStar.gameObject.SetActive(show);
    }

    /// <summary>
    /// Expands the scroll to the row count for curArea, moves to row 0 and refreshes the visible
    /// rows.
    /// </summary>
    public void RefreshCell()
    {
        int itemCount = GetInfoItemListCount();
        SeekSCRsys.CommonExpand(itemCount);
        SeekSCRsys.MoveToSomeOneForOneUnit(0);
        this.SeekSCRsys.RefreshData();
    }

    /// <summary>
    /// Resets isFirstShow so a new load rebuilds the cells. It starts UGUI effect 56 under the
    /// money-ten background and keeps the returned handle, which other methods Play and Hide.
    /// </summary>
    protected override void OnLoadComplete()
    {
        isFirstShow = true;
        InitText();
        SeekSCRsys.Init();
        effectSeek_Money_Ten = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UGUI, (ushort)56, true, sprite_BG_Money_Ten.transform);
    }

    /// <summary>
    /// The next and previous button labels use the same text entry. The event text is formatted
    /// with 23 and 59.
    /// </summary>
    void InitText()
    {
        lbl_Name_BtnSeek_One.text = GText.Get(20086);
        lbl_Name_BtnSeek_Ten.text = GText.Get(20087);
        lbl_Name_BtnSeek_Money_One.text = GText.Get(20088);
        lbl_Name_BtnSeek_Money_Ten.text = GText.Get(20090);
        lbl_Name_BtnNext.text = GText.Get(36205);
        lbl_Name_BtnLast.text = GText.Get(36205);
        lblMoney_One_SaleCount.text = (10).ToString();
        lblMoney_One_SaleInfo.text = string.Format(GText.Get(20089), string.Empty);
        lblMoney_Ten_SaleInfo.text = string.Format(GText.Get(20093));
        lbl_Sale.text = GText.Get(20091);
        lbl_EventText.text = string.Format(GText.Get(20099), 23, 59);
        lbl_Name_BtnTownWarrior.text = GText.Get(20488);
        lbl_Name_BtnTownFamous.text = GText.Get(20105);
        lblTitle_TownWarrior.text = GText.Get(20082);
        lblTitle_TownFamous.text = GText.Get(20105);
        lblFamousPay.text = GText.Get(20108);
    }

    /// <summary>
    /// Loads the map texture and the same light texture into every preview cell. mDragObj_Warrior
    /// must already exist, so this runs after InitDragMain.
    /// </summary>
    void LoadTexture()
    {
        TextureManager.Load(MAP_TEXTURE_NAME, mMap, true);
        for (int i = 0; i < mDragObj_Warrior.Length; i++)
        {
            TextureManager.Load("T_002", mDragObj_Warrior[i].light, true);
        }
    }

    /// <summary>
    /// The order matters: InitDragMain must run before ShowTownWarrior, RefreshArea and
    /// LoadTexture, which index the cell arrays it builds. Areas are reset to the default only when
    /// isSeeking is false, and flag 1008 is added if the player lacks it.
    /// </summary>
    protected override void OnShow(bool show)
    {
        if (show)
        {
            if (!this.isSeeking)
            {
                Singleton<SeekWarriorSys>.Inst.curArea = (byte)(Singleton<SeekWarriorSys>.Inst.GetDefaultArea());
                Singleton<SeekWarriorSys>.Inst.selArea = Singleton<SeekWarriorSys>.Inst.curArea;
                this.isSeeking = true;
            }
            
            InitDragMain();
            SetInfoGroup(Singleton<SeekWarriorSys>.Inst.selArea, true);
            ShowTownWarrior(Singleton<SeekWarriorSys>.Inst.selArea);
            RefreshArea(Singleton<SeekWarriorSys>.Inst.curArea);
            LoadTexture();

            ShowAllTownInfo(false);
            ShowChapter(false);
            ShowEvent(false);
            ShowSudden(false);
            ShowMap(true);

            SetfirstBuy();
            SetUIConsumerInfo();
            ShowSeekInfo(true, string.Empty);
            SetSelectSeek();
            eventIsOn = 0;
            CheckEventOpen();
            Singleton<SeekWarriorSys>.Inst.RefreshNumText();

            if (!Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)1008))
            {
                Singleton<GPlayerData>.Inst.AddFlag((ushort)1008);
            }

            // Reloads the lists for curArea at the end, so the stored lists match curArea even if
            // the preview showed selArea.
            Singleton<SeekWarriorSys>.Inst.mSeekWarriorListAy = Singleton<SeekWarriorSys>.Inst.GetSeekWarriorInfoToListAy(Singleton<SeekWarriorSys>.Inst.curArea);

            //Send_AreaLVInfo
            Singleton<SeekWarriorSys>.Inst.Send_AreaLVInfo((byte)Singleton<SeekWarriorSys>.Inst.curArea);
            Singleton<SeekWarriorSys>.Inst.Send_AreaFamousExpInfo(Singleton<SeekWarriorSys>.Inst.curArea, false);
        }
    }

    /// <summary>
    /// Also the prefix for the paths in InitDragMain, so renaming it breaks those lookups.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI073";
        }
    }
}
