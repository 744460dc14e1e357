/// <summary>
/// Properties of a man, in the order of the value kinds (eValueKind).
/// </summary>
public enum ePropertyKind
{
    None = 0,
    STR,
    INT,
    POL,
    LED,
    SEP,
    Atk,
    Matk,
    Heal,
    Hp,
    Def,
    Spd,
    Hit,
    Dodge,
    Counter,
    Protect,
    ProDef,
    IncDmg,
    DecDmg,
    Accuracy,
    Res,
    ArmorBreak,
    ABIncDmg,
    ArmorPoint,
    APDecDmg,
    MPRec,
    StartAP,
    InitAP,
}
