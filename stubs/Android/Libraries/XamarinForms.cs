// Stand-in for Xamarin.Forms: initialisation, the main-thread dispatcher and MessagingCenter (messages
// are delivered to subscribers and recorded for the screen print).
using System;
using System.Collections.Generic;
using System.Linq;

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
        static readonly List<(object subscriber, Type type, string message, Action<object> callback)> subscriptions = new List<(object, Type, string, Action<object>)>();
        public static readonly List<string> Sent = new List<string>();

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            Sent.Add(typeof(TSender).Name + " " + message);
            foreach (var s in subscriptions.Where(s => s.type == typeof(TSender) && s.message == message).ToList()) s.callback(sender);
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => subscriptions.Add((subscriber, typeof(TSender), message, o => callback((TSender)o)));

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
            => subscriptions.RemoveAll(s => s.subscriber == subscriber && s.type == typeof(TSender) && s.message == message);
    }
}
