/// <summary>
/// Order of NPC kinds on the stage map (NpcManager returns it as a byte).
/// </summary>
public enum EStagefitMapOrder
{
    E_MissionNpc = 0,
    E_MerchantNpc,
    E_ActivityNpc,
    E_TradeNpc,
    E_EquipLvUpNpc,
    E_SpriteLvUpNpc,
    E_GovernNpc,
    E_ArmyGroupNpc,
    E_SwornNpc,
    E_PracticeNpc,
    E_AreaBossNpc,
    E_WorldBossNpc,
    E_StatueNpc,
    E_ArmyStatueNpc,
    E_Unknow,
}
