/*
 * Holds one guild-war activity entry as an ID, a number and a name. The bool constructor yields a
 * zeroed entry with an empty name.
 */
using JaldeLio.Table;
using UnityEngine;

/// <summary>
/// 帮派战-活动信息
/// </summary>
public class GuildWarActiveInfo {
    //活动用优先级做ID，所以这个ID代表活动优先级
    public ushort ID;
    public uint Num;
    public string Name;

    public GuildWarActiveInfo(bool bol) {
        ID = 0;
        Num = 0;
        Name = string.Empty;
    }

    public GuildWarActiveInfo(ushort id, uint num, string name) {
        ID = id;
        Num = num;
        Name = name;
    }
}
