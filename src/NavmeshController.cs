/*
 * Declares an empty MonoBehaviour component with no behaviour of its own.
 */
using UnityEngine;
using Pathfinding;

public class NavmeshController : MonoBehaviour
{

}
