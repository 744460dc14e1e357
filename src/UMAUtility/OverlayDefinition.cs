using UnityEngine;

namespace UMAUtility
{
	/// <summary>
	/// An overlay placed in an atlas: the element drawn and the rectangle of the atlas it fills.
	/// </summary>
	public class OverlayDefinition
	{
		public OverlayElement source;
		public Rect atlasRegion;
	}
}
