using UnityEngine;

/// <summary>
/// Where the pub and jail page shows the chosen warrior's model (the page's model point).
/// </summary>
public struct sRoleShow
{
	public Transform Position;
}
