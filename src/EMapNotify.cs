/// <summary>
/// Kind of a map marker in a map notification.
/// </summary>
public enum EMapNotify
{
    NPC = 1,    // an NPC placed by the map editor
}
