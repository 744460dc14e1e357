/*
 * Singleton that fetches the sworn UI component from the UI manager on first use and caches it.
 * CheckMainRedDoc clears the sworn hint flag, refreshes the right-side dot through HintSys, and
 * hides the friends dot on the main UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwornSys : Singleton<SwornSys>
{
    private UI113_Sworn mSwornUI;
    public UI113_Sworn swornUI
    {
        get
        {
            // Unity's null check also treats a destroyed component as null, so after the UI is
            // destroyed the next read fetches it again.
            if (mSwornUI == null)
            {
                mSwornUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.SwornUI) as UI113_Sworn;
            }
            return mSwornUI;
        }
    }

    public bool isSwornUI = false;
    public void CheckMainRedDoc()
    {
        bool inherited = false;

        Singleton<HintSys>.Inst.showSwornDot = false;
        
        UI002_Main mainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(2) as UI002_Main;
        
        Singleton<HintSys>.Inst.showSwornDot = false;
        Singleton<HintSys>.Inst.Refresh_G_RightDot();
        // inherited stays false, so this call always hides the friends dot.
        mainUI.mFriendsDot.gameObject.SetActive(inherited);
    }

    public void Clear()
    {
    }

    protected override void Init()
    {
    }

}
