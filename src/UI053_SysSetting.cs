/*
 * A settings panel that mirrors on/off flags held by SettingSys into its toggles and writes user
 * toggles back. It also routes the action buttons: logout, notices, serial codes, branch change,
 * quality, support mail and Facebook binding. OnLoadComplete records each toggle's position and
 * sizes the change flags. Every show then calls ReSetInfo, which picks the Normal or Simple
 * layout, offsets the toggles from those recorded positions and reloads their states. Each
 * successful toggle flips its change flag, and closing consumes the flags to decide whether a
 * message box comes before going back a page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI053_SysSetting : BaseUGUI
{
    
    public GameObject BG;
    public GameObject TitleObj;
    public GameObject BtnObj;
    public GameObject SimpleExitBtn;
    public RectTransform ShowBG;
    public RectTransform LeftGroup;
    public RectTransform RightGroup;
    public Toggle[] SwitchAy;
    public GameObject[] IOSCheckBtnAy;
    public GameObject FbBindBtn;

    /// <summary>
    /// True while ReSetInfo assigns toggle states, so OnClick_Switch ignores any call made during
    /// that pass.
    /// </summary>
    bool isSetting;
    /// <summary>
    /// One flag per toggle, flipped on each successful change: toggling the same switch twice
    /// leaves it false again, so only net changes count.
    /// </summary>
    bool[] checkChange;
    /// <summary>
    /// Original local positions of the toggles; the Simple layout offsets from these, so repeated
    /// shows do not make the toggles drift.
    /// </summary>
    Vector3[] tagPosAy;
    ESettingShowKind showKind;

    enum ESettingShowKind
    {
        Normal,
        Simple,
    }

    #region OnClick
    /// <summary>
    /// Closes the panel directly, without checking or clearing the change flags.
    /// </summary>
    public void OnClick_SimpleClose()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(AllUIName.UI053, true);
    }
    public void OnClick_Close()
    {
        // ClearChange also resets every flag, so this check is one-shot per close.
        if (ClearChange())
        {
            // Both callbacks of the one-button box lead back to the previous page, and the box's
            // own close button is then hidden.
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20395), GText.Get(21527), (go, idx) =>
            {
                MonoSingleton<UGUIManager>.Inst.LastPage();
            }, 0, (go, idx) =>
            {
                MonoSingleton<UGUIManager>.Inst.LastPage();
            });
            Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
        }
        else
        {
            MonoSingleton<UGUIManager>.Inst.LastPage();
        }
    }
    public void OnClick_Btn(int idx)
    {
        
        ESettingBtn tag = idx.ToEnum<ESettingBtn>();
        switch (tag)
        {
            case ESettingBtn.None:
                break;
            case ESettingBtn.Logout:
                Btn_Logout();
                break;
            case ESettingBtn.Announce:
                MonoSingleton<UGUIManager>.Inst.NextPage(AllUIName.UI058);
                break;
            case ESettingBtn.NewHandBook:
                Btn_NewHandBook();
                break;
            case ESettingBtn.ChangePrize:
            {
                // A full bag blocks serial-code redemption; the break leaves the switch before the
                // input UI opens.
                if (GFunction.CheckBagIsFull())
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.eBoxTip, GText.Get(230675));
                    break;
                }
                Singleton<SerialNumberInputSys>.Inst.OpenUI(SerialNumberInputSys.eSNKind.ChangePrize);
                break;
            }
            case ESettingBtn.ChangeBranch:
            {
                Btn_Changeranch();
                break;
            }
            case ESettingBtn.Quality:
                Btn_Quality();
                break;
            case ESettingBtn.Mail:
                Btn_Mail();
                break;
            case ESettingBtn.BindingFB:
                Btn_BindingFB();
                break;
            default:
                // Any value without a case only shows a tip.
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.eBoxTip, GText.Get(20541));
                break;
        }
    }
    public void OnClick_Switch(int idx)
    {
        if (isSetting) return;

        // Indices outside SwitchAy are dropped silently.
        if (!GUtil.CheckIndex(SwitchAy, idx)) return;
        // The new value is the opposite of what SettingSys currently holds, not the toggle's own
        // isOn. If no setting matches, the toggle is forced off and a tip is shown.
        if (!SetSwitch((byte)idx, !GetSwitch((byte)idx)))
        {
            SwitchAy[idx].isOn = false;
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.eBoxTip, GText.Get(20541));
        }
    }
    #endregion

    #region Btn_

    void Btn_Logout()
    {
        Singleton<SettingSys>.Inst.Logout();
    }
    void Btn_NewHandBook()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(AllUIName.UI057);
    }
    public void Btn_Changeranch()
    {
        MonoSingleton<SceneSys>.Inst.SendGetBranchInfo();
    }
	
    void Btn_Quality()
    {
        // Shadows and effects are each inverted rather than set together, so if they differ before
        // the click they still differ after. Quality follows shadows alone.
        Singleton<SettingSys>.Inst.shadowsEnable = !Singleton<SettingSys>.Inst.shadowsEnable;
        Singleton<SettingSys>.Inst.effectEnable = !Singleton<SettingSys>.Inst.effectEnable;
        Singleton<SettingSys>.Inst.quality = (Singleton<SettingSys>.Inst.shadowsEnable ? EQuality.High : EQuality.Low);
        MonoSingleton<SceneSys>.Inst.SetLightShadows(Singleton<SettingSys>.Inst.shadowsEnable);
    }

    private void Btn_Mail()
    {
        // Each part is URL-escaped separately before being joined into the mailto link.
        string email = WWW.EscapeURL(GConst.Project_Email);

        string subject = WWW.EscapeURL(GText.Get(230677));

        // 12-hour time with an AM/PM designator, taken from the device's local clock and culture.
        string time = string.Format("{0:yyyy/MM/dd tt hh:mm:ss}",DateTime.Now);
        // The localized template is filled by position: device model {0}, OS {1}, server name {2},
        // ManID {3}, player name {4}, time {5}.
        string body = string.Format(GText.Get(230676), SystemInfo.deviceModel,SystemInfo.operatingSystem,
            Singleton<GPlayerData>.Inst.LastServerName,Singleton<GPlayerData>.Inst.ManID,Singleton<GPlayerData>.Inst.Name,
            time);
        body = WWW.EscapeURL(body);
        body = body.Replace("+"," ");
        string mailTo = string.Format("{0}{1}{2}{3}{4}{5}",
            "mailto:",email,"?subject=",subject,"&body=",body);
        Application.OpenURL(mailTo);
    }

    private void Btn_BindingFB()
    {
        Singleton<SettingSys>.Inst.BindingFB();
    }
    #endregion

    #region
    /// <summary>
    /// Writes one setting and applies its side effects. It returns false for None or any unmatched
    /// index, and then the change flag is left untouched. The byte index is both the enum value and
    /// the checkChange index.
    /// </summary>
    bool SetSwitch(byte idx, bool value)
    {
        bool ret = true;
        ESettingSwitch tag = idx.ToEnum<ESettingSwitch>();
        switch (tag)
        {
            case ESettingSwitch.Music:
                Singleton<SettingSys>.Inst.musicEnable = value;
                // Music takes effect immediately: on restarts the scene's audio, off stops the
                // music.
                if (value)
                    MonoSingleton<SceneSys>.Inst.PlaySceneAudio();
                else
                    MonoSingleton<MultimediaSys>.Inst.StopMusic();
                break;
            case ESettingSwitch.Sound:
                Singleton<SettingSys>.Inst.soundEnable = value;
                break;
            case ESettingSwitch.Shadows:
                Singleton<SettingSys>.Inst.shadowsEnable = value;
                // The quality level is derived from shadows: on gives High, off gives Low.
                Singleton<SettingSys>.Inst.quality = (Singleton<SettingSys>.Inst.shadowsEnable ? EQuality.High : EQuality.Low);
                MonoSingleton<SceneSys>.Inst.SetLightShadows(Singleton<SettingSys>.Inst.shadowsEnable);
                break;
            case ESettingSwitch.Effect:
                Singleton<SettingSys>.Inst.effectEnable = value;
                break;
            case ESettingSwitch.PlayerTitle:
                Singleton<SettingSys>.Inst.showPlayerTitle = value;
                break;
            case ESettingSwitch.PlayerGuild:
                Singleton<SettingSys>.Inst.showPlayerGuild = value;
                break;
            case ESettingSwitch.PlayerAsk:
                Singleton<SettingSys>.Inst.showPlayerAsk = value;
                break;
            case ESettingSwitch.Notify:
                Singleton<SettingSys>.Inst.Notify = value;
                break;
            case ESettingSwitch.PlayerShowWarrior:
                Singleton<SettingSys>.Inst.showPlayerWarrior = value;
                break;
            default:
                ret = false;
                break;
        }
        if (ret)
        {
            checkChange[(int)idx] = !checkChange[(int)idx];
        }
        return ret;
    }
    /// <summary>
    /// Reads the current flag for a toggle index. None yields false quietly, while an unmatched
    /// index shows a tip and also yields false.
    /// </summary>
    bool GetSwitch(byte idx)
    {
        bool ret = false;
        ESettingSwitch tag = idx.ToEnum<ESettingSwitch>();
        switch (tag)
        {
            case ESettingSwitch.None:
                break;
            case ESettingSwitch.Music:
                ret = Singleton<SettingSys>.Inst.musicEnable;
                break;
            case ESettingSwitch.Sound:
                ret = Singleton<SettingSys>.Inst.soundEnable;
                break;
            case ESettingSwitch.Shadows:
                ret = Singleton<SettingSys>.Inst.shadowsEnable;
                break;
            case ESettingSwitch.Effect:
                ret = Singleton<SettingSys>.Inst.effectEnable;
                break;
            case ESettingSwitch.PlayerTitle:
                ret = Singleton<SettingSys>.Inst.showPlayerTitle;
                break;
            case ESettingSwitch.PlayerGuild:
                ret = Singleton<SettingSys>.Inst.showPlayerGuild;
                break;
            case ESettingSwitch.PlayerAsk:
                ret = Singleton<SettingSys>.Inst.showPlayerAsk;
                break;
            case ESettingSwitch.Notify:
                ret = Singleton<SettingSys>.Inst.Notify;
                break;
            case ESettingSwitch.PlayerShowWarrior:
                ret = Singleton<SettingSys>.Inst.showPlayerWarrior;
                break;
            default:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.eBoxTip, GText.Get(20541));
                break;
        }
        return ret;
    }
    #endregion
    /// <summary>
    /// Rebuilds the panel for one layout. Simple hides the background, title and buttons, narrows
    /// ShowBG from 950 to 716 and shifts groups and toggles right by 118. With that shift the left
    /// group moves from x -288 to -170 and the right group from 52 to 170.
    /// </summary>
    void ReSetInfo(ESettingShowKind kind)
    {
        showKind = kind;
        BG.SetActive(showKind == ESettingShowKind.Normal);
        TitleObj.SetActive(showKind == ESettingShowKind.Normal);
        BtnObj.SetActive(showKind == ESettingShowKind.Normal);
        SimpleExitBtn.SetActive(showKind == ESettingShowKind.Simple);
        ShowBG.sizeDelta = new Vector2((showKind == ESettingShowKind.Normal ? 950 : 716),466);
        float posOffset = showKind == ESettingShowKind.Normal ? 0 : 118f;
        LeftGroup.anchoredPosition = new Vector2(-288f + posOffset,-32f);
        RightGroup.anchoredPosition = new Vector2(52f + posOffset,-32f);
        isSetting = true;
        // Toggles are repositioned from tagPosAy and reloaded from SettingSys under the isSetting
        // guard; null slots are skipped.
        for (byte i = 0; i < SwitchAy.Length; i++)
        {
            if (SwitchAy[i] != null)
            {
                SwitchAy[i].transform.localPosition = new Vector3(tagPosAy[i].x + posOffset,tagPosAy[i].y,tagPosAy[i].z);
                SwitchAy[i].isOn = GetSwitch(i);
            }
        }
        isSetting = false;
        if (IOSCheckBtnAy != null)
        {
            // These buttons are hidden while the iOS submittal flag is on.
            bool isShow = !Singleton<PurchaseSys>.Inst.IOSSubmittal;
            for (int i = 0; i < IOSCheckBtnAy.Length; i++)
            {
                IOSCheckBtnAy[i].SetActive(isShow);
            }
        }
        FbBindBtn.SetActive(Singleton<SettingSys>.Inst.ShowFbBindBtn());
    }

    /// <summary>
    /// Returns whether any toggle had a net change since the last clear, and resets every flag
    /// either way.
    /// </summary>
    bool ClearChange()
    {
        bool ret = false;
        for (int i = 0; i < checkChange.Length; i++)
        {
            if (checkChange[i]) ret = true;
            checkChange[i] = false;
        }
        return ret;
    }
    /// <summary>
    /// Pumps the Facebook manager every frame while this panel's component is active.
    /// </summary>
    void Update()
    {
        Singleton<FBManager>.Inst.FBUpdate();
    }
    
    protected override void OnLoadComplete()
    {
        // Both arrays match SwitchAy's length, so toggle i maps to entry i; null toggles keep a
        // zero position.
        checkChange = new bool[SwitchAy.Length];
        tagPosAy = new Vector3[SwitchAy.Length];
        for (int i = 0; i < SwitchAy.Length; i++)
        {
            if (SwitchAy[i] != null)
                tagPosAy[i] = SwitchAy[i].transform.localPosition;
            else
                tagPosAy[i] = Vector3.zero;
        }
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ReSetInfo(ESettingShowKind.Normal);
        }
    }

    protected override void OnShow(params int[] pageAy)
    {
        // The Simple layout is used only for exactly one argument equal to 1; anything else,
        // including extra arguments, gives Normal.
        if (pageAy.Length == 1 && pageAy[0] == 1)
        {
            ReSetInfo(ESettingShowKind.Simple);
        }
        else
        {
            ReSetInfo(ESettingShowKind.Normal);
        }
    }

    public override string ResName { get { return UITabPath.UI053; } }
}
