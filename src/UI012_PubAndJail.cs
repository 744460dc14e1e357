/*
 * Runs one screen with two modes. In the tavern, the player raises a visiting warrior's affection
 * with gifts or pays gold to recruit it. In the jail, held warriors can be hired with gold or coin
 * or released, and locked cells can be bought. OnShow checks access and calls OpenUI, whose first
 * page value picks the mode; the scroll lists call UpdateUnit for each row, and a row click goes
 * to SelectPubInfoUpdate or SelectJailInfoUpdate, which fill the right panel and rebind its
 * buttons. A gift is sent by a tap, or by a hold that runs through OnPointerDown, per-frame
 * counting in Update and OnPointerUp, all sharing a static slot index and hold flag. Each paid
 * action queries the price from UIConsumeSys, confirms in a dialog, queries again, checks funds,
 * then consumes and reloads PubSys or JailSys data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel class built on BaseUGUI; OnLoadComplete prepares both scroll lists and OnShow is the entry
/// point each time the page opens.
/// </summary>
public class UI012_PubAndJail : BaseUGUI
{
    #region 資料宣告
    /// <summary>
    /// ShowPubWarrior passes this id to ShowNPCModel when the tavern currently has no warrior to
    /// show.
    /// </summary>
    public const ushort PUB_NPC_ID = 1049;           ///NPC表ID
    /// <summary>
    /// Also sizes the four gift arrays below; SetGift turns an item's ColorLv into a slot index by
    /// subtracting one, so only ColorLv 1 to 5 land inside these arrays.
    /// </summary>
    public const byte MAX_GIFT = 5;                  ///送禮最大個數
    public const string BTN_ORANGE = "but01";        ///按鈕(橘色)底圖路徑
    public const string BTN_GREEN = "but02";         ///按鈕(綠色)底圖路徑
    public const string BTN_RED = "but03";           ///按鈕(紅色)底圖路徑
    public const string BTN_GRAY = "but04";          ///按鈕(灰色)底圖路徑
    public const string JAIL_TEXTURE_NAME = "T_003"; ///地牢底圖路徑
    public const string PUB_TEXTURE_NAME = "T_005";  ///酒吧底圖路徑
    public const string PUB_NPC_TEXTURE_NAME = "T_Ch_013"; ///酒吧NPC底圖路徑
    public const string ENTER_BG_TEXTURE_NAME = "T_001";///酒吧前介紹頁底圖路徑
    public const string STR_ITEM_ID_MONEY = "Item_01201"; ///寶箱
    public const string STR_ITEM_ID_COIN = "Item_01203";  ///金幣
    public const string CUR_GOLD_ICON = "bk061"; ///金錢圖示路徑
    public const string CUR_COIN_ICON = "bk060"; ///銅錢圖示路徑
    public const string GOLD_HIRE_ICON = "bk193"; ///金幣(溢)圖示
    public const string COIN_HIRE_ICON = "bk194"; ///銅錢(溢)圖示
    /// <summary>
    /// Jail hire consumer ids are these bases plus the cell index: cell 2 is hired with gold under
    /// id 87 and with coin under id 124.
    /// </summary>
    public const byte GOLD_HIRE_START = 85;     ///UIConsumeSys Start_idx
    public const byte COIN_HIRE_START = 122;     ///UIConsumeSys Start_idx
    
    public GameObject G_left_G01;               ///左側群組-地牢
    public GameObject G_left_G02;               ///左側群組-酒吧
    public GameObject G_right_G01;              ///右側群組-下1
    public GameObject G_right_G02;              ///右側群組-下2
    public GameObject G_right_G01_S01;          ///右側群組-下1-區塊1
    public GameObject G_right_G01_S02;          ///右側群組-下1-區塊2
    public GameObject G_right_G02_S01;          ///右側群組-下2-區塊1
    public GameObject G_right_G02_G01;          ///右側群組-下2-群組1
    public GameObject G_right_G02_G02;          ///右側群組-下2-群組2
    public GameObject G_ENTER;                  ///酒吧-前-介紹頁
    public GameObject G_right_Model;            ///酒吧-後-右側-武將模型

    public Text G_top_Lbl_Title;                ///名稱
    public Text G_right_Lbl_WarriorName;        ///武將名稱
    public Text G_right_Lbl_WarriorExplain;     ///武將敘述(武將說的話)
    public Text G_right_Lbl_G01_S01_L01;        ///標題
    public Text G_right_Lbl_G01_S01_L02;        ///內容
    public Text G_right_Lbl_G01_S01_L03;        ///剩餘時間
    public Text G_right_Lbl_Favorite;           ///喜好贈品
    public Text G_right_Lbl_FellingCount;       ///好感值數字
    public Image G_right_Lbl_FellingBar;        ///好感值長條圖
    public Image G_right_B01;                   ///贈送按鈕主直條圖

    public Button G_right_G02_G02_B02_MoneyGetWarrior; ///花錢招募按鈕
    public Text G_right_G02_G02_B02_Lbl_MoneyGetWarrior;///花錢招募按鈕字串
    public Text G_right_Lbl_G02_G02_L04;        ///喜好單位
    public Text G_right_Lbl_G02_G02_L05;        /// 酒吧沒有武將時的提示

    public Transform Model_Transform;           ///武將模型位置

    public RawImage spritePubBG;                ///背景 - 酒吧
    public RawImage spriteJailBG;               ///背景 - 地牢
    public RawImage spritePubNPC;               ///背景 - 進入前的畫面
    public RawImage spriteEnterBG;              ///背景 - 進入前的畫面

    public InfiniteScrollSys PubSCRsys;
    public Text G_ENTER_Lbl_NPC;             ///字串-NPC
    public Text G_ENTER_Lbl_Content;         ///字串-介紹

    public Button BtnWarriorSimpleInfo;      ///武將簡介按鈕
    public Button BtnBack;                   ///返回按鈕

    /// <summary>
    /// The four gift arrays are parallel: slot i's button, icon, held count and name all describe
    /// the same favourite item type.
    /// </summary>
    public LongPressButton[] Btn_GiftAy = new LongPressButton[MAX_GIFT]; ///道具按鈕
    public Image[] Sprite_GiftAy = new Image[MAX_GIFT];                  ///道具圖示
    public Text[] Lbl_GiftAy = new Text[MAX_GIFT];                       ///持有的道具數量
    public Text[] Lbl_NAME_GiftAy = new Text[MAX_GIFT];                  ///持有的道具名稱
    public Text lblCurMoney, lblCurCoin;
    public Image spriteCurMoney, spriteCurCoin;
    public GameObject pnlCurMoney, pnlCurCoin;

    /// <summary>
    /// Static, so the held slot and the hold flag are shared by every instance of this panel;
    /// Update, OnPointerUp, SelectPubInfoUpdate and OnClickEvent all read the flag.
    /// </summary>
    private static byte nowGiftIdx = 0;           // 目前按住的資料索引
    private static bool isStartingPush = false;  // 是否開始連續按住
    /// <summary>
    /// Written only by SetFellingAmount: true once the displayed affection reaches LimitValue,
    /// after which gift presses and the paid recruit button show a caution instead of acting.
    /// </summary>
    private bool isGetWarrior;                  // 好感值是否已滿
    /// <summary>
    /// Items left in the held slot after the pending gift count; when it reaches zero, OnPointerUp
    /// sends the whole stock captured at press time.
    /// </summary>
    private ushort nowCount;                    // 當前持有數量
    /// <summary>
    /// Stock of the held slot, copied from PubSys.giftNumAy in OnPointerDown and used when the hold
    /// uses everything up.
    /// </summary>
    private ushort totalCount;                  // 總持有數量
    /// <summary>
    /// Last tavern entry bound by UpdateUnit or SetMoneyGetWarriorEvent; Update compares its
    /// EndingTime with server time to decide whether the countdown timer must run.
    /// </summary>
    private sPubInfo mPubInfo = new sPubInfo(true);                           // 酒館武將資料(增加Feeling時用到)
    /// <summary>
    /// Keyed by the label object because scroll rows are recycled: rebinding a row overwrites its
    /// entry, so CountTime ticks the end time the label was last bound with.
    /// </summary>
    private Dictionary<Text, DateTime> pubRowEndTimes = new Dictionary<Text, DateTime>(); // 每列剩餘時間標籤對應的結束時間
    /// <summary>
    /// Seek data of the selected tavern warrior; gift previews read its LimitValue and every
    /// Send003_022 call sends it.
    /// </summary>
    public static sSeekWarrior chooseSeekData = new sSeekWarrior();           // 當前武將玩家尋訪資料
    /// <summary>
    /// Cell last bound by the jail UpdateUnit; SetMoneyAddJailRoomEvent reads it, so it has to be
    /// called after that assignment.
    /// </summary>
    private sJailRoomInfo mJailRoomInfo = new sJailRoomInfo(true);            // 地牢武將資料

    /// <summary>
    /// Each channel is 0x7E/255, about 0.494, giving a mid grey tint for gift icons that cannot be
    /// sent.
    /// </summary>
    static public Color COLOR_GRAY = new Color(0x7E / 255.0f,0x7E / 255.0f,0x7E / 255.0f,0xFF / 255.0f);   ///灰底道具按鈕
    /// <summary>
    /// Dividing a Color by 255f scales all four channels, so 0xFC becomes about 0.988 and alpha
    /// stays 1.
    /// </summary>
    static public Color TIME_REMAIN_COLOR = new Color(0xFC, 0xF8, 0x89, 0xFF) / 255f;  // 時間剩餘一小時以上
    static public Color TIME_REMAIN_RED_COLOR = new Color(0xFF, 0x35, 0x35, 0xFF) / 255f; // 時間剩餘一小時內的紅色

    /// <summary>
    /// Mode gate: each UpdateUnit overload and CountTime ignore calls meant for the other mode, and
    /// SetEnterUI shows the intro page only while this is not OpenPub.
    /// </summary>
    public EPub_And_Jail_UIStatus cur_UIStatus;
    public int[] UIpageAy;
    public bool timeup;
    /// <summary>
    /// Written by both jail hire binders and read when the confirm dialogs format the warrior name,
    /// so it holds the warrior of the cell bound last.
    /// </summary>
    public ushort prisonManWarriorID;           // 當前地牢武將ID
    /// <summary>
    /// Set when the buy-cell dialog opens and cleared after the purchase is sent; while set,
    /// binding a buyable cell skips the price query.
    /// </summary>
    private bool isCheckBuyJailRoom;            // 是否已查詢過擴充牢房價格
    public InfiniteScrollSys JailSCRsys;
    public TextPic HireByMoneyStr;              ///金錢招募字串
    public TextPic HireByItemStr;               ///銅錢招募字串
    public Image HireByItemIcon;                ///銅錢招募圖示
    public Image HireByMoneyIcon;               ///金錢招募圖示
    public Button BtnHireByMoney;               ///金錢招募按鈕
    public Button BtnHireByItem;                ///銅錢招募按鈕
    public Button BtnRelease;                   ///釋放按鈕
    #endregion

    /// <summary>
    /// 主頁開啟時呼叫
    /// </summary>
    /// <param name="pageAy"></param>
    public void OpenUI(int[] pageAy)
    {
        // pageAy[0] picks the mode: 0 does nothing, 1 opens the tavern and uses pageAy[1] as
        // PubSys.nowKind, 2 opens the jail.
        switch (pageAy[0])
        {
            case 0:
                //不動作
                break;
            case 1:
                // Runs while the status is still the previous one: on a first entry it shows the
                // intro page and switches to OpenPub, later entries keep the intro hidden.
                SetEnterUI(true);

                // -1 means no tavern warrior has been picked yet, so the first entry is selected.
                if (PubSys.NowSelect == -1)
                    PubSys.NowSelect = 0;

                Singleton<PubSys>.Inst.nowKind = (byte)pageAy[1];
                spriteJailBG.gameObject.SetActive(false);
                // Sets the hint text for this tavern kind; ShowPubWarrior shows the panel holding
                // it only when warriors are present.
                G_right_Lbl_G02_G02_L05.text = Singleton<PubSys>.Inst.GetPubWarriorTip(Singleton<PubSys>.Inst.nowKind);
                TextureManager.Load(PUB_TEXTURE_NAME, spritePubBG, true);
                this.G_top_Lbl_Title.text = GText.Get(20117);
                // Tavern mode hides the gold and coin readouts; jail mode below shows them.
                SetCurMoneyInfo(false);
                break;
            case 2:
                cur_UIStatus = EPub_And_Jail_UIStatus.OpenJail;
                // Clears any decision left from an earlier jail visit before new data is
                // requested.
                Singleton<JailSys>.Inst.curDecide = JailSys.Jail_Decide.None;
                this.G_top_Lbl_Title.text = GText.Get(28030);
                spritePubBG.gameObject.SetActive(false);

                TextureManager.Load(JAIL_TEXTURE_NAME, spriteJailBG, true);
                SetCurMoneyInfo(true);
                // The panel is deactivated first, then the jail data request SendMsg_003_050 is
                // sent.
                this.gameObject.SetActive(false);
                Singleton<JailSys>.Inst.SendMsg_003_050();
                break;
        }
    }

    /// <summary>
    /// Toggles the six currency widgets together, reassigns their icons and refreshes the amounts
    /// even when hiding them.
    /// </summary>
    public void SetCurMoneyInfo(bool isShow)
    {
        pnlCurMoney.SetActive(isShow);
        pnlCurCoin.SetActive(isShow);
        lblCurMoney.gameObject.SetActive(isShow);
        lblCurCoin.gameObject.SetActive(isShow);
        spriteCurMoney.gameObject.SetActive(isShow);
        spriteCurCoin.gameObject.SetActive(isShow);
        spriteCurMoney.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(CUR_GOLD_ICON);
        spriteCurCoin.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(CUR_COIN_ICON);
        RefreshCurMoneyInfo();
    }
    /// <summary>
    /// Reads both balances straight from GPlayerData; call it again after a purchase so the readout
    /// matches.
    /// </summary>
    public void RefreshCurMoneyInfo()
    {
        lblCurMoney.text = Singleton<GPlayerData>.Inst.GoldMoney.ToString();
        lblCurCoin.text = Singleton<GPlayerData>.Inst.Money.ToString();
    }
    /// <summary>
    /// Tavern row binder, called by the scroll list with data index count: it fills one recycled
    /// row, records the row label's end time for CountTime and rebinds the row click to select that
    /// entry. It also replaces mPubInfo, which Update watches.
    /// </summary>
    public void UpdateUnit(int count, PubUnit.SPubUnit unit)
    {
        if (cur_UIStatus != EPub_And_Jail_UIStatus.OpenPub) return;
        mPubInfo = Singleton<PubSys>.Inst.GetPubInfo(count);
        ShowUnit(unit);
        unit.SetBtn(mPubInfo.kind);
        unit.SetIcon(mPubInfo.WarriorID);
        SetRemainTime(mPubInfo.EndingTime, unit.RemainTime);
        pubRowEndTimes[unit.RemainTime] = mPubInfo.EndingTime;
        unit.SetSelect(count);
        SetPubInfoEvent(unit.Btn, mPubInfo, count);
    }
    /// <summary>
    /// Jail row binder: ShowUnit picks the lock, add or warrior icon first, then the click is
    /// rebound; SetMoneyAddJailRoomEvent relies on mJailRoomInfo assigned here.
    /// </summary>
    public void UpdateUnit(int count, JailUnit.SJailUnit unit)
    {
        if (cur_UIStatus != EPub_And_Jail_UIStatus.OpenJail) return;
        mJailRoomInfo = Singleton<JailSys>.Inst.GetJailRoomInfo(count);
        ShowUnit(unit, mJailRoomInfo);
        unit.SetIcon(mJailRoomInfo.PrisonMan.WarriorID);
        unit.SetSelect(count, mJailRoomInfo);
        SetJailRoomInfoEvent(unit.Btn, mJailRoomInfo, count);
        SetMoneyAddJailRoomEvent(unit.Btn);
    }
    /// <summary>
    /// Ticks once a second through InvokeRepeating started in Update; it returns without touching
    /// labels in jail mode, while the list is hidden or while the tavern list is empty.
    /// </summary>
    public void CountTime()
    {
        if (cur_UIStatus != EPub_And_Jail_UIStatus.OpenPub) return;
        if (!PubSCRsys.gameObject.activeInHierarchy)
            return;
        if (Singleton<PubSys>.Inst.mPubInfoList.Count <= 0)
            return;

        // The detail label uses the selected warrior, and each row label uses the end time it
        // was last bound with.
        SetRemainTime(Singleton<PubSys>.Inst.mPubInfoList[PubSys.NowSelect].EndingTime, G_right_Lbl_G01_S01_L03);
        // Only instantiated rows are refreshed; a row whose label was never bound has no
        // dictionary entry and is skipped.
        for (int i = 0; i < PubSCRsys.mItemList.Count; i++)
        {
            var unit = PubSCRsys.mItemList[i].GetComponent<PubUnit>();
            DateTime rowEndTime;
            if (pubRowEndTimes.TryGetValue(unit.pubItem.RemainTime, out rowEndTime))
                SetRemainTime(rowEndTime, unit.pubItem.RemainTime);
        }
    }
    /// <summary>
    /// Makes a recycled row fully visible and clears its selection highlight; SetSelect then
    /// re-marks the chosen entry.
    /// </summary>
    public void ShowUnit(PubUnit.SPubUnit unit)
    {
        unit.PubObj.SetActive(true);
        unit.Btn.gameObject.SetActive(true);
        unit.SpriteIcon.gameObject.SetActive(true);
        unit.SpriteBG.gameObject.SetActive(true);
        unit.SpriteSelect.gameObject.SetActive(false);
    }
    public void ShowUnit(JailUnit.SJailUnit unit, sJailRoomInfo info)
    {
        unit.JailObj.SetActive(true);
        unit.Btn.gameObject.SetActive(true);
        unit.SelectIcon.gameObject.SetActive(false);
        unit.decitionIcon.SetActive(false);
        unit.WarriorStar.gameObject.SetActive(false);
        // Lock shows a padlock, CanUnlock shows the add icon used for buying the cell, Unlock
        // shows the warrior icon only when a warrior id is set, and any other state hides the
        // whole row.
        switch (info.lockStatus)
        {
            case JailSys.EJailRoomState.Lock:
                unit.WarriorIcon.gameObject.SetActive(false);
                unit.LockIcon.gameObject.SetActive(true);
                unit.AddIcon.gameObject.SetActive(false);
                break;
            case JailSys.EJailRoomState.CanUnlock:
                unit.WarriorIcon.gameObject.SetActive(false);
                unit.LockIcon.gameObject.SetActive(false);
                unit.AddIcon.gameObject.SetActive(true);
                break;
            case JailSys.EJailRoomState.Unlock:
                unit.WarriorIcon.gameObject.SetActive(info.PrisonMan.WarriorID > 0);
                unit.LockIcon.gameObject.SetActive(false);
                unit.AddIcon.gameObject.SetActive(false);
                break;
            default:
                unit.JailObj.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// Lays out the right panel for tavern mode and selects the current warrior; with an empty list
    /// it instead writes the next arrival time and shows the tavern NPC model.
    /// </summary>
    public void ShowPubWarrior()
    {
        G_left_G01.gameObject.SetActive(false);
        G_right_G02_G01.gameObject.SetActive(false);
        G_right_B01.gameObject.SetActive(false);
        G_right_G01_S01.gameObject.SetActive(true);
        var isShow = false;
        if (Singleton<PubSys>.Inst.mPubInfoList.Count > 0)
        {
            isShow = true;
            // Clamps a selection left over from a longer list: NowSelect 3 with two entries
            // restarts at 0.
            if (PubSys.NowSelect >= Singleton<PubSys>.Inst.mPubInfoList.Count)
                PubSys.NowSelect = 0;
            SelectPubInfoUpdate(PubSys.NowSelect, Singleton<PubSys>.Inst.mPubInfoList[PubSys.NowSelect]);
        }
        else
        {
            isShow = false;
            // "hh:mm tt" gives a 12-hour clock with an AM/PM designator, for example 07:30 PM.
            string nextComeTime = Singleton<PubSys>.Inst.NextComeTime().ToString("hh:mm tt");
            G_right_Lbl_WarriorExplain.text = String.Format(GText.Get(20118), nextComeTime);
            CoroutineMgr.StartCoroutineEx(ShowNPCModel(PUB_NPC_ID, Model_Transform));
        }
        // Every element that needs a selected warrior follows isShow, so an empty tavern shows
        // only the explanation text and the NPC model.
        G_left_G02.gameObject.SetActive(isShow);
        G_right_G01_S02.gameObject.SetActive(isShow);
        G_right_G02_S01.gameObject.SetActive(isShow);
        G_right_G02_G02.gameObject.SetActive(isShow);
        G_right_Lbl_WarriorName.gameObject.SetActive(isShow);
        G_right_Lbl_G01_S01_L01.gameObject.SetActive(isShow);
        G_right_Lbl_G01_S01_L03.gameObject.SetActive(isShow);
    }
    public void ShowJailWarrior()
    {
        G_left_G01.gameObject.SetActive(true);
        G_left_G02.gameObject.SetActive(false);
        G_right_B01.gameObject.SetActive(false);
        G_right_G01_S01.gameObject.SetActive(true);
        G_right_G01_S02.gameObject.SetActive(true);
        G_right_G02_S01.gameObject.SetActive(true);
        G_right_G02_G01.gameObject.SetActive(true);
        G_right_G02_G02.gameObject.SetActive(false);
        G_right_Lbl_WarriorName.gameObject.SetActive(true);

        // Starts on the index from GetLastJailRoomIdx; SelectJailInfoUpdate may leave the panel
        // unchanged when that cell is locked or empty.
        JailSys.NowSelect =  Singleton<JailSys>.Inst.GetLastJailRoomIdx();
        SelectJailInfoUpdate(JailSys.NowSelect, Singleton<JailSys>.Inst.mJailAy[JailSys.NowSelect]);
    }
    /// <summary>
    /// Fills the right panel for tavern entry btnIdx and is ignored during a gift hold so the
    /// preview is not replaced. Order matters: SetFellingAmount must run before SetGift, because it
    /// sets isGetWarrior, which decides whether gift slots light up.
    /// </summary>
    public void SelectPubInfoUpdate(int btnIdx, sPubInfo info)
    {
        if (isStartingPush)
            return;

        // Selecting a different warrior marks both the old and the new entry true; clicking the
        // selected entry again marks it false. With GetGift set, true gives state 1 and false
        // gives state 2, so only a repeated click on the same warrior shows the giftGet text.
        if (btnIdx != PubSys.NowSelect)
        {
            Singleton<PubSys>.Inst.isGotGiftAy[PubSys.NowSelect] = true;
            Singleton<PubSys>.Inst.isGotGiftAy[btnIdx] = true;
        }
        else
        {
            Singleton<PubSys>.Inst.isGotGiftAy[btnIdx] = false;
        }

        byte state = 0;
        
        // Updated only after the comparison above has used the previous selection.
        PubSys.NowSelect = btnIdx;

        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(info.WarriorID);
        // The seek entry depends on both the tavern kind and the warrior id, so the same warrior
        // can have different seek data per kind.
        ushort seekid = Singleton<GData>.Inst.GetSeekWarriorID(info.kind, war.ID);
        sSeekWarrior seekInfo = Singleton<GData>.Inst.GetSeekWarriorData(seekid);
        chooseSeekData = seekInfo;
        G_right_Lbl_WarriorName.text = GText.Get(war.Name);
        G_right_Lbl_WarriorName.color = GFunction.GetWarColorLv(war.Rarity);

        if (info.GetGift)
        {
            state = (byte)(Singleton<PubSys>.Inst.isGotGiftAy[PubSys.NowSelect]? 1 : 2);
        }
        else
        {
            state = 0;
        }

        G_right_Lbl_WarriorExplain.text = SetGiftExplain(state, seekInfo);
        G_right_Lbl_G01_S01_L01.text = String.Format(GText.Get(20119), string.Empty);
        SetRemainTime(info.EndingTime, G_right_Lbl_G01_S01_L03);

        SetFellingAmount(info.Feeling, chooseSeekData.LimitValue);
        G_right_Lbl_Favorite.text = GetFavoriteString(seekInfo.Need);

        // The model goes under Model_Transform; ShowModel hides whatever that transform held
        // before.
        info.role.Position = Model_Transform;
        CoroutineMgr.StartCoroutineEx(ShowModel(info.WarriorID, info.role.Position));
        SetMoneyGetWarriorEvent(G_right_G02_G02_B02_MoneyGetWarrior, info);

        //設定可贈送的物品
        SetGift(Singleton<PubSys>.Inst.GetFavoritItemData(seekInfo), seekInfo);

        BtnWarriorSimpleInfo.onClick.RemoveAllListeners();
        BtnWarriorSimpleInfo.onClick.AddListener(() =>
        {
            Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(war.ID);
        });
        BtnWarriorSimpleInfo.gameObject.SetActive(true);

        // Refreshes the list only while it is visible, resizing it to the current entry count so
        // the selection highlight moves.
        if (G_left_G02.activeInHierarchy)
        {
            PubSCRsys.CommonExpand(Singleton<PubSys>.Inst.mPubInfoList.Count);
            PubSCRsys.RefreshData();
        }
    }
    /// <summary>
    /// Only state 2 returns the giftGet text; states 0 and 1 and any other value return giftHint.
    /// </summary>
    public string SetGiftExplain(byte state, sSeekWarrior info)
    {
        switch (state)
        {
            case 0:
                return GText.Get(info.giftHint);
            case 1:
                return GText.Get(info.giftHint);
            case 2:
                return GText.Get(info.giftGet);
            default:
                return GText.Get(info.giftHint);
        }
    }
    /// <summary>
    /// Shows either the intro page or the main layout, never both. isShow is forced false once the
    /// status is OpenPub, and showing the intro is what sets OpenPub, so the intro appears only on
    /// the first entry after Back.
    /// </summary>
    public void SetEnterUI(bool isShow)
    {
        if (cur_UIStatus == EPub_And_Jail_UIStatus.OpenPub)
            isShow = false;
        G_ENTER.gameObject.SetActive(isShow);

        G_right_G01.gameObject.SetActive(!isShow);
        G_right_G02.gameObject.SetActive(!isShow);
        G_right_Model.gameObject.SetActive(!isShow);

        // The jail list group starts hidden and is shown again below only in jail mode.
        G_left_G01.gameObject.SetActive(false);
        G_left_G02.gameObject.SetActive(!isShow);

        BtnBack.gameObject.SetActive(!isShow);

        spritePubBG.gameObject.SetActive(!isShow);
        // Both backgrounds follow the layout here; OpenUI then hides the one that belongs to the
        // other mode.
        spriteJailBG.gameObject.SetActive(!isShow);

        if (isShow)
        {
            TextureManager.Load(PUB_NPC_TEXTURE_NAME, spritePubNPC, true);
            TextureManager.Load(ENTER_BG_TEXTURE_NAME, spriteEnterBG, true);
            G_ENTER_Lbl_NPC.text = GText.Get(20848);
            G_ENTER_Lbl_Content.text = GText.Get(20849);
            cur_UIStatus = EPub_And_Jail_UIStatus.OpenPub;
        }
        switch (cur_UIStatus)
        {
            case EPub_And_Jail_UIStatus.OpenJail:
                G_left_G01.gameObject.SetActive(true);
                G_left_G02.gameObject.SetActive(false);
                break;
            case EPub_And_Jail_UIStatus.NoOpen:
            case EPub_And_Jail_UIStatus.OpenPub:
            default:
                break;
        }
    }
    /// <summary>
    /// Fills the bar with nowFelling / LimitValue, so 45 of 100 gives 0.45. Below the limit the
    /// recruit button is orange with its recruit text; at or above it, the button turns grey, shows
    /// the full-affection text and isGetWarrior becomes true.
    /// </summary>
    public void SetFellingAmount(float nowFelling, ushort LimitValue)
    {
        G_right_Lbl_FellingBar.fillAmount = nowFelling / LimitValue;
        // The cast drops the fraction, so a preview of 45.8 shows as 45/100.
        G_right_Lbl_FellingCount.text = string.Format("{0}/{1}", (int)nowFelling, LimitValue);
        if (nowFelling < LimitValue)
        {
            G_right_G02_G02_B02_MoneyGetWarrior.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_ORANGE);
            G_right_G02_G02_B02_Lbl_MoneyGetWarrior.text = GText.Get(20123);
            isGetWarrior = false;
        }
        else
        {
            G_right_G02_G02_B02_MoneyGetWarrior.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GRAY);
            G_right_G02_G02_B02_Lbl_MoneyGetWarrior.text = GText.Get(20665);
            isGetWarrior = true;
        }
    }
    /// <summary>
    /// Stores endingTime in PubSys.endTime, then colours the label from PubSys.curTS (more than one
    /// hour gives the normal colour, otherwise red) and writes the remaining time measured from
    /// server time.
    /// </summary>
    public void SetRemainTime(DateTime endingTime, Text Lbl)
    {
        Singleton<PubSys>.Inst.endTime = endingTime;
        Lbl.color = Singleton<PubSys>.Inst.curTS.TotalHours > 1 ? TIME_REMAIN_COLOR : TIME_REMAIN_RED_COLOR;
        Lbl.text = GFunction.DateTimeToString(Singleton<GData>.Inst.ServerDateTime, endingTime);
    }
    /// <summary>
    /// Coroutine that hides every child under trans, then builds an Appearance from the warrior's
    /// first evolution module; a module id of 0 falls back to a generic appearance using the
    /// warrior's sex. It yields until RenderTextureManager finishes.
    /// </summary>
    IEnumerator ShowModel(ushort warriorID, Transform trans)
    {
        //隱藏原有的內容物
        for (int i = 0; i < trans.transform.childCount; i++)
        {
            GameObject go = trans.transform.GetChild(i).gameObject;
            go.SetActive(false);
        }

        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(warriorID);
        ushort ID = war.EvoModule[0];
        Appearance apperance = ID == 0 ? new Appearance(0, (EGender)war.Sex, ECareer.ExtraMan)
            : new Appearance((uint)ID, war);

        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(0, trans, apperance));
    }
    /// <summary>
    /// Same flow for an NPC: children are hidden, NPCID 0 gives a generic male appearance,
    /// otherwise the NPC's basic data builds it.
    /// </summary>
    IEnumerator ShowNPCModel(ushort NPCID, Transform trans)
    {
        //隱藏原有的內容物
        for (int i = 0; i < trans.transform.childCount; i++)
        {
            GameObject go = trans.transform.GetChild(i).gameObject;
            go.SetActive(false);
        }

        Appearance apperance = NPCID == 0 ? new Appearance(0, EGender.Male, ECareer.ExtraMan)
            : new Appearance(NPCID, Singleton<GData>.Inst.GetNpcBasicData(NPCID));

        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(0, trans, apperance));
    }
    /// <summary>
    /// Works in three passes: reset every slot and rebind its tap, hold and release handlers; show
    /// one grey, disabled slot per favourite item type; then, unless affection is full, light up
    /// the slots for items the player owns. A lit slot's position comes from the item's ColorLv,
    /// not from list order.
    /// </summary>
    public void SetGift(List<sSaveItem> giftList, sSeekWarrior warinfo)
    {
        // Slots past giftType.Count stay hidden, and giftType needs no more than MAX_GIFT entries
        // to fit the arrays.
        List<ushort> giftType = Singleton<GData>.Inst.GetGiftItemType(warinfo.Need);
        for (int i = 0; i < Btn_GiftAy.Length; i++)
        {
            Btn_GiftAy[i].gameObject.SetActive(false);
            // Clears the PubSys arrays that OnPointerClick, OnPointerDown and Update read, so a
            // slot with no item reports zero and ignores presses.
            Singleton<PubSys>.Inst.giftItemIDAy[i] = 0;
            Singleton<PubSys>.Inst.giftNumAy[i] = 0;
            GFunction.SetLongPressClickButtonListen(ref Btn_GiftAy[i], OnPointerClick, i);
            GFunction.SetLongPressButtonListen(ref Btn_GiftAy[i], OnPointerDown, i);
            GFunction.SetLongUpButtonListen(ref Btn_GiftAy[i], OnPointerUp);
        }

        for (int gCount = 0; gCount < giftType.Count; gCount++)
        {
            Btn_GiftAy[gCount].gameObject.SetActive(true);
            Sprite_GiftAy[gCount].sprite = GFunction.GetItemIcon(giftType[gCount]);
            Sprite_GiftAy[gCount].color = COLOR_GRAY;
            Lbl_GiftAy[gCount].text = string.Empty;
            Lbl_NAME_GiftAy[gCount].text = GText.Get(Singleton<GData>.Inst.GetItemType(giftType[gCount]).Name);
            Btn_GiftAy[gCount].enabled = false;
        }

        // With affection full, every slot stays grey and disabled, and the favourite-unit label is
        // left as it was.
        if (isGetWarrior)
            return;

        G_right_Lbl_G02_G02_L04.gameObject.SetActive(true);

        for (int gCount = 0; gCount < Btn_GiftAy.Length; gCount++)
        {
            Sprite_GiftAy[gCount].color = COLOR_GRAY;
            Lbl_GiftAy[gCount].text = string.Empty;
            Btn_GiftAy[gCount].enabled = false;
        }

        byte giftIndex = 0;
        for (int gCount = 0; gCount < giftList.Count; gCount++)
        {
            // Stacks of this item in the bag; the first stack's ColorLv picks the slot, so ColorLv
            // 3 lands in slot index 2.
            Singleton<PubSys>.Inst.iteminfoAy = GFunction.GetBagItemStackAy(giftList[gCount].ID);

            giftIndex = Singleton<PubSys>.Inst.iteminfoAy[0].ColorLv;
            if (giftList[gCount].ID > 0)
            {
                //對應好武將喜好的贈品
                Btn_GiftAy[giftIndex - 1].enabled = true;
                Sprite_GiftAy[giftIndex - 1].sprite = GFunction.GetItemIcon(giftList[gCount].ID);
                Sprite_GiftAy[giftIndex - 1].color = Color.white;
                Singleton<PubSys>.Inst.giftItemIDAy[giftIndex - 1] = giftList[gCount].ID;
                
                ushort tempNum = 0;
                // Adds up every stack, so stacks of 99 and 12 show 111 and store 111 in giftNumAy.
                for (int j = 0; j < Singleton<PubSys>.Inst.iteminfoAy.Length; j++)
                {
                    tempNum += Singleton<PubSys>.Inst.iteminfoAy[j].NumStack;
                }

                Singleton<PubSys>.Inst.giftNumAy[giftIndex - 1] = tempNum;
                Lbl_GiftAy[giftIndex - 1].text = tempNum.ToString();
            }
        }
    }
    /// <summary>
    /// Ignores locked cells and unlocked empty cells. For a cell with a warrior it fills name,
    /// model, hire prices, biography and hire percent, and rebinds release and both hire buttons; a
    /// CanUnlock cell passes the guard but only resets the hire buttons.
    /// </summary>
    public void SelectJailInfoUpdate(int btnIdx, sJailRoomInfo info)
    {
        if (info.lockStatus == JailSys.EJailRoomState.Unlock && info.PrisonMan.WarriorID <= 0)
            return;
        if (info.lockStatus == JailSys.EJailRoomState.Lock)
            return;
        // Set before the button rules below, so the NowSelect < 0 check sees this index.
        JailSys.NowSelect = btnIdx;
        if (info.PrisonMan.WarriorID > 0)
        {
            sWarriorType war = Singleton<GData>.Inst.GetWarriorData(info.PrisonMan.WarriorID);
            G_right_Lbl_WarriorName.text = GText.Get(war.Name);
            G_right_Lbl_WarriorName.color = GFunction.GetWarColorLv(war.Rarity);
            info.role.Position = Model_Transform;
            CoroutineMgr.StartCoroutineEx(ShowModel(info.PrisonMan.WarriorID, info.role.Position));
            // Both prices come from JailSys using only the warrior's rarity.
            HireByMoneyStr.text = String.Format(GText.Get(21657), Singleton<JailSys>.Inst.SetHireMoneyByRarity(war.Rarity));
            HireByItemStr.text = String.Format(GText.Get(21658), Singleton<JailSys>.Inst.SetHireCoinByRarity(war.Rarity));
            HireByMoneyIcon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(GOLD_HIRE_ICON);
            HireByItemIcon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(COIN_HIRE_ICON);
            G_right_Lbl_G01_S01_L01.text = GText.Get(20165);
            G_right_Lbl_WarriorExplain.text = string.Empty;
            G_right_Lbl_G01_S01_L02.text = GText.Get(war.Biography);
            G_right_Lbl_G01_S01_L03.text = Singleton<JailSys>.Inst.GetHirePercent(war.Rarity).ToString()+"%";
            
            BtnWarriorSimpleInfo.onClick.RemoveAllListeners();
            BtnWarriorSimpleInfo.onClick.AddListener(() =>
            {
                Singleton<WarriorSys>.Inst.OpenNotMoneySimpleRoleUI(war.ID);
            });
            BtnWarriorSimpleInfo.gameObject.SetActive(true);
            GFunction.SetButtonListen(ref BtnRelease, Singleton<JailSys>.Inst.ReleasePrisonMan, btnIdx);
            SetMoneyHireWarriorEvent(BtnHireByMoney, info, btnIdx);
            SetCoinHireWarriorEvent(BtnHireByItem, info, btnIdx);
        }

        // Both hire buttons are reset to enabled orange and green before the per-cell rules below
        // change them.
        BtnHireByItem.enabled = true;
        BtnHireByItem.image.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GREEN);
        BtnHireByMoney.enabled = true;
        BtnHireByMoney.image.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_ORANGE);
        // GetFree means the coin fee is already paid: the coin button is greyed and disabled and
        // its caption centred; otherwise the caption is left-aligned again.
        if (info.PrisonMan.GetFree)
        {
            BtnHireByItem.enabled = false;
            BtnHireByItem.image.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GRAY);
            HireByItemStr.text = String.Format(GText.Get(69870));//已支付費用
            HireByItemStr.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            BtnHireByItem.enabled = true;
            BtnHireByItem.image.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GREEN);
            HireByItemStr.alignment = TextAnchor.MiddleLeft;
        }
        //無上陣武將
        if (JailSys.NowSelect<0)
        {
            BtnHireByItem.enabled = false;
            BtnHireByMoney.enabled = false;
            BtnHireByItem.image.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GRAY);
            BtnHireByMoney.image.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(BTN_GRAY);
        }

        // Refreshes the jail list only while it is visible, so the selection highlight follows
        // NowSelect.
        if (G_left_G01.activeInHierarchy)
        {
            JailSCRsys.RefreshData();
        }
    }
    /// <summary>
    /// 道具按鈕按下事件
    /// </summary>
    /// <param name="index"></param>
    public void OnPointerClick(int index)
    {
        // A tap sends exactly one gift. The checks run in order: a full bag offers melting or the
        // bag, full affection shows a caution, and an empty slot does nothing.
        if (GFunction.CheckBagIsFull() == true)
        {
            Singleton<GMessage>.Inst.ShowMessageBox(
                GText.Get(28097), 
                GText.Get(38144), 
                null, 
                0, OpenMeltingEvent, 
                0, GText.Get(38142), 
                OpenBagEvent, 
                0, GText.Get(38143), 
                TextAnchor.MiddleCenter);
            return;
        }
        if (isGetWarrior)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Caution, GText.Get(20665));
            return;
        }

        if (Singleton<PubSys>.Inst.giftNumAy[index] == 0)
            return;

        // Preview example: Feeling 40 and an item UpBound of 10 show 50 on the bar, and a stock of
        // 5 shows 4 on the slot label.
        nowGiftIdx = (byte)index;
        PubSys.giftCount = 1;

        if ((Singleton<PubSys>.Inst.giftNumAy[index] - PubSys.giftCount)< 0)
            nowCount = 0;
        else if ((Singleton<PubSys>.Inst.giftNumAy[index] - PubSys.giftCount) >= 0)
            nowCount = (ushort)(Singleton<PubSys>.Inst.giftNumAy[index] - PubSys.giftCount);

        int moreValue = Singleton<GData>.Inst.GetItemType(Singleton<PubSys>.Inst
            .giftItemIDAy[index]).BaseValueAy[0].UpBound;
        float countvalue = Singleton<PubSys>.Inst.mPubInfoList[PubSys.NowSelect].Feeling +
                     PubSys.giftCount * moreValue;

        SetFellingAmount(countvalue, chooseSeekData.LimitValue);
        Lbl_GiftAy[index].text = nowCount.ToString();
        // Sends the selected seek data, the slot's item id and count 1; giftCount and the hold
        // flag are cleared afterwards.
        Singleton<PubSys>.Inst.Send003_022(chooseSeekData, Singleton<PubSys>.Inst.giftItemIDAy[nowGiftIdx],
            PubSys.giftCount);
        PubSys.giftCount = 0;
        isStartingPush = false;
    }

    /// <summary>
    /// Dialog callback that opens the bag UI with kind Bag so the player can make space.
    /// </summary>
    private void OpenBagEvent(GameObject Obj, int Num)
    {
        Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
    }
    /// <summary>
    /// Dialog callback that returns to the main UI first, then opens the warrior melting UI.
    /// </summary>
    private void OpenMeltingEvent(GameObject Obj, int Num)
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        Singleton<MeltingSys>.Inst.OpenUI(MeltingSys.eMeltingKind.Warrior);
    }
    /// <summary>
    /// 道具按鈕按住事件
    /// </summary>
    /// <param name="index"></param>
    public void OnPointerDown(int index)
    {
        // Starts a hold with the same guards as a tap, then records the slot and its stock and
        // sets isStartingPush so Update starts counting. Until OnPointerUp, the other gift
        // buttons, Back, recruit and info buttons are disabled.
        if (GFunction.CheckBagIsFull() == true)
        {
            Singleton<GMessage>.Inst.ShowMessageBox(
                GText.Get(28097),
                GText.Get(38144),
                null, 0,
                OpenMeltingEvent, 0,
                GText.Get(38142),
                OpenBagEvent, 0,
                GText.Get(38143),
                TextAnchor.MiddleCenter);
            return;
        }
        if (isGetWarrior)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Caution, GText.Get(20665));
            return;
        }

        if (Singleton<PubSys>.Inst.giftNumAy[index] == 0)
            return;

        nowGiftIdx = (byte)index;
        totalCount = Singleton<PubSys>.Inst.giftNumAy[index];
        isStartingPush = true;
        for (int gCount = 0; gCount < Btn_GiftAy.Length; gCount++)
        {
            // Compares button references, so only the pressed slot stays enabled.
            if (Btn_GiftAy[gCount] != Btn_GiftAy[index])
                Btn_GiftAy[gCount].enabled = false;
        }
        BtnBack.enabled = false;
        G_right_G02_G02_B02_MoneyGetWarrior.enabled = false;
        BtnWarriorSimpleInfo.enabled = false;
    }
    /// <summary>
    /// 道具按鈕放開事件
    /// </summary>
    public void OnPointerUp()
    {
        //防止第一時間按下就觸發連續送禮
        if (isStartingPush)
        {
            // If the hold used up the stock, the whole stock captured at press is sent; otherwise
            // the count Update reached.
            if (nowCount <= 0)
                PubSys.giftCount = totalCount;
            Singleton<PubSys>.Inst.Send003_022(chooseSeekData, Singleton<PubSys>.Inst.giftItemIDAy[nowGiftIdx], PubSys.giftCount);
            PubSys.giftCount = 0;
        }

        // Re-enables all five gift buttons and the locked controls whether or not a gift was sent.
        isStartingPush = false;
        for (int gCount = 0; gCount < Btn_GiftAy.Length; gCount++)
        {
            Btn_GiftAy[gCount].enabled = true;
        }

        BtnBack.enabled = true;
        G_right_G02_G02_B02_MoneyGetWarrior.enabled = true;
        BtnWarriorSimpleInfo.enabled = true;
    }
    /// <summary>
    /// Maps the seek need code to a favourite-gift label: codes 1 to 4 each have their own text, 99
    /// has one label, and any other code gives an empty string.
    /// </summary>
    public string GetFavoriteString(byte need)
    {
        switch (need)
        {
            case 1:
                //美食
                return GText.Get(30473);
            case 2:
                //美酒
                return GText.Get(30474);
            case 3:
                //寶石
                return GText.Get(30475);
            case 4:
                //書本
                return GText.Get(30476);
            case 99:
                //全餽贈
                return GText.Get(30001);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Each frame during a hold, giftCount grows by one, so a longer hold sends more; the preview
    /// is clamped to the stock and to the affection limit.
    /// </summary>
    void Update()
    {
        if (isStartingPush)
        {
            PubSys.giftCount++;
            ushort nowFelling = Singleton<PubSys>.Inst.mPubInfoList[PubSys.NowSelect].Feeling;
            // Stock exhausted or exactly used up: giftCount is pinned to the stock and the slot
            // shows 0 left.
            if (Singleton<PubSys>.Inst.giftNumAy[nowGiftIdx] - PubSys.giftCount < 0)
            {
                nowCount = 0;
                PubSys.giftCount = Singleton<PubSys>.Inst.giftNumAy[nowGiftIdx];
            }
            else if (Singleton<PubSys>.Inst.giftNumAy[nowGiftIdx] - PubSys.giftCount == 0)
            {
                nowCount = 0;
                PubSys.giftCount = Singleton<PubSys>.Inst.giftNumAy[nowGiftIdx];
            }
            else
            {
                nowCount = (ushort)(Singleton<PubSys>.Inst.giftNumAy[nowGiftIdx] - PubSys.giftCount);
            }
            if (nowCount <= 0)
                PubSys.giftCount = totalCount;
            int moreValue = Singleton<GData>.Inst.GetItemType(Singleton<PubSys>.Inst.giftItemIDAy[nowGiftIdx]).BaseValueAy[0].UpBound;
            float countvalue = Singleton<PubSys>.Inst.mPubInfoList[PubSys.NowSelect].Feeling + PubSys.giftCount * moreValue;
            // Example: Feeling 45, UpBound 10, limit 100, stock 20. At giftCount 6 the raw 105 is
            // capped to 100 and giftCount becomes ceil(55/10) = 6, leaving 14; each later frame
            // raises it to 7 and the cap brings it back to 6.
            if (countvalue > chooseSeekData.LimitValue)
            {
                countvalue = chooseSeekData.LimitValue;
                PubSys.giftCount = (ushort)Convert.ToInt16(Math.Ceiling((double)((countvalue - nowFelling) / moreValue)));
                nowCount = (ushort)(Singleton<PubSys>.Inst.giftNumAy[nowGiftIdx] - PubSys.giftCount);
            }
            SetFellingAmount(countvalue, chooseSeekData.LimitValue);
            Lbl_GiftAy[nowGiftIdx].text = nowCount.ToString();
        }
        // Starts the one-second CountTime timer while the last bound tavern entry has not ended;
        // the IsInvoking check keeps it from being scheduled twice.
        if (DateTime.Compare(Singleton<GData>.Inst.ServerDateTime, mPubInfo.EndingTime) <= 0 && !IsInvoking("CountTime"))
        {
            InvokeRepeating("CountTime", 0, 1.0f);
        }
    }
    /// <summary>
    /// Removes earlier listeners first, so a recycled row selects only the entry it was last bound
    /// to.
    /// </summary>
    private void SetPubInfoEvent(Button Btn, sPubInfo info, int pubIdx)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            SelectPubInfoUpdate(pubIdx, info);
        });
    }
    private void SetJailRoomInfoEvent(Button Btn, sJailRoomInfo info, int jailIdx)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            SelectJailInfoUpdate(jailIdx, info);
        });
    }
    /// <summary>
    /// Finds the warrior in PubSys.mPubInfoAy and returns its position plus 38 as the consumer id,
    /// so position 2 gives 40; a warrior not found gives EUISell.None.
    /// </summary>
    public EUISell GetUIConsumerID(sPubInfo info)
    {
        for(int i = 0; i < Singleton<PubSys>.Inst.mPubInfoAy.Length; i++)
        {
            if(Singleton<PubSys>.Inst.mPubInfoAy[i].WarriorID == info.WarriorID)
                return (EUISell)(i + 38);
        }
        return EUISell.None;
    }
    /// <summary>
    /// 金錢招募武將
    /// </summary>
    /// <param name="Btn"></param>
    /// <param name="info"></param>
    public void SetMoneyGetWarriorEvent(Button Btn, sPubInfo info)
    {
        // Queries the recruit price and binds the button only in the reply, so until the reply
        // arrives the button keeps its previous handler.
        mPubInfo = info;
        uint needGold = 0;
        EUISell cosumerID = GetUIConsumerID(info);
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(cosumerID, (success, id) =>
        {
            // The click handler captures needGold, so it uses the price from this query rather
            // than a later one.
            needGold = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(cosumerID);
            D.log(GText.Get(Singleton<GData>.Inst.GetWarriorData(info.WarriorID).Name) + GText.Get(20328) + needGold.ToString());
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(() =>
            {
                if(GFunction.CheckBagIsFull() == true)
                {
                    Singleton<GMessage>.Inst.ShowMessageBox(
                        GText.Get(28097),
                        GText.Get(38144), null,
                        0, OpenMeltingEvent,
                        0, GText.Get(38142),
                        OpenBagEvent, 0, GText.Get(38143), TextAnchor.MiddleCenter);
                    return;
                }

                if (isGetWarrior == true)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Caution, GText.Get(20665));
                    return;
                }
                // A zero price shows the same caution text as full affection.
                if (needGold > 0)
                {
                    Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(20122), String.Format(GText.Get(28016)),
                        GText.Get(20328), MonoSingleton<UGUIManager>.Inst.GetSprite(STR_ITEM_ID_MONEY), needGold.ToString(),
                        String.Empty, null, String.Empty, null, 0, null, 0, String.Empty,
                        AddPubWarriorByMoney, (int)cosumerID, GText.Get(20001));
                }
                else
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Caution, GText.Get(20665));
                }
            });
        });
    }
    /// <summary>
    /// 花錢直接招募酒館武將
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="ConsumID"></param>
    private void AddPubWarriorByMoney(GameObject Obj, int ConsumID)
    {
        // Confirm callback that queries again and drops the reply if it failed or its first id
        // differs from ConsumID. It then checks gold, offering the purchase page when gold is
        // short, or consumes and reloads the tavern through UpdatePubWarrior.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery((EUISell)ConsumID, (success, id) =>
        {
            if (success == false || null == id || id.Length == 0 || (int)id[0] != ConsumID)
            {
                D.warn("金錢尋訪武將ID錯誤");
                return;
            }
            //判斷有無足夠的招募錢
            if (Singleton<GPlayerData>.Inst.GoldMoney < Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice((EUISell)ConsumID))
            {
                Singleton<GMessage>.Inst.ShowMessageBox(
                    GText.Get(28098),
                    GText.Get(28002), null,
                    0, null,
                    0, String.Empty,
                    OpenPurchaseEvent, 0, GText.Get(20004), TextAnchor.MiddleCenter);
                return;
            }
            Singleton<UIConsumeSys>.Inst.Send_UIConsume((EUISell)ConsumID, UpdatePubWarrior);
        });
    }
    /// <summary>
    /// 銅錢招募武將
    /// </summary>
    /// <param name="Btn"></param>
    /// <param name="info"></param>
    /// <param name="idx"></param>
    public void SetCoinHireWarriorEvent(Button Btn, sJailRoomInfo info, int idx)
    {
        // Cell 3 uses consumer id 125; the button is bound only after the price query answers.
        EUISell cosumerID = (EUISell)(COIN_HIRE_START + idx);
        prisonManWarriorID = info.PrisonMan.WarriorID;
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(cosumerID, (success, id) =>
        {
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(() =>
            {
                // A full roster (owned warriors at or above WarriorNum) blocks hiring with a
                // one-button dialog that offers melting.
                if (Singleton<GPlayerData>.Inst.GetWarriorCount() >= Singleton<GPlayerData>.Inst.WarriorNum)
                {
                    Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(
                        GText.Get(28010),
                        GText.Get(21566), null,
                        0, OpenMeltingEvent,
                        0, GText.Get(21383),
                        TextAnchor.MiddleCenter);
                        return;
                }
                ConfirmCoinHireWarriorEvent(Btn.gameObject, idx);
            });
        });
    }
    /// <summary>
    /// 銅錢招募武將需求資料
    /// </summary>
    /// <param name="Btn"></param>
    /// <param name="idx"></param>
    public void ConfirmCoinHireWarriorEvent(GameObject Btn, int idx)
    {
        // Reads the price stored by the earlier Send_UIQuery for this id; a zero price only logs a
        // warning and no dialog opens.
        EUISell cosumerID = (EUISell)(COIN_HIRE_START + idx);
        uint needCoin = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(cosumerID);
        if (needCoin > 0)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(20168), 
                string.Format(GText.Get(28023), GFunction.GetWarName(prisonManWarriorID)),
                GText.Get(20328), MonoSingleton<UGUIManager>.Inst.GetSprite(STR_ITEM_ID_COIN), needCoin.ToString(),
                String.Empty, null, String.Empty, null, 0, null, 0, String.Empty,
                HireWarriorByCoin, (int)cosumerID, GText.Get(20001));
        }
        else
        {
            D.warn("招攬武將需求金額錯誤");
        }
    }
    /// <summary>
    /// 金錢招募武將
    /// </summary>
    /// <param name="Btn"></param>
    /// <param name="info"></param>
    /// <param name="idx"></param>
    public void SetMoneyHireWarriorEvent(Button Btn, sJailRoomInfo info, int idx)
    {
        // Cell 1 uses consumer id 86. It also stores the warrior's hire item name and the number
        // held in the bag on JailSys before the price query.
        EUISell cosumerID = (EUISell)(GOLD_HIRE_START + idx);
        prisonManWarriorID = info.PrisonMan.WarriorID;
        var hireItem = Singleton<GData>.Inst.GetWarriorData(prisonManWarriorID);
        Singleton<JailSys>.Inst.HireItemStr = GFunction.GetItemName(hireItem.HireItem);
        Singleton<JailSys>.Inst.HaveHireItemNum = GFunction.GetBagItemTotalNum(hireItem.HireItem);
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(cosumerID, (success, id) =>
        {
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(() =>
            {
                if (Singleton<GPlayerData>.Inst.GetWarriorCount() >= Singleton<GPlayerData>.Inst.WarriorNum)
                {
                    Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(
                        GText.Get(28010),
                        GText.Get(21566), null,
                        0, OpenMeltingEvent,
                        0, GText.Get(21383),
                        TextAnchor.MiddleCenter);
                    return;
                }
                ConfirmMoneyHireWarriorEvent(Btn.gameObject, idx);
            });
        });
    }
    /// <summary>
    /// 金錢招募武將需求資料
    /// </summary>
    /// <param name="Btn"></param>
    /// <param name="idx"></param>
    public void ConfirmMoneyHireWarriorEvent(GameObject Btn, int idx)
    {
        EUISell cosumerID = (EUISell)(GOLD_HIRE_START + idx);
        uint needGold = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(cosumerID);
        if (needGold > 0)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(20166), 
                string.Format(GText.Get(28022), GFunction.GetWarName(prisonManWarriorID)),
                GText.Get(20328), MonoSingleton<UGUIManager>.Inst.GetSprite(STR_ITEM_ID_MONEY), needGold.ToString(),
                String.Empty, null, String.Empty, null, 0, null, 0, String.Empty,
                HireWarriorByMoney, (int)cosumerID, GText.Get(20001));
        }
        else
        {
            D.warn("賄賂武將需求金額錯誤");
        }

    }
    /// <summary>
    /// 花銅錢招募監管牢房武將
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="ConsumID"></param>
    private void HireWarriorByCoin(GameObject Obj, int ConsumID)
    {
        // Same reply checks as the gold path; lacking coin opens MidasTouchSys instead of the
        // purchase page, and success reloads jail data through UpdateJailWarrior.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery((EUISell)ConsumID, (success, id) =>
        {
            if (success == false || null == id || id.Length == 0 || (int)id[0] != ConsumID)
            {
                D.log("賄賂武將ID錯誤");
                return;
            }
            //判斷有無足夠的銅錢
            if (Singleton<GPlayerData>.Inst.Money < Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice((EUISell)ConsumID))
            {
                Singleton<MidasTouchSys>.Inst.OpenUI();
                return;
            }
            Singleton<UIConsumeSys>.Inst.Send_UIConsume((EUISell)ConsumID, UpdateJailWarrior);
        });
    }
    /// <summary>
    /// 花錢直接招募監管牢房武將
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="ConsumID"></param>
    private void HireWarriorByMoney(GameObject Obj, int ConsumID)
    {
        // Gold counterpart of HireWarriorByCoin: a short GoldMoney balance offers the purchase
        // page, otherwise the hire is consumed and jail data reloaded.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery((EUISell)ConsumID, (success, id) =>
        {
            if (success == false || null == id || id.Length == 0 || (int)id[0] != ConsumID)
            {
                D.log("賄賂武將ID錯誤");
                return;
            }
            //判斷有無足夠的招募錢
            if (Singleton<GPlayerData>.Inst.GoldMoney < Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice((EUISell)ConsumID))
            {
                Singleton<GMessage>.Inst.ShowMessageBox(
                    GText.Get(28098),
                    GText.Get(28002), null,
                    0, null,
                    0, String.Empty,
                    OpenPurchaseEvent, 0, GText.Get(20004), TextAnchor.MiddleCenter);
                return;
            }
            Singleton<UIConsumeSys>.Inst.Send_UIConsume((EUISell)ConsumID, UpdateJailWarrior);
        });
    }
    /// <summary>
    /// 設定花錢擴充監管牢房的按鈕
    /// </summary>
    /// <param name="Btn"></param>
    public void SetMoneyAddJailRoomEvent(Button Btn)
    {
        //非準備擴充單位
        if (mJailRoomInfo.lockStatus != JailSys.EJailRoomState.CanUnlock)
            return;

        // Only the first bind queries the cell price; once a buy dialog has opened,
        // isCheckBuyJailRoom lets later binds reuse the stored price until a purchase is sent.
        EUISell cosumerID = EUISell.BuyJailRoom;
        if (isCheckBuyJailRoom)
        {
            DoAddJailRoom(Btn, cosumerID);
        }
        else
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(cosumerID, (success, id) =>
            {
                DoAddJailRoom(Btn, cosumerID);
            });
        }
    }

    /// <summary>
    /// Binds the buy-cell click; the price is read at click time, and only a non-zero price opens
    /// the confirm dialog and sets the cache flag.
    /// </summary>
    private void DoAddJailRoom(Button Btn, EUISell cosumerID)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            uint needGold = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(cosumerID);
            if (needGold > 0)
            {
                Singleton<GMessage>.Inst.ShowMessageBoxByNeedValue(GText.Get(21623),
                    string.Format(GText.Get(28031), needGold.ToString()),
                    GText.Get(20328), MonoSingleton<UGUIManager>.Inst.GetSprite(STR_ITEM_ID_MONEY), needGold.ToString(),
                    String.Empty, null, String.Empty, null, 0, null, 0, String.Empty,
                    AddJailRoomByMoney, (int)cosumerID, GText.Get(20001));
                isCheckBuyJailRoom = true;
            }
            else
            {
                D.warn("新增地牢空間需求金額錯誤");
            }
        });
    }
    /// <summary>
    /// 花錢直接新增監管牢房
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="ConsumID"></param>
    private void AddJailRoomByMoney(GameObject Obj, int ConsumID)
    {
        // Confirm callback for buying a cell: it queries again, validates the reply id, checks
        // gold and then consumes, reloading jail data through UpdateJailWarrior.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery((EUISell)ConsumID, (success, id) =>
        {
            if (success == false || null == id || id.Length == 0 || (int)id[0] != ConsumID)
            {
                D.warn("購買牢房空間ID錯誤");
                return;
            }
            //判斷有無足夠的購買空間錢
            if (Singleton<GPlayerData>.Inst.GoldMoney < Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice((EUISell)ConsumID))
            {
                Singleton<GMessage>.Inst.ShowMessageBox(
                    GText.Get(28098),
                    GText.Get(28002), null,
                    0, null,
                    0, String.Empty,
                    OpenPurchaseEvent, 0, GText.Get(20004), TextAnchor.MiddleCenter);
                return;
            }
            Singleton<UIConsumeSys>.Inst.Send_UIConsume((EUISell)ConsumID, UpdateJailWarrior);
            // Clearing the flag makes the next buyable cell query its price again.
            isCheckBuyJailRoom = false;
        });
    }
    /// <summary>
    /// 更新酒館武將
    /// </summary>
    /// <param name="success"></param>
    /// <param name="id"></param>
    private void UpdatePubWarrior(bool success, EUISell id)
    {
        // success and id are not read; the tavern data is reloaded either way.
        Singleton<PubSys>.Inst.RefreshPubData();
    }
    /// <summary>
    /// 更新監管牢房武將
    /// </summary>
    /// <param name="success"></param>
    /// <param name="id"></param>
    private void UpdateJailWarrior(bool success, EUISell id)
    {
        // success is not checked; hasRefreshed is cleared, then jail data is requested again.
        Singleton<JailSys>.Inst.hasRefreshed = false;
        Singleton<JailSys>.Inst.SendMsg_003_050();
    }
    /// <summary>
    /// 開啟充值界面
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="Num"></param>
    private void OpenPurchaseEvent(GameObject Obj, int Num)
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(78);
    }
    /// <summary>
    /// UI按鈕觸發事件
    /// </summary>
    /// <param name="index"></param>
    public void OnClickEvent(int index)
    {
        // Every click is ignored during a gift hold, so the hold cannot be cut short by
        // navigation.
        if (isStartingPush)
        {
            return;
        }

        EPub_OnClick step = (EPub_OnClick)index;
        switch (step)
        {
            case EPub_OnClick.Back:
                // Hides one render-texture model slot per child of Model_Transform, indexed from
                // 0.
                for (int gCount = 0; gCount < Model_Transform.childCount; gCount++)
                    RenderTextureManager.HideModel(gCount);
                MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
                // CloseUI runs only when the panel is still active after returning to the main UI.
                if (this.gameObject.activeInHierarchy)
                    MonoSingleton<UGUIManager>.Inst.CloseUI(12, true);
                isStartingPush = false;
                Singleton<PubSys>.Inst.isShowPubBtn = false;
                // Resetting to NoOpen lets the intro page show again on the next tavern visit.
                cur_UIStatus = EPub_And_Jail_UIStatus.NoOpen;
                break;
            case EPub_OnClick.CloseEnterUI:
                SetEnterUI(false);
                this.gameObject.SetActive(false);
                // Leaving the intro hides the panel and requests tavern data, with RefreshPubData
                // passed as the reply callback.
                Singleton<PubSys>.Inst.Send003_021(Singleton<PubSys>.Inst.RefreshPubData);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Scrolls the tavern list back to entry 0 and rebinds its rows, only while the list is
    /// visible.
    /// </summary>
    public void ScrollReFreshData()
    {
        if (G_left_G02.activeInHierarchy)
        {
            PubSCRsys.MoveToSomeOneForMutil(1, 0);
            PubSCRsys.RefreshData();
        }
    }

    /// <summary>
    /// Scrolls the tavern list to entry someOne and rebinds its rows, only while the list is
    /// visible.
    /// </summary>
    public void ScrollMoveToSomeOne(int someOne)
    {
        if (G_left_G02.activeInHierarchy)
        {
            PubSCRsys.MoveToSomeOneForMutil(1, someOne);
            PubSCRsys.RefreshData();
        }
    }

    /// <summary>
    /// Once the UI resource is loaded, both scroll systems are initialised and expanded, with 4 for
    /// the tavern list and 10 for the jail list.
    /// </summary>
    protected override void OnLoadComplete()
    {
        PubSCRsys.Init();
        PubSCRsys.CommonExpand(4);

        JailSCRsys.Init();
        JailSCRsys.CommonExpand(10);
    }

    protected override void OnShow(int[] pageAy)
    {
        // A pageAy[1] of 9999 skips the tavern flag check and does not set PubSys.isOpened. Any
        // other value must pass CheckPubFlag, otherwise a caution is shown and the main UI
        // restored.
        if (pageAy == null)
            return;
        if (pageAy[1] == 9999)
        {
            OpenUI(pageAy);
            return;
        }

        if (!Singleton<PubSys>.Inst.CheckPubFlag(pageAy[1]))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Caution, GText.Get(28119));
            MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        }
        else
        {
            TextureManager.Load(PUB_NPC_TEXTURE_NAME, spritePubNPC, true);
            TextureManager.Load(ENTER_BG_TEXTURE_NAME, spriteEnterBG, true);
            Singleton<PubSys>.Inst.isOpened = true;
            OpenUI(pageAy);
        }
    }
    public override string ResName { get { return "UI012"; } }
}
