using System.Collections.Generic;
using UnityEngine;

namespace UMAUtility
{
	/// <summary>
	/// The layout of one atlas: its size, the overlays placed in it, how many textures each overlay
	/// has and the scale from design-space rectangles to atlas pixels.
	/// </summary>
	public class AtlasDefinition
	{
		public Vector2 cropResolution;
		public List<OverlayDefinition> ovDefs = new List<OverlayDefinition>();
		public int texCount;
		public float resolutionXScale = 1f;
		public float resolutionYScale = 1f;

		public AtlasDefinition(int width, int height)
		{
			cropResolution = new Vector2(width, height);
		}
	}
}
