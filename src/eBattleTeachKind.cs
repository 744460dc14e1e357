/// <summary>
/// Battle teach limits (sBattleLimit.ID).
/// </summary>
public enum eBattleTeachKind
{
    Common = 1,
}
