// Stand-in for the Unity engine: textures, sprites and text assets (pixels held in memory; nothing is drawn).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        [NonSerialized] internal int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public sealed class Texture2D : Texture
    {
        [NonSerialized] Color32[] m_Pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored here and no mipmap levels are kept, unlike Unity, which allocates
        /// them when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width; m_Height = height; format = textureFormat;
            m_Pixels = new Color32[Math.Max(0, width * height)];
        }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
        /// <summary>
        /// Apply does nothing in this stub; in Unity it uploads the changed pixels to the graphics
        /// card.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// Compression changes how the GPU stores it; the pixels stay.
        public void Compress(bool highQuality) { }

        /// Reads from the screen: nothing is rendered here, so the screen is black.
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var black = new Color32(0, 0, 0, 255);
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, black);
        }

        internal byte[] ToPng()
        {
            bool alpha = format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.DXT1 && format != TextureFormat.ETC_RGB4;
            int bpp = alpha ? 4 : 3;
            var raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--)      // PNG rows run top-down, texture rows bottom-up
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
                    if (alpha) raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)m_Width); WriteBE(ihdr, 4, (uint)m_Height);
            ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }
        static void WriteBE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            WriteBE(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex) => tex.ToPng();
    }

    public sealed class Sprite : Object
    {
        [NonSerialized] Texture2D m_Texture;
        [NonSerialized] Rect m_Rect;
        [NonSerialized] Vector2 m_Pivot;
        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Vector2 pivot => m_Pivot;
        /// <summary>
        /// Always 100 pixels per unit and centred on the origin, whatever pixelsPerUnit and pivot
        /// were passed to Create; Unity's sprite bounds use the given pixels per unit and shift
        /// with the pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(m_Rect.width / 100f, m_Rect.height / 100f, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
    }

    public class TextAsset : Object
    {
        [NonSerialized] internal byte[] m_Bytes = Array.Empty<byte>();
        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = new UTF8Encoding(false).GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }
        public byte[] bytes => m_Bytes;
        public string text => AssetFiles.DecodeText(m_Bytes);
        public override string ToString() => text;
    }
}
