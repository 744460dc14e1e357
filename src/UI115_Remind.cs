using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reminder page: the friend requests waiting for the player's answer (FriendsSys' entries of
/// status 2, "Rec" as UI108 names them), each with the asker's name, level and portrait and
/// buttons to accept or refuse.
/// </summary>
public class UI115_Remind : BaseUGUI
{
    public InfiniteScrollSys RemindScrollSys;
    public Button BtnClose;

    /// <summary>TFriendStatus of a request received (1 is one sent, 3 a friend).</summary>
    public const byte ASKED_STATUS = 2;
    /// <summary>SendFriendsHandler kind that accepts a request.</summary>
    const byte ACCEPT_KIND = 3;
    /// <summary>SendFriendsHandler kind that asks for roles' infos.</summary>
    const byte INFO_KIND = 4;
    /// <summary>DelFriendsHandler status that refuses a request.</summary>
    const byte REFUSE_STATUS = 2;

    readonly List<Friend> mAskList = new List<Friend>();

    public override string ResName { get { return "UI115"; } }

    protected override void OnLoadComplete()
    {
        RemindScrollSys.Init();
    }

    protected override void InitBtnFunc()
    {
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
    }

    public void UpdateUnit(int count, ref RemindUnit.RemindItem unit)
    {
        bool show = count >= 0 && count < mAskList.Count;
        unit.RemindObj.SetActive(show);
        if (!show)
            return;
        uint manID = mAskList[count].ManID;
        FriendInfo info = Singleton<FriendsSys>.Inst.GetFrInfoData(manID);
        unit.LblName.text = info.manName;
        unit.LblNickName.text = string.Format(GText.Get(20008), info.Lv);
        unit.LblContent.text = info.FriendText1;
        unit.LblEndingTime.text = string.Empty;
        unit.LblOK.text = GText.TEXT_CONFIRM;
        unit.LblCancel.text = GText.TEXT_CANCEL;
        unit.SpriteIcon.overrideSprite = info.WarriorID == 0 ? null : GFunction.GetWarriorIcon(info.WarriorID);
        unit.BtnOK.onClick.RemoveAllListeners();
        unit.BtnOK.onClick.AddListener(() => Singleton<FriendsSys>.Inst.SendFrHandler(ACCEPT_KIND, manID));
        unit.BtnCancel.onClick.RemoveAllListeners();
        unit.BtnCancel.onClick.AddListener(() => Singleton<FriendsSys>.Inst.DelFriendsHandler(REFUSE_STATUS, manID));
    }

    /// <summary>
    /// Opened with pages (a link's NextPage(115, param)): shown as when opened without.
    /// </summary>
    protected override void OnShow(params int[] pageAy)
    {
        OnShow(true);
    }

    /// <summary>
    /// Lists the requests and asks the server for the askers' infos (008-012 kind 4); Refresh
    /// draws them again when they come.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (!isShow)
            return;
        Refresh();
        if (mAskList.Count == 0)
            return;
        System.Collections.ArrayList ids = new System.Collections.ArrayList();
        foreach (Friend friend in mAskList)
            ids.Add(friend.ManID);
        Singleton<FriendsSys>.Inst.SendFriendsHandler(INFO_KIND, ids);
    }

    /// <summary>
    /// Rebuilds the rows from FriendsSys' requests and their infos.
    /// </summary>
    public void Refresh()
    {
        mAskList.Clear();
        var all = Singleton<FriendsSys>.Inst.FriendsInfoDicAy;
        if (all != null)
            mAskList.AddRange(all.FindAll(x => x.TFriendStatus == ASKED_STATUS));
        RemindScrollSys.CommonExpand(mAskList.Count);
        RemindScrollSys.RefreshData();
    }
}
