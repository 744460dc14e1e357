/*
 * Extension helpers that build slash-separated hierarchy names for a GameObject and search its
 * descendants by name.
 */
using UnityEngine;

public static class GameObjectUtil
{
	public static string GetPathName(this GameObject g)
	{
		// Only the direct parent is included, giving Panel/Button even when Panel sits under
		// Canvas.
		if (g.transform.parent == null)
			return g.name;
		else
			return g.transform.parent.name + "/" + g.name;
	}
	
	public static string GetFullPathName(this GameObject g)
	{
		if (g.transform.parent == null)
			return g.name;

		// Recurses up to the root, giving Canvas/Panel/Button.
		return g.transform.parent.gameObject.GetFullPathName() + "/" + g.name;
	}
	
	public static GameObject FindChildGameObjectByName(this GameObject g, string name)
	{
		// 子一階層を名前で探す
		foreach(Transform child in g.transform)
		{
			if (child.gameObject.name == name)
			{
				return child.gameObject;
			}
		}
	
		// 名前が見つからない場合、子の子を検索
		foreach(Transform child in g.transform)
		{
			// g itself is never compared, only its descendants.
			var ret = child.gameObject.FindChildGameObjectByName(name);
			if (ret != null)
				return ret;
		}
	
		// 何も見つからなかったの場合、nullを返す
		return null;
	}
	
	public static GameObject FindBoxInChildGameObjectByName(GameObject parent)
    {
        // Looks for the fixed name BOX on parent itself and its active descendants.
        var children = parent.GetComponentsInChildren<Transform>();
        foreach (var child in children)
        {
            if (child.name == "BOX")
                return child.gameObject;
        }
        return null;
    }
}
