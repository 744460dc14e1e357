/// <summary>
/// Main item kinds as rewards compare them with RewardSys.sRewardInfo.Kind (a byte), hence
/// constants: a warrior reward shows as the warrior item kind.
/// </summary>
public static class eMainKind
{
    public const byte Warrior = (byte)ItemSys.eItemKind.Warrior_15;
}
