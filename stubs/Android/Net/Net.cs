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
    }

    public partial class Uri : Java.Lang.Object
    {
        readonly string value;
        Uri(string value) { this.value = value; }
        public static Uri Parse(string s) => new Uri(s);
        /// <summary>
        /// Lowercases the scheme, unlike Android's Uri, which keeps its case unless normalizeScheme
        /// is called.
        /// </summary>
        public string Scheme => value.Contains(':') ? value.Substring(0, value.IndexOf(':')).ToLowerInvariant() : null;
        public override string ToString() => value;
    }
}
