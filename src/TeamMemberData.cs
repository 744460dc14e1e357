/*
 * Holds one team member's identity, location, level, relation, online state, camp and offline
 * time.
 */
using System;

public struct TeamMemberData
{
    public UInt32		 ID;
    public Int32 Idx;
    public String		 HeroName;
    public UInt16		 SceneID;
    public String		 SceneName;
    public UInt32		 Level;
    public UInt16		 WarriorID;
    public UInt16        EvoModule;
    public Int32		 Relation;
    public Byte		 	 Online;
    public Byte		     Status;
    public ECampKind	 Camp;
    public DateTime		 OutLineTime;

    public TeamMemberData(Boolean flag)
    {
        ID = 0;
        // Idx starts at -1 here, unlike every other numeric field.
        Idx = -1;
        HeroName = String.Empty;
        SceneID = 0;
        SceneName = String.Empty;
        Level = 0;
        WarriorID = 0;
        EvoModule = 0;
        Relation = 0;
        Online = 0;
        Status = 0;
        Camp = ECampKind.None;
        OutLineTime = new DateTime();
    }

    public void Clear()
    {
        // Assigns the parameterless default, not the bool constructor: Idx becomes 0 and the
        // strings become null.
        this = new TeamMemberData();
    }
}
