/// <summary>
/// Sides of a battle, as the first index of BattleSys's battle-man table (0 own, 1 rival).
/// </summary>
public static class BattleMan
{
    public static class ForceKind
    {
        public const byte TEAM = 0;
        public const byte ENEMY = 1;
    }
}
