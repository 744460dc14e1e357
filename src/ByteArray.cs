using System;

/// <summary>
/// A run of packet bytes: Data holds them, Size is how many are valid and Index is the read
/// position. TPacket.GetBufTo* read at Index and move it on; TPacket.PushBuf appends the first
/// Size bytes. A default ByteArray is empty (Size 0).
/// </summary>
public struct ByteArray
{
    public byte[] Data;
    public int Index;
    public int Size;

    public ByteArray(byte[] data, int size)
    {
        Data = data;
        Index = 0;
        Size = size;
    }
}
