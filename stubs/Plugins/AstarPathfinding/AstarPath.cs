// Stand-in for the A* Pathfinding Project plug-in: the AstarPath scene component (the game only adds it to an object; nothing asks it for a path).
using UnityEngine;

public class AstarPath : MonoBehaviour
{
}
