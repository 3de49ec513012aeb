// Stand-in for Android.Content.Context: files and cache dirs under the host's data folder.
using System.IO;

namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
        public virtual Java.IO.File FilesDir => new Java.IO.File(Path.Combine(AndroidHost.Host.DataFolder, "files"));
        public virtual Java.IO.File CacheDir => new Java.IO.File(Path.Combine(AndroidHost.Host.DataFolder, "cache"));
        public virtual Context ApplicationContext => Android.App.Application.Context;
    }
}
