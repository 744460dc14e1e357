/// <summary>
/// Tutorial (teach) flags: MAINID is the main number, the rest its sub numbers.
/// </summary>
public enum CGOpenScene
{
    MAINID = 34,
    GET_TEACH_FLAG = 1,
}
