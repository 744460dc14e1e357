/// <summary>
/// IDs of particle effects played by name rather than from a data row.
/// </summary>
public class ParticleConst
{
    public enum Res_ID : ushort
    {
        UI_ItemGrow_Open = 401,
        UI_ItemGrow_Starup = 402,
    }
}
