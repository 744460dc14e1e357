using System;
using System.Runtime.InteropServices;

/// <summary>
/// What started a scripted event, as it is queued and sent to the server: the event, the scene
/// and scene index of the trigger, and the trigger's kind and type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct sContext
{
	public int EventID;
	public ushort SceneID;
	public ushort SceneIndex;
	public byte TriggerKind;
	public byte TriggerType;

	public sContext(int eventID)
	{
		EventID = eventID;
		SceneID = 0;
		SceneIndex = 0;
		TriggerKind = 0;
		TriggerType = 0;
	}

	public void Clear()
	{
		this = new sContext(0);
	}
}
