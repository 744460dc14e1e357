/*
 * Builds battle report records: sWarriorReport for one warrior, sLevelWarReport for a player with
 * six warrior slots and total power, and sDungeonReprot holding three sReprotData, each a player
 * with two warrior slots. Each bool constructor allocates and fills its arrays, and each Clean
 * resets values in place by calling Clean on the nested entries.
 */
using System;

//单个守魔人的信息 name warriorID revoLv_Lv
public struct sWarriorReport
{
    public UInt16 WarriorID;
    public UInt16 WarriorLv;
    public UInt16 WarriorReincarnationLv;
    public sWarriorReport( Boolean bol )
    {
        WarriorID = 0;
        WarriorLv = 0;
        WarriorReincarnationLv = 0;
    }

    public void Clean()
    {
        this.WarriorID = 0;
        this.WarriorLv = 0;
        this.WarriorReincarnationLv = 0;
    }
}

//3个守魔人
public struct sLevelWarReport
{
    public String PlayerName;
    public sWarriorReport[] TeamWarrior;
    public UInt32 TotalPower;

    public sLevelWarReport( Boolean bol )
    {
        this.PlayerName = String.Empty;
        this.TeamWarrior = new sWarriorReport[6];
        for( Int32 i = 0; i < this.TeamWarrior.Length; i++ ) {
            this.TeamWarrior[i] = new sWarriorReport(true);
        }
        this.TotalPower = 0;
    }

    public void Clean()
    {
        this.PlayerName = String.Empty;
        for( Int32 i = 0; i < this.TeamWarrior.Length; i++ ) {
            // Calling Clean on the array element changes the stored struct, because array elements
            // are variables; a copy in a local would be cleared instead.
            this.TeamWarrior[i].Clean();
        }
        this.TotalPower = 0;
    }
}


//副本战斗报表 标志从低到高
public struct sDungeonReprot
{
    public sReprotData[] DungeonReprot;
    public UInt32 TotalPower;

    public sDungeonReprot( Boolean bol )
    {
        // Three reports, each built with two warrior slots, give six warrior entries in all.
        this.DungeonReprot = new sReprotData[3];
        for( Int32 i = 0; i < this.DungeonReprot.Length; i++ ) {
            this.DungeonReprot[i] = new sReprotData(true);
        }
        this.TotalPower = 0;
    }

    public void Clean()
    {
        // Clean needs the arrays from the bool constructor; on a default struct they are null.
        for (Int32 i = 0; i < this.DungeonReprot.Length; i++ ) {
            this.DungeonReprot[i].Clean();
        }
        this.TotalPower = 0;
    }
}

//单个主角的报表
public struct sReprotData
{
    public String PlayerName;
    public sWarriorReport[] TeamWarrior;

    public sReprotData( Boolean bol )
    {
        PlayerName = String.Empty;
        this.TeamWarrior = new sWarriorReport[2];
        for( Int32 i = 0; i < this.TeamWarrior.Length; i++ ) {
            this.TeamWarrior[i] = new sWarriorReport(true);
        }
    }

    public void Clean()
    {
        this.PlayerName = String.Empty;
        for( Int32 i = 0; i < this.TeamWarrior.Length; i++ ) {
            this.TeamWarrior[i].Clean();
        }
    }
}
