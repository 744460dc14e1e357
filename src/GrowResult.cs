/// <summary>
/// Result of one grow attempt, as the server lists them.
/// </summary>
public enum GrowResult
{
    Fail = 0,
    Success = 1,
}
