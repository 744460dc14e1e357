/*
 * Persistent singleton that buffers battle log entries in memory: raw server strings, formatted
 * client fight lines and two lists of sBattleManInfo. Add_ClientLog turns one sFightInfo into one
 * to three lines, and Clear or Save empties every buffer.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BattleLog : MonoSingleton<BattleLog>
{
    private StreamWriter mServerSw;
    private StreamWriter mClientSw;
    private StreamWriter mCManSw;
    private StreamWriter mSManSw;

    private List<string> mServerList = new List<string>();
    private List<string> mClientList = new List<string>();
    /// <summary>
    /// Filled only by Add_CManLog and Add_SManLog respectively, and emptied only by Clear.
    /// </summary>
    private List<sBattleManInfo> mCManList = new List<sBattleManInfo>();
    private List<sBattleManInfo> mSManList = new List<sBattleManInfo>();

    public string StartRD = string.Empty;

    private void Awake()
    {
        // Kept across scene loads, so entries gathered during a battle survive scene changes.
        DontDestroyOnLoad(gameObject);
    }

    public void Add_ServerLog(string str)
    {
        mServerList.Add(str);
    }

    public void Add_ClientLog(sFightInfo fight)
    {
        // Kind 1 describes Atk and is always written; CID and WID print 1-based, so a CID of 0
        // shows as 1.
        string t = "Kind : 1 Atk: " + (fight.Atk.CID + 1) + " - " +
            (fight.Atk.WID + 1) + " HP : " + fight.Atk.AtkHp + " SP : " +
            fight.Atk.AtkSp + " Order : " + fight.Atk.Order + " Skill :" + fight.Atk.Skill.ID + " ;  ";

        // Each defender is appended in parentheses after the attacker, with its HP and SP.
        for (int i = 0; i < fight.Atk.DefAy.Count; i++)
        {
            t += "( " + GetDefTypeStr(fight.Atk.DefAy[i].DefType) + " Def: " + (fight.Atk.DefAy[i].CID + 1) + " - " +
                (fight.Atk.DefAy[i].WID + 1) + " HP : " + fight.Atk.DefAy[i].DefHp + " SP : " +
                fight.Atk.DefAy[i].DefSp + " ) ";
        }

        // The rd index, page and range close the line, joined by dashes.
        t += " rd: " + fight.Atk.RD.rdIndex + " - " + fight.Atk.RD.rdPage + " - " + fight.Atk.RD.rdRange;

        mClientList.Add(t);

        // Kind 2 for UniteAtk is written only when its skill ID is nonzero.
        if (fight.UniteAtk.Skill.ID != 0)
        {
            t = "Kind : 2 UniteAtk: " + (fight.UniteAtk.CID + 1) + " - " + 
                (fight.UniteAtk.WID + 1) + " HP : " + fight.UniteAtk.AtkHp + " SP : " + 
                fight.UniteAtk.AtkSp + " Order : " + fight.UniteAtk.Order + " Skill :" + fight.UniteAtk.Skill.ID + " ;  ";

            for (int i = 0; i < fight.UniteAtk.DefAy.Count; i++)
            {
                t += "( " + GetDefTypeStr(fight.UniteAtk.DefAy[i].DefType) + " Def: " + (fight.UniteAtk.DefAy[i].CID + 1) + " - " +
                    (fight.UniteAtk.DefAy[i].WID + 1) + " HP : " + fight.UniteAtk.DefAy[i].DefHp + " SP : " +
                    fight.UniteAtk.DefAy[i].DefSp + " ) ";
            }

            t += " rd: " + fight.UniteAtk.RD.rdIndex + " - " + fight.UniteAtk.RD.rdPage + " - " + fight.UniteAtk.RD.rdRange;
            mClientList.Add(t);
        }

        // Kind 3 for AtkBack follows the same nonzero skill rule, giving one to three lines per
        // sFightInfo.
        if (fight.AtkBack.Skill.ID != 0)
        {
            t = "Kind : 3 AtkBack: " + (fight.AtkBack.CID + 1) + " - " + 
                (fight.AtkBack.WID + 1) + " HP : " + fight.AtkBack.AtkHp + " SP : " + 
                fight.AtkBack.AtkSp + " Order : " + fight.AtkBack.Order + " Skill :" + fight.AtkBack.Skill.ID + " ;  ";

            for (int i = 0; i < fight.AtkBack.DefAy.Count; i++)
            {
                t += "( " + GetDefTypeStr(fight.AtkBack.DefAy[i].DefType) + " Def: " + (fight.AtkBack.DefAy[i].CID + 1) + " - " +
                    (fight.AtkBack.DefAy[i].WID + 1) + " HP : " + fight.AtkBack.DefAy[i].DefHp + " SP : " +
                    fight.AtkBack.DefAy[i].DefSp + " ) ";
            }

            t += " rd: " + fight.AtkBack.RD.rdIndex + " - " + fight.AtkBack.RD.rdPage + " - " + fight.AtkBack.RD.rdRange;
            mClientList.Add(t);
        }
    }

    private string GetDefTypeStr(EDefType type)
    {
        string str = string.Empty;
        return str;
    }

    public void Add_CManLog(sBattleManInfo info)
    {
        mCManList.Add(info);
    }

    public void Add_SManLog(sBattleManInfo info)
    {
        mSManList.Add(info);
    }

    public void Clear()
    {
        mServerList.Clear();
        mClientList.Clear();
        mCManList.Clear();
        mSManList.Clear();
    }

    public void Create()
    {
    }

    public void Save()
    {
        Clear();
    }
}
