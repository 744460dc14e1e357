using System;

/// <summary>
/// A sound of a model's effect waiting to be played: which sound, when it starts and how fast.
/// </summary>
public struct sPlayEffectSound
{
	public ushort ID;
	public float StartTime;
	public float Speed;

	public sPlayEffectSound(ushort id, float startTime, float speed)
	{
		ID = id;
		StartTime = startTime;
		Speed = speed;
	}
}
