/*
 * Holds position, size and sprite name data for one image.
 */
using UnityEngine;

public class ImageInfo{
	public int VertexIndex;
	public float OffSetY;
	public float Size;
	public string SpriteName;

	public Vector3 TopPos;
	public Vector3 BottomPos;
}
