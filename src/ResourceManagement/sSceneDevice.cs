namespace ResourceManagement
{
	/// <summary>
	/// Where a scene places one device: its index in the scene, its device id and its ground
	/// position (x, y on the map; the role stands at y = 0), as sScenePicking does for pickings.
	/// </summary>
	public struct sSceneDevice
	{
		public ushort Index;
		public ushort ID;
		public float X;
		public float Y;
	}
}
