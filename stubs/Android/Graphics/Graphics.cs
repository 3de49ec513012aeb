// Stand-in for Android.Graphics: Color, Typeface, Bitmap (a file reference), Paint, and plain drawables.
using System;
using System.Globalization;
using System.IO;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        readonly uint argb;
        public Color(int argb) { this.argb = unchecked((uint)argb); }
        public Color(int a, int r, int g, int b) { argb = (uint)((a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255)); }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => unchecked((int)argb);
        public static implicit operator int(Color c) => c.ToArgb();

        public static Color ParseColor(string s)
        {
            // Colour names such as "red" throw here, though Android's ParseColor accepts a small
            // set of names.
            if (string.IsNullOrEmpty(s) || s[0] != '#') throw new ArgumentException("Unknown color " + s);
            var hex = s.Substring(1);
            // Short forms are doubled per digit, e.g. "#F0A" becomes "FF00AA", then gets FF alpha;
            // Android's ParseColor rejects three- and four-digit forms.
            if (hex.Length == 3 || hex.Length == 4) { var e = ""; foreach (var ch in hex) e += new string(ch, 2); hex = e; }
            if (hex.Length == 6) hex = "FF" + hex;
            if (hex.Length != 8) throw new ArgumentException("Unknown color " + s);
            return new Color(unchecked((int)uint.Parse(hex, NumberStyles.HexNumber)));
        }
        public static Color Argb(int a, int r, int g, int b) => new Color(a, r, g, b);

        public static Color White => ParseColor("#FFFFFF");
        public static Color Black => ParseColor("#000000");
        public static Color Red => ParseColor("#FF0000");

        public bool Equals(Color o) => o.argb == argb;
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => (int)argb;
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => A == 255 ? "#" + (argb & 0xFFFFFF).ToString("X6") : "#" + argb.ToString("X8");
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public partial class Typeface : Java.Lang.Object
    {
        public string Name { get; }
        public TypefaceStyle Style { get; }
        public Typeface(string name, TypefaceStyle style = TypefaceStyle.Normal) { Name = name; Style = style; }
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager assets, string path) => new Typeface(System.IO.Path.GetFileNameWithoutExtension(path));
        public override string ToString() => Style == TypefaceStyle.Normal ? Name : Name + " " + Style.ToString().ToLowerInvariant();
    }

    /// <summary>A decoded image: the file it came from and its size; nothing is decoded.</summary>
    public partial class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Png, Jpeg, Webp }
        public partial class Config : Java.Lang.Object { public static readonly Config Argb8888 = new Config(); }
        public string Source { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public static Bitmap CreateBitmap(int w, int h, Config c) => new Bitmap { Width = w, Height = h, Source = "bitmap " + w + "x" + h };
        /// <summary>Writes the bitmap's source bytes (or a marker) to the stream.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // The source file's bytes are copied unchanged whatever the format and quality, so no
            // re-encoding or size reduction happens.
            var bytes = Source != null && File.Exists(Source) ? File.ReadAllBytes(Source) : System.Text.Encoding.ASCII.GetBytes(format + " " + Width + "x" + Height);
            stream.Write(bytes, 0, bytes.Length);
            return true;
        }
        public override string ToString() => Source;
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Any existing file, image or not, gives a 1x1 bitmap, where Android decodes the pixels
        /// and returns null for data it cannot decode.
        /// </summary>
        public static Bitmap DecodeFile(string path) => File.Exists(path) ? new Bitmap { Source = path, Width = 1, Height = 1 } : null;
    }

    public partial class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public Paint() { }
    }

    public partial class Canvas : Java.Lang.Object
    {
        public Canvas() { }
    }

    public partial class Rect : Java.Lang.Object { }
    public partial class Point : Java.Lang.Object { public int X; public int Y; public Point(int x, int y) { X = x; Y = y; } }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
        public string Source { get; set; }
        public override string ToString() => Source;
    }
    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; Source = color.ToString(); }
        public Color Color { get; set; }
    }
    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources r, Bitmap b) { Bitmap = b; Source = b?.Source; }
        public Bitmap Bitmap { get; }
    }
}
