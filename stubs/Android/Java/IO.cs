// Stand-in for Java.IO.File over the local file system.
namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public File(File parent, string name) { path = System.IO.Path.Combine(parent.path, name); }
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        public string Path => path;
        public bool Exists() => System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
        public bool Delete()
        {
            if (System.IO.File.Exists(path)) { System.IO.File.Delete(path); return true; }
            // Removes folders with contents; Java's File.delete fails on a non-empty folder.
            if (System.IO.Directory.Exists(path)) { System.IO.Directory.Delete(path, true); return true; }
            return false;
        }
        public override string ToString() => path;
    }
}
