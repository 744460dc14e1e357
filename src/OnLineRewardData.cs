using System;

/// <summary>
/// One entry of the online reward screen: a time-gated prize card (its prize, target time, time
/// left and board state), a row of the draw-result table, or the limited-time event paid for
/// total play time or login days. Setting ItemID looks up the reward item and, when the item
/// stands for a warrior (kind 116 whose first base value is of kind 1), that warrior, the way
/// SignInData does.
/// </summary>
public class OnLineRewardData
{
    /// <summary>
    /// A prize card's state. Cant: still counting down; Can: may be drawn; Get / Lost: drawn,
    /// and it paid out or not. The screen names the same states by what it shows.
    /// </summary>
    public enum RewardBoardState
    {
        Cant = 0,
        Can = 1,
        Get = 2,
        Lost = 3,
        WaitCountDown = Cant,
        CanGet = Can,
        GetReward = Get,
        GetNon = Lost,
    }

    private ushort _itemID;
    private sWarriorType warType;

    // Prize card
    public byte CardIndex;
    public ushort SelfDrawFlag;
    public int TargetTime;
    public int LastTime;
    public DateTime GetRewardTime;
    public bool IsAlreadyDraw;
    public bool IsCheckTime;
    public bool IsNeedShowCountDown;
    public RewardBoardState BoardState = RewardBoardState.Cant;
    public RewardBoardState PreBoardState = RewardBoardState.Cant;
    public sPrizeType Prize;
    public RewardSys.sRewardInfo RewardInfo;

    // Draw result
    public string DrawResultTalk = string.Empty;
    public ushort FiveDrawFlag;

    // Limited-time event
    public sActData ActData;
    public bool IsSpecialOpen;
    public bool IsSpecialTime;
    public uint CumulativeTime;
    public uint maxTime;
    public ushort CumulativeDay;
    public ushort maxCumulativeDay;
    public string Amount = string.Empty;
    public string Name = string.Empty;

    public sItemType SignInItem;
    public bool IsRole;

    public ushort ItemID
    {
        get { return _itemID; }
        set
        {
            _itemID = value;
            SignInItem = Singleton<GData>.Inst.GetItemType(_itemID);
            IsRole = SignInItem.Kind == 116 && SignInItem.BaseValueAy != null && SignInItem.BaseValueAy.Length > 0
                     && SignInItem.BaseValueAy[0].Kind == 1;
            warType = IsRole ? Singleton<GData>.Inst.GetWarriorData(SignInItem.BaseValueAy[0].UpBound) : default(sWarriorType);
        }
    }

    /// <summary>
    /// The card's target play time as minutes and seconds, e.g. a TargetTime of 900 gives "15:00".
    /// </summary>
    public string TargetTimeStr
    {
        get { return string.Format("{0:00}:{1:00}", TargetTime / 60, TargetTime % 60); }
    }

    /// <summary>
    /// model (animator), appearance, line: a warrior reward shows its own skeleton and first
    /// evolution model, anything else the default guide model.
    /// </summary>
    public ushort[] GetRoleModelInfo
    {
        get
        {
            ushort[] idAy = new ushort[3];
            if (IsRole)
            {
                idAy[0] = warType.Skeleton;
                idAy[1] = warType.EvoModule[0];
                return idAy;
            }
            idAy[0] = 50001;
            idAy[1] = 10003;
            return idAy;
        }
    }

    public uint GetWarriorName
    {
        get { return IsRole ? warType.Name : SignInItem.Name; }
    }
}
