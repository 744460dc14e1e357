/// <summary>
/// Box kind an event effect asks for (ValueAy[1]).
/// </summary>
public enum EMessageBoxType
{
    BtnOne = 1,
    BtnTwo = 2,
}
