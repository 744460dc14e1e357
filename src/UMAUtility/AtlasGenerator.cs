using UnityEngine;

namespace UMAUtility
{
	/// <summary>
	/// Renders atlases. TsmAtlas holds the packing material and the quad-and-camera pass, so these
	/// hand on to it.
	/// </summary>
	public static class AtlasGenerator
	{
		/// <summary>
		/// A fresh copy of the packing material; the caller owns it.
		/// </summary>
		public static Material packMaterial
		{
			get { return TsmAtlas.packMaterial; }
		}

		public static void PackTexture(AtlasDefinition atDef, int textureType, Camera renderCamera, Transform[] textureModuleList, RenderTexture destinationTexture)
		{
			TsmAtlas.PackTexture(atDef, textureType, renderCamera, textureModuleList, destinationTexture);
		}
	}
}
