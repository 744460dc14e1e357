/// <summary>
/// Main numbers of services.
/// </summary>
public enum SERVICE_ID : byte
{
    GITEM = 30,    // grow items
}
