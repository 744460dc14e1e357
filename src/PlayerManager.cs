using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// Keeps the players of the scene by ManID, the local player (Self) among them, and builds their
/// roles through RoleFactory. Players arrive with the scene's player list (AddPlayer); the scene
/// counts as loading until the list has come and every role asked for is built, and the last one
/// built tells SceneSys again (FinishLoadingPlayer) so the scene can complete.
/// </summary>
public class PlayerManager : MonoSingleton<PlayerManager>, IWatcher<ESceneStatus>
{
    // The local player's appearance list: its own warrior and the two follow warriors.
    private const int APPEARANCE_NUM = 3;

    private Dictionary<uint, PlayerData> mPlayerDic = new Dictionary<uint, PlayerData>();
    private PlayerData mSelf;

    private PlayerGetterManager mRoleGetter;

    // Role requests still being built.
    private int mLoadPlayerCount = 0;
    // Set once the scene's player list has arrived; cleared with the players.
    private bool mIsReceiveLoadPlayer;

    public override string ResName
    {
        get
        {
            return "PlayerManager";
        }
    }

    private void Awake()
    {
        mRoleGetter = new PlayerGetterManager(AfterCreateRole);
    }

    protected override void Init()
    {
        Singleton<NotifyManager>.Inst.Register(this);
    }

    protected override void OnDestroyInst()
    {
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister(this);
        }
        mPlayerDic.Clear();
    }

    /// <summary>
    /// Until the player list has come, and while any role is still being built.
    /// </summary>
    public bool isLoading
    {
        get
        {
            return !mIsReceiveLoadPlayer || mLoadPlayerCount > 0;
        }
    }

    /// <summary>
    /// The local player. It exists before its role does (not attached then), so scene code can
    /// ask it at any time; a new login or a cleared scene gives a fresh one.
    /// </summary>
    public PlayerData Self
    {
        get
        {
            uint manID = Singleton<GPlayerData>.Inst.ManID;
            if (mSelf == null || mSelf.ManID != manID)
            {
                // A placeholder kept for an earlier ManID (before login) is dropped.
                if (mSelf != null && !mSelf.isAttachToRole && mPlayerDic.ContainsKey(mSelf.ManID) && mPlayerDic[mSelf.ManID] == mSelf)
                {
                    mPlayerDic.Remove(mSelf.ManID);
                }
                if (!mPlayerDic.TryGetValue(manID, out mSelf))
                {
                    mSelf = new PlayerData(manID, null);
                    mPlayerDic.Add(manID, mSelf);
                }
            }
            return mSelf;
        }
    }

    public PlayerData GetPlayer(uint manID)
    {
        PlayerData player;
        if (mPlayerDic.TryGetValue(manID, out player))
        {
            return player;
        }
        return null;
    }

    /// <summary>
    /// One player of the scene's list: a new player gets its role built; a known one with a role
    /// takes the new look and place; one whose role is being built waits for it.
    /// </summary>
    public void AddPlayer(sSceneMan man)
    {
        mIsReceiveLoadPlayer = true;
        sWarriorAppearanceData[] appearanceAy = GetAppearanceAy(man.WarriorAppearance);
        man.WarriorAppearance = appearanceAy;
        if (appearanceAy[0].WarriorID == 0)
        {
            D.error("AddPlayer without warrior: " + man.ManID);
            return;
        }

        PlayerData player = GetPlayer(man.ManID);
        if (player == null)
        {
            player = new PlayerData(man.ManID, appearanceAy);
            mPlayerDic.Add(man.ManID, player);
        }
        else
        {
            player.SetAppearanceData(appearanceAy);
        }

        if (player.isAttachToRole)
        {
            player.ChangeAppearance(man);
            player.Teleport(man.X, man.Z);
            player.UpdateFollowWarrior();
            return;
        }
        if (player.DataStatus == EPlayerDataStatus.LoadSelfRole)
        {
            return;
        }

        if (man.ManID == Singleton<GPlayerData>.Inst.ManID && NewHandBattle.isEnterNewHandScene(MonoSingleton<SceneSys>.Inst.SceneID))
        {
            player.DataStatus = EPlayerDataStatus.LoadSelfRole;
            player.BuildNewHandRoleControl(man);
        }
        else
        {
            player.BuildRoleControl(man);
        }
    }

    /// <summary>
    /// The list always holds the player's own warrior and both follow slots (empty slots have
    /// WarriorID 0), as PlayerData reads them.
    /// </summary>
    private sWarriorAppearanceData[] GetAppearanceAy(sWarriorAppearanceData[] data)
    {
        if (data != null && data.Length >= APPEARANCE_NUM)
        {
            return data;
        }
        sWarriorAppearanceData[] ay = new sWarriorAppearanceData[APPEARANCE_NUM];
        if (data != null)
        {
            System.Array.Copy(data, ay, data.Length);
        }
        return ay;
    }

    /// <summary>
    /// Asks the factory for a player role; index is the player's ManID, which brings the role
    /// back to its player.
    /// </summary>
    public void CreateRole(Appearance appr, Vector3 pos, Quaternion rot, bool defaultVisible, bool isNewHand, uint index)
    {
        mLoadPlayerCount++;
        mRoleGetter.CreateRole(eCreateType.Player, appr, pos, rot, defaultVisible, null, isNewHand, index);
    }

    /// <summary>
    /// Runs once for each built role. The count goes down before anything that might throw, so one
    /// failed player cannot keep the scene loading.
    /// </summary>
    public void AfterCreateRole(PlayerGetter getter)
    {
        if (mLoadPlayerCount > 0)
        {
            --mLoadPlayerCount;
        }
        try
        {
            PlayerData player = GetPlayer(getter.Index);
            // The player left (or the scene was cleared) while its role was being built.
            if (player == null || player.DataStatus == EPlayerDataStatus.WaitToDel)
            {
                MonoSingleton<RoleFactory>.Inst.Return(getter);
            }
            else
            {
                player.AttatchToRole(getter);
            }
        }
        catch (System.Exception ex)
        {
            D.error("AfterCreatePlayer raise an Exception: " + ex.Message + "\n" + ex.StackTrace);
        }
        if (!isLoading)
        {
            Singleton<NotifyManager>.Inst.Notify(ESceneStatus.FinishLoadingPlayer);
        }
    }

    /// <summary>
    /// The local player's role is built: it becomes Self, faces the way the scene change gave,
    /// takes its speed, and the camera follows it.
    /// </summary>
    public void AfterCreateMainRole(PlayerData player)
    {
        mSelf = player;
        if (!NewHandBattle.isEnterNewHandScene(MonoSingleton<SceneSys>.Inst.SceneID))
        {
            player.FaceTo(Singleton<GPlayerData>.Inst.face);
        }
        player.UpdateSpeed();
        MonoSingleton<SceneSys>.Inst.SetCameraTarget(player.transform, true);
        Singleton<NotifyManager>.Inst.Notify(EMainRoleAction.LoadingComplete);
        if (MonoSingleton<SceneSys>.Inst.IsLoadingComplete)
        {
            Singleton<NotifyManager>.Inst.Notify(ESceneStatus.FinishLoadingScene);
        }
    }

    public bool PlayerTrigInputEvent(uint manID, float distance)
    {
        PlayerData player = GetPlayer(manID);
        if (player == null)
        {
            return false;
        }
        return player.TrigInput(distance);
    }

    public void PlayerChangeTitle(uint manID, ushort titleID)
    {
        PlayerData player = GetPlayer(manID);
        if (player != null)
        {
            player.ChangeTitle(titleID);
        }
    }

    /// <summary>
    /// Shows or hides every player's role with its follow warriors (a cut-scene hides them).
    /// </summary>
    public void SetAllPlayerVisible(bool visible)
    {
        foreach (PlayerData player in mPlayerDic.Values.ToArray())
        {
            player.Active = visible;
        }
    }

    /// <summary>
    /// Leaving a scene: every player's role goes back to the factory and the players are dropped;
    /// the scene counts as loading again until the next player list.
    /// </summary>
    public void ClearAllPlayer()
    {
        mRoleGetter.Clear();
        foreach (PlayerData player in mPlayerDic.Values.ToArray())
        {
            try
            {
                player.Clear();
            }
            catch (System.Exception ex)
            {
                D.log(ex.Message);
            }
        }
        mPlayerDic.Clear();
        mSelf = null;
        mLoadPlayerCount = 0;
        mIsReceiveLoadPlayer = false;
    }

    /// <summary>
    /// Once the scene has completed, a local player that already has its role finishes the scene
    /// load (AfterCreateMainRole does it when the role comes later).
    /// </summary>
    public void OnStateChange(ESceneStatus state)
    {
        if (state == ESceneStatus.LoadComplete && mSelf != null && mSelf.isAttachToRole)
        {
            Singleton<NotifyManager>.Inst.Notify(ESceneStatus.FinishLoadingScene);
        }
    }
}
