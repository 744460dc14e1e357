/*
 * Describes one group team with name, level, power and four skill slots, which Clear and SetSkill
 * rewrite in place rather than reallocating.
 */
using MyIails;

public struct GroupTeamData
{
    public string Name;
    public ushort ID;
    public ushort Level;
    public ushort EvoModule;
    public uint Power;
    [myatt(4)]
    public sId2nLv[] SkillAy;
    
    public GroupTeamData(bool flag)
    {
        Name = string.Empty;
        ID = 0;
        Level = 0;
        EvoModule = 0;
        Power = 0;
        SkillAy = new sId2nLv[4];
        for (int i = 0; i < SkillAy.Length; i++)
        {
            SkillAy[i] = new sId2nLv();
        }
    }

    public void Clear()
    {
        Name = string.Empty;
        ID = 0;
        Level = 0;
        EvoModule = 0;
        Power = 0;
        for (int i = 0, max = SkillAy.Length; i < max; i++)
        {
            // Writing through SkillAy[i] changes the stored element, and copies of this struct
            // share the same array.
            SkillAy[i].Id = 0;
            SkillAy[i].Lv = 0;
        }
    }

    /// <summary>
    /// Copies Id and Lv from skillay into the existing slots; skillay needs at least as many
    /// entries as SkillAy, or indexing throws.
    /// </summary>
    public void SetSkill(sId2nLv[] skillay)
    {
        for (int i = 0, max = SkillAy.Length; i < max; i++)
        {
            SkillAy[i].Id = skillay[i].Id;
            SkillAy[i].Lv = skillay[i].Lv;
        }
    }
}
