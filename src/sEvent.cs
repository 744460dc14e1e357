using System;
using MyIails;

/// <summary>
/// A scripted event as it runs: the stored record with only its used operation steps, so the
/// step count is the array length. Condition and process rows keep every slot, as the steps
/// index them.
/// </summary>
public struct sEvent
{
	public int EventID;
	public byte TriggerType;
	public sEventOperation[] OperationAy;
	public sEventValue[] ConditionAy;
	public sEventValue[] MixProcessAy;

	public sEvent(ref sEventStorage data)
	{
		EventID = data.EventID;
		TriggerType = data.TriggerType;
		int count = Math.Min((int)data.OperationNum, data.OperationAy.Length);
		OperationAy = new sEventOperation[count];
		Array.Copy(data.OperationAy, OperationAy, count);
		ConditionAy = data.ConditionAy;
		MixProcessAy = data.MixProcessAy;
	}
}
