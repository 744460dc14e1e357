/// <summary>
/// Kinds of activity events (sActiveEventData.EventKind).
/// </summary>
public enum EActiveEventKindType
{
    PassiveSkill = 1,
    Rank = 10,          // the arena place: RoleCountInfo's kind 10 asks 015-101 for it
    Immortal = 3,
    SacrificeAutoMerge,
}
