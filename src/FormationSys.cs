using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

/// <summary>
/// 編隊系統. The role's teams live in GPlayerData (GetFormation, SetFormation); this system edits
/// them for the formation screen (UI013): placing and swapping warriors on the nine stage
/// positions, the formation book a team uses, the support boxes, the party (dungeon) layout, the
/// list of formation books in the bag and the formation level-up slots (UI028). A change marks
/// the teams as changed; SendFormation sends the team shown (004-020) and the server's answer
/// (Protocol_RecFormation) confirms it.
/// </summary>
public class FormationSys : Singleton<FormationSys>
{
    /// <summary>
    /// Stage positions: a 3 x 3 field, 0 at the back left.
    /// </summary>
    public const int MAX_POS = 9;
    public const int MAX_PARTY = 6;
    public const int MAX_SUPPORT_BOX = 6;
    public const ushort NO_USE = ushort.MaxValue;
    private const byte LEADER_POS = 0;

    private const int UI_FORMATION = 13;
    private const int UI_FORMATION_LIST = 29;
    private const byte PAGE_PARTY = 1;
    private const byte STATE_PARTY = 1;

    // Stage layout (local to the model root): columns apart, rows going back and up.
    private const float POS_GAP_X = 170f;
    private const float POS_GAP_Y = 95f;
    private const float POS_SKEW_X = 45f;
    private const float POS_GAP_Z = 60f;
    private static readonly Vector3 DRAG_MIN = new Vector3(-420f, -260f, -1000f);
    private static readonly Vector3 DRAG_MAX = new Vector3(420f, 220f, 1000f);

    /// <summary>
    /// Support-box bonus multiplier by its rank (0 green ... 3 highest).
    /// </summary>
    private static readonly float[] SUPPORT_RATE = { 1f, 1.2f, 1.5f, 2f };

    /// <summary>
    /// A formation book in the bag.
    /// </summary>
    public struct FormationListUnit
    {
        public ushort BagIdx;
        public sSaveItem Item;
    }

    /// <summary>
    /// A formation level-up slot: the warrior training (255 none) and the book trained.
    /// </summary>
    public struct FormationLvUPUnit
    {
        public byte WIdx;
        public ushort BagIdx;
        public sSaveItem Use;
    }

    /// <summary>
    /// A party member's warrior as the team server sends it: stage position 1-9 (0 none).
    /// </summary>
    public struct MemberVaule
    {
        public ushort ID;
        public byte Pos;
        public byte EvoLevel;
        public ushort Lv;
        public uint BattlePoint;
    }

    #region State

    public sWarriorSupportBox[] mSupportBox = new sWarriorSupportBox[MAX_SUPPORT_BOX];
    public FormationLvUPUnit[] mFormaLvUpAy = new FormationLvUPUnit[GConst.Num_FormationLvUpslot];
    public sManTemp[] mManTemp = new sManTemp[GConst.Num_BattleFormation];

    public byte mNowChooseLvUnit;
    public bool mOpenUIflag;
    public bool OpenWarriorUIFlag;
    public bool mFormationDotFlag;

    /// <summary>
    /// Level-up slots: 0 one is free, 1 all are busy training, 2 a training is done.
    /// </summary>
    public byte mLastFormaDotResult = 1;

    private List<FormationListUnit> mFormationList = new List<FormationListUnit>();
    private sPartyPosMan[] mPartyFormation = NewParty();
    private sSaveItem mUseFormationTemp;
    private ushort mPlayerLvTemp;
    private bool mChanged;
    private bool mWaitReply;

    #endregion

    protected override void Init()
    {
        ClearFormaLvUpAy();
    }

    private static sPartyPosMan[] NewParty()
    {
        sPartyPosMan[] party = new sPartyPosMan[MAX_PARTY];
        for (int i = 0; i < party.Length; i++)
            party[i].Clean();
        return party;
    }

    private static GPlayerData Player { get { return Singleton<GPlayerData>.Inst; } }

    private static UI013_Formation FormationUI
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(UI_FORMATION) as UI013_Formation; }
    }

    /// <summary>
    /// The role came in: every team starts with the role's own character leading (slot 0, stage
    /// position 0) and boxes and slots empty, until the server sends its layouts.
    /// </summary>
    public void InitFormation()
    {
        Player.InitBattleFormation();
        sBattlePosMan leader = new sBattlePosMan();
        leader.TeamPos = LEADER_POS;
        leader.WIdx = GConst.MainRole;
        for (byte team = 0; team < GConst.Num_BattlePosAy; team++)
            Player.SetBattlePosMan(team, 0, leader);
        mSupportBox = new sWarriorSupportBox[MAX_SUPPORT_BOX];
        for (int i = 0; i < mSupportBox.Length; i++)
            mSupportBox[i].WarIdx = GConst.Invalid_U8;
        mPartyFormation = NewParty();
        mManTemp = new sManTemp[GConst.Num_BattleFormation];
        mFormationList.Clear();
        ClearFormaLvUpAy();
        mChanged = false;
        mWaitReply = false;
        OpenWarriorUIFlag = false;
    }

    public void Clear()
    {
        InitFormation();
        mNowChooseLvUnit = 0;
        mOpenUIflag = false;
        mFormationDotFlag = false;
        mLastFormaDotResult = 1;
        mUseFormationTemp = new sSaveItem();
        mPlayerLvTemp = 0;
    }

    #region Teams

    public byte GetNowTeampTeam()
    {
        return Player.GetNowTeam();
    }

    public void SetTeam(byte team)
    {
        if (team == Player.GetNowTeam())
            return;
        Player.SetNowTeam(team);
        mChanged = true;
        InitManTemp();
    }

    public sBattlePosAy GetFormation(byte team)
    {
        sBattlePosAy posAy = Player.GetFormation(team);
        return posAy.batMan == null ? new sBattlePosAy(true) : posAy;
    }

    public sBattlePosMan GetBattleFormation(byte team, byte num)
    {
        return GetFormation(team).batMan[Math.Min((int)num, GConst.Num_BattleFormation - 1)];
    }

    private static sBattlePosAy Copy(sBattlePosAy posAy)
    {
        sBattlePosAy copy = new sBattlePosAy();
        copy.Use = posAy.Use;
        copy.batMan = (sBattlePosMan[])posAy.batMan.Clone();
        return copy;
    }

    private void Apply(byte team, sBattlePosAy posAy)
    {
        Player.SetFormation(team, posAy);
        mChanged = true;
        if (team == Player.GetNowTeam())
            InitManTemp();
    }

    /// <summary>
    /// The bag index of the formation book the team shown uses, NO_USE for none.
    /// </summary>
    public ushort NowUseIdx
    {
        get
        {
            int use = GetFormation(Player.GetNowTeam()).Use;
            return use < 0 || use >= NO_USE ? NO_USE : (ushort)use;
        }
    }

    /// <summary>
    /// A warrior chosen from the list (UI016) goes to the first open empty place of the team, and
    /// the formation screen comes back.
    /// </summary>
    public void SetNewFormation(byte manIdx)
    {
        byte team = Player.GetNowTeam();
        sBattlePosAy posAy = Copy(GetFormation(team));
        if (GetTheSameIdxInTeam(team, manIdx) != byte.MaxValue || CheckGroup(manIdx, team, true))
        {
            D.warn("FormationSys: warrior " + manIdx + " or its group is already in the team");
            return;
        }
        byte limit = Singleton<WarriorSys>.Inst.GetTeamLimitCount();
        for (int i = 0; i < posAy.batMan.Length && i <= limit; i++)
        {
            if (posAy.batMan[i].WIdx != GConst.Invalid_U8)
                continue;
            posAy.batMan[i].TeamPos = FreePos(posAy, posAy.batMan[i].TeamPos);
            posAy.batMan[i].WIdx = manIdx;
            Apply(team, posAy);
            MonoSingleton<UGUIManager>.Inst.LastPage();
            return;
        }
        D.warn("FormationSys: no open place left in the team");
    }

    /// <summary>
    /// The warrior at the place chosen on the formation screen is replaced by this one; if this
    /// one is already in the team the two swap.
    /// </summary>
    public void SetChangeFormation(byte manIdx)
    {
        UI013_Formation ui = FormationUI;
        if (ui == null)
            return;
        byte team = Player.GetNowTeam();
        sBattlePosAy posAy = Copy(GetFormation(team));
        int target = -1;
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].TeamPos == ui.NowDragIndex)
                target = i;
        }
        if (target < 0)
            return;
        byte old = posAy.batMan[target].WIdx;
        byte inTeam = GetTheSameIdxInTeam(team, manIdx);
        if (inTeam == byte.MaxValue && CheckGroupExcept(manIdx, posAy, target))
        {
            D.warn("FormationSys: a warrior of the same group is already in the team");
            return;
        }
        // The leader (slot 0) cannot leave the team.
        if (target == 0 || inTeam == 0)
        {
            D.warn("FormationSys: the leader stays in the team");
            return;
        }
        posAy.batMan[target].WIdx = manIdx;
        if (inTeam != byte.MaxValue)
            posAy.batMan[inTeam].WIdx = old;
        Apply(team, posAy);
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// A free stage position, the given one when no other slot stands there.
    /// </summary>
    private static byte FreePos(sBattlePosAy posAy, byte wanted)
    {
        bool[] used = new bool[MAX_POS];
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].WIdx != GConst.Invalid_U8 && posAy.batMan[i].TeamPos < MAX_POS)
                used[posAy.batMan[i].TeamPos] = true;
        }
        if (wanted < MAX_POS && !used[wanted])
            return wanted;
        for (byte p = 0; p < MAX_POS; p++)
        {
            if (!used[p])
                return p;
        }
        return wanted;
    }

    /// <summary>
    /// Drag and drop on the stage: the warrior at stage position from moves to to; a slot
    /// standing there moves to from. False when nothing moved.
    /// </summary>
    public bool ProcessFormation(int from, int to, int team)
    {
        if (from == to || to < 0 || to >= MAX_POS)
            return false;
        sBattlePosAy posAy = Copy(GetFormation((byte)team));
        int src = -1, dst = -1;
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].TeamPos == from && posAy.batMan[i].WIdx != GConst.Invalid_U8)
                src = i;
            else if (posAy.batMan[i].TeamPos == to)
                dst = i;
        }
        if (src < 0)
            return false;
        posAy.batMan[src].TeamPos = (byte)to;
        if (dst >= 0)
            posAy.batMan[dst].TeamPos = (byte)from;
        Apply((byte)team, posAy);
        return true;
    }

    public bool ProcessPartyFormation(int from, int to, int team)
    {
        if (from == to || to < 0 || to >= MAX_POS)
            return false;
        int src = -1, dst = -1;
        for (int i = 0; i < mPartyFormation.Length; i++)
        {
            if (mPartyFormation[i].Pos == from && mPartyFormation[i].WarID != 0)
                src = i;
            else if (mPartyFormation[i].Pos == to && mPartyFormation[i].WarID != 0)
                dst = i;
        }
        if (src < 0)
            return false;
        mPartyFormation[src].Pos = (byte)to;
        if (dst >= 0)
            mPartyFormation[dst].Pos = (byte)from;
        return true;
    }

    /// <summary>
    /// After a drop: the team's values are counted again and the icons redrawn.
    /// </summary>
    public void ChangeFormationSucess()
    {
        InitManTemp();
        UI013_Formation ui = FormationUI;
        if (ui != null && MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_FORMATION))
            ui.UpdateWarIcon();
    }

    /// <summary>
    /// The team shown changed: its values are counted again and the main screen's total follows.
    /// </summary>
    public void FormationChangeShow()
    {
        Player.UpdateFormationState();
        Player.CountFormationManTemp();
        InitManTemp();
    }

    /// <summary>
    /// The computed values of the team shown, by slot.
    /// </summary>
    public void InitManTemp()
    {
        sBattlePosAy posAy = GetFormation(Player.GetNowTeam());
        mManTemp = new sManTemp[posAy.batMan.Length];
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].WIdx == GConst.Invalid_U8)
                continue;
            mManTemp[i] = Player.GetManTemp(posAy.batMan[i].WIdx);
        }
    }

    /// <summary>
    /// Sends the team shown when it changed since the last send. True while a send is waiting
    /// for its answer; the caller then leaves OpenWarriorUIFlag for the answer to act on.
    /// </summary>
    public bool SendFormation()
    {
        if (!mChanged)
            return mWaitReply;
        byte team = Player.GetNowTeam();
        sBattlePosAy posAy = GetFormation(team);
        TPacket.PushByte(team);
        TPacket.PushWord(NowUseIdx);
        TPacket.PushByte((byte)posAy.batMan.Length);
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            TPacket.PushByte(posAy.batMan[i].TeamPos);
            TPacket.PushByte(posAy.batMan[i].WIdx);
        }
        GSocket.SendMsg(4, 20, true, null);
        mChanged = false;
        mWaitReply = true;
        return true;
    }

    /// <summary>
    /// 004-020: [byte result, 1 kept][byte team][word use][byte count] then per slot [byte pos]
    /// [byte warrior index]. The server's layout is the one kept.
    /// </summary>
    public void Protocol_RecFormation(ref ByteArray buf)
    {
        mWaitReply = false;
        byte result = TPacket.GetBufToByte(ref buf);
        byte team = TPacket.GetBufToByte(ref buf);
        ushort use = TPacket.GetBufToWord(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        sBattlePosAy posAy = Copy(GetFormation(team));
        posAy.Use = use == NO_USE ? -1 : use;
        for (int i = 0; i < count; i++)
        {
            byte pos = TPacket.GetBufToByte(ref buf);
            byte wIdx = TPacket.GetBufToByte(ref buf);
            if (i >= posAy.batMan.Length)
                continue;
            posAy.batMan[i].TeamPos = pos;
            posAy.batMan[i].WIdx = wIdx;
        }
        if (result != 1)
            D.warn("FormationSys: team " + team + " refused, server layout kept");
        Player.SetFormation(team, posAy);
        if (team == Player.GetNowTeam())
            InitManTemp();

        if (OpenWarriorUIFlag)
        {
            OpenWarriorUIFlag = false;
            MonoSingleton<UGUIManager>.Inst.NextPage(UIName.UI015_RoleInfo, new int[0]);
        }
    }

    #endregion

    #region Team checks

    private sBattlePosAy TeamOr(byte team, sBattlePosAy posAy)
    {
        return posAy.batMan == null ? GetFormation(team) : posAy;
    }

    /// <summary>
    /// The slot of this warrior in the team, byte.MaxValue when it is not in it.
    /// </summary>
    public byte GetTheSameIdxInTeam(byte team, byte wIdx)
    {
        if (wIdx == GConst.Invalid_U8)
            return byte.MaxValue;
        sBattlePosAy posAy = GetFormation(team);
        for (byte i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].WIdx == wIdx)
                return i;
        }
        return byte.MaxValue;
    }

    public bool CheckWIdx(byte wIdx, byte team)
    {
        return GetTheSameIdxInTeam(team, wIdx) != byte.MaxValue;
    }

    public bool CheckIsInNowTeam(byte manIdx, sBattlePosAy posAy)
    {
        if (posAy.batMan == null || manIdx == GConst.Invalid_U8)
            return false;
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].WIdx == manIdx)
                return true;
        }
        return false;
    }

    private static sWarriorType WarriorOf(byte wIdx)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(wIdx);
        return man.ID == 0 ? default(sWarriorType) : Singleton<GData>.Inst.GetWarriorData(man.ID);
    }

    /// <summary>
    /// True when another warrior of this one's group (the same hero) is in the team.
    /// </summary>
    public bool CheckGroup(byte wIdx, byte team, bool exceptSelf)
    {
        sBattlePosAy posAy = GetFormation(team);
        int self = exceptSelf ? GetTheSameIdxInTeam(team, wIdx) : -1;
        if (self == byte.MaxValue)
            self = -1;
        return CheckGroupExcept(wIdx, posAy, self);
    }

    private static bool CheckGroupExcept(byte wIdx, sBattlePosAy posAy, int except)
    {
        sWarriorType war = WarriorOf(wIdx);
        if (war.ID == 0 || war.Group == 0)
            return false;
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (i == except || posAy.batMan[i].WIdx == GConst.Invalid_U8 || posAy.batMan[i].WIdx == wIdx)
                continue;
            if (WarriorOf(posAy.batMan[i].WIdx).Group == war.Group)
                return true;
        }
        return false;
    }

    public bool CheckGroupInTeam(ushort group, byte team, sBattlePosAy posAy)
    {
        posAy = TeamOr(team, posAy);
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].WIdx != GConst.Invalid_U8 && WarriorOf(posAy.batMan[i].WIdx).Group == group)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when every warrior of the team is of this group.
    /// </summary>
    public bool CheckOnlyGroupInTeam(ushort group, int team)
    {
        sBattlePosAy posAy = GetFormation((byte)team);
        bool any = false;
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].WIdx == GConst.Invalid_U8)
                continue;
            sWarriorType war = WarriorOf(posAy.batMan[i].WIdx);
            if (war.ID == 0)
                continue;
            if (war.Group != group)
                return false;
            any = true;
        }
        return any;
    }

    public bool TryGetWarIDInTeam(ushort warID, byte team, out sSaveMan saveMan)
    {
        sBattlePosAy posAy = GetFormation(team);
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].WIdx == GConst.Invalid_U8)
                continue;
            sSaveMan man = Player.GetWarrior(posAy.batMan[i].WIdx);
            if (man.ID == warID)
            {
                saveMan = man;
                return true;
            }
        }
        saveMan = default(sSaveMan);
        return false;
    }

    public bool CheckWarIDInTeam(ushort warID, int team)
    {
        sSaveMan man;
        return TryGetWarIDInTeam(warID, (byte)team, out man);
    }

    public int GetNationCount(byte team, byte nation, sBattlePosAy posAy)
    {
        return CountWarriors(team, posAy, war => war.Nation == nation);
    }

    public int GetArmCount(byte team, byte arms, sBattlePosAy posAy)
    {
        return CountWarriors(team, posAy, war => war.Arms == arms);
    }

    /// <summary>
    /// How many warriors of the team (or of posAy, see TeamOr) match.
    /// </summary>
    private int CountWarriors(byte team, sBattlePosAy posAy, Func<sWarriorType, bool> match)
    {
        posAy = TeamOr(team, posAy);
        int count = 0;
        for (int i = 0; i < posAy.batMan.Length; i++)
        {
            if (posAy.batMan[i].WIdx == GConst.Invalid_U8)
                continue;
            sWarriorType war = WarriorOf(posAy.batMan[i].WIdx);
            if (war.ID != 0 && match(war))
                count++;
        }
        return count;
    }

    /// <summary>
    /// Bonus multiplier of a support box, by its rank.
    /// </summary>
    public float GetWarSupRate(byte pos)
    {
        if (pos >= mSupportBox.Length)
            return 1f;
        return SUPPORT_RATE[Math.Min((int)mSupportBox[pos].Rank, SUPPORT_RATE.Length - 1)];
    }

    #endregion

    #region Stage

    /// <summary>
    /// Local position of a stage position under the formation screen's model root.
    /// </summary>
    public Vector3 GetFormationPos(int idx)
    {
        int row = idx / 3;
        int col = idx % 3;
        return new Vector3((col - 1) * POS_GAP_X - (row - 1) * POS_SKEW_X, (row - 1) * POS_GAP_Y - 40f, row * POS_GAP_Z);
    }

    /// <summary>
    /// Keeps a dragged model on the stage.
    /// </summary>
    public Vector3 CheckLimit(Vector3 pos)
    {
        return new Vector3(Mathf.Clamp(pos.x, DRAG_MIN.x, DRAG_MAX.x), Mathf.Clamp(pos.y, DRAG_MIN.y, DRAG_MAX.y), Mathf.Clamp(pos.z, DRAG_MIN.z, DRAG_MAX.z));
    }

    public void SetTargetFloorActive(bool active)
    {
        UI013_Formation ui = FormationUI;
        if (ui != null && ui.GetTargetFloorObj() != null)
            ui.GetTargetFloorObj().SetActive(active);
    }

    /// <summary>
    /// Marks the place a dragged warrior would drop on.
    /// </summary>
    public void UpdateTargetFloor(int pos)
    {
        UI013_Formation ui = FormationUI;
        if (ui == null || ui.GetTargetFloorObj() == null)
            return;
        Vector3 p = GetFormationPos(pos);
        ui.GetTargetFloorObj().transform.localPosition = new Vector3(p.x, p.y, ui.GetTargetFloorObj().transform.localPosition.z);
    }

    /// <summary>
    /// Lays the models out again from the team (the models are loaded per stage position).
    /// </summary>
    public void SetModelPos()
    {
        UI013_Formation ui = FormationUI;
        if (ui == null)
            return;
        RenderTextureManager.HideAll();
        ui.UpdateModel();
        ReNewWarriorCollider();
    }

    public void SetPartyPos()
    {
        SetModelPos();
    }

    /// <summary>
    /// Each stage position's collider sits on it, knows its position (its FormationDragUnit, which
    /// the drag tells the drop places apart by) and is on where a warrior stands.
    /// </summary>
    public void ReNewWarriorCollider()
    {
        UI013_Formation ui = FormationUI;
        if (ui == null || ui.mWarriorCollider == null)
            return;
        bool[] used = new bool[MAX_POS];
        if (ui.mUIState == UI013_Formation.UIState.Formation || ui.mUIState == UI013_Formation.UIState.Support)
        {
            sBattlePosAy posAy = GetFormation(Player.GetNowTeam());
            for (int i = 0; i < posAy.batMan.Length; i++)
            {
                if (posAy.batMan[i].WIdx != GConst.Invalid_U8 && posAy.batMan[i].TeamPos < MAX_POS)
                    used[posAy.batMan[i].TeamPos] = true;
            }
        }
        else
        {
            for (int i = 0; i < mPartyFormation.Length; i++)
            {
                if (mPartyFormation[i].WarID != 0 && mPartyFormation[i].Pos < MAX_POS)
                    used[mPartyFormation[i].Pos] = true;
            }
        }
        for (int i = 0; i < ui.mWarriorCollider.Length && i < MAX_POS; i++)
        {
            if (ui.mWarriorCollider[i] == null)
                continue;
            ui.mWarriorCollider[i].transform.localPosition = GetFormationPos(i);
            ui.mWarriorCollider[i].GetComponent<FormationDragUnit>().Init(i);
            ui.mWarriorCollider[i].enabled = used[i];
        }
    }

    #endregion

    #region Party

    public sPartyPosMan[] GetPartyFormation()
    {
        return mPartyFormation;
    }

    public void SetPartyFormation(sPartyPosMan[] party)
    {
        mPartyFormation = NewParty();
        for (int i = 0; i < party.Length && i < mPartyFormation.Length; i++)
            mPartyFormation[i] = party[i];
    }

    public void PartyPosManClean()
    {
        for (int i = 0; i < mPartyFormation.Length; i++)
            mPartyFormation[i].Clean();
    }

    public void OpenPartyFormation()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(UI_FORMATION, PAGE_PARTY + 1, STATE_PARTY);
    }

    /// <summary>
    /// The formation book shown when viewing another role's formation.
    /// </summary>
    public sSaveItem GetUseFormationTemp()
    {
        return mUseFormationTemp;
    }

    /// <summary>
    /// The level of the role whose formation is viewed; the role's own while none is.
    /// </summary>
    public ushort GetPlayerLvTemp()
    {
        return mPlayerLvTemp != 0 ? mPlayerLvTemp : Player.Level.Lv;
    }

    #endregion

    #region Formation books

    /// <summary>
    /// Rebuilds the list of formation books in the bag.
    /// </summary>
    public void UpdateFormationList()
    {
        mFormationList.Clear();
        for (ushort i = 0; i < Player.BagMaxNum; i++)
        {
            sSaveItem item = Player.GetBagItem(i);
            if (item.ID == 0)
                continue;
            if (Singleton<GData>.Inst.GetItemType(item.ID).Kind != (byte)ItemSys.eItemKind.FormationBook_151)
                continue;
            mFormationList.Add(new FormationListUnit { BagIdx = i, Item = item });
        }
    }

    /// <summary>
    /// Keeps only the books of this item (the materials a book can be raised with).
    /// </summary>
    public void UpdateSameFormation(ushort itemID)
    {
        UpdateFormationList();
        mFormationList.RemoveAll(x => x.Item.ID != itemID);
    }

    public int GetFormationListCount()
    {
        return mFormationList.Count;
    }

    public List<FormationListUnit> GetFormationListAry()
    {
        return mFormationList;
    }

    public FormationListUnit GetFormationList(int listIdx)
    {
        if (listIdx < 0 || listIdx >= mFormationList.Count)
            return new FormationListUnit { BagIdx = NO_USE };
        return mFormationList[listIdx];
    }

    public FormationListUnit GetFormationListByBagIdx(ushort bagIdx)
    {
        int pos = GetFormationListPos(bagIdx);
        return pos < 0 ? new FormationListUnit { BagIdx = NO_USE } : mFormationList[pos];
    }

    public int GetFormationListPos(ushort bagIdx)
    {
        return mFormationList.FindIndex(x => x.BagIdx == bagIdx);
    }

    public void RemovedList(int listIdx)
    {
        if (listIdx >= 0 && listIdx < mFormationList.Count)
            mFormationList.RemoveAt(listIdx);
    }

    public void RemovedListByBagIdx(ushort bagIdx)
    {
        mFormationList.RemoveAll(x => x.BagIdx == bagIdx);
    }

    /// <summary>
    /// Removes one entry, named by bag index or by list position.
    /// </summary>
    public void RemovedListOne(ushort idx, bool isBagIdx)
    {
        int pos = isBagIdx ? GetFormationListPos(idx) : idx;
        RemovedList(pos);
    }

    private bool mSortByLv;

    /// <summary>
    /// Books are sorted best first: colour, then level, then item.
    /// </summary>
    public void SetSort()
    {
        mSortByLv = true;
    }

    public void DoSort()
    {
        if (!mSortByLv)
            return;
        mFormationList.Sort((a, b) =>
        {
            int ca = Singleton<GData>.Inst.GetItemType(a.Item.ID).ColorLv;
            int cb = Singleton<GData>.Inst.GetItemType(b.Item.ID).ColorLv;
            if (ca != cb) return cb.CompareTo(ca);
            if (a.Item.GrowLv != b.Item.GrowLv) return b.Item.GrowLv.CompareTo(a.Item.GrowLv);
            if (a.Item.ID != b.Item.ID) return a.Item.ID.CompareTo(b.Item.ID);
            return a.BagIdx.CompareTo(b.BagIdx);
        });
    }

    /// <summary>
    /// The book at this list position becomes the one the team shown uses.
    /// </summary>
    public void DoSendSetFormationUse(int listIdx)
    {
        FormationListUnit unit = GetFormationList(listIdx);
        if (unit.BagIdx == NO_USE)
            return;
        byte team = Player.GetNowTeam();
        sBattlePosAy posAy = Copy(GetFormation(team));
        posAy.Use = unit.BagIdx == NowUseIdx ? -1 : unit.BagIdx;
        Apply(team, posAy);
        SendFormation();
        UI013_Formation ui = FormationUI;
        if (ui != null && MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_FORMATION))
            ui.UpdateUI();
    }

    /// <summary>
    /// A book icon of the list screen (UI029) was clicked.
    /// </summary>
    public void DoClickForIcon(int dataNum)
    {
        UI029_FormationList ui = MonoSingleton<UGUIManager>.Inst.GetUIComponent(UI_FORMATION_LIST) as UI029_FormationList;
        if (ui != null)
            ui.DoClickForIcon(dataNum);
    }

    #endregion

    #region Level-up slots

    public void ClearFormaLvUpAy()
    {
        mFormaLvUpAy = new FormationLvUPUnit[GConst.Num_FormationLvUpslot];
        for (int i = 0; i < mFormaLvUpAy.Length; i++)
        {
            mFormaLvUpAy[i].WIdx = GConst.Invalid_U8;
            mFormaLvUpAy[i].BagIdx = NO_USE;
        }
    }

    public FormationLvUPUnit GetFormaLvUnit(byte index)
    {
        return mFormaLvUpAy[Math.Min((int)index, mFormaLvUpAy.Length - 1)];
    }

    public void SetFormaLvUnit(byte index, byte wIdx)
    {
        if (index < mFormaLvUpAy.Length)
            mFormaLvUpAy[index].WIdx = wIdx;
    }

    /// <summary>
    /// The book in this bag slot goes to the level-up slot chosen.
    /// </summary>
    public void DoSetLvUp(ushort bagIdx)
    {
        if (mNowChooseLvUnit >= mFormaLvUpAy.Length)
            return;
        mFormaLvUpAy[mNowChooseLvUnit].BagIdx = bagIdx;
        mFormaLvUpAy[mNowChooseLvUnit].Use = bagIdx == NO_USE ? new sSaveItem() : Player.GetBagItem(bagIdx);
    }

    /// <summary>
    /// Works out the level-up hint: a slot free while a book and a warrior could train gives 0,
    /// every slot busy 1, a training finished (warrior back from State 2 with its book) 2; the
    /// formation screen's button and the red dot follow.
    /// </summary>
    public void StartFormaUpFlag()
    {
        byte result = 1;
        if (Player.Level.Lv >= 8)
        {
            bool busy = true;
            for (int i = 0; i < mFormaLvUpAy.Length; i++)
            {
                if (mFormaLvUpAy[i].WIdx == GConst.Invalid_U8)
                {
                    busy = false;
                    continue;
                }
                if (Player.GetWarrior(mFormaLvUpAy[i].WIdx).State != 2 && mFormaLvUpAy[i].BagIdx != NO_USE)
                {
                    result = 2;
                    break;
                }
            }
            if (result != 2 && !busy)
            {
                UpdateFormationList();
                result = (byte)(mFormationList.Count > 0 ? 0 : 1);
            }
        }
        mLastFormaDotResult = result;
        UI013_Formation ui = FormationUI;
        if (ui != null && MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_FORMATION))
            ui.SetFormaUpBtnLab(result);
    }

    /// <summary>
    /// The main screen's formation dot: the team has room (WarriorSys) or a training is done.
    /// </summary>
    public void SetFormatiomDot(bool dot)
    {
        mFormationDotFlag = dot || mLastFormaDotResult == 2;
    }

    #endregion
}
