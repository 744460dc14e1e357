using Xunit;

// The collection counts pack two 4-bit counts into one byte (GPlayerData.GetCollectionCount reads
// them back through BitUtil): setting one half must keep the other.
public class BitUtilTests
{
	[Fact]
	public void HalvesOfAByteAreSetAndReadApart()
	{
		byte packed = ((byte)0).SetLo(5).SetHi(9);
		Assert.Equal(5, packed.GetLo());
		Assert.Equal(9, packed.GetHi());
		Assert.Equal(7, packed.SetLo(7).GetLo());
		Assert.Equal(9, packed.SetLo(7).GetHi());
	}
}
