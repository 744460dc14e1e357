using UnityEngine;

/// <summary>
/// The object of one floor (walkable area) of the scene, with its row of the floor table.
/// </summary>
public class FloorData : MonoBehaviour
{
    public sFloor Data;
}
