/// <summary>
/// Kinds of activity events (sActiveEventData.EventKind).
/// </summary>
public enum EActiveEventKindType
{
    PassiveSkill = 1,
    Rank,
    Immortal,
    SacrificeAutoMerge,
}
