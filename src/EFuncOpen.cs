/// <summary>
/// Function-open ids, numbered as their names.
/// </summary>
public enum EFuncOpen
{
    FuncOpen_07 = 7,
    FuncOpen_31 = 31,
    FuncOpen_32 = 32,
    FuncOpen_34 = 34,
    FuncOpen_35 = 35,
    FuncOpen_38 = 38,
}
