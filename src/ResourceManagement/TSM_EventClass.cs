namespace ResourceManagement
{
	/// <summary>
	/// Trigger kinds a TSMTrigger hands to the event manager, beside NPC (1) set by NpcDataEx.
	/// </summary>
	public static class TSM_EventClass
	{
		public const byte PICKING = (byte)MyIails.EventTriggerKind.Picking;
	}
}
