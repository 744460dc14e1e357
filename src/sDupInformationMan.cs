/*
 * Holds a name, role ID and two fight point values.
 */
using System;
public struct sDupInformationMan
{
	public String Name;
	public UInt32 RoleId;
	public UInt32 RoleFightPoint;
	public UInt32 WarriorFightPoint;

    public sDupInformationMan(Boolean bol)
    {
        this.Name = String.Empty;
        this.RoleId = 0;
        this.RoleFightPoint = 0;
        this.WarriorFightPoint = 0;
    }

    /// <summary>
    /// Resets the same four fields the bool constructor sets, in place, with no new allocation.
    /// </summary>
    public void Clean()
    {
        this.Name = String.Empty;
        this.RoleId = 0;
        this.RoleFightPoint = 0;
        this.WarriorFightPoint = 0;
    }
}
