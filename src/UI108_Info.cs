/*
 * Drives the personal-info popup for another player: it fills a name, level, power and portrait
 * header, four labelled info rows and a grid of eight action buttons from the player summary held
 * by InfoSys. OnShow passes the page array to OpenUI, which records where the popup came from and
 * which button set to use, and then ShowInfoUI opens or closes the popup through InitUI. On the
 * first open InitUI clones the label and button templates, and every open then runs
 * RefreshInfoSet, which rebuilds the slot layout, fills the labels, colours and enables the
 * buttons, and binds their click handlers. A button click is routed by OnClickInfoBtn to one Open*
 * action that acts on InfoSys.nowInfoManID, the player whose details RefreshLbl last showed. The
 * nested sFactionChangRank drives a rank-change panel that OpenSetFaction opens and that its
 * confirm and close handlers leave again by switching the button set back to FactionUI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

// 資訊UI
public class UI108_Info : BaseUGUI 
{
    /// <summary>
    /// RefreshLbl and RefreshBtn loop over sLblInfo and sBtnInfo, which are sized by these
    /// constants, and use the same index on InfoLabelSetIndex and InfoButtionSetIndex. Every layout
    /// that SetInfoMode assigns must therefore hold exactly 4 labels and 8 buttons.
    /// </summary>
    public const byte MAX_INFO_LABLE_NUM = 4;
    public const byte MAX_INFO_BTN_NUM = 8;

    public GameObject ObjBtnInfo;
    /// <summary>
    /// Clones of ObjBtnInfo, built once by CreateInfoBtn. Slot i shows whichever action
    /// InfoButtionSetIndex[i] currently names.
    /// </summary>
    BtnInfoObj[] mObj_BtnInfo;
    public GameObject ObjLblInfo;
    LblInfoObj[] mObj_LblInfo;
    /// <summary>
    /// Because this is a struct field, the calls made through it (ChangRankInit,
    /// OnSelectClickEvent, OnChangeRankConfirmClickEvent) act on the field itself and not on a
    /// copy.
    /// </summary>
    public sFactionChangRank m_FactionChangRank;
    public GameObject pnlPersonInfo;
    public GameObject pnlFactionUI;

    public Image spritePersonIcon;
    public Text lblPersonName;
    public Text lblPersonLV;
    public Text lblFightNum;
    public Text lblFlowerNum;
    public GameObject pnlFight;
    public GameObject pnlFlower;

    /// <summary>
    /// Friend record for nowInfoManID. SetFriendsUIStatus, GetFriendsUIBtnString and OpenAddFriends
    /// each fetch it again, so it always reflects the most recent of those calls.
    /// </summary>
    Friend FrInfo;

    #region __BaseData
    /// <summary>
    /// Only iconName is ever written, in RefreshBtn. The array's length is what bounds the button
    /// loops.
    /// </summary>
    BtnInfo[] sBtnInfo = new BtnInfo[MAX_INFO_BTN_NUM];
    /// <summary>
    /// Maps slot position to action. SetInfoMode replaces this array on every refresh, so this
    /// initializer only matters before the first RefreshInfoSet.
    /// </summary>
    public UI108_Info.EInfo_ButtonID[] InfoButtionSetIndex = { 
                                                                EInfo_ButtonID.AddFriend, 
                                                                EInfo_ButtonID.PrivateChat, 
                                                                EInfo_ButtonID.CheckLineup, 
                                                                EInfo_ButtonID.BanFriend, 
                                                                EInfo_ButtonID.InviteGroup, 
                                                                EInfo_ButtonID.InviteLegion, 
                                                                EInfo_ButtonID.CheckFight, 
                                                                EInfo_ButtonID.SendFlower };


    /// <summary>
    /// NoShow hides a slot. RefreshBtn binds each member's numeric value as the click argument, and
    /// OnClickInfoBtn casts that value back.
    /// </summary>
    public enum EInfo_ButtonID : byte
    {
        NoShow,
        AddFriend,
        PrivateChat,
        CheckLineup,
        BanFriend,
        InviteGroup,
        InviteLegion,
        CheckFight,
        SendFlower,
        KickFaction,
        SetFaction,
    }

    public enum EInfo_OnClick : byte
    {
        Back = 0,
    }

    //set
    public UI108_Info.EInfo_LabelID[] InfoLabelSetIndex = { 
                                                                EInfo_LabelID.Job, 
                                                                EInfo_LabelID.Country, 
                                                                EInfo_LabelID.Camp, 
                                                                EInfo_LabelID.Legion }; 

    /// <summary>
    /// Only the length of this array is used; it sets the number of label rows.
    /// </summary>
    LblInfo[] sLblInfo = new LblInfo[MAX_INFO_LABLE_NUM]; 

    public enum EInfo_LabelID : byte
    {
        Job = 0,
        Country,
        Camp,
        Legion,
    }


    /// <summary>
    /// These colours come in pairs: the BTN_* colours tint the icon and the TXT_* colours tint the
    /// caption. SetBtnColor uses the white pair with an enabled Button and the gray pair with a
    /// disabled one.
    /// </summary>
    public Color BTN_WHITE = new Color(1, 1, 1, 1);
    public Color TXT_WHITE = new Color(1, 232 / 255.0f, 193 / 255.0f, 1);
    public Color BTN_GRAY = new Color(135 / 255.0f, 135 / 255.0f, 135 / 255.0f, 1);
    public Color TXT_GRAY = new Color(165 / 255.0f, 105 / 255.0f, 0, 1);

    /// <summary>
    /// Cleared on the first open and never set again, so the templates are cloned only once for the
    /// lifetime of this component.
    /// </summary>
    private bool isFirstShow = true;

    #endregion

    #region __UIData
    struct BtnInfo
    {
        public string btnName;
        public string iconName;
    }
    /// <summary>
    /// Handles to one cloned button, found by child name in CreateInfoBtn.
    /// </summary>
    [Serializable]
    struct BtnInfoObj
    {
        public GameObject obj;
        public Button btn;
        public Image bg;
        public Image icon;
        public Image fg;
        public Text infoName;
    }

    struct LblInfo
    {
        public string Title;
        public string Content;
    }
    /// <summary>
    /// Handles to one cloned label row, found by child name in CreateInfoLbl.
    /// </summary>
    [Serializable]
    struct LblInfoObj
    {
        public GameObject obj;
        public Text infoTitle;
        public Text infoContent;
    }
    [Serializable]
    public struct sFactionChangRank
    {
        public Button btnCloseUI;
        public Button btnLeader;
        public Button btnDeputyLeader;
        public Button btnAdviser;
        public Button btnStandard;

        public Button btnConfirm;

        public Image imgSelect;

        public MultiGroupManager BtnGroupManager;

        /// <summary>
        /// Makes rank button i interactable only when the viewer holds the ChangeRank permission
        /// and the viewer's own Rank is below i; button 0 requires Rank 0. For example, a viewer at
        /// Rank 1 gets buttons 2 and 3 enabled and buttons 0 and 1 disabled.
        /// </summary>
        public void ChangRankInit(uint ManID)
        {
            FactionMemberData InfoData = Singleton<FactionSys>.Inst.GetMemberData(ManID);            
            FactionMemberData MyData = Singleton<FactionSys>.Inst.GetMemberData(Singleton<GPlayerData>.Inst.ManID);
            // When the target's member record has ID 0, the method returns before any button or
            // highlight is touched, so the panel keeps whatever state it had before.
            if (InfoData.ID == 0)
            {
                return;
            }

            bool CheckPermission = Singleton<FactionSys>.Inst.CheckOperatingPermissionRank((byte)FactionSys.eOperatingPermission.ChangeRank, MyData.Rank);

            BtnGroupManager.SetButtonInteractable(0, CheckPermission && MyData.Rank == 0);
            BtnGroupManager.SetButtonInteractable(1, CheckPermission && MyData.Rank < 1);
            BtnGroupManager.SetButtonInteractable(2, CheckPermission && MyData.Rank < 2);
            BtnGroupManager.SetButtonInteractable(3, CheckPermission && MyData.Rank < 3);
            // Rank values index the buttons directly, so the highlight starts on the target's
            // current rank.
            OnSelectClickEvent(InfoData.Rank);
        }

        public void OnCloseUIClickEvent()
        {

        }
        /// <summary>
        /// Click is a button index. Values outside the colour-manager array are ignored; otherwise
        /// imgSelect takes that button panel's localPosition.
        /// </summary>
        public void OnSelectClickEvent(int Click)
        {
            if (Click > -1 && Click < BtnGroupManager.m_ButtonGroup.BtnColorManagerAy.Length)
            {
                imgSelect.transform.localPosition = BtnGroupManager.m_ButtonGroup.BtnColorManagerAy[Click].Panel.transform.localPosition;
            }

        }
        /// <summary>
        /// Takes the target from nowInfoManID and the new rank from the group's current tab index.
        /// A request is sent only when the tab differs from the current rank, so confirming an
        /// unchanged selection sends nothing.
        /// </summary>
        public void OnChangeRankConfirmClickEvent()
        {
            FactionMemberData InfoData = Singleton<FactionSys>.Inst.GetMemberData(Singleton<InfoSys>.Inst.nowInfoManID );
            int tempTitle = BtnGroupManager.NowTab;
            if (InfoData.Rank != tempTitle)
            {
                Singleton<FactionSys>.Inst.ChangeMemberRank(InfoData.ID, (byte)tempTitle);
            }
        }
    }
    #endregion

    #region __BaseTools
    /// <summary>
    /// Returns the first slot holding id in the current layout, or -1 when the layout does not
    /// contain it.
    /// </summary>
    public int GetBtnSetIdx(EInfo_ButtonID id)
    {
        for (int i = 0; i < InfoButtionSetIndex.Length; i++)
        {
            if (InfoButtionSetIndex[i] == id)
            {
                return i;
            }
        }

        return -1;
    }
    #endregion

    #region __UIEvent
    /// <summary>
    /// Returns null when the chat UI component is not a UI103_ChatRoom, because of the as cast.
    /// </summary>
    public UI103_ChatRoom ChatRoomUI
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(UGUIManager.EUI.UIChat) as UI103_ChatRoom; }
    }


    /// <summary>
    /// pageAy[0] is the open source (an InfoSys.EInfo_Source), the optional pageAy[1] is the UI to
    /// return to, and the optional pageAy[2] is the button set. For example, a one-element array
    /// opens with the Default set and leaves lastUI as it was.
    /// </summary>
    public void OpenUI(int[] pageAy)
    {
        
        if (pageAy.Length > 1)
        {
            Singleton<InfoSys>.Inst.lastUI = pageAy[1];
            
        }
        // Copied even when pageAy[1] is absent. In that case the chat system receives the lastUI
        // left by an earlier call, which InitUI(false) resets to 0.
        Singleton<ChatRoomSys>.Inst.lastUI = Singleton<InfoSys>.Inst.lastUI;
        // Reset on every open, so a button set chosen by a previous open does not carry over
        // unless pageAy[2] supplies it again.
        InfoSys.curBtnSet = InfoSys.EInfo_BtnSet.Default;
        if (pageAy.Length > 2)
        {
            InfoSys.curBtnSet =(InfoSys.EInfo_BtnSet)pageAy[2];
        }
        ShowInfoUI((InfoSys.EInfo_Source)pageAy[0]);       
    }

    /// <summary>
    /// Opening closes UI110 and marks the info popup as open. Closing reopens UI110 as a page (its exit,
    /// LastPage, goes back) unless a battle is running. When the popup was reached from chat (103), closing also reopens chat on page 2.
    /// lastUI is reset to 0 afterwards, so a later open without pageAy[1] has no return target.
    /// </summary>
    public void InitUI(bool isOpen)
    {
        pnlPersonInfo.gameObject.SetActive(isOpen);

        if (isOpen)
        {
            // UI110 is closed while the popup is open and reopened on close unless a battle is
            // running.
            MonoSingleton<UGUIManager>.Inst.CloseUI(UGUIManager.EUI.UI110, true);

            Singleton<InfoSys>.Inst.infoIsOpen = true;
        }
        else
        {
            if (!MonoSingleton<BattleSys>.Inst.IsInBattle)
            {
                MonoSingleton<UGUIManager>.Inst.NextPage(UGUIManager.EUI.UI110, new int[0]);
            }
            

            Singleton<InfoSys>.Inst.infoIsOpen = false;
        }

        if (!isOpen)
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(UGUIManager.EUI.UIPersonInfoPopup, true);

            int lastUI = Singleton<InfoSys>.Inst.lastUI;
            int num = lastUI;
            if (num != 103) //UI103_ChatRoom
            {
            }
            else
            {
                MonoSingleton<UGUIManager>.Inst.OpenUI(UGUIManager.EUI.UIChat, new int[] { 2 });

            }
            Singleton<InfoSys>.Inst.lastUI = 0;
            return;
        }           
        else
        {
            // Later opens only refresh the existing clones.
            if (!isFirstShow) //再次開啟時，刷新local cache 資料
            {
                RefreshInfoSet();
            }
            else
            {
                isFirstShow = false;

                // The clones have to exist before RefreshInfoSet runs, because it indexes
                // mObj_LblInfo and mObj_BtnInfo directly.
                CreateInfoLbl();
                CreateInfoBtn();

                RefreshInfoSet();

                // Hidden once on the first show; nothing else in this class turns it back on.
                pnlFlower.SetActive(false);             
            }
        }       

        
    }

    /// <summary>
    /// Only FromIcon and FromModel open the popup. NotOpen and any other value go through
    /// InitUI(false), which runs the close path.
    /// </summary>
    public void ShowInfoUI(InfoSys.EInfo_Source curStatus)
    {
        bool isOpen = false;


        switch (curStatus)
        {
            case InfoSys.EInfo_Source.NotOpen:
                isOpen = false;
                break;
            case InfoSys.EInfo_Source.FromIcon:
                isOpen = true;
                break;
            case InfoSys.EInfo_Source.FromModel:
                isOpen = true;
                break;
            default:
                isOpen = false;
                break;
        }

        InitUI(isOpen);        
    }

    /// <summary>
    /// Marks the popup as not open. Index 0 (Back) also returns to the friends page when that page
    /// was active, and the closing ShowInfoUI call then takes the InitUI(false) path.
    /// </summary>
    public void OnCloseUI(int index)
    {
        InfoSys.curInfoStatus = InfoSys.EInfo_Source.NotOpen;
        switch ((EInfo_OnClick)index)
        {
            case EInfo_OnClick.Back:
                if (Singleton<FriendsSys>.Inst.isFriendsUI)
                {
                    MonoSingleton<UGUIManager>.Inst.NextPage(UGUIManager.EUI.UIFriends,new int[0]);
                }
                break;
        }

        ShowInfoUI(InfoSys.curInfoStatus);
    }

    /// <summary>
    /// Clones ObjLblInfo once per label row.
    /// </summary>
    public void CreateInfoLbl()
    {
        mObj_LblInfo = new LblInfoObj[MAX_INFO_LABLE_NUM];

        for (int i = 0; i < sLblInfo.Length; i++)
        {
            mObj_LblInfo[i].obj = Instantiate(ObjLblInfo);

            mObj_LblInfo[i].obj.SetActive(true);

            // Passing false keeps each clone's local layout values, so it lines up with the
            // template under the template's parent.
            mObj_LblInfo[i].obj.transform.SetParent(ObjLblInfo.transform.parent, false);
            mObj_LblInfo[i].infoTitle = mObj_LblInfo[i].obj.transform.FindChild("infoTitle").GetComponent<Text>();
            mObj_LblInfo[i].infoContent = mObj_LblInfo[i].obj.transform.FindChild("infoContent").GetComponent<Text>();
        }

        // The clones are activated explicitly and the template is hidden afterwards, so only the
        // clones remain visible.
        ObjLblInfo.SetActive(false);
    }

    public void CreateInfoBtn()
    {
        mObj_BtnInfo = new BtnInfoObj[MAX_INFO_BTN_NUM];

        for (int i = 0; i < sBtnInfo.Length; i++)
        {
            mObj_BtnInfo[i].obj = Instantiate(ObjBtnInfo);

            mObj_BtnInfo[i].obj.SetActive(true);

            mObj_BtnInfo[i].obj.transform.SetParent(ObjBtnInfo.transform.parent, false);

            // The Button is taken from the clone's root; the other parts come from the children
            // named bg, fg, icon and infoName. If a child is renamed, FindChild returns null and
            // the GetComponent call on it throws.
            mObj_BtnInfo[i].btn = mObj_BtnInfo[i].obj.transform.GetComponent<Button>();
            mObj_BtnInfo[i].bg = mObj_BtnInfo[i].obj.transform.FindChild("bg").GetComponent<Image>();
            mObj_BtnInfo[i].fg = mObj_BtnInfo[i].obj.transform.FindChild("fg").GetComponent<Image>();
            mObj_BtnInfo[i].icon = mObj_BtnInfo[i].obj.transform.FindChild("icon").GetComponent<Image>();
            mObj_BtnInfo[i].infoName = mObj_BtnInfo[i].obj.transform.FindChild("infoName").GetComponent<Text>();
        }

        ObjBtnInfo.SetActive(false);
    }

    /// <summary>
    /// The order matters. SetInfoMode must rebuild the layout before anything looks up slots.
    /// RefreshLbl sets nowInfoManID, which the friend and block lookups in RefreshBtn depend on.
    /// RefreshBtn runs after SetButtonActive, so its friend-status handling has the final say on
    /// the AddFriend slot.
    /// </summary>
    public void RefreshInfoSet() 
    {
        SetInfoMode(InfoSys.curBtnSet);
        RefreshLbl(Singleton<InfoSys>.Inst.simpGet); 
        SetButtonActive(InfoSys.curBtnSet);        
        RefreshBtn();
        SetPnlActive(InfoSys.curBtnSet);
    }

    /// <summary>
    /// Sets the icon's size and rotation for each action. img is passed by ref so the Image handle
    /// is taken from the array element itself.
    /// </summary>
    public void RefreshInfoIcon(EInfo_ButtonID id, ref Image img)
    {
        // The icon is reset to 80x80 with no rotation first, so a rotation left by PrivateChat
        // does not stay on a slot that later shows another action.
        img.rectTransform.sizeDelta = new Vector2(80,80);
        img.rectTransform.rotation = Quaternion.Euler(Vector3.zero);

        switch (id)
        {
            case EInfo_ButtonID.AddFriend:
                img.rectTransform.sizeDelta = new Vector2(80, 80);
                break;
            case EInfo_ButtonID.PrivateChat:
                img.rectTransform.sizeDelta = new Vector2(49, 61);
                // Only the PrivateChat icon is turned, by 90 degrees about Z.
                img.rectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                break;
            case EInfo_ButtonID.CheckLineup:
                img.rectTransform.sizeDelta = new Vector2(76, 65);
                break;
            case EInfo_ButtonID.BanFriend:
                img.rectTransform.sizeDelta = new Vector2(70, 70);
                break;
            case EInfo_ButtonID.InviteGroup:
                img.rectTransform.sizeDelta = new Vector2(87, 87);
                break;
            case EInfo_ButtonID.InviteLegion:
                img.rectTransform.sizeDelta = new Vector2(80, 80);
                break;
            case EInfo_ButtonID.CheckFight:
                img.rectTransform.sizeDelta = new Vector2(68, 60);
                break;
            case EInfo_ButtonID.SendFlower:
                img.rectTransform.sizeDelta = new Vector2(64, 64);
                break;
            case EInfo_ButtonID.KickFaction:
                img.rectTransform.sizeDelta = new Vector2(70, 70);
                break;
            case EInfo_ButtonID.SetFaction:
                img.rectTransform.sizeDelta = new Vector2(80, 80);
                break;


        }
    }

    /// <summary>
    /// Shows, skins, captions and binds every non-NoShow slot, and hides the NoShow slots.
    /// </summary>
    public void RefreshBtn() 
    {
        for (int i = 0; i < sBtnInfo.Length; i++)
        {
            // Each slot is re-shown first, so slots hidden under one layout reappear when a later
            // layout uses them.
            mObj_BtnInfo[i].btn.gameObject.SetActive(true);

            if (InfoButtionSetIndex[i] == EInfo_ButtonID.NoShow)
            {
                mObj_BtnInfo[i].btn.gameObject.SetActive(false);
            }
            else
            {
                sBtnInfo[i].iconName = GetIconName(InfoButtionSetIndex[i]);

                mObj_BtnInfo[i].icon.overrideSprite = MonoSingleton<UGUIManager>.Inst.GetSprite(sBtnInfo[i].iconName);

                RefreshInfoIcon(InfoButtionSetIndex[i], ref mObj_BtnInfo[i].icon);

                mObj_BtnInfo[i].infoName.text = GetLblText(InfoButtionSetIndex[i]);

                // These two calls run once for each shown slot, and each call rewrites the
                // AddFriend or InviteGroup slot. The AddFriend slot's colour and enabled state
                // therefore end up following the friend status and not SetButtonActive.
                SetFriendsUIStatus();

                SetPartyStatus(Singleton<InfoSys>.Inst.simpGet.PartyIdx);

                // The listener receives the action's enum value, not the slot index.
                GFunction.SetButtonListen(ref mObj_BtnInfo[i].btn, OnClickInfoBtn, (int)InfoButtionSetIndex[i]);

                
            }   
        }
    }    

    /// <summary>
    /// Fills the header and label rows from the summary and records which player is being shown.
    /// </summary>
    public void RefreshLbl(sSimpleInfo info) 
    {
        // Set before anything else, because SetBlockUI below and the later button refresh all key
        // on nowInfoManID.
        Singleton<InfoSys>.Inst.nowInfoManID = info.ManID;
        lblPersonName.text = info.Name;
        lblPersonLV.text = string.Format("LV {0}",info.Lv);
        D.log("戰力值："+ info.BattleCount);
        lblFightNum.text = info.BattleCount.ToString();

        // A WarriorID of 0 is replaced by Sex + 1 before the portrait lookup. For example, Sex 0
        // gives 1 and Sex 1 gives 2. The Job row below uses the same replaced value.
        if (info.WarriorID == 0)
        {
            info.WarriorID = (ushort)(info.Sex + 1);
        }
        
        spritePersonIcon.overrideSprite = GFunction.GetWarriorIcon(info.WarriorID);

        // Updates the block caption only when BanFriend is in the current layout.
        SetBlockUI(Singleton<InfoSys>.Inst.nowInfoManID);

        for (int i = 0; i < sLblInfo.Length; i++)
        {
            mObj_LblInfo[i].infoTitle.text = GetLblTitleText(InfoLabelSetIndex[i]);
            mObj_LblInfo[i].infoContent.text = GetLblContentText(info, InfoLabelSetIndex[i]);
        }
    }



    /// <summary>
    /// Caption for a button. The AddFriend and BanFriend captions depend on the current target's
    /// friend and block state; the others are fixed text IDs. NoShow and unknown IDs give an empty
    /// string.
    /// </summary>
    string GetLblText(EInfo_ButtonID id)
    {
        string strShow = string.Empty;

        if (id == EInfo_ButtonID.NoShow)
        {
            strShow = string.Empty;
        }
        else if (id == EInfo_ButtonID.AddFriend)
        {
            strShow = GetFriendsUIBtnString();
        }
        else if (id == EInfo_ButtonID.PrivateChat)
        { 
            strShow = GText.Get(20968);
        }      
        else if (id == EInfo_ButtonID.CheckLineup)
        { 
            strShow = GText.Get(20969); 
        }       
        else if (id == EInfo_ButtonID.BanFriend)
        { 
            strShow = GetBlockUIString(Singleton<InfoSys>.Inst.nowInfoManID);
        }        
        else if (id == EInfo_ButtonID.InviteGroup)
        { 
            strShow = GText.Get(20681);
        }        
        else if (id == EInfo_ButtonID.InviteLegion)
        { 
            strShow = GText.Get(20972); 
        }
        else if (id == EInfo_ButtonID.CheckFight)
        { 
            strShow = GText.Get(21262); 
        }      
        else if (id == EInfo_ButtonID.SendFlower)
        { 
            strShow = GText.Get(20974);
        }
        else if (id == EInfo_ButtonID.KickFaction)
        {
            strShow = GText.Get(210194);
        }
        else if (id == EInfo_ButtonID.SetFaction)
        {
            strShow = GText.Get(210193);
            
        }
        else
            strShow = string.Empty;

        return strShow;
        
    }

    /// <summary>
    /// Title for a label row; unknown IDs give an empty string.
    /// </summary>
    string GetLblTitleText(EInfo_LabelID id)
    {
        string strShow = string.Empty;

        if (id == EInfo_LabelID.Job)
        { 
            strShow = GText.Get(20184);
        }
        else if (id == EInfo_LabelID.Camp)
        { 
            strShow = GText.Get(20966); 
        }       
        else if (id == EInfo_LabelID.Country)
        {
            strShow = GText.Get(20816); 
        }
        else if (id == EInfo_LabelID.Legion)
        { 
            strShow =  GText.Get(20976);
        }         
        else
            strShow = string.Empty;

        return strShow;
    }

    /// <summary>
    /// Sprite name that RefreshBtn passes to UGUIManager.GetSprite. NoShow and unknown IDs give an
    /// empty string.
    /// </summary>
    string GetIconName(EInfo_ButtonID id)
    {
        string iconName = string.Empty;

        if (id == EInfo_ButtonID.AddFriend)
        {
            iconName =  "bk182";
        }
        else if (id == EInfo_ButtonID.PrivateChat)
        { 
            iconName =  "bk092";
        }
        else if (id == EInfo_ButtonID.CheckLineup)
        { 
            iconName =  "bk090"; 
        }       
        else if (id == EInfo_ButtonID.BanFriend)
        {
            iconName =  "Emo_18";
        }
        else if (id == EInfo_ButtonID.InviteGroup)
        {
            iconName = "bk085";
        }        
        else if (id == EInfo_ButtonID.InviteLegion)
        { 
            iconName =  "bk170"; 
        }
        else if (id == EInfo_ButtonID.CheckFight)
        { 
            iconName =  "bk088"; 
        }
        else if (id == EInfo_ButtonID.SendFlower)
        { 
            iconName =  "Item_01406";
        }
        else if (id == EInfo_ButtonID.KickFaction)
        {
            iconName = "Emo_04";  
        }
        else if (id == EInfo_ButtonID.SetFaction)
        {
            iconName = "bk143";  
        }
        else
            iconName = string.Empty;

        return iconName;
    }

    /// <summary>
    /// Job is found through the warrior data for the summary's WarriorID, Country from Officer,
    /// Camp from CampKind and Legion from GuildName.
    /// </summary>
    string GetLblContentText(sSimpleInfo info, EInfo_LabelID id)
    {
        switch (id)
        {
            case EInfo_LabelID.Job:
                return GFunction.GetJobStr(Singleton<GData>.Inst.GetWarriorData(info.WarriorID).Job);
            case EInfo_LabelID.Country:
                return GFunction.GetRankStr(info.Officer);
            case EInfo_LabelID.Camp:
                return InfoSys.GetCampKindString(info.CampKind);
            case EInfo_LabelID.Legion:
                return InfoSys.GetGuildNameString(info.GuildName);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Same search as GetBtnSetIdx: the first matching slot, or -1 when there is none.
    /// </summary>
    int GetInfoButtionIdx(EInfo_ButtonID id)
    {
        for (int i = 0; i < InfoButtionSetIndex.Length;i++ )
        {
            if( InfoButtionSetIndex[i] == id )
            {
                return i; 
            }
        }
        return -1;
    }

    //set
    public void SetInfoMode(InfoSys.EInfo_BtnSet set)
    {
        // New arrays are built on every call, so any set other than FactionUI or SetFaction gets
        // the default eight-action layout. The two faction sets swap in SetFaction and
        // KickFaction, drop BanFriend, InviteLegion, CheckFight and SendFlower, and leave the last
        // two slots as NoShow.
        InfoButtionSetIndex = new EInfo_ButtonID[]{ EInfo_ButtonID.AddFriend, EInfo_ButtonID.PrivateChat, EInfo_ButtonID.CheckLineup, 
                                                                EInfo_ButtonID.BanFriend, EInfo_ButtonID.InviteGroup, EInfo_ButtonID.InviteLegion, 
                                                                EInfo_ButtonID.CheckFight, EInfo_ButtonID.SendFlower };


        InfoLabelSetIndex = new EInfo_LabelID[] { EInfo_LabelID.Job, EInfo_LabelID.Country, EInfo_LabelID.Camp, EInfo_LabelID.Legion }; 
        
        switch (set)
        {
            case InfoSys.EInfo_BtnSet.FactionUI:
            case InfoSys.EInfo_BtnSet.SetFaction:
                InfoButtionSetIndex = new EInfo_ButtonID[]{ EInfo_ButtonID.AddFriend, EInfo_ButtonID.PrivateChat, EInfo_ButtonID.CheckLineup, 
                                                                EInfo_ButtonID.InviteGroup,EInfo_ButtonID.SetFaction,EInfo_ButtonID.KickFaction, 
                                                                EInfo_ButtonID.NoShow,EInfo_ButtonID.NoShow };
                InfoLabelSetIndex = new EInfo_LabelID[] { EInfo_LabelID.Job, EInfo_LabelID.Country, EInfo_LabelID.Camp, EInfo_LabelID.Legion }; 
                break;
        }
    }

    public void SetButtonActive(InfoSys.EInfo_BtnSet set)
    {
        //Row 1
        bool isWhite = true;

        // Every slot starts enabled and white; the per-set rules below then gray out specific
        // actions.
        for (int i = 0; i < InfoButtionSetIndex.Length;i++ )
        {
            SetBtnColor(isWhite, InfoButtionSetIndex[i]);
        }

        switch (set)
        {
            //Row 2
            case InfoSys.EInfo_BtnSet.Default:
                isWhite = false;

                // SetBtnColor skips actions that are missing from the current layout, so calls
                // such as SetFaction in the Default set have no effect.
                SetBtnColor(isWhite, EInfo_ButtonID.SendFlower);
                
                if (MonoSingleton<BattleSys>.Inst.IsInBattle)
                {                   
                    SetBtnColor(isWhite, EInfo_ButtonID.CheckFight);
                    SetBtnColor(isWhite, EInfo_ButtonID.InviteGroup);
                    SetBtnColor(isWhite, EInfo_ButtonID.SetFaction);
                }
                
                // InviteLegion is enabled only when the target's guild name resolves to empty and
                // the local player's FactionID is above 0. A target who already shows a guild
                // name, or a player with FactionID 0, leaves it gray.
                if (string.IsNullOrEmpty(GText.GetRealString(Singleton<InfoSys>.Inst.simpGet.GuildName)) && Singleton<GPlayerData>.Inst.FactionID > 0)
                {
                    isWhite = true;
                }
                SetBtnColor(isWhite , EInfo_ButtonID.InviteLegion);              
                break;

            case InfoSys.EInfo_BtnSet.FactionUI:
                isWhite = false;

                SetBtnColor(isWhite, EInfo_ButtonID.SendFlower);
                // Both faction checks pass 255 as the rank argument, so the result does not depend
                // on the viewer's actual rank.
                isWhite = Singleton<FactionSys>.Inst.CheckOperatingPermissionRank((byte)FactionSys.eOperatingPermission.ChangeRank, 255);
                SetBtnColor(isWhite, EInfo_ButtonID.SetFaction);
                isWhite = Singleton<FactionSys>.Inst.CheckOperatingPermissionRank((byte)FactionSys.eOperatingPermission.Foundat, 255);
                SetBtnColor(isWhite, EInfo_ButtonID.KickFaction);
                break;

            case InfoSys.EInfo_BtnSet.SetFaction:
                isWhite = false;

                SetBtnColor(isWhite, EInfo_ButtonID.SendFlower);
                break;
        }
        // Outside battle, CheckFight is enabled only in a scene flagged isFakePVPscene. In the
        // faction layouts the action is absent, so this line does nothing there.
        if (!MonoSingleton<BattleSys>.Inst.IsInBattle)
        { 
            SetBtnColor(MonoSingleton<SceneSys>.Inst.isFakePVPscene, EInfo_ButtonID.CheckFight); 
        }
    }

    /// <summary>
    /// Disabling the Button component blocks clicks but leaves the slot visible, tinted gray.
    /// </summary>
    public void SetBtnColor(bool isWhite, EInfo_ButtonID id)
    {
        if (id == EInfo_ButtonID.NoShow)
        {
            return;
        }

        int idx = GetInfoButtionIdx(id);

        if (idx == -1)
        {
            return;
        }

        if (isWhite)
        {
            mObj_BtnInfo[idx].btn.enabled = true;
            mObj_BtnInfo[idx].infoName.color = TXT_WHITE;
            mObj_BtnInfo[idx].icon.color = BTN_WHITE;
        }
        else
        {
            mObj_BtnInfo[idx].btn.enabled = false;
            mObj_BtnInfo[idx].infoName.color = TXT_GRAY;
            mObj_BtnInfo[idx].icon.color = BTN_GRAY;
        }
    }

    /// <summary>
    /// The faction panel is shown only for SetFaction. Set values not listed here keep it active
    /// because of the first line.
    /// </summary>
    public void SetPnlActive(InfoSys.EInfo_BtnSet set)
    { 
        pnlFactionUI.SetActive(true);
        switch (set)
        {
            case InfoSys.EInfo_BtnSet.Default:
                pnlFactionUI.SetActive(false);
                break;
            case InfoSys.EInfo_BtnSet.FactionUI:
                pnlFactionUI.SetActive(false);
                break;
            case InfoSys.EInfo_BtnSet.SetFaction:
                pnlFactionUI.SetActive(true);
                break;
        }
    }
    #region __FriendsUI
    /// <summary>
    /// Relies on AddFriend being found: it sits in slot 0 in both layouts that SetInfoMode builds.
    /// </summary>
    public void SetFriendsUIStatus()
    {
        int idx = GetBtnSetIdx(EInfo_ButtonID.AddFriend);

        mObj_BtnInfo[idx].infoName.text = GText.Get(20703);
        mObj_BtnInfo[idx].infoName.color = TXT_WHITE;
        mObj_BtnInfo[idx].icon.color = BTN_WHITE;
        mObj_BtnInfo[idx].btn.enabled = true;

        FrInfo = Singleton<FriendsSys>.Inst.GetMenuData(Singleton<InfoSys>.Inst.nowInfoManID);
        
        // Status 0 and any value above 3 leave the button enabled. Statuses 1 and 2 keep it white
        // but disabled. Status 3 grays it out and disables it.
        if (FrInfo.TFriendStatus == 0)
        {
            mObj_BtnInfo[idx].infoName.text = GText.Get(20967);
        }
        else
        {
            
            switch (FrInfo.TFriendStatus)
            {
                case 1:
                    mObj_BtnInfo[idx].infoName.text = GText.Get(21260);
                    mObj_BtnInfo[idx].infoName.color = TXT_WHITE;
                    mObj_BtnInfo[idx].icon.color = BTN_WHITE;
                    mObj_BtnInfo[idx].btn.enabled = false;//Send
                    break;
                case 2:
                    mObj_BtnInfo[idx].infoName.text = GText.Get(21261);
                    mObj_BtnInfo[idx].infoName.color = TXT_WHITE;
                    mObj_BtnInfo[idx].icon.color = BTN_WHITE;
                    mObj_BtnInfo[idx].btn.enabled = false;//Rec
                    break;
                case 3:
                    mObj_BtnInfo[idx].infoName.text = GText.Get(20703);
                    mObj_BtnInfo[idx].infoName.color = TXT_GRAY;
                    mObj_BtnInfo[idx].icon.color = BTN_GRAY;
                    mObj_BtnInfo[idx].btn.enabled = false;//hasfriend
                    break;
                default:
                    mObj_BtnInfo[idx].infoName.text = GText.Get(20703);
                    mObj_BtnInfo[idx].infoName.color = TXT_WHITE;
                    mObj_BtnInfo[idx].icon.color = BTN_WHITE;
                    mObj_BtnInfo[idx].btn.enabled = true;
                    break;
            }
        }

        

    }

    /// <summary>
    /// Returns the same caption that SetFriendsUIStatus writes for each status.
    /// </summary>
    public string GetFriendsUIBtnString()
    {
        FrInfo = Singleton<FriendsSys>.Inst.GetMenuData(Singleton<InfoSys>.Inst.nowInfoManID);
        
        switch (FrInfo.TFriendStatus)
        {
            case 0:
                return GText.Get(20967);
            case 1:
                return GText.Get(21260);
            case 2:
                return GText.Get(21261);
            case 3:
                return GText.Get(20703);
            default:
                return GText.Get(20703);
        }

    }
    #endregion

    #region __PrivateChat
    /// <summary>
    /// Shows one caption when the target is already blocked and another when not. Does nothing when
    /// BanFriend is missing from the current layout.
    /// </summary>
    public void SetBlockUI(uint blockID)
    {
        int idx = GetInfoButtionIdx(EInfo_ButtonID.BanFriend);

        if (idx == -1)
        {
            return;
        }

        if (Singleton<ChatRoomSys>.Inst.IsBlockPerson(blockID))
        {
            mObj_BtnInfo[idx].infoName.text = GText.Get(20971);
        }
        else
        {
            mObj_BtnInfo[idx].infoName.text = GText.Get(20970);
        }
    }

    /// <summary>
    /// Returns an empty string when BanFriend is missing from the current layout, which makes the
    /// caption empty.
    /// </summary>
    public string GetBlockUIString(uint blockID)
    {
        int idx = GetInfoButtionIdx(EInfo_ButtonID.BanFriend);

        if (idx == -1)
        {
            return string.Empty;
        }

        if (Singleton<ChatRoomSys>.Inst.IsBlockPerson(blockID))
        {
            return GText.Get(20971);                       
        }
        else
        {
            return GText.Get(20970);
        }
    }
    #endregion

    #region __Team
    public void SetPartyStatus(ushort partyIdx)
    {
        int idx = GetInfoButtionIdx(EInfo_ButtonID.InviteGroup);

        if( idx == -1 )
        {
            return;
        }

        // partyIdx is a ushort, so this branch covers only 0.
        if( partyIdx <= 0 )
        {
            mObj_BtnInfo[idx].infoName.text = GText.Get(20681);
        }
        else
        {
            mObj_BtnInfo[idx].infoName.text = GText.Get(20680);
        }
    }
    #endregion
    #endregion

    //opentalk
    public void OpenPrivateTalk()
    {
        // The checks run in this order: the target is blocked, the private-chat list already has
        // 30 people, and the target is the local player. Each failed check shows a tip and stops
        // the method.
        if (Singleton<ChatRoomSys>.Inst.IsBlockPerson(Singleton<InfoSys>.Inst.nowInfoManID))
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(220090));
            return;
        }

        if (Singleton<ChatRoomSys>.Inst.GetPrivatePersonCount() >= 30)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(220006));
            return;
        }

        if (Singleton<InfoSys>.Inst.nowInfoManID == Singleton<GPlayerData>.Inst.ManID)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(220224));
            return;
        }

        Singleton<ChatRoomSys>.Inst.otherManID = Singleton<InfoSys>.Inst.nowInfoManID;

        //碰觸開啟聊天室
        sChatRoomInfo data = new sChatRoomInfo();
        data.SenderID = Singleton<GPlayerData>.Inst.ManID;
        data.GeterID = Singleton<InfoSys>.Inst.nowInfoManID;
        data.senderSimpleInfo = Singleton<InfoSys>.Inst.simpGet;

        Singleton<ChatRoomSys>.Inst.selPersonID = Singleton<ChatRoomSys>.Inst.otherManID;
        Singleton<ChatRoomSys>.Inst.SenderName_Txt = Singleton<InfoSys>.Inst.simpGet.Name;

        // Closes the UI the popup was opened from when it is still visible and is not the chat UI.
        // When the popup came from chat, the party-info and friends windows are closed instead, so
        // chat opens on top.
        if (Singleton<InfoSys>.Inst.lastUI > 0 && Singleton<InfoSys>.Inst.lastUI != EUI_ID.UIChat && MonoSingleton<UGUIManager>.Inst.IsUIVisible(Singleton<InfoSys>.Inst.lastUI))
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(Singleton<InfoSys>.Inst.lastUI, true);
        }

        if (Singleton<InfoSys>.Inst.lastUI == EUI_ID.UIChat) //103
        {
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUI_ID.UIPartyInfo))
            {
                MonoSingleton<UGUIManager>.Inst.CloseUI(EUI_ID.UIPartyInfo, true);
            }
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUI_ID.UIFriends))
            {
                MonoSingleton<UGUIManager>.Inst.CloseUI(EUI_ID.UIFriends, true);
            }
        }

        // The private list is refreshed before the new conversation data is added, and
        // startOpenChat is set before chat opens on page 2.
        Singleton<ChatRoomSys>.Inst.mPrivateChatInfoListAy = Singleton<ChatRoomSys>.Inst.GetFindPrivateData();
        Singleton<ChatRoomSys>.Inst.SetPrivateData(data);

        Singleton<InfoSys>.Inst.startOpenChat = true;
        MonoSingleton<UGUIManager>.Inst.OpenUI(EUI_ID.UIChat, new int[] { 2 });
    }

    //Team
    //enter the tean ui
    public void OpenInviteTeamMember()
    {
        // Clears the info flag, closes the popup and reopens UI110 before sending the team invite
        // for the target.
        if (Singleton<InfoSys>.Inst.nowInfoManID == Singleton<GPlayerData>.Inst.ManID)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(220230));
            return;
        }

        Singleton<ChatRoomSys>.Inst.otherManID = Singleton<InfoSys>.Inst.nowInfoManID;
        Singleton<InfoSys>.Inst.infoIsOpen = false;
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUI_ID.UIPersonInfoPopup, true);
        MonoSingleton<UGUIManager>.Inst.OpenUI(EUI_ID.UI110, new int[0]);
        Singleton<TeamMemberSys>.Inst.SendInviteTeamMember(Singleton<InfoSys>.Inst.nowInfoManID);
    }
    //Formation
    public void OpenFormation()
    {
        // The target's ManID is pushed into the packet before SendMsg, because SendMsg sends
        // whatever has been pushed so far.
        Singleton<InfoSys>.Inst.infoIsOpen = false;
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUI_ID.UIPersonInfoPopup, true);
        if (!MonoSingleton<BattleSys>.Inst.IsInBattle)
        {
            MonoSingleton<UGUIManager>.Inst.OpenUI(EUI_ID.UI110, new int[0]);
        }
        
        TPacket.PushDWord(Singleton<InfoSys>.Inst.nowInfoManID);
        GSocket.SendMsg((int)GSocket.GAME_MSG.PK_Check_TeamInfo_CS, (int)RegisterID.PK_Check_TeamInfo_CS, true);
    }

    //pvp battle
    public void OpenPVPBattle()
    {
        // Refuses self-targeting. Otherwise it sends the PVP request first, then closes the popup,
        // reopens UI110 and closes a visible friends window.
        if (Singleton<InfoSys>.Inst.nowInfoManID == Singleton<GPlayerData>.Inst.ManID)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(220231));
            return;
        }


        //SendPVPBattle
        MonoSingleton<BattleSys>.Inst.SendPVPBattle(Singleton<InfoSys>.Inst.nowInfoManID);
        Singleton<InfoSys>.Inst.infoIsOpen = false;
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUI_ID.UIPersonInfoPopup, true);
        MonoSingleton<UGUIManager>.Inst.OpenUI(EUI_ID.UI110, new int[0]);

        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUI_ID.UIFriends))
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUI_ID.UIFriends, true);
        }
    }

    //add friend
    public void OpenAddFriends()
    {
        if (Singleton<InfoSys>.Inst.nowInfoManID == Singleton<GPlayerData>.Inst.ManID)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(220232));
            return;
        }

        FrInfo = Singleton<FriendsSys>.Inst.GetMenuData(Singleton<InfoSys>.Inst.nowInfoManID);
    
        // Status 0 sends handler code 1 and status 2 sends code 3, both with the target's ID.
        // Statuses 1 and 3 only show a tip, and any other status does nothing.
        switch (FrInfo.TFriendStatus)
        {
            case 0:
                Singleton<FriendsSys>.Inst.SendFrHandler(1, Singleton<InfoSys>.Inst.nowInfoManID);
                break;
            case 1:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(21260));
                break;
            case 2:
                Singleton<FriendsSys>.Inst.SendFrHandler(3, Singleton<InfoSys>.Inst.nowInfoManID);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(20703));
                break;
        }
    }

    //block person
    public void OpenBlockPerson()
    {
        if (Singleton<InfoSys>.Inst.nowInfoManID == Singleton<GPlayerData>.Inst.ManID)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(220233));
            return;
        }

        // The 30-entry limit is checked before deciding between block and unblock, so a full list
        // stops both branches.
        if (Singleton<ChatRoomSys>.Inst.chatSettingData.blockPersonList.Count >= 30)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(220070));
            return;
        }
        
        if (Singleton<ChatRoomSys>.Inst.IsBlockPerson(Singleton<InfoSys>.Inst.nowInfoManID))
        {
            Singleton<ChatRoomSys>.Inst.BlockID = Singleton<InfoSys>.Inst.nowInfoManID;
            ChatRoomSys.curBlockStatus = ChatRoomSys.EChatroom_Block_Status.Delete;
        }
        else
        {
            Singleton<ChatRoomSys>.Inst.BlockID = Singleton<InfoSys>.Inst.nowInfoManID;
            ChatRoomSys.curBlockStatus = ChatRoomSys.EChatroom_Block_Status.Add;
        }

        // The one-element send list is filled only when it has been created; otherwise nothing is
        // sent.
        if (Singleton<ChatRoomSys>.Inst.sendBlockPersonList != null)
        {
            Singleton<ChatRoomSys>.Inst.sendBlockPersonList.Clear();
            Singleton<ChatRoomSys>.Inst.sendBlockPersonList.Add(Singleton<ChatRoomSys>.Inst.BlockID);
            Singleton<ChatRoomSys>.Inst.SyncBlockPersonAyFromServer(ChatRoomSys.curBlockStatus, Singleton<ChatRoomSys>.Inst.sendBlockPersonList);
        }
    }

    // invite legion
    public void OpenInviteLegion()
    {
        // Sends a faction invite for the current target.
        Singleton<FactionSys>.Inst.InviteAddFaction(Singleton<InfoSys>.Inst.nowInfoManID);
    }

    //send flower
    public void OpenSendFlower()
    {
    }

    public void OpenKickFaction()
    {
        // Sends a kick request for the current target.
        Singleton<FactionSys>.Inst.KickFactionMember(Singleton<InfoSys>.Inst.nowInfoManID);
    }

    /// <summary>
    /// Switches to the SetFaction layout, which SetPnlActive turns into the visible rank panel. The
    /// panel is initialised for the target before the refresh redraws the buttons.
    /// </summary>
    public void OpenSetFaction()
    {
        InfoSys.curBtnSet = InfoSys.EInfo_BtnSet.SetFaction;
        m_FactionChangRank.ChangRankInit(Singleton<InfoSys>.Inst.nowInfoManID);
        RefreshInfoSet();
    }

    public void OpenNotYet()
    {
        // Shows a fixed tip message.
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(20541));
    }

    #region __DataEvent
    /// <summary>
    /// id is the enum value bound in RefreshBtn. NoShow and unknown values fall through the switch
    /// and do nothing.
    /// </summary>
    public void OnClickInfoBtn(int id)
    {
        switch ((EInfo_ButtonID)id)//OnClickInfoBtn
        {
            //item 1
            case EInfo_ButtonID.AddFriend:
                OpenAddFriends();
                break;
            case EInfo_ButtonID.PrivateChat:
                OpenPrivateTalk();
                break;
            case EInfo_ButtonID.CheckLineup:
                OpenFormation();
                break;
            case EInfo_ButtonID.BanFriend:
                OpenBlockPerson();
                break;

            //item2
            case EInfo_ButtonID.InviteGroup:
                OpenInviteTeamMember();
                break; 
            case EInfo_ButtonID.InviteLegion:
                OpenInviteLegion();
                break; 
            case EInfo_ButtonID.CheckFight:
                OpenPVPBattle();
                break;
            case EInfo_ButtonID.SendFlower:
                OpenSendFlower();
                break;

            case EInfo_ButtonID.KickFaction:
                OpenKickFaction();
                break;
            case EInfo_ButtonID.SetFaction:
                OpenSetFaction();
                break;
        }
    }


    #region CangeRank

    /// <summary>
    /// Leaves the rank panel by switching back to the FactionUI layout without sending any change.
    /// </summary>
    public void OnChangeRankUICloseClickEvent()
    {
        InfoSys.curBtnSet = InfoSys.EInfo_BtnSet.FactionUI;
        RefreshInfoSet();   
    }
    /// <summary>
    /// Passes the clicked rank button index to the panel, which moves the selection highlight.
    /// </summary>
    public void OnChangeRankUISelectClickEvent(int Click)
    {
        m_FactionChangRank.OnSelectClickEvent(Click);
    }
    /// <summary>
    /// Sends the rank change, if any, before the refresh hides the panel and redraws the buttons.
    /// </summary>
    public void OnChangeRankUIConfirmClick()
    {
        m_FactionChangRank.OnChangeRankConfirmClickEvent();
        InfoSys.curBtnSet = InfoSys.EInfo_BtnSet.FactionUI;
        
        RefreshInfoSet();   
    }

    #endregion
    #endregion

    /// <summary>
    /// A null page array is ignored. OpenUI reads pageAy[0] directly, so the array needs at least
    /// one element.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        if (pageAy == null) return;
        OpenUI(pageAy);
    }
    /// <summary>
    /// Resource name for this UI; the base class decides how it is used.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI108";
        }
    }
}
