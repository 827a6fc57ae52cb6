// Stands in for Android.Graphics and Android.Graphics.Drawables of Mono.Android: bitmaps as RGBA pixels decoded and
// encoded with the stb image libraries, a canvas that fills them, and paints that keep their settings.
using System;
using System.Collections.Generic;
using System.IO;
using Android.StandIn;

namespace Android.Graphics
{
    /// <summary>A colour as one ARGB int.</summary>
    public struct Color
    {
        private readonly int argb;

        internal Color(int argb)
        {
            this.argb = argb;
        }

        internal Color(byte r, byte g, byte b, byte a)
        {
            argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));

        internal byte A => (byte)(argb >> 24);
        internal byte R => (byte)(argb >> 16);
        internal byte G => (byte)(argb >> 8);
        internal byte B => (byte)argb;

        public static implicit operator int(Color color) => color.argb;

        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    /// <summary>An image held as RGBA bytes.</summary>
    public class Bitmap : Java.Lang.Object
    {
        internal readonly byte[] Pixels;
        internal readonly List<string> DrawnTexts = new List<string>();
        private readonly Config config;

        internal Bitmap(int width, int height, byte[] pixels, Config config, bool mutable)
        {
            Width = width;
            Height = height;
            Pixels = pixels;
            this.config = config;
            IsMutable = mutable;
        }

        public int Width { get; }
        public int Height { get; }
        internal bool IsMutable { get; }

        public Config GetConfig() => config;

        public Bitmap Copy(Config config, bool isMutable)
        {
            var copy = new Bitmap(Width, Height, (byte[])Pixels.Clone(), config, isMutable);
            copy.DrawnTexts.AddRange(DrawnTexts);
            return copy;
        }

        /// <summary>A new bitmap of the given size, each pixel taken from the nearest source pixel.</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // The filter flag is ignored and each pixel copies the nearest source pixel, whereas
            // Android filters bilinearly when the flag is set; for example, scaling a 4-wide
            // source to a width of 2 takes source columns 0 and 2.
            var pixels = new byte[dstWidth * dstHeight * 4];
            for (var y = 0; y < dstHeight; y++)
            {
                var sy = Math.Min(src.Height - 1, y * src.Height / dstHeight);
                for (var x = 0; x < dstWidth; x++)
                {
                    var sx = Math.Min(src.Width - 1, x * src.Width / dstWidth);
                    Buffer.BlockCopy(src.Pixels, (sy * src.Width + sx) * 4, pixels, (y * dstWidth + x) * 4, 4);
                }
            }
            return new Bitmap(dstWidth, dstHeight, pixels, src.config, true);
        }

        /// <summary>Writes the image to the stream in the format; PNG ignores the quality.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Any quality is accepted here, whereas Android throws when it is outside 0 to 100.
            var writer = new StbImageWriteSharp.ImageWriter();
            if (format == CompressFormat.Jpeg)
            {
                writer.WriteJpg(Pixels, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
            }
            else
            {
                writer.WritePng(Pixels, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            }
            return true;
        }

        public class CompressFormat : Java.Lang.Object
        {
            private CompressFormat()
            {
            }

            public static CompressFormat Png { get; } = new CompressFormat();
            internal static CompressFormat Jpeg { get; } = new CompressFormat();
        }

        public class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        /// <summary>The decoded image, or null when the bytes are not an image.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            // An offset or length outside the array gives null here, because its exception is
            // caught, whereas Android throws for such bounds.
            try
            {
                var bytes = new byte[length];
                Buffer.BlockCopy(data, offset, bytes, 0, length);
                var image = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                return new Bitmap(image.Width, image.Height, image.Data, Bitmap.Config.Argb8888, false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The decoded file, or null when it is missing or not an image.</summary>
        public static Bitmap DecodeFile(string pathName)
        {
            if (pathName == null || !File.Exists(pathName))
            {
                return null;
            }
            var bytes = File.ReadAllBytes(pathName);
            return DecodeByteArray(bytes, 0, bytes.Length);
        }

        /// <summary>The decoded image file of the resource id, or null when there is none.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => DecodeFile(ResourceTable.FileOf(id));

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int OutHeight { get; set; }
            public int OutWidth { get; set; }
        }
    }

    /// <summary>Draws into a bitmap: paints fill it, texts are kept as drawn on it.</summary>
    public class Canvas : Java.Lang.Object
    {
        private readonly Bitmap bitmap;

        public Canvas(Bitmap bitmap)
        {
            // Throws InvalidOperationException here, whereas Android throws IllegalStateException
            // with this message.
            if (!bitmap.IsMutable)
            {
                throw new InvalidOperationException("Immutable bitmap passed to Canvas constructor");
            }
            this.bitmap = bitmap;
        }

        public int Width => bitmap.Width;
        public int Height => bitmap.Height;

        public void DrawPaint(Paint paint)
        {
            // Overwrites every pixel with the paint colour and ignores the shader and blending,
            // whereas Android draws the shader when one is set and blends translucent colours over
            // the pixels.
            var c = paint.Color;
            for (var i = 0; i < bitmap.Pixels.Length; i += 4)
            {
                bitmap.Pixels[i] = c.R;
                bitmap.Pixels[i + 1] = c.G;
                bitmap.Pixels[i + 2] = c.B;
                bitmap.Pixels[i + 3] = c.A;
            }
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            // Only records the text on the bitmap, whereas Android renders the glyphs into its
            // pixels.
            bitmap.DrawnTexts.Add(text);
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
    }

    /// <summary>How to draw: colour, text size, shader. Text is measured with fixed font proportions.</summary>
    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        internal PaintFlags Flags { get; }
        internal Shader Shader { get; private set; }
        public Color Color { get; set; } = Color.Black;
        public bool Dither { get; set; }
        public float TextSize { get; set; } = 12;

        /// <summary>
        /// These are fixed proportions of the text size, whereas Android takes them from the
        /// typeface's metrics.
        /// </summary>
        public float Ascent() => -0.93f * TextSize;
        public float Descent() => 0.24f * TextSize;

        /// <summary>The box of the text: half the text size a narrow character, the full size a wide one.</summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            float width = 0;
            for (var i = start; i < end; i++)
            {
                // Widths are fixed per character rather than measured from the typeface as on
                // Android; for example, at text size 20 "ab" is 2 × 11 = 22 wide.
                width += text[i] < 0x1100 ? TextSize * 0.55f : TextSize;
            }
            bounds.Left = 0;
            bounds.Top = (int)Math.Round(Ascent());
            bounds.Right = (int)Math.Round(width);
            bounds.Bottom = (int)Math.Round(Descent());
        }

        public Shader SetShader(Shader shader)
        {
            Shader = shader;
            return shader;
        }
    }

    public class Rect : Java.Lang.Object
    {
        internal int Left;
        internal int Top;
        internal int Right;
        internal int Bottom;

        public Rect()
        {
        }

        public int Width() => Right - Left;
    }

    public class Shader : Java.Lang.Object
    {
        public class TileMode : Java.Lang.Object
        {
            private TileMode()
            {
            }

            public static TileMode Mirror { get; } = new TileMode();
        }
    }

    public class LinearGradient : Shader
    {
        /// <summary>
        /// The points and tile mode are not kept, and nothing draws the gradient, whereas Android
        /// fills with it when it is set on a paint.
        /// </summary>
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
            Colors = colors;
            Positions = positions;
        }

        internal int[] Colors { get; }
        internal float[] Positions { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }

    internal sealed class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    internal sealed class BitmapDrawable : Drawable
    {
        public BitmapDrawable(string name, Bitmap bitmap)
        {
            Name = name;
            Bitmap = bitmap;
        }

        public string Name { get; }
        public Bitmap Bitmap { get; }
    }
}
