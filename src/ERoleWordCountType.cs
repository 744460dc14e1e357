/// <summary>
/// Role word counter indices. Constants, not an enum: ReddotModule uses them as int keys and as the
/// byte index RoleCountSys.Send_RoleWordCountInfo takes. Counter 73 is the magic box value
/// (MagicBoxSys), which Reddot_RoleCountByte_MagicBoxValue checks under this name.
/// </summary>
public static class ERoleWordCountType
{
    public const byte ContestATK = 73;
}
