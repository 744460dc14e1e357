/// <summary>
/// How long AssetManager keeps a loaded asset: Fixed stays, OnDemand is kept while memory allows,
/// Disposable is freed soon after use.
/// </summary>
public enum ResAllocKind
{
    None = 0,
    Fixed,
    OnDemand,
    Disposable,
}
