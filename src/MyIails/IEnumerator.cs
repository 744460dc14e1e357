/*
 * Delegate that computes the next target points from a pathfinding Path and a current position.
 */
namespace MyIails
{
    public delegate UnityEngine.Vector3[] GetNextTargetDelegate(Pathfinding.Path p, UnityEngine.Vector3 currentPosition);
}
