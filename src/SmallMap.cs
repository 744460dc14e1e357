using UnityEngine;

/// <summary>
/// Scene mini-map, shown where the scene limits allow it (SceneSys.isHaveSmallMap).
/// GameMap holds nothing the code reads yet; the data structures file imports it statically.
/// </summary>
public class SmallMap : MonoBehaviour
{
    public static class GameMap
    {
    }
}
