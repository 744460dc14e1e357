using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sworn page: the player's friends (FriendsSys, status 3) with their leading warrior, level and
/// intimacy (DearValue), two to a SwornUnit row.
/// </summary>
public class UI113_Sworn : BaseUGUI
{
    public const byte FRIEND_STATUS = 3;

    public InfiniteScrollSys SwornScrollSys;
    public Button BtnClose;

    List<Friend> mSwornList = new List<Friend>();
    int mLastCount = -1;
    int mSlot;

    public override string ResName { get { return "UI113"; } }

    protected override void OnLoadComplete()
    {
        SwornScrollSys.Init();
    }

    protected override void InitBtnFunc()
    {
        BtnClose.onClick.AddListener(() =>
        {
            Singleton<SwornSys>.Inst.isSwornUI = false;
            MonoSingleton<UGUIManager>.Inst.LastPage();
        });
    }

    /// <summary>
    /// A row holds two slots and each is passed here with the row's count, so the slots of row
    /// count are told apart by call order: the first is friend 2*count, the second 2*count+1.
    /// </summary>
    public void UpdateUnit(int count, ref SwornUnit.SwornItem unit)
    {
        if (count != mLastCount)
        {
            mLastCount = count;
            mSlot = 0;
        }
        int idx = count * 2 + (mSlot++ % 2);
        bool show = idx < mSwornList.Count;
        unit.StatusBtnObj.SetActive(show);
        unit.rolePic.gameObject.SetActive(show);
        if (!show)
        {
            unit.roleName.text = string.Empty;
            unit.roleWrName.text = string.Empty;
            unit.roleLv.text = string.Empty;
            unit.DearValue.text = string.Empty;
            unit.TimeValue.text = string.Empty;
            return;
        }
        Friend friend = mSwornList[idx];
        FriendInfo info = Singleton<FriendsSys>.Inst.GetFrInfoData(friend.ManID);
        unit.roleName.text = info.manName;
        // a role's own leading warrior carries the role's name (GetWarName would give this player's)
        unit.roleWrName.text = GFunction.CheckIsPlayer(info.WarriorID) ? info.manName : GFunction.GetWarName(info.WarriorID);
        unit.roleLv.text = string.Format(GText.Get(20008), info.Lv);
        unit.DearValue.text = friend.DearValue.ToString();
        unit.TimeValue.text = info.IsOnline || info.LogoutTime == 0 ? string.Empty : GFunction.DelphiTimeToDateTime(info.LogoutTime).ToString("yyyy/MM/dd HH:mm");
        unit.rolePic.overrideSprite = GFunction.GetWarriorIcon(info.WarriorID);
        uint manID = friend.ManID;
        unit.Status1B01.onClick.RemoveAllListeners();
        unit.Status1B01.onClick.AddListener(() => Singleton<FriendsSys>.Inst.GetFriendInfo(manID));
    }

    /// <summary>
    /// The main screen opens the page as page 0 (NextPage(SwornUI, 0)): the same list.
    /// </summary>
    protected override void OnShow(params int[] pageAy)
    {
        OnShow(true);
    }

    /// <summary>
    /// Lists the friends and asks the server for their infos (name, level, warrior: 008-012 kind
    /// 4, as the mail page does for its friends); Refresh draws them again when they come.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (!isShow)
            return;
        Singleton<SwornSys>.Inst.isSwornUI = true;
        Refresh();
        if (mSwornList.Count > 0)
        {
            System.Collections.ArrayList ids = new System.Collections.ArrayList();
            foreach (Friend friend in mSwornList)
                ids.Add(friend.ManID);
            Singleton<FriendsSys>.Inst.SendFriendsHandler(4, ids);
        }
        Singleton<SwornSys>.Inst.CheckMainRedDoc();
    }

    /// <summary>
    /// Rebuilds the rows from FriendsSys' friends and their infos.
    /// </summary>
    public void Refresh()
    {
        mSwornList.Clear();
        var all = Singleton<FriendsSys>.Inst.FriendsInfoDicAy;
        if (all != null)
            mSwornList.AddRange(all.FindAll(x => x.TFriendStatus == FRIEND_STATUS));
        mSwornList.Sort((a, b) => b.DearValue.CompareTo(a.DearValue));
        mLastCount = -1;
        SwornScrollSys.CommonExpand((mSwornList.Count + 1) / 2);
        SwornScrollSys.RefreshData();
    }
}
