// Stand-in for the game's server: the activities that run (015-001 all of them, 015-002 one by its id).
using System;
using System.Collections.Generic;

/// <summary>
/// An activity runs when the data's ActData names it with a kind (ActKind 0 is no server
/// activity): it started yesterday and ends in a week, on its first day. The reply is 015-001,
/// [byte count] then sActInfo each in the client's layout (a DateTime as its 8 binary bytes,
/// sLoopDateAy with a word count).
/// </summary>
public sealed partial class GameServer
{
    List<sActData> mActData;

    void ActiveQuery(Session s, byte sub, ref ByteArray buf)
    {
        if (mActData == null)
            mActData = new List<sActData>(StructReader.ReadsActDataArray(Table("ActData")));
        int asked = sub == 2 ? TPacket.GetBufToWord(ref buf) : -1;
        List<sActData> running = mActData.FindAll(x => x.ActKind != 0 && (asked < 0 || x.ActID == asked));
        DateTime today = DateTime.Today;
        Reply r = new Reply().Byte((byte)running.Count);
        foreach (sActData d in running)
        {
            r.Byte((byte)d.Idx).Byte(1).Byte(1);
            foreach (DateTime t in new[] { today.AddDays(-1), today.AddDays(7), today.AddDays(-1), today.AddDays(7) })
                r.DWord((uint)t.Ticks).DWord((uint)(t.Ticks >> 32));
            r.Byte(0).Word(3).Byte(0).Byte(0).Byte(0);
        }
        Send(s, 15, 1, r);
    }
}
