// Stand-in for Unity's UnityEngine.Texture2D: keeps its pixels (bottom row first, as Unity) and decodes/encodes PNG and JPG through System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        TextureFormat format;
        static Texture2D black;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain argument is ignored and only one level of pixels is kept, while Unity's
        /// Texture2D builds a mipmap chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public static Texture2D blackTexture
        {
            get
            {
                if (black == null)
                {
                    black = new Texture2D(4, 4) { name = "UnityBlack" };
                    black.SetPixels32(new Color32[16]);
                }
                return black;
            }
        }

        void Allocate(int w, int h)
        {
            width = Math.Max(w, 1);
            height = Math.Max(h, 1);
            pixels = new Color32[width * height];
        }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Math.Min(Math.Max(x, 0), width - 1);
                y = Math.Min(Math.Max(y, 0), height - 1);
            }
            else
            {
                x = (x % width + width) % width;
                y = (y % height + height) % height;
            }
            return y * width + x;
        }

        Color32 Store(Color c)
        {
            Color32 p = c;
            if (format == TextureFormat.RGB24) p.a = 255;
            return p;
        }

        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }

        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = Store(color); }

        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return result;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    pixels[(y + j) * width + x + i] = Store(colors[j * blockWidth + i]);
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Store(colors[i]);
        }

        /// <summary>
        /// Does nothing here, since the pixel array is the only copy of the image; Unity's Apply
        /// uploads the pixels to the GPU and, with makeNoLongerReadable, frees the CPU copy.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        /// <summary>
        /// markNonReadable is ignored, so the pixels stay readable afterwards; Unity's LoadImage
        /// frees the CPU copy when it is true.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            try
            {
                using (var stream = new MemoryStream(data))
                using (var bmp = new Bitmap(stream))
                {
                    Allocate(bmp.Width, bmp.Height);
                    var bits = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    var row = new byte[width * 4];
                    for (int y = 0; y < height; y++)
                    {
                        Marshal.Copy(bits.Scan0 + y * bits.Stride, row, 0, row.Length);
                        int dst = (height - 1 - y) * width;
                        for (int x = 0; x < width; x++)
                            pixels[dst + x] = new Color32(row[x * 4 + 2], row[x * 4 + 1], row[x * 4], row[x * 4 + 3]);
                    }
                    bmp.UnlockBits(bits);
                    format = Image.IsAlphaPixelFormat(bmp.PixelFormat) ? TextureFormat.RGBA32 : TextureFormat.RGB24;
                }
                return true;
            }
            catch (Exception)
            {
                // Unity leaves an 8x8 red "unknown image" texture when decoding fails.
                format = TextureFormat.RGB24;
                Allocate(8, 8);
                for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 0, 0, 255);
                return false;
            }
        }

        public byte[] EncodeToPNG() { return Encode(false, 0); }

        public byte[] EncodeToJPG() { return Encode(true, 75); }

        public byte[] EncodeToJPG(int quality) { return Encode(true, quality); }

        byte[] Encode(bool jpg, int quality)
        {
            using (var bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            using (var stream = new MemoryStream())
            {
                var bits = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                var row = new byte[width * 4];
                for (int y = 0; y < height; y++)
                {
                    int src = (height - 1 - y) * width;
                    for (int x = 0; x < width; x++)
                    {
                        var p = pixels[src + x];
                        row[x * 4] = p.b; row[x * 4 + 1] = p.g; row[x * 4 + 2] = p.r; row[x * 4 + 3] = p.a;
                    }
                    Marshal.Copy(row, 0, bits.Scan0 + y * bits.Stride, row.Length);
                }
                bmp.UnlockBits(bits);
                if (!jpg)
                    bmp.Save(stream, ImageFormat.Png);
                else
                    using (var rgb = bmp.Clone(new Rectangle(0, 0, width, height), PixelFormat.Format24bppRgb))
                    {
                        var codec = ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == ImageFormat.Jpeg.Guid);
                        var args = new EncoderParameters(1);
                        args.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                        rgb.Save(stream, codec, args);
                    }
                return stream.ToArray();
            }
        }
    }
}
