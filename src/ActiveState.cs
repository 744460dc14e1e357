/// <summary>
/// State of a celebration activity entry: None until the server has reported it, ACTIVE while it
/// can be joined, POINT when only its reward point is left to claim, NOTACTIVE when it is over.
/// </summary>
public enum ActiveState
{
    None = 0,
    ACTIVE = 1,
    POINT = 2,
    NOTACTIVE = 3,
}
