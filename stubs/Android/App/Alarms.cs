// Stand-in for Android.App.AlarmManager and PendingIntent: scheduled alarms are kept and listed in the
// screen print; the console's "fire N" delivers the N-th one (starts its activity).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public enum AlarmType { RtcWakeup = 0 }
    [Flags] public enum PendingIntentFlags { UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

    public partial class PendingIntent : Java.Lang.Object
    {
        internal int RequestCode;
        internal Intent Intent;

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { RequestCode = requestCode, Intent = intent };

        /// <summary>As on Android, one pending intent matches another with the same request code and target; extras do not count.</summary>
        internal bool Matches(PendingIntent other) => other.RequestCode == RequestCode && other.Intent.ComponentType == Intent.ComponentType && other.Intent.Action == Intent.Action;

        internal void Send() => AndroidHost.Host.Launch(Intent, null, -1);
    }

    public partial class AlarmManager : Java.Lang.Object
    {
        /// <summary>The device's scheduled alarms: trigger time (Unix ms) and what they start.</summary>
        public static readonly List<(long TriggerAtMillis, PendingIntent Operation)> Scheduled = new List<(long, PendingIntent)>();

        /// <summary>Replaces an alarm for a matching pending intent.</summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            Scheduled.Add((triggerAtMillis, operation));
        }

        public void Cancel(PendingIntent operation) => Scheduled.RemoveAll(a => a.Operation.Matches(operation));
    }
}

namespace AndroidHost
{
    public static partial class Host
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterAlarms()
        {
            SystemServices[Context.AlarmService] = c => new Android.App.AlarmManager();
            Commands["fire"] = a =>
            {
                var scheduled = Android.App.AlarmManager.Scheduled;
                if (!int.TryParse(a.ElementAtOrDefault(1), out var n) || n < 0 || n >= scheduled.Count) return "no alarm " + a.ElementAtOrDefault(1);
                var alarm = scheduled[n];
                scheduled.RemoveAt(n);
                alarm.Operation.Send();
                return null;
            };
            ScreenExtras.Add(() => Android.App.AlarmManager.Scheduled.Select((a, i) =>
                "alarm " + i + ": " + DateTimeOffset.FromUnixTimeMilliseconds(a.TriggerAtMillis).LocalDateTime.ToString("yyyy-MM-dd HH:mm") + " " + a.Operation.Intent));
        }
    }
}
