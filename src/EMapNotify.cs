/// <summary>
/// Kind of a map marker in a map notification.
/// </summary>
public enum EMapNotify
{
    NPC = 1,    // an NPC placed by the map editor
    Floor = 2,  // a floor (area) of the scene shown on the map
}
