/// <summary>
/// Sub numbers under Command.Contest.
/// </summary>
public enum ContestCmd
{
    Request = 1,
    GetRivals = 2,
    Prize = 3,
}
