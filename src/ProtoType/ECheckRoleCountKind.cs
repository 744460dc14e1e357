namespace ProtoType
{
	/// <summary>
	/// Event kinds whose progress is a role count (RoleCountInfo.GetRoleCount). SkillLvPt is the
	/// passive-skill kind (EActiveEventKindType.PassiveSkill); its key example in RoleCountInfo
	/// ("hero 7, kind 3, type 2 gives 7032") gives it 3.
	/// </summary>
	public enum ECheckRoleCountKind : byte
	{
		UpgradeRoleNum = 1,
		HeroRarity = 2,
		SkillLvPt = 3,
		NRoleNum = 4,
		HeroLv = 5,
	}
}
