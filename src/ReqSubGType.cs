/// <summary>
/// Main numbers of the rank and activity requests.
/// </summary>
public enum ReqSubGType : byte
{
    Rank = 31,
    Active = 32,
}
