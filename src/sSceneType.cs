using System;
using MyIails;

/// <summary>
/// One record of the SceneType table, fields in the order StructReader.ReadsSceneType reads them.
/// </summary>
public struct sSceneType
{
	public ushort ID;
	public uint NameNo;
	public ESceneKind Kind;
	public byte MeshKind;
	public byte TextureKind;
	public ushort CityNo;
	public ushort portalIndex;
	public byte TerrainNo;
	public uint[] InfoAy;
	public ushort MusicNo;
	public ushort BattleMusicNo;
	public ushort CheckNo;
	public ushort BigMapID;
	public ushort Prize;

	/// <summary>A town is the scene its own city number names.</summary>
	public bool isTown()
	{
		return CityNo != 0 && CityNo == ID;
	}
}
