/*
 * Summarizes a team for listing: captain, level, status flags, kind, scene and area.
 */
using System;

public struct SimpleTeamData
{
    public UInt32         CaptainID;
    public String         CaptainName;
    public UInt16         Level;
    public Byte           Status;
    public UInt16         WarriorID;  //占位符
    public UInt16         EvoModule;
    public Byte           Relation;
    public Byte           TeamStatus;
    public ETeamKind      TeamKind;
    public UInt16         SceneID;
    public Byte           Area;      //队伍区域（0 达维安 1 ）

    public SimpleTeamData(Boolean flag)
    {
        CaptainID = 0;
        CaptainName = String.Empty;
        Level = 0;
        Status = 0;
        // The bool constructor sets WarriorID to 1 while every other number starts at 0, and
        // TeamKind starts as Normal.
        WarriorID = 1;
        EvoModule = 0;
        Relation = 0;
        TeamStatus = 0;
        TeamKind = ETeamKind.Normal;
        SceneID = 0;
        Area = 0;
    }
}
