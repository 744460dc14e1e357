/*
 * A battle tutorial screen whose next button asks for confirmation before skipping the newcomer
 * battle scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI062_BattleTeachNext : BaseUGUI
{
    #region ===== Override =====

    public override string ResName { get { return "UI062"; } }

    #endregion

    #region ===== UI API =====

    //下一步的按鈕
    public void OnClick_Next()
    {
        // Close and Next are the two button callbacks. Close has an empty body, so only Next acts.
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(160107u)
                                                , GText.Get(160119u), null, MessageType.Type_ChkOne
                                                , Close, 0, GText.Get(21521u), Next, 0, GText.Get(21520u), TextAnchor.MiddleCenter);
        Singleton<GMessage>.Inst.InquiryUICloseBtnHide();
    }

    public void Close(GameObject Obj, int tagIndex)
    {

    }

    public void Next(GameObject Obj, int tagIndex)
    {
        // Skipping goes through SceneSys.
        MonoSingleton<SceneSys>.Inst.SkipNewHandBattleScene();
    }

    #endregion
    #region ===== Implementation =====

   
    #endregion
}
