// Stand-in for the LZMA SDK's SevenZip.CRC: CRC-32 (IEEE), computed by System.IO.Hashing.Crc32.
using System.IO.Hashing;

namespace SevenZip
{
    public class CRC
    {
        readonly Crc32 crc = new Crc32();

        public void Update(byte[] data, uint offset, uint size)
        {
            crc.Append(new System.ReadOnlySpan<byte>(data, (int)offset, (int)size));
        }

        public uint GetDigest()
        {
            return crc.GetCurrentHashAsUInt32();
        }
    }
}
