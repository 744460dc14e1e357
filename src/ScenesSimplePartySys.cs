/*
 * Tracks simple parties keyed by TeamIndex and, for parties of kind ETeamKind.BeTrain, joins the
 * members together: PartyAy[0] is the leader, and each later member is taken through Take as a
 * passenger at its array position. CreatParty builds that link and hides follow warriors.
 * ClearParty undoes it with GetOff and a speed refresh, and ReCreatFollowWarrior brings the
 * warriors back. The class watches ESceneStatus through NotifyManager from Init until
 * OnDestroyInst. Leaving a scene empties the dictionary, and finishing a load rebuilds the current
 * map block when the last CreatParty found the local player in its party.
 */
using MyIails;

public class ScenesSimplePartySys : Singleton<ScenesSimplePartySys>, IWatcher<ESceneStatus>
{
    private System.Collections.Generic.Dictionary<int, sSimplePartyType> mSimplePartyDic = new System.Collections.Generic.Dictionary<int, sSimplePartyType>();
    /// <summary>
    /// Each CreatParty call sets this to whether the local player is in that party, even if the
    /// call then stops early. It is read only when a scene finishes loading.
    /// </summary>
    private bool isCheckBlock;
    public ScenesSimplePartySys()
    {
    }
    protected override void Init()
    {
        Singleton<NotifyManager>.Inst.Register(this);
    }
    protected override void OnDestroyInst()
    {
        Singleton<NotifyManager>.Inst.UnRegister(this);
    }
    /// <summary>
    /// Keeps the first entry for a TeamIndex; a second Add with the same index is ignored, so
    /// changes go through ResetSimplePartyData.
    /// </summary>
    public void Add(sSimplePartyType sSimpleParty)
    {
        if (!mSimplePartyDic.ContainsKey(sSimpleParty.TeamIndex))
        {
            mSimplePartyDic.Add(sSimpleParty.TeamIndex, sSimpleParty);
        }
    }
    public void DisbandSimpleParty(int index)
    {
        if (mSimplePartyDic.ContainsKey(index))
        {
            mSimplePartyDic.Remove(index);
        }
    }
    /// <summary>
    /// Only replaces an existing party; an unknown TeamIndex is not added.
    /// </summary>
    public void ResetSimplePartyData(sSimplePartyType SimpleParty)
    {
        if (mSimplePartyDic.ContainsKey(SimpleParty.TeamIndex))
        {
            mSimplePartyDic[SimpleParty.TeamIndex] = SimpleParty;
        }
    }
    /// <summary>
    /// Callers cannot tell a missing party from a default value without InDic.
    /// </summary>
    public sSimplePartyType GetSimpleParty(int index)
    {
        if (mSimplePartyDic.ContainsKey(index))
        {
            return mSimplePartyDic[index];
        }
        return default(sSimplePartyType);
    }
    public void ClearAll()
    {
        mSimplePartyDic.Clear();
    }
    /// <summary>
    /// Only BeTrain parties are linked, while ClearAllParty unlinks every party whatever its kind.
    /// </summary>
    public void CreatAllParty()
    {
        foreach (int i in mSimplePartyDic.Keys)
        {
            if (mSimplePartyDic[i].TeamKind == ETeamKind.BeTrain)
                CreatParty(i);
        }
    }
    public void ClearAllParty()
    {
        foreach (int i in mSimplePartyDic.Keys)
        {
            ClearParty(i);
        }
    }
    /// <summary>
    /// Stops without linking when the leader is missing or not attached to a role. A member not
    /// found is skipped, but a found member that is not attached ends the loop, so members after it
    /// stay unlinked. The first passenger gets Index 1, its position in PartyAy.
    /// </summary>
    public void CreatParty(int index)
    {
        if (!mSimplePartyDic.ContainsKey(index))
            return;

        isCheckBlock = CheckSelf(index);
        
        PlayerData TeamLeaderPlayer =
                MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[0]);
        if (TeamLeaderPlayer == null)
            return;
        if (!TeamLeaderPlayer.isAttachToRole)
            return;
        TeamLeaderPlayer.RoleController.hudController.ShowTeamLeader = true;
        if (TeamLeaderPlayer.isCreatFollowWarrior)
            TeamLeaderPlayer.ClearAllFollowWarrior();
        TeamLeaderPlayer.ShowWarrior = false;

        PlayerData PassgnPlayer;
        for (int i = 1; i < mSimplePartyDic[index].PartyAy.Length; i++)
        {
            PassgnPlayer = MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[i]);
            if (PassgnPlayer == null)
                continue;
            if (!PassgnPlayer.isAttachToRole)
                return;
            if (PassgnPlayer.isCreatFollowWarrior)
                PassgnPlayer.ClearAllFollowWarrior();
            PassgnPlayer.ShowWarrior = false;

            PassgnPlayer.Passenger.Index = i;
            TeamLeaderPlayer.Take(PassgnPlayer.Passenger);
        }
    }
    /// <summary>
    /// Mirrors CreatParty with the same early exits. Each passenger is released with GetOff, and
    /// UpdateSpeed then recomputes its own speed. Follow warriors are not restored here.
    /// </summary>
    public void ClearParty(int index)
    {
        if (!mSimplePartyDic.ContainsKey(index))
            return;

        PlayerData TeamLeaderPlayer =
                MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[0]);
        if (TeamLeaderPlayer == null)
            return;
        if (!TeamLeaderPlayer.isAttachToRole)
            return;
        TeamLeaderPlayer.RoleController.hudController.ShowTeamLeader = false;

        PlayerData PassgnPlayer;
        for (int i = 1; i < mSimplePartyDic[index].PartyAy.Length; i++)
        {
            PassgnPlayer = MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[i]);
            if (PassgnPlayer == null) continue;
            if (!PassgnPlayer.isAttachToRole) return;

            TeamLeaderPlayer.GetOff(PassgnPlayer.Passenger);

            PassgnPlayer.UpdateSpeed();
        }
    }
    /// <summary>
    /// Waits until player manID is either gone, which sets havePlayer to false, or has a
    /// RoleController. It then rebuilds party key from scratch: clear, and re-link only if it is
    /// still BeTrain. Nothing happens if the player vanished or the party was removed meanwhile.
    /// </summary>
    private System.Collections.IEnumerator WaitTeammateRcCreat(uint manID, int key)
    {
        bool havePlayer = true;

        yield return CoroutineUtil.WaitBool(() =>
        {
            if (MonoSingleton<PlayerManager>.Inst.GetPlayer(manID) != null)
            {
                return !(MonoSingleton<PlayerManager>.Inst.GetPlayer(manID).RoleController == null);
            }
            else
                havePlayer = false;
            return true;
        });

        if (!havePlayer || !mSimplePartyDic.ContainsKey(key))
            yield break;

        ClearParty(key);
        if (mSimplePartyDic[key].TeamKind == ETeamKind.BeTrain)
            CreatParty(key);
    }
    /// <summary>
    /// index must be present, because the dictionary indexer throws KeyNotFoundException otherwise.
    /// Copies the leader's RoleController.Speed to each found passenger that has a controller.
    /// </summary>
    public void UpdateTeamLeaderSpeed(int index)
    {
        PlayerData TeamLeaderPlayer =
                MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[0]);
        if (TeamLeaderPlayer == null)
            return;
        PlayerData Passager;
        for (int i = 1; i < mSimplePartyDic[index].PartyAy.Length; i++)
        {
            Passager = MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[i]);
            if (Passager == null)
                continue;
            if (Passager.RoleController != null)
                Passager.RoleController.Speed = TeamLeaderPlayer.RoleController.Speed;
        }
    }
    /// <summary>
    /// Only for BeTrain parties whose leader has a RoleController. Turns warriors back on for the
    /// leader and for every member found.
    /// </summary>
    public void ReCreatFollowWarrior(int index)
    {
        if (!mSimplePartyDic.ContainsKey(index))
            return;
        if (mSimplePartyDic[index].TeamKind != ETeamKind.BeTrain)
            return;

        PlayerData TeamLeaderPlayer =
                MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[0]);
        if (TeamLeaderPlayer == null)
            return;
        if (TeamLeaderPlayer.RoleController == null)
            return;

        TeamLeaderPlayer.ShowWarrior = true;
        TeamLeaderPlayer.CreateAllFollowWarrior();

        PlayerData Passager;
        for (int i = 1; i < mSimplePartyDic[index].PartyAy.Length; i++)
        {
            Passager = MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[i]);
            if (Passager == null)
                continue;
            Passager.ShowWarrior = true;
            Passager.CreateAllFollowWarrior();
        }
    }
    /// <summary>
    /// Scans the stored roster in order, leader first, for the first ID missing from newData.
    /// Example: stored {10, 20, 30} and new {10, 30} returns the player for 20. When every stored
    /// ID is still present, it logs and returns null.
    /// </summary>
    public PlayerData LeavePlayer(int index, sSimplePartyType newData)
    {
        if (!mSimplePartyDic.ContainsKey(index))
            return null;
        for (int i = 0; i < mSimplePartyDic[index].PartyAy.Length; i++)
        {
            bool stillInParty = false;
            for (int j = 0; j < newData.PartyAy.Length; j++)
            {
                if (mSimplePartyDic[index].PartyAy[i] == newData.PartyAy[j])
                {
                    stillInParty = true;
                    break;
                }
            }
            if (!stillInParty)
                return MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[i]);
        }
        D.log("查無此人");
        return null;
    }
    /// <summary>
    /// Creates follow warriors for every found member, leader included. It skips the kind check
    /// that ReCreatFollowWarrior makes and does not set ShowWarrior.
    /// </summary>
    public void CreatTeamFollowWarrior(int index)
    {
        if (!mSimplePartyDic.ContainsKey(index))
            return;
            
        for (int i = 0; i < mSimplePartyDic[index].PartyAy.Length; i++)
        {
            PlayerData player = MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[i]);
            if (player != null)
                player.CreateAllFollowWarrior();
        }
    }
    /// <summary>
    /// Relinks the party containing RoleID if it is BeTrain; int.MaxValue from CheckRoleInData
    /// means no party holds it.
    /// </summary>
    public void RoleFinishToCreatParty(uint RoleID)
    {
        int index = CheckRoleInData(RoleID);
        if (index == int.MaxValue)
            return;

        if (mSimplePartyDic[index].TeamKind == ETeamKind.BeTrain)
            CreatParty(index);
    }
    public bool InDic(int index)
    {
        return mSimplePartyDic.ContainsKey(index);
    }
    /// <summary>
    /// Returns the TeamIndex of the first party whose roster holds RoleID, or int.MaxValue when
    /// none does. If an ID sits in two parties, dictionary order decides which one is returned.
    /// </summary>
    public int CheckRoleInData(uint RoleID)
    {
        foreach (var _value in mSimplePartyDic.Values)
        {
            for (int i = 0; i < _value.PartyAy.Length; i++)
            {
                if (_value.PartyAy[i] == RoleID)
                    return _value.TeamIndex;
            }
        }
        return int.MaxValue;
    }
    /// <summary>
    /// False only for a member of a BeTrain party; roles in no party, or in other kinds, show their
    /// warriors.
    /// </summary>
    public bool CheckRoleShowWarrior(uint RoleID)
    {
        foreach (var _value in mSimplePartyDic.Values)
        {
            for (int i = 0; i < _value.PartyAy.Length; i++)
            {
                if (_value.PartyAy[i] == RoleID)
                {
                    return _value.TeamKind != ETeamKind.BeTrain;
                }
            }
        }
        return true;
    }
    public bool CheckAllHaveSelf()
    {
        foreach (var index in mSimplePartyDic.Keys)
        {
            if (CheckSelf(index))return true;
        }
        return false;
    }
    /// <summary>
    /// True when the local player's ManID appears anywhere in that party's roster; false for an
    /// unknown index.
    /// </summary>
    public bool CheckSelf(int index)
    {
        if (mSimplePartyDic.ContainsKey(index))
        {
            for (int i = 0; i < mSimplePartyDic[index].PartyAy.Length; i++)
            {
                if (mSimplePartyDic[index].PartyAy[i] == Singleton<GPlayerData>.Inst.ManID)
                    return true;
                else
                    continue;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns false when the leader is not found; otherwise compares the leader's Speed with the
    /// given value exactly. index must be present.
    /// </summary>
    public bool CheckTeamLeaderSpeedChnage(int index, float Speed)
    {
        PlayerData TeamLeaderPlayer =
                MonoSingleton<PlayerManager>.Inst.GetPlayer(mSimplePartyDic[index].PartyAy[0]);
        if (TeamLeaderPlayer == null)
            return false;
        return TeamLeaderPlayer.Speed != Speed ;
    }
    /// <summary>
    /// In a BeTrain party every member except PartyAy[0] gets true, so only the leader's moves
    /// count; other kinds never ignore. index must be present.
    /// </summary>
    public bool IgnoreNoLeaderMove(int index, uint RoleID)
    {
        if (mSimplePartyDic[index].TeamKind == ETeamKind.BeTrain)
            return mSimplePartyDic[index].PartyAy[0] != RoleID;
        return false;
    }
    public bool CheckManAndTeamKind(uint manID)
    {
        int _index = Singleton<ScenesSimplePartySys>.Inst.CheckRoleInData(manID);

        if (_index == int.MaxValue)
            return false;

        return Singleton<ScenesSimplePartySys>.Inst.GetSimpleParty(_index).TeamKind == ETeamKind.BeTrain;
    }
    /// <summary>
    /// The two checks are independent. The block rebuild uses the local player's position and is
    /// skipped unless the last CreatParty involved the local player.
    /// </summary>
    public void OnStateChange(ESceneStatus state)
    {
        if (state == ESceneStatus.ExitScene)
        {
            ClearAll();
        }
        if (state == ESceneStatus.FinishLoadingScene && isCheckBlock)
        {
            Singleton<MergeTerrainSys>.Inst.BuildCurrentMapBlock(MonoSingleton<SceneSys>.Inst.SceneInfo, MonoSingleton<PlayerManager>.Inst.Self.Position);
        }
    }
}
