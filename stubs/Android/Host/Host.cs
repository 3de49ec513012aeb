// Stand-in for the Android device: the data folder, the device settings and the running app.
using System;
using System.IO;

namespace AndroidHost
{
    public static partial class Host
    {
        public static string DataFolder { get; private set; }
        public static bool Online { get; set; } = true;

        /// <summary>Prepares the device: files and cache dirs under dataFolder, the application context.</summary>
        public static void Init(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Path.Combine(DataFolder, "files"));
            Directory.CreateDirectory(Path.Combine(DataFolder, "cache"));
            Android.App.Application.Context = new Android.App.Application();
        }
    }
}
