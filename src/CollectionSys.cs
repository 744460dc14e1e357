/*
 * Keeps the collection-exchange lists for a scene and the player's reset count, sorts entries for
 * display, and sends exchange, reset-query and reset-purchase requests. SetInfo loads the list for
 * the scene index plus the key-0 list, then queries UIConsumeSys for CollectionSpend.
 * InitCountCallBack hands the result to the stored callback, and a caller that arrived before the
 * query answered is parked in mWaitCallBack. ShowKind picks which list GetCount and GetInfo read.
 * Server packets arrive through the Protocol_ methods, and a VIP level change clears the cached
 * state so the next SetInfo reloads.
 */
using System.Collections.Generic;
using MyIails;

public class CollectionSys : Singleton<CollectionSys>, IWatcher<UpdateVipLvEvent>
{
    /// <summary>
    /// Set when the lookup for the scene index found entries; while true, SetInfo only re-sorts and
    /// answers from cache.
    /// </summary>
    private bool mInitSuccess = false;
    /// <summary>
    /// True after a CollectionSpend query succeeded; SendUIConsumeSys does nothing while it is set.
    /// </summary>
    private bool mIsGetUIConsume = false;
    
    /// <summary>
    /// Callback of the SetInfo call that started loading; InitCountCallBack ignores the query
    /// answer while this is null.
    /// </summary>
    private System.Action<bool> mInitCallBack = null;
    /// <summary>
    /// Callback of a later SetInfo call made before the query answered; only the latest one is
    /// kept.
    /// </summary>
    private System.Action<bool> mWaitCallBack = null;

    /// <summary>
    /// List for the current scene index, taken from GData.CollectionAy.
    /// </summary>
    private List<sCollection> mUseInfo = new List<sCollection>();
    /// <summary>
    /// List stored under key 0 of the same dictionary, read when ShowKind is not USE.
    /// </summary>
    private List<sCollection> mActInfo = new List<sCollection>();

    private ECollectionKind mShowKind = 0;

    public CollectionSys(){}

    //排序
    private int SortEvet(sCollection x, sCollection y)
    {
        //狀態
        if(Singleton<GPlayerData>.Inst.CheckFlagAy(x.GetFlag))
        {
            // Entries whose GetFlag is already set sort after every unflagged entry; two flagged
            // entries fall back to ShowNo order.
            if(Singleton<GPlayerData>.Inst.CheckFlagAy(y.GetFlag))
            {
                return x.ShowNo.CompareTo(y.ShowNo); 
            }
            return 1;
        }
        if(Singleton<GPlayerData>.Inst.CheckFlagAy(y.GetFlag))
        {
            return -1;
        }
        //材料数量
        if (GFunction.GetBagItemTotalNum(x.ItemNo) >= x.ItemNum)
        {
            // Among unflagged entries, those whose bag total reaches ItemNum come first, e.g. x
            // needing 5 with 7 held goes before y needing 5 with 2 held.
            if (GFunction.GetBagItemTotalNum(y.ItemNo) >= y.ItemNum)
            {
                return x.ShowNo.CompareTo(y.ShowNo);
            }
            return -1;
        }
        else if (GFunction.GetBagItemTotalNum(y.ItemNo) >= y.ItemNum)
        {
            return 1;
        }
        // Neither entry is affordable, so plain ShowNo order decides.
        return x.ShowNo.CompareTo(y.ShowNo);
    }
    public ECollectionKind ShowKind
    {
        get { return mShowKind; }
        set { mShowKind = value; }
    }

    public void SetInfo(int idx, System.Action<bool> callback)
    {
        // Already loaded: the list is re-sorted because its order depends on flags and bag counts,
        // then the callback runs at once if the count query succeeded, otherwise it waits for
        // InitCountCallBack.
        if(mInitSuccess)
        {
            if (mUseInfo.Count > 0)
                mUseInfo.Sort(SortEvet);
            
            if (mIsGetUIConsume)
            {
                callback(true);
            }
            else
            {
                mWaitCallBack = callback;
            }

            return;
        }

        mInitSuccess = false;
        // Kept so InitCountCallBack can report the load result once the count query returns.
        mInitCallBack = callback;

        Dictionary<ushort, List<sCollection>> info = Singleton<GData>.Inst.CollectionAy;

        // If key 0 is absent, whatever list mActInfo already held stays in place.
        if(info.ContainsKey(0))
        {
            mActInfo = info[0];
        }
        else
        {
            if (mActInfo == null)
                mActInfo = new List<sCollection>();
        }

        // On a missing key TryGetValue sets mUseInfo to null, so it is replaced by an empty list
        // and the callback reports failure.
        mInitSuccess = info.TryGetValue((ushort)idx, out mUseInfo) && mUseInfo != null && mUseInfo.Count > 0;
        if(mInitSuccess)
        {
            mUseInfo.Sort(SortEvet);
        }
        else
        {
            if (mUseInfo == null)
                mUseInfo = new List<sCollection>();
            callback(false);
            return;
        }

        // Sent only when the lookup found entries, since it reads mUseInfo[0].ResetIdx.
        SendUIConsumeSys(true);
    }

    /// <summary>
    /// Resets flags and callbacks but keeps both lists, so the next SetInfo loads again from GData
    /// and queries counts again.
    /// </summary>
    public void Clear()
    {
        mInitSuccess = false;
        mIsGetUIConsume = false;
        mInitCallBack = null;
        mWaitCallBack = null;
    }

    /// <summary>
    /// Returns the Name text of the first entry of the chosen list, or an empty string when that
    /// list is empty.
    /// </summary>
    public string GetShowName( ECollectionKind kind )
    {
        if(kind == ECollectionKind.USE )
        {
            if (GUtil.CheckIndex(mUseInfo, 0))
                return GText.Get(mUseInfo[0].Name);
        }
        else
        {
            if (GUtil.CheckIndex(mActInfo, 0))
                return GText.Get(mActInfo[0].Name);
        }
        return string.Empty;

    }
    public int GetCount()
    {
        if(mShowKind == ECollectionKind.USE )
        {
            return mUseInfo.Count;
        }
        return mActInfo.Count;
    }
    
    /// <summary>
    /// Indexes the list picked by ShowKind; an out-of-range index gives the default sCollection.
    /// </summary>
    public sCollection GetInfo(int idx)
    {
        if (mShowKind == ECollectionKind.USE)
        {
            if (GUtil.CheckIndex(mUseInfo, idx))
            {
                return mUseInfo[idx];
            }
        }
        else
        {
            if (GUtil.CheckIndex(mActInfo, idx))
            {
                return mActInfo[idx];
            }
        }
        return default(sCollection);
    }

    //获取刷新的次数
    public int GetResetCount()
    {
        // Uses the first entry's ResetIdx as the count key, so mUseInfo must not be empty here.
        return Singleton<GPlayerData>.Inst.GetCollectionCount(mUseInfo[0].ResetIdx);
    }
    public int GetResetMaxCount()
    {
        // Converts the value UIConsumeSys reports for CollectionSpend to an int.
        return GUtil.ToInt(Singleton<UIConsumeSys>.Inst.GetUIConsumerShaed(EUISell.CollectionSpend));
    }
    public bool CheckResetFull()
    {
        return GetResetCount() >= GetResetMaxCount();
    }
    //是否还能做用品交易 如果是显示满了 如果不是调用SetInfo
    public bool CheckResetFullByHUD()
    {
        // With counts known, this reports whether resets reached the maximum; otherwise it starts
        // SetInfo for the current scene and returns true, turning the NPC only if loading
        // succeeds.
        if (mIsGetUIConsume)
        {
            return GetResetCount() >= GetResetMaxCount();
        }

        SetInfo(MonoSingleton<SceneSys>.Inst.SceneID, delegate(bool success){

            if (success)
            {
                MonoSingleton<NpcManager>.Inst.NpcChangeDirectionForMode(ENpcMode.Collection_Npc);
            }
        });
        return true;
    }
    
    public void Click_ResetCount()
    {
        // The flag is cleared first, otherwise SendUIConsumeSys would return without querying; the
        // answer goes to ResetCountCallBack.
        mIsGetUIConsume = false;
        SendUIConsumeSys();
    }
    //====================次数==========================
    private void SendUIConsumeSys(bool isInit = false)
    {
        if (mIsGetUIConsume) return;

        if (isInit)
        {
            // Both branches query CollectionSpend with the first entry's ResetIdx; only the
            // callback differs.
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.CollectionSpend, InitCountCallBack, true, (ushort)mUseInfo[0].ResetIdx);
        }
        else
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.CollectionSpend, ResetCountCallBack, true, (ushort)mUseInfo[0].ResetIdx);
        }
    }
    private void InitCountCallBack(bool success, EUISell[] id)
    {
        // Does nothing when no load is pending, e.g. after Clear.
        if (mInitCallBack == null) return;
        mIsGetUIConsume = success;

        if (success)
        {
            mInitCallBack(mInitSuccess);
        }
        else
        {
            mInitCallBack(false);
        }
    
        // A caller that arrived during loading receives the query result, not the load result.
        if (mWaitCallBack != null)
        {
            mWaitCallBack(mIsGetUIConsume);
        }
    }

    void ResetCountCallBack(bool success, EUISell[] id)
    {
        mIsGetUIConsume = success;
        if (success)
        {

            // Asks the player to buy another reset at the next price; confirming calls
            // Click_BuyCount.
            Singleton<GMessage>.Inst.ShowMessageBox(
                GText.Get(21682),
                string.Format(GText.Get(21683), Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.CollectionSpend)),
                null, 0, null, 0, string.Empty, Click_BuyCount);
        }

    }

    void UIConsumerCallBack(bool success, EUISell id)
    {
        if (success)
        {
            // A successful purchase goes through the same path as a successful exchange, code 1.
            ShowErrorMessage(1);
        }
    }

    void Click_BuyCount(UnityEngine.GameObject Obj, int tagIndex)
    {
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.CollectionSpend, UIConsumerCallBack, (ushort)mUseInfo[0].ResetIdx);
    }

    //===================交易==========================
    public void Click_GetPrize(int idx)
    {
        sCollection info = GetInfo(idx);
        // These checks match result codes 3 and 4 so the request is only sent when the entry is
        // unflagged and the bag holds enough.
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(info.GetFlag))
        {
            ShowErrorMessage(3);
            return;
        }
        else if (GFunction.GetBagItemTotalNum(info.ItemNo) < info.ItemNum)
        {
            ShowErrorMessage(4);
            return;
        }
        
        // The entry's Idx is pushed into the packet buffer before SendMsg sends it.
        TPacket.PushWord(info.Idx);
        GSocket.SendMsg(3, 60, true, null);
    }
    
    //去指定地点
    public void Click_MoveToTarget(int idx)
    {
        sCollection info = GetInfo(idx);
        Singleton<GPlayerData>.Inst.MoveToPortal(info.MoveIdx);
    }

    //前往取得VIP
    public void Click_GetVIP(int idx)
    {
        sCollection info = GetInfo(idx);

        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(
             GText.Get(21048), string.Format(GText.Get(21685), info.VIPLimet),
            null, 1, OpenCommerceUI, 0, GText.Get(20004));
    }

    void OpenCommerceUI(UnityEngine.GameObject Obj, int tagIndex)
    {
        // Only tag 0 switches the page.
        if (tagIndex == 0)
        {
            MonoSingleton<UGUIManager>.Inst.NextPage(83);
        }
    }

    //====================接收函数==========================
    public void Protocol_Rec(ref ByteArray buf)
    {
        // The server's result byte is passed on as a ShowErrorMessage code.
        byte idx = TPacket.GetBufToByte(ref buf);
        ShowErrorMessage(idx);
    }

    public void Protocol_AllCount(ref ByteArray buf)
    {
        Singleton<GPlayerData>.Inst.SetAllCollectionCount(ref buf);
    }

    public void Protocol_Count(ref ByteArray buf)
    {
        byte atype = TPacket.GetBufToByte(ref buf); //用cs3c_collection的值 减1
        byte count = TPacket.GetBufToByte(ref buf);

        // A zero type is dropped; any other type is stored shifted down by one, e.g. 3 is stored
        // as 2.
        if (atype == 0) return;
        atype--;

        Singleton<GPlayerData>.Inst.SetCollectionCount(atype, count);
    }

    public void ShowErrorMessage(int idx)
    {
        // Handles codes 1 to 5; any other value shows nothing. Code 1 refreshes the open
        // collection UI and turns the NPC.
        switch (idx)
        {
            //成功
            case 1:
                ResetCollectionUI();
                MonoSingleton<NpcManager>.Inst.NpcChangeDirectionForMode(ENpcMode.Collection_Npc);
                break;
            //没开放
            case 2:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, "沒開放");
                break;
            //已经换过
            case 3:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, "已換過");
                break;
            //材料不足
            case 4:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(69872));
                break;
            //VIP等級不夠
            case 5:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(38124));
                break;
        }
    }

    void ResetCollectionUI()
    {
        UI059_Collection ui = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Collection) as UI059_Collection;
        // Nothing is refreshed if the collection UI is not open.
        if (ui)
        {
            ui.ResetUI();
        }
    }

    public void OnStateChange(UpdateVipLvEvent state)
    {
        // Clearing on a VIP level change makes the next SetInfo reload and query counts again.
        Clear();
    }

    protected override void Init()
    {
        // Paired with the unregistration in OnDestroyInst, which first checks that NotifyManager
        // still exists.
        Singleton<NotifyManager>.Inst.Register((IWatcher<UpdateVipLvEvent>)this);
    }

    protected override void OnDestroyInst()
    {
        if (Singleton<NotifyManager>.IsExist)
            Singleton<NotifyManager>.Inst.UnRegister((IWatcher<UpdateVipLvEvent>)this);
    }

}
