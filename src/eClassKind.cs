/// <summary>
/// Job kinds of a warrior (JobKind); anything but Military counts as counsel.
/// </summary>
public enum eClassKind
{
    Military = 1,
    Counsel = 2,
}
