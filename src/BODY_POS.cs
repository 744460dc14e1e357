/// <summary>
/// Places on one side of a battle: BattleSys keeps its fighters as BattleManData[2, 9].
/// </summary>
public enum BODY_POS
{
    MAX = 9,
}
