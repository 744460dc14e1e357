/// <summary>
/// What UI004_Loading shows: page 1 plays the battle encounter effect.
/// </summary>
public enum LoadingType
{
    Normal = 0,
    Battle = 1,
}
