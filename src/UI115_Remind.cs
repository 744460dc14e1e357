using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reminder page: the friend requests waiting for an answer (FriendsSys.FriendsApplyAy), each
/// with the asker's name, level and portrait and buttons to accept or refuse.
/// </summary>
public class UI115_Remind : BaseUGUI
{
    public InfiniteScrollSys RemindScrollSys;
    public Button BtnClose;

    /// <summary>SendFriendsHandler kind that accepts a request.</summary>
    const byte ACCEPT_KIND = 3;
    /// <summary>DelFriendsHandler status that refuses a request.</summary>
    const byte REFUSE_STATUS = 2;

    public override string ResName { get { return "UI115"; } }

    protected override void OnLoadComplete()
    {
        RemindScrollSys.Init();
    }

    protected override void InitBtnFunc()
    {
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.CloseUI(UINum, true));
    }

    public void UpdateUnit(int count, ref RemindUnit.RemindItem unit)
    {
        var applyAy = Singleton<FriendsSys>.Inst.FriendsApplyAy;
        bool show = applyAy != null && count >= 0 && count < applyAy.Count;
        unit.RemindObj.SetActive(show);
        if (!show)
            return;
        uint manID = applyAy[count].ManID;
        FriendInfo info = Singleton<FriendsSys>.Inst.GetFrInfoData(manID);
        unit.LblName.text = info.manName;
        unit.LblNickName.text = string.Format(GText.Get(20008), info.Lv);
        unit.LblContent.text = info.FriendText1;
        unit.LblEndingTime.text = string.Empty;
        unit.LblOK.text = GText.Get(20001);
        unit.LblCancel.text = GText.Get(20002);
        unit.SpriteIcon.overrideSprite = GFunction.GetWarriorIcon(info.WarriorID);
        unit.BtnOK.onClick.RemoveAllListeners();
        unit.BtnOK.onClick.AddListener(() => Singleton<FriendsSys>.Inst.SendFrHandler(ACCEPT_KIND, manID));
        unit.BtnCancel.onClick.RemoveAllListeners();
        unit.BtnCancel.onClick.AddListener(() => Singleton<FriendsSys>.Inst.DelFriendsHandler(REFUSE_STATUS, manID));
    }

    protected override void OnShow(bool isShow)
    {
        if (!isShow)
            return;
        var applyAy = Singleton<FriendsSys>.Inst.FriendsApplyAy;
        RemindScrollSys.CommonExpand(applyAy == null ? 0 : applyAy.Count);
        RemindScrollSys.RefreshData();
    }
}
