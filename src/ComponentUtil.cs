/*
 * Finds Unity components by scene object name, by object name inside a hierarchy, or by a raycast
 * from the main camera. The name lookups go through GameObject.Find and call D.warn before
 * returning null when the object is missing.
 */
using UnityEngine;

public static class ComponentUtil
{
	/// <summary>
	/// GameObjectを探し、その中のコンポーネントを返す。
	/// </summary>
	/// <returns>The component.</returns>
	/// <param name="gameObjectName">Game object name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetComponent<T>(string gameObjectName) where T : Component
	{
		GameObject go = GameObject.Find (gameObjectName);
		
		if (go == null)
		{
			D.warn ("Can not find " + gameObjectName);
			return null;
		}

		// The object's own component comes first, and GetComponentInChildren is only tried when it
		// has none.
		T component = go.GetComponent<T>();
		if (component != null)
			return component;

		component = go.GetComponentInChildren<T> ();
		
		if (component == null)
		{
			D.warn ("can not get component " + typeof(T).Name);
		}
		return component;
	}

	public static T GetComponentInChild<T>(GameObject gameObject, string findGameObjectName)where T : Component
	{
		if (gameObject == null)
		{
			D.warn ("Can not find Children Component" + findGameObjectName);
			return null;
		}
		T component = null; 
		// The root is checked by name first, and if it matches but lacks T the search still goes
		// on into the children.
		if (gameObject.name == findGameObjectName)
			component = gameObject.GetComponent<T>();
		if (component != null)
			return component;
		// GetComponentsInChildren also returns the root's own components, and the first match in
		// hierarchy order wins. The result is null if no object of that name holds T.
		T[] components = gameObject.GetComponentsInChildren<T> ();
		for (var i = 0; i < components.Length; i++) {
				if (components [i].gameObject.name == findGameObjectName) {
						component = components [i];
						break;
				}
		}
	
		return component;
	}
	
	/// <summary>
	/// GameObjectを探し、コンポーネントを追加し返す。
	/// </summary>
	/// <returns>The component.</returns>
	/// <param name="gameObjectName">Game object name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T AddComponent<T>(string gameObjectName) where T : Component
	{
		GameObject go = GameObject.Find(gameObjectName);

		if (go == null)
		{
			D.warn ("Can not find " + gameObjectName);
			return null;
		}

		return go.AddComponent<T> ();
	}

	public static T GetComponentByTouchedPos<T>(Vector3 mousePosition, float distance)where T : Component
	{
		Ray ray = Camera.main.ScreenPointToRay (mousePosition);
		RaycastHit hit;
		// Only the object that owns the hit collider is checked, not its parents, and hits farther
		// than distance are ignored.
		if (Physics.Raycast (ray, out hit, distance))
		{
			return hit.collider.gameObject.GetComponent<T>();
		}
		return null;
	}
}
