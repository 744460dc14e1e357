/// <summary>
/// Main-button kinds (main-button table Idx) checked with GFunction.CheckMainUIShow.
/// </summary>
public enum EUISwitch : byte
{
    Purchase = EMainBtnType.EMBT_Purchase + 1,
}
