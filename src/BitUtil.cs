/// <summary>
/// Splits byte, ushort and uint values into high and low halves (4, 8 or 16 bits) and builds new
/// values with one half replaced while the other half is kept.
/// </summary>
public static class BitUtil
{
	const int HALF_BYTELEN = 4;
	const int HALF_USHORTLEN = 8;
	const int HALF_UINTLEN = 16;

	public static byte GetHi(this byte i)
	{
		return (byte)(i >> HALF_BYTELEN);
	}

	public static ushort GetHi(this ushort i)
	{
		return (ushort)(i >> HALF_USHORTLEN);
	}

	public static uint GetHi(this uint i)
	{
		return i >> HALF_UINTLEN;
	}

	public static byte GetLo(this byte i)
	{
		// The mask is 2^4 - 1 = 15, so for 171 GetLo gives 11 and GetHi gives 10.
		byte lo = (byte)(System.Math.Pow(2, HALF_BYTELEN) - 1);
		return (byte)(i & lo);
	}

	public static ushort GetLo(this ushort i)
	{
		ushort lo = (ushort)(System.Math.Pow(2, HALF_USHORTLEN) - 1);
		return (ushort)(i & lo);
	}

	public static uint GetLo(this uint i)
	{
		uint lo = (uint)(System.Math.Pow(2, HALF_UINTLEN) - 1);
		return i & lo;
	}

	public static byte SetHi(this byte i, byte hi)
	{
		// The kept low half is ORed with hi shifted up, so SetHi(171, 3) gives 11 | 48 = 59.
		return (byte)(i.GetLo() | hi << HALF_BYTELEN);
	}

	public static ushort SetHi(this ushort i, ushort hi)
	{
		return (ushort)(i.GetLo() | hi << HALF_USHORTLEN);
	}

	public static uint SetHi(this uint i, uint hi)
	{
		return i.GetLo() | hi << HALF_UINTLEN;
	}

	public static byte SetLo(this byte i, byte lo)
	{
		return (byte)(i.GetHi() << HALF_BYTELEN | lo);
	}

	public static ushort SetLo(this ushort i, ushort lo)
	{
		return (ushort)(i.GetHi() << HALF_USHORTLEN | lo);
	}
	public static uint SetLo(this uint i, uint lo)
	{
		return i.GetHi() << HALF_UINTLEN | lo;
	}
}
