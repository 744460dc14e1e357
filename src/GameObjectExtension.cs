using UnityEngine;

/// <summary>
/// GameObject helpers used in extension form.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// Returns the object's component of type T, adding one first if it has none, so calling it
	/// again never stacks a second copy.
	/// </summary>
	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		return comp;
	}
}
