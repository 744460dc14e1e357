/// <summary>
/// Activity event type values and count indices; Immortality is the index AnswerArenaPlacesCheck stores ranks under (Type * 100 + index).
/// </summary>
public enum EActiveEventTypeFlag
{
    Bit000 = 0,
    Bit001 = 1,
    Immortality = 10,   // RoleCountInfo reads the arena place back under 18 * 100 + 10
    Bit111 = 7,
}
