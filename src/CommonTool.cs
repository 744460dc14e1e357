using UnityEngine;

/// <summary>
/// Small helpers for game objects.
/// </summary>
public static class CommonTool
{
    /// <summary>
    /// The object's component T, added first when it has none.
    /// </summary>
    public static T AddMissingComponent<T>(GameObject obj) where T : Component
    {
        T comp = obj.GetComponent<T>();
        if (comp == null)
            comp = obj.AddComponent<T>();
        return comp;
    }
}
