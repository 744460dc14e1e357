/// <summary>
/// Main-screen buttons GFunction.CheckMainUIShow decides.
/// </summary>
public enum MainTypeKind
{
    Pub = 1,
}
