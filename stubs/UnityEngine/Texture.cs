// Plain stand-in for UnityEngine's textures, sprites and fonts (part of the engine this project's scripts run in): Texture2D keeps its pixels and really encodes/decodes 8-bit PNG; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's textures, sprites and fonts. Texture2D keeps its pixels in one array
    /// with row 0 at the bottom. Its PNG methods go through the internal Png helper, which flips
    /// rows to PNG's top-down order when writing and back when reading. Nothing is drawn or
    /// uploaded, and render textures hold only their size and format.
    /// </summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        BGRA32 = 14
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7,
        ARGBFloat = 11
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Reinitialize(width, height);
        }

        private void Reinitialize(int newWidth, int newHeight)
        {
            width = Math.Max(newWidth, 0);
            height = Math.Max(newHeight, 0);
            _pixels = new Color[width * height];
        }

        /// <summary>
        /// Coordinates outside the texture are always clamped here, whatever wrapMode is set to;
        /// Unity clamps or repeats them according to the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (_pixels.Length == 0)
            {
                return Color.clear;
            }
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return _pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                _pixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])_pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length));
        }

        public Color32[] GetPixels32()
        {
            Color32[] colors = new Color32[_pixels.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = _pixels[i];
            }
            return colors;
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length && i < _pixels.Length; i++)
            {
                _pixels[i] = colors[i];
            }
        }

        /// <summary>
        /// Empty in this stub, while Unity's Apply uploads changed pixels to the GPU; here pixels
        /// are already in place once they are set.
        /// </summary>
        public void Apply()
        {
        }

        // Nothing is rendered, so the read-back region is blank (transparent black).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    SetPixel(destX + i, destY + j, Color.clear);
                }
            }
        }

        // A real PNG (8-bit RGBA, rows stored top-down as PNG wants, unfiltered, zlib-compressed).
        public byte[] EncodeToPNG()
        {
            return Png.Encode(width, height, GetPixels32());
        }

        /// <summary>
        /// Only 8-bit, non-interlaced PNG is read, so a JPEG, which Unity's LoadImage accepts,
        /// fails here and leaves an 8x8 texture. markNonReadable is ignored, whereas Unity would
        /// drop the readable copy of the pixels.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            int w, h;
            Color32[] pixels = Png.Decode(data, out w, out h);
            if (pixels == null)
            {
                // Not a PNG we can read: like the engine, become a small placeholder.
                Reinitialize(8, 8);
                return false;
            }
            Reinitialize(w, h);
            SetPixels32(pixels);
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTextureFormat format;
        public int depth;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        /// <summary>
        /// Always makes a fresh texture, and ReleaseTemporary does nothing, whereas Unity pools
        /// temporary render textures and hands released ones out again.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// Holds the pivot exactly as passed to Create (normalized, 0 to 1), whereas Unity's
        /// Sprite.pivot reports it in pixels.
        /// </summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Rect textureRect => rect;

        /// <summary>
        /// Always centered at the origin, ignoring the pivot, unlike Unity. For example, a 200x100
        /// pixel rect at 100 pixels per unit gives a size of 2x1 here for any pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = pivot;
            sprite.pixelsPerUnit = pixelsPerUnit;
            sprite.name = texture != null ? texture.name : "";
            return sprite;
        }
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    // Minimal PNG reader/writer for 8-bit images (no interlace), shared by Texture2D and ScreenCapture.
    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] _crcTable;

        public static byte[] Encode(int width, int height, Color32[] pixels)
        {
            width = Math.Max(width, 1);
            height = Math.Max(height, 1);
            byte[] raw = new byte[(width * 4 + 1) * height];
            for (int y = 0; y < height; y++)
            {
                int row = y * (width * 4 + 1);
                int sourceRow = height - 1 - y;
                for (int x = 0; x < width; x++)
                {
                    int index = sourceRow * width + x;
                    Color32 c = pixels != null && index < pixels.Length ? pixels[index] : new Color32(0, 0, 0, 0);
                    raw[row + 1 + x * 4] = c.r;
                    raw[row + 2 + x * 4] = c.g;
                    raw[row + 3 + x * 4] = c.b;
                    raw[row + 4 + x * 4] = c.a;
                }
            }
            MemoryStream output = new MemoryStream();
            output.Write(Signature, 0, Signature.Length);
            byte[] header = new byte[13];
            PutInt(header, 0, width);
            PutInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(output, "IHDR", header);
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(raw, 0, raw.Length);
            }
            WriteChunk(output, "IDAT", compressed.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        // Returns bottom-up pixels like Texture2D stores them, or null when the data is not a readable PNG.
        public static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null || data.Length < 33)
            {
                return null;
            }
            for (int i = 0; i < Signature.Length; i++)
            {
                if (data[i] != Signature[i])
                {
                    return null;
                }
            }
            int bitDepth = 0, colorType = 0, interlace = 0;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = GetInt(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (type == "IHDR")
                {
                    width = GetInt(data, pos + 8);
                    height = GetInt(data, pos + 12);
                    bitDepth = data[pos + 16];
                    colorType = data[pos + 17];
                    interlace = data[pos + 20];
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, pos + 8, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos += 12 + length;
            }
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (bitDepth != 8 || channels == 0 || interlace != 0 || width <= 0 || height <= 0)
            {
                return null;
            }
            int stride = width * channels;
            byte[] raw = new byte[(stride + 1) * height];
            idat.Position = 0;
            using (ZLibStream zlib = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = zlib.Read(raw, read, raw.Length - read)) > 0)
                {
                    read += n;
                }
            }
            byte[] previous = new byte[stride];
            byte[] current = new byte[stride];
            Color32[] pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int filter = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, current, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= channels ? current[i - channels] : 0;
                    int up = previous[i];
                    int upLeft = i >= channels ? previous[i - channels] : 0;
                    int add = filter == 1 ? left : filter == 2 ? up : filter == 3 ? (left + up) / 2 : filter == 4 ? Paeth(left, up, upLeft) : 0;
                    current[i] = (byte)(current[i] + add);
                }
                int target = (height - 1 - y) * width;
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    byte r = current[o];
                    byte g = channels >= 3 ? current[o + 1] : r;
                    byte b = channels >= 3 ? current[o + 2] : r;
                    byte a = channels == 4 ? current[o + 3] : channels == 2 ? current[o + 1] : (byte)255;
                    pixels[target + x] = new Color32(r, g, b, a);
                }
                byte[] swap = previous;
                previous = current;
                current = swap;
            }
            return pixels;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static void PutInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static int GetInt(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }

        private static void WriteChunk(Stream output, string type, byte[] body)
        {
            byte[] head = new byte[8];
            PutInt(head, 0, body.Length);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            Array.Copy(typeBytes, 0, head, 4, 4);
            output.Write(head, 0, 8);
            output.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            crc = Crc(crc, typeBytes);
            crc = Crc(crc, body) ^ 0xFFFFFFFF;
            byte[] tail = new byte[4];
            PutInt(tail, 0, (int)crc);
            output.Write(tail, 0, 4);
        }

        private static uint Crc(uint crc, byte[] bytes)
        {
            if (_crcTable == null)
            {
                _crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    _crcTable[n] = c;
                }
            }
            foreach (byte b in bytes)
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
