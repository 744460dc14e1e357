using UnityEngine;

namespace UMAUtility
{
	/// <summary>
	/// One overlay to draw into an atlas: its textures (index 0 is the base texture) and the colour
	/// each texture is multiplied by and has added.
	/// </summary>
	public class OverlayElement
	{
		public int tagID;
		public Texture2D[] textureList;
		public Color[] channelMask;
		public Color[] channelAdditiveMask;

		/// <summary>
		/// Scale (x, y) and offset (z, w) of the texture coordinates; the whole texture by default.
		/// </summary>
		public Color TexUV_ST = new Color(1f, 1f, 0f, 0f);

		public int TextureCount
		{
			get { return textureList == null ? 0 : textureList.Length; }
		}

		/// <summary>
		/// Without a colour of its own a texture is drawn as it is (white).
		/// </summary>
		public Color GetMultiplier(int textureType)
		{
			if (channelMask != null && textureType < channelMask.Length)
				return channelMask[textureType];
			return Color.white;
		}

		/// <summary>
		/// Without a colour of its own nothing is added (transparent black).
		/// </summary>
		public Color GetAdditive(int textureType)
		{
			if (channelAdditiveMask != null && textureType < channelAdditiveMask.Length)
				return channelAdditiveMask[textureType];
			return new Color(0f, 0f, 0f, 0f);
		}

		/// <summary>
		/// Drops the textures and colours so a pooled element starts empty.
		/// </summary>
		public void Clear()
		{
			textureList = null;
			channelMask = null;
			channelAdditiveMask = null;
			TexUV_ST = new Color(1f, 1f, 0f, 0f);
		}
	}
}
