/// <summary>
/// Rarity of a warrior (sWarriorType.Rarity).
/// </summary>
public enum eFamily
{
    eFamily_Normal = 0,
    eFamily_Rare,
    eFamily_SuperRare,
    eFamily_UltraRare,
    eFamily_SSPlus,
}
