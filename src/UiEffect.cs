using UnityEngine;

/// <summary>
/// Text and image effects of the game's UI.
/// </summary>
public static class UiEffect
{
	/// <summary>
	/// Colour gradient over a UI graphic: top to bottom, left to right, or both blended.
	/// </summary>
	public class GradientColor : MonoBehaviour
	{
		public enum DIRECTION
		{
			Vertical,
			Horizontal,
			Both,
		}

		public DIRECTION direction = DIRECTION.Vertical;
		public Color colorTop = Color.white;
		public Color colorBottom = Color.black;
		public Color colorLeft = Color.white;
		public Color colorRight = Color.black;
	}
}
