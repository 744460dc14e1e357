/// <summary>
/// Where an asset AssetManager holds came from.
/// </summary>
public enum ResAllocType
{
    None = 0,
    Bundle,
    Prefab,
    Resource,
}
