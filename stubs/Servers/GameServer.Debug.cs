// Stand-in for the game's server: the developer's debug page (UI999) requests.
using System.Collections.Generic;
using MyIails;

/// <summary>
/// The debug page's switches and tools: 005-201 one-kill and 005-200 no-monster (the role's switch
/// as the client asks it, [byte on] -> [byte on]), 250-003 stamina added/taken ([sbyte 1 add / 2
/// take][dword n] -> count 118 pushed, then [byte 1], [byte 0] for another kind) and 005-009 a party
/// battle by its BattleStageType ([word battle] -> 005-001's layout, kind Contest, one wave; [byte 3]
/// no such battle). A party battle pays nothing: it is won unless given up.
/// </summary>
public sealed partial class GameServer
{
    sealed class DebugState
    {
        public bool OneKill, NoMonster;
    }

    readonly Dictionary<Role, DebugState> mDebug = new Dictionary<Role, DebugState>();
    readonly HashSet<Role> mPartyFights = new HashSet<Role>();

    DebugState Debug(Role role) => StateOf(mDebug, role);

    bool HandleDebug(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null)
            return false;
        if (m == 5 && sub == 201)
        {
            Debug(role).OneKill = TPacket.GetBufToByte(ref buf) != 0;
            Send(s, m, sub, new Reply().Byte((byte)(Debug(role).OneKill ? 1 : 0)));
            return true;
        }
        if (m == 5 && sub == 200)
        {
            Debug(role).NoMonster = TPacket.GetBufToByte(ref buf) != 0;
            Send(s, m, sub, new Reply().Byte((byte)(Debug(role).NoMonster ? 1 : 0)));
            return true;
        }
        if (m == 250 && sub == 3)
        {
            DebugStamina(s, role, ref buf);
            return true;
        }
        if (m == 5 && sub == 9)
        {
            PartyBattle(s, role, ref buf);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 250-003 [sbyte kind][dword n]: kind 1 adds n stamina, 2 takes n (held within 0..255).
    /// </summary>
    void DebugStamina(Session s, Role role, ref ByteArray buf)
    {
        byte kind = TPacket.GetBufToByte(ref buf);
        int n = (int)TPacket.GetBufToDWord(ref buf);
        if (kind != 1 && kind != 2)
        {
            Send(s, 250, 3, new Reply().Byte(0));
            return;
        }
        int v = Stamina(role) + (kind == 1 ? n : -n);
        role.ByteCounts[STAMINA_COUNT] = (byte)System.Math.Clamp(v, 0, 255);
        SendByteCount(s, role, STAMINA_COUNT);
        Send(s, 250, 3, new Reply().Byte(1));
    }

    /// <summary>
    /// 005-009 [word battle]: a fight of that BattleStageType, as a stage's battle starts.
    /// </summary>
    void PartyBattle(Session s, Role role, ref ByteArray buf)
    {
        ushort battle = TPacket.GetBufToWord(ref buf);
        if (!Tables.Battles.ContainsKey(battle))
        {
            Send(s, 5, 9, new Reply().Byte(3));
            return;
        }
        mPartyFights.Add(role);
        Reply r = new Reply().Byte(1).Byte((byte)EBattleKind.Contest);
        r.Byte(0).Byte(1).Byte(1).Byte(0).Byte(3).Byte(0).Byte(1).Byte(0).Byte(0).Byte(0);
        Send(s, 5, 9, r.Byte(1).Word(battle));
    }

    /// <summary>
    /// The end of a party battle (005-002/005/006): won unless given up, nothing paid.
    /// </summary>
    bool PartyBattleEnd(Session s, Role role, byte sub)
    {
        if (!mPartyFights.Remove(role))
            return false;
        bool won = sub != 6;
        Send(s, 5, sub, PrizeReply(new Reply().Byte((byte)(won ? EBattleResult.Win : EBattleResult.Lose)).Byte((byte)(won ? 1 : 0)), new List<sPrizeReward>(), role));
        return true;
    }
}
