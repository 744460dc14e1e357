/// <summary>
/// Holds one day of the sign-in calendar as the screen shows it. Setting ItemID looks the item up
/// in GData and, for a role item, loads the role record that the model, name and level getters use.
/// Setting VipLimit derives the double-reward fields from the player's VIP level at that moment.
/// DailySignInSys fills in the claim flags and the claimed label.
/// </summary>
public class SignInData
{
    public int DayIndex;

    private ushort _itemID;
    private int _vipLimit;
    private ushort _doubleRewardFlag;

    public bool IsDoubleReward = false;                 //是否為雙倍獎勵

    public bool CanGetDoubleReward = false;             //雙倍獎勵可領? Vip是否足夠

    public sItemType SignInItem;                        //該項目取得的物品或角色

    public string Amount;                               //獎勵數量
    public string GetDoubleInfo;                        //雙倍獎勵描述訊息
    public string GetRewardInfo;                        //已簽到時顯示的訊息

    public bool CanChangePrize;                         //可變更選擇領取之獎勵?

    public bool IsRetroactiveSignInDay;                 //補簽

    public bool IsCurrentSignInDay = false;

    public bool IsAlreadyGet;                           //已領取

    #region Role , 判斷此SignIn物件是否為Role物件的特別資料
    public bool IsRole;
    public ushort RoleID;

    private sWarriorType warType;
    #endregion

    public ushort ItemID
    {
        get
        {
            return _itemID;
        }
        set
        {
            _itemID = value;
            SignInItem = Singleton<GData>.Inst.GetItemType(_itemID);
            // An item of kind 116 whose first base value has kind 1 counts as a role, and that
            // value's UpBound is the role ID. For other items RoleID is 0 and warType keeps
            // whatever it held before.
            IsRole = SignInItem.Kind == 116 && SignInItem.BaseValueAy[0].Kind == 1; //判斷其來源的表格屬於Item還是Role表 
            RoleID = IsRole == true ? SignInItem.BaseValueAy[0].UpBound : (ushort)0;
            if(IsRole)
            {
                warType = Singleton<GData>.Inst.GetWarriorData(SignInItem.BaseValueAy[0].UpBound);
            }
        }
    }

    public int VipLimit
    {
        get
        {
            return _vipLimit;
        }
        set
        {
            _vipLimit = value;
            IsDoubleReward = _vipLimit > 0;
            // Uses the VIP level at the moment of setting, so a later level change only shows once
            // the value is set again, as DailySignInSys does on reload.
            CanGetDoubleReward = Singleton<GPlayerData>.Inst.VipLv >= _vipLimit;

            // The label pads single digits with a space, so 5 gives " V5" and 12 gives "V12"; a
            // value of zero or less leaves GetDoubleInfo unchanged.
            if (_vipLimit > 0 && _vipLimit < 10)
                GetDoubleInfo = string.Format(GText.Get(21022), " V" + _vipLimit);
            else if (_vipLimit >= 10)
                GetDoubleInfo = string.Format(GText.Get(21022), "V" + _vipLimit);
        }
    }

    public ushort DoubleRewardFlag
    {
        get
        {
            return _doubleRewardFlag;
        }
        set
        {
            _doubleRewardFlag = value;
        }
    }

    /// <summary>
    /// <para>model , effect , line</para>
    /// </summary>
    /// <value>The get role model info.</value>
    public ushort[] GetRoleModelInfo
    {
        get
        {
            // The third slot is never filled and stays 0; items that are not roles get fixed IDs.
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
        get
        {
            if (IsRole)
            {
                return warType.Name;
            }
            return SignInItem.Name;
        }
    }

    public byte GetWarriorLV
    {
        get
        {
            if(IsRole)
            {
                return warType.Rank;
            }
            return SignInItem.ColorLv;
        }
    }

    /// <summary>
    /// if return true hide increase reward , vice versa
    /// </summary>
    /// <returns>The get double reward.</returns>
    public bool IsGetDoubleReward()
    {
        //not reward
        if (!IsDoubleReward)
            return true;

        //have double but no flag, reward freely
        if (DoubleRewardFlag == 0)
            return true;

        //let server decide result
        return Singleton<GPlayerData>.Inst.CheckFlagAy(DoubleRewardFlag);
    }
}
