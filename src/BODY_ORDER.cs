/// <summary>
/// Sides of a battle: BattleSys keeps its fighters as BattleManData[2, 9] (0 own, 1 rival).
/// </summary>
public enum BODY_ORDER
{
    MAX = 2,
}
