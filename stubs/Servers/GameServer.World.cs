// Stand-in for the game's server: world requests (the new-hand part's end, scene lines, town portals, scene events, tutorial flags, battle quotes).
using System;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// Moving in the world and what the scene's events leave on the role. A scene has BRANCHES
/// lines; a move to another line or through a town portal (PortalStorage under DataDir) is
/// answered, then the scene is sent again (002-010) as the client loads it. A scene event the
/// client reports must be one of EventStorage; it is counted done on the role. Tutorial flags
/// are those of the tutorial's range (TeachSys 751-850).
/// </summary>
public sealed partial class GameServer
{
    public const byte BRANCHES = 3;
    const ushort TEACH_MIN_FLAG = 751;
    const ushort TEACH_MAX_FLAG = 850;
    const int BATTLE_TALK_MAX = 20;

    sealed class WorldState
    {
        public byte Branch = 1;
        public HashSet<ushort> TeachFlags = new HashSet<ushort>();
        public Dictionary<int, byte> EventsDone = new Dictionary<int, byte>();
        public string WinTalk = string.Empty;
        public string LossTalk = string.Empty;
        public bool NewHandDone;
        // the town was sent at the new-hand show's end (EndNewHand) and the client has not loaded
        // it yet (002-002): the moves it sends till then were walked in the training ground
        public bool TownSent;
    }

    readonly Dictionary<Role, WorldState> mWorld = new Dictionary<Role, WorldState>();
    Dictionary<ushort, sPortalStorage> mPortals;
    HashSet<int> mEvents;
    List<sClientGrow> mSceneNpcs;

    WorldState World(Role r)
    {
        WorldState w;
        if (!mWorld.TryGetValue(r, out w))
        {
            w = new WorldState();
            mWorld.Add(r, w);
        }
        return w;
    }

    bool HandleWorld(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null)
            return false;
        switch (m)
        {
            case 1:
                if (sub == 68) { EndNewHand(s, role); return true; }
                break;
            case 2:
                if (sub == 17) { ChangeBranch(s, role, ref buf); return true; }
                if (sub == 18) { BranchInfo(s, role); return true; }
                break;
            case 4:
                if (sub == 132) { BattleTalk(s, role, ref buf); return true; }
                break;
            case (byte)ENetCmd.CS_CTA:
                if (sub == (byte)ECTA.RequestTownPortal) { TownPortal(s, role, ref buf); return true; }
                break;
            case (byte)bc2s.s2bEvent:
                SceneEvent(s, role, sub, ref buf);
                return true;
            case (byte)CGOpenScene.MAINID:
                if (sub == (byte)CGOpenScene.GET_TEACH_FLAG) { TeachFlag(s, role, ref buf); return true; }
                break;
        }
        return false;
    }

    #region the new-hand part

    /// <summary>
    /// Where a new role starts: the new-hand training ground (NewHandBattle), left for the town
    /// (StartSceneID) once its show ends.
    /// </summary>
    public ushort NewHandSceneID = NewHandBattle.NewHandBattleSceneID;

    /// <summary>
    /// 001-068 (SceneSys.SkipNewHandBattleScene: the new-hand show ended or was skipped; the client
    /// dropped its flags): a role in the training ground is no longer new and enters the town,
    /// sent whole again (its flags with the new-hand one, NewHandEnter). No answer otherwise.
    /// Till the client has loaded the town, the places it reports (002-006, Main.FixedUpdate) are
    /// still the training ground's and do not move the role in the town (Move).
    /// </summary>
    void EndNewHand(Session s, Role role)
    {
        WorldState w = World(role);
        if (w.NewHandDone || role.SceneID != NewHandSceneID)
            return;
        w.NewHandDone = true;
        w.TownSent = true;
        w.Branch = 1;
        role.SceneID = StartSceneID;
        role.X = StartX;
        role.Z = StartZ;
        SendEnter(s);
    }

    /// <summary>
    /// The flag of the new-hand part's end (LimitedProductSys: the limited product is offered after it).
    /// </summary>
    public const ushort NEWHAND_MISSION_END = 1359;

    /// <summary>
    /// At entry, before the scene: 015-040 the new-hand flags (ENEWHAND, and NEWHAND_MISSION_END) of a
    /// role no longer new, with the tutorial flags it was given (034-001).
    /// </summary>
    void NewHandEnter(Session s)
    {
        if (World(s.Account.Role).NewHandDone)
            SendActFlags(s, new List<ushort>(World(s.Account.Role).TeachFlags) { (ushort)ENEWHAND.HUIHEB, NEWHAND_MISSION_END });
    }

    #endregion

    #region scene lines, portals

    /// <summary>
    /// 002-018: the scene's lines, each marked when another role on line stands on it in this
    /// scene.
    /// </summary>
    void BranchInfo(Session s, Role me)
    {
        Reply r = new Reply().Byte(BRANCHES);
        for (byte line = 1; line <= BRANCHES; line++)
        {
            bool others = false;
            foreach (Account a in mAccounts.Values)
            {
                if (a != s.Account && a.Online && a.Role != null && a.Role.SceneID == me.SceneID && World(a.Role).Branch == line)
                    others = true;
            }
            r.Byte((byte)(others ? 1 : 0));
        }
        Send(s, 2, 18, r);
    }

    /// <summary>
    /// 002-017 [byte line]: a line of the scene moves the role there, where it stands (the client
    /// asks only for another line than its own).
    /// </summary>
    void ChangeBranch(Session s, Role role, ref ByteArray buf)
    {
        byte line = TPacket.GetBufToByte(ref buf);
        WorldState w = World(role);
        if (line < 1 || line > BRANCHES)
        {
            Send(s, 2, 17, new Reply().Byte(0));
            return;
        }
        w.Branch = line;
        Send(s, 2, 17, new Reply().Byte(1));
        Send(s, 2, 10, new Reply().Word(role.SceneID).Byte(line).Float(role.X).Float(role.Z).DWord(0));
    }

    /// <summary>
    /// 024-001 [word portal]: a free portal of the table takes the role to its place (on line 1);
    /// the paid kinds go through the paid UI feature instead, so they are refused here.
    /// </summary>
    void TownPortal(Session s, Role role, ref ByteArray buf)
    {
        sPortalStorage portal = PortalOf(TPacket.GetBufToWord(ref buf));
        if (portal.SceneID == 0 || portal.portalkind >= EPortalKind.Teleport_Money)
        {
            Send(s, (byte)ENetCmd.CS_CTA, (byte)ECTA.RequestTownPortal, new Reply().Byte(0));
            return;
        }
        Send(s, (byte)ENetCmd.CS_CTA, (byte)ECTA.RequestTownPortal, new Reply().Byte(1));
        MoveTo(s, role, portal.SceneID, portal.X, portal.Y, portal.Facedirection);
    }

    /// <summary>
    /// The portal table's row (PortalStorage, read once); SceneID 0 where there is none.
    /// </summary>
    sPortalStorage PortalOf(ushort id)
    {
        if (mPortals == null)
        {
            mPortals = new Dictionary<ushort, sPortalStorage>();
            foreach (sPortalStorage p in StructReader.ReadsPortalStorageArray(Table("PortalStorage")))
                mPortals[p.ID] = p;
        }
        sPortalStorage portal;
        mPortals.TryGetValue(id, out portal);
        return portal;
    }

    /// <summary>
    /// Takes the role to a place of a scene (x, y in the tables' thousandths) on line 1 (002-010), as a portal does.
    /// </summary>
    void MoveTo(Session s, Role role, ushort scene, int x, int y, uint face)
    {
        role.SceneID = scene;
        role.X = x / 1000f;
        role.Z = y / 1000f;
        World(role).Branch = 1;
        Send(s, 2, 10, new Reply().Word(role.SceneID).Byte(1).Float(role.X).Float(role.Z).DWord(face));
    }

    /// <summary>
    /// The diary's teleport (UIUse MissionTeleport, before it is paid; false: refused, nothing paid):
    /// [word scene][byte search kind][word scene index], the mission step's place; an NPC (kind 1) of
    /// the scene's NPC table takes the role to where it stands (on line 1), as a town portal does.
    /// </summary>
    bool UseWorldFeature(Session s, Role role, EUISell feature, ref ByteArray buf)
    {
        if (feature != EUISell.MissionTeleport)
            return true;
        ushort scene = TPacket.GetBufToWord(ref buf);
        byte kind = TPacket.GetBufToByte(ref buf);
        ushort index = TPacket.GetBufToWord(ref buf);
        List<sClientGrow> npcs = OpenNpcs(scene);
        int at = npcs.FindIndex(g => g.SceneIndex == index);
        if (kind != 1 || at < 0)
            return false;
        MoveTo(s, role, scene, npcs[at].InitPos.X, npcs[at].InitPos.Y, 0);
        return true;
    }

    #endregion

    #region scene events, tutorial flags, battle quotes

    /// <summary>
    /// 025-001 [dword event], 025-002 [sContext], 025-003 [dword event][byte choice]: an event of
    /// the table is counted done (with the choice made, 0 none); 025-004 [dword event][byte kind]
    /// the client ended it, which is only taken.
    /// </summary>
    void SceneEvent(Session s, Role role, byte sub, ref ByteArray buf)
    {
        int id = (int)TPacket.GetBufToDWord(ref buf);
        if (sub == (byte)s2bEvent.s2bEvent_ClientEnd)
        {
            Send(s, (byte)bc2s.s2bEvent, sub, new Reply().DWord((uint)id));
            return;
        }
        byte choice = 0;
        if (sub == (byte)s2bEvent.s2bEvent_SendSelEvent)
            choice = TPacket.GetBufToByte(ref buf);

        if (mEvents == null)
        {
            mEvents = new HashSet<int>();
            foreach (sEventStorage e in StructReader.ReadsEventStorageArray(Table("EventStorage")))
                mEvents.Add(e.EventID);
        }
        byte result = 0;
        if (mEvents.Contains(id))
        {
            World(role).EventsDone[id] = choice;
            result = 1;
            MissionEvent(s, role, id);
        }
        Send(s, (byte)bc2s.s2bEvent, sub, new Reply().DWord((uint)id).Byte(result));
    }

    /// <summary>
    /// 034-001 [word flag]: a tutorial flag is set on the role.
    /// </summary>
    void TeachFlag(Session s, Role role, ref ByteArray buf)
    {
        ushort flag = TPacket.GetBufToWord(ref buf);
        bool ok = flag >= TEACH_MIN_FLAG && flag <= TEACH_MAX_FLAG;
        if (ok)
            World(role).TeachFlags.Add(flag);
        Send(s, (byte)CGOpenScene.MAINID, (byte)CGOpenScene.GET_TEACH_FLAG, new Reply().Word(flag).Byte((byte)(ok ? 1 : 0)));
    }

    /// <summary>
    /// 004-132 [string win][string loss]: both quotes said, of at most 20 letters, are kept.
    /// </summary>
    void BattleTalk(Session s, Role role, ref ByteArray buf)
    {
        string win = TPacket.GetBufToStr(ref buf);
        string loss = TPacket.GetBufToStr(ref buf);
        WorldState w = World(role);
        bool ok = !string.IsNullOrEmpty(win) && !string.IsNullOrEmpty(loss) && win.Length <= BATTLE_TALK_MAX && loss.Length <= BATTLE_TALK_MAX;
        if (ok)
        {
            w.WinTalk = win;
            w.LossTalk = loss;
        }
        Send(s, 4, 132, new Reply().Byte((byte)(ok ? 1 : 0)).Str(w.WinTalk).Str(w.LossTalk));
    }

    /// <summary>
    /// 002-002 the scene's NPCs as the NPC table (ClientGrow) places them, those open (0):
    /// [word count] then [word NpcBasic][word scene index][byte state idle][float x][float z].
    /// </summary>
    Reply SceneNpcs(ushort sceneID)
    {
        List<sClientGrow> here = OpenNpcs(sceneID);
        Reply r = new Reply().Word((ushort)here.Count);
        foreach (sClientGrow g in here)
            r.Word(g.NpcID).Word(g.SceneIndex).Byte((byte)ENpcState.Idle).Float(g.InitPos.X / 1000f).Float(g.InitPos.Y / 1000f);
        return r;
    }

    /// <summary>
    /// The scene's open (0) NPCs as the NPC table (ClientGrow, read once) places them.
    /// </summary>
    List<sClientGrow> OpenNpcs(ushort sceneID)
    {
        if (mSceneNpcs == null)
            mSceneNpcs = new List<sClientGrow>(StructReader.ReadsClientGrowArray(Table("ClientGrow")));
        return mSceneNpcs.FindAll(g => g.SceneID == sceneID && g.Open == 0);
    }

    #endregion
}
