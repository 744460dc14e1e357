using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// Voice-chat audio: a recorded clip is encoded to one byte a sample (G.711 mu-law, 8000 Hz mono)
/// and zlib-compressed for sending; a received message is decompressed and decoded back into a
/// clip. RecSec holds the seconds of the voice row being drawn.
/// </summary>
public static class WaveManager
{
    public const int FREQUENCY = 8000;
    private const int MU_BIAS = 0x84;
    private const int MU_CLIP = 32635;

    public static int RecSec;

    private static short[] sDecodeTable;

    /// <summary>
    /// Encodes the whole clip; dataLength is the number of samples. The first call also builds the
    /// decode table, so later calls start at once.
    /// </summary>
    public static byte[] EncodeToSpeex(AudioClip clip, out int dataLength, bool isFirst)
    {
        if (isFirst || sDecodeTable == null)
        {
            BuildDecodeTable();
        }
        dataLength = 0;
        if (clip == null || clip.samples == 0)
        {
            return new byte[0];
        }
        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        int channels = clip.channels;
        dataLength = clip.samples;
        byte[] data = new byte[dataLength];
        for (int i = 0; i < dataLength; i++)
        {
            // Multi-channel input keeps its first channel.
            float s = Mathf.Clamp(samples[i * channels], -1f, 1f);
            data[i] = MuLawEncode((short)(s * short.MaxValue));
        }
        return data;
    }

    public static AudioClip DecodeFromSpeex(byte[] data, int dataLength, int frequency)
    {
        if (sDecodeTable == null)
        {
            BuildDecodeTable();
        }
        int count = data == null ? 0 : Mathf.Min(data.Length, dataLength > 0 ? dataLength : data.Length);
        float[] samples = new float[count];
        for (int i = 0; i < count; i++)
        {
            samples[i] = sDecodeTable[data[i]] / (float)short.MaxValue;
        }
        AudioClip clip = AudioClip.Create("voice", Mathf.Max(count, 1), 1, frequency, false);
        if (count > 0)
        {
            clip.SetData(samples, 0);
        }
        return clip;
    }

    public static void CompressToZlib(byte[] input, out byte[] output)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
            {
                if (input != null)
                {
                    z.Write(input, 0, input.Length);
                }
            }
            output = ms.ToArray();
        }
    }

    public static void DeCompressToZlib(byte[] input, out byte[] output)
    {
        output = new byte[0];
        if (input == null || input.Length == 0)
        {
            return;
        }
        try
        {
            using (MemoryStream src = new MemoryStream(input))
            using (ZLibStream z = new ZLibStream(src, CompressionMode.Decompress))
            using (MemoryStream dst = new MemoryStream())
            {
                z.CopyTo(dst);
                output = dst.ToArray();
            }
        }
        catch (InvalidDataException ex)
        {
            D.error("DeCompressToZlib: " + ex.Message);
        }
    }

    /// <summary>
    /// Seconds of a received (compressed) voice message, rounded up.
    /// </summary>
    public static int GetRecSec(byte[] info)
    {
        byte[] raw;
        DeCompressToZlib(info, out raw);
        return SamplesToSec(raw.Length);
    }

    /// <summary>
    /// Seconds of a voice message known only by its encoded length: at most one byte a sample, so
    /// the length read as samples, rounded up and kept within the 10-second recording limit.
    /// </summary>
    public static int GetRecSec(long encodedLength)
    {
        return Mathf.Min(SamplesToSec(encodedLength), ChatRoomSys.MAX_CHAT);
    }

    private static int SamplesToSec(long samples)
    {
        if (samples <= 0)
        {
            return 0;
        }
        return (int)((samples + FREQUENCY - 1) / FREQUENCY);
    }

    private static byte MuLawEncode(short pcm)
    {
        int sign = (pcm >> 8) & 0x80;
        int sample = sign != 0 ? -pcm : pcm;
        if (sample > MU_CLIP)
        {
            sample = MU_CLIP;
        }
        sample += MU_BIAS;
        int exponent = 7;
        for (int mask = 0x4000; (sample & mask) == 0 && exponent > 0; mask >>= 1)
        {
            exponent--;
        }
        int mantissa = (sample >> (exponent + 3)) & 0x0F;
        return (byte)~(sign | (exponent << 4) | mantissa);
    }

    private static void BuildDecodeTable()
    {
        short[] table = new short[256];
        for (int i = 0; i < 256; i++)
        {
            int u = ~i & 0xFF;
            int sign = u & 0x80;
            int exponent = (u >> 4) & 0x07;
            int mantissa = u & 0x0F;
            int sample = (((mantissa << 3) + MU_BIAS) << exponent) - MU_BIAS;
            table[i] = (short)(sign != 0 ? -sample : sample);
        }
        sDecodeTable = table;
    }
}
