// Stand-in for ConnectivityManager's network capabilities: an online device is on Wi-Fi.
namespace Android.Net
{
    public enum TransportType { Cellular = 0, Wifi = 1 }

    public partial class Network : Java.Lang.Object { }

    public partial class NetworkCapabilities : Java.Lang.Object
    {
        /// <summary>
        /// Reports Wi-Fi for every network, unlike Android, which reports its real transports.
        /// </summary>
        public bool HasTransport(TransportType transport) => transport == TransportType.Wifi;
    }

    public partial class ConnectivityManager
    {
        public Network ActiveNetwork => AndroidHost.Host.Online ? new Network() : null;
        public NetworkCapabilities GetNetworkCapabilities(Network network) => network == null ? null : new NetworkCapabilities();
    }
}
