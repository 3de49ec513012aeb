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
        public Color(byte r, byte g, byte b) : this(255, r, g, b) { }
        public Color(int a, int r, int g, int b) { argb = (uint)((a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255)); }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => unchecked((int)argb);
        public static implicit operator int(Color c) => c.ToArgb();

        public static Color ParseColor(string s)
        {
            if (string.IsNullOrEmpty(s) || s[0] != '#') throw new ArgumentException("Unknown color " + s);
            var hex = s.Substring(1);
            if (hex.Length == 3 || hex.Length == 4) { var e = ""; foreach (var ch in hex) e += new string(ch, 2); hex = e; }
            if (hex.Length == 6) hex = "FF" + hex;
            if (hex.Length != 8) throw new ArgumentException("Unknown color " + s);
            return new Color(unchecked((int)uint.Parse(hex, NumberStyles.HexNumber)));
        }
        public static Color Argb(int a, int r, int g, int b) => new Color(a, r, g, b);
        public static Color Rgb(int r, int g, int b) => new Color(255, r, g, b);
        public static int GetRedComponent(int c) => (c >> 16) & 255;
        public static int GetGreenComponent(int c) => (c >> 8) & 255;
        public static int GetBlueComponent(int c) => c & 255;
        public static int GetAlphaComponent(int c) => (c >> 24) & 255;

        public static Color White => ParseColor("#FFFFFF");
        public static Color Black => ParseColor("#000000");
        public static Color Transparent => new Color(0);
        public static Color Red => ParseColor("#FF0000");
        public static Color Gray => ParseColor("#888888");
        public static Color LightGray => ParseColor("#CCCCCC");
        public static Color DarkGray => ParseColor("#444444");
        public static Color Blue => ParseColor("#0000FF");
        public static Color Green => ParseColor("#00FF00");
        public static Color Yellow => ParseColor("#FFFF00");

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
        public static Typeface Create(string family, TypefaceStyle style) => new Typeface(family, style);
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Name ?? "default", style);
        public static Typeface Default => new Typeface("default");
        public static Typeface DefaultBold => new Typeface("default", TypefaceStyle.Bold);
        public static Typeface SansSerif => new Typeface("sans-serif");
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
        public bool IsRecycled { get; private set; }
        public static Bitmap CreateBitmap(int w, int h, Config c) => new Bitmap { Width = w, Height = h, Source = "bitmap " + w + "x" + h };
        public static Bitmap CreateScaledBitmap(Bitmap src, int w, int h, bool filter) => new Bitmap { Width = w, Height = h, Source = src.Source };
        /// <summary>Writes the bitmap's source bytes (or a marker) to the stream.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var bytes = Source != null && File.Exists(Source) ? File.ReadAllBytes(Source) : System.Text.Encoding.ASCII.GetBytes(format + " " + Width + "x" + Height);
            stream.Write(bytes, 0, bytes.Length);
            return true;
        }
        public void Recycle() => IsRecycled = true;
        public void EraseColor(int c) { }
        public override string ToString() => Source;
    }

    public static class BitmapFactory
    {
        public partial class Options : Java.Lang.Object { public bool InJustDecodeBounds { get; set; } public int InSampleSize { get; set; } public int OutWidth { get; set; } public int OutHeight { get; set; } }
        public static Bitmap DecodeFile(string path) => File.Exists(path) ? new Bitmap { Source = path, Width = 1, Height = 1 } : null;
        public static Bitmap DecodeFile(string path, Options o) => DecodeFile(path);
        public static Bitmap DecodeResource(Android.Content.Res.Resources r, int id) => new Bitmap { Source = AndroidHost.ResourceTable.Name(id) };
        public static Bitmap DecodeStream(Stream s) => new Bitmap { Source = "stream" };
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => new Bitmap { Source = "bytes" };
    }

    public partial class Paint : Java.Lang.Object
    {
        public enum Style { Fill, Stroke, FillAndStroke }
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public Paint() { }
        public Paint(int flags) { }
    }

    public partial class Canvas : Java.Lang.Object
    {
        public Canvas() { }
        public Canvas(Bitmap b) { }
        public void DrawColor(Color c) { }
        public void DrawBitmap(Bitmap b, float l, float t, Paint p) { }
    }

    public enum PorterDuffMode { SrcIn, SrcAtop, Multiply }
    public partial class PorterDuff { public enum Mode { SrcIn, SrcAtop, Multiply, Src } }
    public partial class Rect : Java.Lang.Object { public int Left, Top, Right, Bottom; public Rect() { } public Rect(int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; } public int Width() => Right - Left; public int Height() => Bottom - Top; }
    public partial class Point : Java.Lang.Object { public int X; public int Y; public Point() { } public Point(int x, int y) { X = x; Y = y; } }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
        public string Source { get; set; }
        public int Alpha { get; set; } = 255;
        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) { Source = (Source ?? "") + " tint " + color; }
        public void SetBounds(int l, int t, int r, int b) { }
        public Drawable Mutate() => this;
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
