/// <summary>
/// Sub numbers under CG_CMD.MELT.
/// </summary>
public enum CG_MELT_CMD : byte
{
    WARRIOR_REQ = 1,
}
