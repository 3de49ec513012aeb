// Stand-in for Xamarin.Forms: initialisation, the main-thread dispatcher and MessagingCenter (sent
// messages are recorded in MessagingCenter.Sent).
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public static partial class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(Android.Content.Context context, Android.OS.Bundle bundle) => IsInitialized = true;
    }

    public static partial class Device
    {
        public static void BeginInvokeOnMainThread(Action action) => AndroidHost.UiThread.Instance.Post(_ => action(), null);
    }

    public static partial class MessagingCenter
    {
        public static readonly List<string> Sent = new List<string>();

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            // Only records the message; unlike Xamarin.Forms, no subscriber is called.
            Sent.Add(typeof(TSender).Name + " " + message);
        }
    }
}
