// Stand-in for the device's system services, broadcasts and permission settings.
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace AndroidHost
{
    public static partial class Host
    {
        public static readonly List<(BroadcastReceiver, IntentFilter, Context)> Receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        /// <summary>Permissions already granted on the device.</summary>
        public static readonly HashSet<string> Permitted = new HashSet<string>();
        /// <summary>Permissions whose request was denied.</summary>
        public static readonly HashSet<string> Denied = new HashSet<string>();

        internal static object GetService(string name, Context context) => name switch
        {
            Context.ConnectivityService => new Android.Net.ConnectivityManager(),
            _ => SystemServices.TryGetValue(name, out var factory) ? factory(context) : null,
        };

        internal static void SendBroadcast(Intent intent)
        {
            Broadcasts.Add(intent);
            // Receivers run at once, matched by action alone; Android delivers broadcasts
            // asynchronously and also matches categories and data.
            foreach (var r in Receivers.ToList().Where(r => r.Item2.Actions.Contains(intent.Action)))
                r.Item1.OnReceive(r.Item3, intent);
        }
    }
}
