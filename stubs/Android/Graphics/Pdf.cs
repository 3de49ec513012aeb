// Stand-in for Android.Graphics.Pdf.PdfRenderer over Android.OS.ParcelFileDescriptor: it opens a PDF file,
// counts its pages and gives a page's size from its MediaBox (nothing is drawn); Matrix; Bitmap.CompressAsync.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Android.OS
{
    public enum ParcelFileMode { ReadOnly = 0x10000000 }

    public partial class ParcelFileDescriptor : Java.Lang.Object
    {
        ParcelFileDescriptor(string path) { Path = path; }
        public string Path { get; }
        /// <summary>
        /// The mode is ignored; only existence is checked, and only the path is kept.
        /// </summary>
        public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
        {
            if (!file.Exists()) throw new Java.IO.FileNotFoundException(file.Path);
            return new ParcelFileDescriptor(file.AbsolutePath);
        }
        public void Close() { }
    }
}

namespace Android.Graphics
{
    public partial class Matrix : Java.Lang.Object { }

    public partial class Bitmap
    {
        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) => Task.Run(() => Compress(format, quality, stream));
    }
}

namespace Android.Graphics.Pdf
{
    public enum PdfRenderMode { ForDisplay = 1, ForPrint = 2 }

    public partial class PdfRenderer : Java.Lang.Object
    {
        readonly string file;
        readonly string content;
        readonly int pageCount;
        Page open;

        /// <summary>Reads the document; a file that is not a PDF throws, as on Android.</summary>
        public PdfRenderer(Android.OS.ParcelFileDescriptor input)
        {
            file = input.Path;
            content = File.ReadAllText(file, System.Text.Encoding.Latin1);
            if (!content.StartsWith("%PDF")) throw new Java.IO.IOException("not a PDF document: " + file);
            // Pages are counted by matching "/Type /Page" in the raw text, with a floor of one, so
            // a file whose page objects sit in compressed streams counts as a single page.
            pageCount = Math.Max(1, Regex.Matches(content, @"/Type\s*/Page(?![s\w])").Count);
        }

        public Page OpenPage(int index)
        {
            if (open != null) throw new Java.Lang.IllegalStateException("Current page not closed");
            if (index < 0 || index >= pageCount) throw new Java.Lang.IllegalArgumentException("Invalid page index");
            // The first MediaBox gives the size; without one the page is US Letter.
            var box = Regex.Match(content, @"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");
            double At(int group) => double.Parse(box.Groups[group].Value, System.Globalization.CultureInfo.InvariantCulture);
            return open = box.Success ? new Page(this, index, (int)(At(3) - At(1)), (int)(At(4) - At(2))) : new Page(this, index, 612, 792);
        }

        public void Close() { }

        public partial class Page : Java.Lang.Object
        {
            readonly PdfRenderer renderer;
            readonly int index;
            internal Page(PdfRenderer renderer, int index, int width, int height) { this.renderer = renderer; this.index = index; Width = width; Height = height; }
            public int Width { get; }
            public int Height { get; }
            /// <summary>The bitmap records which page it shows.</summary>
            public void Render(Bitmap destination, Rect destClip, Matrix transform, PdfRenderMode renderMode) =>
                destination.Source = "page " + (index + 1) + " of " + Path.GetFileName(renderer.file);
            public void Close() { if (renderer.open == this) renderer.open = null; }
        }
    }
}
