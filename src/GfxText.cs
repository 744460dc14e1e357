/// <summary>
/// Kinds of text an item's value can stand for; a RoleName value holds a warrior ID.
/// </summary>
public class GfxText
{
    public enum eTextType
    {
        None = 0,
        RoleName = 1,
    }
}
