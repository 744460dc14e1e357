/// <summary>
/// Requests of the grow-item service (SERVICE_ID.GITEM).
/// </summary>
public enum GITEM_ID : byte
{
    UPGRADE = 1,    // grow an item one level
}
