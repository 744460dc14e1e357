/// <summary>
/// Limits of event values. Flags are the bits of GPlayerData's 1024-byte flag array, numbered
/// from 1.
/// </summary>
public enum ConstValue
{
    MAX_FLAG_VALUE = 1024 * 8,
}
