namespace ResourceManagement
{
	/// <summary>
	/// Kinds of loaded resources. The particle kind is played as an effect kind (HUDController casts
	/// it to EShowParticle and gives layer 12, which kind 0 would replace), so it has the value of
	/// EShowParticle.HUD: title effects sit on the head-up display.
	/// </summary>
	public enum EResourcesKind : byte
	{
		RESOURCESKIND_PARTICLE = 3,
	}
}
