using UnityEngine;

/// <summary>
/// A cubic Bezier curve from p0 to p3 pulled toward the control points p1 and p2.
/// </summary>
public class Bezier
{
    private Vector3 p0, p1, p2, p3;

    public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        p0 = v0;
        p1 = v1;
        p2 = v2;
        p3 = v3;
    }

    /// <summary>
    /// The point at t, from 0 (p0) to 1 (p3).
    /// </summary>
    public Vector3 GetPointAtTime(float t)
    {
        float u = 1f - t;
        return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
    }
}
