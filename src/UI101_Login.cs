/*
 * Drives the login screen. One view type at a time decides which groups are visible: the first
 * screen, saved-account login, logout entry, or the create and key-in form. Buttons switch views,
 * validate input and hand accounts to LoginManager. ResetLoaginView is the hub: it records the
 * type, toggles the groups, refreshes the Facebook buttons and fills the chosen group, sometimes
 * calling itself, so mLoginType after it returns may differ from the type passed. mLastLoginType
 * remembers where Cancel should return. Hiding resets both types to None, so the next show starts
 * from the first-screen flow and ends with mLoginType at Notice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using Facebook.Unity;
using System.Linq;

public class UI101_Login : BaseUGUI
{
    public RawImage BackLogo;
    public GameObject LogoutBtn;
    public InputField AccInput;
    public InputField PwdInput;
    public InputField PwdInput2;
    public GameObject CheckPwdIcon;
    public Text CheckPwdText;
    public RectTransform KeyInBg;
    public RectTransform KeyInOK;
    public RectTransform KeyInCancel;
    public ComboBox CBSelAccount;

    // Server List View.
    public Text NoneServerText;
    public Text LoginServerText;
    public Text LogoutServerText;
    public Text AccInputText;
    public Text PwdInputText;
    public Text PwdInput2Text;
    public Text LoginAccText;
    public Text LoginBtnText;
    public Image LoginMask;
    public GameObject FirstGroup;
    public GameObject LoginGroup;
    public GameObject LogoutGroup;
    public GameObject CreateGroup;
    public Button btn_FB_LogIn;
    public Button btn_FB_LogOut;
    public Text ShowVersion;
    public RectTransform QuickLoginBtn; //Hide Quick Login Button

    /// <summary>
    /// Turns on the per-frame password mismatch check in Update. Only ResetCreateGroup sets it, and
    /// only for the Create form.
    /// </summary>
    private bool mIsCheckPwd;
    /// <summary>
    /// The current view type. ResetLoaginView writes it first, but its Notice and Logout branches
    /// overwrite it afterwards.
    /// </summary>
    private ELoginUIType mLoginType;
    /// <summary>
    /// The view that Cancel returns to. Cancel resets it to None after use.
    /// </summary>
    private ELoginUIType mLastLoginType;
    /// <summary>
    /// Set on return from the server list. The next Logout reset then keeps mLoginType at Logout
    /// and clears the flag.
    /// </summary>
    private bool isChangeServerList;

    //For ComboBox
    public ComboBox accKind;
    private static Action asn;

#region UGUI System Button Methods

    public void OnClick_ShowSetting()
    {
        MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.Setting, 1);
    }

    public void OnClick_ShowServerList()
    {
        // The current view is saved before ServerList is shown so that Cancel can return to it.
        mLastLoginType = mLoginType;
        ResetLoaginView(ELoginUIType.ServerList);
    }

    public void OnClick_ServerListBack()
    {
        // Back from list.
        bool accountHasValue = string.IsNullOrEmpty(AccInput.text);

        if (accountHasValue == true)
        {
            mLastLoginType = ELoginUIType.Logout;
        }
        else
        {
            mLastLoginType = ELoginUIType.LogIn;
        }

        ResetLoaginView(mLastLoginType);
        // The flag is raised after the reset has run, so it affects the next Logout reset rather
        // than this one.
        isChangeServerList = true;
    }

    public void OnClick_ChooseAccount()
    {
        string value = CBSelAccount.header.textComponent.text;
        AccountData accData = null;
        // The combo box header holds the chosen account name, which keys the stored accounts. An
        // unknown name saves nothing, but the login group is still refreshed.
        Singleton<SettingSys>.Inst.AccountsDic().TryGetValue(value, out accData);

        if (accData != null)
        {
            Singleton<SettingSys>.Inst.SaveAccount(accData.account, accData.password);
        }

        ResetLoginGroup();
        CBSelAccount.state = ComboBox.PanelState.Collapsed;
        // Re-selects item 0, the hidden blank placeholder added in OnLoadComplete.
        CBSelAccount.selected = CBSelAccount.items[0];
    }

    public void OnClick_CreateAccount()
    {
        mLoginType = ELoginUIType.Create;
        mLastLoginType = mLoginType;
        ResetLoaginView(ELoginUIType.Create);
    }

    public void OnClick_FBLogIn()
    {
        Singleton<FBManager>.Inst.LogIn();
    }

    public void OnClick_FBLogOut()
    {
        Singleton<FBManager>.Inst.LogOut();
    }

    public void OnClick_KeyInAccount()
    {
        mLoginType = ELoginUIType.KeyIn;
        mLastLoginType = mLoginType;
        ResetLoaginView(ELoginUIType.KeyIn);
    }

    public void OnClick_Play()
    {
        if (mLoginType == ELoginUIType.Notice)
        {
            mLastLoginType = mLoginType;
            ResetLoaginView(ELoginUIType.Create);
        }
    }

    public void OnClick_Login()
    {
        // acc is the last three characters, or the whole text when it is three or fewer characters
        // long. For example, an account ending in @fb yields "@fb".
        string acc = AccInput.text.Substring(AccInput.text.Length - 3 > 0 ? AccInput.text.Length - 3 : 0);//檢查是否為快速登入，非快速登入帳號必須【輸入】【大小寫英文】【數字】之組合

        // An @ at index 9 or an @fb ending marks a quick-login account. The flag is stored on
        // LoginManager, and it skips the account rules below.
        if (AccInput.text.IndexOf("@") == 9 || acc.Contains("@fb"))//快速登入判定
            Singleton<LoginManager>.Inst.isGetQuickLoginAcc = true;
        else
            Singleton<LoginManager>.Inst.isGetQuickLoginAcc = false;

        // tempStr holds a trimmed, space-free copy of a field; if its length differs from the
        // original, the input had spaces and is rejected. Validation runs only for the KeyIn and
        // Create views, and any other view, such as LogIn, passes the field texts straight to
        // DoLogin.
        string tempStr = string.Empty;

        //CreateGroup || LogoutGroup
        if (mLoginType == ELoginUIType.KeyIn)
        {
            if (string.IsNullOrEmpty(AccInput.text))
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(28072));//帳號或密碼不合法
                return;
            }
            //Offical
            if (!Singleton<LoginManager>.Inst.isGetQuickLoginAcc)//快速登入忽略帳號檢測
            {
                if (AccInput.text.Length > 20 || AccInput.text.Length < 6)//帳號長度 6~20
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(28072));//帳號或密碼不合法
                    // Only a length failure clears the account field; the character-set failure
                    // below keeps it.
                    AccInput.text = string.Empty;
                    return;
                }

                tempStr = AccInput.text.Trim();
                tempStr = tempStr.Replace(" ", string.Empty);

                // For example, "ab c123" is 7 long but its copy is 6, so it fails whatever
                // IsNumandEG returns.
                if (!Singleton<LoginManager>.Inst.IsNumandEG(AccInput.text) || tempStr.Length != AccInput.text.Length)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(28072));//帳號或密碼不合法
                    return;
                }
            }
            //end

            if (string.IsNullOrEmpty(PwdInput.text))
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(28073));//密碼不合法
                return;
            }

            // The password rules also apply to quick-login accounts: 6 to 20 characters, no
            // spaces, and accepted by IsNumandOnlyEG.
            if (PwdInput.text.Length > 20 || PwdInput.text.Length < 6)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(21305));//密碼長度需於6~20位
                PwdInput.text = string.Empty;
                return;
            }

            tempStr = PwdInput.text.Trim();
            tempStr = tempStr.Replace(" ", string.Empty);

            if (!Singleton<LoginManager>.Inst.IsNumandOnlyEG(PwdInput.text) || tempStr.Length != PwdInput.text.Length)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(21305));//密碼長度需於6~20位
                return;
            }
        }

        // The create path checks the account format, that the two passwords match and that the
        // password is 6 to 20 letters or digits. It has no account length bounds of its own.
        if (mLoginType == ELoginUIType.Create)
        {
            tempStr = AccInput.text.Trim();
            tempStr = tempStr.Replace(" ", string.Empty);

            if (!Singleton<LoginManager>.Inst.IsNumandOnlyEG(AccInput.text) || tempStr.Length != AccInput.text.Length)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(28072));//帳號或密碼不合法
                return;
            }

            // tempStr comes from the second password here but is compared with the first
            // password's length in the last check. By then the two are already required to be
            // equal.
            tempStr = PwdInput2.text.Trim();
            tempStr = tempStr.Replace(" ", string.Empty);

            if (string.IsNullOrEmpty(PwdInput2.text))
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(21306));//密碼不相同
                return;
            }

            if (!PwdInput2.text.Equals(PwdInput.text))
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(21306));//密碼不相同
                return;
            }

            if (PwdInput.text.Length > 20 || PwdInput.text.Length < 6 || !Singleton<LoginManager>.Inst.IsNumandOnlyEG(PwdInput.text) || tempStr.Length != PwdInput.text.Length)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(20304));//密碼需為6~20位英數字
                return;
            }
        }

        // DoLogin always receives the raw field texts, not the trimmed copies.
        Singleton<LoginManager>.Inst.DoLogin(AccInput.text, PwdInput.text);
    }

    public void OnClick_Login_Quick()
    {
        // A QuickLogin reset calls LoginManager.DoQuickLogin, and the previous type is kept for
        // Cancel.
        mLastLoginType = mLoginType;
        ResetLoaginView(ELoginUIType.QuickLogin);
    }

    public void OnClick_Logout()
    {
        Singleton<LoginManager>.Inst.DoLogout(true);
        ResetLoaginView(ELoginUIType.Logout);
    }

    public void OnClick_Cancel()
    {
        // Cancel returns to the first screen from None, and to the Logout view from Logout, Create
        // or KeyIn. Any other remembered type leaves the view unchanged.
        switch (mLastLoginType)
        {
            case ELoginUIType.None:
                ResetLoaginView(ELoginUIType.None);
                break;
            case ELoginUIType.Logout:
                ResetLoaginView(ELoginUIType.Logout);
                break;
            case ELoginUIType.Create:
                ResetLoaginView(ELoginUIType.Logout);
                break;
            case ELoginUIType.KeyIn:
                ResetLoaginView(ELoginUIType.Logout);
                break;
        }

        mLastLoginType = ELoginUIType.None;
    }

    #endregion

    public void UnLock()
    {
        // Hides the mask that OnShow turns on.
        LoginMask.gameObject.SetActive(false);
    }

    public void SetFBLogBtn(bool isShow)
    {
        RectTransform LogInRect = btn_FB_LogIn.GetComponent<RectTransform>();
        RectTransform LogOutRect = btn_FB_LogOut.GetComponent<RectTransform>();

        if (Singleton<SettingSys>.Inst.ShowQuickLogin == true)//是否開啟FaceBook以外的快速登入，顯示調整
        {
            // With quick login shown, both Facebook buttons shrink to 180 wide at x -100 and
            // QuickLoginBtn is shown. Otherwise they are 380 wide at x 0 and QuickLoginBtn is
            // hidden.
            LogInRect.anchoredPosition = new Vector2(-100f, -87f);
            LogInRect.sizeDelta = new Vector2(180, 60);

            LogOutRect.anchoredPosition = new Vector2(-100f, -87f);
            LogOutRect.sizeDelta = new Vector2(180, 60);

            QuickLoginBtn.gameObject.SetActive(true);
        }
        else
        {
            LogInRect.anchoredPosition = new Vector2(0f, -87f);
            LogInRect.sizeDelta = new Vector2(380, 60);

            LogOutRect.anchoredPosition = new Vector2(0f, -87f);
            LogOutRect.sizeDelta = new Vector2(380, 60);

            QuickLoginBtn.gameObject.SetActive(false);
        }


        if (isShow == true)
        {
            // On standalone builds the login button is always shown and the logout one hidden.
            // Elsewhere exactly one of them shows, chosen by FB.IsLoggedIn. When isShow is false,
            // both are hidden.
            if (GFunction.IsStandalone() == true)
            {
                btn_FB_LogIn.gameObject.SetActive(true);
                btn_FB_LogOut.gameObject.SetActive(false);
            }
            else
            {
                btn_FB_LogIn.gameObject.SetActive(!FB.IsLoggedIn);
                btn_FB_LogOut.gameObject.SetActive(FB.IsLoggedIn);
            }
        }
        else
        {
            btn_FB_LogIn.gameObject.SetActive(isShow);
            btn_FB_LogOut.gameObject.SetActive(isShow);
        }
          
    }

#region set group
    /// <summary>
    /// 控制UI面板
    /// </summary>
    /// <param name="type">面板类型</param>
    private void ResetLoaginView(ELoginUIType type)
    {
        mLoginType = type;
        // Every view change turns the mismatch check off, and only ResetCreateGroup turns it back
        // on.
        mIsCheckPwd = false;
        LogoutBtn.SetActive(mLoginType == ELoginUIType.LogIn);
        // Group visibility follows the type passed in. Logout and QuickLogin share LogoutGroup,
        // Create and KeyIn share CreateGroup, and Notice and ServerList show none of the groups.
        FirstGroup.SetActive(mLoginType == ELoginUIType.None);
        LoginGroup.SetActive(mLoginType == ELoginUIType.LogIn);
        LogoutGroup.SetActive(mLoginType == ELoginUIType.Logout || mLoginType == ELoginUIType.QuickLogin);
        CreateGroup.SetActive(mLoginType == ELoginUIType.Create || mLoginType == ELoginUIType.KeyIn);
        SetFBLogBtn(true);

        switch (mLoginType)
        {
            case ELoginUIType.None:
                ResetFirstGroup();
                break;
            case ELoginUIType.Notice:
                // Notice picks the real view from the saved account: none gives Logout, otherwise
                // LogIn. The nested call redraws the groups. mLoginType is then overwritten, since
                // the Logout branch inside it may have left it at LogIn.
                if (string.IsNullOrEmpty(Singleton<GPlayerData>.Inst.LastAccount) ==  true)
                {
                    ResetLoaginView(ELoginUIType.Logout);
                    mLoginType = ELoginUIType.Logout;
                }
                else
                {
                    ResetLoaginView(ELoginUIType.LogIn);
                    mLoginType = ELoginUIType.LogIn;
                }
               
                break;
            case ELoginUIType.LogIn:
                ResetLoginGroup();
                break;
            case ELoginUIType.Logout:
                ResetLogoutGroup();

                //如果从选服务器界面回来的，重置页面是Logout页面，但是mLoginType依然是LogIn，修改后界面切换AccountComboBox有问题，但是这样为了避免切换界面时，ResetLoginView(ELoginUIType.Logout);外部最后一行逻辑id设置导致无法切换AccountComboBox的问题
                if(isChangeServerList == true)
                {
                    mLoginType = ELoginUIType.Logout;
                    isChangeServerList = false;
                }
                else
                {
                    mLoginType = ELoginUIType.LogIn;
                }
                break;
            case ELoginUIType.Create:
            case ELoginUIType.KeyIn:
                ResetCreateGroup();
                break;
            case ELoginUIType.QuickLogin:
                // QuickLogin shows LogoutGroup and hands control to LoginManager. OnShow maps this
                // type back to None, so reopening does not repeat it.
                Singleton<LoginManager>.Inst.DoQuickLogin();
                break;
            case ELoginUIType.ServerList:
                // The busy indicator stays up while CheckAllServerActLv runs for the typed
                // account. The callback closes it before opening the server list UI.
                Singleton<LoadingSys>.Inst.OpenBusyLoading(EBusyLoadingKind.ClientUse, 4, 0, true, null);
                Singleton<LoginManager>.Inst.CheckAllServerActLv(AccInput.text, () =>
                {
                    Singleton<LoadingSys>.Inst.CloseBusyLoading(EBusyLoadingKind.ClientUse, 4, 0);
                    MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.ServerList, 0);                   
                });
                break;
            default:
                break;
        }
    }

    private void ResetLoginGroup()
    {
        // Fills the login group and both input fields from the last saved account. The combo
        // header is only overwritten when that account is non-empty; otherwise it keeps its
        // previous text.
        LoginServerText.text = Singleton<GPlayerData>.Inst.LastServerName;
        LoginAccText.text = Singleton<GPlayerData>.Inst.LastAccount;
        AccInput.text = Singleton<GPlayerData>.Inst.LastAccount;
        PwdInput.text = Singleton<GPlayerData>.Inst.LastPassWord;

        if (!string.IsNullOrEmpty(Singleton<GPlayerData>.Inst.LastAccount))
        {
            CBSelAccount.header.textComponent.text = Singleton<GPlayerData>.Inst.LastAccount;
        }
    }

    public void ShowComboBoxAccData()
    {
        // Grows the combo box so it holds one item per stored account plus the placeholder at
        // index 0, and never shrinks it. For example, with only the placeholder and two accounts,
        // i = 0 and i = 1 each add an item, giving three. On the next show, i = 0 and 1 are both
        // below 2 and are skipped.
        for (int i = 0; i < Singleton<SettingSys>.Inst.AccountsList().Count; i++)
        {
            if (i < CBSelAccount.items.Count - 1)
                continue;

            CBSelAccount.AddItem(string.Empty, i);
            CBSelAccount.items[i].buttonComponent.interactable = true;
        }

        for (int i = 0; i < Singleton<SettingSys>.Inst.AccountsList().Count; i++)
        {
            // Account i is written to items[i + 1] because items[0] is the hidden placeholder.
            // Entries with an empty account name keep their old text.
            if (!string.IsNullOrEmpty(Singleton<SettingSys>.Inst.AccountsList()[i].account))
            {
                CBSelAccount.items[i + 1].textComponent.text = Singleton<SettingSys>.Inst.AccountsList()[i].account;
                CBSelAccount.items[i + 1].buttonComponent.interactable = true;
            }
        }
    }

    private void ResetLogoutGroup()
    {
        // The logout group shows the name for LastServerID and reloads the fields from
        // LoginManager's stored account and password.
        LogoutServerText.text = Singleton<GPlayerData>.Inst.GetServerNameByID(Singleton<GPlayerData>.Inst.LastServerID);
        AccInput.text = Singleton<LoginManager>.Inst.mNomalAcc;
        PwdInput.text = Singleton<LoginManager>.Inst.mNomalPwd;
    }

    private void InitTexture()
    {
        // The logo name is built from the project area, so an Area of X loads T_Logo_X into
        // BackLogo.
        TextureManager.Load(string.Format("T_Logo_{0}", ProjectDataManager.GetData().Area), BackLogo, true, null);
    }

    private void ResetFirstGroup()
    {
        // The first screen is resolved through Notice, which leaves mLoginType at LogIn when a
        // last account exists. Otherwise the newest server becomes the last server, and its name
        // fills both server labels.
        ResetLoaginView(ELoginUIType.Notice);

        if (mLoginType != ELoginUIType.LogIn)
        {
            Singleton<GPlayerData>.Inst.LastServerID = Singleton<GPlayerData>.Inst.GetNewServerID;
            NoneServerText.text = Singleton<GPlayerData>.Inst.GetNewServerName;
            LogoutServerText.text = Singleton<GPlayerData>.Inst.GetNewServerName;
        }
    }

    private void ResetCreateGroup()
    {
        Vector3 pos = Vector3.zero;
        Vector2 size = Vector2.zero;
        // Create and KeyIn share one form. Create is taller (420 against 320), shows the confirm
        // field, places the buttons lower and wider, and turns on the live mismatch check.
        bool isCreate = mLoginType == ELoginUIType.Create;

        PwdInput.contentType = InputField.ContentType.Password;

        pos = isCreate ? new Vector3(144f, -160, 0) : new Vector3(144f, -106, 0);
        size = isCreate ? new Vector2(260f, 60f) : new Vector2(180f, 60f);

        KeyInBg.sizeDelta = isCreate ? new Vector2(840f, 420f) : new Vector2(840f, 320f);
        KeyInOK.localPosition = pos;
        KeyInOK.sizeDelta = size;
        // Cancel mirrors OK across the vertical axis: OK at x 144 puts Cancel at x -144.
        KeyInCancel.localPosition = new Vector3(-pos.x, pos.y, pos.z);
        KeyInCancel.sizeDelta = size;
        AccInput.transform.localPosition = isCreate ? new Vector3(0f, 140f, 0f) : new Vector3(0f, 100, 0f);
        PwdInput.transform.localPosition = isCreate ? new Vector3(0f, 60f, 0f) : new Vector3(0f, 20, 0f);
        PwdInput2.gameObject.SetActive(isCreate);
        AccInput.interactable = true;
        PwdInput.interactable = true;
        KeyInOK.gameObject.SetActive(true);
        KeyInCancel.gameObject.SetActive(true);

        // The fields are emptied and their Text components reset on every entry into the form.
        AccInput.text = string.Empty;
        AccInputText.text = GText.Get(20297);
        PwdInput.text = string.Empty;
        PwdInputText.text = GText.Get(20299);
        PwdInput2.text = string.Empty;
        PwdInput2Text.text = GText.Get(20301);
        LoginBtnText.text = isCreate ? GText.Get(20302) : GText.Get(20309);
        CheckPwdIcon.SetActive(false);

        // CheckPwdText is only replaced for Create; KeyIn shows whatever text it last held.
        if (isCreate)
        {
            CheckPwdText.text = GText.Get(20304);
        }

        CheckPwdText.transform.localPosition = new Vector3(0f, -40f, 0f);
        CheckPwdText.gameObject.SetActive(true);

        mIsCheckPwd = isCreate;
    }

    public void ResetQuickLoginAccount( string Acc , string pass)
    {
        Vector3 pos = Vector3.zero;
        Vector2 size = Vector2.zero;

        // The Standard content type shows the given password unmasked.
        PwdInput.contentType = InputField.ContentType.Standard;

        pos = new Vector3(144f, -100, 0);
        size = new Vector2(180, 60);
        

        KeyInBg.sizeDelta = new Vector2(840f, 320f);
        KeyInOK.localPosition = pos;
        KeyInOK.sizeDelta = size;
        KeyInCancel.localPosition = new Vector3(-pos.x, pos.y, pos.z);
        KeyInCancel.sizeDelta = size;
        AccInput.transform.localPosition = new Vector3(0f, 100, 0f);
        PwdInput.transform.localPosition = new Vector3(0f, 20, 0f);
        PwdInput2.gameObject.SetActive(false);

        AccInput.text = Acc;
        AccInputText.text = Acc;
        PwdInput.text = pass;
        PwdInputText.text = pass;
        PwdInput2.text = pass;
        PwdInput2Text.text = pass;

        // The fields are locked and OK and Cancel are hidden, so this view only displays the
        // account. The mismatch check stays off.
        AccInput.interactable = false;
        PwdInput.interactable = false;
        mIsCheckPwd = false;
        //label
        CheckPwdIcon.SetActive(false);
        CheckPwdText.transform.localPosition = new Vector3(0f, -40f, 0f);
        CheckPwdText.text = GText.Get(21396);
        CheckPwdText.gameObject.SetActive(true);
        //button
        KeyInOK.gameObject.SetActive(false);
        KeyInCancel.gameObject.SetActive(false);
    }
#endregion

    public override string ResName { get { return "UI101"; } }

    protected override void OnLoadComplete()
    {
        // Both password fields start masked. A blank item 0 is added and hidden, which offsets
        // every account index in CBSelAccount.items by one.
        PwdInput.contentType = InputField.ContentType.Password;
        PwdInput2.contentType = InputField.ContentType.Password;
        CBSelAccount.AddItem(string.Empty, 0);
        CBSelAccount.items[0].gameObject.SetActive(false);
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            // The mask is raised on each show and stays until UnLock is called.
            LoginMask.gameObject.SetActive(true);

            // Reopening after a quick login starts from the first screen instead, since a
            // QuickLogin reset would call DoQuickLogin again.
            if (mLoginType == ELoginUIType.QuickLogin)
                mLoginType = ELoginUIType.None;

            // SetAccount is called before the reset, whose Notice and LogIn branches read
            // GPlayerData's last-account values.
            Singleton<GPlayerData>.Inst.SetAccount();
            ResetLoaginView(mLoginType);
            InitTexture();
            // Scale is set to zero, which leaves the panel invisible at this point.
            transform.localScale = Vector3.zero;
            MonoSingleton<LoginSceneSys>.Inst.LoadLoginScene();
            ShowComboBoxAccData();

            if(SoundPlayer.isLoadingUI == true)
            {
                SoundPlayer.isLoadingUI = false;
            }

            // Ending at Notice lets OnClick_Play act until another view change replaces the type.
            mLoginType = ELoginUIType.Notice;

            ShowVersion.text = ProjectDataManager.GetData().Show_Version;
        }
        else
        {
            // Hiding clears both types, so the next show starts at the first screen.
            mLoginType = ELoginUIType.None;
            mLastLoginType = ELoginUIType.None;
        }
    }

    private void Awake()
    {
        // Facebook is initialised when the component wakes, with FBManager supplying the init and
        // hide-Unity callbacks.
        FB.Init(Singleton<FBManager>.Inst.SetInit, Singleton<FBManager>.Inst.OnHideUnity, null);
    }

    void Update()
    {
        // While the Create form is open, the mismatch icon is refreshed every frame from the two
        // password fields.
        if (mIsCheckPwd == true)
        {
            if (!PwdInput2.text.Equals(PwdInput.text))
            {
                CheckPwdIcon.SetActive(true);
            }
            else
            {
                CheckPwdIcon.SetActive(false);
            }
        }

        // FBManager is ticked every frame, whatever the view.
        Singleton<FBManager>.Inst.FBUpdate();
    }


    #region 滚动公告 模块的实现
    public void UpdateUnit(int count, ref NoticeUnit.SNoticeItem unit)
    {
    }
    #endregion
}
