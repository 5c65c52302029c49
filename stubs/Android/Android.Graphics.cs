// Stand-in for Android.Graphics: Color is an ARGB value; bitmaps keep their size only (decoding reads it from
// the image's header); drawing does nothing (no screen).
using System;
using System.Globalization;
using System.IO;
using Android.Runtime;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b, int a) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }

        public int ToArgb() => argb;

        public static Color White => new Color(unchecked((int)0xffffffff));
        public static Color Black => new Color(unchecked((int)0xff000000));
        public static Color Transparent => new Color(0);

        /// <summary>"#RRGGBB" or "#AARRGGBB".</summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            var value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            // Any hex up to six digits gets full alpha, so "#abc" gives 0xFF000ABC. Android only
            // accepts six or eight digits or a colour name, and it throws IllegalArgumentException
            // otherwise.
            return new Color(unchecked((int)(hex.Length <= 6 ? value | 0xff000000 : value)));
        }

        public static implicit operator int(Color color) => color.argb;
        public override string ToString() => "#" + argb.ToString("x8");
    }

    public class Bitmap : Java.Lang.Object
    {
        Bitmap(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) => new Bitmap(width, height);
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => new Bitmap(width, height);
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);

        public void Recycle() => IsRecycled = true;

        /// <summary>A 1x1 transparent PNG: what a bitmap holds, as nothing is drawn.</summary>
        internal static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>Writes a blank PNG image: there are no pixels.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(BlankPng, 0, BlankPng.Length);
            return true;
        }

        public System.Threading.Tasks.Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) => System.Threading.Tasks.Task.FromResult(Compress(format, quality, stream));

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static CompressFormat Png { get; } = new CompressFormat();
        }
    }

    /// <summary>Decodes PNG and JPEG data to a bitmap of the image's size (read from its header); other data gives null.</summary>
    public static class BitmapFactory
    {
        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) && File.ReadAllBytes(pathName) is var bytes ? DecodeByteArray(bytes, 0, bytes.Length) : null;

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            int At(int at) => data[offset + at];
            int Word(int at) => At(at) << 8 | At(at + 1);
            if (length >= 24 && At(0) == 0x89 && At(1) == 'P' && At(2) == 'N' && At(3) == 'G')
                return Bitmap.CreateBitmap(Word(16) << 16 | Word(18), Word(20) << 16 | Word(22), Bitmap.Config.Argb8888);
            // A JPEG's segments run from its start marker to the frame header (SOF0-SOF15 but DHT, JPG, DAC), which holds height and width.
            for (var at = 2; length > 2 && At(0) == 0xFF && At(1) == 0xD8 && at + 9 < length && At(at) == 0xFF; at += 2 + Word(at + 2))
                if (At(at + 1) >= 0xC0 && At(at + 1) <= 0xCF && At(at + 1) != 0xC4 && At(at + 1) != 0xC8 && At(at + 1) != 0xCC)
                    return Bitmap.CreateBitmap(Word(at + 7), Word(at + 5), Bitmap.Config.Argb8888);
            return null;
        }
    }

    public class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// This always returns 1, while Android returns the save count, which grows with each Save
        /// that has no matching Restore.
        /// </summary>
        public int Save() => 1;
        public void Restore() { }
        public void Translate(float dx, float dy) { }
        public void Rotate(float degrees) { }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public float TextSize { get; set; }
        public int[] DrawableState { get; set; }
    }

    [Flags]
    public enum PaintFlags
    {
        UnderlineText = 8,
    }

    public class Matrix : Java.Lang.Object
    {
        public bool PostRotate(float degrees) => true;
    }

    public class SurfaceTexture : Java.Lang.Object
    {
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();

        /// <summary>
        /// The path is ignored and the default typeface is returned, whereas Android loads that
        /// font file from the assets.
        /// </summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => Default;
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            SrcAtop,
            Multiply,
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public virtual Drawable Mutate() => this;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    /// <summary>A shape drawable (a layout's &lt;shape&gt; background): it keeps its colour.</summary>
    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }

        public void SetColor(int argb) => Color = argb;
    }

    /// <summary>A frame animation (an &lt;animation-list&gt;): running or not.</summary>
    public class AnimationDrawable : Drawable
    {
        public bool IsRunning { get; private set; }

        public void Start() => IsRunning = true;
        public void Stop() => IsRunning = false;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }

        public Color Color { get; set; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }
    }
}
