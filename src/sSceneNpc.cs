using System;

/// <summary>
/// An NPC standing in the current scene: its table id, its index in the scene, its state and its
/// position on the ground plane.
/// </summary>
public struct sSceneNpc
{
	public ushort ID;
	public ushort Index;
	public ENpcState State;
	public float X;
	public float Y;

	public sSceneNpc(bool flag)
	{
		ID = 0;
		Index = 0;
		State = ENpcState.Idle;
		X = 0f;
		Y = 0f;
	}
}
