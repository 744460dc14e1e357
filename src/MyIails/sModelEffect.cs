/*
 * Pairs an effect ID with an EModelBone value.
 */
namespace MyIails
{
	public struct sModelEffect
	{
		public ushort ID;
		public EModelBone Bone;
	}
}
