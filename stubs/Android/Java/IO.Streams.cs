// Stand-in for Java.IO output to files (FileOutputStream, File.DeleteOnExit) and the IO exceptions, and the
// Java.Lang exceptions the PDF renderer throws.
using System;
using System.Threading.Tasks;

namespace Java.IO
{
    public partial class IOException : Java.Lang.Exception { public IOException(string message) : base(message) { } }
    public partial class FileNotFoundException : IOException { public FileNotFoundException(string message) : base(message) { } }

    public partial class File
    {
        /// <summary>The file is deleted when the process ends.</summary>
        public void DeleteOnExit() => AppDomain.CurrentDomain.ProcessExit += (s, e) => Delete();
    }

    public partial class FileOutputStream : Java.Lang.Object
    {
        readonly System.IO.FileStream stream;
        public FileOutputStream(File file) { stream = new System.IO.FileStream(file.Path, System.IO.FileMode.Create); }
        public Task WriteAsync(byte[] buffer) => stream.WriteAsync(buffer, 0, buffer.Length);
        public void Close() => stream.Dispose();
    }
}

namespace Java.Lang
{
    public partial class IllegalStateException : Exception { public IllegalStateException(string message) : base(message) { } }
    public partial class IllegalArgumentException : Exception { public IllegalArgumentException(string message) : base(message) { } }
}
