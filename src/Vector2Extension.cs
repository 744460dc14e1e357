using UnityEngine;

/// <summary>
/// Vector2 helpers used in extension form.
/// </summary>
public static class Vector2Extension
{
	/// <summary>
	/// The vector turned by the given degrees, anticlockwise for positive angles (the way a
	/// RectTransform's z rotation turns its children).
	/// </summary>
	public static Vector2 Rotate(this Vector2 v, float degrees)
	{
		double rad = degrees * System.Math.PI / 180.0;
		float cos = (float)System.Math.Cos(rad);
		float sin = (float)System.Math.Sin(rad);
		return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
	}
}
