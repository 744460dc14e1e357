/*
 * Supplies the rows and click handling for a two-row selection list that shows either the server
 * list or the branches of the current scene. SetType stores the mode, and every other method
 * switches on it: counts, IDs, names and tag widgets come from GData.ServerListAy in ServerList
 * mode and from SceneSys in SceneBranch mode. Until SetType runs, mSelectType keeps its default
 * value of ServerList.
 */
using UnityEngine;
using UnityEngine.UI;


public class SelectItemByTwoRowSys : Singleton<SelectItemByTwoRowSys> {

    public enum ESelectType : int
    {
        ServerList = 0,
        SceneBranch,
    }

    private ESelectType mSelectType;

    public ESelectType SelectType
    {
        get {
            return mSelectType;
        }
    }
    public void SetType(int usetype)
    {
        // The caller's int is converted with EnumUtil.ToEnum, so it must match an ESelectType
        // value.
        mSelectType = EnumUtil.ToEnum<ESelectType>(usetype);
    }

    public int GetCount()
    {
        switch (mSelectType)
        {
            case ESelectType.ServerList:
                return Singleton<GData>.Inst.ServerListAy.Count;
            case ESelectType.SceneBranch:
                // The row count is the scene's BranchNo, so rows run from 0 to BranchNo - 1.
                return MonoSingleton<SceneSys>.Inst.BranchNo;
        }
        return 0;
    }
    public int GetIdx(int idx)
    {
        switch (mSelectType)
        {
            case ESelectType.ServerList:
                // Server rows return the server's ID, while branch rows return the row index
                // itself.
                return Singleton<GData>.Inst.ServerListAy[idx].ID;
            case ESelectType.SceneBranch:
                return idx;
        }
        return -1;
    }
    
    public string GetItemName(int idx)
    {
        switch (mSelectType)
        {
            case ESelectType.ServerList:
                return Singleton<GData>.Inst.ServerListAy[idx].Name;
            case ESelectType.SceneBranch:
                // Branch numbers are 1-based, so row 0 is named as branch 1.
                return GFunction.GetSceneNameAndBranch(MonoSingleton<SceneSys>.Inst.SceneID,(byte)(idx+1));
        }
        return string.Empty;
    }

    public void SetMsgType(int idx, GameObject obj, Text text)
    {
        switch (mSelectType)
        {
            case ESelectType.ServerList:
                {
                    // The text and its widget are shown only when GetServerActLv is nonzero;
                    // branch rows always hide them.
                    int lv = Singleton<LoginManager>.Inst.GetServerActLv(idx);

                    text.text = (lv == 0)? string.Empty : GText.Get(20317);
                    obj.SetActive( lv!=0 );
                }
                break;
            case ESelectType.SceneBranch:
                {
                    text.text = string.Empty;
                    obj.SetActive(false);
                }
                break;
        }
    }
    public void SetImageType(int idx, GameObject obj, Text text)
    {
        switch (mSelectType)
        {
            case ESelectType.ServerList:
                {
                    // Test and PvP servers each get their own tag text; every other kind hides the
                    // tag.
                    switch (Singleton<GData>.Inst.ServerListAy[idx].Kind)
                    {
                        case (byte)EGSGameType.Test:
                            text.text = GText.Get(230679);
                            obj.SetActive(true);
                            break;
                        case (byte)EGSGameType.PvP:
                            text.text = GText.Get(230680);
                            obj.SetActive(true);
                            break;
                        default:
                            text.text = string.Empty;
                            obj.SetActive(false);
                            break;
                      }
                        
                }
                break;
            case ESelectType.SceneBranch:
                {
                    // A branch for which GetBranchType returns true shows tag text 21650.
                    if (MonoSingleton<SceneSys>.Inst.GetBranchType(idx))
                    {
                        text.text = GText.Get(21650);
                        obj.SetActive(true);
                    }
                    else
                    {
                        text.text = string.Empty; 
                        obj.SetActive(false);
                    }
                }
                break;
        }
    }
    public void ClickItem(int idx)
    {
        // The ServerList UI is closed before either mode's handling runs.
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.ServerList, true);

        switch (mSelectType)
        {
            case ESelectType.ServerList:
                // idx is stored as a ushort in LastServerID, and then ClickReturn runs the login
                // screen's back handler.
                Singleton<GPlayerData>.Inst.LastServerID = (ushort)idx;
                this.ClickReturn();
                break;
            case ESelectType.SceneBranch:
                // Rows are 0-based and branch numbers 1-based, so row 0 requests branch 1.
                MonoSingleton<SceneSys>.Inst.SendChangeBranch(idx+1);
                break;
        }
    }

    public void ClickReturn()
    {
        switch (mSelectType)
        {
            case ESelectType.ServerList:
                {
                    UI101_Login UI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Login) as UI101_Login;
                    // The login handler runs only when the Login UI component is found.
                    if (UI)
                    {
                        UI.OnClick_ServerListBack();
                    }
                }
                break;
            case ESelectType.SceneBranch:
                break;
        }
    }
    public void ClickExit()
    {
        // Neither mode does anything on exit.
        switch (mSelectType)
        {
            case ESelectType.ServerList:
                break;
            case ESelectType.SceneBranch:
                break;
        }
    }
}
