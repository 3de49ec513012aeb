// Stand-in for the device's further system services: each stand-in area registers the services it
// provides here (name -> factory), and Context.GetSystemService finds them.
using System;
using System.Collections.Generic;
using Android.Content;

namespace AndroidHost
{
    public static partial class Host
    {
        /// <summary>System services beyond connectivity, registered by the stand-ins that provide them.</summary>
        public static readonly Dictionary<string, Func<Context, object>> SystemServices = new Dictionary<string, Func<Context, object>>();
    }
}
