using UnityEngine;

namespace UMAUtility
{
	/// <summary>
	/// Maps a mesh's own 0..1 texture coordinates into its rectangle of a shared atlas: scale then
	/// offset, per axis.
	/// </summary>
	public class UVMap
	{
		public float scaleU;
		public float offsetU;
		public float scaleV;
		public float offsetV;

		public UVMap(float scaleU, float offsetU, float scaleV, float offsetV)
		{
			this.scaleU = scaleU;
			this.offsetU = offsetU;
			this.scaleV = scaleV;
			this.offsetV = offsetV;
		}

		public static Vector2 operator *(UVMap map, Vector2 uv)
		{
			return new Vector2(uv.x * map.scaleU + map.offsetU, uv.y * map.scaleV + map.offsetV);
		}
	}
}
