// Stand-in for Android.Net: ConnectivityManager (online unless the device console switches it off) and Uri.
namespace Android.Net
{
    public partial class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => AndroidHost.Host.Online ? new NetworkInfo() : null;
    }

    public partial class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => AndroidHost.Host.Online;
        public bool IsConnectedOrConnecting => IsConnected;
    }

    public partial class Uri : Java.Lang.Object
    {
        readonly string value;
        Uri(string value) { this.value = value; }
        public static Uri Parse(string s) => new Uri(s);
        public static Uri FromFile(Java.IO.File f) => new Uri("file://" + f.AbsolutePath);
        public string Scheme => value.Contains(':') ? value.Substring(0, value.IndexOf(':')).ToLowerInvariant() : null;
        public string Path => System.Uri.TryCreate(value, System.UriKind.Absolute, out var u) ? u.AbsolutePath : value;
        public string Host => System.Uri.TryCreate(value, System.UriKind.Absolute, out var u) ? u.Host : null;
        public string GetQueryParameter(string key)
        {
            var q = value.Contains('?') ? value.Substring(value.IndexOf('?') + 1) : "";
            foreach (var part in q.Split('&'))
            {
                var kv = part.Split(new[] { '=' }, 2);
                if (kv[0] == key) return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1]) : "";
            }
            return null;
        }
        public override string ToString() => value;
    }
}
