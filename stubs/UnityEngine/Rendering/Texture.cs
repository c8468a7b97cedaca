// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, RenderTexture, TextureFormat, Sprite):
// textures keep RGBA pixels (row 0 at the bottom, as in Unity); ReadPixels copies from the active
// RenderTexture and EncodeToPNG writes a real PNG file.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Texture allocates width*height*4 bytes, four per pixel at (y*width+x)*4, which ReadPixels
    /// copies between textures and Png.Encode compresses row by row, from the top row down, into
    /// IHDR, IDAT and IEND chunks each closed by a CRC-32.
    /// </summary>
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        internal byte[] _pixels;

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new byte[width * height * 4];
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored in this stub, unlike Unity, which allocates a mipmap chain when it
        /// is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
            _format = textureFormat;
        }

        /// <summary>Copies the source rect of the active RenderTexture to (destX, destY); no active target reads a blank screen.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (var y = 0; y < (int)source.height; y++)
            {
                for (var x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height)
                    {
                        continue;
                    }

                    var d = (dy * width + dx) * 4;
                    if (from != null && sx >= 0 && sy >= 0 && sx < from.width && sy < from.height)
                    {
                        Array.Copy(from._pixels, (sy * from.width + sx) * 4, _pixels, d, 4);
                    }
                    else
                    {
                        Array.Clear(_pixels, d, 4);
                    }

                    if (_format == TextureFormat.RGB24)
                    {
                        _pixels[d + 3] = 255;
                    }
                }
            }
        }

        /// <summary>
        /// An empty body in this stub, unlike Unity, which uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true)
        {
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(width, height, _pixels);
        }

        /// <summary>No JPEG encoder here: returns the PNG bytes (the game shares a .png, so this is never taken).</summary>
        public byte[] EncodeToJPG()
        {
            return EncodeToPNG();
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth is ignored in this stub; Unity creates a depth buffer with that many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
        }

        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The texture and pivot are dropped in this stub, while Unity's Sprite keeps both.
            return new Sprite { rect = rect };
        }
    }

    /// <summary>A minimal PNG writer (RGBA, 8 bit, no interlace) and a header reader for the size.</summary>
    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] _crcTable;

        public static byte[] Encode(int width, int height, byte[] rgba)
        {
            var output = new MemoryStream();
            output.Write(Signature, 0, Signature.Length);

            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(output, "IHDR", header);

            var raw = new MemoryStream();
            using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                // PNG rows run top-down; the texture's row 0 is its bottom row.
                for (var y = height - 1; y >= 0; y--)
                {
                    zlib.WriteByte(0);
                    zlib.Write(rgba, y * width * 4, width * 4);
                }
            }

            WriteChunk(output, "IDAT", raw.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        /// <summary>Reads width and height from a PNG header; false when the bytes are no PNG.</summary>
        public static bool TryReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(Signature))
            {
                return false;
            }

            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            for (var i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }

            Array.Copy(data, 0, chunk, 8, data.Length);
            WriteBigEndian(chunk, 8 + data.Length, Crc(chunk, 4, data.Length + 4));
            output.Write(chunk, 0, chunk.Length);
        }

        private static uint Crc(byte[] data, int offset, int count)
        {
            if (_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    var c = n;
                    for (var k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }

                    table[n] = c;
                }

                _crcTable = table;
            }

            var crc = 0xFFFFFFFFu;
            for (var i = offset; i < offset + count; i++)
            {
                crc = _crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }

            return crc ^ 0xFFFFFFFFu;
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
