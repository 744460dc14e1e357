/// <summary>
/// How UI052_BlackCurtain covers a scene change; pageAy[1] of sBlackHole skips the curtain.
/// </summary>
public enum EBlackCurtainType
{
    Normal = 0,
    sBlackHole = 1,
}
