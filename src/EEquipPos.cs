/// <summary>
/// Equipment slots of a saved man (sSaveMan.EquipAy holds 10).
/// </summary>
public enum EEquipPos
{
    Mounts = 9,
}

/// <summary>
/// Equipment slots of sSaveMan.EquipAy (10).
/// </summary>
public enum eEquipPos
{
    Weapon = 0,
    Armor = 3,
    Ornament = 7,
    Medal = 8,
}
