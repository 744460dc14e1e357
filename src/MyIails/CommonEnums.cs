/*
 * Plain enumerations with explicit values for instruction kinds, main UI modes, UI panels, color
 * tiers and categories of created objects.
 */
namespace MyIails
{
    /// <summary>
    /// Backed by byte, so any added value must stay within 0 to 255.
    /// </summary>
    public enum InstructionType : byte
    {
        Hide = 0,
        UI = 1,
        Move = 2,
    }

    public enum MainUIKind
    {
        Normal = 0,
        Dungeon = 1,
        Active = 2,
    }

    public enum UIKind
    {
        CardWarrior = 0,
        Combin = 1,
        Lvup = 2,
        Info = 3,
    }

    public enum eColorLv
    {
        None = 0,
        Green = 1,
        Blue = 2,
        Purple = 3,
        Gold = 4,
        Red = 5,
    }

    public enum eCreateType
    {
        Empty = 0,
        Player = 1,
        NPC = 2,
        GrowNpc = 3,
        BattleRole = 4,
        FollowNpc = 5,
        Passenger = 6,
        Picking = 7,
    }
}
