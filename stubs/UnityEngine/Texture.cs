// Part of the stand-in for the Unity engine: textures (Texture, Texture2D with its pixels and PNG encoding).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Pixel formats of textures.
    /// </summary>
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    /// <summary>
    /// Base of textures: a size in pixels.
    /// </summary>
    public class Texture : Object
    {
        private readonly int widthValue;
        private readonly int heightValue;

        internal Texture(int width, int height)
        {
            widthValue = width;
            heightValue = height;
        }

        public int width { get { return widthValue; } }

        public int height { get { return heightValue; } }
    }

    /// <summary>
    /// A texture with pixels in memory (row 0 at the bottom).
    /// </summary>
    public sealed class Texture2D : Texture
    {
        private readonly TextureFormat format;

        /// <summary>
        /// RGBA bytes, row after row from the bottom.
        /// </summary>
        private readonly byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
            format = textureFormat;
            pixels = new byte[width * height * 4];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return;
            }
            int i = (y * width + x) * 4;
            pixels[i] = ToByte(color.r);
            pixels[i + 1] = ToByte(color.g);
            pixels[i + 2] = ToByte(color.b);
            pixels[i + 3] = ToByte(color.a);
        }

        /// <summary>
        /// Copies the source rectangle of the screen to (destX, destY). Nothing is rendered headless, so the screen
        /// is cleared: opaque black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int columns = (int)source.width;
            int rows = (int)source.height;
            for (int y = Math.Max(0, destY); y < Math.Min(height, destY + rows); y++)
            {
                for (int x = Math.Max(0, destX); x < Math.Min(width, destX + columns); x++)
                {
                    int i = (y * width + x) * 4;
                    pixels[i] = 0;
                    pixels[i + 1] = 0;
                    pixels[i + 2] = 0;
                    pixels[i + 3] = 255;
                }
            }
        }

        /// <summary>
        /// Uploads the pixels to the graphics card; there is none headless, the pixels stay in memory.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// The texture as a PNG file: RGB for RGB24, RGBA otherwise.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            int channels = format == TextureFormat.RGB24 ? 3 : 4;
            int stride = width * channels + 1;
            byte[] raw = new byte[stride * height];
            for (int row = 0; row < height; row++)
            {
                // PNG rows run from the top, the texture's from the bottom.
                int source = (height - 1 - row) * width * 4;
                int target = row * stride + 1;
                for (int x = 0; x < width; x++)
                {
                    Buffer.BlockCopy(pixels, source + x * 4, raw, target + x * channels, channels);
                }
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = (byte)(channels == 3 ? 2 : 6);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", Zlib(raw));
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Mathf.Clamp01(value) * 255);
        }

        /// <summary>
        /// The data in zlib format: header, deflate stream, Adler-32 of the data.
        /// </summary>
        private static byte[] Zlib(byte[] data)
        {
            MemoryStream stream = new MemoryStream();
            stream.WriteByte(0x78);
            stream.WriteByte(0x9C);
            using (DeflateStream deflate = new DeflateStream(stream, CompressionMode.Compress, true))
            {
                deflate.Write(data, 0, data.Length);
            }
            uint a = 1, b = 0;
            foreach (byte value in data)
            {
                a = (a + value) % 65521;
                b = (b + a) % 65521;
            }
            byte[] adler = new byte[4];
            WriteBigEndian(adler, 0, (b << 16) | a);
            stream.Write(adler, 0, 4);
            return stream.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            png.Write(length, 0, 4);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            png.Write(typeBytes, 0, 4);
            png.Write(data, 0, data.Length);
            uint crc = Crc32(Crc32(0xFFFFFFFF, typeBytes), data) ^ 0xFFFFFFFF;
            byte[] crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, crc);
            png.Write(crcBytes, 0, 4);
        }

        private static readonly uint[] crcTable = CrcTable();

        private static uint[] CrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        private static uint Crc32(uint crc, byte[] data)
        {
            foreach (byte value in data)
            {
                crc = crcTable[(crc ^ value) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
