/// <summary>
/// Sub numbers under ReqSubGType.Active.
/// </summary>
public enum ReqGActive : byte
{
    SetOpenFlag = 1,
}
