using System;
using MyIails;

/// <summary>
/// One record of the SceneObjType table, fields in the order StructReader.ReadsSceneObjType reads them.
/// </summary>
public struct sSceneObjType
{
	public ushort ID;
	public uint NameNo;
	public ushort PrefabID;
	public byte Kind;
	public sTransformData[] TransformData;
	public byte ColliderType;
	public byte Layer;
}
