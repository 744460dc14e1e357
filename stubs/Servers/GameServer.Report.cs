// Stand-in for the game's server: war reports (042), the fights kept for a stage or a dungeon.
using System.Collections.Generic;
using MyIails;

/// <summary>
/// War reports: the last WAR_REPORT_MAX wins of each stage (and dungeon), newest first, each with the
/// role's name and its team. The stand-in keeps no battle points: a report's power is the sum of
/// its warriors' levels.
/// </summary>
public sealed partial class GameServer
{
    const int WAR_REPORT_MAX = 3;                   // WarReportSys's slots of each kind

    /// <summary>
    /// One role's part of a report: its name and its warriors [id, level, reincarnation level].
    /// </summary>
    sealed class ReportRole
    {
        public string Name;
        public List<ushort[]> Warriors = new List<ushort[]>();
    }

    // (PacketCMD: 1 stage, 2 dungeon, id) -> reports, newest first; a report holds one role (a stage) or a team
    readonly Dictionary<(byte, uint), List<List<ReportRole>>> mReports = new Dictionary<(byte, uint), List<List<ReportRole>>>();

    /// <summary>
    /// Keeps a won fight of a stage (kind 1) or a dungeon (kind 2) by these roles, each with its
    /// main warrior; the oldest beyond WAR_REPORT_MAX goes.
    /// </summary>
    void AddWarReport(byte kind, uint id, IEnumerable<Role> roles)
    {
        List<ReportRole> report = new List<ReportRole>();
        foreach (Role r in roles)
        {
            ReportRole one = new ReportRole { Name = r.Name };
            one.Warriors.Add(new ushort[] { r.WarriorID, r.Lv, 0 });
            report.Add(one);
        }
        List<List<ReportRole>> list;
        if (!mReports.TryGetValue((kind, id), out list))
            mReports[(kind, id)] = list = new List<List<ReportRole>>();
        list.Insert(0, report);
        if (list.Count > WAR_REPORT_MAX)
            list.RemoveAt(WAR_REPORT_MAX);
    }

    static uint ReportPower(List<ReportRole> report)
    {
        uint power = 0;
        foreach (ReportRole one in report)
            foreach (ushort[] w in one.Warriors)
                power += w[1];
        return power;
    }

    static void WriteReportRole(Reply r, ReportRole one)
    {
        r.Str(one.Name).Byte((byte)one.Warriors.Count);
        foreach (ushort[] w in one.Warriors)
            r.Word(w[0]).Word(w[1]).Word(w[2]);
    }

    /// <summary>
    /// 042-001 [dword stage] -> [dword stage][byte n] then each report [dword power] and its role
    /// [str name][byte m]{[word warrior][word lv][word reincarnation lv]}; 042-002 [dword dungeon]
    /// -> [dword dungeon][byte n] then each [dword power][byte k] and k roles as in 042-001.
    /// </summary>
    void WarReport(Session s, byte sub, ref ByteArray buf)
    {
        uint id = TPacket.GetBufToDWord(ref buf);
        List<List<ReportRole>> list;
        if (!mReports.TryGetValue((sub, id), out list))
            list = new List<List<ReportRole>>();
        Reply r = new Reply().DWord(id).Byte((byte)list.Count);
        foreach (List<ReportRole> report in list)
        {
            r.DWord(ReportPower(report));
            if (sub == (byte)PacketCMD.PCMD_WATCH_WAR_THE_DUNGEON)
                r.Byte((byte)report.Count);
            foreach (ReportRole one in report)
                WriteReportRole(r, one);
        }
        Send(s, (byte)PacketCMDType.PCMD_TYPE_WATCH_WAR_THE_LEVEL, sub, r);
    }
}
